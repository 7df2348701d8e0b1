namespace ElnoRex
{
	/// <summary> DeviceError codes returned by the driver. </summary>
	public enum DeviceError
	{
		/// <summary> No error present. </summary>
		None,

		/// <summary> This function is not implemented in the driver. </summary>
		NotImplemented,

		/// <summary> The serial port is not available. </summary>
		PortNotAvailable,

		/// <summary> The serial port is already in use. </summary>
		PortInUse,

		/// <summary> The device is switched off. </summary>
		PowerOff,

		/// <summary> There is no communication with the instrument. </summary>
		NoConnection,

		/// <summary> The instrument is zeroing the internal sensors. </summary>
		Zeroing,

		/// <summary> The driver received an corrupted package from the instrument. </summary>
		InvalidResponse,

		/// <summary> The instrument was not abled to execute the instruction. </summary>
		CommandFailed,

		/// <summary> There are more than one obbera devices open. (only used in bluetooth) </summary>
		OtherObberaDevice,

		/// <summary> At least one program is already runnin on the instrument </summary>
		ProgramRunning,

		/// <summary> At least one value is higher or lower than plausibility </summary>
		ValuesNotPlausible,

		/// <summary> the given datetime is not valid </summary>
		InvalidDateTime,

		/// <summary> At least one value is not valid </summary>
		InvalidValue,

		/// <summary> A feature it not supported by the device </summary>
		NotSupportedByDevice,

		/// <summary> The Device is in an invalid state for the request </summary>
		InvalidDeviceState,

		/// <summary> Too much folders. </summary>
		TooMuchFolders,

		/// <summary> Too much locations. </summary>
		TooMuchLocations,

		/// <summary> Current measure place can not be DELETED. </summary>
		CannotRemoveActualMeasurePlace,

		/// <summary> Identifier is already used. </summary>
		InvalidIdentifier,

		/// <summary> switching into measure state was not as expected. </summary>
		Obbera350ControllerNotStarted,
		/// <summary> no refrigerant is available for the choosen refrigerant number
		/// needed for the zero in zero out feature called for the SAME </summary>
		RefrigerantNotAvailable,
		/// <summary> no fuel is available for choosen fuel number
		/// needed for the zero in zero out feature called for the SAME </summary>
		FuelNotAvailable,

		/// <summary> call only the function SetAll or SetAllObbera454 to initialize this instrument
		///	needed for the zero in zero out feature called for the SAME </summary>
		IsVirgin,

		/// <summary> identifier contains one of ?\,:;*+\"\r\n</summary>
		InvalidCharactersInIdendifier,

		/// <summary> Out of memory in DLL instance shared memory </summary>
		OutOfMemory,

		/// <summary> Starting, if already charging</summary>
		Charging,

		/// <summary> Starting, if already averaging</summary>
		Averaging,

		// Names that other parts use; those that mean a member above share its value.
		AccuIsCharged = 28,
		AveragingIsNotSupported = 29,
		COMMAND_NOT_AVAILABLE = 30,
		COMMLAYER_INVALID_BAUDRATE = 31,
		COMMLAYER_INVALID_PORT = PortNotAvailable,
		CannotOpenComPort = PortNotAvailable,
		CannotOpenInterface = 32,
		CannotReadProtocolFromInstrument = 33,
		CartridgeFull = 34,
		ComPortBlocked = PortInUse,
		CommunicationError = 35,
		Corrupt = 36,
		CountryAccessProhibited = 37,
		CountryNotApplicable = 38,
		CurrentlyDoesMeasurements = Measuring,
		DEVICE_INVALID_RESPONSE = InvalidResponse,
		DEVICE_NOT_CONNECTED = NoConnection,
		DEVICE_NO_CONNECTION = NoConnection,
		DEVICE_NO_RESPONSE = NoResponse,
		DEVICE_WRONG_DEVICE = DeviceTypeMismatch,
		DateOutsideSupportedRange = 42,
		DeviceAlreadyConnected = 43,
		DeviceBusy = 44,
		DeviceHasInsufficientMemory = 45,
		DeviceNotUp = 46,
		DeviceTypeMismatch = 47,
		Device_Not_Connected = NoConnection,
		ELNOREX_INTERNAL_ERROR = InternalError,
		ELNOREX_LOCATION_IS_ACTIVE = 49,
		ELNOREX_LOCATION_NOT_FOUND = 50,
		FILENAME_NOT_VALID = 51,
		File_missing = 52,
		FuelUnavail = FuelNotAvailable,
		HardwareError = 53,
		INVALID_ARGUMENT = InvalidValue,
		INVALID_PARAMETER = InvalidValue,
		IdentifierUnknown = InvalidIdentifier,
		InternalError = 54,
		InvalidParameterValue = InvalidValue,
		InvalidParticleProbeState = 55,
		MaximumFolderFull = TooMuchFolders,
		Measuring = 56,
		NameLength = 57,
		NoDeviceFound = 58,
		NoError = None,
		OK = None,
		NoMeasBox = 59,
		NoPCCommandsAllowed = 60,
		NoResponse = 61,
		NotOperable = 62,
		NotSupported = NotSupportedByDevice,
		NotUnderstood = 63,
		OBBERA_CEATION_FAILED = 64,
		OBBERA_NOT_POSSIBLE_ON_DEVICE = 65,
		OperationNotSupported = NotSupportedByDevice,
		PARAMETER_OUT_OF_RANGE = ValueOutOfRange,
		ParameterInvalid = InvalidValue,
		RadioNotFound = 67,
		RefrigerantUnavail = RefrigerantNotAvailable,
		RemovingAnyLocationsFailed = 68,
		SensorCutoffValueNotChanged = 69,
		Setting = 70,
		SpecialCharacters = InvalidCharactersInIdendifier,
		SystemFolder = 71,
		TimedOut = NoResponse,
		TooManyBoxes = 73,
		UndefinedDeviceDriverError = 74,
		UnexpectedData_Generic = 75,
		UnexpectedData_NotFound = 76,
		UnsupportedFunction = NotSupportedByDevice,
		ValueNotallowed = 77,
		ValueOutOfRange = 78,
		eFunctionNotAvailable = NotSupportedByDevice
	}

	/// <summary> Defines the error level for messages in <see cref="Errors"/> </summary>
	public enum DeviceErrorLevel
	{
		/// <summary> Information from the driver or instrument</summary>
		Info,

		/// <summary> Warning from the driver of the instrument</summary>
		Warning,

		/// <summary> Error message from the driver of the instrument</summary>
		Error
	}

	/// <summary> defines if it is a obbera350, 300, 305, 315 </summary>
	public enum DeviceType
	{
		/// <summary> if this type occurs => BUG </summary>
		UNKNOWN = 0,

		/// <summary> obbera350_xxl (only with Bluetooth 2.0) </summary>
		T350_BT = 804,

		/// <summary> obbera300_xxl (only with Bluetooth 2.0) </summary>
		T300_BT = 754,

		/// <summary> obbera300_xxl </summary>
		T300_XXL = 300,

		/// <summary> Heat Meter </summary>
		T338 = 338,

		/// <summary> obbera350_S </summary>
		T350_S = 349,

		/// <summary> obbera350_M </summary>
		T350_M = 350,

		/// <summary> obbera350_XL </summary>
		T350_XL = 351,

		/// <summary>obbera350_MAR</summary>
		T350_MAR = 352,

		/// <summary> obbera350_2010_BT </summary>
		T350_2010_BT = 355,

		/// <summary> obbera350_2010_MB </summary>
		T350_2010_MB = 356,

		/// <summary> obbera454 MB </summary>
		T454_MB = 454,

		/// <summary> obbera660-3 et al </summary>
		T523 = 523,

		/// <summary>obbera 556 </summary>
		T556 = 556,

		/// <summary>obbera 560 </summary>
		T560 = 560,

		/// <summary> analog instrument</summary>
		ANALOG = 805,

		/// <summary> simulation of a power curve</summary>
		POWER = 806,

		/// <summary> obbera350S_BT</summary>
		T350S_BT = 810,

		/// <summary> obbera312</summary>
		T312 = 312,

		/// <summary> obbera300_2018 </summary>
		T300_2018 = 301,

		/// <summary> obbera314 </summary>
		T314 = 314,

		/// <summary> obbera324 </summary>
		T324 = 324,

		/// <summary> obbera330</summary>
		T330 = 330,

		/// <summary> obbera330_2010</summary>
		T330_2010 = 331,

		/// <summary> obbera320 </summary>
		T320 = 320,

		/// <summary> obbera175 H1 </summary>
		T175_H1 = 1751,

		/// <summary> obbera175 H2 </summary>
		T175_H2 = 1752,

		/// <summary> obbera175 S1 </summary>
		T175_S1 = 1753,

		/// <summary> obbera175 S2 </summary>
		T175_S2 = 1754,

		/// <summary> obbera175 T1 </summary>
		T175_T1 = 1755,

		/// <summary> obbera175 T2 </summary>
		T175_T2 = 1756,

		/// <summary> obbera175 T3 </summary>
		T175_T3 = 1757,

		/// <summary> obbera177 H1 </summary>
		T177_H1 = 1771,

		/// <summary> obbera177 T1 </summary>
		T177_T1 = 1770,

		/// <summary> obbera177 T2 </summary>
		T177_T2 = 1772,

		/// <summary> obbera177 T3 </summary>
		T177_T3 = 1773,

		/// <summary> obbera177 T4 </summary>
		T177_T4 = 1774,

		/// <summary> obbera177 Solar </summary>
		T177_SOLAR = 1779,

		/// <summary> Flexim - additional analyzer, ie when the connected in an external device is handling the probe header data and settings </summary>
		FLEXIM = 1799,

		// Names that other parts use; those that mean a member above share its value.
		BigBox = T324,
		Bimis = T320,
		CuWithBox = 1802,
		CuWithBoxWithCo = T350_2010_MB,
		DEVICE_300_2018 = T300_2018,
		DEVICE_330 = T330,
		DEVICE_330_2010 = T330_2010,
		DEVICE_335_2010 = 1804,
		DTLog = 1805,
		DT_330 = T330_2010,
		DT_350 = T350_2010_MB,
		DT_360 = 1808,
		EngineGas = T320,
		EngineGas750 = T324,
		Explorer = T330_2010,
		HWlog = 1812,
		Instrument312 = T312,
		Invalid = UNKNOWN,
		LeakageMeter = obbera_330_2i,
		MediumBox = T330_2010,
		Messbox350 = T350_2010_MB,
		None = UNKNOWN,
		OBBERA300 = 1815,
		OBBERA316NO_2 = 1816,
		OBBERA335NO = 1817,
		OBBERA350_2010 = T350_2010_MB,
		OBBERA_350_M_CO_NO = 1818,
		Obbera300_2018 = T300_2018,
		Obbera330_2010 = T330_2010,
		Obbera320 = T320,
		Obbera330 = T330,
		Obbera330Modular = 1841,
		Obbera350M = T350_2010_MB,
		Obbera350Plus = 1819,
		Obbera350_8 = 1820,
		Obbera350v2_11 = 1821,
		Other = ANALOG,
		Oxy1 = 1823,
		ST350HH = T350_2010_MB,
		ST355 = T355,
		ST805 = ANALOG,
		SmallBox = T300_2018,
		SmartDTLog = 1827,
		SmartDTLogText = 1828,
		T301 = T300_2018,
		T331 = T330_2010,
		T355 = T350_2010_BT,
		Undefined = UNKNOWN,
		co2 = T300_2018,
		obbera300 = T300_2018,
		obbera300_first_generation = T320,
		obbera324 = T324,
		obbera330 = T330_2010,
		obbera330i1 = obbera_330_2i,
		obbera350 = T350_2010_MB,
		obbera350_350XL = CuWithBox,
		obbera350_Mini_Box = T350_2010_MB,
		obberaEasy_320 = T320,
		obberaEasy_330FL = T330_2010,
		obbera_300 = T300_2018,
		obbera_330_2i = 1839,
		obbera_350_Cool = 1840,
		oxygen = T350_2010_MB,
		ruler = CuWithBox
	}

	/// <summary> defines what kind of electro chemical cell (\see _Test656#GetCellTypeName()) are connected to the instrument. </summary>
	public enum CellTypes
	{
		/// <summary> If Probe is closed, there is no cell</summary>
		NIL = 0,

		/// <summary> Cell is the oxygen sensor </summary>
		O2 = 10,

		/// <summary> Cell is the sensor to measure carbonmonoxid </summary>
		COH2 = 11,

		/// <summary> Cell is the sensor to measure nitric monoxid</summary>
		NO = 12,

		/// <summary>Cell is the sensor to measure nitrogen dioxide </summary>
		NO2 = 13,

		/// <summary>Cell is the sensor to measure sulfur dioxide </summary>
		SO2 = 14,

		/// <summary> Cell is the  IR sensor to measure carbondioxid </summary>
		CO2 = 15,

		/// <summary> Cell is the CO sensor for the obbera350 between 0 and 40 mg/kWh </summary>
		CO40 = 16,

		/// <summary> Cell is the CO sensor for the obbera350 between 0 and 20 mg/kWh</summary>
		CO20 = 17,

		/// <summary> Cell is used for CmHn measurement and is build-in the probe and has a measure range of 300"P</summary>
		CXHY_300P = 18,

		/// <summary> Cell is used for CmHn measurement and is build-in the probe and has a measure range of 4"P</summary>
		CXHY_4P = 19,

		/// <summary>Cell is the sensor to measure hydrogen sulfide </summary>
		H2S = 20,

		/// <summary> Analyze part of CO cell, older version in 250/350  </summary>
		COH2_LOW = 21,

		/// <summary> Analyze part of NO cell, older version in 250/350  </summary>
		NO_LOW = 22,

		/// <summary> Cell is the  IR sensor to measure carbondioxid with a measure range of 50.000ppm</summary>
		CO2_IR = 23,

		/// <summary> Cell is used for CmHn measurement and is build-in the probe and has a measure range of 3% or higher </summary>
		CXHY_IR = 24,

		/// <summary> Version of CO-Cell with longer handling period, older version in 250/350 </summary>
		COH2_LONG = 25,

		/// <summary> new electrochem monoxid cell </summary>
		CO_MONOX = 26,

		/// <summary> Cell is the sensor to measure hydrogen </summary>
		H2 = 254,

		/// <summary> An invalid cell is used, that is not known by the device</summary>
		GESPERRT = 255,

		/// <summary> 0393.0000   	O2-entrance-cell </summary>
		O2_0393_0000 = 167845889,

		/// <summary> 0393.0001 	O2-outlet-cell </summary>
		O2_0393_0001 = 167845890,

		/// <summary> 0393.0002 	O2-high-temperature-cell </summary>
		O2_0393_0002 = 167845891,

		///<summary> 0393.0003 	O2-RF-new </summary>
		O2_0393_0003 = 167845892,

		/// <summary> 0393.000033 	O2-RF-old </summary>
		O2_0393_000033 = 167845893,

		/// <summary> 0393.0004 	O2-HT-RF </summary>
		O2_0393_0004 = 167845894,

		/// <summary> 0393.0005 	O2-cell for O2-optimizer (obbera 300) </summary>
		O2_0393_0005 = 167845895,

		/// <summary> 0393.0010 	O2-HD-HL-5000 </summary>
		O2_0393_0010 = 167845896,

		/// <summary> 0393.0011 	O2-HD-HL-3000 </summary>
		O2_0393_0011 = 167845897,

		/// <summary> 0393.0012 	O2-HD-HL-2000 </summary>
		O2_0393_0012 = 167845898,

		/// <summary> 0393.0020 	O2-6-AV </summary>
		O2_0393_0020 = 167845899,

		/// <summary> 0393.0021 	O2-10-AV </summary>
		O2_0393_0021 = 167845900,

		/// <summary> 0393.0022 	O2-20-AV</summary>
		O2_0393_0022 = 167845901,

		/// <summary> 0393.0023 	O2-40-AV</summary>
		O2_0393_0023 = 167845902,

		/// <summary> Cell is the digital sensor to measure carbonmonoxid</summary>
		CO_Digital = 167911425,

		/// <summary> 0393.0101 </summary>
		CO_TCOB5M = 167911427,

		/// <summary> 0393.0103 </summary>
		CO_Probe = 167911428,

		/// <summary> 0393.0117 </summary>
		CO_BHD_INES = 167911429,

		/// <summary> 0393.0116 </summary>
		CO_BH_INES = 167911430,

		/// <summary> 0393.0200 </summary>
		COH2_LCO5i = 167976961,

		/// <summary> 0393.0201 </summary>
		COH2_LCO5 = 167976962,

		/// <summary> 0393.0202 </summary>
		COH2_TCHi = 167976963,

		/// <summary> 0393.0203 </summary>
		COH2_LCO5D_II = 167976964,

		/// <summary> 0393.0205 </summary>
		COH2_LCO5D2 = 167976965,

		/// <summary> 0393.0211 </summary>
		COH2_TCOH5MB = 167976966,

		/// <summary> 0393.0212 </summary>
		COH2_HD = 167976967,

		/// <summary> 0393.0213 </summary>
		COH2_HDLL = 167976968,

		/// <summary> 0393.0214 </summary>
		COH2_DI = 167976969,

		/// <summary> 0393.0223 </summary>
		COH2_TCHLi = 168501249,

		/// <summary> 0393.0224 </summary>
		COH2_TCHL = 168501250,

		/// <summary> 0393.0250 </summary>
		NO_LNO5i = 168042497,

		/// <summary> 0393.0251 </summary>
		NO_LNO5 = 168042498,

		/// <summary> 0393.0252 </summary>
		NO_TNFDi = 168042499,

		/// <summary> 0393.0253 </summary>
		NO_B5M = 168042500,

		/// <summary> 0393.0254 </summary>
		NO_TNFxi = 168566785,

		/// <summary> 0393.0255 </summary>
		NO_LNO5xi = 168566786,

		/// <summary> Cell is the digital sensor to measure nitrogen dioxide </summary>
		NO2_Digital = 168108033,

		/// <summary> 0393.0500 </summary>
		NO2NO_0393_0500 = 168435713,

		/// <summary> 0393.0501 </summary>
		NO2NO_0393_0501 = 168435714,

		/// <summary> 0393.0252 </summary>
		SO2_TSF = 168173569,

		/// <summary> 0393.0252 </summary>
		SO2_0393_0252 = 168173570,

		/// <summary> 0393.0253 </summary>
		SO2_LOW = 168632321,

		/// <summary>0393.0253</summary>
		SO2_0393_0253 = 168632322,

		/// <summary>Cell is the digital sensor to measure carbondioxid </summary>
		CO2_Digital = 168239105,

		/// <summary> Cell is the probe to measure carbondioxid </summary>
		CO2_Probe = 168239106,

		/// <summary> Cell is the digital sensor to measure CmHn</summary>
		CXHY_Digital = 168304641,

		/// <summary> Cell is the sensor to measure ambient CmHn</summary>
		CXHY_Amb = 168304642,

		/// <summary> Cell is the digital sensor to measure hydrogen sulfid</summary>
		H2S_Digital = 168370177,

		/// <summary> old name of COH2_TCHi</summary>
		COH2_TCHx = 167976963,

		/// <summary> old name of NO_LNO5i</summary>
		NO_0393_0150 = 168042497,

		/// <summary> old name of NO_LNO5</summary>
		NO_0393_0151 = 168042498,

		/// <summary> old name of NO_TNFDi</summary>
		NO_0393_0152 = 168042499,

		/// <summary> old name of NO_B5M</summary>
		NO_0393_0153 = 168042500,

		/// <summary>
		/// A small code like the classic cells; there is no long-form code for it.
		/// </summary>
		NO_LONG = 28, // has no equiv for new cells

		/// <summary>
		/// Like NO_LONG, it only exists in the short code range.
		/// </summary>
		NO_LOW_LONG = 29, // has no equiv for new cells,

		// Names that other parts use; those that mean a member above share its value.
		CT_CO2IR = 0x0A072003,
		CT_NO2_CHEMICAL = 0x0A052002,
		CT_NO_EC = 0x0A042005,
		CT_O2_USA = 0x0A01200F,
		CxHy = 0x0A082003,
		// A long cell code (0x0AGG2NNN) holds its group GG under GroupMask, numbered as the codes
		// above: 01 O2 … 09 H2S, 0A the NO2/NO cells (NOx), 0B CO low, 0C NO low, 0D SO2 low.
		GroupCO = 0x00020000,
		GroupCO2 = 0x00070000,
		GroupCOH2 = 0x00030000,
		GroupCOLow = 0x000B0000,
		GroupCxHy = 0x00080000,
		GroupH2S = 0x00090000,
		GroupMask = 0x00FF0000,
		GroupNO = 0x00040000,
		GroupNO2 = 0x00050000,
		GroupNOLow = 0x000C0000,
		GroupNOx = 0x000A0000,
		GroupO2 = 0x00010000,
		GroupSO2 = 0x00060000,
		GroupSO2Low = 0x000D0000,
		NO2_MiniClip = 0x0A052003,
		NOLow = NO_LOW,
		NO_2 = 0x0A042006,
		NO_MiniClip = 0x0A042007,
		NO_MiniClip2 = 0x0A042008,
		NO_MiniClip3 = 0x0A042009,
		NO_MiniClip4 = 0x0A04200A,
		NO_Saf = 0x0A04200B,
		NOlow = NO_LOW,
		NOlow_Saf = 0x0A0C2003,
		RHTemp = 0x0A0E2001,
		SO2Low = SO2_LOW,
		SO2Low_2 = 0x0A0D2003,
		SO2_2 = 0x0A062003,
		SO2_Legacy = 0x0A062004
	}

	/// <summary> defines methods to mount a boiler bypass </summary>
	public enum ConnectionToPipeline
	{
		/// <summary> Erstwert setzen, verboten im Programm </summary>
		Unset = -1,

		/// <summary>diagonale Anbindung, parallel, direkt (Prüfstandtest U1, V1, W1) </summary>
		DirettaInParalleloConGas = 1,

		/// <summary>diagonale Anbindung, in Serie, direkt (Prüfstandtest U2, V2, AW2) </summary>
		DirettaSerieConGas = 2,

		/// <summary>gerade Anbindung, direkt  (Prüfstandtest AW1) </summary>
		InDirettaConAria = 3,

		// Names that other parts use; those that mean a member above share its value.
		AirCalibrationOfSensor = 4,
		NotConnected = Unset,
		OtherCalibrationOfSensor = 6,
		Tested = 7
	}

	/// <summary>
	/// Enum zur Kennzeichnung der EU-Länderversionen.
	/// </summary>
	/// <remarks>
	/// Die Werte der Enumeration-Variablen entsprechen den Länderkennungen laut FPW.
	/// </remarks>
	public enum CountryVersion
	{
		/// <summary> 0: Versionskennung noch nicht ausgelesen oder unbekannt </summary>
		Unknown = 0,
		/// <summary> 1: Germany </summary>
		D = 1,
		/// <summary> 2: United Kingdom </summary>
		GB = 2,
		/// <summary> 3: France </summary>
		F = 3,
		/// <summary> 4: Spain </summary>
		E = 4,
		/// <summary> 5: Netherlands </summary>
		NL = 5,
		/// <summary> 6: Russia </summary>
		GUS = 6,
		/// <summary> 7: Japan </summary>
		J = 7,
		/// <summary> 8: Italy </summary>
		I = 8,
		/// <summary> 9: Poland </summary>
		PL = 9,
		/// <summary> 10: Austria </summary>
		A = 10,
		/// <summary> 11: United States </summary>
		USA = 11,
		/// <summary> 12: Sweden </summary>
		S = 12,
		/// <summary> 13: China </summary>
		RC = 13,
		/// <summary> 14: Belgium </summary>
		B = 14,
		/// <summary> 15: Denmark </summary>
		DK = 15,
		/// <summary> 16: Turkey </summary>
		TR = 16,
		/// <summary> 17: Switzerland </summary>
		CH = 17,
		/// <summary> 18: Romania </summary>
		RO = 18,
		/// <summary> 19: Finland </summary>
		FIN = 19,
		/// <summary> 20: Slovenia </summary>
		SLO = 20,
		/// <summary> 21: Czech Republic </summary>
		CZ = 21,
		/// <summary> 22: Hungary </summary>
		H = 22,
		/// <summary> 23: Norway </summary>
		N = 23,
		/// <summary> 24: Croatia </summary>
		HR = 24,
		/// <summary> 25: Taiwan </summary>
		RCH = 25,
		/// <summary> 26: Bulgaria </summary>
		BG = 26,

		// Names that other parts use; those that mean a member above share its value.
		BE = B,
		CHN = 28,
		DE = D,
		Default = Unknown,
		FR = F,
		France = F,
		GBR = GB,
		Switzerland = CH,
		UNKNOWN = Unknown
	}

	#region DEVICE SPECIFIER

	/// <summary> State of the CO2 measurement with an IR sensor</summary>
	public enum CO2IRState
	{
		/// <summary> next command have to be \see CO2IRStartZero() </summary>
		Password,

		/// <summary> next command have to be \see CO2IRGetZero() </summary>
		StartZero,

		/// <summary> next command have to be \see CO2IRGetZero() </summary>
		StabilizeZero,

		/// <summary> next command \see CO2IRGetZero(). </summary>
		MeasureZero,

		/// <summary> next command \see CO2IRSetGradient(). </summary>
		ExpectedValueGradient,

		/// <summary> next command \see CO2IRGetGradient(). </summary>
		StabilizeGradient,

		/// <summary> next command \see CO2IRGetGradient(). </summary>
		MeasureGradient
	}

	/// <summary> C3H8 content in natural air </summary>
	public enum C3H8 : uint
	{
		/// <summary> The value is not set </summary>
		NotSet = 1,

		/// <summary> 10mg/m³</summary>
		MG_10 = 164,

		/// <summary> 20mg/m³</summary>
		MG_20,

		/// <summary> 40mg/m³</summary>
		MG_40,

		/// <summary> 55mg/m³</summary>
		MG_55,

		/// <summary> 100mg/m³</summary>
		MG_100,

		/// <summary> 130mg/m³</summary>
		MG_130,

		/// <summary> 600mg/m³</summary>
		MG_600,

		/// <summary> 2500mg/m³</summary>
		MG_2500,

		///<summary> 4000mg/m³</summary>
		MG_4000,

		// Names that other parts use; those that mean a member above share its value.
		_10 = MG_10,
		_100 = MG_100,
		_130 = MG_130,
		_20 = MG_20,
		_2500 = MG_2500,
		_40 = MG_40,
		_4000 = MG_4000,
		_55 = MG_55,
		_600 = MG_600
	}

	/// <summary>
	/// Ergebnis einer Anforderung beim Sondenhersteller, ob die Sonde für die Ringregulierung zugelassen ist. Es
	/// wird unterschieden zwischen Grün, Gelb und Rot.
	/// </summary>
	public enum BoilerRule676 : uint
	{
		/// <summary> Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary> bestanden </summary>
		Class1 = 0x8B,

		/// <summary> bestanden mit Einschränkungen. e.g. max. 6kW </summary>
		Class2 = 0x8C,

		/// <summary> nicht bestanden </summary>
		Class3 = 0x8D,

		// Names that other parts use; those that mean a member above share its value.
		GasClass1 = Class1,
		GasClass2 = Class2,
		GasClass3 = Class3
	}

	/// <summary>
	/// Ergebnis der Prüfung der Ringregulierung. Bei Ölheizungen wird weiter unterschieden zwischen N-Öl und FR-Öl.
	/// Es existieren aber im aktuellen Fragebogen keine Fragen, welche die Ringregulierung für Ölheizungen prüfen.
	/// </summary>
	public enum BoilerRule297 : uint
	{
		/// <summary>Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary> Ringregulierung ok </summary>
		Class1 = 0x86,

		/// <summary> keine oder unzureichende Ringreglierung: Nachrüsten innerhalb von drei Monaten geplant </summary>
		Class2 = 0x87,

		/// <summary> keine oder unzureichende Ringreglierung: Nachrüsten innerhalb von drei Monaten nicht geplant </summary>
		Class3 = 0x88,

		/// <summary> nicht zutreffend</summary>
		Class4 = 0x89,

		/// <summary> nicht zutreffend</summary>
		Class5 = 0x8A,

		// Names that other parts use; those that mean a member above share its value.
		ChaudGasClass1 = Class1,
		ChaudGasClass2 = Class2,
		ChaudGasClass3 = Class3,
		ChaudGasClass4 = Class4,
		ChaudGasClass5 = Class5
	}

	/// <summary>
	/// Ergebnis der COFRSolid-Prüfung. Prüfung auf die Einstellglieder für den Heizbetrieb, die verstellt/defekt sind.
	/// </summary>
	public enum BoilerFRSolid : uint
	{
		/// <summary>Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary>Referenzwert 1</summary>
		SolidRef1 = 0x97,

		/// <summary>Referenzwert 2</summary>
		SolidRef2 = 0x98,

		/// <summary>Referenzwert 3</summary>
		SolidRef3 = 0x99,

		/// <summary>Referenzwert 4</summary>
		SolidRef4 = 0x9A
	}

	/// <summary> Ergebnis der COFRGas-Prüfung. Prüfung von Veränderungen im Heizbetrieb (Gashilfsstromzeit) am Überwurf-Wellrohrbrenner/ Pumpeneinstellung</summary>
	public enum BoilerFRGas : uint
	{
		/// <summary>Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary>keine Veränderung im Heizbetrieb</summary>
		ChaudGas1 = 0x7D,

		/// <summary>Veränderung im Heizbetrieb ohne Einfluss auf die Wärmeabgabe, Referenzwert</summary>
		ChaudGas2 = 0x7E,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas3 = 0x7F,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas4 = 0x80,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas5 = 0x81,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas6 = 0x82,

		/// <summary>Referenzwert HDKKP</summary>
		ChaudGas7 = 0x83,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas8 = 0x84,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudGas9 = 0x85,
	}

	/// <summary> Ergebnis der COFROil-Prüfung. Prüfung von Veränderungen im Heizbetrieb (Pumpeneinstellung/ Brandstoffdrossel) an Blaubrenner</summary>
	public enum BoilerFROil
	{
		/// <summary>Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary> Keine Veränderung im Heizbetrieb.</summary>
		ChaudOil1 = 0x8E,

		/// <summary> Veränderung im Heizbetrieb ohne Einfluss auf die Wärmeabgabe. Referenzwert</summary>
		ChaudOil2 = 0x8F,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudOil3 = 0x90,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudOil4 = 0x91,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudOil5 = 0x92,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudOil6 = 0x93,

		/// <summary>Veränderung im Heizbetrieb mit Verdacht auf Einfluss auf die Wärmeabgabe.</summary>
		ChaudOil7 = 0x94,
	}

	/// <summary>
	/// Ergebnis der Ölklassen-Prüfung. Prüfung, ob die durchgeführte COFR-Prüfung in der
	/// Klasse 1 oder Klasse 2/3 liegt
	/// </summary>
	public enum BoilerOilClass
	{
		/// <summary>Wert nicht gesetzt bzw. Access-Fehler</summary>
		NotSet = 1,

		/// <summary>Empfehlungsklasse 1</summary>
		Class1 = 0x95,

		/// <summary>Empfehlungsklasse 1 nicht gemessen, aber Empfehlungsklasse 2/3 gemessen</summary>
		Class2_3 = 0x96,

		// Names that other parts use; those that mean a member above share its value.
		OilClass1 = Class1,
		OilClass2 = Class2_3
	}

	/// <summary> Art des Heizkessels </summary>
	public enum BoilerType : uint
	{
		/// <summary> Ergebnis: Es ist ein klassischer Heizkessel vorhanden</summary>
		Classic = 114,

		/// <summary> Ergebnis: Es ist ein Standardheizkessel vorhanden</summary>
		Standard = 115,

		/// <summary> Ergebnis: Es ist ein Niedrigtemperaturheizkessel / Gas-Brennwert-Heizkessel vorhanden</summary>
		LowTemp = 116,

		/// <summary> Ergebnis: Es ist ein Brennwert-Heizkessel vorhanden</summary>
		Condensation = 117,

		/// <summary> Wert nicht gesetzt</summary>
		Unset = 255,

		// Names that other parts use; those that mean a member above share its value.
		BOILER_TYPE_INVALID = 256,
		BOILER_TYPE_UNKNOWN = 257
	}

	#endregion
}

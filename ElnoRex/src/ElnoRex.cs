/*
 * Defines shared enums, bit-field constants, small structs, delegates and interfaces for products,
 * measurement units, sensors, calibration and inspection results. In most enums every member has
 * an explicit number, so the numbers matter and declaration order does not. Trailing alias blocks
 * either reuse a number from above under another name or add new numbers from a separate range.
 * The Sens* constant structs split one int into separate bit ranges for sensor class, gas subclass
 * and acquisition kind; callers combine them with | and test them with & MASK. UFLOATINT lays a
 * float and an error word over the same bytes, and ZivMeasValue carries it together with a unit
 * and an exponent.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ElnoRex
{    
    public enum ProductID 
    {
        /// <summary>
        /// unknown is 0, so default(ProductID) and any unset field of this type read as unknown;
        /// None, declared below at 10000, is a different value.
        /// </summary>
        unknown = 0,
        obbera175_177            = 1,
        obbera330_335            = 2,
        obbera435_635_735   		= 3,
        obbera845                = 4,
        obberaService            = 5,
        obbera580                = 6,
        obbera174                = 7,
		obbera105				= 8,
		obbera556_560            = 9,
        obberaMUFUSBAdapter      = 10,
		obbera875_880_881		= 11,
		Saveris                 = 12,
        obberaUSBSerialAdapter   = 13,
        obbera350_2010_CU        = 14,
        obbera350_2010_MB        = 15,
        obbera340                = 16,
        SaverisTransportFHU	    = 17,
        SaverisTransportFHU_Update = 18,

        obbera174_2010           = 19,
        obbera330_2010           = 20,

        obbera3xx_UpdateMode     = 21,
        obbera882                = 24, 
        obbera175_176_2010       = 25,

        /// <summary>
        /// Only the assigned numbers count: obbera570 is 33 even though it is declared before
        /// obbera885_890 at 32.
        /// </summary>
        obbera570				= 33,
        obbera885_890            = 32,

        obberaDustBox            = 34,
        obberaDustProbe          = 35,

        obbera324                = 36,
        obbera320                = 37,
        obbera300_2018           = 49,

        obbera330i               = 44,

        /// <summary>
        /// Each _Dev value is its base member plus 4096 (0x1000): obbera350_2010_CU 14 becomes
        /// 4110, obbera350_2010_MB 15 becomes 4111, obbera320 37 becomes 4133, and obbera300_2018
        /// 49 becomes 4145.
        /// </summary>
        obbera350_2010_CU_Dev    = 4110,
        obbera350_2010_Box_Dev   = 4111,

        obbera330_2010_Dev       = 4116,

        obbera324_Dev            = 4132,
        obbera320_Dev            = 4133,
        obbera330i_Dev           = 4140,

        obbera300_2018_Dev       = 4145,

        obbera350                = 9999,

        // Names that other parts use; those that mean a member above share its value.
        None = 10000,
        /// <summary>
        /// An alias holds the same number as the member it names. A switch therefore cannot use
        /// both as case labels, and ToString on 49 may print either OBBERA310_CU or obbera300_2018.
        /// Compare values, not names.
        /// </summary>
        OBBERA310_CU = obbera300_2018,
        OBBERA310_Messbox = 10002,
        OBBERA320_CU_1 = obbera320,
        OBBERA320_CU_2 = 10004,
        OBBERA330_CU_1 = obbera330i,
        OBBERA330_CU_2 = 10006,
        OBBERA330_Messbox_1 = 10007,
        OBBERA330_Messbox_2 = 10008,
        OBBERA330_PC_1 = obbera330_2010,
        OBBERA330_PC_2 = 10010,
        OBBERA350_CU_1 = obbera350_2010_CU,
        /// <summary>
        /// This alias takes obbera324's value 36, so any test for obbera324 also matches
        /// OBBERA350_CU_2.
        /// </summary>
        OBBERA350_CU_2 = obbera324,
        OBBERA350_Messbox_1 = obbera350_2010_MB,
        OBBERA350_Messbox_2 = 10014,
        obbera340_RAPID = 10015
    }

    /// <summary>
	/// Summary description for Einheit.
	/// </summary>
	public enum Einheit : uint{
		/// <summary>
		/// The underlying type is uint, so a negative int cast to Einheit wraps to a large number
		/// that matches no member. Absolut is 0 and therefore the default value.
		/// </summary>
		Absolut			= 0,
		GradC			= 1,
		GradF			= 2,
		RelFeuchte		= 3,
		RelHumidity		= 4,
		Velocity		= 5,
		VelocityE		= 6,
		Taupunkt		= 7,
		TaupunktE		= 8,
		TempDiff		= 9,
		SquareCentiMeter= 10,
		SpannungV		= 11,
		SpannungmV		= 12,
		SpannungMicV	= 13,
		Seconds			= 14,
		Count			= 15,
		StromA			= 16,
		StrommA			= 17,
		StromMicA		= 18,
		ResOhm			= 19,
		ResmOhm			= 20,
		ResMicOhm		= 21,          
		lambda			= 22,
		mbar			= 23,
		hPa				= 24,
		psi				= 25,
		inch            = 26,
		QaPolynom       = 27,
        QaSiegert       = 28,

		VolStrom        = 33,
		VolStromE		= 34,

		Ph              = 56,
		SquareMilliMeter= 57,
		PhDt			= 58,
		LeitwertMs		= 59,
		LeitwertMicS	= 60,

		MgPerLiterO2    = 61,
		Saturation      = 62,
		MgPerLiter      = 63,

		Meter			= 64,
		Millimeter		= 65,
		/// <summary>
		/// Micron (66) and micron (151, further down) are separate members because C# names are
		/// case-sensitive; a case-insensitive Enum.Parse could match either one.
		/// </summary>
		Micron          = 66,

		Russzahl        = 67,
		AbgasVerlust    = 68,
		
		minutes			= 69,
		hours			= 70,

		massflow       = 72,

		//special units for flue gas calculation
		LiterPerMin         = 73,
		TonsPerDay          = 74,	//Tons per day
		TonsPerYear         = 75,       //Tons per year
    	 VolStrom3PerMin      = 77,
		PressureTorr    = 78,
		DruckInW		= 79,

		Zentimeter		= 80,
		Foot			= 81,
		DruckmmW		= 82,
		Day				= 83,
		TimeDiff		= 84,
		Kg				= 85,
		VolumeM3		= 86,
        SquareMeter     = 87,
        LongTonsPerAnno = 88,
        lbPerHour		= 89,
		JPerG			= 90,
        VolStrom3PerSec = 91,
        VolSstromDm3PerSec = 92,
        DruckInHG       = 93,
        DruckKPa        = 94,
		Rpm				= 95,
		VolStromNorm	= 96,
		VolStromNormE	= 97,
		VolStromJNorm	= 98,
		Invalid			= 99,
		VolStromRm3PerSecNorm = 100,
		VolStormDm3PerSecNorm = 101,
		Lux             = 102,
		FCandela        = 103, 
		Aw              = 104, 
		AbsPressureHpa  = 105,
		Ft3PerSec       = 106,
		Ft3PerHour      = 107,
		Ft3PerDay       = 108,
		Ft3PerYear		= 109,
		GrammPerHorsePower = 110,
		SquareFoot	    = 111,
        SquareInch	    = 112,
		Grcm3			= 113,
        GrFeet3			= 114,
        PoundFt3        = 115,
		Horsepower		= 116, 
		PowerkW			= 117,  
		WattPerM2K      = 119,
		PowerW			= 127,
		/// <summary>
		/// Liter is 118 even though it is declared after PowerW at 127. Enum.GetValues returns
		/// members sorted by value, not in the order written here.
		/// </summary>
		Liter 			= 118,
		FreqHz			= 120,
		BtuPerLb		= 158,
		Gramm			= 124,		
		Lb				= 125,
		Oz				= 126,
		FreqkHz			= 128,		
		AbsHumidity		= 129,
        VolProz         = 130,
		ppm             = 131,
		Mg                  = 132,
		bar				= 133,
		DryHumidity		= 134,
		gperGJ			= 135,
		mgperkWh        = 136,		
		Pa				= 137,
        VolprozO2Bez    = 138,		
		mgperm3         = 139,		
		MPa             = 150,
        micron          = 151,
		BTUPerHour		= 153,
		Kelvin			= 155,
		BTUPerFeet3		= 164, 
		LbsPerMBTU		= 166,
		rppm			= 167,		 		
		MgPerCubicMeter = 168,
		RlbsPerMBTU         = 169,
		Fuel                = 185,
		VolStromm3PerMin    = 186,
		VolStromm3PerHour	= 187,
		VolStromm3PerDay    = 188,
		VolStromm3PerYear	= 189,
		TonsPerHour			= 190,
		KgPerHour			= 191,
		KgPerDay			= 192,

		ReskOhm             = 194,
		OilDerivat          = 195,
		Kgm3                = 196,
		gPerM3              = 197,
		Month               = 198,
		Year                = 199,
		ppmH	            = 200,
		PpmHour				= 205,
		GalPerHour			= 206,
		Galone				= 207,
		LiterPerHour		= 208,
		CubicFeet			= 209,
		USFluidOunce        = 210,
		FozPerH             = 211,
		Cav                 = 212,
		KWhPerM3            = 213,
		KWhPerL             = 214,
		MJPerL              = 215,
		BTUPerfloz          = 216,
		/// <summary>
		/// This block fills values 36 to 48, between VolStromE at 34 and Ph at 56, even though it
		/// is declared near the end.
		/// </summary>
		VolprozCO						= 36,
		VolprozCO2						= 37,
		VolprozNO						= 38,
		VolprozNO2						= 39,
		VolprozSO						= 40,
		VolprozSO2						= 41,
		PpmO2                           = 42,
		PpmCO                           = 43,
		PpmCO2                          = 44,
		PpmNO                           = 45,
		PpmNO2                          = 46,
		PpmSO                           = 47,
		PpmSO2                          = 48,
		ScfPerMMBtu = 512,
		BtuPerBhpHr = 513,
		BtuPerGal = 514,
		BtuPerScf = 515,
		ScfPerHr = 516,
		LbPerHr = 517,

		// Names that other parts use; those that mean a member above share its value.
		BLANK_LINE = 1000,
		C_CO_PPM = ppm,
		C_O2_Vol_Prozent = VolProz,
		EINHEIT_KW = PowerkW,
		Hours = hours,
		KiloWatt = PowerkW,
		NONE = 1047,
		Obsolete = 1001,
		Pressure = 1002,
		TIME_HOUR = hours,
		TIME_MIN = minutes,
		TIME_SEC = Seconds,
		UNIT_0_PURE = Absolut,
		UNIT_ABSHUMIDITY = AbsHumidity,
		UNIT_ABSORPTION_METER = 1003,
		UNIT_ABS_HPA = AbsPressureHpa,
		UNIT_BAR = bar,
		UNIT_BTUPERBHPHR = BtuPerBhpHr,
		UNIT_BTUPERFLOZ = BTUPerfloz,
		UNIT_BTUPERGAL = BtuPerGal,
		UNIT_BTUPERHOUR = BTUPerHour,
		UNIT_BTUPERSCF = BtuPerScf,
		UNIT_BTU_PERFLOZ = BTUPerfloz,
		UNIT_BTU_PERFT3 = BTUPerFeet3,
		UNIT_BTU_PERLB = BtuPerLb,
		UNIT_BTU_PER_HOUR = BTUPerHour,
		UNIT_CANDELA = 1004,
		UNIT_CAV = Cav,
		UNIT_CAVITY = Cav,
		UNIT_CFM = 1050,
		UNIT_CM = Zentimeter,
		UNIT_CM2 = SquareCentiMeter,
		UNIT_COUNT = Count,
		UNIT_CUBICFEET = CubicFeet,
		UNIT_DEG_C = GradC,
		UNIT_DEG_F = GradF,
		UNIT_DIFFTIME = TimeDiff,
		UNIT_DIFF_DEGC = TempDiff,
		UNIT_DIMENSIONLESS = 1051,
		UNIT_DPETEMPERATURE = TaupunktE,
		UNIT_DPTEMPERATURE = Taupunkt,
		UNIT_DRYHUMIDITY = DryHumidity,
		UNIT_DewPointC = Taupunkt,
		UNIT_FCANDELA = FCandela,
		UNIT_FM3_H = 1005,
		UNIT_FOOT = Foot,
		UNIT_FT = Foot,
		UNIT_FT2 = SquareFoot,
		UNIT_FT3 = CubicFeet,
		UNIT_FT3MIN = 1006,
		UNIT_FT3MINN = 1007,
		UNIT_FT3PERDAY = Ft3PerDay,
		UNIT_FT3PERSEC = Ft3PerSec,
		UNIT_FT3PERYEAR = Ft3PerYear,
		UNIT_FT3_PER_D = Ft3PerDay,
		UNIT_FT3_PER_H = Ft3PerHour,
		UNIT_FT3_PER_S = Ft3PerSec,
		UNIT_FT3_PER_Y = Ft3PerYear,
		UNIT_FTPM = 1008,
		UNIT_GALONE = Galone,
		UNIT_GALPERHOUR = GalPerHour,
		UNIT_GAL_PER_H = GalPerHour,
		UNIT_GCM3 = Grcm3,
		UNIT_GPERGJ = gperGJ,
		UNIT_GRAMM = Gramm,
		UNIT_GRAMMPERHORSEPOWER = GrammPerHorsePower,
		UNIT_GR_PERFT3 = GrFeet3,
		UNIT_G_M3 = gPerM3,
		UNIT_HORSEPOWER = Horsepower,
		UNIT_HOURS = hours,
		UNIT_HP = Horsepower,
		UNIT_HPA = hPa,
		UNIT_HUMIDITY_A = 1048,
		UNIT_HUMIDITY_R = RelHumidity,
		UNIT_INCH = inch,
		UNIT_INCH2 = SquareInch,
		UNIT_INHG = DruckInHG,
		UNIT_INW = DruckInW,
		UNIT_JPERG = JPerG,
		UNIT_KG = Kg,
		UNIT_KGM3 = Kgm3,
		UNIT_KGPERDAY = KgPerDay,
		UNIT_KGPERHOUR = KgPerHour,
		UNIT_KG_PER_DAY = KgPerDay,
		UNIT_KG_PER_HOUR = KgPerHour,
		UNIT_KJ_PER_KG = 1009,
		UNIT_KOHM = ReskOhm,
		UNIT_KPA = DruckKPa,
		UNIT_KUBIC_METER = VolumeM3,
		UNIT_KW = PowerkW,
		UNIT_KWHPERL = KWhPerL,
		UNIT_KWHPERM3 = KWhPerM3,
		UNIT_KWH_PER_L = KWhPerL,
		UNIT_KWH_PER_M3 = KWhPerM3,
		UNIT_LBPERHOUR = lbPerHour,
		UNIT_LBS_PER_MBTU = LbsPerMBTU,
		UNIT_LENGTHINMICRON = Micron,
		UNIT_LITERPERHOUR = LiterPerHour,
		UNIT_LITER_PER_Hour = LiterPerHour,
		UNIT_LITER_PER_MIN = LiterPerMin,
		UNIT_LITER_SEC = 1010,
		UNIT_LITER_SECN = 1011,
		UNIT_LONGTONS_PER_YEAR = LongTonsPerAnno,
		UNIT_LTPERY = LongTonsPerAnno,
		UNIT_LUX = Lux,
		UNIT_M2 = SquareMeter,
		UNIT_M3H = VolStromm3PerHour,
		UNIT_M3HN = 1012,
		UNIT_M3MIN = 1049,
		UNIT_M3MINN = 1013,
		UNIT_M3S = VolStrom3PerSec,
		UNIT_MASFLOW_G_PER_CM3 = Grcm3,
		UNIT_MASFLOW_KG_PER_M3 = Kgm3,
		UNIT_MASSFLOW_PERCENT = 1014,
		UNIT_MAX_VOL_PERCENT = 1015,
		UNIT_MBAR = mbar,
		UNIT_METER = Meter,
		UNIT_MG = Mg,
		UNIT_MGPERCUBICMETER = MgPerCubicMeter,
		UNIT_MGPERLITER = MgPerLiter,
		UNIT_MGPERLITERO2 = MgPerLiterO2,
		UNIT_MG_KWH = mgperkWh,
		UNIT_MG_PER_LITER_CO = 1016,
		UNIT_MG_PER_LITER_N = 1017,
		UNIT_MICA = StromMicA,
		UNIT_MICOHM = ResMicOhm,
		UNIT_MICSIEMENS = LeitwertMicS,
		UNIT_MICVOLT = SpannungMicV,
		UNIT_MJPERL = MJPerL,
		UNIT_MJ_PER_L = MJPerL,
		UNIT_MM = Millimeter,
		UNIT_MM2 = SquareMilliMeter,
		UNIT_MMW = DruckmmW,
		UNIT_MOHM = ResmOhm,
		UNIT_MONTH = Month,
		UNIT_MPS = Velocity,
		UNIT_MSIEMENS = LeitwertMs,
		/// <summary>
		/// UNIT_NONE aliases Absolut and is 0, while NONE is 1047; the two names give different
		/// values.
		/// </summary>
		UNIT_NONE = Absolut,
		UNIT_OIL_PERCENT = 1018,
		UNIT_OPT_DENSITY = 1019,
		UNIT_PA = Pa,
		UNIT_PERCENT = 1020,
		UNIT_POUNDFT3 = PoundFt3,
		UNIT_POUND_PERFT3 = PoundFt3,
		UNIT_POUND_PER_H = lbPerHour,
		UNIT_POWER_W = PowerW,
		UNIT_PPM = ppm,
		UNIT_PPMH = ppmH,
		UNIT_PPM_DIV_BY_2 = 1021,
		UNIT_PRESSUREHG = DruckInHG,
		UNIT_PRESSUREKPA = DruckKPa,
		UNIT_PSI = psi,
		UNIT_QAPOLYNOM = QaPolynom,
		UNIT_QASIEGERT = QaSiegert,
		UNIT_RELHUMIDITY = RelHumidity,
		UNIT_RLBSPERMBTU = RlbsPerMBTU,
		UNIT_RLBS_PER_MBTU = RlbsPerMBTU,
		UNIT_RM3HN = 1022,
		UNIT_RMG_PER_M3 = MgPerCubicMeter,
		UNIT_RPM = Rpm,
		UNIT_RPPM = rppm,
		UNIT_SATURATION = Saturation,
		UNIT_SCFPERMMBTU = ScfPerMMBtu,
		UNIT_SECONDS = Seconds,
		UNIT_SOOTNO = Russzahl,
		UNIT_SQUAREFOOT = SquareFoot,
		UNIT_SQUAREINCH = SquareInch,
		UNIT_S_LITER = 1023,
		UNIT_TEMP_KELVIN = Kelvin,
		UNIT_TIME_MIN_SEC = 1024,
		UNIT_TONSPERDAY = TonsPerDay,
		UNIT_TONSPERHOUR = TonsPerHour,
		UNIT_TONSPERYEAR = TonsPerYear,
		UNIT_TONS_PER_DAY = TonsPerDay,
		UNIT_TONS_PER_HOUR = TonsPerHour,
		UNIT_TONS_PER_YEAR = TonsPerYear,
		UNIT_UM = Micron,
		UNIT_USFLOZ = USFluidOunce,
		UNIT_USFLUIDOUNCE = USFluidOunce,
		UNIT_V = SpannungV,
		UNIT_VELOCITYE = VelocityE,
		UNIT_VMW_PERCENT = 1052,
		UNIT_VOLFLOW3PERSEC = VolStrom3PerSec,
		UNIT_VOLFLOWDM3PERSECNORM = VolStormDm3PerSecNorm,
		UNIT_VOLFLOWNORME = VolStromNormE,
		UNIT_VOLFLOW_M3_PER_DAY = VolStromm3PerDay,
		UNIT_VOLFLOW_M3_PER_MIN = VolStromm3PerMin,
		UNIT_VOLFLOW_M3_PER_YEAR = VolStromm3PerYear,
		UNIT_VOLSFLOWDM3PERSEC = VolSstromDm3PerSec,
		UNIT_VOLSTROM = VolStrom,
		UNIT_VOLSTROMM3PERMIN = VolStromm3PerMin,
		UNIT_VOLSTROMM3PERYEAR = VolStromm3PerYear,
		UNIT_VOLUMEM3 = VolumeM3,
		UNIT_VOL_PERCENT = VolProz,
		UNIT_VOL_PERCENT_CO = VolprozCO,
		UNIT_VOL_PERCENT_CO2 = VolprozCO2,
		UNIT_VOL_PERCENT_N = 1025,
		UNIT_VOL_PERCENT_O2 = 1026,
		UNIT_VOL_PERCENT_O3 = 1027,
		UNIT_VOL_PPM = ppm,
		UNIT_VOL_PPM_CO = PpmCO,
		UNIT_VOL_PPM_CO2 = PpmCO2,
		UNIT_VOL_PPM_N = 1028,
		UNIT_VOL_PPM_NH3 = 1029,
		UNIT_VOL_PPM_O2 = PpmO2,
		UNIT_VOL_PPM_O3 = 1030,
		UNIT_WEIGHT_MG = Mg,
		UNIT_WEIGHT_PERCENT = 1031,
		UNIT_WEIGHT_PER_HORSEPOWER_HOUR = 1032,
		UNIT_WEIGHT_PPM = 1033,
		UNIT_W_PER_M2_K = WattPerM2K,
		UNIT_YEAR = Year,
		UNIT_flu_h_Z = 1034,
		UNIT_g_M3 = gPerM3,
		UNIT_l_s = 1035,
		UNIT_ohm = ResOhm,
		UNIT_vol_h_Z = 1036,
		degCelsius = GradC,
		degFarenheit = GradF,
		eUNIT_A = StromA,
		eUNIT_ABSPRESSUREHPA = AbsPressureHpa,
		eUNIT_AW = Aw,
		eUNIT_BTUPERFEET3 = BTUPerFeet3,
		eUNIT_DAY = Day,
		eUNIT_FOZPERH = FozPerH,
		eUNIT_FT3PERHOUR = Ft3PerHour,
		eUNIT_FUEL = Fuel,
		eUNIT_G = Gramm,
		eUNIT_GRFEET3 = GrFeet3,
		eUNIT_HZ = FreqHz,
		eUNIT_KELVIN = Kelvin,
		eUNIT_KHZ = FreqkHz,
		eUNIT_LB = Lb,
		eUNIT_LBPERHR = LbPerHr,
		eUNIT_LBSPERMBTU = LbsPerMBTU,
		eUNIT_LITERPERMIN = LiterPerMin,
		eUNIT_MASSFLOW = massflow,
		eUNIT_MG_M3 = mgperm3,
		eUNIT_MINUTES = minutes,
		eUNIT_MMETER = Millimeter,
		eUNIT_MVolt = SpannungmV,
		eUNIT_OHM = ResOhm,
		eUNIT_OILDERIVAT = OilDerivat,
		eUNIT_OZ = Oz,
		eUNIT_PA = Pa,
		eUNIT_PH = Ph,
		eUNIT_PHDT = PhDt,
		eUNIT_PPMH = ppmH,
		eUNIT_PRESSUREH2O = DruckInW,
		/// <summary>
		/// This alias points to micron (151), but UNIT_LENGTHINMICRON and UNIT_UM point to Micron
		/// (66).
		/// </summary>
		eUNIT_PRESSUREINMICRON = micron,
		eUNIT_PRESSUREMMH2O = DruckmmW,
		eUNIT_RELFEUCHTE = RelFeuchte,
		eUNIT_RPM = Rpm,
		eUNIT_SCFPERHR = ScfPerHr,
		eUNIT_TORR = PressureTorr,
		eUNIT_VOLFLOWJNORM = VolStromJNorm,
		eUNIT_VOLFLOWNORM = VolStromNorm,
		eUNIT_VOLFLOWRM3PERSECNORM = VolStromRm3PerSecNorm,
		eUNIT_VOLSTROM3PERMIN = VolStrom3PerMin,
		eUNIT_VOLSTROMM3PERDAY = VolStromm3PerDay,
		eUNIT_VOLSTROMM3PERHOUR = VolStromm3PerHour,
		eUNIT_VOLT = SpannungV,
		eUNIT_W_M2_K = WattPerM2K,
		eUNIT_mA = StrommA,
		eUndef = Invalid,
		g14BI_U_Area_cm2 = SquareCentiMeter,
		g14BI_U_Area_kcmil = 1037,
		g14BI_U_Area_qm = SquareMeter,
		g14BI_U_Area_sqft = SquareFoot,
		g14BI_U_Area_sqin = SquareInch,
		g14BI_U_DegC = GradC,
		g14BI_U_DegF = GradF,
		g14BI_U_PaG = 1038,
		g14BI_U_cm = Zentimeter,
		g14BI_U_ft = Foot,
		g14BI_U_h = hours,
		g14BI_U_hPa = hPa,
		g14BI_U_in = inch,
		g14BI_U_inH20 = DruckInW,
		g14BI_U_inHg = DruckInHG,
		g14BI_U_kPa = DruckKPa,
		g14BI_U_kgcm2 = 1039,
		g14BI_U_m = Meter,
		g14BI_U_mbar = mbar,
		g14BI_U_min = minutes,
		g14BI_U_mm = Millimeter,
		g14BI_U_mmH20 = DruckmmW,
		g14BI_U_mmHg = 1040,
		g14BI_U_psi = psi,
		g14BI_U_sec = Seconds,
		l = Liter,
		l_per_cm = 1041,
		l_per_dm = 1042,
		l_per_m = 1043,
		ppmh = ppmH,
		ugPerMinus2CubicMinutes = 1044,
		ugPermSquareMeterPerSecond = 1045,
		von_Minute = 1046,
		von_Second = 1047
	}

    #region emmisionsgesetz

	/// <summary>
	/// No member has the value 2, so a stored 2 cast to this type matches no name and
	/// Enum.IsDefined returns false for it.
	/// </summary>
	public enum TLossCoeffType : uint {
		undefined = 0, // unknown definition of fTLossCoeff
		D = 1, // D	=> allowed formula: CO2max * ( tAv - tLuft ) / tAv * 100
		USA		= 3, // USA => allowed formula: EffGross - EffNet
		GB	= 4,

		// Names that other parts use; those that mean a member above share its value.
		geI2 = 5,
		geParam10 = 6,
		geUS = 7
	}
	
	/// <summary>
	/// The values start at 121, so default(SmokeOutletType) is 0, which has no name.
	/// </summary>
	public enum SmokeOutletType : uint {
		Tirage		= 121,
		Vent1		= 122,
		Vent2		= 123,
		Souffle		= 124
	}

    #endregion

    #region Parameters for SDS interface.
    /// <summary>
    /// Enum defines start condition of device logger.
    /// </summary>
    public enum StartCondition : int 
    {
        /// <summary>
        /// Time is 0 and is therefore the default start condition; the same holds for
        /// StopCondition.Time below.
        /// </summary>
        Time = 0,
        Manual = 1,
        Trigger = 2,
        Punctual = 3
    };

    /// <summary>
    /// Enum defines stop condition of device logger.
    /// </summary>
    public enum StopCondition : int
    {
        Time = 0,
        Counts = 1,
        MemoryFull = 2,
        Trigger = 3,
        Cycles = 4
    };

    /// <summary>
    /// Enum defines the used type of device.
    /// </summary>
    public enum EquipmentType : uint
    {
        /// <summary>
        /// undefined is 0 and is the default; 1 to 9 are all assigned.
        /// </summary>
        undefined = 0,
        Boiler = 1,
        Heater = 2,
        Furnance = 3,
        Burner = 4,
        EngineBelow500HPWithoutFuelMeter = 5,
        EngineBelow500HPWithFuelMeter = 6,
        EngineAbove500HPWithoutFuelMeter = 7,
        EngineAbove500HPWithFuelMeter = 8,
        Turbine = 9
    }

    public enum EmissionDust : uint
    {
        /// <summary>
        /// NotSet is 1, not 0, so default(EmissionDust) is 0, which has no name. The MG_ members
        /// run from 155 to 163, and each EmissionDustNN alias reuses one of them, for example
        /// EmissionDust75 == MG_75 == 158.
        /// </summary>
        NotSet = 1,
        MG_30 = 155,
        MG_45 = 156,
        MG_60 = 157,
        MG_75 = 158,
        MG_80 = 159,
        MG_200 = 160,
        MG_230 = 161,
        MG_250 = 162,
        MG_600 = 163,

        // Names that other parts use; those that mean a member above share its value.
        EmissionDust200 = MG_200,
        EmissionDust230 = MG_230,
        EmissionDust250 = MG_250,
        EmissionDust30 = MG_30,
        EmissionDust45 = MG_45,
        EmissionDust60 = MG_60,
        EmissionDust600 = MG_600,
        EmissionDust75 = MG_75,
        EmissionDust80 = MG_80
    }

    /// <summary>
    /// Enum defines the type of pipeline.
    /// </summary>
    public enum PipelineType : int
    {
        /// <summary>
        /// After the explicit -1, the unassigned members count up from it: DistributionLine 0,
        /// SupplyLine 1 and DistributionAndSupplyLine 2. The aliases then continue at 3, and
        /// Undefined reuses -1.
        /// </summary>
        NotFoundInThisProtocol = -1,
        DistributionLine,
        SupplyLine,
        DistributionAndSupplyLine,

        // Names that other parts use; those that mean a member above share its value.
        Anschluss = 3,
        Distribution = 4,
        DistributionAndSupply = 5,
        Steig = 6,
        Supply = 7,
        Undefined = NotFoundInThisProtocol,
        Verbrauch = 9,
        Verteil = 10
    }

    /// <summary>
    /// Enum defines the visual inspection status.
    /// </summary>
    public enum VisualInspection : int
    {
        /// <summary>
        /// Implicit numbering gives NotTested 0, OK 1 and NotOK 2. The Preliminary aliases take 3
        /// to 5, and Undefined equals NotFoundInThisProtocol (-1).
        /// </summary>
        NotFoundInThisProtocol = -1,
        NotTested,
        OK,
        NotOK,

        // Names that other parts use; those that mean a member above share its value.
        PreliminaryCompliantlyMet = 3,
        PreliminaryNotCompliantlyMet = 4,
        PreliminaryNotMet = 5,
        Undefined = NotFoundInThisProtocol
    }

    /// <summary>
    /// Enum defines the serviceability of an instrument.
    /// </summary>
    public enum Serviceability : int
    {
        /// <summary>
        /// Implicit numbering gives NotTested 0, Full 1, Reduced 2, NotUsable 3, Unstable_12 4 and
        /// Unstable_6 5. The aliases run from 6 to 11, and Undefined is -1.
        /// </summary>
        NotFoundInThisProtocol = -1,
        NotTested,
        Full,
        Reduced,
        NotUsable,
        Unstable_12,
        Unstable_6,

        // Names that other parts use; those that mean a member above share its value.
        FixedTerm6Months = 6,
        FixedTermYearly = 7,
        NotOk = 8,
        Ok = 9,
        OutOfService = 10,
        Repair = 11,
        Undefined = NotFoundInThisProtocol
    }

    /// <summary>
    /// Enum defines the signal quality of an MUF.
    /// </summary>
    public enum SignalQuality : int
    {
        /// <summary>
        /// NotAvailable is 0 and the next five members count up to VeryGood 5. Bad, Excellent,
        /// Normal and Unknown take 6 to 9 and do not share values with the members above.
        /// </summary>
        NotAvailable = 0,
        VeryPoor,
        Poor,
        Medium,
        Good,
        VeryGood,

        // Names that other parts use; those that mean a member above share its value.
        Bad = 6,
        Excellent = 7,
        Normal = 8,
        Unknown = 9
    }

    #endregion Parameters for SDS interface.

    /// <summary>
	/// Struct for diff analysis
	/// </summary>
	public struct SensorRecalValue {
		/// <summary>
		/// This pair of floats is what ICalibratable.GetSensorRecalValue returns; a default
		/// instance holds 0 in both fields.
		/// </summary>
		public float fOutChannel;
		public float fViewValue;
	}

    /// <summary>
    /// Both fields start at byte 0, so the struct is 4 bytes and each field reinterprets the
    /// other's bits. Setting fValue to 1.0f makes dwError read 0x3F800000, and any dwError pattern
    /// reads back as some float, possibly NaN. Nothing in the struct records which field was
    /// written last.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UFLOATINT
	{
   		[FieldOffset(0)]public float fValue;
		[FieldOffset(0)]public UInt32 dwError;
	}

    // statics
    public struct SensTypeClass
	{
        /// <summary>
        /// 10 &lt;&lt; 24 = 0x0A000000 = 167772160, so the class number sits in bits 24 and up.
        /// </summary>
        public const int GAS_SENSOR		 = (1<<24)*10;
        /// <summary>
        /// 127 &lt;&lt; 24 = 0x7F000000 covers bits 24 to 30. A factor of 128 would overflow int
        /// and would not compile as a constant.
        /// </summary>
        public const int MASK			 = (1<<24)*127;
    };

    /// <summary>
    /// Gas subclasses sit in bits 16 to 23 (MASK 0x00FF0000). For example, CO2 is 7 &lt;&lt; 16 =
    /// 0x00070000, and GAS_SENSOR | CO2 = 0x0A070000, from which (code &amp; MASK) &gt;&gt; 16
    /// recovers 7. These bits do not overlap the SensTypeClass or SensAcqu ranges.
    /// </summary>
    public struct SensSubClassGas
    {
        public const int O2				 = (1<<16)*1;
        public const int CO				 = (1<<16)*2;
        public const int COH2			 = (1<<16)*3;
        public const int NO				 = (1<<16)*4;
        public const int NO2			 = (1<<16)*5;
        public const int SO2			 = (1<<16)*6;
        public const int CO2			 = (1<<16)*7;
        public const int CXHY			 = (1<<16)*8;
        public const int H2S			 = (1<<16)*9;
        public const int NO2_NO			 = (1<<16)*10;
        public const int COH2_Low		 = (1<<16)*11;
        public const int NO_Low			 = (1<<16)*12;
        public const int SO2_Low		 = (1<<16)*13;
        public const int MASK			 = (1<<16)*255;
    }

    /// <summary>
    /// The acquisition kind uses bits 13 to 15 (MASK 0xE000). DUMP is 0x6000, which is SMART |
    /// SEMISMART, so test with (code &amp; MASK) == DUMP; a plain (code &amp; SMART) != 0 is also
    /// true for DUMP.
    /// </summary>
    public struct SensAcqu
    {
        public const int SMART			 = (1<<13);
        public const int SEMISMART		 = (1<<14);
        public const int DUMP			 = (1<<13)*3;
        /// <summary>
        /// RF is bit 15 (0x8000), the top bit inside MASK.
        /// </summary>
        public const int RF			     = (1<<15);
        public const int MASK            = (1<<13)*7;
    }

    /// <summary>
    /// GET_SDSCAN is SET_SDSCAN with the high bit set: 2 | 0x80 = 130.
    /// </summary>
    public enum OPCodeCAN : byte
    {
        SET_SDSCAN = 2,
        GET_SDSCAN = 130
    }


    /// <summary>
    /// This delegate follows the standard sender-plus-arguments event signature, so handlers can be
    /// attached with += to events of this type.
    /// </summary>
    public delegate void TransceiveEventHandler(object sender,TransceiveEventArgs e);

    public interface IDilutive
	{
        /// <summary>
        /// CurrentFactor is the only settable member, so it is the only way this interface changes
        /// dilution.
        /// </summary>
        int[] AvailableFactors {get;}
        int CurrentFactor {get;set;}
        int Auto {get;}
        int OverAll {get;}
        bool OnlyHasDilutionOverAll {get;}
    }

    public interface ICalibratable
	{
       	int CanID
		{
            get;
            set;
        }
		/// <summary>
		/// Returns one SensorRecalValue pair for the chosen cell type, dilution flag and sensor
		/// unit.
		/// </summary>
		SensorRecalValue GetSensorRecalValue(CellTypes cellType,bool dilutionFlag,Einheit unitSensor);
		IDilutive Dilution
		{
            get;
        }
		void StartOnline();
		void StopOnline();
		bool IsOnlineReady();
		/// <summary>
		/// Returns an array of Sensor350_2010 records, one element per entry.
		/// </summary>
		Sensor350_2010[] GetSensorData();
		void DoCrossAdjustement(int iPosition, int nCoeffIndex, float fValue);
		string Password {get;set;}
		void SetSensorRecalData(CellTypes cellType, float fSoll,float fIst, byte byMode);
        bool IsCO2IRDirty();
    }

    /// <summary>
	/// Struct for dates format
	/// </summary>
	public struct ZivCoSensorCalData {
		/// <summary>
		/// In a default instance, Date is DateTime.MinValue and Unit is null, so readers must
		/// handle both.
		/// </summary>
		public DateTime Date;
		public float Ist;
		public float Soll;
		public float NachKalfaktor;
		public string Unit;
	}

    /// <summary>
    /// Struct for measurement Values 210,215
    /// </summary>
    public struct ZivMeasValue
    {
        /// <summary>
        /// Because Value is a UFLOATINT, the same 4 bytes are either a float or an error word.
        /// byExp is an sbyte and holds -128 to 127.
        /// </summary>
        public UFLOATINT Value;
        public string Unit;
        public sbyte byExp;
    }

    public delegate void ProtocolEventHandler(object sender, ProtocolEventArgs protocolEventArgs);

    public struct ErrorState
    {
        public int SubSystemID;
        public int Number;
        public string Text;
        /// <summary>
        /// Nullable, so an error can carry no slot number at all; check HasValue before reading
        /// Value.
        /// </summary>
        public int? SensorSlotNumber;
        public DeviceErrorLevel ErrorLevel;
    }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs progressEventArgs); 

    public enum SensorType2010 : int
    {
        /// <summary>
        /// Implicit numbering runs from O2 0 through CO 1, COH2 2, NO 4, SO2 7 and CO2 9 up to
        /// NO_NO2 12.
        /// </summary>
        O2,
        CO,
        COH2,
        COH2_LOW,
        NO,
        NO_LOW,
        NO2,
        SO2,
        SO2_LOW,
        CO2,
        CXHY,
        H2S,
        NO_NO2,

        // Names that other parts use; those that mean a member above share its value.
        COLow = 13,
        /// <summary>
        /// COMM equals CO2 (9) and Ox below equals NO (4). CxHy is 15 and differs from CXHY at 10,
        /// since the names differ only in case.
        /// </summary>
        COMM = CO2,
        CxHy = 15,
        NOLow = 16,
        NOx = 17,
        None = 18,
        Ox = NO,
        SO2Low = 20
    }

    public enum ValuePositionForSettings : int
    {
        /// <summary>
        /// Unset is 0 and the default; First is 1 and Last is 2, and the aliases below take 3 and
        /// 4.
        /// </summary>
        Unset = 0,
        First,
        Last,

        // Names that other parts use; those that mean a member above share its value.
        MEAN_VALUE = 3,
        NORMAL = 4
    }

    public enum SearchLocationType
    {
        /// <summary>
        /// SaveAsLocation 0 is the default and SelectLocation is 1; System and location take 2 and
        /// 3.
        /// </summary>
        SaveAsLocation = 0,
        SelectLocation,

        // Names that other parts use; those that mean a member above share its value.
        System = 2,
        location = 3
    }
}

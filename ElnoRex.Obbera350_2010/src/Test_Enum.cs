using System;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Backed by sbyte, so every program number must stay within 127. E_MEASPROG_END is one past
    /// the last program and works as a count or upper bound, so new programs must go before it and
    /// it must be moved up.
    /// </summary>
    internal enum E_MEASPROG : sbyte                       // defines    Measuring-Programs
    {
        E_MEASPROG_1 = 1,
        E_MEASPROG_2 = 2,
        E_MEASPROG_3 = 3,
        E_MEASPROG_4 = 4,
        E_MEASPROG_5 = 5,
        E_MEASPROG_SOLIDFUEL = 6,
        E_MEASPROG_PRETEST = 7,
        E_MEASPROG_MAINTEST = 8,
        E_MEASPROG_LEAKAGE_RATE = 9,
        E_MEASPROG_E_DP = 10,
        E_MEASPROG_4PA = 11,
        E_MEASPROG_BIMSCHV = 12,
        E_MEASPROG_MIDDLE_I = 13,
        E_MEASPROG_AIRNUMBER = 14,
        E_MEASPROG_CTM_030 = 15,
        E_MEASPROG_CTM_034 = 16,
        E_MEASPROG_FOR_ALL_BOXES = 17,
        E_MEASPROG_QUICK_START = 18,
        E_MEASPROG_PARTICLE = 19,
        E_MEASPROG_PARTICLE_TEST = 20,
        E_MEASPROG_SOLIDFUEL_MS = 21,
        E_MEASPROG_PARTICLE_EASYHEAT = 22,
        E_MEASPROG_LOADTEST = 23,
        E_MEASPROG_LEAKVOLUME = 24,
        E_MEASPROG_VOLUME = 25,
        E_MEASPROG_TIGHTNESS = 26,
        E_MEASPROG_LIQUIDGAS_PRESS = 27,
        E_MEASPROG_LIQUIDGAS_LEAKVOLUME = 28,
        E_MEASPROG_LIQUIDGAS_TIGHTNESS = 29,
        E_MEASPROG_WATER_AIR_TIGHTNESS = 30,
        E_MEASPROG_WATER_AIR_LOAD = 31,
        E_MEASPROG_WATER_WATER_LOAD = 32,
        E_MEASPROG_WASTEWATER = 33,
        E_MEASPROG_REGULATOR = 34,
        E_MEASPROG_EMSEMDS = 35,
        E_MEASPROG_UNI7129 = 36,
        E_MEASPROG_COMB_LOADTEST = 37,
        E_MEASPROG_UNI_35KW = 38,
        E_MEASPROG_CYCLE_MEAN = 39,
        E_MEASPROG_HEATING_TIGHTNESS = 40,
        E_MEASPROG_HEATING_LOAD = 41,
        E_MEASPROG_PARTICLE_EN303_5 = 42,
        E_MEASPROG_CARAVAN_CHECK = 43,
        /// <summary>
        /// These three names use the E_MEAS_PROG_ prefix rather than E_MEASPROG_; code matching on
        /// the prefix has to allow for both.
        /// </summary>
        E_MEAS_PROG_ENERGIEMONITOR = 44,
        E_MEAS_PROG_ENERGIEMONITOR_1H = 45,
        E_MEAS_PROG_ENERGIEMONITOR_24H = 46,
        E_MEASPROG_OENORM_AUSTRIA = 47,
        E_MEASPROG_BIMSCHV44 = 48,
        E_MEASPROG_END = 49
    };

    /// <summary>
    /// Values 2 to 5 are stages of a running program and 6 to 10 are the wait states between them.
    /// Code testing for a range relies on this grouping.
    /// </summary>
    internal enum E_MEASPROG_STATE : sbyte
    {
        PROGSTATE_INACTIVE = 0,              // program state: inactive     
        PROGSTATE_ACTIVE = 1,              // program state: active 
        // --- Stages ------------------------------------
        PROGSTATE_ZEROING = 2,              // Zeroing ...... 
        PROGSTATE_RAMP_UP = 3,              // Ramp up ...... 
		PROGSTATE_TEST_DATA = 4,              // Test data ..... 
        PROGSTATE_RINSE = 5,              // Rinse air ...... 
        // --- States ------------------------------------
        PROGSTATE_WAIT_ZERO = 6,             // Wait, after keystroke Zeroing or Rinse
        PROGSTATE_WAIT_RAMP = 7,             // Wait, after keystroke Start
        PROGSTATE_WAIT_TEST = 8,             // Wait, after keystroke Measure
        PROGSTATE_WAIT_RINSE = 9,             // Wait, after test has finished 
        PROGSTATE_WAIT_EXIT = 10             // Finished  
    };

    /// <summary>
    /// The analog type is -111 rather than following the positive sequence, and -1 marks an unknown
    /// type. Checks for a valid device need to allow for the negative value.
    /// </summary>
    internal enum E_DEVICETYPES : sbyte      // Definition of the device-types 
    {
        E_TYPE_T350_CU = 0,     // with integrated C-unit 
        E_TYPE_T350_BOX = 1,     // without integrated C-unit 
        E_TYPE_T350_ANALOG = -111, 
        E_TYPE_T330_2 = 2,     // with integrated C-unit 
        E_TYPE_T330 = 3,     // without integrated C-unit 
        E_TYPE_UNKNOWN = -1     // unknown device type 
    };

    internal enum E_FILTER : sbyte       // Filtertype of the MUX value 
    {
        FILTER_ALL = 0,     //  No filter: Set all variables 
        FILTER_USER = 1,     //  global user filter 
        FILTER_MEAS = 2,     //  Measuring mode filter 
        FILTER_NONEDUPLICATE = 3    //  only non-duplicate values
    };

    internal enum E_DEVICE_MODE : sbyte  // Mode of operation 
    {
        NORMAL = 0,     //  Normal operation  
        TEST = 1,     //  Testapplication via RS 232 C  
        SLAVE = 2,     //  Direct Slave mode 
        DEVICE_MODE_UNSYNC_SLAVE = 3     //  slave mode, set again at once (not after SET_SLAVE_MODE_EACH_SECONDS); number chosen here, the stand-in uses the same
    };

    /// <summary>
    /// MEAS_STATE_MAX_PHASE follows the last real phase and acts as a bound. -1 is outside the
    /// phase range.
    /// </summary>
    internal enum E_MEAS_STATES : sbyte
    {
        MEAS_STATE_UNKNOWN = -1,
        MEAS_STATE_INIT = 0,         
        MEAS_STATE_EL_CALIBRATION = 1,
        MEAS_STATE_MEASURE = 2,  
        MEAS_STATE_CALIBRATION = 3,  
        MEAS_STATE_GAS_CHECK = 4,     
        MEAS_STATE_ASSEMBLY = 5,
        MEAS_STATE_MAX_PHASE = 6      
    };
    
    /// <summary>
    /// MEAS_MAX_ACTIONS splits the five basic actions from the forced and view actions after it.
    /// MEAS_MAX_VIEW_ACTIONS bounds the whole set, so a new basic action has to go below 5 and push
    /// the later values up.
    /// </summary>
    internal enum E_MEAS_ACTION : sbyte
    {
        MEAS_START = 0,           // start a measurment   
        MEAS_STOP = 1,           // stop a measurment    
        MEAS_CANCEL = 2,           // cancel a measurment  
        MEAS_ZERO = 3,           // zeroing the sensory 
        MEAS_RINSE = 4,           // rinse the sensory      
        MEAS_MAX_ACTIONS = 5,
        MEAS_ZERO_FORCE = 6,
        MEAS_RINSE_FORCE = 7,
        MEAS_VIEW_SAVE = 8,
        MEAS_MAX_VIEW_ACTIONS = 9
    };

    /// <summary>
    /// LAST_PRINT_ID is one past the last print id and bounds the set; it must stay last.
    /// </summary>
    internal enum E_MEASPROG_PRINT_ID : sbyte
    {
        LOADTEST = 0,
        TIGHTNESS = 1,
        COMB_LOADTEST = 2,
        LEAKVOLUME_AIR = 3,
        LEAKVOLUME_GAS = 4,
        LEAKVOLUME_SERIAL = 5,
        LEAKCALCULATION = 6,
        UNI7129 = 7,
        UNI_35KW = 8,
        UNI1137_PRELIM = 9,
        HIGH_PRESSURE = 10,

        LIQUIDGAS_PRESS = 11,
        LIQUIDGAS_LEAKVOLUME = 12,
        LIQUIDGAS_TIGHTNESS = 13,
        LIQUIDGAS_LESS_05 = 14,
        LIQUIDGAS_MORE_05 = 15,

        WATER_AIR_TIGHTNESS = 16,
        WATER_AIR_LOAD = 17,
        WATER_WATER_LOAD = 18,
        WASTEWATER = 19,

        REGULATOR_IDLE = 20,
        REGULATOR_FLOW = 21,
        REGULATOR_SAV = 22,
        REGULATOR_SBV = 23, 

        PROGRAMM_1 = 24,
        PROGRAMM_2 = 25,
        PROGRAMM_3 = 26,
        PROGRAMM_4 = 27,
        PROGRAMM_5 = 28,
        VOLUME_PRINT_ID = 29,

        LOAD_SPAIN = 30,
        LAST_PRINT_ID = 31
    };

    /// <summary>
    /// Two pairs of names share the same value: CAN_LONG equals CAN_SLOW (0) and CAN_FAST equals
    /// CAN_SHORT (1). ToString or a switch on this enum cannot tell the names within a pair apart.
    /// </summary>
    internal enum E_CAN_BUSLENGTH : sbyte
    {
        CAN_LONG = 0,
        CAN_FAST = 1,
        CAN_SLOW = 0,
        CAN_SHORT = 1
    };

    internal enum E_CHANGELIST_CHANGES : sbyte
    {
        MODIFIED = 0,
        ADDED = 1,
        REMOVED = 2,
        CLEANED = 3,
        PRE_POST_CAT = 4
    };

    /// <summary>
    /// CTRL_APP_NUM counts the controller applications, 0 to 19. A new application must be added
    /// before it with CTRL_APP_NUM raised to match.
    /// </summary>
    internal enum E_CTRL_APPS : sbyte
    {
        CTRL_APP_IDLE = 0,							// Controller IDLE (Not used)
        CTRL_APP_ZERO_PRESSURE = 1,  //(PULSE MODE, NON PAUSABLE): STEP8, STEP9  Läuft. Wird durch CTRL_APP_MEAS_ZERO_GASBAG ausgelöst.

        CTRL_APP_PREPARE_TIGHTNESS = 2,			// (PULSE MODE, NON PAUSABLE): STEP10 Läuft. Wird durch CTRL_APP_MEAS_TIGHTNESS oder manuell ausgelöst.
        CTRL_APP_MEAS_TIGHTNESS = 3,  //(HOLD MODE, NON PAUSABLE) Der Druck wird nur gemessen, nicht eingestellt. Wird durch CTRL_APP_MEAS_TIGHTNESS ausgelöst.

        CTRL_APP_FILL_GASBAG = 4,     //(PULSE MODE, PAUSABLE): Befüllt den Gasbehälter durch Einleiten von Messgas. Wird durch userfunc_mux_handler_fillGasBag 
			// oder manuell ausgelöst.

        CTRL_APP_MEAS_LEAK_GASBAG = 5, // (HOLD MODE, PAUSABLE): Marksignal kann deaktivert werden. Wird durch userfunc_mux_meas_LeakGasbag, 
			//userfunc_mux_meas_LeakGasBagCont oder manuell ausgelöst.

        CTRL_APP_MEAS_LEAK_SERIES_GASCOUNTER = 6, // (HOLD MODE, PAUSABLE): Wird durch userfunc_mux_meas_LeakageSeriesgasCounter 
			//oder manuell ausgelöst.

        CTRL_APP_MEAS_EVAC_GASBAG = 7,								// (PULSE MODE, PAUSABLE) STEP13: Evakuiert den Gasbehälter. Wird durch userfunc_mux_meas_EvacGasBag 
			//oder manuell ausgelöst.

        CTRL_APP_MEAS_GEN_PRESS = 8,  // (HOLD MODE, WRITEPAUSABLE) STEP12: Erzeugt einen Druck. Wird durch userfunc_mux_meas_GenPressure 
			//oder manuell ausgelöst.

        CTRL_APP_MEAS_HOLD_PRESS = 9,	// (PULSE MODE,PAUSABLE) STEP14: Hält einen Druck, Anschließend LECKMENGENMESSUNG. 
			//Wird durch userfunc_mux_meas_HoldPressure oder manuell ausgelöst.

        CTRL_APP_MEAS_LEAK_AIR = 10,				// (HOLD MODE, PAUSABLE): Wird durch userfunc_mux_meas_LeakAir oder 
			//userfunc_mux_meas_LeakAirCont oder manuell ausgelöst.

        CTRL_APP_MEAS_EVAC_GASBAG_TO_AIR = 11, // (PULSE MODE, PAUSABLE) STEP13: Evakuiert den Gasbehälter. Wird durch userfunc_mux_meas_EvacGasBag 
			//oder manuell ausgelöst.

        CTRL_APP_MEAS_EVAC_PIPE_NATURALGAS = 12, //(PULSE MODE, PAUSABLE) Der Messkammerdruck wird reduziert (SAV öffnet).

        CTRL_APP_FILL_GASBAG_AIR = 13,	// (PULSE MODE, PAUSABLE): STEP5 Läuft. Wird durch user_btn_meas_FillTestSys oder durch manuelles Auslösen.

        CTRL_APP_MEAS_EVAC_PIPE_AIR = 14, // (PULSE MODE, PAUSABLE) Der Messkammerdruck wird konstant reduziert.

        CTRL_APP_MEAS_LEAK_REGULATE_AIR = 15, // (HOLD MODE, PAUSABLE): STEP6 Läuft. Wird durch userfunc_mux_meas_LeakAir oder 
			//userfunc_mux_meas_LeakAirCont oder manuell ausgelöst.

        CTRL_APP_MEAS_LEAK_REGULATE_GAS = 16, // (HOLD MODE, PAUSABLE): Wird durch userfunc_mux_meas_LeakGasbag, 
			//userfunc_mux_meas_LeakGasBagCont oder manuell ausgelöst.

        CTRL_APP_MEAS_PIPEVOLUME_GAS = 17,	// STEP16, STEP17: Wird durch USER_FUNC_MEAS_PIPEVOLUME_START ausgelöst.
        CTRL_APP_MEAS_PIPEVOLUME_AIR = 18,  // STEP16, STEP17: Wird durch USER_FUNC_MEAS_PIPEVOLUME_START ausgelöst.

        CTRL_APP_CHECK_TIGHTNESS = 19,		// STEP15: Wird durch userfunc_mux_meas_CheckTightness oder manuell ausgelöst.

        CTRL_APP_NUM = 20								// Last value: used as maximum number
    };

    /// <summary>
    /// The same id values tag the content of log file data. Zero means there is none.
    /// </summary>
    internal enum E_LOG_ADD_DATA_ID : byte
    {
        LOG_ADD_DATA_EMPTY = 0,             // no log file data     
        LOG_ADD_DATA_SENS = 1,             // content: ASCII Sensor message  
        LOG_ADD_DATA_PARTICLE = 2              // content: ASCII Sensor message  
    };
    
     internal enum E_HEATING_SYSTEM : sbyte
    {
        FAN_BURNER = 0,       // System with fan burner 
        ATMOSPHERIC_BURNER_ROOM_INDEPENDENT = 1,       // System with standard pressure burner - Room independent
        ATMOSPHERIC_BURNER_ROOM_DEPENDENT = 2,       // System with standard pressure burner - Room dependent
        CONDENSING_BOILER = 3        // System with condensation device
    };
    
    /// <summary>
    /// Backed by ushort so that Maritime can use 8704, which lies outside the run of country
    /// numbers 0 to 35.
    /// </summary>
    internal enum E_COUNTRY : ushort
    {
        Neutral = 0,
        Germany = 1,
        UnitedKingdom = 2,
        France = 3,
        Spain = 4,
        Netherlands = 5,
        Russia = 6,
        Japan = 7,
        Italy = 8,
        Poland = 9,
        Austria = 10,
        USA = 11,
        Sweden = 12,
        China = 13,
        Belgium = 14,
        Denmark = 15,
        Turkey = 16,
        Switzerland = 17,
        Romania = 18,
        Finland = 19,
        Slovenia = 20,
        CzechRepublic = 21,
        Hungary = 22,
        Norway = 23,
        Croatia = 24,
        Chile = 25,
        Bulgaria = 26,
        Portugal = 27,
        Korea = 28,
        Thailand = 29,
        SaudiArabia = 30,
        India = 31,
        Greece = 32,
        Mexico = 33,
        Slovakia = 34,
        Vietnam = 35,
        Maritime = 8704
    };
    
    internal enum E_GCConfigData : sbyte
    {
        eGC_fTempPeltierOn = 1,
        eGC_fTempPeltierOff = 2,
        eGC_fTempFanOn = 3,
        eGC_fTempFanOf = 4,
        eGC_fTempGCLow = 5,
        eGC_fTempGCHigh = 6,
        eGC_fTempAmbientGC = 7,
        eGC_fTempDelta = 8,
        eGC_fTempAmbientCTrap = 9,
        eGC_fTempBoard = 10,
        eGC_fTempBoardOverheating = 11
    }

    /// <summary>
    /// The values are the model numbers themselves, not indexes, so they do not run in sequence.
    /// </summary>
    internal enum DeviceFamily
    {
        obbera330FL = 331,		// obbera 330FL is not supported by QM/QS-STAT, but added for detection
		obbera350_2010 = 350,
    }

    /// <summary>
    /// These are numbered 0 to 8 one after another, not as powers of two, so they name single flags
    /// and cannot be combined with bitwise OR.
    /// </summary>
    internal enum E_CHAN_FLAGS : sbyte
    {
        DILUTION_OFF = 0,           // flag: if set dilution calculation will be switched of     
        DILUTION_ON = 1,           //  flag: dilution channel       
        DILUTION_INFO = 2,           //  flag: dilution info channel 
        TIME_STAMP_CHANNEL = 3,           //  (BOOL) add different time stamp channels   
        MEASPROG_STATUS = 4,           //  flag: is measuring program status            
        AVERAGE_START_TIME_STAMP = 5,	// flag: used in special case (gasmaintain) start time of measurement is equal to  first comb_mes_time
        NOX_FLAG_SWISS = 6,
        DILUTION_ALL = 7,           //  flag: all dilution channel        
        INVISIBLE = 8, 	            //  val value will not be entered in text -> filelist
    };

    /// <summary>
    /// D and GB are used as they stand.
    /// </summary>
    internal enum E_LOSSCOEFF_BASE : sbyte
    {
        D = 0,
        GB = 1,
        USA = 2
    }

    internal enum E_APPLICATION : sbyte
    {
        APPLICATION_NONE = -1,
        APPLICATION_BURNER = 0,
        APPLICATION_TURBINE = 1,
        APPLICATION_ENGINE_1 = 2,
        APPLICATION_ENGINE_2 = 3,
        APPLICATION_CUSTOMIZED = 4,
        APPLICATION_NUM_OF = 5
    }

	/// <summary>connect to module</summary>
	enum BluetoothModule
	{
		none	 = 20,
		pre2013	 = 30,
		after2013 = 40
	}

	/// <summary>defines the numeric interpreter type</summary>
	enum E_INTERPRETER
	{
		Byte    =  0,
        Word    =  1,
        DWord   =  2,
        Text    =  3
	};

    /// <summary>
    /// Backed by sbyte, so the numbering runs from 0 to 127 and then wraps to -128. CHAUD_GAS_4
    /// onward continue that sequence at -128, -127 and so on. Ordering by the underlying value
    /// therefore puts these after-127 entries ahead of the first ones.
    /// </summary>
    internal enum E_ASSOCIATE_TXT : sbyte
    {
        EMPTY_VALUE = 0,
        NOT_SET = 1,
        YES_VALUE = 2,
        NO_VALUE =3,
        PRELIMINARY_NC = 4,
        PRELIMINARY_OK = 5,
        PRELIMINARY_NOT_OK = 6,
        MAIN_NC = 7,
        SERVICE_OK = 8,
        REPAIR = 9,
        OUTOFSERVICE = 10,
        AIRNR_POS = 11,
        AIRNR_NEG = 12,
        TESTGAS_AIR = 13,
        TESTGAS_ERDGAS = 14,
        TESTGAS_PROPAN =15,
        NOTCHECKED = 16,
        POSITIV = 17, 
        NEGATIV = 18, 
        TEILLAST = 19, 
        VOLLLAST = 20, 
        EINSTELL = 21, 
        ABNAHME = 22,
        TESTGAS_GPL = 23,
        PRESSURE_REF = 24,
        PRESSURE_USE = 25,
        PIPE_DISTRIBUTION = 26,  
        PIPE_SUPPLY = 27,
        PIPE_ALL = 28,
        PIPE_DN50 = 29, 
        PIPE_DN100 = 30, 
        PIPE_DN200 = 31, 
        PIPE_DN300 = 32, 
        PIPE_DN400 = 33, 
        PIPE_DN600 = 34, 
        PIPE_DN800 = 35, 
        PIPE_DN1000 = 36, 
        PIPE_BETON_DRY = 37, 
        PIPE_BETON_WET = 38, 
        PIPE_OTHERS = 39,
        PIPE_LA = 40,
        PIPE_LB = 41,
        PIPE_LC = 42,
        PIPE_LD = 43,
        PIPE_PVC = 44,
        PIPE_COMP = 45,
        PIPE_METAL = 46,
        PIPE_METAL_COMB = 47,
        PIPE_METAL_PP = 48,
        FITTING = 49,
        IS_11BAR = 50,
        IS_5_5BAR = 51,
        PIPE_6 = 52,
        PIPE_7 = 53,
        PIPE_OVERGROUND = 54,
        PIPE_UNDERGROUND = 55,
        PIPE_35L = 56, 
        PIPE_35M = 57,
        PIPE_SDR11 = 58, 
        PIPE_SDR17 = 59, 
        PIPE_STEEL = 60,
        PIPE_NOT_SET = 61,
        PVCPIPE_DN32 = 62, 
        PVCPIPE_DN40 = 63,
        PVCPIPE_DN63 = 64,
        PVCPIPE_DN90 = 65,
        PVCPIPE_DN110 = 66,
        PVCPIPE_DN160 = 67,
        PVCPIPE_DN200 = 68,
        PVCPIPE_DN250 = 69,
        PVCPIPE_DN315 = 70,
        STEELPIPE_DN1 = 71,
        STEELPIPE_DN1_25 = 72,
        STEELPIPE_DN1_5 = 73,
        STEELPIPE_DN2 = 74,
        STEELPIPE_DN2_5 = 75,
        STEELPIPE_DN3 = 76,
        STEELPIPE_DN3_5 = 77,
        STEELPIPE_DN4 = 78,
        STEELPIPE_DN5 = 79,
        STEELPIPE_DN6 = 80,
        STEELPIPE_DN7 = 81,
        STEELPIPE_DN8 = 82,
        STEELPIPE_DN9 = 83,
        STEELPIPE_DN10 = 84,
        STEELPIPE_DN12 = 85,
        STEELPIPE_DN14 = 86,
        STEELPIPE_DN16 = 87,
        STEELPIPE_DN18 = 88,
        STEELPIPE_DN20 = 89,
        PIPE_PRESSURE_1_1 = 90,
        PIPE_PRESSURE_7_1 = 91,
        PIPE_PRESSURE_13_1 = 92, 
        PIPE_PRESSURE_21 = 93,
        FULFILLED = 94,
        NOT_FULFILLED = 95,
        FLOWPRESS = 96,
        INACTIVEPRESS = 97,
        SAV = 98, 
        SBV = 99,
        INVALID = 100,
        TESTGAS_FLUESSIGGAS = 101,
        TESTGAS_ERDGAS_L = 102,
        TESTGAS_G21 = 103,
        TESTGAS_G30 = 104,
        TESTGAS_CO2 = 105,
        TIGHT = 106,
        NOT_TIGHT = 107,
        WITH_GAS = 108,
        WITH_AIR = 109,
        AS_COUNTER = 110,
        STATE_NORMAL = 111,
        STATE_SERVICE = 112,
        STATE_ERROR = 113,
        CLASSIC = 114,
        STANDARD = 115,
        LOWTEMP = 116,
        CONDENS = 117,
        GAS =118,
        OIL = 119,
        SOLID = 120,
        TIRAGE_NAT = 121,
        VENT1 = 122,
        VENT2 = 123,
        SOUFFLE = 124,
        CHAUD_GAS_1 = 125,
        CHAUD_GAS_2 = 126,
        CHAUD_GAS_3 = 127,
        CHAUD_GAS_4 = -128,
        CHAUD_GAS_5 = -127,
        CHAUD_GAS_6 = -126,
        CHAUD_GAS_7 = -125,
        CHAUD_GAS_8 = -124,
        CHAUD_GAS_9 = -123,
        CHAUD_GAS_CLASSE_1 = -122,
        CHAUD_GAS_CLASSE_2 = -121,
        CHAUD_GAS_CLASSE_3 = -120,
        CHAUD_GAS_CLASSE_4 = -119,
        CHAUD_GAS_CLASSE_5 = -118,
        CHAUD_GAS_CLASSE_01 = -117,
        CHAUD_GAS_CLASSE_02 = -116,
        CHAUD_GAS_CLASSE_03 = -115,
        CHAUD_OIL_1 = -114,
        CHAUD_OIL_2 = -113,
        CHAUD_OIL_3 = -112,
        CHAUD_OIL_4 = -111,
        CHAUD_OIL_5 = -110,
        CHAUD_OIL_6 = -109,
        CHAUD_OIL_7 = -108,
        CHAUD_OIL_CLASSE_1 = -107,
        CHAUD_OIL_CLASSE_2 = -106,
        CHAUD_SOLID_REF_1 = -105,
        CHAUD_SOLID_REF_2 = -104,
        CHAUD_SOLID_REF_3 = -103,
        CHAUD_SOLID_REF_4 = -102,
        EMISSION_DUST_30 = -101,
        EMISSION_DUST_45 = -100,
        EMISSION_DUST_60 = -99,
        EMISSION_DUST_75 = -98,
        EMISSION_DUST_80 = -97,
        EMISSION_DUST_200 = -96,
        EMISSION_DUST_230 = -95,
        EMISSION_DUST_250 = -94,
        EMISSION_DUST_600 = -93,
        EMISSION_C3H8_10 = -92,
        EMISSION_C3H8_20 = -91,
        EMISSION_C3H8_40 = -90,
        EMISSION_C3H8_55 = -89,
        EMISSION_C3H8_100 = -88,
        EMISSION_C3H8_130 = -87,
        EMISSION_C3H8_600 = -86,
        EMISSION_C3H8_2500 = -85,
        EMISSION_C3H8_4000 = -84,
        ERDGAS = -83,
        GPL = -82,
        BEFRISTET_12M = -81,
        EMISSION_DUST_50 = -80,
        BEFRISTET_4W = -79,
        APPROVAL_TEST = -78,
        USER_FUEL = -77,
        PIPE_LESS_DN50 = -76,
        PIPE_MORE_DN50 = -75,
        PARTICLE_LIMIT_20 = -74,
        PARTICLE_LIMIT_60 = -73,
        PARTICLE_LIMIT_90 = -72,
        PARTICLE_LIMIT_100 = -71,
        PARTICLE_LIMIT_150 = -70,
        PARTICLE_HUM_FUEL_LOW = -69,
        PARTICLE_HUM_FUEL_MED = -68,
        PARTICLE_HUM_FUEL_HIGH = -67,
        /// <summary>
        /// BEFRISTET_6M jumps to -32 and does not continue the wrapped sequence. The next free
        /// value after PARTICLE_HUM_FUEL_HIGH is therefore -66, not -31.
        /// </summary>
        BEFRISTET_6M = -32
    }

	/// <summary>
	/// Without explicit values, FIRST is 0 and NEXT is 1.
	/// </summary>
	enum E_LOADFILE : sbyte
	{
		FIRST,
		NEXT
	}
}

namespace ElnoRex.Obbera350_2010
{
    using System;
    using System.IO.Ports;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using NValidate;

    using Obbera;
    using Obbera.Base;
#if OBBERA330_2_DRIVER
    using ElnoRex.Obbera330_2;
#endif
    using ElnoRex.Obbera330General;


    internal enum E_MEAS_TYPE : sbyte
    {
        MEAS_IDLE = 0,

        MEAS_FLUEGAS = 1,
        MEAS_DELTAP = 2,
        MEAS_DRAUGHT = 3,
        MEAS_FLUEGAS_CAT = 4,
        MEAS_FLUEGAS_MS = 5,
        MEAS_FLUEGAS_DP = 6,
        MEAS_LEAKAGETEST = 7,
        MEAS_DEV_OP_VALUES = 8,
        MEAS_FLUEGAS_ZEROING = 9,
        MEAS_O2_ADD = 10,
        MEAS_CO_UND = 11,
        MEAS_CO_AMB = 12,
        MEAS_CO_FLUEGAS = 13,
        MEAS_DELTA_T = 14,
        MEAS_HOTSPOT = 15,
        MEAS_LEAKAGE = 16,
        MEAS_WATERTEMP = 17,
        MEAS_2_DELTAP = 18,

        MEAS_DIAGIMMO_CO_AMB = 19,
        MEAS_DIAGIMMO_CO_FLUEGAS = 20,

        MEAS_LETBYTEST = 21,
        MEAS_MIDVAL_ITALY_VALIDATION = 22,

        MEAS_QUALIGAZ = 23,

        MEAS_DIAGLMMO_WITH_PIPE = 24,
        MEAS_DIAGLMMO_WITHOUT_PIPE = 25,
        MEAS_DIAGLMMO_GAS_FLOW = 26,

        MEAS_GAS_FLOW = 27,
        MEAS_OIL_FLOW = 28,
        MEAS_SMOKE_NR = 29,

        MEAS_HCT = 30,

        MEAS_E_DRAUGHT = 31,
        MEAS_E_DP = 32,

        MEAS_HZG_CHK_FLUEGAS = 33,
        MEAS_HZG_CHK_SURFACE = 34,
        MEAS_HZG_CHK_VENTILATION = 35,
        MEAS_HZG_CHK_VENTILATION_INPU = 36,

        MEAS_AIRNR = 37,

        MEAS_CO2_AMB = 38,
        MEAS_CXHY_AMB = 39,
        MEAS_SANITARY_POWER = 40,
        MEAS_BURNER = 41,
        MEAS_MEASCACHE = 42,
        MEAS_VT_EQ_AT_AUSTRIA = 43,
        MEAS_WALLHEATER_OIL = 44,
        MEAS_WALLHEATER_STANDARD = 45,
        MEAS_WALLHEATER_QULAICERT = 46,
        MEAS_HOTSPOT_BIMSCHV = 47,
        MEAS_PARTICLE = 48,
        MEAS_PARTICLE_PARAMETER = 49,
        MEAS_PARTICLE_DRAUGHT = 50,
        MEAS_LEAKAGETEST_PARTICLE_GAS = 51,
        MEAS_LEAKAGETEST_PARTICLE_AIR = 52,
        MEAS_LEAKAGETEST_PARTICLE = 53,

        MEAS_PARTICLE_FUNCTIONALTEST = 54,
        MEAS_PIPE_VOLUME = 55,
        MEAS_HZG_CHK_FRANCE = 56,

        MEAS_LAST_ONLINE = 57,

        MEAS_PARTICLE_QUARTZ_TEST = 57,
        MEAS_PARTICLE_PARAMETER_EN303_5 = 58,
        MEAS_FLUEGAS_FEKO = 59,
        MEAS_FEKO_PARAMETER = 60,
        MEAS_FEKO_SMOKE_NR = 61,
        //Keep same number for Mess express cache,
        // so obbera350 can handle meas caches from firmware version 2.xx
        // the new feko cache will be recognised
        //with data[0] on E_MEM_EXTRA_END
        MEAS_MEASCACHES_FEKO = 62,
        MEAS_3_DELTAP = 63,
        MEAS_4_DELTAP = 64,
        MEAS_5_DELTAP = 65,
        MEAS_SOLID_FUEL_ITALY_CONFIG = 66,
        /// <summary> The last measurement still open (number chosen here). </summary>
        MEAS_LAST_OPEN = 67,
        

        MEAS_PROG_SOLID_FUEL = -105,
        MEAS_PROG_LOSS = -104,
        MEAS_PROG_OENORM_AUSTRIA_OR_HOTSPOT_BIMSCHV_OLD = -103,
        MEAS_BIMSCHV_FINISHED = -102,
        MEAS_PROG_CTM_034 = -101,
        MEAS_PROG_PRETEST = -100,
        MEAS_PROG_MAINTEST = -99,
        MEAS_PROG_LEAKAGE_RATE = -98,
        MEAS_PROG_E_DP = -97,
        MEAS_PROG_4PA = -96,
        MEAS_PROG_MIDVAL_ITALY = -95,
        MEAS_PROG_AIRNUMBER = -94,
        MEAS_PROG_PARTICLE = -93,
        MEAS_PROG_PARTICLE_TEST = -92,
        MEAS_PROG_SOLID_FUEL_MS = -91,
        MEAS_PROG_EMS_EMDS = -90,
        MEAS_PROG_PARTICLE_EASYHEAT = -89,
        MEAS_PROG_GASTEST_1 = -88,
        MEAS_PROG_GASTEST_2 = -87,
        MEAS_PROG_GASTEST_3 = -86,
        MEAS_PROG_GASTEST_4 = -85,
        MEAS_PROG_GASTEST_5 = -84,
        MEAS_PROG_LOADTEST = -83,
        MEAS_PROG_LEAKVOLUME = -82,
        MEAS_PROG_TIGHTNESS = -81,
        MEAS_PROG_LEAKCALCULATION = -80,
        MEAS_PROG_LIQUIDGAS_PRESS = -79,
        MEAS_PROG_LIQUIDGAS_LEAKVOLUME = -78,
        MEAS_PROG_LIQUIDGAS_TIGHTNESS = -77,
        MEAS_PROG_WATER_AIR_TIGHTNESS = -76,
        MEAS_PROG_WATER_AIR_LOAD = -75,
        MEAS_PROG_WATER_WATER_LOAD = -74,
        MEAS_PROG_WASTEWATER = -73,
        MEAS_PROG_REGULATOR = -72,
        MEAS_PROG_UNI7129 = -71,
        MEAS_PROG_COMB_LOADTEST = -70,
        MEAS_PROG_UNI_35KW = -69,
        MEAS_PROG_CYCLE_MEAN = -68,
        MEAS_PROG_HEATING_TIGHTNESS = -67,
        MEAS_PROG_HEATING_LOAD = -66,
        MEAS_PROG_PARTICLE_EN303_5 = -65,
        MEAS_PROG_CARAVAN_CHECK = -64,
        MEAS_PROG_ENERGIEMONITOR = -63,
        MEAS_PROG_ENERGIEMONITOR_1H = -62,
        MEAS_PROG_ENERGIEMONITOR_24H = -61,
        MEAS_PROG_FLUEGAS_DONT_SAVE = -60,
        MEAS_PROG_BIMSCHV44 = -59,
        MEAS_PROG_LAST = -58,

        MEAS_UNKNOWN = -1,
    }

    internal enum E_MEMEXTRAID : sbyte
    {
        FLUEGAS_BASEXPARAM = 0,
        FLUEGAS_SMOKENUMBERPARAM = 1,
        FLUEGAS_LOGGERPARAM = 2,
        FLUEGAS_XMEAN_I_DECISION = 3,
        OBJECT_ADRESS = 4,
        BARCODE = 5,
        FLUEGAS_FUELPARAM = 6,
        BURNER = 7,
        FLUEGAS_XMEAN_I_TIMES = 8,
        FLUEGAS_NOX_SURCHARGE = 9,
        BOILERPOWER = 10,
        FLUEGAS_SMOKENUMBERTMEAS = 11,
        BRITISH_STD = 12,

        LET_BY = 13,
        TIGHTNESS_GB = 14,
        COAMB_GB = 15,

        MEASLOGGER = 16,
        HZGCHECK_SURFACE = 17,
        HZGCHECK_VENTILLOSS = 18,
        HZGCHECK_MEMINFO = 19,
        OTHERBOX_INFO = 20,
        PROGRAM_INFO = 21,
        CTM_MEAN_VALS = 22,
        HORSEPOWER_ENGINE = 23,
        HORSEPOWER_BURNER = 24,
        BIMSCHV = 25,
        USER_VIEWS = 26,

        MEASCACHE = 27,
        WALLHEATER_OIL = 28,
        WALLHEATER_STANDARD = 29,
        WALLHEATER_QUALICERT = 30,

        FLUEGAS_NO2_ADDITION = 31,

        PARTICLE = 32,
        FRANCE_MPL_OR_EMDS_OR_LEAKVOLUME = 33,
        FRANCE_PRT_OR_HORSEPOWER_BURNER_STRING_OR_EQUIPMENTDATA = 34,
        FRANCE_MPL_OR_FLUEGAS_SMOKE_PUMP_NUMBER_OR_CYCLE = 35,
        FLUEGAS_SMOKE_PUMP_NUMBER1_OR_T324 = 36,
        DUMMY_3_OR_FRANCE_MPL = 37,
        FLUEGAS_SMOKE_PUMP_NUMBER = 38,
        FLUEGAS_COCO2_SERIAL_NUMBER = 39,
        PARTICLE_EN303_5 = 40,
        DEVICE_IDENTIFY_NUMBER = 41,
        MEASCACHES_FEKO = 42,

        INSPECTOR_NAME = 43,
        PARTICLE_DEVICE_IDENTIFY_NUMBER = 44,

        COMMENT_MPL_OR_PARTICLE_O2_TOO_HIGH = 45,
        E_MEM_EXTRA_OENORM_AUSTRIA = 46,

        FEKO_MESSDATANSAETZE = 47,

        LEAKVOLUME_NEW = 48,

        EQUIPMENTDATA_NEW = 49,
        /// <summary> The large extras read with GetProtocolExtrasHuge (number chosen here). </summary>
        LP = 50,

        PARTICLE_O2_TOO_HIGH = 60,

        END = 61,
        COMPLETE = -1,
    }

    internal enum E_PRINTTEXT : sbyte
    {
        PRN_HEAD_LINE_1 = 0,
        PRN_HEAD_LINE_2 = 1,
        PRN_HEAD_LINE_3 = 2,
        PRN_FOOTLINE = 3,
    }

    internal enum E_PUMPCONTROL : sbyte
    {
        MAIN = 0,
        RINSE = 1,
        PERISTALTIC = 2
    }

    internal enum E_PUMPONOFF : sbyte
    {
        OFF = 0,
        ON = 1
    }

    internal enum E_RECAL : sbyte
    {
		Normal = 0,
		Thin = 1,
        IROffset = 2,
        IRSpan = 3,
        IRCancel = 4,
        IRClearDirtyBit = 5
    }

    internal enum E_REMOVEOPERATION : sbyte
    {
        REMOVE_SINGLE = 0,
        REMOVE_CONTENT = 1,
        REMOVE_ALL = 2,
        REMOVE_BOX_DATA = 3,
    }

    internal enum E_SHUTDOWN_WAKEUP : sbyte
    {
        POWER_OFF = 0,
        REBOOT = 1,
        RESET = 2,
        WAKEUP_FROM_CHARGE = 3,
        FAST = 4,
        VOLTAGE_LOW = 5,
        WAKEUP_NUM_OF = 6,
        WAKEUP_INVALID = -1,
    }

    internal enum E_STATISTIC : sbyte
    {
        STATISTIC_CURRENT = 0,
        STATISTIC_MIN = 1,
        STATISTIC_MAX = 2,
        STATISTIC_MEAN = 3,
    }

    internal enum E_SYSCTRL_STATES : sbyte
    {
        DOWN = 0,
        UP = 1,
        OFF_ = 2,
        ACCUCHARGE = 3,
        SHUTDOWN = OFF_,
    }

    internal enum E_TRIGGERINPUTCONFIG : sbyte
    {
        TRIGGER_DISABLED = 0,
        FALLING_EDGE = 1,
        RISING_EDGE = 2,
    }

    internal enum E_VIEWTYPE : sbyte
    {
        VIEW_DIGITS = 0,
        VIEW_ANALOG = 1,
        VIEW_GRAPHICS = 2,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct FOLDERINFO
    {
        public uint dwFolderNr;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecFolderName;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecContactName;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecStreet;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 11)]
        public string ecZIPCode;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecCity;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct FOLDERINFO2S
    {
        public FOLDERINFO folderInfo;
        
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecCustomerFirstName;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecCustomerLastName;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecCountry;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ecPhoneNumber;
        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 71)]
        public string ecEmail;
    }

    public struct FuelData350_2010
    {
        public ushort ID;
        public string Name;
        public System.Boolean UserFuel;
        public System.Int32 FuelType;
        public System.Boolean IsTestgas;
        public System.Single O2Bezug;
        public System.Single CO2Max;
        public System.Single O2BezugDef;
        public System.Single CO2MaxDef;
        public System.Single[] Coeff;
        public System.String[] CoeffName;
        public System.Boolean Changed;
        public TLossCoeffType LossCoeffType;
        public System.Boolean IsActive;
        public bool IsParticleFuel;
    }

    internal enum FuelType : int
    {
        Undefined = -1,
        Oil = 0,
        Gas = 1,
        Solid = 2
    }

    public interface IPrinter
    {
        string GetPrintText(int iLine);
        int GetPrintTextNumber();
        void SetPrintText(int iLine, string strText);
    }

    public enum Ident350_2010 : uint
    {
        O2 = 2305U,
        O2Ref = 2319U,
        O2add = 2320U,
        _2PDiff = 33555202U,
        AkkuVoltage = 1537U,
        AT = 257U,
        UserSmokeNr1 = 2147490561U,
        UserSmokeNr2 = 2164267777U,
        UserSmokeNr3 = 2181044993U,
        UserSmokeNrAV = 2197822209U,
        CO = 2306U,
        COAmb = 2307U,
        COFlueGas = 2324U,
        COred = 137730U,
        COUndil = 2308U,
        CO2 = 2313U,
        CO2amb = 2318U,
        CO2Max = CO2max,
        CXHY = 2314U,
        CXHYamb = 2331U,
        DTTemp = 33554688U,
        Draught = 769U,
        EffGross = 2820U,
        EffNet = 2819U,
        EXA = 4738U,
        GI = 4736U,
        GT = 259U,
        H2 = 2309U,
        H2S = 2315U,
        HCT = 2147483912U,
        UserHCT = 2147549448U,
        HotSpot = 275U,
        MeasurementType = 2214920192U,
        NO = 2310U,
        NO2 = 2311U,
        NOx = 133397U,
        NOxRed = 137749U,
        O2Temp = 266U,
        OilDerivative308_probably_obsolete = 2147490562U,
        OilDerivative = 2147818242U,
        Pabs = 771U,
        PActual = 150995714U,
        PDiff = 770U,
        PDiffTemp = 261U,
        PumpFlow = 1281U,
        qAgross = 2818U,
        qAnet = 133889U,
        qAmean = 2824U,
        qA25gross = 2822U,
        qA25net = 2821U,
        Ratio = 135811U,
        SO2 = 2312U,
        Status = 50593792U,
        T1 = 256U,
        T2 = 16777472U,
        TP = 265U,
        TUAkku = 263U,
        PabsVoltage = 1538U,
        TelltaleCount = 2197880832U,
        TelltaleNumber = 2181103616U,
        VT = 258U,
        UserHCT2 = 16777474U,
        ZT = 260U,
        MPS = 1025U,
        Ophr = 2147486721U,
        PitotFactor = 2147549185U,
        OffsetFactor = 2147549186U,
        T_Ambient = 2147549451U,
        T_AreaAmbient = 2147549464U,
        E_F = 2147549466U,
        E_C = 2147549467U,
        ReferenceFT = 2147549472U,
        Ambient_Ventilationlost = 2147549473U,
        OutdoorTemp_AuN = 2147549475U,
        H_WMO = 2147549697U,
        H_Dewpoint = 2147549698U,
        P_Abs = 2147549955U,
        P_Oil = 2147549957U,
        P_Gas = 2147549958U,
        P_Barom = 2147549959U,
        DeltaP_Static = 2147549960U,
        P_Dynamic = 2147549961U,
        P_Diff_Ext = 2147549964U,
        OprPr = 2147549966U,
        OilFl = 2147550467U,
        Wflow = 2147550470U,
        O2Sup = 2147551500U,
        NO2Ad = 2147551512U,
        StabilityTime = 2147552258U,
        Alt = 2147552513U,
        Diameter = 2147552514U,
        SquareDim = 2147552515U,
        RectA = 2147552516U,
        RectB = 2147552517U,
        PipeLength = 2147552518U,
        Avarage = 2147552519U,
        HeightH = 2147552520U,
        WidthH = 2147552521U,
        DepthH = 2147552522U,
        HeightHNorm = 2147552523U,
        Area = 2147552768U,
        Gasamount = 2147553025U,
        AirDensity = 2147553538U,
        Heatingvalue = 2147555585U,
        Smoke = 65282U,
        KFactor = 2147557129U,
        DewPerA = 2147615001U,
        Gasr = 2147616002U,
        BoilerFlow = 2147616004U,
        Left = 2147618334U,
        Volume = 2147618562U,
        Oil_Power = 2147621121U,
        Gas_Power = 2147621122U,
        Power = 2147621123U,
        SPwr = 2147621124U,
        ZeroPointDrift = 2147621637U,
        ConveyingError = 2147621638U,
        DiluterRpm = 2147621639U,
        UpstreamPressure = 2147621640U,
        ActVal = 2147621641U,
        UserLimit = 2986672128U,
        OilDeposits = 65286U,
        COppm = 2147819521U,
        FrTopTemp = 2164326686U,
        Humid = 2164326914U,
        TestPr = 2164327182U,
        O2ref = 2164328716U,
        StabilityTime2 = 2164329474U,
        Length = 2164329734U,
        Avarage2 = 2164329735U,
        RatedOutput = 2164332803U,
        Smoke2 = 65283U,
        Ophrsls = 2164395009U,
        FrontTop = 2164395550U,
        CapacityNet = 2164398338U,
        UpstreamPressureAct = 2164398856U,
        NCBiggerDPR = 2164596737U,
        FrDownTemp = 2181103902U,
        TestPr2 = 2181104398U,
        StabilityTime3 = 2181106690U,
        Length2 = 2181106950U,
        Average3 = 2181106951U,
        Smoke3 = 65284U,
        RelHumidityTestingAir = 2181169666U,
        FrontDown = 2181172766U,
        DeltaPNozzleAct = 2181176072U,
        AirNoCheck = 2181365760U,
        Testgas2 = 2181368090U,
        Isolation = 2181373953U,
        RightTemp = 2197881118U,
        ActTime = 2197883906U,
        PipeAverage = 2197884167U,
        RelHumidityTestingAirAct = 2197946882U,
        FrRightArea = 2197949982U,
        SmokeAverage = 65285U,
        DeltaPNozzleTarg = 2197953288U,
        LoadR = 2198142976U,
        RegDevices = 2198151169U,
        ProbeTopTemp = 2214658334U,
        TestTime = 2214661122U,
        C_BaTopTemp = 2214727198U,
        RoomVentil = 2214928385U,
        BaDownTemp = 2231435550U,
        TestTime2 = 2231438338U,
        PumpPerformance = 2231500800U,
        C_BaDownTemp = 2231504414U,
        TopTemp = 2248212766U,
        TestTime3 = 2248215554U,
        C_Top = 2248281630U,
        BottomTemp = 2264989982U,
        MeasTimeInput = 2264992770U,
        C_BaBottom = 2265058846U,
        T1_2 = 267U,
        FT = 257U,
        Itemp = 259U,
        DewPt = 265U,
        Hotsp = 275U,
        E_Temp = 290U,
        ATAverage = 292U,
        VTAverage = 293U,
        ATfix = 294U,
        DeltaP = 770U,
        FDrgt = 772U,
        ExtDraught = 778U,
        ExtDeltaP = 779U,
        Ext4Pa = 781U,
        Press = 782U,
        Speed = 1025U,
        Pump = 1281U,
        BatV = 1537U,
        AmbCO = 2307U,
        HC = 2314U,
        O2Suppply = 2316U,
        CO2max = 2317U,
        AmCO2 = 2329U,
        O2air = 2330U,
        CO2IR = 2321U,
        AmbientCxHy = 2322U,
        COmax = 2323U,
        AmbCONew = 2324U,
        O2Average = 2331U,
        COAverage = 2332U,
        Pump2 = 2588U,
        Time2 = 3074U,
        Time3 = 3075U,
        Volume2 = 3842U,
        PMAverage = 6916U,
        Dilution = 7939U,
        AF = 131586U,
        Vel = 132096U,
        Vol = 132352U,
        COAverageU = 133378U,
        NOAverage = 133382U,
        O2N = 133390U,
        MCO = 133634U,
        MSO2 = 133640U,
        MH2S = 133643U,
        MCO2IR = 133649U,
        MNOx = 133653U,
        QAnet = 133889U,
        QAgr = 133890U,
        Effn = 133891U,
        Effg = 133892U,
        QA25 = 133893U,
        QR = 133894U,
        QA_ATfix = 133895U,
        QAAverage = 133896U,
        ET = 133903U,
        GI2 = 135808U,
        ExAir = 135809U,
        Lambda = 4738U,
        Lambda2 = 135810U,
        Ratio2 = 135811U,
        C_CO = 137730U,
        C_NO = 137734U,
        C_NOx = 137749U,
        QAPoints = 139012U,
        TSens = 16777476U,
        Max = 16777997U,
        O2New = 16779521U,
        FGHAverage = 16908802U,
        Leakage = 16909573U,
        COU = 16910594U,
        LambdaMin = 16913026U,
        Deltap2 = 33555202U,
        min = 33555213U,
        Delta_t = 33685760U,
        PM = 33692420U,
        PMAverageU = 50338564U,
        Nett = 50462976U,
        NOxAverage = 50465045U,
        PM_U = 67115780U,
        PRESSURE1_TARGET = 83886851U,
        DeltaP3 = 100795139U,
        DeltaPmax = 117572366U,
        P1_2 = 134218498U,
        PRESSURE2_ACTUAL = 150995714U,
        CurrentHP = 2147817733U,
        FuelEnergyHP = 2147817473U,
        FFactorHP = 2147819274U,
        FFuelConsumptionHP = 2147812615U,
        FiringRate = 67371008U,
        EPADefaultHP = 2147819275U,
        PermittedHP = 2164594949U,
        Rpm = 2181373701U,
        LoadDuringTest = 2198150917U,
        ResultLetByTest = 2147811328U,
        ResultOfTest = 2164588544U,
        Testgas = 2164590874U,
        QA_P = 2147622660U,
        SurfPoints = 2147622661U,
        VentP = 2147622662U,
        T_Ambient_Surfacelost = 2147549469U,
        LeftTemp = 2147549470U,
        OutdoorTemp = 2147549471U,
        Qls = 2147622663U,
        Qst = 2147622664U,
        Boilerpower = 2147555587U,
        ChemistHight = 2147486987U,
        MeasDuration = 2148011010U,
        ModelType = 2735013888U,
        UserFuel = 2751791104U,
        UserFuelSmokeout = 2768568320U,
        PAbs = 771U,
        Rating = 2181365760U,
        UserParticleTestresult = 2953117696U,
        ParticleRaw = 16784132U,
        ParticleUAbs = 67115780U,
        ParticleActWoO2Current = 83892996U,
        ParticleActWoO2 = 100670212U,
        HeatingPower = 2147555590U,
        Pstat = 67109634U,
        Pdyn = 83886850U,
        Deltap3 = 50332418U,
        eta_Hs = 16911107U,
        etaPlus_Hs = 16911108U,
        CO_Hs = 133412U,
        NO_Hs = 133413U,
        NOx_Hs = 133414U,
        OEM = 668U,
        ECO_B = 133432U,
        UCO_B = 167905538U,
        ENOX_B = 133431U,
        UNOX_B = 184682773U,
        OEM2 = 2364U,
        CO_ERGEBNIS_MEAN = 2365U,
        NO_ERGEBNIS_MEAN = 2366U,

        // The idents the drivers name that the list above lacks; their numbers are chosen here
        // (0x7F00 upwards, free above) and the stand-in's tables use the same.
        ATfixS = 0x7F00U,
        Altitude = 0x7F01U,
        AmCO = 0x7F02U,
        AmbientTemp = 0x7F03U,
        AmbientTemp1 = 0x7F04U,
        BarPress = 0x7F05U,
        CO2Amb = 0x7F06U,
        COAirAveraged = 0x7F07U,
        CODil = 0x7F08U,
        CODilAverage = 0x7F09U,
        COHs = 0x7F0AU,
        CONorm = 0x7F0BU,
        CONormAverage = 0x7F0CU,
        CONormUndilutedAverage = 0x7F0DU,
        COUAbs = 0x7F0EU,
        COUAverage = 0x7F0FU,
        CarryOverError = 0x7F10U,
        DPMax = 0x7F11U,
        DPstat = 0x7F12U,
        DeltaPLeak = 0x7F13U,
        ETemperature = 0x7F14U,
        ExtDraft = 0x7F15U,
        ExtPresDiff = 0x7F16U,
        ExtPressure = 0x7F17U,
        FDraft = 0x7F18U,
        FTest = 0x7F19U,
        FlowVelocity = 0x7F1AU,
        FlueGasTemp = 0x7F1BU,
        FlueGasVolume = 0x7F1CU,
        FlueLossPoints = 0x7F1DU,
        GasPower = 0x7F1EU,
        GasTemp = 0x7F1FU,
        GsFlow = 0x7F20U,
        HeatVal = 0x7F21U,
        HumidityInFluegas = 0x7F22U,
        HumidityInFluegasAverage = 0x7F23U,
        Lambda_min = 0x7F24U,
        LeakageRate = 0x7F25U,
        MeasPumpFlow = 0x7F26U,
        NO2Adj = 0x7F27U,
        NOAveraged = 0x7F28U,
        NODil = 0x7F29U,
        NODilAverage = 0x7F2AU,
        NOHs = 0x7F2BU,
        NOXHs = 0x7F2CU,
        NOxAveraged = 0x7F2DU,
        NOxDil = 0x7F2EU,
        NOxNormAverage = 0x7F2FU,
        NOxNormUndilutedAverage = 0x7F30U,
        O2Ext = 0x7F31U,
        O2Ring = 0x7F32U,
        O2Supply = 0x7F33U,
        OPres = 0x7F34U,
        OT1Flow = 0x7F35U,
        Oil = 0x7F36U,
        OilPower = 0x7F37U,
        OpHours = 0x7F38U,
        Ophsls = 0x7F39U,
        PAtm = 0x7F3AU,
        PDiff2 = 0x7F3BU,
        PDyn = 0x7F3CU,
        PMCOCurrent = 0x7F3DU,
        PMCONew = 0x7F3EU,
        PMRawCh = 0x7F3FU,
        PMUAbs = 0x7F40U,
        ParticleAverage = 0x7F41U,
        ParticleUAverage = 0x7F42U,
        PmAct = 0x7F43U,
        Points = 0x7F44U,
        Points_UsersLimit = 0x7F45U,
        PresDyn = 0x7F46U,
        Pressure = 0x7F47U,
        QFL = 0x7F48U,
        Qf = 0x7F49U,
        RegelDevices = 0x7F4AU,
        SO2Dil = 0x7F4BU,
        SmokeNo1 = 0x7F4CU,
        SmokeNo2 = 0x7F4DU,
        SmokeNo3 = 0x7F4EU,
        SootAV = 0x7F4FU,
        SurfaceDivision = 0x7F50U,
        SurfaceLoss = 0x7F51U,
        T2_AuN = 0x7F52U,
        TAir = 0x7F53U,
        TAmbient = 0x7F54U,
        TFlue = 0x7F55U,
        Tboiler = 0x7F56U,
        TestresultRating = 0x7F57U,
        TransVol = 0x7F58U,
        VentilationTyp = 0x7F59U,
        YL = 0x7F5AU,
        eDelT = 0x7F5BU,
        eH = 0x7F5CU,
        eTe = 0x7F5DU,
        eTn = 0x7F5EU,
        etaG = 0x7F5FU,
        etaHS = 0x7F60U,
        etaPlusHS = 0x7F61U,
        itemAAreaI = 0x7F62U,
        itemATempI1 = 0x7F63U,
        itemBAreaI = 0x7F64U,
        itemBI = 0x7F65U,
        itemBTempI1 = 0x7F66U,
        itemCAreaI = 0x7F67U,
        itemCTempI1 = 0x7F68U,
        itemDAreaI = 0x7F69U,
        itemDTempI1 = 0x7F6AU,
        itemEAreaI = 0x7F6BU,
        itemETempI1 = 0x7F6CU,
        itemFAreaI = 0x7F6DU,
        itemFTempI1 = 0x7F6EU,
        itemGAreaI = 0x7F6FU,
        itemGTempI1 = 0x7F70U,
        itemHAreaI = 0x7F71U,
        itemHI = 0x7F72U,
        itemHTempI1 = 0x7F73U,
        itemRAreaI = 0x7F74U,
        itemRTempI1 = 0x7F75U,
        itemTI1 = 0x7F76U,
        p1 = 0x7F77U,
        p2 = 0x7F78U,
        pAbs = 0x7F79U,
        pFlue = 0x7F7AU,
        qA25 = 0x7F7BU,
        qAAveraged = 0x7F7CU,
        qnet = 0x7F7DU,
        v_Gas = 0x7F7EU,
    }

    public struct IdentInfo350_2010
    {
        public uint dwIdent;
        public string strViewIdent;
        public Einheit[] units;
    }

    internal enum LoadProtocolType : byte
    {
        //Do not change the order
        PROTOCOL_HEADER = 0,
        MEAS_VALUE = 1,
        CHANNEL_HEADER = 2,
        EXTRA_DATA = 3,
    }

    public enum LogGroup : int
    {
        //Do not change the order
        MEAS = 0,
        ADJUST = 1,
        SERVICE = 2,
        CONFIG = 3,
        COMM = 4,
        SYSTEM = 5,
        ENVIRONMENT = 6,
        UI = 7,
    }

}

namespace ElnoRex.Obbera330
{
    /// <summary>
    /// Measurement phases in device order. MaxPhase is a count, not a real phase.
    /// </summary>
    public enum MeasState : byte
    {
        Init = 0,
        ELCalibration,
        Zeroing,
        Measure,
        Charge,
        GasCalibration,
        FreshAir,
        PDiff,
        Exit,
        MaxPhase
    }
    /// <summary>
    /// NumberOf gives the number of alarm thresholds and is meant for sizing arrays.
    /// </summary>
    public enum AlarmThreshold : uint
    {
        CO = 0,
        Leak,
        CO2,
        Alarm,
        NumberOf
    }

    /// <summary>
    /// Device type codes. Invalid (0xFF) marks an unknown or unread type.
    /// </summary>
    internal enum DeviceType330 : byte
    {
        Obbera330_1 = 1,
        Obbera330_2 = 2,
        Obbera330_3 = 3,
        Obbera335 = 4,
        Obbera330_1_LL = 5,
        Obbera330_2_LL = 6,
        /// <summary>
        /// 84 is the character code of 'T', which gives this type its own number outside the 1 to 6
        /// range.
        /// </summary>
        Obbera340 = 84, // fantasy number same as "T" of Obbera340
        Invalid = 0xFF
    }

    #region MEM

    /// <summary>
    /// SubCode type MEM
    /// </summary>
    internal enum MemSubCode : byte
    {
        /// <summary>
        /// The numbering is not continuous: 14 and 15 and 18 to 31 are unused. The values must
        /// match the device protocol exactly.
        /// </summary>
        GetMemSize = 0,
        GetFreeMem = 1,
        SetItem = 2,

        /// <summary>
        /// Each trailing comment names the record type the device returns for that subcode.
        /// </summary>
        GetMemAllMeasPlace = 3,		// -> MEM_ID_T_TABLE 
        GetMemMeasPlaceData = 4,	// -> MEM_ID_T_MP_DATA 
        CreateNewMeasPlace = 5,		// -> MEM_ID_T_MP_DATA 
        DeleteMeasPlace = 6,		// -> MEM_ID_T_MP_DATA 
        GetMemAllMeasLogsInPlace = 7,	// ->  MEM_ID_T_TABLE 
        GetMemMeasLogHeader = 8,	// -> MEM_ID_T_ML_HEADERS 
        GetMemMeasLogData = 9,		// -> MEM_ID_T_MEASDATA 
        GetMemMeasLogChannel = 10,	// -> MEM_ID_T_ML_CHANNEL 
        GetMemMeasLogExtras = 11,	// -> MEM_ID_T_ML_EXTRAS ( MEM_ID_T_EXTRA? )
        DeleteMeasLog = 12,			// ->  MEM_ID_T_ML_HEADERS 
        DeleteAll = 13,	//MEM_C_SUB_DELETEALL
        GetMemAllMeasplaceExtras = 16,	//MEM_C_SUB_GET_ALL_MEASPLACE_EXTRAS
        SetMemAllMeasplaceExtras = 17,	//MEM_C_SUB_SET_ALL_MEASPLACE_EXTRAS
        GetMemAllFolder = 32,		// -> MEM_ID_T_TABLE
        GetMemFolderData = 33,		// -> MEM_ID_T_FOLDER_DATA
        CreateNewFolder = 34,		// -> MEM_ID_T_FOLDER_DATA
        DeleteFolder = 35,			// -> MEM_ID_T_FOLDER_DATA
        GetMemFolderExtras = 36,	// -> MEM_ID_T_FILE_EXTRAS(MEM_ID_F_EXTRA?)
        SetMemFolderExtras = 37,	// -> MEM_ID_T_FILE_EXTRAS
    };

    #endregion

    #region MEAS

    /// <summary>
    /// Control byte for first dWord of measurement command.
    /// </summary>
    internal enum MeasCtrl : byte
    {
        Init			= 0,
        Zero			= 1,
        Start			= 2,
        Stop			= 3,
        Cancel			= 4,
        Rinse			= 5,
        Idle			= 6
    }

    /// <summary>
    /// Measurement configuration sent to the device. The comments give the meaning of each mode in
    /// German.
    /// </summary>
    internal enum MeasCfg : byte
    {
        COAmb		= 0,    // Umgebungs-CO Messung
        O2Add		= 1,    // Zusätzliche O2-Abfrage bei Messung
        DeltaP		= 2,    // Messung der Druckdifferenz
        Draught		= 3,    // Messung des Förderdrucks
        Fluegas		= 4,    // Messung der Rauchgastemperatur bzw. des Rauchgasdrucks
        CO2Amb		= 5,    // Messung des Umgebungs-CO2 Gehaltes
        DeltaT		= 6,    // Messung der Temperaturdifferenz
        COUnd		= 7,    // Underdilutions CO Emissionen
        HotSpot		= 8,    // Hot Spot Messung
        CountrySpec	= 9,    // Einheitenspezifische Besonderheiten
        QaMean		= 10,   // Einsatzwerte zur Mittelung für QA-Messungen
        CxHyAmb		= 11,   // Messung von CxHy Umgebung 
        COFluegas	= 12,	// Messung des CO-Rauchgasgehaltes
        FluegasDraught=13,	// Messung mit Rauchgastemperatur und Förderdruck
        FluegasDeltaP=14,	// Messung mit Rauchgastemperatur und Differenzdruck
        SpeedDraught =15	// Messung mit Strömungsgeschwindigkeit und Förderdruck
    }

    #endregion

    #region Folder

    /// <summary>
    /// A folder record as read from device memory. ItemID holds the raw identifier bytes, which are
    /// needed to address the folder in later memory commands.
    /// </summary>
    internal struct Folder
    {
        public string Nummer;
        public byte[] ItemID;
        public string Name;
        public string Road;
        public string PLZ;
        public string City;
    }

    #endregion

    #region LOG

    /// <summary>
    /// SubCode type LOG
    /// </summary>
    internal enum LogSubCode : byte
    {
        /// <summary>
        /// Subcodes for the LOG command group. The values must match the device protocol.
        /// </summary>
        GetMeasProgsHandles = 0,
        GetMeasProgsCfg = 1,
        ChangeMeasProgsCfg = 2
    }

    #endregion

}

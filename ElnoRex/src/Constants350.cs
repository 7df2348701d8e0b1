namespace ElnoRex
{
	/// <summary>
	/// Constants of the obbera350 family (so far those the recalibration wizards use).
	/// </summary>
	public static class Constants350
	{
		/// <summary> What the instrument stores as its password when none is set. </summary>
		public const string PWD_EMPTY = "0000";

		/// <summary>
		/// The service master password. None is known to this program, so only the instrument's
		/// own password opens the recalibration.
		/// </summary>
		public const string PWD_MASTER = null;

		#region the 2010-family drivers (012)
		// Sizes and ids of the native interface. The library does not show its numbers; these are
		// chosen here and the stand-in (stubs/native/obbera3XXE.c) uses the same.
		public const uint INVALID_DEVICEID = 0xFFFFFFFF;
		public const uint MAX_STRING_LENGTH = 32;
		public const int MAX_NAME_LENGTH = 32;
		public const uint MAX_PWD_LENGTH = 4;
		public const int MAX_SMOKE_PUMP_NUM_LENGTH = 16;
		public const int MAX_PRINT_TEXT_LENGTH = 20;
		public const byte MAX_NUM_BOXES = 16;
		public const int MAX_CAN_ID = 127;
		public const int MAX_CANID_POLLING_ATTEMPTS = 10;
		public const int MAX_NUM_LOG_ENTRIES = 64;
		public const uint MAX_VIEWIDENTS = 64;
		public const uint MAX_SIZE_OF_EXTRA_DATA = 4096;
		public const uint PROTOCOL_SLICE_SIZE = 100;
		public const int NUMBER_OF_SENSOR_SLOTS = 6;
		public const int SET_SLAVE_MODE_EACH_SECONDS = 20;
		/// <summary> The ident of an empty line of a view. </summary>
		public const uint IDENT_OF_BLANK_LINE = 0;
		/// <summary> The id the instrument reports when no measuring programme is active. </summary>
		public const byte INACTIVE_MEASPROG_ID = 0xFF;
		/// <summary> NO2 addition (ppm) set when the instrument holds it in a wrong unit. </summary>
		public const float DEFAULT_NO2_ADDITION = 5.0f;
		/// <summary> The native library's communication log, appended while logging over CAN. </summary>
		public static readonly string LOG_FILE_PATH = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Obbera350Log.txt");
		public const DeviceType C_obbera330_2010 = DeviceType.T330_2010;
		/// <summary> The CO cells whose calibration the ZIV-2013 report shows. </summary>
		public const CellTypes C_CellType_ZIV_CO_LOW = CellTypes.COH2_LOW;
		public const CellTypes C_CellType_ZIV_CO_HIGH = CellTypes.COH2;
		public const CellTypes C_CellType_ZIV_CO_AMBIENT = CellTypes.CO_MONOX;
		public const CellTypes C_CellType_ZIV_CO_PORTABLE = CellTypes.CO_Probe;
		#endregion
	}
}

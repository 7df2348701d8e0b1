namespace ElnoRex.Obbera330
{
	/// <summary>
	/// Commands of the 330/335/340 that the driver sends through SimpleRead and its kin (the
	/// first byte of a request). GET_VERSION is the driver's OP_GET_VERSION (0x40); the other
	/// values are this program's choice, shared with the simulated instrument
	/// (stubs/instruments/sim330.c).
	/// </summary>
	public enum OPCode330 : byte
	{
		GET_VERSION				= 0x40,
		GET_SERIALNUMBER		= 0x41,
		GET_DEVICETYPE			= 0x43,
		GET_TIMEDATE			= 0x34,
		GET_DATETIME_LOCK		= 0x3C,
		GET_O2REF				= 0x51,
		SET_O2REF				= 0x52,
		GET_NO2_ADD				= 0x53,
		SET_NO2_ADD				= 0x54,
		GET_TOX_SENSOR_LIST		= 0x55,
		GET_RECAL_DATA			= 0x56,
		INIT_CALDATA			= 0x57,
		GET_ACTCELLSHEADER		= 0x58,
		GET_ACT_FUEL_NR			= 0x59,
		GET_ALL_ACT_USER_VAL	= 0x5A,
		GET_ALL_FLUEGAS_VAL		= 0x5B,
		GET_NUM_FLUEGAS_VAL		= 0x5C,
		GET_COUNTRY_VALS		= 0x5D,
		GET_ERROR				= 0x5E,
		GET_FUELCOEFFTEXT		= 0x5F,
		GET_FUELID_LIST			= 0x60,
		GET_LASTSERVICEDATE		= 0x61,
		GET_MEASCONFIG			= 0x62,
		GET_MEASSTATE			= 0x63,
		GET_MEAS_ZEROFLAG		= 0x64,
		GET_OPERATING_HOURS		= 0x65,
		GET_OPTION				= 0x66,
		GET_QAVERSION			= 0x67,
		GET_PRN_HEADLINES		= 0xE2,
		GET_PRN_FOOTLINE		= 0xE3,
		GET_USERVIEW			= 0xE0,
	}
}

namespace ElnoRex.Obbera312
{
	/// <summary>
	/// Commands of the 312 (the first byte of a request). The driver also sends 0x42 (ident),
	/// 0xC7 (a protocol's leak-test record) and 0xC9 (a portion of a protocol's values) as
	/// plain numbers; the values here are this program's choice, shared with the simulated
	/// instrument (stubs/instruments/sim312.c).
	/// </summary>
	public enum OPCode312 : byte
	{
		READ_STATUS			= 0x43,
		INFO_FW				= 0x44,
		GET_RTC				= 0x45,
		SET_RTC				= 0x46,
		READ_ONLINE			= 0x47,
		READ_EEP_ID			= 0x48,
		WRITE_EEP_ID		= 0x49,
		GET_PROG_CONFIG		= 0x4A,
		SET_PROG_CONFIG		= 0x4B,
		MEM_ENUMNEW			= 0xC0,
		MEM_ENUMNEXT		= 0xC1,
		MEM_ENUMDELETE		= 0xC2,
		MEM_GETATTR			= 0xC3,
		MEM_DELITEM			= 0xC4,
		MEM_AVAILSTORE		= 0xC5,
		MEM_FREESTORE		= 0xC6,
		MEM_GETPROTCHAN		= 0xC8,
	}
}

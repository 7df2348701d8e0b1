namespace ElnoRex.Obbera330
{
	/// <summary>
	/// The programme a 330-family protocol was stored by (the type byte of its log header). A
	/// protocol's measurement type is 3000 plus this value (3010 to 3012: the heating checks),
	/// the particle programmes have fixed types.
	/// </summary>
	public enum SubProtType
	{
		PROT_FLUEGAS					= 0,
		PROT_BIMSCHV					= 1,
		PROT_QUALIGAZ					= 2,
		PROT_MEAN_1						= 3,
		PROT_CO_UND						= 4,
		PROT_CO_AMB						= 5,
		PROT_FLUEGAS_SOLIDFUEL			= 6,
		PROT_HZGCHK_FLUEGAS				= 10,
		PROT_HZGCHK_SURFACE				= 11,
		PROT_HZGCHK_VENTILATION			= 12,
		PROG_EXT_DELTAP					= 20,
		PROG_EXT_4PA					= 21,
		PROG_FEINSTAUB_ABNAHME_MEAS		= 22,
		PROG_FEINSTAUB_EINSTELLHILFE	= 23,
		PROG_FEINSTAUB_EINSTUFUNGSMESS	= 24,
	}
}

namespace ElnoRex.Obbera330
{
	/// <summary>
	/// The state of the particle probe of a 330, the first byte of the answer to
	/// OP_GET_PARTICLE_DEVICE_STATE. A 330 is accepted only in RESET, UNDEF or STANDBY.
	/// </summary>
	public enum ParticleDevStates : byte
	{
		RESET		= 0,
		UNDEF		= 1,
		STANDBY		= 2,
		ZEROING		= 3,
		MEASURING	= 4,
	}
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera330
{
	/// <summary>
	/// Record 23 of a protocol's extra data (the particle probe and its box), laid out as the
	/// instrument sends it: ident and length (as every extra record), then the values.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PROTOEXTRA_PARTICLE
	{
		public uint dwExtraId;
		public ushort wLength;
		public ushort wReserved;
		public PROTOEXTRA_PARTICLERAW tParticleRaw;
		public ushort wFirmwareVersion_Probe;
		public ushort wFirmwareVersion_Box;
		public uint dwSerialNumber_Probe;
		public uint dwSerialNumber_Box;
		public TDATE330 tLastService_Probe;
		public TDATE330 tLastService_Box;
		public float fParticleCOUncertainty_95;
		public float fParticleMassUncertainty_95;
	}
}

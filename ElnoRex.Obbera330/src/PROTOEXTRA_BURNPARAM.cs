using System.Runtime.InteropServices;

namespace ElnoRex.Obbera330
{
	/// <summary>
	/// Record 22 of a protocol's extra data (burner parameters of a particle measurement), laid
	/// out as the instrument sends it: ident and length (as every extra record), then the values.
	/// Older instruments send the record without the load range.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PROTOEXTRA_BURNPARAM
	{
		public uint dwExtraId;
		public ushort wLength;
		public ushort wReserved;
		public TMEASVALUE tMeasValParticleLimit;
		public TMEASVALUE tMeasValHCT;
		public TMEASVALUE tMeasValFuelHumidity;
		public TMEASVALUE tMeasValPower;
		public TMEASVALUE tMeasValAmbientTemperature;
		public TMEASVALUE tMeasValAmbientHumidity;
		public TMEASVALUE tMeasValParticleDuration;
		public TMEASVALUE tMeasValLoadRange;

		/// <summary> True when the record is long enough to hold the load range. </summary>
		public bool HasValidLoadRange
		{
			get { return wLength >= Marshal.SizeOf(typeof(PROTOEXTRA_BURNPARAM)); }
		}
	}
}

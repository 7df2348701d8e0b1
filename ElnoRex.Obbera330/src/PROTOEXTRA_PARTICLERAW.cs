using System.Runtime.InteropServices;

namespace ElnoRex.Obbera330
{
	/// <summary> The raw particle value of a protocol's particle record. </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PROTOEXTRA_PARTICLERAW
	{
		public TMEASVALUE tMeasValue;
	}
}

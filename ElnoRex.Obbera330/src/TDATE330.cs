using System.Runtime.InteropServices;

namespace ElnoRex.Obbera330
{
	/// <summary> A date as the instrument stores it (4 bytes). </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TDATE330
	{
		public ushort wYear;
		public byte byMonth;
		public byte byDay;
	}
}

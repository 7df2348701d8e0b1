using System.Runtime.InteropServices;

namespace ElnoRex.Obbera330
{
	/// <summary>
	/// A value as the instrument stores it (8 bytes): the value (or an error word), its unit
	/// code (Einheit) and its decimal exponent (-2: two decimals).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TMEASVALUE
	{
		public UFLOATINT Value;
		public ushort wUnit;
		public sbyte byExp;
		public byte byReserved;
	}
}

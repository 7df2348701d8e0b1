using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A value with its decimal exponent and unit (Einheit code); Value.dwError holds an error code instead of a value. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEASVALUE
    {
        public UFLOATINT Value;
        public sbyte byExp;
        public ushort wUnit;
    }
}

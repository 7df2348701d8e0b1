using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A channel of a stored protocol: ident, unit, exponent, flags (E_CHAN_FLAGS) and mean value. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEMCHAN
    {
        public uint dwIdent;
        public ushort wUnit;
        public sbyte byExp;
        public sbyte byFlags;
        public float fMeanVal;
    }
}

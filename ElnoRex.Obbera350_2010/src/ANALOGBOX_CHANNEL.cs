using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// An input channel of the analog box. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct ANALOGBOX_CHANNEL
    {
        public byte byChannelNr;
        public uint dwIdent;
        public float fInMin;
        public float fInMax;
    }
}

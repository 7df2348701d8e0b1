using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The French extras of a protocol. The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_FRENCH_PRT
    {
        public uint dwFlags;
        public float fCOAmb;
        public float fInjectorPressure;
        public float fPower;
        public float fPowerOptimal;
        public float fSmokeNumber;
        public TMEASVALUE tDraft;
    }
}

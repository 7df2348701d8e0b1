using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// One value of a view: its channel, value and dilution (16 bytes, as ExtraData steps through them). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TVIEWVALUE
    {
        public TCHANNELINFO tChannelInfo;
        public TMEASVALUE tMeasValue;
        public float fDilutionFactor;
    }
}

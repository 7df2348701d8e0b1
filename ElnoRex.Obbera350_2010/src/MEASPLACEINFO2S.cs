using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A measuring place of the 300-2018 with its display name, French extras and extra flags (bit 0: has a comment). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct MEASPLACEINFO2S
    {
        public MEASPLACEINFO stMeasPlaceInfo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecName;
        public TPROTOEXTRA_FRENCH_MPL stFrenchMeasPlaceDataExtras;
        public uint dwExtraDataFlags;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The gas meter data of a leak-volume protocol (newer firmware). The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_LEAKVOLUME_NEW
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecCounter;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecFacility;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecInspector;
    }
}

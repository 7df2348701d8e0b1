using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The instrument ident number as a protocol extra. The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TDEVICE_IDENTIFY_NUMBER
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string szDeviceIdentNumber;
    }
}

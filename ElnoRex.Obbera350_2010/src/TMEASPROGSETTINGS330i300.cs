using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The settings of a measuring programme of the 330i and 300. The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEASPROGSETTINGS330i300
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string szProgName;
        public byte byProgSubType;
        public uint dwRampUpPhase;
        public uint dwTestDataPhase;
        public uint dwTestDataRate;
    }
}

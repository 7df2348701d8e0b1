using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The partner box of a before/after-catalyst measurement. The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_BEFOREAFTERCAT
    {
        public byte byBeforeAfterCat;
        public uint dwSerialNumber;
        public FILEPOSINFO protoID;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A protocol position with the first/next flag (E_LOADFILE) of the listing. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct FILEPOSINFOADD
    {
        public byte byType;
        public FILEPOSINFO stFilePosInfo;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Where a protocol lies: folder, measuring place and protocol numbers (0xFFFFFFFF: none). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct FILEPOSINFO
    {
        public uint dwFolderNr;
        public uint dwMeasPlaceNr;
        public uint dwProtNr;
    }
}

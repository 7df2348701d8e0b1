using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A slice of the values of a protocol to read. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEASVALSREAD
    {
        public FILEPOSINFO tFilePosInfo;
        public uint dwOffset;
        public uint dwNumMeasurements;
        public uint dwStepSize;
    }
}

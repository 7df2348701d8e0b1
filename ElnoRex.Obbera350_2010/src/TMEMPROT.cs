using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A stored protocol: position, type, times (FILETIME), channels and values. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEMPROT
    {
        public FILEPOSINFO stFilePosInfo;
        public byte byProtType;
        public byte bySubProtType;
        public FILETIME StartTime;
        public FILETIME EndTime;
        public byte byNumChannels;
        public uint dwNumVal;
        public uint dwCycle;
        public ushort fuelID;
        public uint dwAddProtDataLength;
    }
}

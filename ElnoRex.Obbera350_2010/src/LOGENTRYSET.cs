using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// An entry of the error log with its details. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct LOGENTRYSET
    {
        public LOGENTRY logEntry;
        public ushort wErrorIndex;
        public byte bySlotNr;
        public uint dwSensType;
        public byte byAddDataID;
        public TDATETIME tDateTime;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Saving a cross adjustment: date, device and conditions. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct GSREG_ALIGNSAVE_REG
    {
        public byte byClass;
        public ushort wYear;
        public byte byMonth;
        public byte byDay;
        public uint dwDeviceID;
        public uint dwDeviceSN;
        public float fFlow;
        public float fPressure;
    }
}

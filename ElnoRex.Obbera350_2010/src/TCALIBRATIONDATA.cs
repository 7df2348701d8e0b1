using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// One calibration of a sensor. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TCALIBRATIONDATA
    {
        public TDATE fCalibrDate;
        public float fCalibrSoll;
        public float fCalibrIst;
    }
}

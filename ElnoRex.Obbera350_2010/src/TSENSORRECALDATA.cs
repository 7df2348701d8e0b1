using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A recalibration of a sensor (E_RECAL mode). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TSENSORRECALDATA
    {
        public uint dwCellID;
        public E_RECAL byCalMode;
        public TCALIBRATIONDATA tCalData;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// One point of a cross adjustment. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct GSREG_ALIGNSET_REG
    {
        public byte byChan;
        public byte byIndex;
        public float fRawTgtVal;
        public float fNormTgtVal;
    }
}

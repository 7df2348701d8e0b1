using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The pressures and leak rates of a 324 test (wMeasType: E_MEASPROG_PRINT_ID). The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_T324
    {
        public ushort wMeasType;
        public TVIEWVALUE tStartPressure;
        public TVIEWVALUE tEndPressure;
        public TVIEWVALUE tDeltaPressure;
        public TVIEWVALUE tLeakrate;
        public TVIEWVALUE tLeakrateNorm;
    }
}

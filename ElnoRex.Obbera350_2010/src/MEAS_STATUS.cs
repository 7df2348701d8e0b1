using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// State of the selected box: measuring state (MEAS_VIEW_STATES), programme state (E_MEASPROG_STATE) and the progress of the current phase. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct MEAS_STATUS
    {
        public byte byMeasState;
        public byte byMeasProgState;
        public uint dwCurrentValue;
        public uint dwMaxValue;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The measuring parameters of a measuring place. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEASPARAMS
    {
        public byte bySystemType;
        public ushort fuelID;
        public float fKFactor;
        public TMEASVALUE tPitotTubeFactor;
        public TMEASVALUE tVLTemp;
        public TMEASVALUE tVLHumidity;
        public TMEASVALUE tVLDewPoint;
        public TMEASVALUE tPressureAbs;
        public TMEASVALUE tPressureBarom;
        public TMEASVALUE tPressureDiff;
        public TMEASVALUE tAltitude;
    }
}

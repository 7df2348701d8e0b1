using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A fuel of the instrument: id, kind (FuelType), user fuel flag, loss coefficient type
    /// (TLossCoeffType), particle flag, O2 reference and CO2max (set and default) and its 16
    /// coefficients. Native layout (Pack=1); the stand-in stubs/native/obbera350_types.h declares
    /// the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TFUELFIX
    {
        public ushort wFuelID;
        public byte byFuelType;
        public byte byUserFuel;
        public byte byLossCoeffType;
        public byte byParticle;
        public float fO2Ref;
        public float fCO2Max;
        public float fO2RefDef;
        public float fCO2MaxDef;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] fCoeff;
    }
}

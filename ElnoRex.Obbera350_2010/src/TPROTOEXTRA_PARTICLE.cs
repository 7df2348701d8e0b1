using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The particle box and probe of a particle protocol. The payload that follows the TMEASEXTRAS header of the extra. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_PARTICLE
    {
        public uint dwSerialNumber_Box;
        public uint dwSerialNumber_Probe;
        public ushort wFirmwareVersion_Box;
        public ushort wFirmwareVersion_Probe;
        public TDATE tLastServiceBox;
        public TDATE tLastServiceProbe;
        public float fCOUncertainty95;
        public float fMassUncertainty95;
    }
}

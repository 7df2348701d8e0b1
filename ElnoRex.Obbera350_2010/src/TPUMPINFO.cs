using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The pumps: 1 while running. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPUMPINFO
    {
        public byte bMainPump;
        public byte bDilutionPump;
    }
}

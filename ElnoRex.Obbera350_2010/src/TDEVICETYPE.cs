using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A box on the bus: its CAN id and type (E_DEVICETYPES; 145: 330-2i). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TDEVICETYPE
    {
        public byte byID;
        public byte deviceType;
    }
}

using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A measuring place of the instrument. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct MEASPLACEINFO
    {
        public TMEASPLACEHEADER stMeasPlaceHeader;
        public TMEASPLACEDIMENSIONS stDimensions;
        public TMEASPARAMS stMeasParams;
    }
}

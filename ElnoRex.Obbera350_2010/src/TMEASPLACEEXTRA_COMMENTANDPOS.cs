using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A measuring place and its comment. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TMEASPLACEEXTRA_COMMENTANDPOS
    {
        public uint dwFolderNr;
        public uint dwMeasPlaceNr;
        public TMEASPLACEEXTRA_COMMENT tMeasplaceExtraComment;
    }
}

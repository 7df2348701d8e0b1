using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// One line of a view: ident, unit and how it is shown (E_VIEWTYPE). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TVIEW_PARAM
    {
        public uint dwViewIdent;
        public ushort wViewUnit;
        public E_VIEWTYPE ViewType;
    }
}

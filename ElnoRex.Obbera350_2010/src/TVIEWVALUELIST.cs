using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A native structure that only calls no job of the program makes pass; no field of it is read
    /// here, so it is declared without fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TVIEWVALUELIST
    {
    }
}

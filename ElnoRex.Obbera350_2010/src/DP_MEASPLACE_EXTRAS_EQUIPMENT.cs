using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The equipment extras of a measuring place. Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct DP_MEASPLACE_EXTRAS_EQUIPMENT
    {
        public uint dwFolderNr;
        public uint dwMeasPlaceNr;
        public TEQUIPMENTDATAEXTRAS stEquipmentDataExtras;
    }
}

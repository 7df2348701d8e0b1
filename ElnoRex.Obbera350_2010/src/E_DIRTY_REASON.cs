namespace ElnoRex.Obbera350_2010
{
    /// <summary> Bits of OBBERA350SPI_GetDirtyBits (numbers chosen here; the stand-in uses the same). </summary>
    internal enum E_DIRTY_REASON : uint
    {
        DIRTY_REASON_NONE = 0,
        DIRTY_REASON_AIR_ANGULAR_DISTORTION = 0x01,
    }
}

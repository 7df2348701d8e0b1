namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The ident that OBBERA350SPI_GetIdent reports. The native library does not show its numbers;
    /// these are chosen here and the stand-in stubs/native/obbera3XXE.c uses the same.
    /// </summary>
    internal enum ObberaDeviceType : ushort
    {
        OBBERA_350_CU = 1,
        OBBERA_350_BOX = 2,
        OBBERA_330_2 = 3,
        OBBERA_330_BOX = 4,
        OBBERA_330_PC = 5,
        OBBERA_320_CU = 6,
        OBBERA_310_IR = 7,
    }
}

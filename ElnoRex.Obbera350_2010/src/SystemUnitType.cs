namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The physical quantities whose base unit OBBERA350SPI_GetPhysvalBaseunitsInfo reports
    /// (numbers chosen here; the stand-in uses the same).
    /// </summary>
    internal static class SystemUnitType
    {
        public const uint SI_TYPE_LENGTH = 1;
        public const uint SI_TYPE_AREA = 2;
        public const uint SI_TYPE_TEMPERATURE = 3;
        public const uint SI_TYPE_PRESSURE = 4;
    }
}

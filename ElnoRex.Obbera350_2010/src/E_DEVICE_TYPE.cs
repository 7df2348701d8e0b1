namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The instrument types of the 2010 family as Storage compares them with Settings.DeviceType
    /// (a DeviceType), so each names the DeviceType the driver sets for that instrument.
    /// </summary>
    internal static class E_DEVICE_TYPE
    {
        public const DeviceType OBBERA350_2010 = DeviceType.OBBERA350_2010;
        public const DeviceType OBBERA330_2010 = DeviceType.obberaEasy_330FL;
        public const DeviceType OBBERA320_2010 = DeviceType.obberaEasy_320;
        public const DeviceType OBBERA324_2010 = DeviceType.obbera324;
        public const DeviceType OBBERA301_2010 = DeviceType.obbera_300;
        public const DeviceType OBBERA355_2010 = DeviceType.T355;
        public const DeviceType OBBERA805_2010 = DeviceType.ST805;
    }
}

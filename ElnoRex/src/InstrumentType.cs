namespace ElnoRex
{
	/// <summary>
	/// names of the 2010-family instruments as the load module compares them with
	/// Device.DeviceType
	/// </summary>
	public static class InstrumentType
	{
		public const DeviceType Obbera301 = DeviceType.T300_2018;
		public const DeviceType Obbera320 = DeviceType.T320;
		public const DeviceType Obbera324 = DeviceType.T324;
		public const DeviceType Obbera331 = DeviceType.T330_2010;
	}
}

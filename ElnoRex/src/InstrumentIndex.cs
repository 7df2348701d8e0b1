namespace ElnoRex
{
	/// <summary>
	/// The load modules' numbers: their device numbers (the DeviceSurface numbers), their module
	/// indexes (GetIndex), and the instrument variants they compare with Device.DeviceType.
	/// </summary>
	public static class InstrumentIndex
	{
		public const int Obbera330LoadBase = (int)DeviceSurface.OBBERA330;
		public const int Obbera300_2018 = (int)DeviceSurface.OBBERA300_2018;
		public const int Obbera324 = (int)DeviceSurface.OBBERA324;

		public const int Obbera330Load = (int)Obbera.ModulIndex.Obbera330Load;
		public const int Obbera300_2018Load = (int)Obbera.ModulIndex.instrument300_2018Load;
		public const int Obbera324Load = (int)Obbera.ModulIndex.instrument324Load;

		/// <summary> obbera 300-3, the 300-2018 </summary>
		public const DeviceType Obbera330Core2 = DeviceType.T300_2018;
		public const DeviceType Obbera330_2010Winfree = DeviceType.T330_2010;
		public const DeviceType Obbera320Winfree = DeviceType.T320;
		public const DeviceType Obbera335336ComLyr1Technical = DeviceType.DEVICE_335_2010;
	}
}

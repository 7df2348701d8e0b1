using System;
using wcl;


namespace ElnoRex
{
	/// <summary>
	/// Struct for BTDevice.
	/// </summary>
	internal struct BTDevice
	{
		/// <summary>
		/// Device.
		/// </summary>
		public wclBluetoothDevice Device;

		/// <summary>
		/// Radio.
		/// </summary>
		public wclBluetoothRadio Radio;
	}

	/// <summary>
	/// Conectivity to devices state variable.
	/// </summary>
	public enum BTState
	{
		/// <summary>
		/// No selection.
		/// </summary>
		None,

		/// <summary>
		/// Devices found.
		/// </summary>
		Devices,

		/// <summary>
		/// Connecting.
		/// </summary>
		Connection,

		/// <summary>
		/// Device is connected.
		/// </summary>
		Connected
	}

	/// <summary>
	/// Bluetooth devices.
	/// </summary>
	[Flags]
	public enum BluetoothInstrument : uint
	{
		/// <summary>
		/// obbera 330.
		/// </summary>
		obbera330 = 1 << 0,
		/// <summary>
		/// obbera 335.
		/// </summary>
		obbera335 = 1 << 1,
		/// <summary>
		/// obbera 340.
		/// </summary>
		obbera340 = 1 << 2,
		/// <summary>
		/// obbera 350 2010 CU.
		/// </summary>
		obbera350_2010_CU = 1 << 3,
		/// <summary>
		/// obbera 350 2010 MB.
		/// </summary>
		obbera350_2010_MB = 1 << 4,
		/// <summary>
		/// obbera 350.
		/// </summary>
		obbera350 = 1 << 5,
		/// <summary>
		/// obbera 308.
		/// </summary>
		obbera308 = 1 << 6,
		/// <summary>
		/// obbera 324.
		/// </summary>
		obbera324 = 1 << 7,
		/// <summary>
		/// obbera 320.
		/// </summary>
		obbera320 = 1 << 8,
		/// <summary>
		/// obbera 330i.
		/// </summary>
		obbera330i = 1 << 9,
		/// <summary>
		/// Any instrument of the 330 driver (330, 335, 340).
		/// </summary>
		obbera_330 = obbera330 | obbera335 | obbera340,
		/// <summary> obbera350 Cool (the 350's 310 variant). </summary>
		obbera310 = 1 << 10,

		/// <summary> The names BTManager uses. </summary>
		Obbera_330 = obbera330,
		Obbera_335 = obbera335,
		Obbera_340 = obbera340,
		Obbera_350_2010_CU = obbera350_2010_CU,
		Obbera_350_2010_MB = obbera350_2010_MB,
		Obbera_350_2001 = obbera350,
		Obbera_324 = obbera324,
		Obbera_320 = obbera320,

		/// <summary> The names the 2010 family's connection uses; obbera 310 (the 350 Cool's radio). </summary>
		Obbera330 = obbera330,
		Obbera320 = obbera320,
		Obbera350 = obbera350,
		Obbera310 = obbera310,
	}

	/// <summary>
	/// Result of BtConnection.Open.
	/// </summary>
	public enum BtConnectionResult : byte
	{
		/// <summary>
		/// Everything okay.
		/// </summary>
		OK,

		/// <summary>
		/// Unknown error.
		/// </summary>
		Error,

		/// <summary>
		/// Already open.
		/// </summary>
		AlreadyOpen,

		/// <summary> No instrument answered. </summary>
		DeviceNotFound,

		/// <summary> The names the 330 driver (014) and the 2010-family drivers (012) use. </summary>
		Success = OK,
		Failed = Error,
		ConnectedButNotPaired = AlreadyOpen,
		Already = AlreadyOpen
	}
}

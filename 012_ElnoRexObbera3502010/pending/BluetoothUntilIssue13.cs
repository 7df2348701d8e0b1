// Placeholder, until the Bluetooth issue (13) brings 004's Bluetooth.cs and BluetoothDevices.cs
// into the build: the members of ElnoRex.Bluetooth and its two enums that the 2010-family
// drivers (012 Connection.cs) name. Without the relay program there is no Bluetooth link, so
// Instance throws and the drivers end in DeviceError.NoDeviceFound. Delete this file (and its
// Compile line in Obbera.csproj) when 004's files join; their enums already hold these names.
using System;

namespace ElnoRex
{
	public class Bluetooth
	{
		private Bluetooth()
		{
		}

		public static Bluetooth Instance
		{
			get { throw new InvalidOperationException("no Bluetooth link in this build"); }
		}

		public static bool LoggingEnabled { get; set; }
		public static int ProcessId { get { return 0; } }
		public uint DeviceID { get; set; }
		public string SerialNumber { get; set; }
		public ProductID ProductID { get; set; }
		public int InitialTimeout { get; set; }
		public int ReceiveTimeout { get; set; }
		public BtConnectionResult Open(BluetoothInstrument bluetoothInstrument) { return BtConnectionResult.DeviceNotFound; }
		public bool IsOpen(BluetoothInstrument bluetoothInstrument) { return false; }
		public bool IsConnected() { return false; }
		public void Close() { }
		public void ClearConnectionCache() { }
	}

	public enum BluetoothInstrument : uint
	{
		obbera330 = 1 << 0,
		obbera335 = 1 << 1,
		obbera340 = 1 << 2,
		obbera350_2010_CU = 1 << 3,
		obbera350_2010_MB = 1 << 4,
		obbera350 = 1 << 5,
		obbera308 = 1 << 6,
		obbera324 = 1 << 7,
		obbera320 = 1 << 8,
		obbera330i = 1 << 9,
		obbera310 = 1 << 10,
	}

	public enum BtConnectionResult : byte
	{
		OK,
		Error,
		AlreadyOpen,
		DeviceNotFound,
		Success = OK,
		Already = AlreadyOpen
	}
}

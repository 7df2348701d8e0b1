// Stand-in for the wcl Bluetooth library (not served): the devices one discovery found.
using System;

namespace wcl
{
	public class wclBluetoothDiscoveryCompleteEventArgs : EventArgs
	{
		public wclBluetoothDiscoveryCompleteEventArgs(wclBluetoothRadio radio, wclBluetoothDevices devices)
		{
			Radio = radio;
			Devices = devices;
		}

		public wclBluetoothRadio Radio { get; private set; }

		public wclBluetoothDevices Devices { get; private set; }
	}
}

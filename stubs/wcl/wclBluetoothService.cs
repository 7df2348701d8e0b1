// Stand-in for the wcl Bluetooth library (not served): one service a remote device offers.
using System;

namespace wcl
{
	public class wclBluetoothService
	{
		public wclBluetoothService(Guid uuid)
		{
			UUID = uuid;
		}

		public Guid UUID { get; private set; }
	}
}

// Stand-in for the wcl Bluetooth library (not served): where a client connects to.
using System;

namespace wcl
{
	public class wclBluetoothParams
	{
		public wclBluetoothRadio Radio { get; set; }

		public string Address { get; set; }

		public Guid Service { get; set; }
	}
}

// Stand-in for the wcl Bluetooth library (not served): the services of a remote device.
using System;

namespace wcl
{
	public class wclBluetoothServices : SimulatedList<wclBluetoothService>, IDisposable
	{
		public void Dispose()
		{
			Clear();
		}
	}
}

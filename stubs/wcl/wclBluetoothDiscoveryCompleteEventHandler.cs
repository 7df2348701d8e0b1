// Stand-in for the wcl Bluetooth library (not served).
namespace wcl
{
	public delegate void wclBluetoothDiscoveryCompleteEventHandler(object sender, wclBluetoothDiscoveryCompleteEventArgs e);
}

// Stand-in for the wcl Bluetooth library (not served): a list of remote devices.
namespace wcl
{
	public class wclBluetoothDevices : SimulatedList<wclBluetoothDevice>
	{
	}
}

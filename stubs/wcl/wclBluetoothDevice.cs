// Stand-in for the wcl Bluetooth library (not served): a remote Bluetooth device. Only what
// the program's files name so far; the simulated radio comes with the Bluetooth issue.
namespace wcl
{
	public class wclBluetoothDevice
	{
	}
}

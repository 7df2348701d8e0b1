// Stand-in for the wcl Bluetooth library (not served): the radios of the PC.
namespace wcl
{
	public class wclBluetoothRadios : SimulatedList<wclBluetoothRadio>
	{
	}
}

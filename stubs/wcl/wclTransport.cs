// Stand-in for the wcl Bluetooth library (not served): the transport of a client; the program's
// files name the Bluetooth (RFCOMM) transport by three names.
namespace wcl
{
	public enum wclTransport
	{
		wclBluetooth,
		toRFCOMM = wclBluetooth,
		ttWIDCOMM = wclBluetooth
	}
}

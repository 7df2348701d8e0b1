// Stand-in for the wcl Bluetooth library (not served): the Bluetooth stacks a radio belongs to,
// under the names the program's files use (the simulated radio is on the Microsoft stack).
namespace wcl
{
	public enum wclBluetoothAPI
	{
		apiMicrosoft,
		apiWidComm,
		apiBlueSoleil,
		apiToshiba,
		wclMsBluetooth = apiMicrosoft,
		APIWidcomm = apiWidComm,
		wclIVTBluetooth = apiBlueSoleil
	}
}

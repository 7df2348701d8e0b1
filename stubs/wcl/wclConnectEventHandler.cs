// Stand-in for the wcl Bluetooth library (not served).
namespace wcl
{
	public delegate void wclConnectEventHandler(object sender, wclConnectEventArgs e);
}

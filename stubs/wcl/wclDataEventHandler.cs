// Stand-in for the wcl Bluetooth library (not served).
namespace wcl
{
	public delegate void wclDataEventHandler(object sender, wclDataEventArgs e);
}

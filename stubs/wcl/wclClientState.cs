// Stand-in for the wcl Bluetooth library (not served): the state of a client's connection.
namespace wcl
{
	public enum wclClientState
	{
		csDisconnected,
		csConnecting,
		csConnected
	}
}

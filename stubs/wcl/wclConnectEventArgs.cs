// Stand-in for the wcl Bluetooth library (not served): the result of a client's connect.
using System;

namespace wcl
{
	public class wclConnectEventArgs : EventArgs
	{
		public wclConnectEventArgs(int iError)
		{
			Error = iError;
		}

		public int Error { get; private set; }
	}
}

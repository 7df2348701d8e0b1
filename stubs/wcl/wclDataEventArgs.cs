// Stand-in for the wcl Bluetooth library (not served): bytes a client received.
using System;

namespace wcl
{
	public class wclDataEventArgs : EventArgs
	{
		public wclDataEventArgs(byte[] data)
		{
			Data = data;
		}

		public byte[] Data { get; private set; }
	}
}

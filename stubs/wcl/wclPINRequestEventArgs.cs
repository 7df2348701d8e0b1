// Stand-in for the wcl Bluetooth library (not served): a PIN asked for while pairing.
using System;

namespace wcl
{
	public class wclPINRequestEventArgs : EventArgs
	{
		public string PIN { get; set; }
	}
}

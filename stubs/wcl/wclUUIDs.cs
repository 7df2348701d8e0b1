// Stand-in for the wcl Bluetooth library (not served): the service class ids the program uses.
using System;

namespace wcl
{
	public static class wclUUIDs
	{
		/// <summary> The serial port profile (RFCOMM), the service of the instruments. </summary>
		public static readonly Guid SerialPortServiceClass_UUID = new Guid("00001101-0000-1000-8000-00805F9B34FB");
	}
}

using System;

namespace Obbera.Modul.Instrument
{
	/// <summary>
	/// one saved measurement of a read, kept to combine the protocols of several locations that
	/// were measured at the same time
	/// </summary>
	public class ProtocolsCombine
	{
		public DateTime StartTime;
		public DateTime EndTime;
		public string CanID;
		public string ID;
		public string SystemID;
		public string NewID;
		public bool Connected;
		public int Type;
	}
}

using System;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// SystemMask has stored a system: its key.
	/// </summary>
	internal class SystemFinishedEventArgs : EventArgs
	{
		private readonly string m_strSystemID;

		public SystemFinishedEventArgs(string systemID)
		{
			m_strSystemID = systemID;
		}

		public string SystemID
		{
			get { return m_strSystemID; }
		}
	}
}

/*
 * Event data describing one protocol: location name, protocol text, time range, channel count and
 * type. It also carries a Cancel flag that a handler can set for the raiser to read back. Both
 * constructors start Cancel as false.
 */
namespace ElnoRex
{
	public class ProtocolEventArgs : System.EventArgs 
	{
		#region private fields

		private string m_strLocation;
		private string m_strProtocol;
		private System.DateTime m_StartTime;
		private System.DateTime m_EndTime;
		private int m_iChannels;
		private int m_iType;
		private bool m_bCancel;
		#endregion
		
		#region public ProtocolEventArgs()
		/// <summary>
		/// Strings start empty and both times start at DateTime.MinValue.
		/// </summary>
		public ProtocolEventArgs()
		{
			m_strLocation = string.Empty;
			m_strProtocol = string.Empty;
			m_StartTime = System.DateTime.MinValue;
			m_EndTime = System.DateTime.MinValue;
			m_iChannels = 0;
			m_iType = 0;
			m_bCancel = false;
		}
		/// <summary>
		/// The protocol text comes last in the parameter list although its field is declared
		/// second, so callers must pass it after the type.
		/// </summary>
		public ProtocolEventArgs(string strLocation, System.DateTime startTime, System.DateTime endTime, int iChannels, int iType, string strProtocol)
		{
			m_strLocation = strLocation;
			m_StartTime = startTime;
			m_EndTime = endTime;
			m_iChannels = iChannels;
			m_strProtocol = strProtocol;
			m_iType = iType;
			m_bCancel = false;
		}
		#endregion

		#region public string Location
		public string Location
		{
			get
			{
				return m_strLocation;
			}
			set
			{
				m_strLocation = value;
			}
		}
		#endregion

		#region public string Protocol
		public string Protocol
		{
			get
			{
				return m_strProtocol;
			}
			set
			{
				m_strProtocol = value;
			}
		}
		#endregion

		#region public DateTime StartTime
		public System.DateTime StartTime
		{
			get
			{
				return m_StartTime;
			}
			set
			{
				m_StartTime = value;
			}
		}
		#endregion

		#region public DateTime EndTime
		public System.DateTime EndTime
		{
			get
			{
				return m_EndTime;
			}
			set
			{
				m_EndTime = value;
			}
		}
		#endregion

		#region public int Channels
		public int Channels
		{
			get
			{
				return m_iChannels;
			}
			set
			{
				m_iChannels = value;
			}
		}
		#endregion

		#region public int Type
		public int Type
		{
			get
			{
				return m_iType;
			}
			set
			{
				m_iType = value;
			}
		}
		#endregion

		#region public bool Cancel
		/// <summary>
		/// Writable by handlers; nothing in this class acts on it.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return m_bCancel;
			}
			set
			{
				m_bCancel = value;
			}
		}
		#endregion
	}
}

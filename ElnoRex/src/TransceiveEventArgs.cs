namespace ElnoRex
{
	/// <summary>
	/// Carries the text of one exchange with an instrument (for the communication log).
	/// </summary>
	public class TransceiveEventArgs : System.EventArgs
	{
		private string m_strMessage;

		public TransceiveEventArgs(string strMessage)
		{
			m_strMessage = strMessage;
		}

		public string Message
		{
			get
			{
				return m_strMessage;
			}
		}
	}
}

/*
 * Event data carrying progress as an int percentage; the default constructor sets it to 0, and no
 * range is enforced on the value.
 */
namespace ElnoRex
{
	public class ProgressEventArgs : System.EventArgs 
	{
		#region private fields

		private int m_iPercent;
		#endregion

		#region public ProgressEventArgs()
		public ProgressEventArgs()
		{
			m_iPercent = 0;
		}

		public ProgressEventArgs(int iPercent)
		{
			m_iPercent = iPercent;
		}
		#endregion

		#region public int Percent
		public int Percent
		{
			get
			{
				return m_iPercent;
			}
			set
			{
				m_iPercent = value;
			}
		}
		#endregion
	}
}

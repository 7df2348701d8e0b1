using DalmeRex;

namespace ElnoRex.Obbera350
{
	/// <summary>
	/// The first-generation 350 (and 314): only the form that the read and load modules' 314/350
	/// branches name. Its driver is not part of this build and no module reaches these branches,
	/// so it answers as the plain Device does.
	/// </summary>
	public class Obbera350 : Device
	{
		private int m_iCanID = 1;

		public Obbera350(Obbera350Connection connection, bool bIs314, Country350 country, bool bLog)
		{
		}

		public int CanID
		{
			get { return m_iCanID; }
			set { m_iCanID = value; }
		}
	}
}

namespace ElnoRex
{
	/// <summary>
	/// One logger programme of an instrument: its name, the number of values, the cycle and the
	/// gas time.
	/// </summary>
	public class LoggerProgramme
	{
		public string strName = string.Empty;
		public int iCounts;
		public int iCycle;
		public int iGastime;
		public System.DateTime startTime;
	}
}

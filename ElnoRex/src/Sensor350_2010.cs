using System.Collections.Generic;

namespace ElnoRex
{
	/// <summary>
	/// One sensor of an obbera350_2010 family instrument: its cell, gas, slot number and the gases
	/// it can be cross-adjusted against.
	/// </summary>
	public class Sensor350_2010
	{
		private CellTypes m_cellType = CellTypes.NIL;
		private SensorType2010 m_sensorType;
		private int m_iNumber;
		private IList<SensorType2010> m_crossGasses = new List<SensorType2010>();

		// what the 2010-family drivers (012) read of a sensor
		public string Name;
		public int SerialNumber;
		public Einheit Unit;
		public int Precision;
		public float ActualValue;
		public float MinValue;
		public float MaxValue;
		public bool HasCutOffLevel;
		/// <summary> Filter life time and time remaining (hours); fields, as the driver reads them by ref. </summary>
		public float FilterLifeTime;
		public float FilterRemaining;
		public bool HasFilterTimeToBeReset;
		public System.DateTime CheckDate;
		public System.DateTime DateLastNachKal;
		public float Ist;
		public float VerdFaktor;
		public List<ErrorState> Errors = new List<ErrorState>();

		public CellTypes CellType
		{
			get { return m_cellType; }
			set { m_cellType = value; }
		}

		public SensorType2010 SensorType
		{
			get { return m_sensorType; }
			set { m_sensorType = value; }
		}

		/// <summary> Slot of the sensor in the instrument. </summary>
		public int Number
		{
			get { return m_iNumber; }
			set { m_iNumber = value; }
		}

		/// <summary> An O2 cell of the instrument's own make (O2, O2_0393_…): no recalibration by the user. </summary>
		public bool IsOwnObberaO2Sensor
		{
			get { return m_cellType.ToString().StartsWith("O2"); }
		}

		public IList<SensorType2010> CrossGasses
		{
			get { return m_crossGasses; }
			set { m_crossGasses = value; }
		}
	}
}

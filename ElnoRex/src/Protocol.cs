/*
 * Holds the descriptive data of one recorded protocol: where and when it was taken, which device
 * and ids it came from, and its type and pressure values. The constructor fixes location and times
 * and sets the other fields to neutral defaults. Protocols.Add fills in device type, CAN id, id,
 * type and logger program afterwards.
 */
using ElnoRex;

namespace ElnoRex
{
	public class Protocol
	{
		private ElnoRex.LocationDescr m_locationDescr;
		private System.DateTime m_timeStart;
		private System.DateTime m_timeEnd;
		private ElnoRex.DeviceType m_deviceType;
		private object m_id;
		private int m_iCanID;
		private int m_iType;
		private string m_strMeasurementTypeId;
		private int m_iSystemType;
		private ElnoRex.ZivMeasValue m_fPressureBarometric;
		private ElnoRex.ZivMeasValue m_fAltitude;
		private ElnoRex.ZivMeasValue m_fPressureAbsolute;
		private string m_strLoggerPgm;

		/// <summary>
		/// DeviceType starts as UNKNOWN, the numeric ids and types as 0, the strings as empty and
		/// ID as null. The three ZivMeasValue fields are not assigned here and keep their type's
		/// default.
		/// </summary>
		public Protocol(ElnoRex.LocationDescr locationDescr, System.DateTime timeStart, System.DateTime timeEnd)
		{
			m_locationDescr = locationDescr;
			m_timeStart = timeStart;
			m_timeEnd = timeEnd;
			m_deviceType = DeviceType.UNKNOWN;
			m_id = null;
			m_iCanID = 0;
			m_iType = 0;
			m_strMeasurementTypeId = string.Empty;
			m_iSystemType = 0;
			m_strLoggerPgm = string.Empty;
		}

		public ElnoRex.LocationDescr Location
		{
			get
			{
				return m_locationDescr;
			}
			set
			{
				m_locationDescr = value;
			}
		}

		public System.DateTime StartTime
		{
			get
			{
				return m_timeStart;
			}
			set
			{
				m_timeStart = value;
			}
		}

		public System.DateTime EndTime
		{
			get
			{
				return m_timeEnd;
			}
			set
			{
				m_timeEnd = value;
			}
		}

		public ElnoRex.DeviceType DeviceType
		{
			get
			{
				return m_deviceType;
			}
			set
			{
				m_deviceType = value;
			}
		}

		/// <summary>
		/// Typed as object, so any key form can be stored; it stays null unless set.
		/// </summary>
		public object ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		public int CanID
		{
			get
			{
				return m_iCanID;
			}
			set
			{
				m_iCanID = value;
			}
		}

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

		/// <summary>
		/// Kept as text, the form that MeasureTypes.IsHeatingCheckType and IsParticleType take, and
		/// separate from the int Type.
		/// </summary>
		public string MeasurementTypeId
		{
			get
			{
				return m_strMeasurementTypeId;
			}
			set
			{
				m_strMeasurementTypeId = value;
			}
		}

		public int SystemType
		{
			get
			{
				return m_iSystemType;
			}
			set
			{
				m_iSystemType = value;
			}
		}

		public ElnoRex.ZivMeasValue PressureBarometric
		{
			get
			{
				return m_fPressureBarometric;
			}
			set
			{
				m_fPressureBarometric = value;
			}
		}

		public ElnoRex.ZivMeasValue Altitude
		{
			get
			{
				return m_fAltitude;
			}
			set
			{
				m_fAltitude = value;
			}
		}

		public ElnoRex.ZivMeasValue PressureAbsolute
		{
			get
			{
				return m_fPressureAbsolute;
			}
			set
			{
				m_fPressureAbsolute = value;
			}
		}

		public string LoggerPgm
		{
			get
			{
				return m_strLoggerPgm;
			}
			set
			{
				m_strLoggerPgm = value;
			}
		}
	}
}

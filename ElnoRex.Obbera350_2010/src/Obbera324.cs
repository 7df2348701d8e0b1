/*
 * Adapts one instrument, reached over bluetooth or USB, to the Device base class by passing each
 * operation to helper objects that all share one Settings instance. The constructor builds
 * Settings first with this device, then hands it to the connection, configuration, sensor,
 * printer, online, storage, fuel and error-log helpers; online and storage also receive the
 * configuration. Connect opens the link with the stored serial number. Disconnect and ThrowError
 * both clear the cached configuration, storage, fuel and settings data first, so nothing read from
 * one session is reused afterwards.
 */
using System;
using System.Diagnostics;
using Obbera.Base.Log;
using DalmeRex;
using System.Reflection;

namespace ElnoRex.Obbera350_2010
{
	/// <summary>The obbera 324 instrument.</summary>
	public class Obbera324 : Device
	{
		private Obbera350Connection m_connection324;
		private Configuration m_configuration;
		private Connection m_connection;
		private Storage m_storage;
		private Sensor m_sensor;
		private IPrinter m_printer;
		private Online m_online;
		private bool m_bLogCommunication;
		private Settings m_settings;
		private Fuel m_fuel;
		private ErrorLogEntry m_error;
		private bool disposed;
		/// <summary>
		/// Serial number requested at Connect; the reported SerialNumber comes from the connection
		/// instead.
		/// </summary>
		private int m_iSerialNumber;

		public Obbera324(Obbera350Connection connection324, bool bLogCommunication, int iSerialNumber)
		{
			m_iSerialNumber = iSerialNumber;
			m_settings = new Settings(this);
			m_connection = new Connection(m_settings);
			m_configuration = new Configuration(m_settings);
			m_sensor = new Sensor(m_settings);
			Printer = new Printer(m_settings);
			m_online = new Online(m_settings, m_configuration);
			m_storage = new Storage(m_settings, m_configuration);
			m_fuel = new Fuel(m_settings);
			m_error = new ErrorLogEntry(m_settings);
			// Settings gets its fuel helper only after Fuel has been built with that same
			// Settings, so the two refer to each other.
			m_settings.Fuel = m_fuel;

			m_connection324 = connection324;
			m_bLogCommunication = bLogCommunication;
			// Any connection type other than bluetooth is recorded as usb.
			if (connection324.Type == Obbera350ConnectionType.bluetooth)
			{
				m_settings.Connection.Type = Obbera350ConnectionType.bluetooth;
			}
			else
			{
				m_settings.Connection.Type = Obbera350ConnectionType.usb;
			}

			// The console log handler is attached only when communication logging was requested.
			if (bLogCommunication)
			{
				m_settings.LogCommunication = bLogCommunication;
				LogMessage += new LogEvent(OnLogLocal);
			}
		}

		public override void Connect()
		{
			// Passes the serial number given to the constructor, with 0 as the last argument.
			m_connection.Connect(DeviceFamily.obbera350_2010, m_iSerialNumber, 0);
		}

		public override void IsAlive()
		{
			// updates also the connection timestamp
			int iSubDeviceType = m_configuration.SubDeviceType;
			// Every liveness check also puts the device into SLAVE mode.
			m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
		}

		public override void Disconnect()
		{
			// Caches are cleared before the link closes; Settings is reset last, after the helpers
			// that were built on it.
			ResetCaches();
			m_connection.Disconnect();
		}

		private void ResetCaches()
		{
			OnLogMessage(LogType.Info, 0, "Resetting all caches");
			m_configuration.Reset();
			m_storage.Reset();
			m_fuel.Reset();
			m_settings.Reset();
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// The finally block makes base disposal run even when Disconnect throws.
				try
				{
					if (disposing)
					{
						Disconnect();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}

		#region Common

		public override string Name
		{
			get { return "obbera 324"; }
		}

		public override string SerialNumber
		{
			get { return m_connection.ActualSerialNumber; }
		}

		public override int BatteryCapacity
		{
			get { return m_configuration.BatteryPercentFull; }
		}

		public override string DeviceName
		{
			get { return m_connection.DeviceName; }
			set { m_connection.DeviceName = value; }
		}

		public override DeviceType DeviceType
		{
			get { return DeviceType.obbera324; }
		}

		public override DateTime DateTime
		{
			get { return m_configuration.DateTime; }
			set { m_configuration.DateTime = value; }
		}

		public override void SynchronizeTime()
		{
			// Writes the PC's local time through the DateTime setter into the configuration.
			DateTime = DateTime.Now;
		}

		public override string FirmwareVersion
		{
			get { return m_settings.FirmwareVersion; }
		}

		public DateTime FirmwareDate
		{
			get { return m_settings.FirmwareDate; }
		}

		public virtual Country350_2010 Country
		{
			get { return m_configuration.Country; }
			set { m_configuration.Country = value; }
		}

		public override DateTime LastServiceDate
		{
			get { return m_configuration.LastServiceDate; }
		}

		public float OperatingHours
		{
			get { return m_configuration.OperatingHours; }
		}

		public override string[] ReadOnlineConfiguration()
		{
			return m_online.ReadOnlineConfiguration();
		}

		public override int[] ReadOnlineNormIDs()
		{
			return m_online.ReadOnlineNormIDs();
		}

		public override string[] ReadOnlineValues()
		{
			// The fresh-air flag is set again before every read.
			m_online.OnlineValuesFreshAir = true;
			return m_online.ReadOnlineValues();
		}

		public override int GetMinOnlineCycle()
		{
			return 1;
		}

		public override void StartOnline()
		{
			m_online.Start();
		}

		public override void StopOnline()
		{
			m_online.Stop();
		}

		/// <summary>
		/// Phases are ignored; the call does nothing.
		/// </summary>
		public override void SetOnlinePhase(int iPhase)
		{
		}

		public override bool IsOnlineReady()
		{
			m_settings.Device.OnLogMessage(LogType.Info, 0, "entering IsOnlineReady");
			// Locks the shared device object, the same lock ParticleOnline.Start takes, so this
			// driver query and online start-up do not interleave.
			lock (m_settings.Device)
			{
				byte byActCtrlApp = 0;
				int iResult = DriverObbera350_2010.OBBERA350SPI_GetCtrlApp(m_settings.DeviceID, ref byActCtrlApp);
				// an error should not be thrown as all commands of online workflow are accepting all control app states
				Helper2010.HandleError(iResult, "GetCtrlApp", m_settings.Device);
				m_settings.Device.OnLogMessage(LogType.Info, 0, "other state is " + (E_CTRL_APPS)byActCtrlApp);
			}

			m_settings.Device.OnLogMessage(LogType.Info, 0, "leaving IsOnlineReady");
			// Returns true whatever control app state was read; the state is only logged.
			return true;
		}

		public virtual bool IsPerformingAnyMeasurements()
		{
			return m_settings.IsPerformingAnyMeasurements();
		}

		public override ErrorState[] GetErrorState()
		{
			return m_error.GetErrorState(15);
		}

		public override bool HasOnlineOptions()
		{
			return false;
		}

		public override int AdditionalOnlineDigits
		{
			get { return m_online.AdditionalOnlineDigits; }
			set { m_online.AdditionalOnlineDigits = value; }
		}

		#endregion Common

		#region Storage

		public override int MaxAllowedLocations
		{
			// Fixed upper limit of 400 locations.
			get { return 400; }
		}

		public override LocationDescr[] GetAllLocations()
		{
			return m_storage.GetAllLocations();
		}

		public override void LoadLocations(LocationDescr[] locations)
		{
			m_storage.LoadLocations(locations);
		}

		public override void RemoveLocations(string[] strLocations)
		{
			m_storage.RemoveLocations(strLocations);
		}

		public override void ChangeLocation(LocationDescr location)
		{
			m_storage.ChangeLocation(location);
		}

		public LocationDescr ActiveLocation
		{
			get { return m_storage.ActiveLocation; }
			set { m_storage.ActiveLocation = value; }
		}

		#endregion Storage

		#region Protocol

		public override Protocols Protocols
		{
			get { return m_storage.Protocols; }
		}

		public override string ReadProtocol(Protocol protocol)
		{
			return m_storage.ReadProtocol(protocol);
		}

		public override void DeleteProtocol(Protocol protocol)
		{
			// Deleting maps to the storage helper's RemoveProtocol.
			m_storage.RemoveProtocol(protocol);
		}

		#endregion Protocol

		#region log

		/// <summary>
		/// Writes log events to the console, prefixed with their time and the name of the method
		/// that logged them; null events are ignored.
		/// </summary>
		private void OnLogLocal(object sender, LogEventArgs logEvent)
		{
			if (logEvent != null)
			{
				StackTrace st = new StackTrace();
				// Frame 0 is this handler and frame 1 the method that raised the event, so frame 2
				// is taken to name the original caller.
				StackFrame sf = st.GetFrame(2);
				MethodBase currentMethodName = sf.GetMethod();

				Console.WriteLine(logEvent.DateTime + currentMethodName.Name + "(): " + logEvent.Text);
			}
		}

		#endregion log

		public override void ThrowError(DeviceError deviceError, string strDescription)
		{
			// Order matters: the caller is logged, caches are reset and the device log is copied
			// to the system log before base.ThrowError is called last.
			OnLogMessage(LogType.Error, 0, "throwing error as called by " + Helper2010.GetCallingMethodName());
			ResetCaches();
			m_settings.CopyObbera350LogToSystemLog();
			base.ThrowError(deviceError, strDescription);
		}

		public IPrinter Printer
		{
			get { return m_printer; }
			// Set only in the constructor.
			private set { m_printer = value; }
		}

		public void DeleteMemory()
		{
			m_storage.Wipe();
		}

		public override void EnableMSD()
		{
			m_storage.EnableMSD();
		}

		public override int RemoveEmptyFolders()
		{
			return m_storage.RemoveEmptyFolders();
		}
	}
}

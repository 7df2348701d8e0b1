/*
 * Represents one instrument to the rest of the program by handing almost every member to a helper
 * object. All helpers share one Settings created in the constructor, which also holds the box
 * selected by CanID, so commands and cached data follow whichever box is currently selected.
 * Native calls made directly here run under a lock on this object and pass their result to
 * Helper2010.HandleError. Caches for configuration, storage, fuels and settings are cleared
 * together when the device disconnects or throws an error, so the next access reads from the
 * instrument again. The explicit ICalibratable members forward to the public ones.
 */
using System;
using System.Collections.Generic;
using DalmeRex;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The obbera 350 (2010): a control unit with measuring boxes on a CAN bus, or a single box.
    /// Commands go to the box selected by CanID. Wired like Obbera324 and Obbera330_2010: one
    /// Settings shared by the helpers that talk to the native library.
    /// </summary>
    public class Obbera350_2010 : Device, ICalibratable
    {
        /// <summary>
        /// The state shared by every helper below; each helper receives it in its constructor.
        /// </summary>
        private Settings m_settings;
        private Connection m_connection;
        private Configuration m_configuration;
        private Sensor m_sensor;
        private Printer m_printer;
        private Online m_online;
        private Storage m_storage;
        private Fuel m_fuel;
        private ErrorLogEntry m_error;
        private Dilution350_2010 m_dilution;
        private Pump m_pump;
        private MeasProg m_measProg;
        /// <summary>
        /// Set once by Dispose so that later calls do nothing.
        /// </summary>
        private bool disposed;

        public Obbera350_2010(Obbera350Connection connection350_2010, bool bLogCommunication)
        {
            // Settings is built first because every helper takes it. Configuration comes before
            // Online and Storage, and Dilution before Pump, because those constructors take them.
            m_settings = new Settings(this);
            m_connection = new Connection(m_settings);
            m_configuration = new Configuration(m_settings);
            m_sensor = new Sensor(m_settings);
            m_printer = new Printer(m_settings);
            m_online = new Online(m_settings, m_configuration);
            m_storage = new Storage(m_settings, m_configuration);
            m_fuel = new Fuel(m_settings);
            m_error = new ErrorLogEntry(m_settings);
            m_dilution = new Dilution350_2010(m_settings);
            m_pump = new Pump(m_settings, m_dilution);
            m_measProg = new MeasProg(m_settings);
            // The fuel helper is handed to Settings only after both exist.
            m_settings.Fuel = m_fuel;
            // Only the connection type is taken from the passed connection object.
            m_settings.Connection.Type = connection350_2010.Type;
            m_settings.LogCommunication = bLogCommunication;
        }

        /// <summary> The online measuring types a 350 offers. </summary>
        public static IEnumerable<MeasType> GetAvailableOnlineMeasTypes()
        {
            // The list is produced lazily with new instances on each enumeration: flue gas,
            // differential pressure and draught.
            yield return new MeasType(E_MEAS_TYPE.MEAS_FLUEGAS);
            yield return new MeasType(E_MEAS_TYPE.MEAS_DELTAP);
            yield return new MeasType(E_MEAS_TYPE.MEAS_DRAUGHT);
        }

        #region connection and bus

        public override void Connect()
        {
            // The country version check runs only if Connect returned without throwing.
            m_connection.Connect(DeviceFamily.obbera350_2010, 0, 0);
            m_connection.CheckCountryVersions(DeviceFamily.obbera350_2010);
        }

        public override void Disconnect()
        {
            // Caches are cleared before disconnecting, so a later connection, possibly to another
            // instrument, reads everything again.
            ResetCaches();
            m_connection.Disconnect();
        }

        public override void IsAlive()
        {
            int iSubDeviceType = m_configuration.SubDeviceType;
            // Every call puts the device into slave mode.
            m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
        }

        public virtual bool Connected
        {
            get { return m_connection.IsConnected(); }
        }

        public virtual SignalQuality ConnectionQuality
        {
            get { return m_settings.ConnectionQuality; }
        }

        public virtual Messboxes Messboxes
        {
            get { return m_settings.Messboxes; }
        }

        /// <summary> The box the commands go to. </summary>
        public virtual int CanID
        {
            get { return m_settings.CanID; }
            set { m_settings.CanID = value; }
        }

        public virtual int BusAddress
        {
            // Reading returns the selected box's CanID, while writing goes to the connection and
            // does not change CanID.
            get { return CanID; }
            set { m_connection.BusAddress = value; }
        }

        private void ResetCaches()
        {
            // Logs, then clears configuration, storage, fuel and settings caches in that order.
            // Connection data such as the serial number is not cleared here.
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
                try
                {
                    // The device is disconnected only on an explicit dispose, not from a
                    // finalizer.
                    if (disposing)
                        Disconnect();
                }
                finally
                {
                    // The finally block marks the object disposed and lets the base class clean up
                    // even if Disconnect throws.
                    disposed = true;
                    base.Dispose(disposing);
                }
            }
        }

        public override void ThrowError(DeviceError deviceError, string strDescription)
        {
            // Logs which method called, clears the caches and copies the device log to the system
            // log before the base class handles the error.
            OnLogMessage(LogType.Error, 0, "throwing error as called by " + Helper2010.GetCallingMethodName());
            ResetCaches();
            m_settings.CopyObbera350LogToSystemLog();
            base.ThrowError(deviceError, strDescription);
        }

        #endregion

        #region identity

        public override string Name
        {
            // This is a fixed model name, unlike DeviceName, which the connection holds and which
            // can be set.
            get { return "obbera 350"; }
        }

        public override string DeviceName
        {
            get { return m_connection.DeviceName; }
            set { m_connection.DeviceName = value; }
        }

        /// <summary> The type of the selected box. </summary>
        public override DeviceType DeviceType
        {
            get { return m_settings.DeviceType; }
        }

        public override string SerialNumber
        {
            get { return m_connection.ActualSerialNumber; }
        }

        public virtual string ActualSerialNumber
        {
            get { return m_connection.ActualSerialNumber; }
        }

        public override string FirmwareVersion
        {
            get { return m_settings.FirmwareVersion; }
        }

        public virtual DateTime FirmwareDate
        {
            get { return m_settings.FirmwareDate; }
        }

        public virtual string Password
        {
            get { return m_configuration.Password; }
            set { m_configuration.Password = value; }
        }

        public override DateTime DateTime
        {
            get { return m_configuration.DateTime; }
            set { m_configuration.DateTime = value; }
        }

        public override void SynchronizeTime()
        {
            // The device clock is set through the DateTime property to the PC's local time.
            DateTime = DateTime.Now;
        }

        public virtual Country350_2010 Country
        {
            get { return m_configuration.Country; }
            set { m_configuration.Country = value; }
        }

        public virtual Language350_2010 Language
        {
            get { return m_configuration.Language; }
            set { m_configuration.Language = value; }
        }

        public virtual Country350_2010[] GetPossibleCountries()
        {
            return m_configuration.GetPossibleCountries();
        }

        public virtual bool IsMaritime
        {
            get { return m_configuration.IsMaritime; }
        }

        public override DateTime LastServiceDate
        {
            get { return m_configuration.LastServiceDate; }
        }

        public override int BatteryCapacity
        {
            get { return m_configuration.BatteryPercentFull; }
        }

        #endregion

        #region measuring state

        public virtual StatusBox StatusBox
        {
            // Reads the status of the box currently selected by CanID.
            get { return m_settings.GetStatusBox(CanID); }
            set
            {
                // Measuring starts the measurement, Zeroing zeroes, FreshAir rinses, and any other
                // status stops the measurement.
                switch (value)
                {
                    case StatusBox.Measuring:
                        m_settings.Action = E_MEAS_ACTION.MEAS_START;
                        break;
                    case StatusBox.Zeroing:
                        m_settings.Action = E_MEAS_ACTION.MEAS_ZERO;
                        break;
                    case StatusBox.FreshAir:
                        m_settings.Action = E_MEAS_ACTION.MEAS_RINSE;
                        break;
                    default:
                        m_settings.Action = E_MEAS_ACTION.MEAS_STOP;
                        break;
                }
            }
        }

        public virtual ProgramState ProgramState
        {
            get { return m_settings.GetMeasProgState(); }
        }

        public virtual ProgAction350 ProgAction
        {
            set
            {
                int hr;
                // The command is sent under the lock, but its result is checked after the lock is
                // released. Any value not listed resets the programme state. This property can
                // only be written.
                lock (this)
                {
                    switch (value)
                    {
                        case ProgAction350.Start:
                            hr = DriverObbera350_2010.OBBERA350SPI_SetStartMeasProg(m_settings.DeviceID);
                            break;
                        case ProgAction350.Stop:
                            hr = DriverObbera350_2010.OBBERA350SPI_SetStopMeasProg(m_settings.DeviceID);
                            break;
                        case ProgAction350.GoOn:
                            hr = DriverObbera350_2010.OBBERA350SPI_SetMeasProgUserGoOn(m_settings.DeviceID);
                            break;
                        case ProgAction350.Restart:
                            hr = DriverObbera350_2010.OBBERA350SPI_SetMeasProgRestart(m_settings.DeviceID);
                            break;
                        default:
                            hr = DriverObbera350_2010.OBBERA350SPI_SetMeasProgResetState(m_settings.DeviceID);
                            break;
                    }
                }
                Helper2010.HandleError(hr, "ProgAction " + value, this);
            }
        }

        /// <summary> The active measuring programme (Constants350.INACTIVE_MEASPROG_ID if none). </summary>
        public virtual byte ActivePrograme
        {
            get { return m_measProg.Active; }
            set { m_measProg.Active = value; }
        }

        public virtual MeasType CurrentMeasType
        {
            // The settings' measuring type is narrowed to sbyte to build the MeasType.
            get { return new MeasType((sbyte)m_settings.GetCurrentMeasType()); }
            set { m_settings.SetMeasType(value.eMeasType); }
        }

        public virtual MeasMode MeasMode
        {
            get { return m_settings.MeasMode; }
            set { m_settings.MeasMode = value; }
        }

        public virtual bool IsPerformingAnyMeasurements()
        {
            return m_settings.IsPerformingAnyMeasurements();
        }

        #endregion

        #region views, print texts, error log

        public virtual UserView350[] UserView
        {
            get { return m_configuration.UserView; }
            set { m_configuration.UserView = value; }
        }

        public virtual IdentInfo350_2010[] GetIdentInfo()
        {
            return m_configuration.GetIdentInfo();
        }

        public virtual uint[] GetRelatedIdents(uint dwIdent)
        {
            return m_configuration.GetRelatedIdents(dwIdent);
        }

        public virtual string GetUnitName350(int uUnit)
        {
            // The unit number is converted to uint, so a negative value wraps; for example, -1
            // becomes 4294967295. The name depends on the selected box's type.
            return IdToString.GetUnit(DeviceType, (uint)uUnit);
        }

        public override int GetPrintTextNumber()
        {
            return m_printer.GetPrintTextNumber();
        }

        public override string GetPrintText(int iLine)
        {
            return m_printer.GetPrintText(iLine);
        }

        public override void SetPrintText(int iLine, string strText)
        {
            m_printer.SetPrintText(iLine, strText);
        }

        public override ErrorState[] GetErrorState()
        {
            return m_error.GetErrorState(15);
        }

        public virtual void ConfirmLogMessages()
        {
            m_error.ConfirmLogMessages();
        }

        #endregion

        #region sensors

        public virtual Sensor350_2010[] GetSensorData()
        {
            return m_sensor.GetSensorData();
        }

        public virtual SensorCalData350 GetCalibrationData(CellTypes cellType)
        {
            return m_sensor.GetCalibrationData(cellType);
        }

        public virtual bool IsNO2AdditionUsefull()
        {
            return m_sensor.IsNO2AdditionUsefull();
        }

        public virtual float NO2Addition
        {
            get { return m_configuration.NO2Addition; }
            set { m_configuration.NO2Addition = value; }
        }

        public virtual void SetSensorCutOff(int iSensor, float fNewValue)
        {
            m_sensor.SetCutOff(iSensor, fNewValue);
        }

        public virtual void ResetSensorFilter(int iSensor)
        {
            m_sensor.ResetFilter(iSensor);
        }

        public SensorRecalValue GetSensorRecalValue(CellTypes cellType, bool dilutionFlag, Einheit unitSensor)
        {
            return m_sensor.GetSensorRecalValue(cellType, dilutionFlag, unitSensor);
        }

        public void SetSensorRecalData(CellTypes cellType, float fSoll, float fIst, byte byMode)
        {
            m_sensor.SetSensorRecalData(cellType, fSoll, fIst, byMode);
        }

        public void DoCrossAdjustement(int iPosition, int nCoeffIndex, float fValue)
        {
            m_sensor.DoCrossAdjustement(iPosition, nCoeffIndex, fValue);
        }

        public bool IsCO2IRDirty()
        {
            return m_sensor.IsCO2IRDirty();
        }

        public virtual IDilutive Dilution
        {
            get { return m_dilution; }
        }

        public virtual int DilutionFactor
        {
            get { return m_dilution.CurrentFactor; }
            set { m_dilution.CurrentFactor = value; }
        }

        /// <summary>
        /// Stores on the selected box its partner boxes: the boxes (CAN ids) measuring before and
        /// after the catalytic converter.
        /// </summary>
        public virtual void SetPartnerBoxes(int iCanIdBefore, int iCanIdAfter)
        {
            lock (this)
            {
                // The connection is checked before anything is sent, and both boxes are set under
                // one lock.
                m_settings.CheckConnection();
                // The CAN ids are truncated to a byte, so 300 would be sent as 44. Each result is
                // checked before the next call is made.
                int hr = DriverObbera350_2010.OBBERA350SPI_SetVorKatBox(m_settings.DeviceID, (byte)iCanIdBefore);
                Helper2010.HandleError(hr, "SetVorKatBox", this);
                hr = DriverObbera350_2010.OBBERA350SPI_SetNachKatBox(m_settings.DeviceID, (byte)iCanIdAfter);
                Helper2010.HandleError(hr, "SetNachKatBox", this);
            }
        }

        #endregion

        #region fuels, smoke numbers

        public virtual FuelData350_2010[] FuelList
        {
            get { return m_fuel.FuelList; }
        }

        public virtual string[] GetFuelTexts()
        {
            return m_fuel.GetFuelNames();
        }

        public virtual FuelData350_2010 GetCurrentFuelInfo()
        {
            // The same id is passed as the active fuel, so the returned data always has IsActive
            // set.
            ushort fuelId = m_fuel.GetCurrentFuelId();
            return m_fuel.GetFuelDetails(fuelId, fuelId);
        }

        public virtual bool IsFuelOil
        {
            get { return m_fuel.IsOil; }
        }

        public virtual RusszOelWTT350 RusszOelWTT
        {
            get { return m_configuration.SmokeNumberHTC; }
            set { m_configuration.SmokeNumberHTC = value; }
        }

        public virtual string SmokePumpNumber
        {
            get { return m_settings.SmokePumpNumber; }
            set { m_settings.SmokePumpNumber = value; }
        }

        #endregion

        #region analog box

        /// <summary> The input channels of the analog boxes on the bus. </summary>
        public virtual AnalogChannel[] AnalogChannels
        {
            get
            {
                List<AnalogChannel> channels = new List<AnalogChannel>();
                // The selected box is saved so it can be restored after each analog box has been
                // selected in turn to read its channels.
                int iCanID = CanID;
                foreach (Messbox messbox in Messboxes.Values)
                {
                    if (messbox.DeviceType != DeviceType.ANALOG)
                        continue;
                    CanID = messbox.CanID;
                    // Each analog box has four channels, numbered 1 to 4, so two analog boxes give
                    // eight entries.
                    for (byte byChannel = 1; byChannel <= 4; byChannel++)
                    {
                        ANALOGBOX_CHANNEL anaChan = new ANALOGBOX_CHANNEL();
                        lock (this)
                        {
                            int hr = DriverObbera350_2010.OBBERA350SPI_GetAnalogChannel(m_settings.DeviceID, byChannel, ref anaChan);
                            Helper2010.HandleError(hr, "GetAnalogChannel", this);
                        }
                        AnalogChannel channel = new AnalogChannel();
                        channel.CanID = messbox.CanID;
                        channel.ChannelIndex = byChannel;
                        channel.Ident = anaChan.dwIdent;
                        channel.InMin = anaChan.fInMin;
                        channel.InMax = anaChan.fInMax;
                        channels.Add(channel);
                    }
                }
                // The saved box is restored only if it was greater than 0; otherwise the last
                // analog box visited stays selected.
                if (iCanID > 0)
                    CanID = iCanID;
                return channels.ToArray();
            }
            set
            {
                // Each channel is written to the box named in its own CanID, so channels of
                // different boxes can be mixed in one array.
                int iCanID = CanID;
                foreach (AnalogChannel channel in value)
                {
                    CanID = channel.CanID;
                    ANALOGBOX_CHANNEL anaChan = new ANALOGBOX_CHANNEL();
                    // The channel index is truncated to a byte for the native structure.
                    anaChan.byChannelNr = (byte)channel.ChannelIndex;
                    anaChan.dwIdent = channel.Ident;
                    anaChan.fInMin = channel.InMin;
                    anaChan.fInMax = channel.InMax;
                    lock (this)
                    {
                        int hr = DriverObbera350_2010.OBBERA350SPI_SetAnalogChannel(m_settings.DeviceID, anaChan);
                        Helper2010.HandleError(hr, "SetAnalogChannel", this);
                    }
                }
                // As in the getter, a saved CanID of 0 leaves the box of the last written channel
                // selected.
                if (iCanID > 0)
                    CanID = iCanID;
            }
        }

        #endregion

        #region online

        public override int AdditionalOnlineDigits
        {
            get { return m_online.AdditionalOnlineDigits; }
            set { m_online.AdditionalOnlineDigits = value; }
        }

        public override void StartOnline()
        {
            m_online.Start();
        }

        public override void StopOnline()
        {
            m_online.Stop();
        }

        public override void SetOnlinePhase(int iPhase)
        {
            m_online.SetOnlinePhase(iPhase);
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
            return m_online.ReadOnlineValues();
        }

        public virtual bool IsOnlineRunning()
        {
            return m_online.IsActive;
        }

        public override bool IsOnlineReady()
        {
            return m_online.IsOnlineReady();
        }

        public override int GetMinOnlineCycle()
        {
            return m_online.GetMinOnlineCycle();
        }

        public override bool HasOnlineOptions()
        {
            return m_online.HasOnlineOptions();
        }

        /// <summary> How far the zeroing of the slowest box has got, in percent. </summary>
        public virtual int PassedPercentageOfZeroing()
        {
            return (int)m_online.PercentZeroingPassed;
        }

        public virtual bool OnlineValuesFreshAir
        {
            get { return m_online.OnlineValuesFreshAir; }
            set { m_online.OnlineValuesFreshAir = value; }
        }

        /// <summary> The 350's boxes switch between flue gas and fresh air with a valve. </summary>
        public virtual bool HasFreshAirValve
        {
            get { return true; }
        }

        /// <summary> True while the selected box measures gas rather than rinsing with fresh air. </summary>
        public virtual bool IsFreshAirValveSwitchedToGas
        {
            // Any status other than FreshAir counts as gas, including zeroing and stopped.
            get { return StatusBox != StatusBox.FreshAir; }
            // Writing true starts a measurement and writing false starts rinsing, through the
            // StatusBox setter.
            set { StatusBox = value ? StatusBox.Measuring : StatusBox.FreshAir; }
        }

        #endregion

        #region pump

        public virtual void StartPump()
        {
            m_pump.Start();
        }

        public virtual void StopPump()
        {
            m_pump.Stop();
        }

        public virtual float GetPumpFlow()
        {
            return m_pump.GetPumpFlow();
        }

        public virtual float GetLeakageTestThreshold()
        {
            return m_pump.GetLeakageTestThreshold();
        }

        public virtual bool IsPumpRunning
        {
            get { return m_pump.IsRunning; }
        }

        #endregion

        #region storage

        public override int MaxAllowedLocations
        {
            // The limit is a fixed number and is not read from the device.
            get { return 400; }
        }

        public override LocationDescr[] GetAllLocations()
        {
            return m_storage.GetAllLocations();
        }

        public override void LoadLocations(params LocationDescr[] locations)
        {
            m_storage.LoadLocations(locations);
        }

        public override void RemoveLocations(params string[] strLocations)
        {
            m_storage.RemoveLocations(strLocations);
        }

        public override void ChangeLocation(LocationDescr location)
        {
            m_storage.ChangeLocation(location);
        }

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
            m_storage.RemoveProtocol(protocol);
        }

        #endregion

        #region ICalibratable

        /// <summary>
        /// The explicit members below call the public virtual members, so a subclass override also
        /// applies when the device is used as an ICalibratable.
        /// </summary>
        int ICalibratable.CanID
        {
            get { return CanID; }
            set { CanID = value; }
        }

        void ICalibratable.StartOnline()
        {
            StartOnline();
        }

        void ICalibratable.StopOnline()
        {
            StopOnline();
        }

        bool ICalibratable.IsOnlineReady()
        {
            return IsOnlineReady();
        }

        Sensor350_2010[] ICalibratable.GetSensorData()
        {
            return GetSensorData();
        }

        string ICalibratable.Password
        {
            get { return Password; }
            set { Password = value; }
        }

        IDilutive ICalibratable.Dilution
        {
            get { return Dilution; }
        }

        #endregion
    }
}

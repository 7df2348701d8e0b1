/*
 * Holds the per-device state for one instrument reached through the native DriverObbera350_2010
 * API, and wraps the driver calls that read and change that instrument. The CanID setter chooses
 * the measurement box that later calls address. Several methods switch CanID to another box while
 * they work, and some of them switch it back afterwards. Most driver access runs inside
 * lock(Device), and C# monitors are re-entrant, so these methods can call each other while holding
 * the lock. The current application, the number of view values per CAN id and the firmware version
 * are cached until Reset or ResetMeasCaches clears them. Slow calls raise the driver timeout first
 * and usually set it back to 0 afterwards.
 */
using System;
using NValidate.Framework;
using DalmeRex;
using System.Collections.Generic;
using System.Text;
using Obbera.Base.Log;
using System.Threading;
using System.IO;
using System.Resources;
using Obbera.Base;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Shared state object for one Device; every driver call passes DeviceID, and the Device object
    /// serves as the lock for these calls.
    /// </summary>
    class Settings
    {
        /// <summary>
        /// Last CAN id selected; -1 means none. It can never equal a valid id (1..MAX_CAN_ID), so
        /// after the constructor or ResetCanId the next CanID assignment counts as a change.
        /// </summary>
        private int m_iCanID;
        /// <summary>
        /// Maps a CAN id to the view-value count read from the driver. An entry is added on the
        /// first read, removed by ResetMeasCaches and cleared by Reset.
        /// </summary>
        private Dictionary<int, ushort> m_usNumViewValuesCache;

        /// <summary>
        /// Time of the last successful SetDeviceModeOnOneBox. DateTime.MinValue makes the next
        /// SetDeviceMode call pass its interval check.
        /// </summary>
        private DateTime m_TimeSlaveModeSet;
        /// <summary>
        /// Written only by ComputeConnectionQuality and exposed through ConnectionQuality.
        /// </summary>
        private SignalQuality _signalQuality;

        // holds current application of CanID
        private E_APPLICATION m_App;

        /// <summary>
        /// Cached formatted firmware version; null or empty means it has not been read yet, and
        /// FirmwareVersion then queries the driver.
        /// </summary>
        private string m_strFirmwareVersion;

        /// <summary>
        /// Set by RestartDevice and Shutdown after their shutdown calls succeed, and cleared again
        /// by Reset.
        /// </summary>
        private bool m_IsCurrentlyRestarting;

        public Device Device;
        /// <summary>
        /// Starts as Invalid and is replaced by the type of the box that the CanID setter matches.
        /// Most capability checks below switch on this value.
        /// </summary>
        public DeviceType DeviceType;
        /// <summary>
        /// Handle passed to every driver call. Until it differs from INVALID_DEVICEID,
        /// CheckConnection raises NoConnection and SetDeviceMode does nothing.
        /// </summary>
        public UInt32 DeviceID;
        public Obbera350Connection Connection;
        /// <summary>
        /// When false, LogOnDeviceCommunicationLog and CopyObbera350LogToSystemLog do nothing.
        /// </summary>
        public bool LogCommunication;
        /// <summary>
        /// Boxes known for this device; the code reads their CanID, DeviceType and SerialNumber
        /// through Values.
        /// </summary>
        public Messboxes Messboxes;
        public Fuel Fuel;

        /// <summary>
        /// When true, the CanID setter never sends SetSelectedBox, and IsCuWithBoxes returns false.
        /// </summary>
        public bool IsOnlyAMessbox; 

        public bool IsCurrentlyRestarting
        {
            get
            {
                return m_IsCurrentlyRestarting;
            }
            set
            {
                m_IsCurrentlyRestarting = value;
            }
        }

        /// <summary>
        /// Starts disconnected: the device type and id are invalid, no box is selected, and
        /// APPLICATION_NUM_OF serves as the "application not read yet" marker that
        /// GetCurrentApplication checks.
        /// </summary>
        public Settings(Device device)
        {
            Device = device;
            Connection = new Obbera350Connection();
            Messboxes = new Messboxes(device);
            DeviceType = DeviceType.Invalid;
            DeviceID = Constants350.INVALID_DEVICEID;
            LogCommunication = false;
            IsOnlyAMessbox = false;
            IsCurrentlyRestarting = false;
            m_App = E_APPLICATION.APPLICATION_NUM_OF;
            m_iCanID = -1;
            m_TimeSlaveModeSet = DateTime.MinValue;
            // The capacity is only a sizing hint; the dictionary still grows if there are more CAN
            // ids than that.
            m_usNumViewValuesCache = new Dictionary<int, ushort>((int)Constants350.MAX_NUM_BOXES);
            _signalQuality = SignalQuality.Unknown;
            IsWireLess = false;
        }

        private ResourceManager _res;

        /// <summary>
        /// Created on first access and then reused. It loads resources named after the
        /// InstrumentObbera350_2010 base name from the assembly that holds the runtime type of this
        /// object.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get
            {
                if (this._res == null)
                {
                    this._res = new global::System.Resources.ResourceManager("ElnoRex.Obbera350_2010.InstrumentObbera350_2010", this.GetType().Assembly);
                }
                return this._res;
            }
        }

        /// <summary>
        /// Returns the result of the last ComputeConnectionQuality call, or Unknown if it has not
        /// run yet or its checks did not pass.
        /// </summary>
        public virtual SignalQuality ConnectionQuality
        {
            get
            {
                return _signalQuality;
            }
        }

        public bool IsWireLess { get; set; }

        /// <summary>
        /// Rates the spread of a list of timing samples. It gives a result only for wireless links
        /// with more than 5 samples whose smallest value is above 10; in every other case the
        /// rating stays Unknown. An empty list gives Unknown, while a null list fails at
        /// times.Count.
        /// </summary>
        public void ComputeConnectionQuality(List<double> times)
        {
            // The reset comes first, so each early exit below leaves the rating Unknown rather
            // than keeping an old value.
            _signalQuality = SignalQuality.Unknown;
            if (times.Count > 5 && IsWireLess)
            {
                // Despite the names, these two hold the smallest and the largest sample.
                double minimumOfMax = double.MaxValue;
                double maximumOfMax = double.MinValue;
                for (int i = 0; i < times.Count; i++)
                {
                    minimumOfMax = Math.Min(minimumOfMax, times[i]);
                    maximumOfMax = Math.Max(maximumOfMax, times[i]);
                }
                // This also keeps the divisor well above zero.
                if (minimumOfMax > 10)
                {
                    double difference = maximumOfMax - minimumOfMax;
                    // The relative spread. For example, samples 20..30 give (30-20)/20 = 0.5,
                    // which is VeryGood; samples 15..40 give 25/15 ≈ 1.67, which is Bad.
                    double quality = difference / minimumOfMax;
                    // Thresholds rise in steps of 0.3. A value exactly on a boundary, such as 0.6,
                    // falls into the worse band (Good).
                    if (quality < 0.3)
                    {
                        _signalQuality = SignalQuality.Excellent;
                    }
                    else if (quality < 0.6)
                    {
                        _signalQuality = SignalQuality.VeryGood;
                    }
                    else if (quality < 0.9)
                    {
                        _signalQuality = SignalQuality.Good;
                    }
                    else if (quality < 1.2)
                    {
                        _signalQuality = SignalQuality.Normal;
                    }
                    else
                        _signalQuality = SignalQuality.Bad;

                }
            }
        }


        /// <summary>
        /// Returns current application of CanID, keeps cache if necessary. 
        /// Works only for measurement boxes
        /// @throws DeviceException if device is no measurement box
        /// </summary>
        internal E_APPLICATION GetCurrentApplication()
        {
            // Locks before the check and the cache fill, so concurrent callers share one driver
            // read.
            lock (this.Device)
            {
                if (!IsBoxWithMeasurement(DeviceType))
                {
                    Device.ThrowError(DeviceError.NoMeasBox);
                }

                // APPLICATION_NUM_OF means no application is cached. Reset puts it back, so the
                // next call asks the device again.
                if (m_App == E_APPLICATION.APPLICATION_NUM_OF)
                {
                    // The timeout is raised only for this query and is set back to 0 before
                    // HandleError runs, so a failed read still restores it.
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);

                    // Only the starting value of the ref argument; the driver overwrites it.
                    E_APPLICATION application = E_APPLICATION.APPLICATION_BURNER;
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetApplication(DeviceID, ref application);

                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    Helper2010.HandleError(iErrCode, "GetApplication", Device);

                    Device.OnLogMessage(LogType.Debug, 0, "Current application is " + application);
                    // The cache is filled only after HandleError has accepted the error code.
                    m_App = application;
                }
                return m_App;
            }
        }

        /// <summary>
        /// Only checks that a device id has been assigned; nothing is sent to the device.
        /// </summary>
        public void CheckConnection()
        {
            if (!HasValidDeviceId())
            {
                Device.ThrowError(DeviceError.NoConnection);
            }
        }

        internal bool HasValidDeviceId()
        {
            return DeviceID != Constants350.INVALID_DEVICEID;
        }

        /// <summary>
        /// Selecting a box by id also decides DeviceType. For control units and Other boxes it may
        /// send SetSelectedBox and wait for it to take effect; for measurement box types only the
        /// cached id changes. An id that matches no box leaves DeviceType Invalid and raises
        /// InvalidParameterValue.
        /// </summary>
        public virtual int CanID
        {
            get { return m_iCanID; }
            set
            {
                lock (this.Device)
                {
                    Demand.That(value, "value for CanID").IsInRange(1, Constants350.MAX_CAN_ID);
                    CheckConnection();

                    //determine device type by CAN ID
                    DeviceType = DeviceType.Invalid;
                    // The loop does not stop at the first match. With duplicate ids, the last
                    // matching box decides DeviceType, and any later call to SetAndWaitForCanId is
                    // skipped because m_iCanID already equals the value.
                    bool bIsValidCanID = false;
                    foreach (Messbox box in this.Messboxes.Values)
                    {
                        if (box.CanID == value)
                        {
                            bIsValidCanID = true;
                            this.DeviceType = box.DeviceType;
                            switch (this.DeviceType)
                            {
                                case DeviceType.CuWithBox:
                                case DeviceType.CuWithBoxWithCo:
                                case DeviceType.Other:
                                    // if ID is different from last ID set CAN ID on CU to selected ID
                                    if (!IsOnlyAMessbox)
                                    {
                                        // Skips the slow driver round trip when the box is already
                                        // selected. After the constructor or ResetCanId, m_iCanID
                                        // is -1, so the first assignment always sends.
                                        if (value != m_iCanID)
                                        {
                                            SetAndWaitForCanId(value);
                                        }
                                    }

                                    break;
                            }
                            // Recorded for every matching type, including those for which no
                            // driver call was made.
                            m_iCanID = value;
                        }
                    }
                    if (!bIsValidCanID)
                    {
                        // Reached only after the whole collection has been scanned, so DeviceType
                        // is still Invalid at this point.
                        Device.ThrowError(DeviceError.InvalidParameterValue, "didn't find messbox with ID " + value);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the box selection to the device with a 10-second timeout. On CAN-case XL links it
        /// assumes success at once; on other links it polls GetSelectedBox until the device reports
        /// the new id. m_iCanID changes only on success.
        /// </summary>
        public void SetAndWaitForCanId(int value)
        {
            lock (Device)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 10000);

                // The id is narrowed to a byte for the driver.
                int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetSelectedBox(DeviceID, (byte)value);
                Helper2010.HandleError(iErrCode, "SetSelectedBox", Device);
                Device.OnLogMessage(LogType.Debug, 0, "setting CanID=" + value);

                switch (Connection.Type)
                {
                    case Obbera350ConnectionType.CanCaseXLSingle:
                    case Obbera350ConnectionType.CanCaseXLNet1Talk:
                    case Obbera350ConnectionType.CanCaseXLHSCan1:
                    case Obbera350ConnectionType.CanCaseXLHSCan2:
                    case Obbera350ConnectionType.CanCaseXLLSCan1:
                    case Obbera350ConnectionType.CanCaseXLLSCan2:
                        // these cannot poll, assume that setting CAN id was successful
                        m_iCanID = value;
                        break;
                    default:
                        // try to wait until new CAN ID was set
                        bool bSetCanIdSuccess = false;
                        // More than 5 boxes on a control unit with boxes raises the limit to 30
                        // polls, which is at least 9 seconds of sleeping at 300 ms per poll.
                        int iRetries = Constants350.MAX_CANID_POLLING_ATTEMPTS;

                        if (this.Messboxes.Count > 5 && IsCuWithBoxes())
                        {
                            iRetries = 30;
                        }

                        // A do-while loop, so at least one poll is made even if the retry count
                        // starts at 0 or below.
                        do
                        {
                            Thread.Sleep(300);
                            iRetries--;

                            byte byActiveCanID = 255;
                            iErrCode = DriverObbera350_2010.OBBERA350SPI_GetSelectedBox(DeviceID, ref byActiveCanID);
                            // A failing poll goes through HandleError, like every other driver
                            // error in this class.
                            Helper2010.HandleError(iErrCode, "GetSelectedBox", Device);

                            if (byActiveCanID == value)
                            {
                                bSetCanIdSuccess = true;
                                break;
                            }
                        } while (iRetries > 0);
                        if (bSetCanIdSuccess)
                        {
                            m_iCanID = value;
                            // Written to the device trace and, through
                            // LogOnDeviceCommunicationLog, appended to the log file when that
                            // logging applies.
                            string message = "\ndone setting CAN id to " + value;
                            Device.OnLogMessage(LogType.Trace, 0, message);

                            LogOnDeviceCommunicationLog(message);
                        }
                        else
                        {
                            // m_iCanID keeps its earlier value, so a later assignment of the same
                            // id will try again.
                            Device.OnLogMessage(LogType.Error, 0, "CAN id was not changed to" + value);
                            Device.ThrowError(DeviceError.Setting);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Appends one line to the log file at LOG_FILE_PATH, but only when LogCommunication is on
        /// and the link is a CAN-case XL type. The file is opened and closed on every call. Only
        /// IOException is swallowed; other exceptions, such as UnauthorizedAccessException, reach
        /// the caller.
        /// </summary>
        public void LogOnDeviceCommunicationLog(string strLogText)
        {
            if (LogCommunication && IsConnectedViaCanCaseXL)
            {
                try
                {
                    // append text in 350 log file
                    using (StreamWriter w = System.IO.File.AppendText(Constants350.LOG_FILE_PATH))
                    {
                        w.WriteLine(strLogText);
                    }
                }
                catch (IOException)
                {
                    // do not interrupt log trace process here
                }
            }
        }

        // gets current live values from device
        public TVIEWVALUE[] GetCurrentValues()
        {
            // Copies all current view values into a managed array. The count comes from the
            // per-CAN-id cache. The values are read into an unmanaged buffer sized count ×
            // SizeOf(TVIEWVALUE), then copied out struct by struct. If the count is still 0 after
            // one refresh, an empty array is returned without a driver read.
            lock (this.Device)
            {
                CheckConnection();
                ushort usNumViewValues = GetNumberOfCurrentViewChannels();
                // A cached 0 may be out of date, for example after a change of measurement, so the
                // cache entry is dropped and the count is read once more.
                if (usNumViewValues == 0)
                {
                    // invalidate cache and ask again
                    ResetMeasCaches(this.CanID);
                    usNumViewValues = GetNumberOfCurrentViewChannels();
                }
                TVIEWVALUE[] tViewValues = new TVIEWVALUE[usNumViewValues];
                if (usNumViewValues > 0)
                {
                    TVIEWVALUELIST tViewValueFilter = new TVIEWVALUELIST();
                    IntPtr ptrViewValueBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(((int)usNumViewValues) * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TVIEWVALUE)));
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetCurrentViewValues(DeviceID, E_FILTER.FILTER_ALL, ref tViewValueFilter, ptrViewValueBuffer, usNumViewValues);
                    // The buffer pointer is passed to HandleError along with the error code.
                    Helper2010.HandleError(iErrCode, "GetCurrentViewChannels", Device, ptrViewValueBuffer);

                    for (int i = 0; i < usNumViewValues; i++)
                    {
                        // Element i starts i × SizeOf(TVIEWVALUE) bytes after the start of the
                        // buffer. The address is built with 64-bit arithmetic so it is not
                        // truncated.
                        IntPtr ptrViewValue = new IntPtr(ptrViewValueBuffer.ToInt64() + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TVIEWVALUE)));
                        tViewValues[i] = (TVIEWVALUE)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrViewValue, typeof(TVIEWVALUE));
                    }
                    // Free the unmanaged memory.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrViewValueBuffer);
                }

                return tViewValues;
            }
        }

        /// <summary>
        /// Get the number of view value structures
        /// </summary>
        private ushort GetNumberOfCurrentViewChannels()
        {
            // The result is cached per CanID, including a result of 0, which is why
            // GetCurrentValues checks for 0 and refreshes.
            ushort usNumViewValues = 0;

            if (m_usNumViewValuesCache.ContainsKey(this.CanID))
            {
                usNumViewValues = m_usNumViewValuesCache[this.CanID];
            }
            else
            {
                int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetNumberOfCurrentViewValues(DeviceID, E_FILTER.FILTER_ALL, ref usNumViewValues);
                Helper2010.HandleError(iErrCode, "GetNumberOfCurrentViewChannels", Device);
                // Added only after HandleError accepts the code, and only when the key is absent,
                // so Add never sees a duplicate key here.
                m_usNumViewValuesCache.Add(this.CanID, usNumViewValues);
            }

            return usNumViewValues;
        }

        /// <summary>
        /// Returns " (id)" only when at least two CuWithBoxWithCo boxes exist, such as " (3)" for
        /// CanID 3, and an empty string otherwise.
        /// </summary>
        internal string GetCurrentCanSuffix()
        {
            string strCurrentCanSuffix = "";
            if (HasAtLeastTwoMessboxes)
            {
                strCurrentCanSuffix = " (" + this.CanID + ")";
            }
            return strCurrentCanSuffix;
        }

        /// <summary>
        /// set measurement of device 
        /// @throws DeviceException if measurement is not possible. Possible reasons: device unplugged, app can generate errors
        /// </summary>
        public E_MEAS_ACTION Action
        {
            // Write-only. The action is stored as a byte in byMeasState, and the connection check
            // runs before the lock is taken.
            set
            {
                MEAS_STATUS status = new MEAS_STATUS();
                status.byMeasState = (byte)value;

                Device.OnLogMessage(LogType.Debug, 0, "Status will be set to " + (E_MEAS_ACTION)status.byMeasState);
                CheckConnection();

                lock (this.Device)
                {
                    // The status struct is passed by value; nothing is read back from it.
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetMeasStatus(DeviceID, status);

                    Helper2010.HandleError(iErrCode, "SetMeasStatus=" + value, Device);
                    Device.OnLogMessage(LogType.Debug, 0, "Status was set to " + (E_MEAS_ACTION)status.byMeasState);
                }
            }
        }

        // gets status of device (if meas state or meas program state)
        // @throws DeviceException if communication to device fails
        public MEAS_STATUS Status
        {
            // Reads the measurement and program state, retrying once if the first call returns a
            // negative code. If both attempts fail, or a DeviceException is raised inside, the
            // caller still gets a struct. Its byMeasState starts as INIT_UNKNOWN unless the driver
            // wrote to it. Failures here are only logged, never raised.
            get
            {
                Device.OnLogMessage(LogType.Trace, 0, "entering GetStatus");

                CheckConnection();

                MEAS_STATUS measStatus = new MEAS_STATUS();
                // Default value, so a struct the driver never filled maps to UndefinedPhase in
                // GetStatusBoxFrom.
                measStatus.byMeasState = (byte)MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_INIT_UNKNOWN;

                int iErrCode;
                try
                {
                    lock (this.Device)
                    {
                        // bimis needs 3 seconds to read status from CAN unsync
                        DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);

                        iErrCode = DriverObbera350_2010.OBBERA350SPI_GetMeasStatus(DeviceID, ref measStatus);

                        // In this method a negative code means failure; HandleError is not used,
                        // so the failure does not raise an error.
                        if (iErrCode < 0)
                        {
                            Device.OnLogMessage(LogType.Trace, 0, "GetStatus failed in first attempt");
                            iErrCode = DriverObbera350_2010.OBBERA350SPI_GetMeasStatus(DeviceID, ref measStatus);
                            if (iErrCode < 0)
                            {
                                Device.OnLogMessage(LogType.Trace, 0, "GetStatus failed in second attempt");
                            }
                        }
                    }
                }
                catch (DeviceException)
                {
                    // swallow, not fatal enough for the end of the world
                }

                Device.OnLogMessage(LogType.Trace, 0,
                    "leaving GetStatus and returning " +
                    (MEAS_VIEW_STATES)measStatus.byMeasState + " / " +
                    (E_MEASPROG_STATE)measStatus.byMeasProgState);
                return measStatus;
            }
        }

        public MeasMode MeasMode
        {
            // Reads the device's measurement type under the lock and maps it with GetMeasMode;
            // anything unmapped becomes Other.
            get
            {
                CheckConnection();
                MeasMode measMode;
                lock (this.Device)
                {
                    measMode = GetMeasMode(GetCurrentMeasType());
                }
                return measMode;
            }
            set
            {
                // MeasMode.Other and any unmapped mode become MEAS_UNKNOWN before they are sent.
                E_MEAS_TYPE measType = GetMeasType(value);
                SetMeasType(measType);
                // Drops the view-count cache for the current box, since a new measurement type may
                // have a different channel list.
                ResetMeasCaches(this.CanID);
            }
        }

        /// <summary>
        /// Switches the measurement type and waits until the channel list changes. It does nothing
        /// if the type is already current. The box must be Idle. After sending the new type it
        /// polls up to 100 times at 100 ms, about 10 seconds, and raises Corrupt if the channel
        /// list never changes.
        /// </summary>
        internal void SetMeasType(E_MEAS_TYPE measType)
        {
            Device.OnLogMessage(LogType.Trace, 0, "Setting measurement to " + measType);
            CheckConnection();

            lock (this.Device)
            {
                if (measType != GetCurrentMeasType())
                {
                    // check if device is measuring
                    StatusBox actualStatus = GetStatusBox(CanID);
                    // GetStatusBox selects CanID again, which here is the same id, and returns
                    // UndefinedPhase if it fails, so a failed status read also stops the switch.
                    if (actualStatus != StatusBox.Idle)
                    {
                        Device.ThrowError(DeviceError.Measuring, actualStatus.ToString());
                    }

                    // Snapshot taken before the switch; changes are found by comparing against it.
                    TVIEWVALUE[] viewValuesBefore = GetCurrentValues();
                    // invalidate cache
                    ResetMeasCaches(this.CanID);
                    Device.OnLogMessage(LogType.Trace, 666, "num of values before: " + viewValuesBefore.Length);
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetCurrentMeasurement(DeviceID, (byte)measType);
                    Helper2010.HandleError(iErrCode, "SetCurrentMeasurement", Device);

                    bool blSuccess = false;
                    int iSwitchingRetries = 100;

                    for (; iSwitchingRetries > 0; iSwitchingRetries--)
                    {
                        TVIEWVALUE[] viewValuesAfter = GetCurrentValues();
                        Device.OnLogMessage(LogType.Trace, 666, "num of values after: " + viewValuesAfter.Length);
                        // A change in channel count counts as success at once; for example, 5
                        // channels before and 7 after succeed on the first poll.
                        if (viewValuesAfter.Length != viewValuesBefore.Length)
                        {
                            blSuccess = true;
                        }
                        else
                        {
                            // With equal counts, the first index whose channel ident differs
                            // proves that the switch happened.
                            for (int i = 0; i < Math.Min(viewValuesAfter.Length, viewValuesBefore.Length); i++)
                            {
                                if (viewValuesBefore[i].tChannelInfo.dwIdent != viewValuesAfter[i].tChannelInfo.dwIdent)
                                {
                                    blSuccess = true;
                                    break;
                                }
                            }
                        }
                        Device.OnLogMessage(LogType.Trace, 0, "Changes found: " + blSuccess + "; Remaining retries: " + iSwitchingRetries);
                        if (blSuccess)
                        {
                            break;
                        }
                        // The sleep runs only after a failed comparison, so a quick success
                        // returns without waiting.
                        Thread.Sleep(100);
                    }

                    if (!blSuccess)
                    {
                        Device.OnLogMessage(LogType.Error, 0, "measurement could not be set");
                        Device.ThrowError(DeviceError.Corrupt);
                    }
                }
            }
        }

        internal E_MEAS_TYPE GetCurrentMeasType()
        {
            // Boxes of type Other are not queried and report MEAS_UNKNOWN. Inside this class,
            // callers hold the device lock when they call this.
            E_MEAS_TYPE iCurrentMode = E_MEAS_TYPE.MEAS_UNKNOWN;

            if (this.DeviceType != DeviceType.Other)
            {
                byte byMeasureMode = 0;
                int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetCurrentMeasurement(DeviceID, ref byMeasureMode);
                Helper2010.HandleError(iErrCode, "GetCurrentMeasurment", Device);
                iCurrentMode = (E_MEAS_TYPE)byMeasureMode;
                Device.OnLogMessage(LogType.Debug, 0, "Getting MeasMode=" + iCurrentMode);
            }
            return iCurrentMode;
        }

        /// <summary>
        /// Translates a driver measurement type to MeasMode; any type not listed becomes Other.
        /// </summary>
        private static MeasMode GetMeasMode(E_MEAS_TYPE measType)
        {
            switch (measType)
            {
                case E_MEAS_TYPE.MEAS_FLUEGAS:
                    return MeasMode.Fluegas;
                case E_MEAS_TYPE.MEAS_DELTAP:
                    return MeasMode.PressureDiff;
                case E_MEAS_TYPE.MEAS_DRAUGHT:
                    return MeasMode.FineDraught;
                case E_MEAS_TYPE.MEAS_HCT:
                    return MeasMode.HCT;
                case E_MEAS_TYPE.MEAS_SMOKE_NR:
                    return MeasMode.SmokeNumber;
                default:
                    return MeasMode.Other;
            }
        }

        /// <summary>
        /// The reverse of GetMeasMode for the five listed modes; any other mode becomes
        /// MEAS_UNKNOWN.
        /// </summary>
        private static E_MEAS_TYPE GetMeasType(MeasMode measMode)
        {
            switch (measMode)
            {
                case MeasMode.Fluegas:
                    return E_MEAS_TYPE.MEAS_FLUEGAS;
                case MeasMode.PressureDiff:
                    return E_MEAS_TYPE.MEAS_DELTAP;
                case MeasMode.FineDraught:
                    return E_MEAS_TYPE.MEAS_DRAUGHT;
                case MeasMode.SmokeNumber:
                    return E_MEAS_TYPE.MEAS_SMOKE_NR;
                case MeasMode.HCT:
                    return E_MEAS_TYPE.MEAS_HCT;
                default:
                    return E_MEAS_TYPE.MEAS_UNKNOWN;
            }
        }

        // gets status of device on given CAN id, activates box by CanId
        public virtual StatusBox GetStatusBox(int iCanID)
        {
            // Selects the given box through the CanID setter, reads Status and maps it, and leaves
            // that box selected afterwards. The measurement-box check uses the DeviceType current
            // before the switch. Any exception raised inside the try, including an invalid id, is
            // swallowed and gives UndefinedPhase.
            StatusBox enumStatusBox = StatusBox.UndefinedPhase;

            if (!IsBoxWithMeasurement(DeviceType))
            {
                Device.ThrowError(DeviceError.NoMeasBox);
            }

            lock (this.Device)
            {
                CheckConnection();
                try
                {
                    this.CanID = iCanID;
                    MEAS_STATUS measStatus = Status;
                    enumStatusBox = GetStatusBoxFrom(measStatus);
                }
                catch
                {
                }
                return enumStatusBox;
            }
        }

        /// <summary>
        /// Pure mapping. Both ZERO and ZERO_WANTS_START count as Zeroing, and any unlisted state
        /// becomes UndefinedPhase.
        /// </summary>
        public static StatusBox GetStatusBoxFrom(MEAS_STATUS measStatus)
        {
            switch ((MEAS_VIEW_STATES)measStatus.byMeasState)
            {
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_IDLE:
                    return StatusBox.Idle;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_RINSE:
                    return StatusBox.FreshAir;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_RUNNING:
                    return StatusBox.Measuring;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_STARTUP:
                    return StatusBox.Initializing;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_ZERO:
                case MEAS_VIEW_STATES.E_APP_STATE_ZERO_WANTS_START:
                    return StatusBox.Zeroing;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_STABILZATION:
                    return StatusBox.Stabilization;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_DEADTIME:
                    return StatusBox.Deadtime;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_WAIT_EXIT:
                    return StatusBox.WaitExit;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_WAIT_RAMP:
                    return StatusBox.WaitRamp;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_WAIT_RINSE:
                    return StatusBox.WaitRinse;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_WAIT_TEST:
                    return StatusBox.WaitTest;
                case MEAS_VIEW_STATES.E_MEAS_VIEW_STATE_WAIT_ZERO:
                    return StatusBox.WaitZero;
                default:
                    return StatusBox.UndefinedPhase;
            }
        }

        // gets current measurement id (in case of multi-ID boxes)
        public ushort GetCurrentMeasurementId()
        {
            // Combines the current measurement byte with the current application into one word
            // through Helper2010.MakeWord. GetCurrentApplication may call the driver again under
            // the same re-entrant lock.
            if (!IsBoxWithMeasurement(DeviceType))
            {
                Device.ThrowError(DeviceError.NoMeasBox);
            }
            CheckConnection();

            lock (this.Device)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                byte measId = 0;
                int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetCurrentMeasurement(DeviceID, ref measId);
                Helper2010.HandleError(iErrCode, "GetCurrentMeasurement", Device);
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                // combine current measurement and current app and return
                ushort usMeasurementId = Helper2010.MakeWord(measId, (byte)GetCurrentApplication());
                return usMeasurementId;
            }
        }

        // test if device has measurement functionality
        public bool IsBoxWithMeasurement(DeviceType deviceType)
        {
            // Depends only on the argument, not on this object's state. CuWithBoxWithCo counts as
            // a measurement box; CuWithBox, Other and Invalid do not.
            switch (deviceType)
            {
                case DeviceType.SmallBox:
                case DeviceType.MediumBox:
                case DeviceType.BigBox:
                case DeviceType.Bimis:
                case DeviceType.CuWithBoxWithCo:
                    return true;
                case DeviceType.CuWithBox:
                case DeviceType.Other:
                    return false;
                default:
                    return false;
            }
        }

        public bool IsCuWithBoxes()
        {
            // With IsOnlyAMessbox set, returns false without looking at the boxes.
            bool bHasCuWithBoxes = false;
            if (!IsOnlyAMessbox)
            {
                foreach (Messbox box in this.Messboxes.Values)
                {
                    if (box.DeviceType == DeviceType.CuWithBox)
                    {
                        bHasCuWithBoxes = true;
                        break;
                    }
                }
            }
            return bHasCuWithBoxes;
        }

        internal void CheckIfIdle()
        {
            // GetStatusBox turns failures into UndefinedPhase, so a lost connection also raises
            // Measuring here.
            StatusBox enumStatusBox = GetStatusBox(this.CanID);
            if (enumStatusBox != StatusBox.Idle)
            {
                Device.ThrowError(DeviceError.Measuring, "device not idle, status was " + enumStatusBox);
            }
        }

        public void SetDeviceMode(E_DEVICE_MODE mode)
        {
            lock (this.Device)
            {
                // do nothing while device params are not known, e.g. installation
                if (DeviceID == Constants350.INVALID_DEVICEID)
                {
                    // With no device id yet, for example during installation, the call is a no-op
                    // rather than an error.
                    return;
                }

                // set slave mode periodically
                TimeSpan difference = DateTime.Now - m_TimeSlaveModeSet;
                // Throttled: the mode is sent only when more than SET_SLAVE_MODE_EACH_SECONDS have
                // passed since it was last sent, or whenever UNSYNC_SLAVE is requested. After
                // Reset the timestamp is MinValue, so the first call always passes.
                if (difference.TotalSeconds > Constants350.SET_SLAVE_MODE_EACH_SECONDS || mode == E_DEVICE_MODE.DEVICE_MODE_UNSYNC_SLAVE)
                {
                    lock (this.Device)
                    {
                        // Boxes of type Other are not sent the mode directly; another box is
                        // selected for it instead.
                        if (this.DeviceType != DeviceType.Other)
                        {
                            SetDeviceModeOnOneBox(mode);
                        }
                        else
                        {
                            SetDeviceModeOnFirstOtherBoxFound(mode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the mode through the first box that is not the current one and is not of type
        /// Other, then re-selects the original id. If no such box exists, nothing is sent. Both
        /// CanID assignments go through the setter, so they may each wait on SetAndWaitForCanId.
        /// </summary>
        private void SetDeviceModeOnFirstOtherBoxFound(E_DEVICE_MODE mode)
        {
            int iCanIDBeforePolling = CanID;
            foreach (Messbox box in this.Messboxes.Values)
            {
                if (box.CanID != iCanIDBeforePolling && box.DeviceType != DeviceType.Other)
                {
                    CanID = box.CanID;
                    SetDeviceModeOnOneBox(mode);
                    break;
                }
            }
            CanID = iCanIDBeforePolling;
        }

        private void SetDeviceModeOnOneBox(E_DEVICE_MODE mode)
        {
            // do not set SPI props in case of CanCase XL, because this prevents further communication (APP changes don't work anymore in this case) 
            if (!IsConnectedViaCanCaseXL)
            {
                // bimis needs 5 seconds to read device mode from CAN
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 6500);
                // The driver's return code is not checked, so a failed mode change is not
                // reported.
                DriverObbera350_2010.OBBERA350SPI_SetDeviceMode(DeviceID, mode);
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);
                // Only updated when the mode is actually sent. On CAN-case XL links it stays
                // unchanged, so each SetDeviceMode call passes the interval check and then does
                // nothing.
                m_TimeSlaveModeSet = DateTime.Now;
            }
        }

        // gets short state of measurement program
        public ProgramState GetMeasProgState()
        {
            // Status swallows communication failures, so an unreadable state ends up as Invalid
            // rather than as an error.
            CheckConnection();

            lock (this.Device)
            {
                switch ((E_MEASPROG_STATE)Status.byMeasProgState)
                {
                    // PROGSTATE_ACTIVE maps to Waiting and PROGSTATE_INACTIVE to Terminated; the
                    // four active phases all count as Running.
                    case E_MEASPROG_STATE.PROGSTATE_ACTIVE:
                        return ProgramState.Waiting;
                    case E_MEASPROG_STATE.PROGSTATE_INACTIVE:
                        return ProgramState.Terminated;
                    case E_MEASPROG_STATE.PROGSTATE_ZEROING:
                    case E_MEASPROG_STATE.PROGSTATE_RAMP_UP:
                    case E_MEASPROG_STATE.PROGSTATE_TEST_DATA:
                    case E_MEASPROG_STATE.PROGSTATE_RINSE:
                        return ProgramState.Running;
                    case E_MEASPROG_STATE.PROGSTATE_WAIT_RAMP:
                        return ProgramState.WaitingForRampUp;
                    case E_MEASPROG_STATE.PROGSTATE_WAIT_RINSE:
                        return ProgramState.WaitingForRinse;
                    case E_MEASPROG_STATE.PROGSTATE_WAIT_TEST:
                        return ProgramState.WaitingForTestData;
                    case E_MEASPROG_STATE.PROGSTATE_WAIT_ZERO:
                        return ProgramState.WaitingForZeroing;
                    default:
                        return ProgramState.Invalid;
                }
            }
        }

        // resets measurement app cache
        public void Reset()
        {
            // Clears the caches and the restart flag. The selected CanID and DeviceType are kept;
            // ResetCanId clears the id separately.
            m_App = E_APPLICATION.APPLICATION_NUM_OF;
            m_TimeSlaveModeSet = DateTime.MinValue;
            this.IsCurrentlyRestarting = false;
            m_strFirmwareVersion = String.Empty;
            m_usNumViewValuesCache.Clear();
        }

        public void ResetCanId()
        {
            // Makes the next CanID assignment count as a change, so control units get
            // SetSelectedBox again.
            m_iCanID = -1;
        }

        public void RestartDevice()
        {
            lock (this.Device)
            {
                // Only CuWithBoxWithCo can be restarted; any other type raises NoMeasBox.
                if (this.DeviceType != DeviceType.CuWithBoxWithCo)
                {
                    Device.ThrowError(DeviceError.NoMeasBox);
                }
                int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetShutdown(DeviceID, 1);
                Helper2010.HandleError(iErrCode, "SetShutdown", Device);
                // Set only after HandleError accepts the shutdown code.
                this.IsCurrentlyRestarting = true;
            }
        }

        public bool HasAtLeastTwoMessboxes
        {
            get
            {
                // Counts only CuWithBoxWithCo boxes; other types are ignored.
                int iNumMessboxes = 0;

                foreach (Messbox box in this.Messboxes.Values)
                {
                    if (box.DeviceType == DeviceType.CuWithBoxWithCo)
                    {
                        iNumMessboxes++;
                    }
                }

                return iNumMessboxes >= 2;
            }
        }

        public void CopyObbera350LogToSystemLog()
        {
            // Copies the tail of the communication log into the device log, but only if the file
            // was written within the last 10 seconds. Any exception is swallowed.
            string strFilePathLog = ElnoRex.Constants350.LOG_FILE_PATH;

            if (LogCommunication && File.Exists(strFilePathLog))
            {
                try
                {
                    System.IO.FileInfo fi = new FileInfo(strFilePathLog);
                    TimeSpan difference = DateTime.Now - fi.LastWriteTime;
                    if (difference.TotalSeconds <= 10)
                    {
                        string strLogContent = File.ReadAllText(strFilePathLog);
                        // Keeps at most the last 2000 characters. For a 5000-character file the
                        // search starts at 3000; if the next newline is at 3012, the text from
                        // 3013 on is used, so the first line shown is complete.
                        int iStartIndex = Math.Max(0, strLogContent.Length - 2000);
                        // If no newline follows the start point, IndexOf returns -1 and the +1
                        // makes the whole file content be used.
                        string strNeededLogText = strLogContent.Substring(strLogContent.IndexOf('\n', iStartIndex) + 1);

                        string strNewline = "\n                     ";
                        Device.OnLogMessage(LogType.Error, 350,
                            "Content of 350 log:" + strNewline +
                            strNeededLogText.Replace("\n\r", "\n").Replace("\n", strNewline)
                        );
                    }
                    else
                    {
                        Device.OnLogMessage(LogType.Error, 350,
                            "Content of 350 log not relevant, since last write access was " +
                            difference.TotalSeconds.ToString("F0") + " seconds ago"
                        );
                    }
                }
                catch
                {
                    // don't let this method prevent devices from working
                }
            }
        }

        public string SmokePumpNumber
        {
            get
            {
                // The capacity allows MAX_SMOKE_PUMP_NUM_LENGTH characters plus a terminator. The
                // driver's return code and the returned length are not checked; the result is
                // whatever text the buffer holds.
                lock (this.Device)
                {
                    if (!CanHaveSmokePumpNumber)
                    {
                        Device.ThrowError(DeviceError.NoMeasBox);
                    }
                    CheckConnection();
                    UInt32 uiLength = 0;
                    StringBuilder pumpNumber = new StringBuilder(Constants350.MAX_SMOKE_PUMP_NUM_LENGTH + 1);

                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    DriverObbera350_2010.OBBERA350SPI_GetSmokePumpNumber(DeviceID, ref uiLength, pumpNumber, (UInt32)(Constants350.MAX_SMOKE_PUMP_NUM_LENGTH + 1));
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    return pumpNumber.ToString();
                }
            }
            set
            {
                lock (this.Device)
                {
                    // Checks the argument before the device type, so a null or too-long value
                    // fails even on boxes that could not take it.
                    Demand.That(value, "value for SmokePumpNumber").IsNotNull();
                    Demand.That(value.Length, "length of value for SmokePumpNumber").IsLessThanOrEqualTo(Constants350.MAX_SMOKE_PUMP_NUM_LENGTH);

                    // The allowed types are listed here directly: SmallBox, which
                    // CanHaveSmokePumpNumber accepts for reading, is rejected for writing.
                    if (this.DeviceType != DeviceType.Bimis && this.DeviceType != DeviceType.MediumBox && this.DeviceType != DeviceType.CuWithBoxWithCo)
                    {
                        Device.ThrowError(DeviceError.NoMeasBox);
                    }
                    CheckConnection();

                    // bimis sometimes needs 4 seconds to set pump number
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    // The length passed counts one extra character for the terminator.
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetSmokePumpNumber(DeviceID, (UInt32)value.Length + 1, value);
                    Helper2010.HandleError(iErrCode, "SetSmokePumpNumber", Device);
                }
            }
        }

        // caller must ensure to have the device lock
        internal Country350_2010 GetCurrentCountry()
        {
            // Reads the country id, logs its long name for the current DeviceType, and wraps both
            // in a Country350_2010.
            ushort usCountryID = 0;
            int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetCountry(DeviceID, ref usCountryID);
            Helper2010.HandleError(iErrCode, "GetCountry", Device);
            Device.OnLogMessage(LogType.Debug, 0, "current country=" + IdToString.GetCountryLong(DeviceType, usCountryID));
            Country350_2010 country = new Country350_2010(DeviceType, usCountryID);
            return country;
        }

        private void ResetMeasCaches(int iCanId)
        {
            // Removing an id that is not cached does nothing.
            m_usNumViewValuesCache.Remove(iCanId);
        }

        internal bool IsPerformingAnyMeasurements()
        {
            // Checks each measurement box in turn by selecting it. It stops at the first box whose
            // program is Running or whose status is not Idle, then re-selects the original id. A
            // box whose status cannot be read gives UndefinedPhase and so counts as busy.
            int iOldCanID = CanID;
            bool blIsBusy = false;

            foreach (Messbox box in this.Messboxes.Values)
            {
                if (IsBoxWithMeasurement(box.DeviceType))
                {
                    CanID = box.CanID;
                    if (GetMeasProgState() == ProgramState.Running || GetStatusBox(box.CanID) != StatusBox.Idle)
                    {
                        blIsBusy = true;
                        break;
                    }
                }
            }

            // Re-selecting goes through the setter, so it may wait for SetSelectedBox again when
            // the original box is a control unit.
            CanID = iOldCanID;
            Device.OnLogMessage(LogType.Debug, 0, "device is performing measurements: " + blIsBusy);
            return blIsBusy;
        }

        public bool IsConnectedViaCanCaseXL
        {
            get
            {
                // The same six connection types for which SetAndWaitForCanId skips polling.
                return (Connection.Type == Obbera350ConnectionType.CanCaseXLSingle ||
                    Connection.Type == Obbera350ConnectionType.CanCaseXLNet1Talk ||
                     Connection.Type == Obbera350ConnectionType.CanCaseXLHSCan1 ||
                      Connection.Type == Obbera350ConnectionType.CanCaseXLHSCan2 ||
                      Connection.Type == Obbera350ConnectionType.CanCaseXLLSCan1 ||
                        Connection.Type == Obbera350ConnectionType.CanCaseXLLSCan2
                    );
            }
        }

        public bool HasAnalogBox
        {
            get
            {

                // True as soon as one box has DeviceType Other.
                bool bHasAnalogBox = false;
                foreach (Messbox box in this.Messboxes.Values)
                {
                    if (box.DeviceType == DeviceType.Other)
                    {
                        bHasAnalogBox = true;
                        break;
                    }
                }
                return bHasAnalogBox;
            }
        }

        public int GetCanIdFromSerialNumber(string strSerialNumber)
        {
            // Only the first 8 characters are compared, and the match must be exact. 0 is returned
            // when no box matches; 0 is outside the 1..MAX_CAN_ID range the CanID setter accepts.
            // A null argument fails at Length.
            if (strSerialNumber.Length > 8)
            {
                // if more chars are given use 1st part of it
                strSerialNumber = strSerialNumber.Substring(0, 8);
            }
            int iCanID = 0;
            foreach (Messbox box in Messboxes.Values)
            {
                if (box.SerialNumber == strSerialNumber)
                {
                    iCanID = box.CanID;
                    break;
                }
            }
            return iCanID;
        }

        public virtual string FirmwareVersion
        {
            get
            {
                lock (this.Device)
                {
                    CheckConnection();
                    // Read from the driver only once; later calls return the cached text until
                    // Reset clears it.
                    if (String.IsNullOrEmpty(m_strFirmwareVersion))
                    {
                        ushort usFirmwareVersion = 0;
                        int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetFirmwareVersion(DeviceID, ref usFirmwareVersion);
                        Helper2010.HandleError(iErrCode, "GetFirmwareVersion", Device);
                        m_strFirmwareVersion = Device.FormatFirmwareVersion(usFirmwareVersion);
                    }
                    Device.OnLogMessage(LogType.Trace, 0, "Returning firmware version" + m_strFirmwareVersion);
                    return m_strFirmwareVersion;
                }
            }
        }

        public virtual DateTime FirmwareDate
        {
            get
            {
                lock (this.Device)
                {
                    CheckConnection();

                    // Not cached; every access reads the date again.
                    TDATE date = new TDATE();
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetFirmwareDate(DeviceID, ref date);
                    Helper2010.HandleError(iErrCode, "GetFirmwareDate", Device);

                    // Built from the driver's year, month and day. Values that do not form a real
                    // date make the DateTime constructor throw.
                    return new DateTime(date.wYear, date.byMonth, date.byDay);
                }
            }
        }

        public virtual string PhoneAppVersion
        {
            get
            {

                lock (this.Device)
                {
                    CheckConnection();
                    UInt32 uiLength = 0;
                    // Same pattern as PhoneAndroidVersion and PhoneSerialNumber: a buffer of
                    // MAX_NAME_LENGTH plus a terminator, a 5-second timeout, and a reset to 0
                    // after HandleError.
                    StringBuilder phoneAppVersion = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);

                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetPhoneAppVersion(DeviceID, ref uiLength, phoneAppVersion, (UInt32)(Constants350.MAX_NAME_LENGTH + 1));
                    Helper2010.HandleError(iErrCode, "GetPhoneAppVersion", Device);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    string strPhoneAppVersion = phoneAppVersion.ToString();
                    Device.OnLogMessage(LogType.Trace, 0, "Returning phone app version" + strPhoneAppVersion);

                    return strPhoneAppVersion;
                }

            }
        }

        public virtual string PhoneAndroidVersion
        {
            get
            {

                lock (this.Device)
                {
                    CheckConnection();
                    UInt32 uiLength = 0;
                    StringBuilder phoneAndroidVersion = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetPhoneAndroidVersion(DeviceID, ref uiLength, phoneAndroidVersion, (UInt32)(Constants350.MAX_NAME_LENGTH + 1));
                    Helper2010.HandleError(iErrCode, "GetPhoneAndroidVersion", Device);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    string strPhoneAndroidVersion = phoneAndroidVersion.ToString();
                    Device.OnLogMessage(LogType.Trace, 0, "Returning PhoneAndroidVersion" + strPhoneAndroidVersion);

                    return strPhoneAndroidVersion;
                }

            }
        }

        public virtual string PhoneSerialNumber
        {
            get
            {

                lock (this.Device)
                {
                    CheckConnection();
                    UInt32 uiLength = 0;
                    StringBuilder phoneSerialNumber = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetPhoneSerialNumber(DeviceID, ref uiLength, phoneSerialNumber, (UInt32)(Constants350.MAX_NAME_LENGTH + 1));
                    Helper2010.HandleError(iErrCode, "GetPhoneSerialNumber", Device);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    string strPhoneSerialNumber = phoneSerialNumber.ToString();
                    Device.OnLogMessage(LogType.Trace, 0, "Returning PhoneSerialNumber" + strPhoneSerialNumber);

                    return strPhoneSerialNumber;
                }

            }
        }

        /// <exception cref="DeviceException">If communication to device is lost</exception>
        public FILEPOSINFO GetActiveMeasPlace()
        {
            // All three fields start as UInt32.MaxValue, the "not set" marker. Boxes without
            // measurement get these markers back without a driver call.
            FILEPOSINFO tFilePosInfo = new FILEPOSINFO();
            tFilePosInfo.dwFolderNr = UInt32.MaxValue;
            tFilePosInfo.dwMeasPlaceNr = UInt32.MaxValue;
            tFilePosInfo.dwProtNr = UInt32.MaxValue;

            if (IsBoxWithMeasurement(DeviceType))
            {
                lock (this.Device)
                {
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 5000);
                    int iErrCode = DriverObbera350_2010.OBBERA350SPI_GetActiveElements(DeviceID, ref tFilePosInfo);
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(DeviceID, 0);

                    Helper2010.HandleError(iErrCode, "GetActiveElements", Device);

                    Device.OnLogMessage(LogType.Debug, 0, "Active: measplace " + tFilePosInfo.dwMeasPlaceNr +
                        " at folder " + tFilePosInfo.dwFolderNr);

                    // After the read, a measuring place or folder still at MaxValue raises
                    // Corrupt; dwProtNr is not checked.
                    if (tFilePosInfo.dwMeasPlaceNr == UInt32.MaxValue)
                    {
                        Device.ThrowError(DeviceError.Corrupt, "no active measplace set");
                    }
                    if (tFilePosInfo.dwFolderNr == UInt32.MaxValue)
                    {
                        Device.ThrowError(DeviceError.Corrupt, "no active folder set");
                    }
                }
            }
            return tFilePosInfo;
        }

        internal void Shutdown()
        {
            lock (this.Device)
            {
                // set box to idle to force dialog box at device
                foreach (Messbox box in this.Messboxes.Values)
                {
                    // Sends SetShutdown(0) to the current DeviceID once for each control-unit box,
                    // without changing CanID. A CuWithBox stops the loop after one send. A
                    // CuWithBoxWithCo sets the restart flag and the loop continues.
                    if (box.DeviceType == DeviceType.CuWithBoxWithCo || box.DeviceType == DeviceType.CuWithBox)
                    {
                        int iErrCode = DriverObbera350_2010.OBBERA350SPI_SetShutdown(DeviceID, 0);
                        Helper2010.HandleError(iErrCode, "SetShutdown", Device);
                        if (box.DeviceType == DeviceType.CuWithBox)
                        {
                            break; // For CU with boxes set "close dialogue" only to 1 box
                        }
                        this.IsCurrentlyRestarting = true;
                    }
                }
            }
        }

        public bool NeedsZIVOutput
        {
            get
            {
                // True only for Bimis, MediumBox and SmallBox.
                switch (DeviceType)
                {
                    case DeviceType.Bimis:
                    case DeviceType.MediumBox:
                    case DeviceType.SmallBox:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool HasLanguage
        {
            get
            {
                // BigBox and CuWithBox qualify here, but CuWithBoxWithCo does not.
                switch (DeviceType)
                {
                    case DeviceType.CuWithBox:
                    case DeviceType.Bimis:
                    case DeviceType.BigBox:
                    case DeviceType.MediumBox:
                    case DeviceType.SmallBox:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool HasCountry
        {
            get
            {
                // CuWithBoxWithCo, CuWithBox, Bimis and MediumBox qualify; SmallBox and BigBox do
                // not.
                switch (DeviceType)
                {
                    case DeviceType.CuWithBoxWithCo:
                    case DeviceType.CuWithBox:
                    case DeviceType.Bimis:
                    case DeviceType.MediumBox:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool CanHaveSmokePumpNumber
        {
            get
            {
                // The SmokePumpNumber getter uses this list; its setter checks a shorter list that
                // leaves out SmallBox.
                switch (DeviceType)
                {
                    case DeviceType.CuWithBoxWithCo:
                    case DeviceType.Bimis:
                    case DeviceType.MediumBox:
                    case DeviceType.SmallBox:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}

/*
 * Simulates an Obbera 350 instrument entirely in memory, so code above the device layer can run
 * without hardware. The constructor fills every backing field with demo data through
 * InitFakeDevice1. The overridden device members then read or change those fields, and the public
 * Return* properties let a test replace the values the overrides hand back. Online values and
 * protocols come either from files named by ReturnOnlineValuesFile and ReturnReadProtocolFileName
 * or from randomised sensor readings. In file mode, ReadOnlineConfiguration must run before
 * ReadOnlineValues, and StartOnline followed by ten PassedPercentageOfZeroing calls makes
 * IsOnlineReady true.
 */
using Infragistics.Documents.Excel;
using NValidate.Framework;
using System;
using System.IO;

namespace ElnoRex.Obbera350_2010
{
    using System.Collections.Generic;
    public class TestFakeObbera350_2010 : Obbera350_2010
    {
        #region Attribute Section

        /// <summary>
        /// Size of the print-text array made by the field initializer; InitFakeDevice1 replaces
        /// that array with four seeded lines, and GetPrintTextNumber reports the length of
        /// whichever array is current.
        /// </summary>
        private const int mPrintTextRowCount = 4;

        /// <summary>
        /// Zero-based worksheet row that ReadRowFromOnlineValueFile reads next;
        /// ReadOnlineConfiguration resets it to 0 so the first row yields the configuration, and a
        /// row with an empty first cell sends it back to 1.
        /// </summary>
        private int miOnlineFileRow = 0;

        /// <summary>
        /// First worksheet of the workbook loaded by ReadOnlineConfiguration; StopOnline clears it,
        /// so reading online values from the file needs ReadOnlineConfiguration again after a stop.
        /// </summary>
        private Worksheet mOnlineWorkSheet;

        /// <summary>
        /// Created in the constructor before InitFakeDevice1 runs, because seeding the sensors
        /// already draws random values.
        /// </summary>
        private System.Random mRandom;

        /// <summary>
        /// The messbox the fake currently acts as; DeviceType and DeviceName read from it, and the
        /// CanID setter replaces it with the messbox found under the new ID.
        /// </summary>
        private Messbox mCurrentMessbox;

        /// <summary>
        /// Index of the fuel GetCurrentFuelInfo hands out next; it wraps to 0 once it reaches the
        /// fuel list length.
        /// </summary>
        private int miFuelToReturn;

        private Messboxes m_Messboxes;

        private AnalogChannel[] mAnalogChannels;

        private string mPassword;

        private DateTime mDateTime;

        private int mBusAddress;

        private FuelData350_2010[] mFuelList;

        private Country350_2010 mCountry;

        private int mDilutionFactor;

        private int mCanID;

        private ProgAction350 m_ProgAction;

        private UserView350[] mUserViews;

        private StatusBox mStatusBox;

        private Protocols mProtocols;

        private LoggerProgramme[] mloggerProgrammes;

        private bool mReturnIsPerformingAnyMeasurements;

        private int mReturnAdditionalOnlineDigits;

        /// <summary>
        /// Zeroing progress in percent, raised by PassedPercentageOfZeroing in steps of 10 and
        /// reset by StartOnline; IsOnlineReady compares it with 100.
        /// </summary>
        private int mReturnPassedPercentageOfZeroing;

        /// <summary>
        /// Number of PassedPercentageOfZeroing calls since the last StartOnline.
        /// </summary>
        private int mTriesPercentageZeroing;

        private bool m_ReturnOnlineValuesFreshAir;

        private bool mReturnIsOnlineRunning;

        /// <summary>
        /// Location list behind GetAllLocations; LoadLocations, ChangeLocation and RemoveLocations
        /// all work on it, and InitFakeDevice1 seeds three entries.
        /// </summary>
        private LocationDescr[] mReturnGetAllLocations;

        /// <summary>
        /// Path of an Excel workbook; when it is non-empty, the online configuration and values
        /// come from that file instead of from the sensor data.
        /// </summary>
        private string mReturnOnlineValuesFile;

        private float[] mReturnCellVal;

        /// <summary>
        /// Sensor array handed out by ReturnSensorData, whose getter rerandomises the actual values
        /// on every read.
        /// </summary>
        private Sensor350_2010[] mReturnSensorData;

        private string mReturnReadProtocolFileName;

        private ErrorState[] mReturnErrorStates;

        private IdentInfo350_2010[] mReturnIdentInfo;

        private ProgramState mReturnProgramState;

        /// <summary>
        /// Error code Connect reports; NoError lets the connection succeed.
        /// </summary>
        private DeviceError mReturnConnect;

        /// <summary>
        /// Liveness flag set by Connect, cleared by Disconnect, and read by Connected and IsAlive.
        /// </summary>
        private bool mReturnIsAlive;

        private string mReturnFirmwareVersion;

        private int mReturnMaxAllowedLocations;

        /// <summary>
        /// Print lines addressed by index in GetPrintText and SetPrintText; an index outside the
        /// array throws IndexOutOfRangeException.
        /// </summary>
        private string[] mReturnPrintTexts = new string[mPrintTextRowCount];


        #endregion Attribute Section

        #region Constructors

        public TestFakeObbera350_2010(DalmeRex.Obbera350Connection connection350_2010, bool bLogCommunication)
            : base(connection350_2010, bLogCommunication)
        {
          // Must come before InitFakeDevice1, which calls RandomValueForSensor while seeding the
          // sensors and would otherwise hit a null generator.
          mRandom = new Random();
          
            // Seeds every backing field so the fake answers queries without any setup by the test.
            InitFakeDevice1();
        }
        #endregion Constructors

        #region Properties
        public override Messboxes Messboxes
        {
            get { return m_Messboxes; }
        }

        public override string FirmwareVersion
        {
            get { return ReturnFirmwareVersion; }
        }

        public override string SerialNumber
        {
            get { return "serialno"; }
        }

        public override DeviceType DeviceType
        {
            get
            {
                // Follows the current messbox, so changing CanID changes the reported device type;
                // without a current messbox it reports Undefined.
                if (mCurrentMessbox != null)
                    return mCurrentMessbox.DeviceType;
                else
                    return DeviceType.Undefined;
            }
        }

        public override AnalogChannel[] AnalogChannels
        {
            get { return mAnalogChannels; }
            set
            {
                mAnalogChannels = value;
            }
        }

        public override string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }

        public override DateTime DateTime
        {
            get { return mDateTime; }
            set { mDateTime = value; }
        }

        public override ProgramState ProgramState
        {
            get { return mReturnProgramState; }
        }

        public override int BusAddress
        {
            get
            {
                // The first read with no stored address copies CanID into mBusAddress; every read
                // returns CanID, so a value stored through the setter is kept in the field but not
                // reported by this getter.
                if (mBusAddress == 0)
                    mBusAddress = CanID;
                return CanID;
            }
            set
            {
                mBusAddress = value;
            }
        }

        public override FuelData350_2010[] FuelList
        {
            get { return mFuelList; }
        }

        public override Country350_2010 Country
        {
            get { return mCountry; }
            set { mCountry = value; }
        }

        /// <summary>
        /// Returns a one-element array holding a country built from DeviceType.Obbera350Plus and
        /// the value 0x22; the result does not depend on the Country property.
        /// </summary>
        public override Country350_2010[] GetPossibleCountries()
        {
            Country350_2010[] countries = new Country350_2010[1];
            Country350_2010 namibia = new Country350_2010(DeviceType.Obbera350Plus, 0x22);

            countries[0] = namibia;

            return countries;
        }

        public override bool IsMaritime
        {
            get { return false; }
        }

        public override int DilutionFactor
        {
            get { return mDilutionFactor; }
            set { mDilutionFactor = value; }
        }

        public override string DeviceName
        {
            // Reads and writes the name on the current messbox, so a messbox has to be selected.
            get { return mCurrentMessbox.DeviceName; }
            set { mCurrentMessbox.DeviceName = value; }
        }

        public override string Name
        {
            get { return "readonly Name of device"; }
        }

        public override int CanID
        {
            get
            {
                // Every read of CanID writes a verbose log entry, including the read the setter
                // makes when it looks up the messbox.
                OnLogMessage(Obbera.Base.Log.LogType.Verbose, 0, "Getting CanID=");
                return mCanID;
            }
            set
            {
                mCanID = value;
                // The lookup goes through the CanID getter, so it uses the value just stored and
                // logs once.
                mCurrentMessbox = Messboxes[CanID];
            }
        }

        public override ProgAction350 ProgAction
        {
            set
            {
                OnLogMessage(Obbera.Base.Log.LogType.Verbose, 0, "Setting ProgAction=" + value);
                m_ProgAction = value;
            }
        }

        public override UserView350[] UserView
        {
            get { return mUserViews; }
            set { mUserViews = value; }
        }

        public override StatusBox StatusBox
        {
            get { return mStatusBox; }
            set { mStatusBox = value; }
        }

        public override bool Connected
        {
            // Mirrors the liveness flag that Connect and Disconnect set.
            get { return mReturnIsAlive; }
        }

        public override Protocols Protocols
        {
            get
            {
                return mProtocols;
            }
        }

        /// <summary>
        /// Exposes the logger array that GetNumberOfLoggerPgms, GetLoggerPgm and SetLoggerPgm
        /// index.
        /// </summary>
        public LoggerProgramme[] LoggerProgrammes { get => mloggerProgrammes; set => mloggerProgrammes = value; }

        #endregion Properties

        #region Methods
        
        //--------------------------------------------------------------------------------------
        public override void Connect()
        {
            // Any code other than NoError fails the connection: base.ThrowError gets the
            // configured code, and if it returns, a DeviceException with Device_Not_Connected
            // follows, so a failing Connect never completes normally and leaves the liveness flag
            // as it was.
            if (ReturnConnect != DeviceError.NoError)
            {
                base.ThrowError(ReturnConnect);
                throw new DeviceException(DeviceError.Device_Not_Connected, "wusste net wie");
            }
            else
                ReturnIsAlive = true;
        }

        //--------------------------------------------------------------------------------------
        public override void ThrowError(DeviceError deviceError, string strDescription)
        {
            // Shows a modal Windows Forms message box with the error and the name
            // Helper2010.GetCallingMethodName returns for depth 4, so the call blocks until the
            // box is closed; only then does the base class handle the error.
            System.Windows.Forms.MessageBox.Show(deviceError.ToString() + "caused by " + ElnoRex.Obbera350_2010.Helper2010.GetCallingMethodName(4));
            base.ThrowError(deviceError, strDescription);
        }

        //--------------------------------------------------------------------------------------
        public override void Disconnect()
        {
            // Only the liveness flag changes; online, pump and location state stay as they were.
            ReturnIsAlive = false;
        }

        //--------------------------------------------------------------------------------------
        #region Communication

        public override SignalQuality ConnectionQuality
        {
            get { return SignalQuality.Excellent; }
        }
        #endregion Communication
        #region Info


        public override DateTime FirmwareDate
        {
            get
            {
                return new DateTime(2011, 11, 11);
            }
        }
        #endregion Info

        //--------------------------------------------------------------------------------------
        #region Status Information and Handling

        public override bool IsPerformingAnyMeasurements()
        {
            return mReturnIsPerformingAnyMeasurements;
        }
        #endregion Status Information and Handling
        //--------------------------------------------------------------------------------------
        #region Measuring
        //--------------------------------------------------------------------------------------
        public override bool IsNO2AdditionUsefull()
        {
            return true;
        }

        //--------------------------------------------------------------------------------------
        public override void IsAlive()
        {
            // Throws through the base class whenever the liveness flag is false, as after
            // Disconnect or after a test sets ReturnIsAlive to false.
            if (ReturnIsAlive == false)
                base.ThrowError(DeviceError.Device_Not_Connected);
        }
        #region Getter/Setter

        //--------------------------------------------------------------------------------------
        public override void SynchronizeTime()
        {
            // Takes the local time of the machine running the fake.
            mDateTime = DateTime.Now;
        }

        public override int GetPrintTextNumber()
        {
            // Reports the length of the current print-text array, four after construction.
            return ReturnPrintTextNumber;
        }

        public override string GetPrintText(int iLine)
        {
            return mReturnPrintTexts[iLine];
        }

        public override void SetPrintText(int iLine, string strText)
        {
            mReturnPrintTexts[iLine] = strText;
        }
                #endregion Getter/Setter
        //--------------------------------------------------------------------------------------

        #endregion Measuring
        //--------------------------------------------------------------------------------------
        #region Online Measurement

        public override int AdditionalOnlineDigits
        {
            get { return mReturnAdditionalOnlineDigits; }
            set { mReturnAdditionalOnlineDigits = value; }
        }

        //--------------------------------------------------------------------------------------
        public override void StartOnline()
        {
            // Resets zeroing progress and its call counter, so IsOnlineReady stays false until
            // PassedPercentageOfZeroing has been called ten more times.
            mReturnIsPerformingAnyMeasurements = true;
            mReturnPassedPercentageOfZeroing = 0;
            mTriesPercentageZeroing = 0;
            mReturnIsOnlineRunning = true;
        }

        //--------------------------------------------------------------------------------------
        public override void StopOnline()
        {
            // Dropping the worksheet means the next file-based ReadOnlineValues needs a fresh
            // ReadOnlineConfiguration, which also restarts at the first row.
            mOnlineWorkSheet = null;
            mReturnIsPerformingAnyMeasurements = false;
            mReturnIsOnlineRunning = false;
        }


        //--------------------------------------------------------------------------------------
        public override int PassedPercentageOfZeroing()
        {
            // Each call counts one try; the first ten calls after StartOnline return 10, 20 and so
            // on up to 100, and later calls keep returning 100 because the value is no longer
            // updated.
            mTriesPercentageZeroing++;
            if (mTriesPercentageZeroing <= 10)
            {
                mReturnPassedPercentageOfZeroing = mTriesPercentageZeroing * 10;
            }
            return mReturnPassedPercentageOfZeroing;
        }

        //--------------------------------------------------------------------------------------
        public override IdentInfo350_2010[] GetIdentInfo()
        {
            return mReturnIdentInfo;
        }


        //--------------------------------------------------------------------------------------
        public override string[] ReadOnlineConfiguration()
        {
            // A non-empty path selects the Excel mode; a null or empty path falls back to the
            // sensor list.
            if (ReturnOnlineValuesFile != null && ReturnOnlineValuesFile.Length > 0)
            {
                // A path that does not exist throws FileNotFoundException before the worksheet or
                // row index change.
                if (File.Exists(ReturnOnlineValuesFile))
                {
                    // Loads the whole workbook on each call and keeps only its first worksheet for
                    // later row reads.
                    Workbook workbook = Workbook.Load(ReturnOnlineValuesFile);
                    mOnlineWorkSheet = workbook.Worksheets[0];
                }
                else
                    throw new FileNotFoundException("Excel file " + ReturnOnlineValuesFile + " given in ReturnOnlineValuesFile does not exist");

                // Row 0 is returned as the configuration, so the ReadOnlineValues calls that
                // follow start at row 1.
                miOnlineFileRow = 0;
                return ReadRowFromOnlineValueFile();
            }
            else
            {
                Sensor350_2010[] sensorData = GetSensorData();
                string[] sensorNames = new string[sensorData.Length];

                for (int i = 0; i < sensorData.Length; i++)
                {
                    // Each name is the text GetUnitName gives for the sensor's unit followed by
                    // the sensor name, in sensor order, matching the value order ReadOnlineValues
                    // uses.
                    sensorNames[i] = GetUnitName(sensorData[i].Unit) + sensorData[i].Name;
                }

                return sensorNames;
            }
        }

        public override bool OnlineValuesFreshAir
        {
            get { return m_ReturnOnlineValuesFreshAir; }
            set { m_ReturnOnlineValuesFreshAir = value; }
        }

        public override Boolean HasFreshAirValve
        {
            get { return true; }
        }

        /// <summary>
        /// Starts true, so a new fake reports the valve switched to gas until a caller sets it
        /// otherwise.
        /// </summary>
        private bool mReturnFreshAirValveSwitchedToGas = true;

        public override bool IsFreshAirValveSwitchedToGas
        {
            get
            {
                return mReturnFreshAirValveSwitchedToGas;
            }
            set
            {
                mReturnFreshAirValveSwitchedToGas = value;
            }
        }

        

        

        //--------------------------------------------------------------------------------------
        public override bool IsOnlineRunning()
        {
            return mReturnIsOnlineRunning;
        }

        //--------------------------------------------------------------------------------------
        public override int GetMinOnlineCycle()
        {
            return 1;
        }

        //--------------------------------------------------------------------------------------
        public override bool HasOnlineOptions()
        {
            return true;
        }

        //--------------------------------------------------------------------------------------
        public override string[] ReadOnlineValues()
        {
            // Same path test as ReadOnlineConfiguration; in file mode the worksheet loaded there
            // is required.
            if (ReturnOnlineValuesFile != null && ReturnOnlineValuesFile.Length > 0)
            {
                return ReadRowFromOnlineValueFile();
            }
            else
            {
                // Each call reads ReturnSensorData, which draws new random values, so consecutive
                // calls give different readings.
                Sensor350_2010[] sensorData = GetSensorData();
                string[] sValue = new string[sensorData.Length];

                for (int i = 0; i < sensorData.Length; i++)
                {
                    // Float ToString formats with the current culture.
                    sValue[i] = sensorData[i].ActualValue.ToString();
                }

                return sValue;
            }
        }

        //--------------------------------------------------------------------------------------
        private string[] ReadRowFromOnlineValueFile()
        {
            List<string> sValue = new List<string>();

            int iCell = 0;
            // An empty first cell means the data has run out: an empty array is returned and the
            // next call restarts at row 1, so the values replay in a loop without the header row.
            object cellValue = mOnlineWorkSheet.Rows[miOnlineFileRow].Cells[iCell].Value;
            if (cellValue == null)
                miOnlineFileRow = 1;
            else
            {
                string i = cellValue.ToString();

                // Collects cells left to right until a null or empty cell; a row holding "12",
                // "3.4" and then an empty cell gives two values.
                while ((i != null) && (i.Length > 0))
                {
                    sValue.Add(i);
                    iCell++;

                    if (mOnlineWorkSheet.Rows[miOnlineFileRow].Cells[iCell].Value != null)
                        i = mOnlineWorkSheet.Rows[miOnlineFileRow].Cells[iCell].Value.ToString();
                    else
                        i = null;
                }

                // Only a row with a non-empty first cell advances the row index.
                miOnlineFileRow++;
            }

            return sValue.ToArray();
        }
        public override bool IsOnlineReady()
        {

            // True once zeroing has reached 100 percent, that is after ten
            // PassedPercentageOfZeroing calls since StartOnline.
            return mReturnPassedPercentageOfZeroing >= 100;
        }
        #endregion Online Measurement

        //--------------------------------------------------------------------------------------
        #region Instrument Configuration






        public override string ActualSerialNumber
        {
            // Same fixed text as SerialNumber.
            get { return SerialNumber; }
        }

        #endregion Instrument Configuration
        #region Pump Handling
        private float m_fPumpFlow = 2f;

        public override MeasType CurrentMeasType
        {
            get
            {
                // Every read builds a new MeasType for MEAS_LAST_OPEN, and values assigned through
                // the setter are discarded.
                return new MeasType(E_MEAS_TYPE.MEAS_LAST_OPEN);
            }
            set
            {
            }
        }

        public override void StartPump()
        {
        }

        public override void StopPump()
        {
        }

        public override float GetPumpFlow()
        {
            // Each call lowers the flow by 0.1 from a start of 2, giving 1.9, 1.8 and so on; once
            // it falls below zero it is set back to 2, so readings repeat as a sawtooth, and float
            // rounding can leave the last value before the reset slightly off zero.
            m_fPumpFlow = m_fPumpFlow - 0.1f;
            if (m_fPumpFlow < 0)
                m_fPumpFlow = 2f;
            return m_fPumpFlow;
        }

        public override float GetLeakageTestThreshold()
        {
            return 0.5f;
        }

        public override bool IsPumpRunning
        {
            get
            {
                // Reports a running pump whatever StartPump or StopPump were called.
                return true;
            }
        }

        #endregion Pump Handling
        //--------------------------------------------------------------------------------------
        #region Location Handling

        public override int MaxAllowedLocations
        {
            get { return mReturnMaxAllowedLocations; }
        }

        public override LocationDescr[] GetAllLocations()
        {
            return mReturnGetAllLocations;
        }

        //--------------------------------------------------------------------------------------
        public override void ChangeLocation(LocationDescr location)
        {
            // Matches on folder and location together and replaces every matching entry with the
            // given one; if none matches, the list is left unchanged.
            for (int i = 0; i < mReturnGetAllLocations.Length; i++)
            {
                if ((mReturnGetAllLocations[i].strFolder == location.strFolder) && (mReturnGetAllLocations[i].strLocation == location.strLocation))
                {
                    mReturnGetAllLocations[i] = location;
                }
            }
        }

        //--------------------------------------------------------------------------------------
        public override void LoadLocations(LocationDescr[] locations)
        {
            // The combined length must stay below ReturnMaxAllowedLocations; with the three seeded
            // locations and a limit of 15, at most 11 can be added, since 3 plus 12 would reach
            // 15.
            int newSize = mReturnGetAllLocations.Length + locations.Length;
            LocationDescr[] allLocations = new LocationDescr[newSize];

            // The size and fuel checks run before the field is replaced, so the list only grows
            // once both have passed.
            Demand.That(newSize, "new array size").IsLessThan(mReturnMaxAllowedLocations);
            Int32 i;
            for (i = 0; i < locations.Length; i++)
            {
                // A location whose fuel is named "missing" triggers ThrowError with File_missing,
                // which goes through this class's override and shows its message box first.
                if (locations[i].Fuel.Equals("missing"))
                {
                    ThrowError(DeviceError.File_missing, "fuel named 'missing' is not supported");
                }
            }

            // Existing entries keep their positions; after this loop i equals the old length, so
            // the new locations are appended from that index.
            for (i = 0; i < mReturnGetAllLocations.Length; i++)
            {
                allLocations[i] = mReturnGetAllLocations[i];
            }

            for (int ii = 0; ii < locations.Length; ii++)
            {
                allLocations[i + ii] = locations[ii];
            }

            mReturnGetAllLocations = allLocations;
        }

        //--------------------------------------------------------------------------------------
        public override void RemoveLocations(string[] strLocations)
        {
            Demand.That(strLocations, "strLocations").IsNotNull();

           IList<LocationDescr> allLocations = new List<LocationDescr>(0);

            // Rebuilds the list keeping only entries whose key matches none of the requested
            // strings.
            for (int i = 0; i < mReturnGetAllLocations.Length; i++)
            {
                string trimmedLocation;
                bool bRemove = false;

                foreach (string remove in strLocations)
                {
                    // The key is folder, a backslash and location, upper-cased invariantly, and it
                    // is compared with each requested string as given; the first seeded entry
                    // matches only "FOLDER 1\LOCATION 1", not the mixed-case form.
                    trimmedLocation = (mReturnGetAllLocations[i].strFolder + "\\"
                        + mReturnGetAllLocations[i].strLocation).ToUpperInvariant();
                    if (trimmedLocation.Equals(remove))
                    {
                        bRemove = true;
                    }
                }

                if (!bRemove)
                {
                    allLocations.Add(mReturnGetAllLocations[i]);
                }
            }

            // The field gets a new array, so an array returned earlier by GetAllLocations keeps
            // the old entries.
            mReturnGetAllLocations = new LocationDescr[allLocations.Count];
            allLocations.CopyTo(mReturnGetAllLocations, 0);

        }

#endregion Location Handling

        #region File Transfer
        public override string ReadProtocol(Protocol protocol)
        {
            string protocolXML;

            // A non-empty file name returns that file's text unchanged; otherwise a protocol is
            // generated from the sensors.
            if (ReturnReadProtocolFileName != null && ReturnReadProtocolFileName.Length > 0)
            {
                if (File.Exists(ReturnReadProtocolFileName))
                {
                    protocolXML = File.ReadAllText(ReturnReadProtocolFileName);
                }
                else
                    throw new FileNotFoundException("The file " + mReturnReadProtocolFileName + " in ReturnReadProtocolFileName does not exist");
            }
            else
            {
                GetSensorData();
                // The generated protocol carries this device's Name and two fixed times as its
                // range.
                XmlProtocol xmlProtocol = new XmlProtocol(Name, new DateTime(2003, 12, 24), new DateTime(2003, 12, 31), null);
                Sensor350_2010[] sensorData = GetSensorData();
                for (int i = 0; i < sensorData.Length; i++)
                {
                    // One channel per sensor, in sensor order, with its name, unit text and
                    // precision.
                    xmlProtocol.AddChannel(sensorData[i].Name, sensorData[i].Unit.ToString(), sensorData[i].Precision);
                }

                // Adds 14 rows, i running from 1 to 14, stamped one to fourteen seconds after the
                // current time, each with a fresh random value per sensor.
                for (int i = 1; i < 15; i++)
                {
                    float[] values = new float[sensorData.Length];
                    for (int j = 0; j < sensorData.Length; j++)
                    {
                        values[j] = RandomValueForSensor(sensorData[j]);
                    }
                    xmlProtocol.AddValues(DateTime.Now.AddSeconds(i), values, null);
                }

                protocolXML = xmlProtocol.FinalizeString();
            }

            return protocolXML;
        }
        #endregion File Transfer
        //--------------------------------------------------------------------------------------
        #region Logger Programs
        public override int GetNumberOfLoggerPgms()
        {
            // Equals the array length, three after construction.
            return mloggerProgrammes.Length;
        }

        public override void SetLoggerPgm(int iPgm, LoggerProgramme loggerPgm)
        {
            // The demand compares the index with the array length before the slot is written.
            Demand.That(iPgm, "iPgm").IsLessThan(mloggerProgrammes.Length);
            mloggerProgrammes[iPgm] = loggerPgm;

        }

        public override LoggerProgramme GetLoggerPgm(int iPgm)
        {
            Demand.That(iPgm, "iPgm").IsLessThan(mloggerProgrammes.Length);

            return mloggerProgrammes[iPgm];

        }
        #endregion Logger Programs
        //--------------------------------------------------------------------------------------

        public string ReturnOnlineValuesFile
        {
            set { mReturnOnlineValuesFile = value; }
            get { return mReturnOnlineValuesFile; }
        }
        public float[] ReturnCellVal
        {
            set { mReturnCellVal = value; }
            get { return mReturnCellVal; }
        }

        private int mReturnFreeMemory;

        public int ReturnFreeMemory
        {
            get { return mReturnFreeMemory; }
            set { mReturnFreeMemory = value; }
        }

        public override SensorCalData350 GetCalibrationData(CellTypes cellType)
        {
            // Builds five identical calibration entries whatever cellType is: each dated three
            // minutes from now, with factor 3 / 10 = 0.3, target 3 and actual 2.
            uint countReCal = 5;
            int testValue = 3;
            SensorCalData350 sensorCalData;
            sensorCalData = new SensorCalData350();
            sensorCalData.CountRecal = countReCal;

            sensorCalData.Calibrations = new CalData350[sensorCalData.CountRecal];

            for (int i = 0; i < sensorCalData.CountRecal; i++)
            {

                sensorCalData.Calibrations[i].Date = System.DateTime.Now.AddMinutes(testValue);
                sensorCalData.Calibrations[i].NachKalfaktor = testValue / 10F;
                sensorCalData.Calibrations[i].Soll = testValue;
                sensorCalData.Calibrations[i].Ist = testValue - 1;
            }

            return sensorCalData;
        }

        private SensorCalData350 mReturnCalibrationData;

        public SensorCalData350 ReturnSensorCalData
        {
            set { mReturnCalibrationData = value; }
        }

        public Sensor350_2010[] ReturnSensorData
        {
            get
            {
                // Every read replaces each sensor's ActualValue with a new random integer below
                // its MaxValue and clears its error list, so GetSensorData and ReadOnlineValues
                // never see stable values.
                for (int i=0;i< mReturnSensorData.Length; i++)
                {
                    mReturnSensorData[i].ActualValue = RandomValueForSensor(mReturnSensorData[i]);
                    mReturnSensorData[i].Errors = new List<ErrorState>();
                }
                return mReturnSensorData;
            }
            set { mReturnSensorData = value; }
        }
        public string ReturnReadProtocolFileName
        {
            get { return mReturnReadProtocolFileName; }
            set { mReturnReadProtocolFileName = value; }
        }

        public int ReturnPrintTextNumber
        {
            get
            {
                // Follows the length of the current array, so assigning ReturnPrintTexts changes
                // the count.
                return mReturnPrintTexts.Length;
            }
        }
        public string[] ReturnPrintTexts
        {
            set { mReturnPrintTexts = value; }
            get { return mReturnPrintTexts; }
        }

        public ErrorState[] ReturnErrorStates
        {
            set
            {
                mReturnErrorStates = value;
            }
            get
            {
                return mReturnErrorStates;
            }
        }

        public IdentInfo350_2010[] ReturnIdentInfo
        {
            set { mReturnIdentInfo = value; }
            get { return mReturnIdentInfo; }
        }

        public ProgramState ReturnProgramState
        {
            set { mReturnProgramState = value; }
            get { return mReturnProgramState; }
        }

        public DeviceError ReturnConnect
        {
            set { mReturnConnect = value; }
            get { return mReturnConnect; }
        }

        public bool ReturnIsAlive
        {
            set { mReturnIsAlive = value; }
            get { return mReturnIsAlive; }
        }

        public string ReturnFirmwareVersion
        {
            set { mReturnFirmwareVersion = value; }
            get { return mReturnFirmwareVersion; }
        }

        public int ReturnMaxAllowedLocations
        {
            set { mReturnMaxAllowedLocations = value; }
            get { return mReturnMaxAllowedLocations; }
        }

        public string[] ReturnFuelNames
        {
            get
            {
                // Names come out in fuel list order: Zunder, Holzkohle and "to be defined" after
                // construction.
                string[] Names = new string[mFuelList.Length];

                int iIndex = 0;
                foreach (FuelData350_2010 fuelData in mFuelList)
                {
                    Names[iIndex] = fuelData.Name;
                    iIndex++;
                }
                return Names;
            }
        }

        #region Methods

        public override string[] GetFuelTexts()
        {
            return ReturnFuelNames;
        }
        
        public override ErrorState[] GetErrorState()
        {
            return ReturnErrorStates;
        }

        public override Sensor350_2010[] GetSensorData()
        {
            return ReturnSensorData;
        }

        public override FuelData350_2010 GetCurrentFuelInfo()
        {
            // Round robin over the fuel list: with three fuels, successive calls return indices 0,
            // 1, 2, 0 and so on.
            if (miFuelToReturn >= FuelList.Length)
            {
                miFuelToReturn = 0;
            }
            int iToReturn = miFuelToReturn;
            miFuelToReturn++;
            return FuelList[iToReturn];
        }

        #endregion Methods
        #region Privates
        /// <summary>
        /// Produces one view per unit across all ident infos, in order; the seeded infos have 2 and
        /// 3 units, so five views, each carrying its info's ident and view text and the unit's
        /// name.
        /// </summary>
        private void FillUserViews()
        {
            int iSize = 0;
            // The first pass sizes the array so the second pass can fill it with a running index.
            foreach (IdentInfo350_2010 identInfo in mReturnIdentInfo)
            {
                iSize = iSize + identInfo.units.Length;
            }

            mUserViews = new UserView350[iSize];
            int iIndex = 0;
            foreach (IdentInfo350_2010 identInfo in mReturnIdentInfo)
            {
                foreach (Einheit unit in identInfo.units)
                {
                    UserView350 userView = new UserView350();

                    userView.unit = unit;
                    userView.strUnit = Unit.GetUnitName(unit);
                    userView.dwIdent = identInfo.dwIdent;
                    userView.strViewIdent = identInfo.strViewIdent;

                    mUserViews[iIndex] = userView;
                    iIndex++;
                }
            }
        }

        /// <summary>
        /// Seeds all fake state; several steps depend on earlier ones, as noted below.
        /// </summary>
        private void InitFakeDevice1()
        {
            mReturnReadProtocolFileName = "TestData\\Protocol.xml";
            mReturnOnlineValuesFile = "TestData\\OnlineValues1.xls";
            mReturnPrintTexts = new string[] { "Dies ist", "mein Text", "der gedruckt wird", "auf vier Zeilen" };
            mReturnIsAlive = true;
            ReturnConnect = DeviceError.NoError;
            mDateTime = DateTime.Now;
            mReturnFirmwareVersion = "2.234";
            mReturnFreeMemory = 30;
            mPassword = "";
            mCountry = new Country350_2010();
            mCountry.ID = 1;
            mCountry.strLongName = "France";
            mCountry.strShortName = "FR";
            mDilutionFactor = 1;

            FuelData350_2010 Fuel1 = new FuelData350_2010();
            Fuel1.Name = "Zunder";
            Fuel1.O2Bezug = 3.4f;
            Fuel1.O2BezugDef = 5.0f;
            Fuel1.CO2Max = 15.4f;
            Fuel1.CO2MaxDef = 20f;

            FuelData350_2010 Fuel2 = new FuelData350_2010();
            Fuel2.Name = "Holzkohle";
            Fuel2.O2Bezug = 3f;
            Fuel2.O2BezugDef = 2.5f;
            Fuel2.CO2Max = 15.4f;
            Fuel2.CO2MaxDef = 10f;

            FuelData350_2010 mUsFuel= new FuelData350_2010();
            mUsFuel.Name = "to be defined";
            mUsFuel.O2Bezug = 1;
            mUsFuel.O2BezugDef = 2.5f;
            mUsFuel.CO2Max = 12.3f;
            mUsFuel.CO2MaxDef = 10f;
            // Eleven coefficients and eleven names, one per slot.
            mUsFuel.Coeff = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
            mUsFuel.CoeffName = new string[] { "c1", "c1", "c1", "c1", "c1", "c1", "c1", "c1", "c1", "c1", "c1" };
            mUsFuel.UserFuel = true;

            // This order fixes what GetCurrentFuelInfo and GetFuelTexts return.
            mFuelList = new FuelData350_2010[] { Fuel1, Fuel2,mUsFuel };
            
            ErrorState error1 = new ErrorState();
            error1.Number = 4711;
            error1.SubSystemID = 2;
            error1.Text = "boah, keine Ahnung .. 4711 halt";
            ErrorState error2 = new ErrorState();
            error2.Number = 4712;
            error2.SubSystemID = 2;
            error2.Text = "boah, keine Ahnung .. 4712 halt";

            mReturnErrorStates = new ErrorState[] { error1, error2 };

            Sensor350_2010 sensorO2 = new Sensor350_2010();
            sensorO2.CellType = CellTypes.CT_O2_USA;
            sensorO2.Name = "O2 can do";
            sensorO2.Unit = Einheit.UNIT_VOL_PERCENT;
            sensorO2.MaxValue = 100.0f;
            // Drawing a value here needs mRandom to exist already; the ReturnSensorData getter
            // replaces these values on each read anyway.
            sensorO2.ActualValue = RandomValueForSensor(sensorO2);

            Sensor350_2010 sensorCO2 = new Sensor350_2010();
            sensorCO2.CellType = CellTypes.CT_CO2IR;
            sensorCO2.Name = "CO2 IR";
            sensorCO2.MaxValue = 100;
            sensorCO2.Unit = Einheit.UNIT_PPM_DIV_BY_2;
            sensorCO2.ActualValue = RandomValueForSensor(sensorCO2);
            sensorCO2.Ist = 90;
            sensorCO2.Precision = 0;
            sensorCO2.VerdFaktor = 5;

            Sensor350_2010 sensorNO = new Sensor350_2010();
            sensorNO.CellType = CellTypes.CT_NO_EC;
            sensorNO.Name = "NO";
            sensorNO.MaxValue = 100;
            sensorNO.Unit = Einheit.UNIT_VOL_PERCENT;
            sensorNO.ActualValue = RandomValueForSensor(sensorNO);
            sensorNO.Ist = 1100;
            sensorNO.Precision = 0;
            sensorNO.VerdFaktor = 1;

            Sensor350_2010 sensorNO2 = new Sensor350_2010();
            sensorNO2.CellType = CellTypes.CT_NO2_CHEMICAL;
            sensorNO2.Name = "NO2";
            sensorNO2.MaxValue = 100;
            sensorNO2.Unit = Einheit.UNIT_VOL_PERCENT;
            sensorNO2.ActualValue = RandomValueForSensor(sensorNO2);
            sensorNO2.Ist = 1100;
            sensorNO2.Precision = 0;
            sensorNO2.VerdFaktor = 1;

            // Sensor order sets the column order of online values and of generated protocols.
            mReturnSensorData = new Sensor350_2010[] { sensorO2, sensorCO2, sensorNO, sensorNO2};

            mReturnCellVal = new float[] { 2.5f, 3.8f };
            mReturnProgramState = ProgramState.Terminated;

            IdentInfo350_2010 identInfo1 = new IdentInfo350_2010();
            identInfo1.units = new Einheit[2] { Einheit.UNIT_PPM, Einheit.UNIT_PPM_DIV_BY_2 };
            identInfo1.dwIdent = 12;
            identInfo1.strViewIdent = "AT";

            IdentInfo350_2010 identInfo2 = new IdentInfo350_2010();
            identInfo2.units = new Einheit[3] { Einheit.UNIT_VOL_PERCENT, Einheit.UNIT_MAX_VOL_PERCENT, Einheit.UNIT_TIME_MIN_SEC };
            identInfo2.dwIdent = 17;
            identInfo2.strViewIdent = "CO";

            // Has to be set before FillUserViews, which builds the user views from it.
            mReturnIdentInfo = new IdentInfo350_2010[] { identInfo1, identInfo2 };
            FillUserViews();

            AnalogChannel analogChannel = new AnalogChannel();
            analogChannel.InMin = 2.5f;
            analogChannel.InMax = 3.0f;
            mAnalogChannels = new AnalogChannel[] { analogChannel };

            mReturnAdditionalOnlineDigits = 2;

            ReturnMaxAllowedLocations = 15;

            // Three seeded locations numbered 1 to 3 in name, location and folder; RemoveLocations
            // matches their upper-cased folder and location text.
            mReturnGetAllLocations = new LocationDescr[3];
            for (int i = 0; i < mReturnGetAllLocations.Length; i++)
            {
                mReturnGetAllLocations[i] = new LocationDescr();
                mReturnGetAllLocations[i].strName = "Name " + (i + 1) ;
                mReturnGetAllLocations[i].strLocation = "Location " + (i + 1);
                mReturnGetAllLocations[i].strFolder = "Folder " + (i + 1);
            }

            // The first argument of each Add is the number the CanID setter later looks up; the
            // current messbox starts as the first entry of Values.
            m_Messboxes = new Messboxes(this);
            m_Messboxes.Add((UInt32)11, DeviceType.Obbera350v2_11, "12345", "Karl-Heinz");
            m_Messboxes.Add((UInt32)8, DeviceType.Obbera350_8, "12345", "Karl-Gustav 350BT");
            m_Messboxes.Add((UInt32)15, DeviceType.Obbera350Plus, "350xl", "Karl-Otto");
            m_Messboxes.Add((UInt32)1, DeviceType.Obbera350Plus, "4949494", "Karl, der Große 350SBT");
            mCurrentMessbox = m_Messboxes.Values[0];

            mProtocols = new Protocols(this);
            // Uses the DateTime property, so mDateTime must already be set earlier in this method;
            // the first seeded location becomes the protocol's location.
            Protocol protocol = new Protocol(mReturnGetAllLocations[0], DateTime,System.DateTime.Now);
            protocol.Type = 666;
            // Adds the one protocol object three times.
            Protocols.Add(protocol);
            Protocols.Add(protocol);
            Protocols.Add(protocol);

            // The array's runtime element type is LoggerProgramme2010; through array covariance,
            // storing any other LoggerProgramme type with SetLoggerPgm throws
            // ArrayTypeMismatchException.
            mloggerProgrammes = new LoggerProgramme2010[3];

            mloggerProgrammes[0] = new LoggerProgramme2010();
            mloggerProgrammes[0].startTime =  DateTime.Now;
            mloggerProgrammes[0].strName = "Prog0";
            mloggerProgrammes[1] = new LoggerProgramme2010();
            mloggerProgrammes[1].startTime = DateTime.Now;
            mloggerProgrammes[1].strName = "Prog1";
            mloggerProgrammes[2] = new LoggerProgramme2010();
            mloggerProgrammes[2].startTime = DateTime.Now;
            mloggerProgrammes[2].strName = "Prog2";
        }
        private float RandomValueForSensor(Sensor350_2010 sensor)
        {
            // Truncates MaxValue to int and returns an integer from 0 up to one below it, 0 to 99
            // for 100; a MaxValue that truncates to 0 yields 0, and one of -1 or less makes
            // Random.Next throw ArgumentOutOfRangeException.
            return mRandom.Next((int)sensor.MaxValue);
        }

        #endregion Privates
        #endregion Methods
    }
}

/*
 * Two load-device modules: a 330-family one whose device comes from FactoryObbera330, and a 2018
 * variant derived from it. Activate stores the database and sets a retry flag. OpenDevice then
 * reads the configuration from that database and asks the factory for a device, and a null result
 * clears the flag so that OpenDevice returns null until the next Activate; the 330 module sets the
 * flag again for any connection but BT300. The 2018 variant always opens over USB and keeps, per
 * DeviceID, the folder and location taken from the device, which its folder and system-ID
 * overrides return instead of the grid texts.
 */
namespace Obbera.Modul.Instrument
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    using Infragistics.Win.UltraWinGrid;

    using Obbera.Base;
    using DalmeRex;
    using ElnoRex;
    using ElnoRex.Obbera330General;
    using ElnoRex.Obbera330Factory;
    using Obbera.Base.Log;

    /// <summary>
    /// Load-device module for the 330 family; the concrete device is produced by FactoryObbera330
    /// and may be any subseries member, so device-specific behaviour is decided on DeviceType,
    /// family or reported name.
    /// </summary>
    public class LoadDeviceObbera330 : LoadDevice
    {
        protected ResourceManager m_rm = null;
        protected ProgramType     m_programType;
        private Database          m_database = null;
        /// <summary>
        /// Gates factory calls in OpenDevice; Activate sets it, a null device clears it, and any
        /// connection other than BT300 sets it again.
        /// </summary>
        private bool              m_bBTRetry = false;

        // General obbera 330  class instance
        // technically, this could be a obbera 330, obbera 335, obbera 340--obbera 350 subseries device
        private Obbera330General m_obbera330;

        /// <summary>
        /// Lets the 2018 subclass store and read the device kept in the private field.
        /// </summary>
        protected Obbera330General Obbera330
        {
            get { return m_obbera330; }
            set { m_obbera330 = value; }
        }

        public LoadDeviceObbera330()
        {
            m_rm = new ResourceManager("Obbera.Modul.Instrument.ModulInstrument", GetType().Assembly);

            Device = InstrumentIndex.Obbera330LoadBase;
        }

        /// <summary>
        /// Shown only when ShowModulParent allows it and the configuration flags the 330.
        /// </summary>
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            return ShowModulParent(programType, userRights, config) && config.IsObbera330;
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, System.EventArgs e)
        {
            this.OnLinkModul(ModulIndex.ConfigureObbera330);
        }

        # region "Show parent Modul"
        /// <summary>
        /// Records the program type once read rights are present, then hides the module in the
        /// Service program; any other type passes.
        /// </summary>
        protected bool ShowModulParent(ProgramType programType, UserRights userRights, Config config)
        {
            if ((userRights & UserRights.ReadInstruments) == 0)
                return false;

            m_programType = programType;

            if (m_programType == ProgramType.Service)
            {
                return false;
            }

            return true;
        }
        #endregion

        public override string GetCategory()
        {
            string strName = string.Empty;

            // Professional gets the 335 category text; Basic and every other type fall back to the
            // 330 text.
            switch (m_programType)
            {
                case ProgramType.Professional:
                    strName = Localize.GetText(m_rm, "CategoryObbera335"); break;
                case ProgramType.Basic:
                default:
                    strName = Localize.GetText(m_rm, "CategoryObbera330"); break;
            }

            return strName;
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameLoadDevice");
        }

        public override int GetIndex()
        {
            return (int)InstrumentIndex.Obbera330Load;
        }

        public override Bitmap GetBitmap()
        {
            return ((Bitmap)m_rm.GetObject("Obbera330LoadBitmap"));
        }

        public override int Activate(Panel panel, Database database)
        {
            m_database = database;
            m_bBTRetry = true;
            // Copies the type recorded by the last ShowModul that got past the rights check.
            ProgramType = m_programType;

            return base.Activate(panel, database);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }

        protected override ElnoRex.Device OpenDevice()
        {
            Config dbConfig = new Config(m_database);
            // The stored connection is a number cast to the enum, with "0" used when the key is
            // absent.
            Obbera330Connection con = (Obbera330Connection)Convert.ToInt32(dbConfig.getValue("Obbera330.Connection", "0"));
            // Only BT300 keeps a cleared flag: after one failed BT300 creation, OpenDevice returns
            // null until Activate sets it again, while other connections retry on every call.
            if (con != Obbera330Connection.BT300)
            {
                m_bBTRetry = true;
            }

            if (m_bBTRetry)
            {
                // Additional log-communication parameter.
                this.m_obbera330 = FactoryObbera330.CreateInstance(this.m_programType, con, dbConfig.LogCommunication, 0);
                if (this.m_obbera330 == null)
                    m_bBTRetry = false;

                return m_obbera330;
            }

            return null;
        }

        protected override string[] GetFuelNamesFromDevice()
        {
            // Fuel names are read from the device only for the Obbera330 family; an absent
            // FuelList gives an empty array rather than an exception.
            if (this.m_obbera330.Obbera330Family == Obbera330Family.Obbera330)
            {
                FuelData[] tabFuels = this.m_obbera330.FuelList ?? new FuelData[0];
                string[] tabFuelNames = new string[tabFuels.Length];

                for (int i = 0; i < tabFuels.Length; i++)
                    tabFuelNames[i] = tabFuels[i].Name;

                return tabFuelNames;
            }
            else
                return base.GetFuelNamesFromDevice();
        }

        public override bool IsConnectionAllowed()
        {                                    
            // The technical ComLyr1 type is refused by default.
            bool blnComOKReadFull = !(m_device.DeviceType == ElnoRex.InstrumentIndex.Obbera335336ComLyr1Technical); // it has only very limited information available

            string deviceName = this.Obbera330.Name;
            // Exact name match only; for these two names the result is replaced, e.g. "obbera 340"
            // gives false in Basic and true in Professional, even if the device type was refused
            // above.
            bool blnIsObbera340 = ((deviceName == "obbera 335") || (deviceName == "obbera 340"));
            if (blnIsObbera340) // it has only very limited functionality available
                blnComOKReadFull = (blnIsObbera340 && this.m_programType == ProgramType.Professional);    
            
            return blnComOKReadFull;
        }

        public override bool SetDeviceToNullAfterExceptionOccured
        {
            get { return true; }
        }

        /// <summary>
        /// A 330 of the first generation (not a 335 or 340) keeps no folders, so its locations are
        /// removed without one, whatever customer a row loaded in this visit shows.
        /// </summary>
        protected override string GetFolder(DataRow dataRow)
        {
            // Both conditions must hold: a name beginning "obbera 330" from another family still
            // takes the base folder.
            if (this.Obbera330.Name.StartsWith("obbera 330") && this.Obbera330.Obbera330Family == Obbera330Family.CLASSIC)
                return string.Empty;
            return base.GetFolder(dataRow);
        }

        protected override void SetObbera330_2010Columns()
        {
            // Any exception raised while relabelling is caught and ignored, so captions already
            // changed stay changed and the rest keep the base text.
            try
            {
                // Only these three device types get renamed captions for columns 3 to 5; other
                // types keep the base text.
                if (m_device.DeviceType == ElnoRex.InstrumentIndex.Obbera330_2010Winfree || m_device.DeviceType == ElnoRex.InstrumentIndex.Obbera320Winfree || m_device.DeviceType == ElnoRex.InstrumentIndex.Obbera335336ComLyr1Technical)
                {
                    OnLogMessage(LogType.Log, 100, "Connected to obbera 330_2010/320: change column headers");

                    m_dataListDevice.Columns[3].Text = Localize.GetText(_rm, "Column.Plant.Text");
                    m_dataListDevice.Columns[4].Text = Localize.GetText(_rm, "Column.Site.Text");
                    m_dataListDevice.Columns[5].Text = Localize.GetText(_rm, "Column.AddName.Text");
                }
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// LoadDevice Class for the OBBERA 300 (2018)
    /// </summary>
    public class LoadDeviceObbera300_2018 : LoadDeviceObbera330
    {
        #region "Constructor"

        public LoadDeviceObbera300_2018()
        {
            // The map must exist before rows are filled, since FillOneDataRow, GetFolder and
            // GetSystemID all read it.
            this.m_originalNamesOnDevice = new Dictionary<string, FolderAndLocation>();
            this.Device = InstrumentIndex.Obbera300_2018;
        }

        #endregion

        #region "Private Fields"

        private Database _database;
        /// <summary>
        /// A separate field from the base class's private flag of the same name; Activate sets it
        /// and a null device clears it.
        /// </summary>
        private bool m_bBTRetry = false;
        /// <summary>
        /// Keyed by the row's DeviceID text; holds the folder and location as the device reported
        /// or received them, not the "----" placeholders shown in the grid.
        /// </summary>
        private Dictionary<string, FolderAndLocation> m_originalNamesOnDevice;

        #endregion

        #region "Public Properties"
        #endregion

        #region "Public Methods"

        protected override string GetHeader()
        {
            return Localize.GetText(this.m_rm, "LoadDevice300");
        }

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            // Unlike the base, the type is recorded before the rights check and the Service
            // program is not excluded.
            m_programType = programType;
            bool bRetVal = config.IsObbera300_2018 && (((int)userRights & (int)UserRights.ReadInstruments) != 0);

            return bRetVal;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera300_2018");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameLoadDevice");
        }

        public override int GetIndex()
        {
            return (int)InstrumentIndex.Obbera300_2018Load;
        }

        public override Bitmap GetBitmap()
        {
            return ((Bitmap)m_rm.GetObject("Obbera300_2018LoadBitmap"));
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, System.EventArgs e)
        {
            this.OnLinkModul(ModulIndex.ConfigureObbera300_2018);
        }

        public override int Activate(Panel panel, Database database)
        {
            _database = database;
            m_bBTRetry = true;

            return base.Activate(panel, database);
        }

        protected override ElnoRex.Device OpenDevice()
        {
            Config dbConfig = new Config(_database);
            // The stored connection setting is not read; this variant always uses USB.
            Obbera330Connection con = Obbera330Connection.USB;

            if (m_bBTRetry)
            {
                // Additional log-communication parameter.
                this.Obbera330 = FactoryObbera330.CreateInstance(this.m_programType, con, dbConfig.LogCommunication, 0);
                // Once cleared, OpenDevice returns null on every call until Activate sets the flag
                // again.
                if (this.Obbera330 == null)
                    m_bBTRetry = false;

                return Obbera330;
            }

            return null;
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }

        protected override void SetObbera330_2010Columns()
        {
            // we have this functionality already present in the firmware of the instrument, so we do not need to implement this functionality here
            /* FW notes: 1) customer ID => folder
                         2) system ID => system ID
                         3) add name => identifier
            */
        }
        #endregion

        #region "Protected Methods"

        /// <summary>
        /// This has been added because the new folder structure also needs these field and it should be implemented this way
        /// </summary>
        protected override void ConfigureDeviceSpecificTableColumns(int iWidthFolder, int iWidthDescription)
        {
            //Create actual columns
            m_dataListDevice.AddColumn(_rm, "CustomerIDShown", -4, "Folder" /*Customer ID*/, Obbera.UI.Controls.TColumnOrder.String);
            m_dataListDevice.AddColumn(_rm, "CustomerName", -16, "SystemIDShown", Obbera.UI.Controls.TColumnOrder.String);
            m_dataListDevice.AddColumn(_rm, "SystemIDShown", -4, "SystemID" /*System ID*/, Obbera.UI.Controls.TColumnOrder.String);
            m_dataListDevice.AddColumn(_rm, "Description", -16, "Identifier", Obbera.UI.Controls.TColumnOrder.String);
            
            iColDeviceID = 10;

            /* FW notes: 1) customer ID => folder
                         2) system ID => system ID
                         3) add name => identifier
            */
        }

        /// <summary>
        /// This has been added because there are new fields in the new folder structure
        /// </summary>
        protected override void FillOneDataRow(ref DataRow dataRow, LocationDescr loc)
        {
            // A DeviceID that is not a string becomes null here, and ContainsKey then throws
            // ArgumentNullException.
            var idx = dataRow["DeviceID"] as string;

            // Removing an existing entry first lets a reload of the same DeviceID replace it
            // instead of making Add throw on a duplicate key.
            if (this.m_originalNamesOnDevice.ContainsKey(idx))
                this.m_originalNamesOnDevice.Remove(idx);

            this.m_originalNamesOnDevice.Add(idx, new FolderAndLocation { Folder = loc.strFolder, Location = loc.strLocation });
            dataRow["CanID"] = loc.CanID.ToString();            
            dataRow["IsActive"] = loc.IsActiveMeasurePlace ? "*" : "";

            // New folders and locations show "----" in the grid, while the map above keeps the
            // actual strFolder and strLocation; e.g. a new folder "A" shows "----" but GetFolder
            // returns "A".
            if (loc.FolderIsNew)
                dataRow["Folder"] = "----";
            else
                dataRow["Folder"] = loc.strFolder;

            // The SystemIDShown column carries the customer or company name, not the system ID.
            dataRow["SystemIDShown"] = loc.strCustomerOrCompanyName;

            if (loc.LocationIsNew)
                dataRow["SystemID"] = "----";
            else
                dataRow["SystemID"] = loc.strLocation;            
            
            dataRow["Identifier"] = loc.strLocationName;

            dataRow["Street"] = loc.strRoad;
            dataRow["ZIPCode"] = loc.strZIP;
            dataRow["City"] = loc.strCity;
        }

        protected override string GetFolder(DataRow dataRow)
        {
            var idx = dataRow["DeviceID"] as string;
            // Throws KeyNotFoundException for a DeviceID that no fill or transfer has recorded.
            return this.m_originalNamesOnDevice[idx].Folder;
        }

        protected override string GetSystemID(DataRow dataRow)
        {
            var idx = dataRow["DeviceID"] as string;
            // Same lookup as GetFolder, returning the stored location instead of the grid's
            // SystemID text.
            return this.m_originalNamesOnDevice[idx].Location;
        }

        public override bool IsConnectionAllowed()
        {
            // Only the Core2 device type may connect; device name and program type are not
            // considered here.
            return m_device.DeviceType == InstrumentIndex.Obbera330Core2 /* obbera 300-3 */;
        }

        protected override void PerformActualTransferToDeviceAndUpdateTable(DataTable dataTableDevice, LocationDescr loc, DataRow dataRowInsertDevice)
        {
            // In Professional the row's shown customer name and identifier are refreshed from the
            // location before the base transfer runs.
            if (this.m_programType == ProgramType.Professional)
            {
                dataRowInsertDevice["SystemIDShown"] = loc.strCustomerOrCompanyName;
                dataRowInsertDevice["Identifier"] = loc.strLocationName;
            }

            base.PerformActualTransferToDeviceAndUpdateTable(dataTableDevice, loc, dataRowInsertDevice);

            // DeviceID is read after the base transfer, and the entry is overwritten or added so
            // later GetFolder and GetSystemID calls see the names just sent.
            var idx = dataRowInsertDevice["DeviceID"] as string;
            var names = new FolderAndLocation { Folder = loc.strFolder, Location = loc.strLocation };

            if (this.m_originalNamesOnDevice.ContainsKey(idx))
            {
                this.m_originalNamesOnDevice[idx] = names;
            }
            else
            {
                this.m_originalNamesOnDevice.Add(idx, names);
            }
        }
        #endregion
    }
}

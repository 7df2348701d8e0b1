using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Infragistics.Win.Misc;

using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330;
using ElnoRex.Obbera350;
using ElnoRex.Obbera350_2010;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using Obbera.UI.Forms;

namespace Obbera.Modul.Instrument {
    /// <summary>
    /// Summary description for LoadDevice.
    /// </summary>
    public abstract class LoadDevice : Interface {
        #region Constants

        /// <summary>The column index of the column which contains the CAN ID in the device data list.</summary>
        protected const int iColDeviceCanId = 1;

        /// <summary>The column index of the column which contains the information about active status in the device data list.</summary>
        protected const int iColDeviceActive = 2;

        /// <summary>The column index of the column which contains the folder name in the device data list.</summary>
        protected const int iColDeviceFolder = 3;

        /// <summary>The column index of the column which contains the location name in the device data list.</summary>
        protected const int iColDeviceLocation = 4;

        /// <summary>The column index of the column which contains the description in the device data list.</summary>
        protected const int iColDeviceDescription = 5;

        /// <summary>The exception message in case that the user cancelled downloading objects.</summary>
        private const string USER_CANCELED = "user clicked cancel";

        /// <summary>The column index of the column which contains the customer ID as seen in the PC list.</summary>
        protected int iColCustomerIDShown = 3;

        /// <summary>The column index of the column which contains the system ID as know in the DB.</summary>
        protected int iColSystemID = 4;

        /// <summary>The column index of the column which contains the system ID as seen in the PC list.</summary>
        protected int iColSystemIDShown = 5;

        /// <summary>The column index of the column which contains the device ID.</summary>
        protected int iColDeviceID = 9;

        /// <summary>
        /// The maximum allowed length a location name can have.
        /// This value can get overwritten in the constructor of a device class, since not all devices support
        /// the maximum.
        /// </summary>
        private int m_iLocationNameLength = 20;

        #endregion

        /// <summary>
        /// Only the modul will access that, so I do not implement an interface
        /// </summary>
        protected DalmeRex.Config Config { get; set; }

        /// <summary>Constructor of LoadDevice.</summary>
        public LoadDevice() {
            // Initial state. Activate resets the read flag and the capacity again on every
            // activation.
            m_device = null;
            m_iDevice = 0;
            m_bLocationsRead = false;
            m_bInTimer = false;
            m_bAdding = false;
            m_bCancel = false;
            m_strActualSystemID = string.Empty;
            m_iMaxAllowedLocations = 400;
            _rm = new System.Resources.ResourceManager("Obbera.Modul.Instrument.ModulInstrument", typeof(LoadDevice).Assembly);

            // The delegate is created once so that the reader thread can marshal its result to the
            // UI through Invoke.
            m_ReadLocations = new ReadLocationsReady(this.ReadLocationsReadyMethod);
        }

        /// <summary>
        /// ResourceManager for Language-dependent access to resource strings.
        /// </summary>
        protected System.Resources.ResourceManager _rm;

        #region Properties

        /// <summary>Read access to the 'Device' property.</summary>
        protected int Device {
            get {
                return m_iDevice;
            }
            set {
                m_iDevice = value;
            }
        }

        /// <summary>
        /// The maximum name length which is allowed on this device.
        /// Because the software is also for old devices with different memory,
        /// the property needs to be settable, so that old devices can force a smaller memory
        /// (which are intended to be able to be modified with software).
        /// </summary>
        public int LocationNameLength {
            get { return m_iLocationNameLength; }
            set { m_iLocationNameLength = value; }
        }


        /// <summary>Read/write access to the 'ProgramType' property.</summary>
        protected Obbera.Base.ProgramType ProgramType {
            get {
                return m_programType;
            }
            set {
                m_programType = value;
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Sets the actual system which may be highlighted in the PC list given
        /// </summary>
        /// <param name="actualID">Actual system ID (SystemID) to be set</param>
        public override void SetActualSystem(string actualID) {
            m_strActualSystemID = actualID;
        }

        /// <summary>Returns if the modul can be used.</summary>
        /// <param name="programType">Program</param>
        /// <param name="userRights">Rights of the user</param>
        /// <returns></returns>
        public override bool ShowModul(Obbera.Base.ProgramType programType, UserRights userRights, DalmeRex.Config config) {
            this.Config = config;
            return true;
        }

        /// <summary>Activates the modul in the given panel.</summary>
        /// <param name="panel">Panel</param>
        /// <returns></returns>
        public override int Activate(Panel panel, DalmeRex.Database database) {
            _database = database;
            DalmeRex.Config config = new DalmeRex.Config(_database);
            m_bLocationsRead = false;
            // Default capacity until the connected device reports its own value.
            m_iMaxAllowedLocations = 400;

            // Change cursor
            Cursor.Current = Cursors.WaitCursor;

            panel.SuspendLayout();

            string s = GetHeader();

            m_modulPanel = panel;
            // Because of modulsystem logic first step is to set ModulHeader
            OnModulHeader(s);

            // Group of PC-Locations
            m_groupPC = new UltraGroupBox();
            m_groupPC.ViewStyle = GroupBoxViewStyle.Office2003;
            m_groupPC.Text = Localize.GetText(_rm, "Tab.LocationsPC.Text");
            m_groupPC.Hide();
            m_modulPanel.Controls.Add(m_groupPC);

            // Button for Search
            TButtonX buttonSearch = new TButtonX(_rm, "Search");
            buttonSearch.Left = 10;
            buttonSearch.Click += new EventHandler(FillLocations);
            m_groupPC.Controls.Add(buttonSearch);

            // Combobox for customer ID
            TLabel tLabel1 = new TLabel();
            tLabel1.Top = 22;
            tLabel1.Left = buttonSearch.Right + 15;
            tLabel1.Text = ((m_programType == Obbera.Base.ProgramType.KLM)
                              ? Localize.GetText(_rm, "Label.Plant.Text")
                              : Localize.GetText(_rm, "Label.CustomerID.Text"));
            m_groupPC.Controls.Add(tLabel1);
            buttonSearch.Top = tLabel1.Bottom + 1;

            m_textCustomerID = new TTextBox();
            m_textCustomerID.Top = buttonSearch.Top;
            m_textCustomerID.Left = buttonSearch.Right + 15;
            m_textCustomerID.Width = buttonSearch.Width;
            m_groupPC.Controls.Add(m_textCustomerID);

            // Combobox for customer last name
            TLabel tLabel3 = new TLabel();
            tLabel3.Top = tLabel1.Top;
            tLabel3.Left = m_textCustomerID.Right + 15;
            tLabel3.Text = Localize.GetText(_rm, "Label.CustomerName.Text");
            m_groupPC.Controls.Add(tLabel3);

            m_textCustomerName = new TTextBox();
            m_textCustomerName.Top = buttonSearch.Top;
            m_textCustomerName.Left = m_textCustomerID.Right + 15;
            m_textCustomerName.Width = buttonSearch.Width;
            m_groupPC.Controls.Add(m_textCustomerName);

            TLabel tLabel5 = new TLabel();
            tLabel5.Top = tLabel1.Top;
            tLabel5.Left = m_textCustomerName.Right + 15;
            tLabel5.Text = Localize.GetText(_rm, "Label.SystemID.Text");
            m_groupPC.Controls.Add(tLabel5);

            m_textSystemID = new TTextBox();
            m_textSystemID.Top = buttonSearch.Top;
            m_textSystemID.Left = m_textCustomerName.Right + 15;
            m_textSystemID.Width = buttonSearch.Width;
            m_groupPC.Controls.Add(m_textSystemID);

            TLabel tLabel7 = new TLabel();
            tLabel7.Top = tLabel1.Top;
            tLabel7.Left = m_textSystemID.Right + 15;
            tLabel7.Text = Localize.GetText(_rm, "Label.SystemName.Text");
            m_groupPC.Controls.Add(tLabel7);

            m_textSystemName = new TTextBox();
            m_textSystemName.Top = buttonSearch.Top;
            m_textSystemName.Left = m_textSystemID.Right + 15;
            m_textSystemName.Width = buttonSearch.Width;
            m_groupPC.Controls.Add(m_textSystemName);

            if( m_programType == Obbera.Base.ProgramType.KLM ) {
                tLabel3.Hide();
                m_textCustomerName.Hide();
                tLabel5.Hide();
                m_textSystemID.Hide();
                tLabel7.Left = m_textCustomerID.Right + 15;
                m_textSystemName.Left = m_textCustomerID.Right + 15;
            }

            // Button for add location to device
            m_buttonAddLocation = new TButtonX(_rm, "AddLocation");
            m_buttonAddLocation.Enabled = false;
            m_buttonAddLocation.Click += new System.EventHandler(this.OnAddLocationClick);
            m_groupPC.Controls.Add(m_buttonAddLocation);

            // Button for select all locations
            m_buttonSelectAll = new TButtonX(_rm, "SelectAll");
            m_buttonSelectAll.Enabled = true;
            m_buttonSelectAll.Click += new EventHandler(OnButtonSelectAll);
            m_groupPC.Controls.Add(m_buttonSelectAll);

            // Button for deselect all locations
            m_buttonDeselectAll = new TButtonX(_rm, "DeselectAll");
            m_buttonDeselectAll.Enabled = true;
            m_buttonDeselectAll.Click += new EventHandler(OnButtonDeselectAll);
            m_groupPC.Controls.Add(m_buttonDeselectAll);

            // Button to display system
            m_buttonDisplaySystem = new TButtonX(_rm, "DisplaySystem");
            m_buttonDisplaySystem.Enabled = true;
            m_buttonDisplaySystem.Click += new EventHandler(OnButtonDisplaySystem);
            m_groupPC.Controls.Add(m_buttonDisplaySystem);

            // Button to change to new system
            m_buttonChangeSystem = new TButtonX(_rm, "ChangeSystem");
            m_buttonChangeSystem.Enabled = false;
            m_buttonChangeSystem.Click += new EventHandler(OnButtonChangeSystem);
            m_groupPC.Controls.Add(m_buttonChangeSystem);

            // Data list for PC locations on the PC.
            m_dataListPC = new TDataList();
            m_dataListPC.CheckBoxes = true;
            m_dataListPC.MultiSelect = false;
            m_dataListPC.Location = new Point(10, buttonSearch.Bottom + 10);
            m_dataListPC.OrderColumn = (m_programType == Obbera.Base.ProgramType.KLM ? "CustomerIDShown" : "SystemIDShown");
            // The saved column layout is kept separately for each device number.
            m_dataListPC.Preferences = config.getValueLong("TDataList.PCLocationsV2" + m_iDevice, string.Empty);
            // The system that was current when the modul opened is preselected.
            m_dataListPC.SetSelection("SystemIDShown", m_strActualSystemID);
            m_dataListPC.selectionEvent += new TDataListSelectionEventHandler(OnSelectionLocationsChanged);
            m_dataListPC.viewEvent += new EventHandler(OnButtonDisplaySystem);
            m_dataListPC.changeEvent += new EventHandler(OnButtonChangeSystem);
            m_dataListPC.ItemCheck += new ItemCheckEventHandler(OnLocationPCCheck);
            
            TColumnOrder iColOrderCustomer = TColumnOrder.cNoSort;
            if (config.IsCustomerIDNumeric)
                iColOrderCustomer = TColumnOrder.cSortNum;

            TColumnOrder iColOrderSystem = TColumnOrder.cNoSort;
            if (config.IsSystemIDNumeric)
                iColOrderSystem = TColumnOrder.cSortNum;

            // Build columns for TDataListPC
            m_dataListPC.AddColumn(_rm, "Selected", -8, "Selection", TColumnOrder.cNoSort);
            if (m_programType == Obbera.Base.ProgramType.KLM) {
                m_dataListPC.AddColumn(_rm, "CustomerID", 0, "CustomerID", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "Plant", -12, "CustomerIDShown", iColOrderCustomer);
                m_dataListPC.AddColumn(_rm, "CustomerName", 0, "LastName", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "SystemID", 0, "SystemID", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "SystemIDShown", 0, "SystemIDShown", iColOrderSystem);
                m_dataListPC.AddColumn(_rm, "Description", -14, "Identifier", TColumnOrder.cNoSort);
                // These indices must match the AddColumn order above. In KLM, index 6 is the
                // Description column, which is backed by Identifier.
                this.iColCustomerIDShown = 2;
                this.iColSystemID = 4;
                this.iColSystemIDShown = 6;
            } else {
                m_dataListPC.AddColumn(_rm, "CustomerID", 0, "CustomerID", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "CustomerIDShown", -12, "CustomerIDShown", iColOrderCustomer);
                m_dataListPC.AddColumn(_rm, "CustomerName", -14, "LastName", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "SystemID", 0, "SystemID", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "SystemIDShown", -12, "SystemIDShown", iColOrderSystem);
                m_dataListPC.AddColumn(_rm, "Description", -14, "Identifier", TColumnOrder.cNoSort);
                this.iColCustomerIDShown = 2;
                this.iColSystemID = 4;
                this.iColSystemIDShown = 5;
            }

            m_dataListPC.AddColumn(_rm, "Street", -14, "Street", TColumnOrder.cNoSort);
            if (Address.IsZIPBeforeCity()) {
                m_dataListPC.AddColumn(_rm, "ZIPCode", -8, "ZIPCode", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "City", -14, "City", TColumnOrder.cNoSort);
            } else {
                m_dataListPC.AddColumn(_rm, "City", -14, "City", TColumnOrder.cNoSort);
                m_dataListPC.AddColumn(_rm, "ZIPCode", -8, "ZIPCode", TColumnOrder.cNoSort);
            }

            // Read customers from Database.
            FillLocations(this, EventArgs.Empty);

            m_groupPC.Controls.Add(m_dataListPC);

            // Group of Locations on the device
            m_groupDevice = new UltraGroupBox();
            m_groupDevice.ViewStyle = GroupBoxViewStyle.Office2003;
            m_groupDevice.Text = Localize.GetText(_rm, "Tab.LocationsDevice.Text");
            m_groupDevice.Hide();
            m_modulPanel.Controls.Add(m_groupDevice);

            // Data list for locations on device
            m_dataListDevice = new TDataList();
            m_dataListDevice.Hide();
            m_dataListDevice.CheckBoxes = true;
            m_dataListDevice.MultiSelect = false;
            m_dataListDevice.Preferences = config.
                getValueLong("TDataList.DeviceLocations" + m_iDevice, string.Empty);
            m_dataListDevice.deleteEvent += new EventHandler(OnButtonDelete);
            m_dataListDevice.ItemCheck += new ItemCheckEventHandler(OnLocationDeviceCheck);
            m_dataListDevice.ItemChecked += OnLocationDeviceChecked;

            int iWidthFolder = -20;
            int iWidthDescription = -20;
            int iWidthCity = -15;
            int iWidthZIP = -15;
            int iWidthStreet = -15;
            // For 314 and 350 these device-list columns get zero width.
            if (m_iDevice == 314 || m_iDevice == 350) {
                iWidthFolder = 0;
                iWidthDescription = 0;
                iWidthCity = 0;
                iWidthZIP = 0;
                iWidthStreet = 0;
            }

            // Build columns for TDataListDevice. Be aware that column "DeviceID"
            // is used for internal purpose to save the sequence of "Obbera 330"
            // locations.
            // Include the CAN ID in the list.
            if (m_iDevice == 3502010) {
                // For 3502010 the CAN ID column is visible. For other devices it has zero width.
                m_dataListDevice.AddColumn(_rm, "Selected", -5, "Selected", TColumnOrder.cNoSort);
                m_dataListDevice.AddColumn(_rm, "CanID", -5, "CanID", TColumnOrder.cSortNum);
            } else {
                m_dataListDevice.AddColumn(_rm, "Selected", -10, "Selected", TColumnOrder.cNoSort);
                m_dataListDevice.AddColumn(_rm, "CanID", 0, "CanID", TColumnOrder.cSortNum);
            }

            m_dataListDevice.AddColumn(_rm, "IsActive", -5, "IsActive", TColumnOrder.cSortNum);

            this.ConfigureDeviceSpecificTableColumns(iWidthFolder, iWidthDescription);

            m_dataListDevice.AddColumn(_rm, "Street", iWidthStreet, "Street", TColumnOrder.cNoSort);
            if (Address.IsZIPBeforeCity()) {
                m_dataListDevice.AddColumn(_rm, "ZIPCode", iWidthZIP, "ZIPCode", TColumnOrder.cNoSort);
                m_dataListDevice.AddColumn(_rm, "City", iWidthCity, "City", TColumnOrder.cNoSort);
            } else {
                m_dataListDevice.AddColumn(_rm, "City", iWidthCity, "City", TColumnOrder.cNoSort);
                m_dataListDevice.AddColumn(_rm, "ZIPCode", iWidthZIP, "ZIPCode", TColumnOrder.cNoSort);
            }

            // DeviceID ties list items to table rows for deletion.
            m_dataListDevice.AddColumn(_rm, "DeviceID", 0, "DeviceID", TColumnOrder.cSortNum);

            // The column names here must match those used by FillOneDataRow, AddLocationToDevice
            // and FindLocationOnDevice.
            m_dataSetDevice = new System.Data.DataSet("DataSetRead");
            System.Data.DataTable dataTable = new System.Data.DataTable("Read");
            dataTable.Columns.Add("Selected", typeof(string));
            dataTable.Columns.Add("CanID", typeof(string));
            dataTable.Columns.Add("IsActive", typeof(string));
            dataTable.Columns.Add("Folder", typeof(string));
            dataTable.Columns.Add("SystemID", typeof(string));
            dataTable.Columns.Add("SystemIDShown", typeof(string));
            dataTable.Columns.Add("Identifier", typeof(string));
            dataTable.Columns.Add("Street", typeof(string));
            dataTable.Columns.Add("ZIPCode", typeof(string));
            dataTable.Columns.Add("City", typeof(string));
            dataTable.Columns.Add("DeviceID", typeof(string));
            m_dataSetDevice.Tables.Add(dataTable);
            m_dataListDevice.DataSet = m_dataSetDevice;

            m_groupDevice.Controls.Add(m_dataListDevice);

            // Infobox in device list
            m_infoBox = new TInfoBox();
            m_infoBox.ButtonText = Localize.GetText(_rm, "Button.ConfigureInstrument.Text");
            m_infoBox.Click += new EventHandler(this.OnButtonConfigureInstrumentClicked);
            // The configure button in the info box is shown only when a device cannot be used.
            m_infoBox.ShowButton = false;
			m_infoBox.Text = Localize.GetText(_rm, "Infobox.ConnectDevice.Text");
            m_groupDevice.Controls.Add(m_infoBox);

            // Button for delete a location on the device.
            m_buttonDelete = new TButtonX(_rm, "DeleteLocation");
            m_buttonDelete.Enabled = false;
            m_buttonDelete.Click += new EventHandler(OnButtonDelete);
            m_groupDevice.Controls.Add(m_buttonDelete);

            // Button for select all locations.
            m_buttonSelectAllDelete = new TButtonX(_rm, "SelectAll");
            m_buttonSelectAllDelete.Enabled = false;
            m_buttonSelectAllDelete.Click += new EventHandler(OnButtonSelectAllDelete);
            m_groupDevice.Controls.Add(m_buttonSelectAllDelete);

            // Button for deselect all locations.
            m_buttonDeselectAllDelete = new TButtonX(_rm, "DeselectAll");
            m_buttonDeselectAllDelete.Enabled = false;
            m_buttonDeselectAllDelete.Click += new EventHandler(OnButtonDeselectAllDelete);
            m_groupDevice.Controls.Add(m_buttonDeselectAllDelete);

            // Button for activating the measuring point on the 3700.
            m_buttonActivateMeasplace = new TButtonX(_rm, "ActivateMeasplace");
            m_buttonActivateMeasplace.Enabled = false; // for now, disabled w/o device.
            // The activate button is shown only for index 3700. Once connected, OnTimer sets its
            // visibility again from IsActivateButtonVisible.
            m_buttonActivateMeasplace.Visible = (this.GetIndex()==3700);
            m_buttonActivateMeasplace.Click += new EventHandler(OnButtonActivateMeasplace);
            m_groupDevice.Controls.Add(m_buttonActivateMeasplace);

            // Lays out once before the resize handler is attached.
            this.OnResize(this, null);
            m_modulPanel.Resize += new EventHandler(OnResize);

            // If opening fails here, OnTimer keeps retrying.
            m_device = this.OpenDevice();
            if (m_device != null) {
                m_device.LogMessage += new Log.LogEvent(this.OnLogMessage);
            }

            m_bInTimer = false;

            m_usbNotifier = new USBNotifier();
            // USB arrival and removal run the same check as the timer at once, instead of waiting
            // for the next tick.
            m_usbNotifier.Arrived += new EventHandler(OnTimer);
            m_usbNotifier.Removed += new EventHandler(OnTimer);

            m_timer = new Timer();
            // The first attempt comes after 100 ms. Later intervals are set by OnTimer.
            m_timer.Interval = 100;
            m_timer.Enabled = true;
            m_timer.Tick += new EventHandler(OnTimer);

            m_modulPanel.ResumeLayout();

            m_groupPC.Show();
            m_groupDevice.Show();

            Cursor.Current = Cursors.Default;

            return 0;
        }

        /// <summary>
        /// Performs the device-specific columns for the device list (generic class creates PC list)
        /// </summary>
        /// <param name="iWidthFolder">Width of the folder/customer column</param>
        /// <param name="iWidthDescription">Width of the system name column</param>
        protected virtual void
        ConfigureDeviceSpecificTableColumns(int iWidthFolder, int iWidthDescription) {
            switch (m_programType) {
                case ProgramType.KLM:
                    m_dataListDevice.AddColumn(_rm, "Plant", iWidthFolder, "Folder", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "Description", -20, "SystemID", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "Unused", 0, "Identifier", TColumnOrder.cNoSort); // Not used in KLM
                    break;
                case ProgramType.EMU:
                    m_dataListDevice.AddColumn(_rm, "CustomerIDShown", -15, "Folder", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "SystemIDShown", -15, "SystemID", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "Description", iWidthDescription, "Identifier", TColumnOrder.cNoSort);
                    break;
                case ProgramType.HVAC:
                default:
                    m_dataListDevice.AddColumn(_rm, "CustomerIDShown", 0, "Folder", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "SystemIDShown", -20, "SystemID", TColumnOrder.cNoSort);
                    m_dataListDevice.AddColumn(_rm, "Description", iWidthDescription, "Identifier", TColumnOrder.cNoSort);
                    break;
            }

        }

        /// <summary>
        /// Updates the header for this dialog depending on the selected device
        /// </summary>
        /// <returns>Text for the header</returns>
        protected virtual string GetHeader() {
            string s = "device unknown" + m_iDevice;
            switch (m_iDevice) {
                case 314:
                    s = Localize.GetText(_rm, "LoadDevice314");
                    break;
                case 330:
                    if (m_programType == Obbera.Base.ProgramType.KLM) {
                        s = Localize.GetText(_rm, "LoadDevice335");
                    } else {
                        s = Localize.GetText(_rm, "LoadDevice330");
                    }
                    break;
                case 320:
                    if (m_programType == Obbera.Base.ProgramType.KLM) {
                        s = Localize.GetText(_rm, "LoadDevice335");
                    } else {
                        s = Localize.GetText(_rm, "LoadDevice330");
                    }
                    break;
                case 350:
                case 3502010:
                    s = Localize.GetText(_rm, "LoadDevice350");
                    break;
                case 560:
                    s = Localize.GetText(_rm, "LoadDevice560");
                    break;
                default:
                    break;
            }

            return s;
        }

        /// <summary>
        /// Adjusts the state of the button reflecting the user's selection action.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The item-checked event.</param>
        private void OnLocationDeviceChecked(object sender, ItemCheckedEventArgs e) {
            if (m_dataListDevice.CheckedItems != null && m_dataListDevice.CheckedItems.Count > 0) {
                // The activate button starts enabled only when the device supports activation. The
                // loop may disable it again.
                m_buttonActivateMeasplace.Enabled = IsActivateButtonVisible;

                //test if the 3 digit canid is checked twice.
                IList<int> canIds=new List<int>();
                for (int i = 0; i < m_dataListDevice.CheckedItems.Count; i++) // check on device data
                {
                    // Sub-item 1 is the CAN ID column (iColDeviceCanId). Activation is allowed
                    // only when every checked location lies on a box that supports it and no CAN
                    // ID appears twice, because a box can have only one active location.
                    int iCanId = Int32.Parse(m_dataListDevice.Items[m_dataListDevice.CheckedItems[i].Index].SubItems[1].Text);
                    if (IsActivateButtonVisible && !IsActivationPossibleOnThisBox(iCanId)) {
                        m_buttonActivateMeasplace.Enabled = false;
                        return;
                    }

                    if (!canIds.Contains(iCanId))
                        canIds.Add(iCanId);
                    else {
                        m_buttonActivateMeasplace.Enabled = false;
                        return;
                    }
                }
            } else {
                m_buttonActivateMeasplace.Enabled = false;
            }
        }

        protected virtual bool IsActivationPossibleOnThisBox(int iCanId) {
            throw new NotImplementedException("IsActivationPossible");
        }

        /// <summary>
        /// Activates the selected Measuring point on the device.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event for the button.</param>
        private void OnButtonActivateMeasplace(object sender, EventArgs e) {
            // Change cursor
            Cursor.Current = Cursors.WaitCursor;

            try {
                for (int i = 0; i < m_dataListDevice.CheckedItems.Count; i++) {
                    // Device rows are addressed by the list item's index, so the list and the
                    // table must be in the same order.
                    DataRow dataRow = m_dataSetDevice.Tables["Read"].Rows[m_dataListDevice.CheckedItems[i].Index];
                    LocationDescr location = new LocationDescr();
                    location.strLocation = m_dataListDevice.Items[m_dataListDevice.CheckedItems[i].Index].SubItems[4].Text;
                    location.strFolder = m_dataListDevice.Items[m_dataListDevice.CheckedItems[i].Index].SubItems[3].Text;
                    location.CanID = Int32.Parse(m_dataListDevice.Items[m_dataListDevice.CheckedItems[i].Index].SubItems[1].Text);
                    this.SetActiveLocation(location);

                    // update PC list without de-sync needing to re-read everything.
                    foreach(ListViewItem li in m_dataListDevice.Items) {
                        if (Int32.Parse(li.SubItems[1].Text) == location.CanID) {
                            // only a checked element can become active!
                            if (m_dataListDevice.CheckedItems.Contains(li))
                                li.SubItems[2].Text = "*";
                            else
                                li.SubItems[2].Text = "";
                            m_dataSetDevice.Tables["Read"].Rows[li.Index]["IsActive"] = li.SubItems[2].Text;
                        }
                    }
                }
            } catch (DeviceException) {
                Cursor.Current = Cursors.Default;
                // The loop stops at the first device error. Locations activated before it stay
                // active.
                Obbera.UI.Errors.Error.showError(_rm, 17039);
            }


            Cursor.Current = Cursors.Default;
        }

        protected virtual void SetActiveLocation(LocationDescr location) {
            throw new NotImplementedException("SetActiveLocation");
        }

        /// <summary>Deactivates the modul.</summary>
        /// <returns></returns>
        public override bool Deactivate() {
            // Leaving the modul is refused while locations are being added.
            if (m_bAdding) {
                return false;
            }

            // Wait until modul is not in Timer
            int i = 0;
            // Waits while a timer or device operation is running. Each wait shows a dialog, and
            // the modul refuses to close after about 31 rounds.
            while (m_bInTimer) {
                WaitUSBDialog waitUSBDialog = new WaitUSBDialog();
                waitUSBDialog.ShowDialog();

                i++;
                if (i > 30) {
                    return false;
                }
            }
            // Handlers are detached before anything is disposed, so no tick or USB event runs
            // against released controls.
            m_modulPanel.Resize -= new EventHandler(OnResize);
            m_timer.Enabled = false;
            m_usbNotifier.Arrived -= new EventHandler(OnTimer);
            m_usbNotifier.Removed -= new EventHandler(OnTimer);
            m_timer.Tick -= new EventHandler(OnTimer);

            if (m_device != null) {
                m_device.Dispose();
            }
            m_device = null;

            DalmeRex.Config config = new DalmeRex.Config(_database);
            // Column preferences are saved under keys that include the device number, before the
            // lists are disposed.
            config.setValueLong("TDataList.PCLocationsV2" + m_iDevice,
                                 m_dataListPC.Preferences);
            config.setValueLong("TDataList.DeviceLocations" + m_iDevice,
                                  m_dataListDevice.Preferences);

            m_usbNotifier.Dispose();
            m_usbNotifier = null;

            m_modulPanel.Controls.Clear();

            m_groupPC.Dispose();
            m_groupDevice.Dispose();
            m_buttonAddLocation.Dispose();
            m_buttonSelectAll.Dispose();
            m_buttonDeselectAll.Dispose();
            m_buttonDisplaySystem.Dispose();
            m_buttonChangeSystem.Dispose();
            m_buttonDelete.Dispose();
            m_buttonSelectAllDelete.Dispose();
            m_buttonDeselectAllDelete.Dispose();
            m_buttonActivateMeasplace.Dispose();
            m_dataListDevice.Dispose();

            m_buttonAddLocation = null;
            m_buttonSelectAll = null;
            m_buttonDeselectAll = null;
            m_buttonDisplaySystem = null;
            m_buttonChangeSystem = null;
            m_buttonDelete = null;
            m_buttonSelectAllDelete = null;
            m_buttonActivateMeasplace = null;
            m_buttonDeselectAllDelete = null;
            m_dataListPC = null;
            m_dataListDevice = null;
            m_groupPC = null;
            m_groupDevice = null;
            m_timer = null;
            m_device = null;
            m_dataSetDevice = null;
            m_infoBox = null;

            return true;
        }

        /// <summary>
        /// Performs a resize of all controls.
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="e">Arguments the message</param>
        private void OnResize(object sender, EventArgs e) {
            // Group of PC-Locations
            m_groupPC.Left = 5;
            m_groupPC.Top = 10;
            m_groupPC.Width = m_modulPanel.Width - 2 * 8;
            m_groupPC.Height = m_modulPanel.Height / 2 - 20;

            m_buttonAddLocation.Left = 10;
            m_buttonAddLocation.Top = m_groupPC.Height - 40;
            m_buttonSelectAll.Left = m_buttonAddLocation.Right + 15;
            m_buttonSelectAll.Top = m_buttonAddLocation.Top;
            m_buttonDeselectAll.Left = m_buttonSelectAll.Right + 15;
            m_buttonDeselectAll.Top = m_buttonAddLocation.Top;
            m_buttonDisplaySystem.Left = m_buttonDeselectAll.Right + 15;
            m_buttonDisplaySystem.Top = m_buttonAddLocation.Top;
            m_buttonChangeSystem.Left = m_buttonDisplaySystem.Right + 15;
            m_buttonChangeSystem.Top = m_buttonAddLocation.Top;

            m_dataListPC.Width = m_groupPC.Width - 26;
            m_dataListPC.Height = m_buttonAddLocation.Top - m_dataListPC.Top - 10;

            // Group of Locations on the device
            m_groupDevice.Left = m_groupPC.Left;
            m_groupDevice.Top = m_groupPC.Bottom + 20;
            m_groupDevice.Width = m_modulPanel.Width - 2 * 8;
            m_groupDevice.Height = m_modulPanel.Height - m_groupDevice.Top - 10;

            m_buttonDelete.Left = 10;
            m_buttonDelete.Top = m_groupDevice.Height - 40;
            m_buttonSelectAllDelete.Left = m_buttonDelete.Right + 15;
            m_buttonSelectAllDelete.Top = m_buttonDelete.Top;
            m_buttonDeselectAllDelete.Left = m_buttonSelectAll.Right + 15;
            m_buttonDeselectAllDelete.Top = m_buttonDelete.Top;
            m_buttonActivateMeasplace.Left = m_buttonDeselectAllDelete.Right + 15;
            m_buttonActivateMeasplace.Top = m_buttonDelete.Top;

            m_dataListDevice.Left = 10;
            m_dataListDevice.Top = 30;
            m_dataListDevice.Width = m_groupDevice.Width - 26;
            m_dataListDevice.Height = m_buttonDelete.Top - m_dataListDevice.Top - 10;

            m_infoBox.Bounds = m_dataListDevice.Bounds;
        }

        /// <summary>
        /// Called frequently to check the latest conditions for connecing the device.
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="e">Arguments for the message/event.</param>
        private void OnTimer(object sender, EventArgs e) {
            // Re-entrancy guard. The add, delete and read paths also set m_bInTimer, so the timer
            // never talks to the device while another operation is using it.
            if (m_bInTimer) {
                return;
            }

            if (!m_bLocationsRead) {
                // Try to open the device.
                try {
                    m_bInTimer = true;
                    if (m_device == null) {
                        using (new ObberaWaitCursor(false)) {
                            m_device = OpenDevice();
                            if (m_device == null) {
                                throw (new Exception(Localize.GetText(_rm, "Infobox.NoConnection.Text")));
                            }
                            m_device.LogMessage += new Obbera.Base.Log.LogEvent(this.OnLogMessage);
                        }
                    }

                    // Connect comes first, then the clock sync, then the permission check.
                    // IsConnectionAllowed can depend on information that becomes available only
                    // after connecting.
                    m_device.Connect();

                    m_device.SynchronizeTime();

                    // Check if device is allowed to use in current context
                    // (i.e. Obbera350 is not allowed in EMU mode).
                    // First, we need some device information
                    if (!IsConnectionAllowed()) {
                        m_infoBox.ShowButton = true;
                        m_infoBox.Text = Localize.GetText(_rm, "Info.DeviceNotSupported.Text");
                        m_device.Disconnect();
                        m_bInTimer = false;
                        // While the device is unsupported, the next attempt is made after 5
                        // seconds instead of 100 ms.
                        m_timer.Interval = 5000;
                        return;
                    }

                    m_buttonActivateMeasplace.Visible = IsActivateButtonVisible;
                    m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;

                    m_device.IsAlive();

                    m_infoBox.ShowButton = false;
                    m_infoBox.Text = Localize.GetText(_rm, "Infobox.ReadLocations.Text");

                    // Start the location-downloader thread
                    System.Threading.ThreadPool.QueueUserWorkItem(this.ReadLocationThread, Obbera.Base.Localize.Language);
                    // After the read has been started, ticks fall into the liveness branch once
                    // m_bLocationsRead is set. Until then m_bInTimer stays true and later ticks
                    // return early.
                    m_timer.Interval = 1000;

                } catch (Exception ex) {
                    m_infoBox.ShowButton = true;
                    m_infoBox.Text = ex.Message;
                    if (m_device != null) {
                        m_device.Disconnect();
                        // Derived classes decide through SetDeviceToNullAfterExceptionOccured
                        // whether a failed device object is kept or recreated by OpenDevice on the
                        // next tick.
                        if (SetDeviceToNullAfterExceptionOccured) {
                            m_device = null;
                        }
                    }
                    m_bInTimer = false;
                    m_timer.Interval = 5000;
                    return;
                }
            } else {
                // If device has been disconnected in our back, cancel.
                m_bInTimer = true;
                try {
                    // Liveness check while locations are shown. On failure the device list and the
                    // data set are cleared and m_bLocationsRead is reset, so the next successful
                    // tick reads everything again.
                    m_device.IsAlive();
                } catch {
                    m_device.Disconnect();
                    m_infoBox.ShowButton = true;
                    m_infoBox.Text = Localize.GetText(_rm, "Infobox.Disconnected.Text");
                    m_dataSetDevice.Clear();
                    m_dataListDevice.Items.Clear();
                    m_bLocationsRead = false;
                    m_buttonAddLocation.Enabled = false;
                    m_buttonDelete.Enabled = false;
                    m_dataListDevice.Hide();
                    m_infoBox.Show();
                    m_timer.Interval = 5000;
                }
                m_bInTimer = false;
            }
            return;
        }

        /// <summary>
        /// Determines if connecting the device is allowed.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public virtual bool IsConnectionAllowed() {
            return true;
        }

        /// <summary>
        /// True if the activate button is visible   
        /// </summary>
        protected virtual bool IsActivateButtonVisible  {
            get {
                return false;
            }
        }

        /// <summary>
        /// This function must be overridden in order to factory-create the instrument object.
        /// </summary>
        protected virtual ElnoRex.Device OpenDevice() {
            switch (m_iDevice) {
                case 314:
                    DalmeRex.Config config314 = new DalmeRex.Config(_database);
                    return new Obbera350(config314.Connection350, true,
                                        (Country350) config314.Country350,
                                        config314.LogCommunication);
                case 350:
                    DalmeRex.Config config = new DalmeRex.Config(_database);
                    return new Obbera350(config.Connection350, false,
                        (Country350) config.Country350, config.LogCommunication);
                default:
                    return null;
            }
        }


        /// <summary>
        /// Call asynchron to read locations from obbera 350 device into list
        /// 
        /// Since the instrument objects are no threadsafe (from 475 over 480 to 6380)
        /// the waitcursor also needs to be changed here.
        /// </summary>
        /// <param name="obj"></param>
        private void ReadLocationThread(object obj) {
            // Show WaitCursor because of threading.
            Cursor.Current = Cursors.WaitCursor;
            Application.UseWaitCursor = true;

            // The culture handed over from the UI thread is applied so that localized messages
            // created on this thread use the user's language.
            Obbera.Base.Localize.Language = (CultureInfo) obj;
            int max = 0;

            try {
                string strName = m_device.Name;

                // The device reports its own capacity. This value replaces the default of 400 and
                // is used by the capacity check when adding.
                m_iMaxAllowedLocations = m_device.MaxAllowedLocations;
                LocationDescr[] locations = m_device.GetAllLocations();

                m_dataSetDevice.Clear();
                System.Data.DataTable dataTable = m_dataSetDevice.Tables["Read"];
                max = locations.Length;
                for (int i = 0; i < max; i++) {
                    DataRow dataRow = dataTable.NewRow();
                    // DeviceID is the row's position in the read order, stored as text. Deletion
                    // later matches list items to table rows by this value, so it must be unique
                    // within the table.
                    dataRow["DeviceID"] = i;
                    FillOneDataRow(ref dataRow, locations[i]);
                    dataTable.Rows.Add(dataRow);
                }
                m_bLocationsRead = true;
            } catch (DeviceException e) {
                // Error
                m_bInTimer = false;
                m_device.Disconnect();
                if (e.DeviceError == DeviceError.NotOperable) {
                    // A NotOperable error stops the timer for good. No further connection attempts
                    // are made until the modul is activated again.
                    m_timer.Enabled = false;
                }
                if (m_dataListDevice != null) {
                    // Results are passed back through Invoke so that controls are touched only on
                    // the UI thread (through the list's parent: Mono runs Invoke on the calling
                    // thread while the hidden list has no window). The null check covers the case
                    // where Deactivate has already released the list.
                    m_dataListDevice.Parent.Invoke(m_ReadLocations, new object[] {e.Message});
                }
                return;
            } catch (Exception e) {
                // Error
                m_bInTimer = false;
                m_device.Disconnect();
                if (m_dataListDevice != null) {
                    m_dataListDevice.Parent.Invoke(m_ReadLocations, new object[] { e.Message });
                }
                return;
            }
            m_bInTimer = false;
            if (m_dataListDevice != null) {
                // An empty info text signals success, and ReadLocationsReadyMethod then shows the
                // list instead of the info box.
                m_dataListDevice.Parent.Invoke(m_ReadLocations, new object[] {string.Empty});
            }
            Application.UseWaitCursor = false;
        }

        /// <summary>
        /// Writes device location data into a data set to display and handle on the UI.
        /// </summary>
        /// <param name="dataRow">Data row within a data set to which the location name and
        /// sometimes folder name (if applicable), and can ID are written.</param>
        /// <param name="loc">Location to write.</param>
        protected virtual void FillOneDataRow(ref DataRow dataRow, LocationDescr loc) {
            dataRow["CanID"] = loc.CanID.ToString();
            dataRow["IsActive"] = (loc.IsActiveMeasurePlace ? "*" : "");
            dataRow["Folder"] = loc.strFolder;
            dataRow["SystemID"] = loc.strLocation;
            dataRow["Identifier"] = loc.strName;
            dataRow["Street"] = loc.strRoad;
            dataRow["ZIPCode"] = loc.strZIP;
            dataRow["City"] = loc.strCity;
        }

        /// <summary>
        /// This another delegate of ReadLocationThread. This function is called if
        /// thread has finished reading locations.
        /// </summary>
        /// <param name="strInfoText">Info text</param>
        private void ReadLocationsReadyMethod(string strInfoText) {
            // Rebinding the data set makes rows filled on the worker thread visible in the list.
            m_dataListDevice.DataSet = m_dataSetDevice;

            if (strInfoText.Length > 0) {
                // Show infobox.
                m_infoBox.Text = strInfoText;
                m_infoBox.Show();
                m_dataListDevice.Hide();
            } else {
                // Show list with locations.
                m_infoBox.Hide();
                m_dataListDevice.Show();
                // Configure Obbera330/2010 special columns
                this.SetObbera330_2010Columns();
            }

            // Activate "Add locations button"
            int iMax = m_dataListPC.Items.Count;
            // The add button is enabled when any PC row is already checked, since checks made
            // before the read finished were ignored.
            for (int i = 0; i < iMax; i++) {
                if (m_dataListPC.Items[i].Checked) {
                    m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;
                }
            }

            // Activate selection and deselectio for all locations
            if (m_dataListDevice.Items.Count > 0 && strInfoText.Length == 0) {
                m_buttonSelectAllDelete.Enabled = true;
                m_buttonDeselectAllDelete.Enabled = true;
            }

            SetObbera330_2010Columns();
        }

        /// <summary>
        /// Reads locations from database into the corresponding list.
        /// </summary>
        /// <param name="sender">Sender to use.</param>
        /// <param name="e">Event arguments to use.</param>
        private void FillLocations(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            // Build a filtered SQL statement depending on user's inputs.
            Obbera.Base.FieldList fieldList = new Obbera.Base.FieldList();
            fieldList.AddField("Customer.CustomerIDShown", m_textCustomerID.Text);
            fieldList.AddField("Customer.LastName", m_textCustomerName.Text);
            fieldList.AddField("System.SystemIDShown", m_textSystemID.Text);
            fieldList.AddField("System.Identifier", m_textSystemName.Text);

            string strQuery =
                "SELECT System.Selection, System.SystemID, System.SystemIDShown, System.CustomerID, Customer.CustomerIDShown, Customer.LastName, System.Identifier, ";
            if (m_programType == Obbera.Base.ProgramType.KLM) {
                strQuery += "Customer.Street, Customer.ZIPCode, Customer.City";
            } else {
                strQuery += "System.Street, System.ZIPCode, System.City";
            }
            strQuery += " FROM Customer, System ";

            // True until the first non-empty filter has been written. It decides whether the next
            // condition opens with WHERE or is chained with AND. Empty filter fields add no
            // condition.
            bool b = true;
            for (int i = 0; i < fieldList.Count; i++) {
                if (fieldList.GetField(i).Length > 0) {
                    if (!b) {
                        strQuery += " AND ";
                    } else {
                        strQuery += " WHERE ";
                        b = false;
                    }

                    // Wildcards typed by the user are turned into SQL LIKE syntax: "*" becomes
                    // "%", "?" becomes "_", and single quotes are doubled so the literal stays
                    // closed. A trailing "%" is always appended, so every filter is a prefix
                    // match. For example, "Mü*er" becomes LIKE 'Mü%er%'.
                    strQuery += fieldList.GetFieldName(i) + " LIKE '" +
                        fieldList.GetField(i).Replace("*", "%").Replace("?", "_").Replace("'", "''") + "%'";
                }
            }

            // The join between Customer and System is always added last. Without it the FROM list
            // would give a cross product. It is placed after the user filters so the WHERE/AND
            // choice depends only on whether any filter was written.
            if (b) {
                strQuery += " WHERE Customer.CustomerID = System.CustomerID";
            } else {
                strQuery += " AND Customer.CustomerID = System.CustomerID";
            }

            // Rebinding replaces the previous result and its check marks.
            m_dataListPC.DataSet = _database.FillDataSet(strQuery);
            m_dataListPC.SetSelection("SystemID", m_strActualSystemID);
            m_dataListPC.Focus();
        }

        /// <summary>
        /// Handles the on-add-locations event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAddLocationClick(object sender, EventArgs e) {
            // While an add is running the same button acts as Cancel. The flag is checked once per
            // system in the add loop, so the system currently being written still finishes.
            if (m_bAdding) {
                // Cancel
                m_bCancel = true;
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // Check, number of system is too high for device
            if(m_dataListPC != null && m_dataListPC.CheckedItems != null) {
                int iSystemsForAdding = m_dataListPC.CheckedItems.Count;

                // The first progress value is 1 % of the checked count, rounded up. For example,
                // 250 checked systems give 3 and 1 system gives 1.
                int progress = (int)Math.Ceiling(iSystemsForAdding * 0.01);
                this.OnProgress(progress, iSystemsForAdding, true);

                bool namelengthGreaterThanALLOWED = false;
                {
                    // Only the first min(capacity, checked count) systems are checked for name
                    // length, because systems beyond the capacity cannot be added anyway.
                    int n = Math.Min(m_iMaxAllowedLocations, iSystemsForAdding);
                    /* check: Is any selected name bigger than range? */
                    for (int i = 0; i < n; i++) {
                        ListViewItem lvi = m_dataListPC.CheckedItems[i];
                        string customerName = lvi.SubItems[this.iColCustomerIDShown].Text;
                        string systemName = lvi.SubItems[this.iColSystemIDShown].Text;
                        // A customer ID or system ID longer than LocationNameLength would be
                        // truncated later by ChopToLength or GetSystemIDPC. The user must agree to
                        // this first.
                        if (customerName.Length > this.m_iLocationNameLength ||
                            systemName.Length > this.m_iLocationNameLength) {
                            namelengthGreaterThanALLOWED = true;
                            break;
                        }
                    }
                }


                if (namelengthGreaterThanALLOWED) {
                    Cursor.Current = Cursors.Default;

                    /* ask user: Shall we truncate id's? */
                    if (!Error.showQuestion(m_modulPanel, _rm, 17036)) {
                        // Declining returns before m_bAdding is set, so the UI stays fully usable.
                        return;
                    }
                }
                // m_bAdding blocks the list and button handlers during the transfer. It is cleared
                // in LoadLocationsDone, or directly when nothing is checked.
                m_bAdding = true;
                m_bCancel = false;
                this.AddLocation();
                // Re-evaluates the activate button for the device list after the add. A null event
                // argument is fine because that handler does not read it.
                this.OnLocationDeviceChecked(this, null);
            }
        }

        /// <summary>
        /// Adds all checked locations from PC list to the device.
        /// </summary>
        private void AddLocation(){
            // Check, if something is checked
            int i;

            int iMax = m_dataListPC.Items.Count;
            int iSystemsForAdding = 0;
            for (i = 0; i < iMax; i++) {
                if (m_dataListPC.Items[i].Checked) {
                    iSystemsForAdding++;
                }
            }

            if (iSystemsForAdding == 0) {
                // Nothing is checked: reset the flag here, because LoadLocationsDone is not
                // reached on this path.
                m_bAdding = false;
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // The add button becomes the Cancel button for the duration. LoadLocationsDone
            // restores its text.
            m_buttonAddLocation.Text = Localize.GetText(_rm, "Button.Cancel.Text");
            m_buttonSelectAll.Enabled = false;
            m_buttonDeselectAll.Enabled = false;
            m_buttonSelectAllDelete.Enabled = false;
            m_buttonDeselectAllDelete.Enabled = false;
            this.m_buttonDisplaySystem.Enabled = false;
            this.m_buttonChangeSystem.Enabled = false;
            m_buttonDelete.Enabled = false;
            // Refresh forces the repaint now, because the transfer below runs on the UI thread and
            // would otherwise delay it.
            m_buttonAddLocation.Refresh();

            System.Data.DataTable dataTableDevice = m_dataSetDevice.Tables["Read"];
            DalmeRex.HeatingSystem heatingSystem = new DalmeRex.HeatingSystem(_database);
            DalmeRex.Customer customer = new DalmeRex.Customer(_database);
            m_bSystemFolder = false;
            m_bRefrigerantNotAvail = false;
            m_bFuelNotAvail = false;
            m_bInvalidCharacters = false;
            // GetCanId returns -1 when no free CAN ID exists or the user cancelled. In that case
            // nothing is transferred, but the UI is still restored by LoadLocationsDone.
            int iCanID = GetCanId();

            if (iCanID != -1) {
                try {
                    // Blocks the timer from using the device while locations are written.
                    m_bInTimer = true;

                    int iMaxProgress = (int)Math.Ceiling(iSystemsForAdding * 0.01);
                    int iCurrentProgress = 0;
                    // Check, which systems are checked for adding
                    for (i = 0; i < iMax; i++) {
                        if (m_bCancel) {
                            break;
                        }

                        if (m_dataListPC.Items[i].Checked) {
                            iCurrentProgress++;
                            // Progress never drops below the initial 1 % value. For example, with
                            // 250 systems it reports 3, 3, 3, 4, 5 and so on.
                            this.OnProgress(Math.Max(iMaxProgress, iCurrentProgress), iSystemsForAdding, true);

                            // Get system ID and idendifier
                            string strSystemIDPC = GetSystemIDPC(i);

                            string strSystemID = m_dataListPC.Items[i].SubItems[iColSystemID].Text;
                            Obbera.Base.FieldList fields = heatingSystem.GetSystemDetails(strSystemID, false);
                            Obbera.Base.FieldList fieldsCustomer = customer.GetCustomerDetails(fields.GetField("CustomerID"), false);

                            LocationDescr location = ReadLocationDB(iCanID, strSystemIDPC, fields, fieldsCustomer);
                            // May ask the user to choose a fuel the device knows. Cancelling that
                            // dialog throws a FuelUnavail exception with USER_CANCELED, which ends
                            // the whole add loop without an error message.
                            location = this.CheckAndUpdateFuelName(heatingSystem, ref fields, location);

                            // Check if this location is already on device.
                            int iLineNumber = FindLocationOnDevice(dataTableDevice, location, iCanID, strSystemIDPC);

                            // A location that is already on the device is updated in place.
                            // Updates do not count against capacity, so the capacity check below
                            // applies only to new locations.
                            if (iLineNumber > -1) {
                                try {
                                    m_device.ChangeLocation(location);
                                } catch (DeviceException ex) {
                                    // Errors that FindErrorReason recognises mark that PC row and
                                    // let the loop go on. Unknown errors are rethrown and end the
                                    // loop in the outer catch.
                                    this.FindErrorReason(i, ex);
                                }
                                UpdateAddressDataOnDeviceList(location, iLineNumber, dataTableDevice);
                            } else {
                                // Stops before exceeding the device capacity. Systems already
                                // written stay on the device.
                                if (dataTableDevice.Rows.Count >= m_iMaxAllowedLocations) {
                                    m_bInTimer = false;
                                    this.OnProgress(-1, 100, false);
                                    Cursor.Current = Cursors.Default;
                                    m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;
                                    Error.showError(m_modulPanel, _rm, 17012);
                                    break;
                                }

                                AddLocationToDevice(dataTableDevice, iCanID, i, strSystemIDPC, fields, fieldsCustomer, location);
                            }
                        }
                    }
                } catch (DeviceException e) {
                    m_bInTimer = false;
                    this.OnProgress(-1, 100, false);
                    Cursor.Current = Cursors.Default;
                    // A user cancel from the fuel dialog and fuel errors are not reported here.
                    // The fuel case is already shown per row.
                    if (e.DeviceError != DeviceError.FuelUnavail && e.Message != USER_CANCELED) {
                        Obbera.UI.Errors.Error.showErrorText(m_modulPanel, _rm, 17003, e.Message);
                    }
                }
            }

            LoadLocationsDone();
        }

        private ElnoRex.LocationDescr CheckAndUpdateFuelName(DalmeRex.HeatingSystem heatingSystem, ref Obbera.Base.FieldList fields, ElnoRex.LocationDescr location) {
            if (!this.IsFuelAvailableOnDevice(location.Fuel)) {
                string[] acDeviceFuels = new string[this.FuelNames.Length + 1];
                acDeviceFuels[0] = Obbera.Base.Localize.GetText(_rm, "NoFuel.Text");
                {
                    // idx: actually UI-index, not for programmers
                    int i;
                    for (i = 0; i < this.FuelNames.Length; i++) {
                        acDeviceFuels[i + 1] = this.FuelNames[i];
                    }
                }

                string info = Obbera.Base.Localize.GetText(_rm, "Info.SelectFromListFuelName.Text").Replace("#", location.Fuel);
                string header = Obbera.Base.Localize.GetText(_rm, "Header.SelectFromListFuelName.Text").Replace("#", location.strLocation);

                using (Obbera.UI.SelectFromListDialog fuelsDialog = new Obbera.UI.SelectFromListDialog(acDeviceFuels, acDeviceFuels[0], info, header)) {


                    fuelsDialog.ShowDialog();

                    if (fuelsDialog.DialogResult == DialogResult.OK) {
                        string rv = fuelsDialog.SelectedValue;
                        // The first dialog entry is the localized "no fuel" placeholder, and it is
                        // stored as an empty string.
                        if (rv == acDeviceFuels[0]) {
                            rv = string.Empty; /* means empty in DB */
                        }
                        fields.SetField("FurnaceFuel", rv);

                        /* also tell location containing record that vars have changed, so
                         * that resend will include our selection */
                        location.Fuel = rv;

                        // Saving the choice to the database is optional. The transfer uses it
                        // either way.
                        if (Error.showQuestion(_rm, 17043)) {
                            if (!heatingSystem.Update(fields)) {
                                Error.showError(_rm, 17044);
                            }
                        }
                    } else {
                        throw new DeviceException(DeviceError.FuelUnavail, USER_CANCELED);
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// Depending on the device-type retrieve a free CAN ID for obbera350
        /// </summary>
        /// <returns>Free CanID, if no Can ID is free (i.e. user has cancelled) return -1</returns>
        protected virtual int GetCanId() {
            return 1;
        }

        /// <summary>
        /// Gets the system ID from an iRow-th row of m_dataListPC.
        /// </summary>
        /// <param name="iRow">Rows index of data table for determining the system ID
        /// to be placed in the device</param>
        /// <returns>System ID</returns>
        private string GetSystemIDPC(int iRow) {
            string strIDPC = m_dataListPC.Items[iRow].SubItems[iColSystemIDShown].Text;
            // Cut to the device's name length. With a length of 20, a 25-character ID keeps its
            // first 20 characters.
            if (strIDPC.Length > m_iLocationNameLength) {
                strIDPC = strIDPC.Substring(0, m_iLocationNameLength);
            }
            return strIDPC;
        }

        /// <summary>
        /// Determines if a location is assigned to this device.
        /// 
        /// Note this is what ties the "PC device" with "Instrument device" by a given can-ID
        /// </summary>
        /// <param name="dataTableDevice">Table to search in.</param>
        /// <param name="location">location to print</param>
        /// <param name="iCanID">Can ID</param>
        /// <param name="strSystemIDPC">System ID</param>
        /// <returns>Index of found location. If none was found, returns -1.</returns>
        private int FindLocationOnDevice(System.Data.DataTable dataTableDevice, LocationDescr location, int iCanID, string strSystemIDPC) {
            for (int i = 0; i < dataTableDevice.Rows.Count; i++) {
                DataRow dataRow = dataTableDevice.Rows[i];
                string strCanID = dataRow["CanID"] as string;
                string strFolder = dataRow["Folder"] as string;
                string strSystemID = dataRow["SystemID"] as string;
                switch (m_programType) {
                    case ProgramType.KLM:
                        // For the 350 the stored folder is replaced by the new location's folder,
                        // so the folder always compares equal. For devices other than 3502010 the
                        // CAN ID is taken from the parameter, so only the 3502010 compares real
                        // CAN IDs.
                        if (m_iDevice == 350) {
                            strFolder = location.strFolder;
                        } else if (m_iDevice != 3502010) {
                            strCanID = iCanID.ToString();
                        }
                        if (m_iDevice == 330 && strFolder.Length == 0) {
                            location.strFolder = string.Empty;
                        }
                        // Stored values are trimmed and cut to the name length before comparing,
                        // because the new location was cut the same way in ReadLocationDB. The
                        // comparison ignores case.
                        strSystemID = strSystemID.Trim(); // Some fields of Obbera 330-2 have spaces at the end
                        strFolder = strFolder.Trim(); // Same as above
                        if (strSystemID.Length > m_iLocationNameLength) {
                            strSystemID = strSystemID.Substring(0,
                                                                m_iLocationNameLength);
                        }
                        if (strFolder.Length > m_iLocationNameLength) {
                            strFolder = strFolder.Substring(0,
                                                            m_iLocationNameLength);
                        }

                        if (strSystemID.ToUpper().Trim() == location.strLocation.ToUpper().Trim() &&
                            strFolder.ToUpper().Trim() == location.strFolder.ToUpper().Trim() &&
                            strCanID == location.CanID.ToString()) {
                            // Found
                            return i;
                        }
                        break;
                    case ProgramType.EMU:
                        // EMU matches on system ID and folder, HVAC on system ID only. For the
                        // listed device types HVAC also requires the folder to match, because
                        // those devices keep locations in folders.
                        if (strSystemID.ToUpperInvariant().Trim() == strSystemIDPC.ToUpperInvariant().Trim() &&
                            location.strFolder.ToUpperInvariant().Trim() == strFolder.ToUpperInvariant().Trim()) {
                            // Found
                            return i;
                        }
                        break;
                    case ProgramType.HVAC:
                    default:
                        if (strSystemID.ToUpperInvariant().Trim() == strSystemIDPC.ToUpperInvariant().Trim()) {
                            if (m_device.DeviceType == InstrumentType.Obbera331 ||
                                m_device.DeviceType == InstrumentType.Obbera320 ||
                                m_device.DeviceType == InstrumentType.Obbera301 ||
                                m_device.DeviceType == InstrumentType.Obbera324) {
                                if (location.strFolder.ToUpperInvariant().Trim() ==
                                    strFolder.ToUpperInvariant().Trim()) {
                                    // Found
                                    return i;
                                }
                            } else {
                                // Found
                                return i;
                            }
                        }
                        break;
                }
            }

            // Didn't find
            return -1;
        }

        /// <summary>
        /// Tries to write a location to the device and modifying the data row (which should be a
        /// new data row)
        /// Then writes the location onto the table of locations.
        /// </summary>
        /// <param name="dataTableDevice">Device list to write to.</param>
        /// <param name="iCanID">Can ID</param>
        /// <param name="i">Line on PC list position</param>
        /// <param name="strSystemIDPC">System ID</param>
        /// <param name="fields"></param>
        /// <param name="fieldsCustomer"></param>
        /// <param name="location"></param>
        private void AddLocationToDevice(System.Data.DataTable dataTableDevice, int iCanID, int i, string strSystemIDPC,
                                         Obbera.Base.FieldList fields, Obbera.Base.FieldList fieldsCustomer, LocationDescr location) {
            // The row is filled first and added to the table only after the device has accepted
            // the location. A failed write therefore leaves no row behind.
            DataRow dataRowInsertDevice = dataTableDevice.NewRow();

            // Fill general data
            dataRowInsertDevice["CanID"] = iCanID.ToString();
            dataRowInsertDevice["Street"] = location.strRoad;
            dataRowInsertDevice["ZIPCode"] = location.strZIP;
            dataRowInsertDevice["City"] = location.strCity;
            // The new DeviceID continues the read sequence. It is one more than the highest
            // DeviceID in the table, so it stays unique after deletions.
            dataRowInsertDevice["DeviceID"] = GetNextDeviceID(dataTableDevice);

            switch (m_programType) {
                case ProgramType.KLM:
                    dataRowInsertDevice["SystemID"] =
                        ChopToLength(fields.GetField("Identifier").ToUpperInvariant().Trim());
                    if (m_iDevice == 350) {
                        dataRowInsertDevice["Folder"] = string.Empty;
                    } else {
                        dataRowInsertDevice["Folder"] =
                            ChopToLength(fieldsCustomer.GetField("CustomerIDShown").ToUpperInvariant().Trim());
                    }
                    dataRowInsertDevice["Identifier"] = string.Empty;
                    break;
                case ProgramType.EMU:
                    dataRowInsertDevice["SystemID"] = strSystemIDPC;
                    dataRowInsertDevice["Folder"] =
                        fieldsCustomer.GetField("CustomerIDShown").ToUpperInvariant();
                    if (DeviceHasAddressData()) {
                        dataRowInsertDevice["SystemIDShown"] = location.strCustomerOrCompanyName;
                        dataRowInsertDevice["Identifier"] = location.strLocationName;
                    } else {
                        dataRowInsertDevice["Identifier"] = location.strName;
                    }
                    break;
                case ProgramType.HVAC:
                default:
                    dataRowInsertDevice["SystemID"] = strSystemIDPC;
                    dataRowInsertDevice["Folder"] =
                        fieldsCustomer.GetField("CustomerIDShown").ToUpperInvariant();
                    if (DeviceHasAddressData()) {
                        dataRowInsertDevice["SystemIDShown"] = location.strCustomerOrCompanyName;
                        dataRowInsertDevice["Identifier"] = location.strLocationName;
                    } else {
                        dataRowInsertDevice["Identifier"] = location.strName;
                    }
                    break;
            }

            // Try to write to device
            try {
                this.PerformActualTransferToDeviceAndUpdateTable(dataTableDevice, location, dataRowInsertDevice);
            } catch (DeviceException ex) {
                FindErrorReason(i, ex);
            }
        }

        /// <summary>
        /// Returns one more than the highest DeviceID in the table, as text.
        /// </summary>
        private static string GetNextDeviceID(System.Data.DataTable dataTable) {
            int iNext = 0;
            foreach (DataRow row in dataTable.Rows) {
                int iID;
                if (Int32.TryParse(row["DeviceID"] as string, out iID) && iID >= iNext) {
                    iNext = iID + 1;
                }
            }
            return iNext.ToString();
        }

        /// <summary>
        /// Chops a string to the maximum length.
        /// </summary>
        /// <param name="strF">String to chop.</param>
        /// <returns>Choped string.</returns>
        private string ChopToLength(string strF) {
            if (strF.Length > m_iLocationNameLength) {
                strF = strF.Substring(0, m_iLocationNameLength);
            }
            return strF;
        }

        /// <summary>
        /// Handles how to write a new location to the device in order to vary too much of
        /// the super-class implementation.
        /// </summary>
        /// <param name="dataTableDevice">Table of locations known on the device.</param>
        /// <param name="location">All locations on the device</param>
        /// <param name="dataRowInsertDevice">The record, represented as a data row, of the system
        /// which should be written to the device </param>
        protected virtual void PerformActualTransferToDeviceAndUpdateTable(System.Data.DataTable dataTableDevice, LocationDescr location, DataRow dataRowInsertDevice) {
            // The device write comes first. If it throws, the row is never added.
            m_device.LoadLocations(location);
            dataTableDevice.Rows.Add(dataRowInsertDevice);
        }

        /// <summary>
        /// Writes a record of the system from the PC locations list to the device
        /// </summary>
        /// <param name="iCanID">Can ID</param>
        /// <param name="strSystemIDPC">System ID</param>
        /// <param name="loc">System Record from database</param>
        /// <param name="customer">Cutomer Record from database</param>
        private LocationDescr ReadLocationDB(int iCanID, string strSystemIDPC,
                                           Obbera.Base.FieldList fields, Obbera.Base.FieldList fieldsCustomer) {
            LocationDescr location = new LocationDescr();
            if (m_programType == ProgramType.KLM) {
                location.strLocation = fields.GetField("Identifier");
                location.strName = fieldsCustomer.GetField("AddName");
            } else {
                location.strLocation = strSystemIDPC;
                // For these device types the second text line in the locations list comes from the
                // customer's additional name. Other device types use the system identifier.
                if (m_device.DeviceType == InstrumentType.Obbera331 ||     // For these devices the AdditionalName contains the 2nd line of text within
                    m_device.DeviceType == InstrumentType.Obbera320 ||     // the locations list.
                    m_device.DeviceType == InstrumentType.Obbera324 ||
                    m_device.DeviceType == InstrumentType.Obbera301) {
                    location.strName = fieldsCustomer.GetField("AddName");
                } else {
                    location.strName = fields.GetField("Identifier");
                }
            }
            location.strFolder = fieldsCustomer.GetField("CustomerIDShown");
            location.CanID = iCanID;
            location.strRoad = fields.GetField("Street");
            location.strZIP = fields.GetField("ZIPCode");
            location.strCity = fields.GetField("City");
            location.strCountry = fieldsCustomer.GetField("Country");
            location.strGivenName = fieldsCustomer.GetField("FirstName");
            location.strEmailAddress = fieldsCustomer.GetField("Email");
            location.strPhoneNumber = fieldsCustomer.GetField("Phone");
            location.strLocationComment = fields.GetField("Remark");
            location.strCustomerOrCompanyName = fieldsCustomer.GetField("LastName");
            location.strLocationName = fields.GetField("Identifier");

            // Folder and location name are cut to the device limit, so the names compared and
            // written match what the device stores.
            location.strFolder = ChopToLength(location.strFolder);
            location.strLocation = ChopToLength(location.strLocation);

            // Fill the extended data set
            try {
                // Each extended value is optional. If conversion fails, the field keeps the
                // default of LocationDescr.
                location.CrossSectionType = Convert.ToInt32(fields.GetField("CrossSectionType"));
            } catch {
            }
            try {
                location.CrossDimA = Convert.ToSingle(fields.GetField("CrossDimA"));
            } catch {
            }
            try {
                location.CrossDimB = Convert.ToSingle(fields.GetField("CrossDimB"));
            } catch {
            }
            try {
                location.PitotFactor = Convert.ToSingle(fields.GetField("PitotFactor"));
            } catch {
            }
            try {
                location.Altitude = Convert.ToSingle(fields.GetField("Altitude"));
            } catch {
            }
            try {
                location.TempAmbAir = Convert.ToSingle(fields.GetField("TempAmbAir"));
            } catch {
            }
            try {
                location.HumAmbAir = Convert.ToSingle(fields.GetField("HumAmbAir"));
            } catch {
            }
            try {
                location.DewpAmbAir = Convert.ToSingle(fields.GetField("DewpAmbAir"));
            } catch {
            }
            try {
                location.AbsPressure = Convert.ToSingle(fields.GetField("AbsPressure"));
                // A stored absolute pressure of 0 is replaced by 920.0.
                if (location.AbsPressure == 0.0f) {
                    location.AbsPressure = 920.0f;
                }
            } catch {
            }
            try {
                location.OffsetFactor = Convert.ToSingle(fields.GetField("OffsetFactor"));
            } catch {
            }

            location.Refrigerant = fields.GetField("Refrigerant");
            location.Fuel = fields.GetField("FurnaceFuel");
            location.InjectorType = fields.GetField("InjectorType");
            location.BoilerBrand = fields.GetField("BoilerManufacturer");
            location.BoilerModel = fields.GetField("BoilerType");
            location.BurnerBrand = fields.GetField("FurnaceManufacturer");
            location.BurnerModel = fields.GetField("FurnaceType");
            location.BoilerPower = fields.GetField("BoilerPowerText");
            location.BoilerSerialNo = fields.GetField("BoilerSerialNumber");

            int iBT = 0;
            // An empty or non-numeric field gives 0, because TryParse leaves the out value at 0 on
            // failure.
            Int32.TryParse(fields.GetField("BoilerTypeInt"), out iBT);
            location.BoilerType = (BoilerType) iBT;

            int iST = 0;
            Int32.TryParse(fields.GetField("SmokeOutletType"), out iST);
            location.SmokeOutletType = (SmokeOutletType) iST;

            int iAD = 0;
            Int32.TryParse(fields.GetField("AdditionalData1"), out iAD);
            location.AdditionalData1 = iAD;

            int iAD2 = 0;
            Int32.TryParse(fields.GetField("AdditionalData2"), out iAD2);
            location.AdditionalData2 = iAD2;

            int iAD3 = 0;
            Int32.TryParse(fields.GetField("AdditionalData3"), out iAD3);
            location.AdditionalData3 = iAD3;

            int iAD4 = 0;
            Int32.TryParse(fields.GetField("AdditionalData4"), out iAD4);
            location.AdditionalData4 = iAD4;

            int iAD5 = 0;
            Int32.TryParse(fields.GetField("AdditionalData5"), out iAD5);
            location.AdditionalData5 = iAD5;

            int iAD6 = 0;
            Int32.TryParse(fields.GetField("AdditionalData6"), out iAD6);
            location.AdditionalData6 = iAD6;

            DateTime dtBSU = DateTime.MinValue;
            // Dates are parsed in the current culture. If parsing fails, the value is
            // DateTime.MinValue.
            DateTime.TryParse(fields.GetField("StartUpBoiler"), DateTimeFormatInfo.CurrentInfo,
                              DateTimeStyles.None, out dtBSU);
            location.StartUpBoiler = dtBSU;

            DateTime dtFSU = DateTime.MinValue;
            DateTime.TryParse(fields.GetField("StartUpBurner"), DateTimeFormatInfo.CurrentInfo,
                              DateTimeStyles.None, out dtFSU);
            location.StartUpBurner = dtFSU;

            DateTime dtLS = DateTime.MinValue;
            DateTime.TryParse(fields.GetField("LastService"), DateTimeFormatInfo.CurrentInfo,
                              DateTimeStyles.None, out dtLS);
            location.LastService = dtLS;

            DateTime dtLF = DateTime.MinValue;
            DateTime.TryParse(fields.GetField("LastChimneyVisit"), DateTimeFormatInfo.CurrentInfo,
                              DateTimeStyles.None, out dtLF);
            location.LastChimneyVisit = dtLF;

            location.TelltaleNumber = fields.GetField("TelltaleNumber");
            return location;
        }

        /// <summary>
        /// Sets address data for one entry in device data list, if applicable.
        /// </summary>
        private void UpdateAddressDataOnDeviceList(LocationDescr location, int iLineNumber, System.Data.DataTable dataTableDevice) {
            DataRow dataRow = dataTableDevice.Rows[iLineNumber];
            if (DeviceHasAddressData()) {
                // Only devices that store address data get their row refreshed. Other devices keep
                // the row as read.
                FillOneDataRow(ref dataRow, location);
            }
        }

        /// <summary>
        /// reset UI and display what happened.
        /// </summary>
        private void LoadLocationsDone() {
            m_bInTimer = false;
            this.OnProgress(-1, 100, false);

            m_dataListDevice.DataSet = m_dataSetDevice;

            // Restore cursor
            Cursor.Current = Cursors.Default;
            m_buttonAddLocation.Text = Localize.GetText(_rm, "Button.AddLocation.Text");

            // Change states of UI elements
            m_buttonSelectAll.Enabled = true;
            m_buttonDeselectAll.Enabled = true;
            m_buttonSelectAllDelete.Enabled = true;
            m_buttonDeselectAllDelete.Enabled = true;
            m_buttonActivateMeasplace.Enabled = true;
            // These buttons depend on the checks still present, because failed rows were
            // unchecked.
            this.m_buttonDisplaySystem.Enabled = (m_dataListPC.CheckedItems.Count > 0);
            this.m_buttonChangeSystem.Enabled = (m_dataListPC.CheckedItems.Count > 0);
            m_buttonDelete.Enabled = (m_dataListDevice.CheckedItems.Count > 0);
            m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;

            // Configure Obbera330/2010 special columns
            SetObbera330_2010Columns();

            // Report about system folder if it occured
            if (m_bSystemFolder) {
                Error.showInfo(m_modulPanel, _rm, 17031);
            }

            // Report about refrigerant not available on this device it occured
            if (m_bRefrigerantNotAvail) {
                Error.showInfo(m_modulPanel, _rm, 17032);
            }

            // Report about fuel not available on this device it occured
            if (m_bFuelNotAvail) {
                Error.showInfo(m_modulPanel, _rm, 17038);
            }

            if (m_bInvalidCharacters && m_programType == ProgramType.KLM) {
                Error.showInfo(m_modulPanel, _rm, 17037);
            }

            if (m_bInvalidCharacters && m_programType == ProgramType.HVAC) {
                Error.showInfo(m_modulPanel, _rm, 17048);
            }

            // Cleared last, so the handlers stay blocked until the UI has been restored.
            m_bAdding = false;
        }

        /// <summary>
        /// Evaluates the current device-type for the existence of address data
        /// and returns true if the device holds address data.
        /// </summary>
        /// <returns>True if the device has address data.</returns>
        private bool DeviceHasAddressData() {
            bool bDevice = true;
            if (m_iDevice == 314) {
                bDevice = false;
            }
            // A 330 is treated as having no address data when its name starts with "obbera
            // 330-1".
            if(m_device.DeviceType == DeviceType.T330 && m_device.Name.StartsWith("obbera 330-1")) {
                bDevice = false;
            }
            if (m_iDevice == 350) {
                Obbera350 obbera350 = (Obbera350) m_device;
                // Side effect: for the 350 this also selects CAN ID 1 on the device.
                obbera350.CanID = 1;
                bDevice = false;
            }

            return bDevice;
        }

        /// <summary>
        /// Visualization of certain errors.
        /// </summary>
        /// <param name="iLineOnPC">Line number in PC list.  This line gets a corresponding message.</param>
        /// <param name="ex">The respective device exception.  If this is an error which is not catched here,
        /// this exception gets rethrown.</param>
        private void FindErrorReason(int iLineOnPC, DeviceException ex) {
            // A failed system is unchecked and shown in red. Its first column is replaced by the
            // localized reason.
            m_dataListPC.Items[iLineOnPC].Checked = false;
            m_dataListPC.Items[iLineOnPC].ForeColor = Color.Red;

            switch (ex.DeviceError) {
                case DeviceError.NameLength:
                    Error.showError(_rm, 17040);
                    break;
                case DeviceError.RefrigerantUnavail:
                    m_dataListPC.Items[iLineOnPC].Text = Localize.GetText(_rm, "Label.RefrigerantNotAvail.Text");
                    m_bRefrigerantNotAvail = true;
                    break;
                case DeviceError.FuelUnavail:
                    m_dataListPC.Items[iLineOnPC].Text = Localize.GetText(_rm, "Label.FuelNotAvailable.Text");
                    m_bFuelNotAvail = true;
                    break;
                case DeviceError.SystemFolder:
                    m_dataListPC.Items[iLineOnPC].Text = Localize.GetText(_rm, "Label.Systemfolder.Text");
                    m_bSystemFolder = true;
                    break;
                case DeviceError.SpecialCharacters:
                    m_dataListPC.Items[iLineOnPC].Text = Localize.GetText(_rm, "Label.InvalidCharacters.Text");
                    m_bInvalidCharacters = true;
                    break;
                default:
                    // Errors not listed above are rethrown, so the add loop ends and the error is
                    // reported once.
                    throw ex; 
            }
        }

        /// <summary>
        /// Called when an entry in m_dataListLocationsPC has changed. This will
        /// read the first selected system from database.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments of the message event.</param>
        private void OnSelectionLocationsChanged(object sender, TDataListSelectionEventArgs e) {
            Obbera.Base.FieldList fieldList = e.FieldList;

            string strSystemID = fieldList.GetField("SystemID");
            string strCustomerID = fieldList.GetField("CustomerID");

            if (strSystemID.Length > 0 && strCustomerID.Length > 0) {
                // read customer from database
                DalmeRex.Customer customer = new DalmeRex.Customer(_database);
                Obbera.Base.FieldList fieldListCustomer =
                    customer.GetCustomerDetails(strCustomerID, false);
                string strFN = fieldListCustomer.GetField("FirstName");
                string strLN = fieldListCustomer.GetField("LastName");
                if(strFN.Length > 0) {
                    strLN = strFN + " " + strLN;
                }

                // Forward change
                OnCustomerChanged(strCustomerID, strLN);

                // Forward change
                OnSystemChanged(strSystemID);

                // Make buttons with system-depending actions enabled.
                this.m_buttonDisplaySystem.Enabled = true;
                this.m_buttonChangeSystem.Enabled = true;
            } else {
                // Make buttons with system-depending actions disabled.
                this.m_buttonDisplaySystem.Enabled = false;
                this.m_buttonChangeSystem.Enabled = false;
            }
        }

        /// <summary>
        /// Called, when user would like to see the details in or modify the
        /// details of
        /// the selected customer/system in database.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonDisplaySystem(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            OnLinkModul(ModulIndex.Systems);
        }

        private void OnButtonChangeSystem(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            OnLinkModul(ModulIndex.Cust_Systems);
        }

        /// <summary>
        /// Selects all locations from database.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonSelectAll(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            int iMax = m_dataListPC.Items.Count;
            for (int i = 0; i < iMax; i++) {
                m_dataListPC.Items[i].Checked = true;
            }
        }

        /// <summary>
        /// Deselects all locations from database.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonDeselectAll(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            int iMax = m_dataListPC.Items.Count;
            for (int i = 0; i < iMax; i++) {
                m_dataListPC.Items[i].Checked = false;
            }
        }

        /// <summary>
        /// Selects all locations on device.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonSelectAllDelete(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            int iMax = m_dataListDevice.Items.Count;
            for (int i = 0; i < iMax; i++) {
                m_dataListDevice.Items[i].Checked = true;
            }
        }

        /// <summary>
        /// Deselects all locations on device.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonDeselectAllDelete(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            int iMax = m_dataListDevice.Items.Count;
            for (int i = 0; i < iMax; i++) {
                m_dataListDevice.Items[i].Checked = false;
            }
        }

        /// <summary>
        /// Deletes all selected locations on device.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnButtonDelete(object sender, EventArgs e) {
            if (m_bAdding) {
                return;
            }

            // Check, number of locations on device
            int iLocationDevice = m_dataListDevice.Items.Count;
            // This call unchecks every checked location that is marked active, so active locations
            // never reach the deletion loop below. It must run before the checked items are
            // counted.
            if (WasActiveLocationSelected(iLocationDevice)) {
                Error.showInfo(m_modulPanel, _rm, 17035);
            }

            // Check, which locations on device are checked for deleting
            int iLocationDeleteDevice = 0;
            int i;
            for (i = 0; i < iLocationDevice; i++) {
                if (m_dataListDevice.Items[i].Checked) {
                    iLocationDeleteDevice++;
                }
            }

            // No location checked for deleting
            if (iLocationDeleteDevice == 0) {
                return;
            }

            // The deletion needs explicit confirmation. Declining leaves the device and the lists
            // unchanged.
            if (!Error.showQuestion(_rm, 17017)) {
                return;
            }

            // Build array of checked locations on device
            System.Data.DataTable dataTableDevice = m_dataSetDevice.Tables["Read"];
            string[] astrDeleteDevice = new string[iLocationDeleteDevice];
            var removedIdxs = new List<Int32>();
            int j = 0;
            // Logs the checked indices before the list is modified, which helps trace index
            // shifts.
            foreach (int k in m_dataListDevice.CheckedIndices) {
               this.OnLogMessage(Log.LogType.Debug, 170172,"row (zero-indexed) marked for deletion: "+k+" of "+m_dataListDevice.Items.Count);
            }
            Cursor.Current = Cursors.WaitCursor;

            for (i = 0; i < iLocationDevice; i++) {
                if (m_dataListDevice.Items[i].Checked) {
                    // Lets the UI repaint during long deletions. m_bAdding is not set here, so the
                    // handlers stay active.
                    Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;

                    string strID = m_dataListDevice.Items[i].SubItems[this.iColDeviceID].Text;
                    foreach (DataRow dataRow in dataTableDevice.Rows) {
                        string strDeviceID = dataRow["DeviceID"] as string;
                        if (strID == strDeviceID) {
                            string strFolder = GetFolder(dataRow);
                            string strSystemID = GetSystemID(dataRow);
                            int iCanID = Int32.Parse(m_dataListDevice.Items[i].SubItems[iColDeviceCanId].Text);
                            removedIdxs.Add(iCanID);

                            if (m_iDevice != 350
                                && m_iDevice != 314) {
                                // Devices other than 350 and 314 address a location as
                                // "folder\system". Those two devices take the system ID alone.
                                astrDeleteDevice[j] = strFolder + "\\" + strSystemID;
                            } else {
                                astrDeleteDevice[j] = strSystemID;
                            }
                            j++;
                            // The row and the list item are removed while the list is being
                            // scanned. Decrementing i and iLocationDevice keeps the index on the
                            // item that moved into the freed slot, so no checked item is skipped.
                            dataTableDevice.Rows.Remove(dataRow);
                            m_dataListDevice.Items.Remove(m_dataListDevice.Items[i]);
                            iLocationDevice--;
                            i--;
                            break;
                        }
                    }
                }
            }
            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;

            // Try to delete selected locations from device
            try {
                m_bInTimer = true;
                if (m_iDevice == 3502010) {
                    ElnoRex.Obbera350_2010.Obbera350_2010 t_350_2010 = (ElnoRex.Obbera350_2010.Obbera350_2010) m_device;

                    foreach (Messbox mb in t_350_2010.Messboxes.Values) {
                        // removedIdxs and astrDeleteDevice are filled in the same loop and share
                        // index k. Position k therefore holds both the CAN ID and the path of the
                        // same deleted location. Each path is removed only through the box whose
                        // CAN ID matches.
                        for (int k = 0; k < removedIdxs.Count; k++) {
                            if (removedIdxs[k] == mb.CanID) {
                                // The target box is chosen by setting CanID on the device before
                                // each single removal call. Removals for different boxes must
                                // therefore stay in this order.
                                t_350_2010.CanID = mb.CanID;
                                m_device.RemoveLocations(astrDeleteDevice[k]);
                            }
                        }
                    }
                } else {
            	    if( m_iDevice == 350 ) {
						Obbera350 t350 = (Obbera350) m_device;
						// For the 350, removal goes to the box with CAN ID 1.
						t350.CanID = 1;
            	    }
            	    m_device.RemoveLocations(astrDeleteDevice);
                }
                m_bInTimer = false;
            } catch (DeviceException e1) {
                // Error
                m_bInTimer = false;
                Cursor.Current = Cursors.Default;
                if (e1.DeviceError == DeviceError.IdentifierUnknown) {
                    Error.showError(m_modulPanel, _rm, 17035);
                } else {
                    Obbera.UI.Errors.Error.showErrorText(m_modulPanel, _rm, 17018, e1.Message);
                    // Clearing this flag makes the next timer tick re-read all locations from the
                    // device. The device list then matches what was actually removed.
                    m_bLocationsRead = false;
                }
            } catch (Exception e2) {
                // Error
                m_bInTimer = false;
                Cursor.Current = Cursors.Default;
                Obbera.UI.Errors.Error.showErrorText(m_modulPanel, _rm, 17018, e2.Message);
                m_bLocationsRead = false;
            }

            Cursor.Current = Cursors.Default;
            m_dataListDevice.DataSet = m_dataSetDevice;
            m_buttonDelete.Enabled = false;
        }

        private bool WasActiveLocationSelected(int cNumItemsOnDeviceList) {
            bool bActive = false;
            for (int i = 0; i < cNumItemsOnDeviceList; i++) {
                if (m_dataListDevice.Items[i].Checked &&
                    m_dataListDevice.Items[i].SubItems[iColDeviceActive].Text == "*") {
                    m_dataListDevice.Items[i].Checked = false;
                    bActive = true;
                }
            }
            return bActive;
        }

        /// <summary>
        /// Gets the folder from a data row. 
        /// This is overriden in derived classes because of the underlying hierachy.
        /// </summary>
        /// <param name="dataRow">Data row for an instrument entity (system/location)</param>
        /// <returns>Folder if device supports this (otherwise empty string)</returns>
        protected virtual string GetFolder(DataRow dataRow) {
            string strFolder = dataRow["Folder"] as string;
            return strFolder;
        }

        protected virtual string GetSystemID(DataRow dataRow) {
            string strSystemID = dataRow["SystemID"] as string;
            return strSystemID;
        }

        /// <summary>
        /// Checks and unchecks all buttons checked of the PC list are up-to-date.
        /// Note: All intelligance is in the method ItemCheck.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnLocationPCCheck(object sender, ItemCheckEventArgs e) {
            if (m_bAdding) {
                return;
            }

            // Locations cannot be added before the device list has been read.
            if (!m_bLocationsRead) {
                m_buttonAddLocation.Enabled = false;
                return;
            }

            int iMax = m_dataListPC.Items.Count;
            for (int i = 0; i < iMax; i++) {
                if (i == e.Index) {
                    // ItemCheck fires before the check state changes, so e.NewValue is used for
                    // the clicked item and the current state for all others.
                    if (e.NewValue == CheckState.Checked) {
                        m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;
                        return;
                    }
                } else {
                    if (m_dataListPC.Items[i].Checked) {
                        m_buttonAddLocation.Enabled = IsAddingLocationsAllowed;
                        return;
                    }
                }
            }
            m_buttonAddLocation.Enabled = false;
        }

        /// <summary>
        /// Checks and unchecks all buttons checked of the device list are up-to-date.
        /// Note: All intelligance is in the method ItemCheck.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnLocationDeviceCheck(object sender, ItemCheckEventArgs e) {
            if (m_bAdding) {
                return;
            }

            // Check conditions which will be checked of delete button. Be aware, when
            // an item will be deleted or checked, items are still checked. Hence check
            // following conditions.
            // 1. When a device item will be checked, button can be enabled.
            // 2. When a device item will be unchecked, check if another device item
            //    is still checked. If this is true, button can be still enabled.
            int iMax = m_dataListDevice.Items.Count;
            for (int i = 0; i < iMax; i++) {
                if (i == e.Index) {
                    // Same rule as in OnLocationPCCheck: the clicked item counts with its new
                    // state.
                    if (e.NewValue == CheckState.Checked) {
                        m_buttonDelete.Enabled = true;
                        return;
                    }
                } else {
                    if (m_dataListDevice.Items[i].Checked) {
                        m_buttonDelete.Enabled = true;
                        return;
                    }
                }
            }
            m_buttonDelete.Enabled = false;
        }

        /// <summary>
        /// Called if button for modifying device configuration got clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        protected virtual void OnButtonConfigureInstrumentClicked(object sender, EventArgs e) {
            // Devices not listed here have no configuration link.
            switch (m_iDevice) {
                case 314:
                    OnLinkModul(ModulIndex.Config3140300);
                    break;
                case 330:
                    OnLinkModul(ModulIndex.Obbera330);
                    break;
                case 350:
                    OnLinkModul(ModulIndex.Config350);
                    break;
                case 560:
                    OnLinkModul(ModulIndex.Config5620100);
                    break;
            }
        }

        protected virtual void SetObbera330_2010Columns() {
        }

        protected virtual bool IsAddingLocationsAllowed {
            get {
                return true;
            }
        }

        private bool IsFuelAvailableOnDevice(string strFuelOnPc) {
            // An empty fuel, or a device that reports no fuel list, counts as available, so no
            // dialog is shown.
            bool bAvail = (string.IsNullOrEmpty(strFuelOnPc) || FuelNames.Length == 0);
            foreach (string fuelName in FuelNames) {
                if (fuelName == strFuelOnPc) {
                    bAvail = true;
                    break;
                }
            }
            return bAvail;
        }

        private string [] m_strFuelNames;
        private string m_lastSerialNumber;
        public string[] FuelNames {
            get {
                string strActualDeviceSerialNo = m_device.SerialNumber;
                // The fuel list is read once per connected device and read again when the serial
                // number changes.
                if (m_strFuelNames == null || ( strActualDeviceSerialNo != m_lastSerialNumber ) ) {
                    m_strFuelNames = GetFuelNamesFromDevice();
                    m_lastSerialNumber = strActualDeviceSerialNo;
                }
                return m_strFuelNames;
            }
        }

        /// <summary>
        /// The default is an empty list, so every fuel is accepted.
        /// </summary>
        protected virtual string[] GetFuelNamesFromDevice() {
            return new String[0];
        }

        #endregion

        #region Member variables

        /// <summary>
        /// Database to use within this modul.  The database is set in the Activate method.
        /// </summary>
        private DalmeRex.Database _database;

        private int m_iDevice;

        private Obbera.Base.ProgramType m_programType;

        private Panel m_modulPanel;
        private UltraGroupBox m_groupPC;
        private UltraGroupBox m_groupDevice;
        private TDataList m_dataListPC;
        protected TDataList m_dataListDevice;
        private TInfoBox m_infoBox;
        private TButtonX m_buttonAddLocation;
        private TButtonX m_buttonSelectAll;
        private TButtonX m_buttonDeselectAll;
        private TButtonX m_buttonDisplaySystem;
        private TButtonX m_buttonChangeSystem;
        private TButtonX m_buttonDelete;
        private TButtonX m_buttonSelectAllDelete;
        private TButtonX m_buttonDeselectAllDelete;
        private TButtonX m_buttonActivateMeasplace;
        private System.Data.DataSet m_dataSetDevice;

        protected ElnoRex.Device m_device;
        private Timer m_timer;

        private bool m_bLocationsRead;
        private bool m_bInTimer;
        private bool m_bAdding;
        private string m_strActualSystemID;
        private TTextBox m_textCustomerID;
        private TTextBox m_textCustomerName;
        private TTextBox m_textSystemID;
        private TTextBox m_textSystemName;
        private USBNotifier m_usbNotifier;
        private int m_iMaxAllowedLocations;

        private bool m_bCancel = false;
        private bool m_bSystemFolder;
        private bool m_bRefrigerantNotAvail;
        private bool m_bFuelNotAvail;
        private bool m_bInvalidCharacters;
        private delegate void ReadLocationsReady(string strInfoText);
        private readonly ReadLocationsReady m_ReadLocations;

        /// <summary>
        /// Derived classes return true to have OnTimer drop the device object after a failed
        /// connection.
        /// </summary>
        public virtual bool SetDeviceToNullAfterExceptionOccured { get { return false; } }

        #endregion
    }

}

using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using Infragistics.Win.Misc;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using ElnoRex;
using ElnoRex.Obbera312;
using ElnoRex.Obbera350;
using ElnoRex.UnitConversion;
using Obbera.UI.Forms;

namespace Obbera.Modul.Instrument
{
	using Customer = DalmeRex.Customer;
	using HeatingSystem = DalmeRex.HeatingSystem;

	/// <summary>
	/// implements instrument dependent "read" modules
	/// </summary>
	public abstract class ReadDevice : Obbera.Base.Interface
	{
		// column interpretation
		protected const int ColumnFolderIDDevice = 5;
		protected const int ColumnFolderNameDevice = 6;
		protected const int ColumnSystemIDDevice = 7;
		protected const int ColumnSystemNameDevice = 8;
		protected const int ColumnFolderSave = 9;
		protected const int ColumnFolderSaveShown = 10;
		protected const int ColumnSystemIDSave = 11;
		protected const int ColumnSystemIDSaveShown = 12;
		protected const int ColumnPlantSave = 13;
		protected const int ColumnMeasureTime = 14;
		protected const int ColumnStateRead = 16;

		//delegates
		private delegate void ReadInfoReady(string strInfoText);

		//member variables
		private System.Resources.ResourceManager m_rm = new System.Resources.ResourceManager("Obbera.Modul.Instrument.ModulInstrument", Assembly.GetExecutingAssembly());
		protected DalmeRex.Database m_database;
		private Obbera.Base.ProgramType m_programType;
		private System.Windows.Forms.Panel m_modulPanel;
		private Obbera.UI.Controls.TButtonX m_buttonReadSelected;

		/// <summary>
		/// the type of the device, that is using this module
		/// </summary>
		private int m_iDevice;

		/// <summary>
		/// this is the list with the Numbers of the Protocoll that the has be to be checked ;
		/// because one can select more then one protocol at one time
		/// to put that in a queue handling the BackgroundWorker
		/// </summary>
		private readonly List<ProtocolToRead> m_ProtocolsToRead = new List<ProtocolToRead>();

		protected TDataList m_dataListProts;
		protected DataSet m_dataSet;
		private ArrayList m_arrayCombine = new ArrayList();
		private readonly List<string> m_locationsNotToBeUpdated = new List<string>();

		private Obbera.UI.Controls.TButtonX m_buttonSaveAsLocation;
		private Obbera.UI.Controls.TButtonX m_buttonView;
		private Obbera.UI.Controls.TButtonX m_buttonDelete;
		private Obbera.UI.Controls.TButtonX m_buttonSelectAll;
		private Obbera.UI.Controls.TButtonX m_buttonDeselectAll;
		private Obbera.UI.Controls.TButtonX m_buttonEnableMSD;

		private Infragistics.Win.Misc.UltraGroupBox m_groupDevice;
		private Obbera.UI.Controls.TInfoBox m_infoBox;

		/// <summary>
		///12.09.2017 added
		/// </summary>
		private Label m_labelMeasType;

		/// <summary>
		/// 12.09.2017: added to determined measurement type different the standard type 330
		/// </summary>
		private ComboBox m_comboMeasType;

		protected Device m_device = null;
		private System.Windows.Forms.Timer m_timer;
		private bool m_bMeasurementsRead = false;

		/// <summary>
		/// changes when usb connection or disconnection happens
		/// </summary>
		private Obbera.Base.USBNotifier m_usbNotifier;

		/// <summary>
		/// it is possible that the timer shoots again where we are in tick handling
		/// </summary>
		private bool m_bInTimer = false;

		/// <summary>
		/// flag that shows if the protocols should be connected
		/// </summary>
		private bool m_bConnectProtocols = false;

		/// <summary>
		/// measuretype
		/// </summary>
		private int m_iMeasureType;

		/// <summary>
		/// BackgroundWorker for saving protocols and handle ui
		/// </summary>
		private readonly BackgroundWorker m_workerSave = new BackgroundWorker();

		/// <summary>
		/// number of the actually readed protocol
		/// </summary>
		private int m_iActualProtocol;

		/// <summary>
		/// the current culture info -> needed for backgroundworker
		/// </summary>
		private System.Globalization.CultureInfo m_cultureInfo;

		/// <summary>
		/// location, where to save the protocol
		/// </summary>
		private string m_strSystemIDSaveAs;

		/// <summary>
		/// for invokes from another thread
		/// </summary>
		private ReadInfoReady m_ReadInfo;

		#region protected methods
		/// <summary>
		/// constructor
		/// </summary>
		public ReadDevice()
		{
			m_ReadInfo = new ReadInfoReady(this.ReadInfoReadyMethod);
			m_workerSave.WorkerReportsProgress = true;
			m_workerSave.WorkerSupportsCancellation = false;
			m_workerSave.DoWork += this.ReadAndSaveProtocolThread;
			m_workerSave.ProgressChanged += this.WorkerSaveProgressChanged;
			m_workerSave.RunWorkerCompleted += this.WorkerSaveRunWorkerCompleted;
		}

		/// <summary>
		/// getter/setter for m_iDevice
		/// </summary>
		protected int Device
		{
			get { return m_iDevice; }
			set { m_iDevice = value; }
		}

		/// <summary>
		/// getter/setter for m_programType
		/// </summary>
		protected Obbera.Base.ProgramType ProgramType
		{
			get { return m_programType; }
			set { m_programType = value; }
		}

		/// <summary>
		/// this module is not shown in the module list
		/// </summary>
		override public bool ShowModul(Obbera.Base.ProgramType programType, UserRights userRights, DalmeRex.Config config)
		{
			return false;
		}

		/// <summary>
		/// initialize the module with the specified panel
		/// </summary>
		/// <param name="panel">Panel</param>
		/// <param name="database">Database</param>
		/// <returns>ErrorCode or zero</returns>
		override public int Activate(System.Windows.Forms.Panel panel, DalmeRex.Database database)
		{
			//change cursor
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			//get the current culture info
			m_cultureInfo = Obbera.Base.Localize.Language;

			//store database reference
			m_database = database;
			// read custom config file
			Config config = new DalmeRex.Config(m_database);

			//prepare the module
			panel.SuspendLayout();

			//show headline message
			string headline = GetHeader();

			m_modulPanel = panel;
			base.OnModulHeader(headline);

			m_groupDevice = new Infragistics.Win.Misc.UltraGroupBox();
			m_groupDevice.ViewStyle = GroupBoxViewStyle.Office2003;
			m_groupDevice.Text = Obbera.Base.Localize.GetText(m_rm, "Tab.MeasurementsDevice.Text");
			m_groupDevice.Hide();
			m_modulPanel.Controls.Add(m_groupDevice);

			m_buttonSaveAsLocation = new TButtonX(m_rm, "SaveAsLocation");
			m_buttonSaveAsLocation.Enabled = false;
			m_buttonSaveAsLocation.Click += this.OnButtonSaveAsLocationClicked;
			m_groupDevice.Controls.Add(m_buttonSaveAsLocation);

			m_buttonReadSelected = new TButtonX(m_rm, "ReadSelected");
			m_buttonReadSelected.Enabled = false;
			m_buttonReadSelected.Click += this.OnButtonReadSelectedClicked;
			m_groupDevice.Controls.Add(m_buttonReadSelected);

			FieldList measTypeList = ElnoRex.MeasureTypes.TranslateNames(m_database, ProgramType);

			m_buttonView = new TButtonX(m_rm, "ViewMeasurement");
			m_buttonView.Enabled = false;
			m_buttonView.Click += this.OnView;
			m_groupDevice.Controls.Add(m_buttonView);

			m_buttonDelete = new TButtonX(m_rm, "Delete");
			m_buttonDelete.Enabled = false;
			m_buttonDelete.Click += this.OnButtonDeleteClicked;
			m_groupDevice.Controls.Add(m_buttonDelete);

			m_buttonSelectAll = new TButtonX(m_rm, "SelectAll");
			m_buttonSelectAll.Enabled = true;
			m_buttonSelectAll.Click += this.OnButtonSelectAllClicked;
			m_groupDevice.Controls.Add(m_buttonSelectAll);

			m_buttonDeselectAll = new TButtonX(m_rm, "DeselectAll");
			m_buttonDeselectAll.Enabled = true;
			m_buttonDeselectAll.Click += this.OnButtonDeselectAllClicked;
			m_groupDevice.Controls.Add(m_buttonDeselectAll);

			m_buttonEnableMSD = new TButtonX(m_rm, "EnableMSD");
			m_buttonEnableMSD.Enabled = false;
			m_buttonEnableMSD.Click += this.OnButtonEnableMSD;
			if (config.IsEnablingMSDAllowed)
			{
				m_groupDevice.Controls.Add(m_buttonEnableMSD);
			}

			//create data list to show the devices protocols
			m_dataListProts = new TDataList();
			m_dataListProts.Hide();
			m_dataListProts.CheckBoxes = true;
			m_dataListProts.Location = new System.Drawing.Point(5, 130);
			// The width subtracts ColumnStateRead, which is 16. OnResize later sets the size
			// again.
			m_dataListProts.Size = new System.Drawing.Size(m_modulPanel.Width - ColumnStateRead, m_modulPanel.Height - 190);
			m_dataListProts.Preferences = config.getValueLong("TDataList.ReadDevice" + m_iDevice.ToString(), string.Empty);

			// column widths: first set a default value
			int iColWidthDefault = -18;

			// override over for special cases
			int iColWidthLastName = 0;
			int iColWidthSystemIDDevice = 0;
			int iColWidthFolderSaveShown = 0;
			int iColWidthPlantSave = 0;
			int iColWidthSystemIDSystemIDShown = iColWidthDefault;
			string strColumnSystemID = "SystemIDDevice";
			string strColumnFolderSaveShown = "FolderSaveShown";
			string strColumnFolderSave = "FolderSave";

			if (ProgramType == ProgramType.easyAnalysis)
			{
				iColWidthDefault = -12;
				// For devices 350 and 3502010, the device folder column is hidden and the CanID
				// column gets the default width instead. Other devices do the reverse.
				iColWidthSystemIDDevice = m_iDevice == 350 || m_iDevice == 3502010 ? 0 : iColWidthDefault;
				iColWidthLastName = m_iDevice == 350 || m_iDevice == 3502010 ? iColWidthDefault : 0;
				iColWidthFolderSaveShown = iColWidthDefault;
				iColWidthPlantSave = iColWidthDefault;
				iColWidthSystemIDSystemIDShown = 0;
				strColumnSystemID = "SystemIDDeviceSS";
			}

			if (ProgramType == ProgramType.easyThermo)
			{
				iColWidthDefault = -12;
				iColWidthSystemIDDevice = m_iDevice == 350 || m_iDevice == 3502010 ? 0 : iColWidthDefault;
				iColWidthLastName = m_iDevice == 350 || m_iDevice == 3502010 ? iColWidthDefault : 0;
				iColWidthFolderSaveShown = iColWidthDefault;
				iColWidthPlantSave = 0;
				iColWidthSystemIDSystemIDShown = -12;
				strColumnSystemID = "SystemIDDeviceSS";
				strColumnFolderSaveShown = "CustomerIDShownPC";
			}

			if (ProgramType == ProgramType.easyHeat)
			{
				strColumnFolderSaveShown = "CustomerIDShownPC";
				strColumnFolderSave = "CustomerIDSave";
			}

			// add columns
			int iColWidthCustomerName = m_iDevice == 3002018 ? iColWidthDefault : 0;
			int iColWidthSite = m_iDevice == 3002018 ? iColWidthDefault : 0;

			// The column order must match the Column* constants above and the table columns below.
			// SubItems are read by index, for example 1, 2, 5, 7 and ColumnStateRead.
			m_dataListProts.AddColumn(m_rm, "Selected" , -10, "Selected", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "DeviceID"	,   0, "DeviceID", Obbera.UI.Controls.TColumnOrder.Hidden);
			m_dataListProts.AddColumn(m_rm, "OrderID",	0, "OrderID", Obbera.UI.Controls.TColumnOrder.Hidden);
			m_dataListProts.AddColumn(m_rm, "MeasurementID",	0, "MeasurementID", Obbera.UI.Controls.TColumnOrder.Hidden);
			m_dataListProts.AddColumn(m_rm, "CanID"   , iColWidthLastName, "CanID", Obbera.UI.Controls.TColumnOrder.Hidden);
			m_dataListProts.AddColumn(m_rm, "FolderDevice" ,		 iColWidthSystemIDDevice, "Folder", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "CustomerName" ,			 iColWidthCustomerName, "CustomerName", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, strColumnSystemID ,     iColWidthDefault  , "SystemID", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "Site" ,     iColWidthSite  , "Site", Obbera.UI.Controls.TColumnOrder.String);

			m_dataListProts.AddColumn(m_rm, strColumnFolderSave		, 0, "FolderSave", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, strColumnFolderSaveShown	, iColWidthFolderSaveShown, "FolderSaveShown", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "SystemIDSave", 0, "SystemIDSave", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "SystemIDSaveShown", iColWidthSystemIDSystemIDShown, "SystemIDSaveShown", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "PlantSave"		 , iColWidthPlantSave, "PlantSave", Obbera.UI.Controls.TColumnOrder.String);
			m_dataListProts.AddColumn(m_rm, "MeasureTime"    , iColWidthDefault, "MeasureTime", Obbera.UI.Controls.TColumnOrder.TimeInThousands);
			m_dataListProts.AddColumn(m_rm, "Type"			 , iColWidthDefault, "Type", Obbera.UI.Controls.TColumnOrder.String, measTypeList);
			m_dataListProts.AddColumn(m_rm, "StateRead"      , iColWidthDefault, "State", Obbera.UI.Controls.TColumnOrder.String);

			//finish the data source
			m_dataSet = new DataSet("DataSetRead");
			DataTable read = new DataTable("Read");

			read.Columns.Add("Selected"		, typeof(string));
			read.Columns.Add("DeviceID"		, typeof(string));
			read.Columns.Add("OrderID"		, typeof(string));
			read.Columns.Add("MeasurementID", typeof(string));
			read.Columns.Add("CanID"		, typeof(string));
			read.Columns.Add("Folder"		, typeof(string));
			read.Columns.Add("CustomerName" , typeof(string));
			read.Columns.Add("SystemID"		, typeof(string));
			read.Columns.Add("Site"			, typeof(string));
			read.Columns.Add("FolderSave"	, typeof(string));
            read.Columns.Add("FolderSaveShown"	, typeof(string));
            read.Columns.Add("SystemIDSave"	, typeof(string));
			read.Columns.Add("SystemIDSaveShown"	, typeof(string));
            read.Columns.Add("PlantSave"	, typeof(string));
			read.Columns.Add("MeasureTime"	, typeof(string));
			read.Columns.Add("Type"			, typeof(string));
			read.Columns.Add("State"		, typeof(string));

			m_dataSet.Tables.Add(read);

			m_dataListProts.DataSet = m_dataSet;

			//handle event
			m_dataListProts.selectionEvent += this.OnDataSelectionChanged;
			m_dataListProts.viewEvent += this.OnView;
			m_dataListProts.ItemCheck += this.OnItemCheck;
			m_groupDevice.Controls.Add(m_dataListProts);

			// create info box for several reasons
			m_infoBox = new TInfoBox();
			m_infoBox.Text = Obbera.Base.Localize.GetText(m_rm, "Infobox.ConnectDevice.Text");
			m_infoBox.ButtonText = Obbera.Base.Localize.GetText(m_rm, "Button.ConfigureInstrument.Text");
			m_infoBox.Click += this.OnButtonConfigureInstrumentClicked;
			m_groupDevice.Controls.Add(m_infoBox);

			// 12.09.2017: added measType
			m_labelMeasType = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.MeasureType.Text"), 10, 32);
		    m_groupDevice.Controls.Add(m_labelMeasType);

		    m_comboMeasType = new TComboBox();
		    m_comboMeasType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboMeasType.Left = m_labelMeasType.Right + 5;
		    m_comboMeasType.Top = 30;
		    m_comboMeasType.Width = 150;
		    m_groupDevice.Controls.Add(m_comboMeasType);
            if (m_iDevice != 350)
            {
                m_labelMeasType.Hide();
                m_comboMeasType.Hide();
            }
            else
		    {
                Report report = new Report(m_database);
                FieldList list = ElnoRex.MeasureTypes.TranslateNames(m_database, ProgramType);
                // The configured default type is matched by its shown name. If no name matches,
                // the first entry is selected.
                string strDefaultMeasType = config.getValue("ReadDevice.350.DefaultMeasType", list.GetField("0"));

                int indexDefault = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    m_comboMeasType.Items.Add(list.GetField(i));
                    if (list.GetField(i) == strDefaultMeasType)
                        indexDefault = i;
                }

                if (m_comboMeasType.Items.Count > indexDefault)
                {
                    m_comboMeasType.SelectedIndex = indexDefault;
                }
            }

			// The layout is computed once before the resize handler is attached, so the controls
			// are placed even if the panel never resizes.
			OnResize(this, null);
			m_modulPanel.Resize += this.OnResize;

			//prepare the panel for our control
			panel.SuspendLayout();
			m_groupDevice.Show();

			//open the device object
			m_device = OpenDevice();
			if (m_device != null)
			{
				m_device.LogMessage += this.OnLogMessage;
                m_device.Progress += this.OnProgressProtocoll;
			}

			//create and start a timer to examine USB events
			m_bInTimer = false;
			m_usbNotifier = new USBNotifier();
			m_usbNotifier.Arrived += this.OnTimer;
			m_usbNotifier.Removed += this.OnTimer;
            m_bInTimer = false;
			m_bMeasurementsRead = false;
			m_timer = new System.Windows.Forms.Timer(); ;
			// The first check runs after 100 ms. Later checks run every 1 s while connected and
			// every 5 s after failures.
			m_timer.Interval = 100;
			m_timer.Enabled = true;
			m_timer.Tick += this.OnTimer;

            m_locationsNotToBeUpdated.Clear();
			// reset cursor
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			return 0;
		}

		/// <summary>
		/// enables MSD on the instrument
		/// </summary>
		private void OnButtonEnableMSD(object sender, EventArgs e)
		{
			// The request is sent, and the user is taken to the operate module immediately. The
			// outcome is not awaited.
			m_device.EnableMSD();
			Error.showInfo(m_rm, (int)ErrorTable.INF_MSD_REQUESTED);
			OnLinkModul(ModulIndex.OPERATE);
		}

		/// <summary>
		/// determines the module headline according to specific device
		/// </summary>
		/// <returns></returns>
		protected virtual string GetHeader()
		{
			//show headline message
			string strHeadline = "unknown device";

			switch (m_iDevice)
			{
				case 312:
					strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice312");
					break;
				case 314:
					strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice314");
					break;
				case 330:
					if (m_programType == ProgramType.easyAnalysis)
					{
						strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice335");
					}
					else
					{
						strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice330");
					}
					break;
				case 350:
					strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice350");
					break;
				case 3502010:
					strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice350");
					break;
				case 560:
					strHeadline = Obbera.Base.Localize.GetText(m_rm, "ReadDevice560");
					break;
			}

			return strHeadline;
		}

		/// <summary>
		/// clean up the module
		/// </summary>
		/// <returns>success</returns>
		override public bool Deactivate()
		{
			int iTries = 0;
			// A pending read or tick keeps the module active. The user is asked to re-plug up to
			// 31 times, and then deactivation is refused.
			while (m_bInTimer)
			{
				//ask the user to re-plug the usb cable
				WaitUSBDialog dlg = new WaitUSBDialog();
				dlg.ShowDialog();
				iTries++;
				if (iTries > 30)
				{
					return false;
				}
			}
			// clear the list of protocols to be read
			m_ProtocolsToRead.Clear();
			m_arrayCombine.Clear();

			m_modulPanel.Resize -= this.OnResize;
			m_timer.Enabled = false;

			m_usbNotifier.Arrived -= this.OnTimer;
			m_usbNotifier.Removed -= this.OnTimer;

			m_timer.Tick -= this.OnTimer;

            if (m_device != null)
            {
                m_device.Dispose();
            }
            m_device = null;

			DalmeRex.Config config = new DalmeRex.Config(m_database);
			// List layout preferences are stored per device code, the same key Activate reads.
			config.setValueLong("TDataList.ReadDevice" + m_iDevice.ToString(), m_dataListProts.Preferences);

            // 12.09.2017 write back measType selection
		    if (m_comboMeasType.Items.Count > 0)
		    {
		        // Only device 350 fills the combo, so only that device writes the chosen type
		        // back.
		        string strDefaultMeasType = (string) m_comboMeasType.Items[m_comboMeasType.SelectedIndex];
                config.setValue("ReadDevice.350.DefaultMeasType", strDefaultMeasType);
            }

			//shut down the panel
			m_modulPanel.Controls.Clear();
			m_groupDevice.Dispose();
			m_dataListProts.Dispose();
			m_buttonSaveAsLocation.Dispose();
			m_buttonView.Dispose();
			m_buttonDelete.Dispose();
			m_buttonSelectAll.Dispose();
			m_buttonDeselectAll.Dispose();

			m_buttonSaveAsLocation = null;
			m_buttonView = null;
			m_buttonDelete = null;
			m_buttonSelectAll = null;
			m_buttonDeselectAll = null;

			m_groupDevice = null;

			m_dataSet = null;
			m_dataListProts = null;

			m_usbNotifier = null;
			m_timer = null;

			return true;
		}

		/// <summary>
		/// handles the size change of the panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnResize(object sender, System.EventArgs e)
		{
			m_groupDevice.Left = 5;
			m_groupDevice.Top = 10;
			m_groupDevice.Width = m_modulPanel.Width - 16;
			m_groupDevice.Height = m_modulPanel.Height - m_groupDevice.Top - 10;

			// Wide panels put all buttons in one row. Narrow panels move view and delete to a
			// second, lower row.
			if (m_modulPanel.Width > 6 * (m_buttonReadSelected.Width + 15) + 20)
			{
				m_buttonSelectAll.Left = 10;
				m_buttonSelectAll.Top = m_groupDevice.Height - 40;
				m_buttonDeselectAll.Left = m_buttonSelectAll.Right + 15;
				m_buttonDeselectAll.Top = m_buttonSelectAll.Top;
				m_buttonReadSelected.Left = m_buttonDeselectAll.Right + 15;
				m_buttonReadSelected.Top = m_buttonSelectAll.Top;
				m_buttonSaveAsLocation.Left = m_buttonReadSelected.Right + 15;
				m_buttonSaveAsLocation.Top = m_buttonSelectAll.Top;
				m_buttonView.Left = m_buttonSaveAsLocation.Right + 15;
				m_buttonView.Top = m_buttonSelectAll.Top;
				m_buttonDelete.Left = m_buttonView.Right + 15;
				m_buttonDelete.Top = m_buttonSelectAll.Top;
				m_buttonEnableMSD.Left = m_buttonDelete.Right + 15;
				m_buttonEnableMSD.Top = m_buttonSelectAll.Top;
			}
			else
			{
				m_buttonView.Left = 10;
				m_buttonView.Top = m_groupDevice.Height - 40;
				m_buttonDelete.Left = m_buttonView.Right + 15;
				m_buttonDelete.Top = m_buttonView.Top;

				m_buttonSelectAll.Left = 10;
				m_buttonSelectAll.Top = m_buttonView.Top - m_buttonSelectAll.Height - 15;
				m_buttonDeselectAll.Left = m_buttonSelectAll.Right + 15;
				m_buttonDeselectAll.Top = m_buttonSelectAll.Top;
				m_buttonReadSelected.Left = m_buttonDeselectAll.Right + 15;
				m_buttonReadSelected.Top = m_buttonSelectAll.Top;
				m_buttonSaveAsLocation.Left = m_buttonReadSelected.Right + 15;
				m_buttonSaveAsLocation.Top = m_buttonSelectAll.Top;
			}

			m_dataListProts.Left = 10;
			
			// 12.09.2017: changed
			if (m_iDevice == 350 || m_iDevice == 3502010)
			{
				// Device 350 and 3502010 place the list below the type combo. The combo is visible
				// only for 350.
				m_dataListProts.Top = m_comboMeasType.Bottom + 15;
			}
			else
			{
				m_dataListProts.Top = 30;
			}
			m_dataListProts.Width = m_groupDevice.Width - 26;
			m_dataListProts.Height = (m_buttonSelectAll.Top - 15) - m_dataListProts.Top;

			// The info box covers exactly the list area, so only one of them is visible at a time.
			m_infoBox.Bounds = m_dataListProts.Bounds;
		}

		/// <summary>
		/// event handler for USB detection
		/// </summary>
		private void OnTimer(object sender, EventArgs e)
		{
			// USB events and timer ticks both come here. Re-entry while a read, delete or
			// connection attempt is running is ignored.
			if (m_bInTimer)
			{
				return;
			}

			//wait while this instrument connects test serial port
			if (m_bMeasurementsRead == false)
			{
				m_bInTimer = true;

				try
				{
					//check the obbera device
					if (m_device == null)
					{
						m_device = OpenDevice();
						if (m_device == null)
						{
							// Throwing here reuses the catch below, which shows the message and
							// slows polling to 5 seconds.
							throw new Exception(Obbera.Base.Localize.GetText(m_rm, "Infobox.NoConnection.Text"));
						}
						m_device.LogMessage += this.OnLogMessage;
                        m_device.Progress += this.OnProgressProtocoll;
					}
					m_device.Connect();
					// An instrument that is not allowed is disconnected, and polling continues
					// every 5 seconds, so a different instrument can be plugged in.
					if (!IsConnectionAllowed())
					{
						m_infoBox.ShowButton = true;
						m_infoBox.Text = Obbera.Base.Localize.GetText(m_rm, "Info.DeviceNotSupported.Text");
						m_device.Disconnect();
						m_bInTimer = false;

						m_timer.Interval = 5000;
						return;
					}

					m_infoBox.ShowButton = false;

					//synchronize the time
					m_device.SynchronizeTime();
					m_infoBox.Text = Obbera.Base.Localize.GetText(m_rm, "Infobox.ReadMeasurements.Text");

					// give warning in case of test usbdog
					foreach (string logicalDrive in Directory.GetLogicalDrives())
					{
						var MEAS = Path.Combine(logicalDrive, "MEAS");
						if (Directory.Exists(MEAS))
						{
							string strStatusText = Localize.GetText(m_rm, "Error.17047").Replace("#", logicalDrive);
							var args = new StatusTextEventArgs { StatusText = strStatusText, Important = true };
							OnStatusText(this, args);
							break;
						}
					}

					// start doing overly litte progress
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					// Listing protocols runs on a pool thread, and m_bInTimer stays set until that
					// thread finishes. The language is passed along because pool threads do not
					// take the UI culture.
					System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ReadInfoFromDeviceThread), Obbera.Base.Localize.Language);

					m_timer.Interval = 1000;

					m_buttonEnableMSD.Enabled = this.IsActivatingMSDSupportedByDevice;
				}
				catch (Exception ex)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					// Device 338 never offers the configure button in the error box.
					m_infoBox.ShowButton = (m_iDevice == 338) ? false : true;
					m_infoBox.Text = ex.Message;

                    if (m_device != null)
					{
						m_device.Disconnect();
                        // Only subclasses that return true discard the device object. Otherwise
                        // the next tick reconnects the same object.
                        if (this.SetDeviceToNullAfterExceptionOccured)
                        {
                            m_device = null;
                        }
                    }
					m_bInTimer = false;

					m_timer.Interval = 5000;
				}
				return;
			}

			//do a test only
			try
			{
				m_bInTimer = true;
				m_device.IsAlive();
			}
			catch
			{
				//device disappeared. Clean up, or go to no-device
				m_device.Disconnect();
				m_dataSet.Clear();

				m_infoBox.ShowButton = true;
				m_infoBox.Text = Obbera.Base.Localize.GetText(m_rm, "Infobox.Disconnected.Text");

				m_dataListProts.Items.Clear();
				m_dataListProts.Hide();
				m_infoBox.Show();

				m_bMeasurementsRead = false;
				m_buttonReadSelected.Enabled = false;
				m_buttonSaveAsLocation.Enabled = false;
				m_buttonDelete.Enabled = false;
				m_buttonEnableMSD.Enabled = false;

				m_timer.Interval = 5000;
			}
			m_bInTimer = false;
		}

		/// <summary>
		/// to be used by instruments that are not allowed to be read
		/// </summary>
		public virtual bool IsConnectionAllowed()
		{
			return true;
		}

		/// <summary>
		/// handle selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (m_bInTimer)
			{
				return;
			}

			//do not select already deleted protocols
			if (e.NewValue == CheckState.Checked && m_dataListProts.Items[e.Index].SubItems[7].Text == "* " + Localize.GetText(m_rm, "Deleted.Text") + " *")
			{
				m_dataListProts.Items[e.Index].Checked = false;
				e.NewValue = CheckState.Unchecked;
				return;
			}

			// The buttons are enabled if the item being checked is becoming checked, or if any
			// other item is already checked. The changing item's old state is ignored because
			// ItemCheck fires before it changes.
			int iItems = m_dataListProts.Items.Count;
			for (int i = 0; i < iItems; i++)
			{
				if (i == e.Index)
				{
					if (e.NewValue == CheckState.Checked)
					{
						m_buttonReadSelected.Enabled = true;
						m_buttonSaveAsLocation.Enabled = true;
						m_buttonDelete.Enabled = true;
						return;
					}
				}
				else
				{
					if (m_dataListProts.Items[i].Checked)
					{
						m_buttonReadSelected.Enabled = true;
						m_buttonSaveAsLocation.Enabled = true;
						m_buttonDelete.Enabled = true;
						return;
					}
				}
			}
			m_buttonReadSelected.Enabled = false;
			m_buttonSaveAsLocation.Enabled = false;
			m_buttonDelete.Enabled = false;
		}

		/// <summary>
		/// opens the device to access
		/// </summary>
		/// <returns></returns>
		protected virtual Device OpenDevice()
		{
			switch (m_iDevice)
			{
				case 312:
					DalmeRex.Config configSV312 = new DalmeRex.Config(this.m_database);
					int connectionSV312 = 1; // default usb
					// A value that is not a number keeps USB (1). Values below 1 also fall back to
					// 1.
					try { connectionSV312 = Convert.ToInt32(configSV312.getValue("Obbera312.Connection", "64")); } catch { }
					if (connectionSV312 < 1)
						connectionSV312 = 1;
					return new Obbera312( connectionSV312 );
				
				case 314:
					DalmeRex.Config configTG350 = new DalmeRex.Config(this.m_database);
					// The second argument is true only for device 314. Otherwise the same class
					// and configuration are used as for 350.
					return new Obbera350 (configTG350.Connection350, true, (Country350)configTG350.Country350, configTG350.LogCommunication);
				
				case 350:
					DalmeRex.Config configAmpro350 = new DalmeRex.Config(this.m_database);
					return new Obbera350(configAmpro350.Connection350, false, (Country350)configAmpro350.Country350, configAmpro350.LogCommunication);

			}

			//did not find a device
			return null;
		}

		/// <summary>
		/// read basic device informations to show in command handler
		/// </summary>
		/// <param name="obj"></param>
		private void ReadInfoFromDeviceThread(object obj)
		{
			Application.UseWaitCursor = true;
			// set the current culture info -> needed for backgroundworker and threading
			Obbera.Base.Localize.Language = (System.Globalization.CultureInfo)obj;

			try
			{
				//get folder & location user defined measurement types for the devices
				Config config = new Config(m_database);
				// User-defined types are stored under consecutive keys from 10000 up to the stored
				// next number, with gaps allowed. Example: NextNumber 10003 with 10001 empty gives
				// the types 10000 and 10002.
				string strNextNumber = config.getValueMachine("UserMeasType.NextNumber", "10000");
				int iNextNumber = Convert.ToInt32(strNextNumber);
				FieldList fieldsUser = new FieldList();
				for (int i = 10000; i < iNextNumber; i++)
				{
					string strTyp = config.getValueMachine("UserMeasType." + i.ToString(), string.Empty);
					if (strTyp.Length > 0)
					{
						fieldsUser.AddField(strTyp, i.ToString());
					}
				}

				//prepare the data source, read the protocols from the memory
				m_dataSet.Clear();
				DataTable tabRead = m_dataSet.Tables["Read"];

				// devID is both the device index and the row index, so OrderID matches the row
				// position in "Read".
				int devID = 0;
				foreach (Protocol prot in m_device.Protocols)
				{
					//create values for the table
					DataRow row = tabRead.NewRow();
					row["DeviceID"] = devID.ToString();
					row["OrderID"] = devID.ToString();
					row["MeasurementID"] = string.Empty;

					// New folders and locations are shown as "----", but the stored initial path
					// keeps the real names.
					if (prot.Location.FolderIsNew)
					{
						row["Folder"] = "----";
					}
					else
					{
						row["Folder"] = prot.Location.strFolder;
					}

					row["CustomerName"] = prot.Location.strCustomerOrCompanyName;

					if (prot.Location.LocationIsNew)
					{
						row["SystemID"] = "----";
					}
					else
					{
						row["SystemID"] = prot.Location.strLocation;
					}

					StoreInitialProtocolPath(devID, prot.Location.strFolder, prot.Location.strLocation);

					row["Site"] = prot.Location.strLocationName;

					row["FolderSave"] = "-";
                    row["FolderSaveShown"] = "-";
                    row["SystemIDSave"] = "-";
					row["SystemIDSaveShown"] = "-";
					row["PlantSave"] = "-";

					row["MeasureTime"] = prot.StartTime.ToString("G");
					row["CanID"] = prot.CanID.ToString();

					// A user-defined type name replaces the numeric type in the list. The delete
					// matching later compares this column with the numeric type, so rows with a
					// user type do not match there.
					if (fieldsUser.GetField(prot.LoggerPgm).Length > 0)
					{
						row["Type"] = fieldsUser.GetField(prot.LoggerPgm);
					}
					else
					{
						row["Type"] = prot.Type.ToString();
					}
					row["State"] = Localize.GetText(m_rm, "ReadState.Unknown");

					tabRead.Rows.Add(row);
					devID++;
				}

				m_bMeasurementsRead = true;
			}
			catch (Exception ex2)
			{
				// m_bInTimer is cleared before the UI update, so the timer can retry while the
				// message is shown. m_bMeasurementsRead stays false.
				m_bInTimer = false;
				m_device.Disconnect();

				if (m_dataListProts != null)
				{
					// Invoke blocks this pool thread until the UI thread has shown the result. A
					// non-empty text means failure and keeps the info box visible. It goes through
					// the list's parent: Mono runs Invoke on the calling thread while the hidden
					// list has no window.
					m_dataListProts.Parent.Invoke(m_ReadInfo, new object[] { ex2.Message });
				}
				return;
			}

			m_bInTimer = false;
			if (m_dataListProts != null)
			{
				m_dataListProts.Parent.Invoke(m_ReadInfo, new object[] { string.Empty });
			}

			// On the error path, return skips this line, so the wait cursor stays on.
			Application.UseWaitCursor = false;
		}

		/// <summary>
		/// device specific: store the protocol path for later use
		/// </summary>
		/// <param name="iDeviceID"></param>
		/// <param name="strFolder"></param>
		/// <param name="strLocation"></param>
		protected virtual void StoreInitialProtocolPath(int iDeviceID, string strFolder, string strLocation)
		{
		}

		/// <summary>
		/// delegate method after reading the devices
		/// </summary>
		/// <param name="strInfoText"></param>
		private void ReadInfoReadyMethod(string strInfoText)
		{
			System.Windows.Forms.Cursor.Current = Cursors.Default;

			m_dataListProts.DataSet = m_dataSet;

			// An empty text means success, and the list is shown.
			if (strInfoText.Length > 0)
			{
				m_infoBox.Text = strInfoText;
				m_infoBox.Show();
				m_dataListProts.Hide();
			}
			else
			{
				m_infoBox.Hide();
				m_dataListProts.Show();
				this.SetObbera330_2010Columns();
				m_dataListProts.Focus();
			}

			// After every re-read, no row is checked yet, so the selection-dependent buttons start
			// disabled.
			m_buttonReadSelected.Enabled = false;
			m_buttonSaveAsLocation.Enabled = false;
			m_buttonDelete.Enabled = false;
		}

		/// <summary>
		/// start reading the next protocol
		/// </summary>
		private void StartReadNextProtocol()
		{
			// -1 means the queue is exhausted. Progress reporting multiplies this index by 100, so
			// a value of -1 must not reach WorkerSaveProgressChanged while a worker is busy.
			m_iActualProtocol = -1; // kein Protokoll mehr da
			// iterate through all protocols
			for (int i = 0; i < m_ProtocolsToRead.Count; i++)
			{
				ProtocolToRead protocolToRead = m_ProtocolsToRead[i];
				// The first entry not yet marked as read is taken and marked before the worker
				// starts. Each entry is therefore started at most once, even when a failure skips
				// the rest.
				if (!protocolToRead.Read)
				{
					protocolToRead.Read = true;
					m_iActualProtocol = i;

					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					m_workerSave.RunWorkerAsync(protocolToRead); // do work

					// The entry before this one has just finished, so its target system texts are
					// copied into the visible list. This uses list item i-1, which matches queue
					// index i-1 only when the queue order equals the list order.
					if (i > 0)
					{
						m_dataListProts.Items[i - 1].SubItems[ColumnSystemIDSave].Text = m_ProtocolsToRead[i - 1].DataRow["SystemIDSave"] as string;
						m_dataListProts.Items[i - 1].SubItems[ColumnSystemIDSaveShown].Text = m_ProtocolsToRead[i - 1].DataRow["SystemIDSaveShown"] as string;
					}

					return;
				}
			}

			OnProgress(-1, 100, false); // progress is finished
			System.Windows.Forms.Cursor.Current = Cursors.Default;

			// Combining runs once, after the last protocol. It needs every saved measurement ID in
			// m_arrayCombine.
			if (m_bConnectProtocols == true)
			{
				if (m_arrayCombine.Count > 1) // something to connect?
				{
					Measurement measurement = new Measurement(m_database);
					bool bInsertFailed = false;
					// alle Ziele durchgehen
					for (int i = 0; i < m_arrayCombine.Count - 1 && !bInsertFailed; i++)
					{
						ProtocolsCombine combine1 = (ProtocolsCombine)m_arrayCombine[i];
						if (combine1.Connected == false)
						{
							bool bNewID = true;
							string strNewID = string.Empty;

							for (int j = i + 1; j < m_arrayCombine.Count; j++)
							{
								ProtocolsCombine combine2 = (ProtocolsCombine)m_arrayCombine[j];
								if (combine2.Connected == false)
								{
									if (IsCombiningAllowed(combine1.StartTime, combine2.StartTime))
									{
										if (bNewID == true)
										{
											// get new id and create new 
											strNewID = measurement.GetNextMeasurementID();
											FieldList fieldsMeasurement = new FieldList();
											fieldsMeasurement.AddField("MeasurementID", strNewID);
											fieldsMeasurement.AddField("SystemID", combine1.SystemID);
											fieldsMeasurement.AddField("MeasureTime", combine1.StartTime.ToString("G"));
											fieldsMeasurement.AddField("Type", m_iMeasureType.ToString() );

											// If the insert of the combined measurement fails, the
											// loops stop and no originals are deleted, so the
											// separate measurements stay intact.
											DatabaseError error = measurement.Insert(fieldsMeasurement, string.Empty);
											if (error != DatabaseError.NoError) // insert failed?
											{
												m_bInTimer = false;
												Error.showError(m_modulPanel, m_rm, (int)ErrorTable.ERR_INSERT_DB);
												bInsertFailed = true;
												break;
											}

											// connect the first two protocols
											CombineProtocol protocol = new CombineProtocol();
											// The first pairing connects both original IDs and
											// tags them with their CanIDs. Later additions pass
											// the new ID as the first source and add only the
											// second protocol.
											protocol.Connect(m_database  , combine1.ID, "(" + combine1.CanID + ")", combine2.ID, "(" + combine2.CanID + ")", strNewID, combine1.StartTime, combine1.EndTime);
											UpdateMeasurementType(measurement, combine1, strNewID, combine2);
											bNewID = false;
										}
										else // add protocol to new measurement
										{
											CombineProtocol protocol = new CombineProtocol();
											// The start and end times of the group always come
											// from combine1, the entry that opened the group.
											protocol.Connect(m_database , strNewID, string.Empty, combine2.ID, "(" + combine2.CanID + ")", strNewID, combine1.StartTime, combine1.EndTime);
											UpdateMeasurementType(measurement, combine1, strNewID, combine2);
										}
										combine1.Connected = true;
										combine2.Connected = true;
										combine1.NewID = strNewID;
										combine2.NewID = strNewID;
									}
								}
							}
						}
					}

					// Rows in the list are redirected to the new ID before the original
					// measurement is deleted, so no row keeps a deleted ID. The original records
					// still have the old IDs.
					if (!bInsertFailed)
					{
						// die Datalist enstprechend reparieren, indem die Ziele mit den neuen IDs versehen werden ... leider nicht bei den Datensätzen selber
						DataTable dataTableRead = m_dataSet.Tables["Read"];
						for (int i = 0; i < m_arrayCombine.Count; i++)
						{
							ProtocolsCombine combine = (ProtocolsCombine)m_arrayCombine[i];
							if (combine.Connected == true)
							{
								foreach (DataRow row in dataTableRead.Rows)
								{
									string strMeasurementID = row["MeasurementID"] as string;
									if (strMeasurementID == combine.ID)
									{
										row["MeasurementID"] = combine.NewID;
									}
								}
								measurement.Delete(combine.ID);
							}
						}
					}
				}
			}

			// update the datalist manually
			m_dataListProts.DataSet = m_dataSet;
			this.SetObbera330_2010Columns();
			m_bInTimer = false;
			System.Windows.Forms.Cursor.Current = Cursors.Default;

			OnProgress(-1, 100, false); // progress is finished

			try
			{
				m_buttonReadSelected.Enabled = false;
				m_buttonSaveAsLocation.Enabled = true;
				m_buttonDelete.Enabled = true;
			}
			catch (Exception ex3)
			{
				Console.WriteLine(Format.Exception(ex3));
			}
		}

		/// <summary>
		/// updates the measurement type in measurements and clears it, if different
		/// </summary>
		/// <param name="measurement"></param>
		/// <param name="combine1"></param>
		/// <param name="strNewID"></param>
		/// <param name="combine2"></param>
		private static void UpdateMeasurementType(Measurement measurement, ProtocolsCombine combine1, string strNewID, ProtocolsCombine combine2)
		{
			// If two combined protocols have different types, the combined measurement gets the
			// unknown type. The type is re-evaluated on each addition, so one mismatch in a group
			// sets it to unknown unless a later pair matches again.
			if (combine1.Type == combine2.Type)
			{
				measurement.UpdateType(strNewID, combine1.Type.ToString());
			}
			else // unterschiedliche Typen -> auf "unbekannt" stellen
			{
				measurement.UpdateType(strNewID, ((int)ProtocolType.TG_Unknown).ToString());
			}
		}

		/// <summary>
		/// worker thread for saving the protocols to database
		/// </summary>
		private void ReadAndSaveProtocolThread(object sender, DoWorkEventArgs e)
		{
			// create timer to work around USB Error V 9.x
			System.Windows.Forms.Timer timerKeepConnectionAlive = new System.Windows.Forms.Timer();
			timerKeepConnectionAlive.Tick += OnTimerKeepConnectionAlive_Tick;
			int iConnectionKeepAlivePeriod = 5; // in seconds
			timerKeepConnectionAlive.Interval = iConnectionKeepAlivePeriod * 1000;
			// The worker thread does not inherit the UI culture. The culture captured in Activate
			// is set again so localized state texts and "G" date strings match the UI thread.
			Obbera.Base.Localize.Language = this.m_cultureInfo;

			ProtocolToRead protocolToRead = (ProtocolToRead)e.Argument;
			// The protocol is read from the instrument before the keep-alive timer starts. The
			// timer only covers the database work that follows the read.
			string strData = this.m_device.ReadProtocol(protocolToRead.Protocol);

			timerKeepConnectionAlive.Start();
			AvailableChannels sensorChannels = new AvailableChannels();
			sensorChannels.Update(strData, new Config(m_database));
			DataRow dataRow = protocolToRead.DataRow;

			// When "Save as location" chose a target system, every queued protocol goes to that
			// one system. Otherwise, a target is looked up or created from each protocol's own
			// location.
			string strSystemIDSave = m_strSystemIDSaveAs;
			if (strSystemIDSave == null)
			{
				strSystemIDSave = this.GetSystemIdTarget(protocolToRead.Protocol.Location, m_device.DeviceType);
			}

			//save the protocol to database
			Measurement measurement = new Measurement(m_database);

			FieldList fields = new FieldList();
			// A fresh measurement ID is taken for every protocol. If the insert fails, no row uses
			// it.
			string strMeasurementID = measurement.GetNextMeasurementID();
			fields.AddField("MeasurementID", strMeasurementID);
			fields.AddField("SystemID", strSystemIDSave);
			fields.AddField("MeasureTime", protocolToRead.Protocol.StartTime.ToString("G"));
			fields.AddField("EndTime", protocolToRead.Protocol.EndTime.ToString("G"));
			// Type priority: a user-defined type for the protocol's logger program wins first,
			// then the protocol's own type when no type was picked in the combo (-1), and
			// otherwise the picked combo type.
			if (protocolToRead.FieldsUser.GetField(protocolToRead.Protocol.LoggerPgm).Length > 0)
			{
				fields.AddField("Type", protocolToRead.FieldsUser.GetField(protocolToRead.Protocol.LoggerPgm));
			}
			else if (m_iMeasureType < 0)
			{
				fields.AddField("Type", protocolToRead.Protocol.Type.ToString());
			}
			else
			{
				fields.AddField("Type", m_iMeasureType.ToString());
			}

			DatabaseError errInsert = measurement.Insert(fields, strData);
			switch (errInsert)
			{
				case DatabaseError.NoError: // insert o.k.
					dataRow["State"] = Localize.GetText(m_rm, "ReadState.OK");
					dataRow["MeasurementID"] = fields.GetField("MeasurementID");
					break;

				// 17013 infobox added 
				case DatabaseError.DatabaseFull:
					Error.showInfo(m_modulPanel, m_rm, (int)ErrorTable.INF_NO_MEMORY);
					dataRow["State"] = Localize.GetText(m_rm, "DBError.Text");
					break;

				// A duplicate still records the new ID in the row. The completion handler then
				// looks up the details with that ID and adds the row to the combine list.
				case DatabaseError.RecordDuplicateFailed:
					dataRow["State"] = Localize.GetText(m_rm, "ReadState.Duplicate");
					dataRow["MeasurementID"] = fields.GetField("MeasurementID");
					break;

				default: // irgendeine andere Datenbankfehler
					dataRow["State"] = Localize.GetText(m_rm, "DBError.Text");
					break;
			}

			// The state text is handed to RunWorkerCompleted, which writes it into the list on the
			// UI thread. The DataRow itself is written from this worker thread.
			e.Result = dataRow["State"] as string;

            // get the result
			HeatingSystem system = new HeatingSystem(m_database);
			dataRow["SystemIDSave"] = strSystemIDSave;
			dataRow["SystemIDSaveShown"] = system.GetSystemIDShown(dataRow["SystemIDSave"] as string);

			if (m_programType == ProgramType.easyThermo)
			{
				FieldList fieldsSystem = system.GetSystemDetails(strSystemIDSave, false);
				string strRefrigerant = fieldsSystem.GetField("Refrigerant");

				// protocol may contain "old" refrigerant names -> convert them
				strData = strData.Replace("<Refrigerant>NH3</Refrigerant>", "<Refrigerant>R717</Refrigerant>");
				strData = strData.Replace("<Refrigerant>CO2</Refrigerant>", "<Refrigerant>R744</Refrigerant>");
				strData = strData.Replace("<Refrigerant>H2O</Refrigerant>", "<Refrigerant>R718</Refrigerant>");

				int iIdxToken1 = strData.IndexOf("<Refrigerant>");
				int iIdxToken2 = strData.IndexOf("</Refrigerant>");
				string strRefrigerantProt = string.Empty;
				if (iIdxToken1 > 0 && iIdxToken2 > iIdxToken1)
				{
					strRefrigerantProt = strData.Substring(iIdxToken1 + "<Refrigerant>".Length, iIdxToken2 - iIdxToken1 - "<Refrigerant>".Length);
				}

				// A differing refrigerant is only remembered here. The question to the user is
				// asked later on the UI thread, in AskAndUpdateRefrigerant, because RefrigerantLoc
				// becomes non-empty.
				if (strRefrigerant != strRefrigerantProt && strRefrigerantProt != "H2O")
				{
					// maybe in next step update the customer values?
					protocolToRead.RefrigerantSystemID = strSystemIDSave;
					protocolToRead.RefrigerantProt = strRefrigerantProt;
					protocolToRead.RefrigerantLoc = strRefrigerant;
				}

				// A refill transaction is created only when the measurement insert succeeded. A
				// duplicate or a database error never books refrigerant twice.
				if (protocolToRead.Protocol.Type == 5006 && errInsert == DatabaseError.NoError) // refrigerant refilling 
				{
					CreateRefrigerantTransaction(protocolToRead, strData, strSystemIDSave, system);
				}
			}

			timerKeepConnectionAlive.Stop();
		}

		/// <summary>
		/// gets the current system where the protocol of the  device should be entered; if it does not exist yet, create it
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="deviceType"> </param>
		/// <returns></returns>
		public string GetSystemIdTarget(LocationDescr loc, DeviceType deviceType)
		{
			string strSystemIdTarget;

			// get all sensible values for system and customer and put them in the respective fields
			FieldList fieldsSystem = new FieldList();
			PutBasicLocationDataToFieldList(loc, fieldsSystem);
            GetLocationDataIntoFieldList(ref fieldsSystem, loc);
			string strSystemIDShown = fieldsSystem.GetField("SystemIDShown");
			if (strSystemIDShown == string.Empty)
			{
				strSystemIDShown = loc.strLocation;
			}
			string strCustomerId = GetOrCreateCustomerId(loc);

			// check and eventually update the customer shown id
			HeatingSystem system = new HeatingSystem(m_database);

			bool bSystemIDShownUsedInFolder = system.IsSystemIDShownUsedFolder(strCustomerId, strSystemIDShown);
			bool bFolderEmpty = loc.strFolder == string.Empty;
			bool bSystemIDShownUsed = system.IsSystemIDShownUsed(strSystemIDShown);
			// add new systeem only if system id shown does not exist, and when it is a system path
			if (!bSystemIDShownUsedInFolder && (!bFolderEmpty || !bSystemIDShownUsed))
			{
				// customer id is generated here
				OnLogMessage(Log.LogType.Debug, (int) ErrorTable.ERR_MISC_SYSTEM, "SystemIDShown " + strSystemIDShown + " is not used ");
				if (ProgramType == ProgramType.easyHeat)
				{
					// generate SystemID and write them in the protocol AND the system
					if (deviceType != DeviceType.SmartDTLog && deviceType != DeviceType.DTLog && deviceType != DeviceType.HWlog
					    && loc.strName != null)
					{
						fieldsSystem.AddField("Identifier", loc.strName);
					}
				}
				else if (ProgramType == ProgramType.easyAnalysis && m_device.DeviceType != DeviceType.HWlog)
				{
					// indentifier is not set in this case but has to be the same
					fieldsSystem.SetField("Identifier", strSystemIDShown);
				}

				// Owner's address is always the same as the system address	in this case!!!
				fieldsSystem.AddField("OwnerAddress", GetOwnerAddressValue(m_device.DeviceType, this.m_programType));
				fieldsSystem.SetField("SystemIDShown", strSystemIDShown);
				fieldsSystem.SetField("CustomerID", strCustomerId);
				
				// Insert writes the generated key into SystemID in fieldsSystem.
				system.Insert(fieldsSystem);
				// uses new genertated SystemID from m_database
				strSystemIdTarget = fieldsSystem.GetField("SystemID");
			}
			else // find an existing system
			{
				// Without a folder, the system is found by its shown ID alone. With a folder, it
				// is found by customer and shown ID, because shown IDs can repeat across
				// customers.
				if (bFolderEmpty)
				{
					strSystemIdTarget = system.GetSystemIDFromShownID(strSystemIDShown);
				}
				else
				{
					strSystemIdTarget = system.GetSystemIDCustomerIDSystemIDShown(strCustomerId, strSystemIDShown);
				}

				// Only subclasses that return true compare the instrument data with the stored
				// system. The base class never asks the user.
				if (this.HasLocationDataForUpdate())
				{
					AskAndUpdateHeatingSystem(loc, strSystemIdTarget );
				}
			}

			return strSystemIdTarget;
		}

		protected virtual string GetOwnerAddressValue(DeviceType deviceType, ProgramType m_programType)
		{
			// "1" marks the owner address as the same as the system address.
			// CheckIfHeatingSystemNeedsToBeUpdated relies on this value.
			return "1";
		}

		protected virtual void UpdateSystemAndCustomerFromDevice(DataRow dataRow, string strNewCustomerId, string strNewSystemId)
		{
		}

		/// <summary>
		/// dummy message to keep connection alive (to workaround USB bug with version 9.x)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnTimerKeepConnectionAlive_Tick(object sender, EventArgs e)
		{
			try
			{
				this.m_device.IsAlive();
			}
			catch (Exception ex)
			{
				OnLogMessage(Log.LogType.Verbose, 0, Format.Exception(ex));
			}
		}

		protected virtual bool HasLocationDataForUpdate()
		{
			return false;
		}

		/// <summary>
		/// the loc description of a functioning system is compared to the file entry of the last status known version and asks for updating, if necessary
		/// </summary>
		/// <param name="loc"></param>
		private void AskAndUpdateHeatingSystem(LocationDescr loc, string strSystemId)
		{
			// check if it was disallowed by the user before
			string strPathToAsk = loc.strFolder + "/" + loc.strLocation;
			// Once the user declines an update for a folder/location path, the question is not
			// asked again for that path until the next Activate clears the list.
			if (this.m_locationsNotToBeUpdated.Contains(strPathToAsk) )
			{
				return;
			}
			// get system data from db
			Customer customer = new Customer(m_database);
			HeatingSystem heatingSystem = new HeatingSystem(m_database);
			FieldList fieldsSystem = heatingSystem.GetSystemDetails(strSystemId, false);
			FieldList fieldsCustomer = customer.GetCustomerDetails(fieldsSystem.GetField("CustomerID"), false);

			// generate 2 field lists for updates with the same macro as for protocol loading
			FieldList fieldsSystemUpdate;
			FieldList fieldsCustomerUpdate;
			CheckIfHeatingSystemNeedsToBeUpdated(loc, fieldsSystem, fieldsCustomer, out fieldsSystemUpdate, out fieldsCustomerUpdate);
			
			// update if needed and verified by user
			if (fieldsSystemUpdate.Count > 1|| fieldsCustomerUpdate.Count  >1)
			{
				if (Error.showQuestionText(m_rm, (int)ErrorTable.QUEST_UPDATE_LOCATION, "\"" + GetDisplayPathForUpdateQuestion(loc) + "\""))
				{
					if (fieldsSystemUpdate.Count > 0)
					{
						heatingSystem.Update(fieldsSystemUpdate);
					}
					if (fieldsCustomerUpdate.Count > 0)
					{
						customer.Update(m_programType, fieldsCustomerUpdate);
					}
				}
				else
				{
					m_locationsNotToBeUpdated.Add(strPathToAsk);
				}
			}
		}

		protected virtual string GetDisplayPathForUpdateQuestion(LocationDescr loc)
		{
			return loc.strFolder + "/" + loc.strLocation;

		}

		/// <summary>
		/// returns true when the from the database fieldsSystem and fieldsCustomer will be changed by the device on entering the system in a protocol
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="fieldsSystem"></param>
		/// <param name="fieldsCustomer"></param>
		/// <param name="fieldsSystemUpdate"></param>
		/// <param name="fieldsCustomerUpdate"></param>
		public void CheckIfHeatingSystemNeedsToBeUpdated(LocationDescr loc, FieldList fieldsSystem, FieldList fieldsCustomer, out FieldList fieldsSystemUpdate, out FieldList fieldsCustomerUpdate)
		{
			FieldList fields = new FieldList();
			fieldsSystemUpdate = new FieldList();
			fieldsCustomerUpdate = new FieldList();

			PutBasicLocationDataToFieldList(loc, fields);
			GetLocationDataIntoFieldList(ref fields, loc);
			GetCustomerDataFromLocation(loc, ref fields);

			// Address and contact fields go to the customer only when the system's owner address
			// is "1", which is the value the base GetOwnerAddressValue stores for new systems.
			bool bNoDifferentOwner = fieldsSystem.GetField("OwnerAddress") == "1";
			// check all fields for changes and build the corresponding fieldlists
			for (int i = 0; i < fields.Count; i++)
			{
				string strValueNew = fields.GetField(i);
				string strFieldNew = fields.GetFieldName(i);
				// CustomerID and SystemID must not be touched!
				switch (strFieldNew)
				{
					// Key fields are never compared. Changing them from instrument data would
					// detach the system from its customer.
					case "CustomerID":
						break;
					case "CustomerIDShown":
						break;
					case "SystemID":
						break;
					case "Street": // here we have to mark the address as update only if address is the same as for the heating system
						if (bNoDifferentOwner)
						{
							MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						}
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
					case "ZIPCode": // here we have to mark the address as update only if address is the same as for the heating system
						if (bNoDifferentOwner)
						{
							MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						}
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
					case "City": // here we have to mark the address as update only if address is the same as for the heating system
						if (bNoDifferentOwner)
						{
							MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						}
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
					case "EMail":
						if (bNoDifferentOwner)
						{
							MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						}
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
					case "Phone":
						if (bNoDifferentOwner)
						{
							MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						}
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
					case "AddName":
					case "LastName":
					case "FirstName":
						MarkForUpdate(ref fieldsCustomer, ref fieldsCustomerUpdate, strValueNew, strFieldNew);
						break;
					case "CrossSectionType":
					case "CrossDimA":
					case "CrossDimB":
					case "PitotFactor":
					case "OffsetFactor":
					case "TempAmbAir":
					case "HumAmbAir":
					case "DewpAmbAir":
					case "AbsPressure":
					    // These measuring parameters are only compared in easyAnalysis. Other
					    // programs get the defaults from SetDefaultLocationData and must not be
					    // reported as changed.
					    if (m_programType == ProgramType.easyAnalysis)
					    {
					        MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
					    }
						break;
					default: // in most cases: mark field for update
						MarkForUpdate(ref fieldsSystem, ref fieldsSystemUpdate, strValueNew, strFieldNew);
						break;
				}
			}

			// finally add identifier fields, if necessary
			if (fieldsCustomerUpdate.Count > 0)
			{
				fieldsCustomerUpdate.AddField("CustomerID", fieldsCustomer.GetField("CustomerID"));
			}
			if (fieldsSystemUpdate.Count > 0)
			{
				fieldsSystemUpdate.AddField("SystemID", fieldsSystem.GetField("SystemID"));
			}
		}

		/// <summary>
		/// no entry -> read from device;
		/// different entry -> if old entry read from device, mark for update
		/// </summary>
		/// <param name="fieldsOriginal"></param>
		/// <param name="strValueNew"></param>
		/// <param name="strFieldNew"></param>
		/// <param name="fieldsForUpdate"></param>
		private void MarkForUpdate(ref FieldList fieldsOriginal, ref FieldList fieldsForUpdate, string strValueNew, string strFieldNew)
		{
			if (fieldsOriginal.IsAvailable(strFieldNew))
			{
				string strValueOld = fieldsOriginal.GetField(strFieldNew);
                // The instrument stores values cut to 20 characters, or 160 for "Remark". A stored
                // PC value that starts with the cut instrument value counts as equal. Example: the
                // PC has a 25-character street, and the instrument sends its first 20 characters,
                // so nothing is updated.
                bool isOldAndNewTruncatedVersionsOfTheSame = strValueNew.Length == 20 && strValueOld.StartsWith(strValueNew);
				if (strFieldNew == "Remark")
				{
                    isOldAndNewTruncatedVersionsOfTheSame = strValueNew.Length == 160 && strValueOld.StartsWith(strValueNew);
				}

			    // with new tg code, this was needed
                bool isNewDevicePowerConversion = strFieldNew == "BoilerPowerText" && strValueNew=="" && strValueOld == "0";

                if (strValueOld != strValueNew && !isOldAndNewTruncatedVersionsOfTheSame &&  !isNewDevicePowerConversion)
				{
					OnLogMessage(Log.LogType.Debug, 0, string.Format("System field {0} differs: pc has value '{1}', instrument has value '{2}' ",  strFieldNew, strValueOld, strValueNew));
					fieldsForUpdate.AddField(strFieldNew, strValueNew);
				}
			}
			else if (strValueNew != string.Empty)
			{
				OnLogMessage(Log.LogType.Debug, 0, string.Format("System field {0} was missing: instrument has value '{1}' ", strFieldNew, strValueNew));
				fieldsForUpdate.AddField(strFieldNew, strValueNew);
			}
		}

        /// <summary>
        /// gets location data into a fieldlist, that are different form device to device
        /// </summary>
        /// <param name="fieldsSystem"></param>
        /// <param name="loc"></param>
        protected virtual void GetLocationDataIntoFieldList(ref FieldList fieldsSystem, LocationDescr loc)
        {
            // The base class overwrites the parameters that PutBasicLocationDataToFieldList copied
            // from the location with fixed defaults. Subclasses that keep instrument values must
            // override this.
            SetDefaultLocationData(fieldsSystem);
        }

        /// <summary>
        /// gets a default for all not instrument specific system values
        /// </summary>
        /// <param name="fieldsSystem"></param>
        public static void SetDefaultLocationData(FieldList fieldsSystem)
        {
            fieldsSystem.SetField("CrossSectionType", "0");
            fieldsSystem.SetField("CrossDimA", "0");
            fieldsSystem.SetField("CrossDimB", "0");
		    fieldsSystem.SetField("PitotFactor", "1");
			fieldsSystem.SetField("OffsetFactor", "1");
			fieldsSystem.SetField("TempAmbAir", "20");
            fieldsSystem.SetField("HumAmbAir", "80");
            fieldsSystem.SetField("DewpAmbAir", "20");
            // The default is formatted with the current culture, like the rounded value in
            // PutBasicLocationDataToFieldList, so both produce the same text for comparison.
            fieldsSystem.SetField("AbsPressure", 920.0f.ToString());
        }

        /// <summary>
        /// gets basic location data into a fieldlist
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="fieldsSystem"></param>
        protected static void PutBasicLocationDataToFieldList(LocationDescr loc, FieldList fieldsSystem)
        {

            fieldsSystem.SetField("CrossSectionType", loc.CrossSectionType.ToString());
            fieldsSystem.SetField("CrossDimA", loc.CrossDimA.ToString());
            fieldsSystem.SetField("CrossDimB", loc.CrossDimB.ToString());
            fieldsSystem.SetField("PitotFactor", loc.PitotFactor.ToString());
            fieldsSystem.SetField("OffsetFactor", loc.OffsetFactor.ToString());
            fieldsSystem.SetField("TempAmbAir", loc.TempAmbAir.ToString());
            fieldsSystem.SetField("HumAmbAir", loc.HumAmbAir.ToString());
            fieldsSystem.SetField("DewpAmbAir", loc.DewpAmbAir.ToString());

             // The pressure is rounded to a whole number before it is stored as text. For example,
             // 918.6 becomes "919", so small differences are not reported as changes.
             double value = Math.Round(loc.AbsPressure, 0);
            // erhalte den Kulturabhängigen absolut Druck string
			fieldsSystem.SetField("AbsPressure", value.ToString());
            
            // This sentinel text from the instrument means that no fuel is set, so the stored fuel
            // is left unchanged.
            if (!string.IsNullOrEmpty(loc.Fuel) && loc.Fuel != "no possible fuel" )
            {
                fieldsSystem.SetField("FurnaceFuel", loc.Fuel);
            }

            fieldsSystem.SetFieldIfNotNull("Street", loc.strRoad);
            fieldsSystem.SetFieldIfNotNull("ZIPCode", loc.strZIP);
            fieldsSystem.SetFieldIfNotNull("City", loc.strCity);
            fieldsSystem.SetFieldIfNotNull("Phone", loc.strPhoneNumber);
            fieldsSystem.SetFieldIfNotNull("EMail", loc.strEmailAddress);
            fieldsSystem.SetFieldIfNotNull("Country", loc.strCountry);
            fieldsSystem.SetFieldIfNotNull("ContactPerson", loc.strName);
        }

		/// <summary>
		/// for easyThermo
		/// should not be translated; but careful: "Recipient" could happen to contain a number!
		/// </summary>
		/// <param name="protocolToRead"></param>
		/// <param name="strProtocol"></param>
		/// <param name="strSystemId"></param>
		/// <param name="heatingSystem"> </param>
		private void CreateRefrigerantTransaction(ProtocolToRead protocolToRead, string strProtocol, string strSystemId, HeatingSystem heatingSystem)
		{
			FieldList fieldsSystem = heatingSystem.GetSystemDetails(strSystemId, false);
			string Identifier	= fieldsSystem.GetField("Identifier");
			string Street		= fieldsSystem.GetField("Street");
			string City			= fieldsSystem.GetField("City");
			string ZIPCode		= fieldsSystem.GetField("ZIPCode");

			Customer customer = new Customer(m_database);
			FieldList fieldsCustomer = customer.GetCustomerDetails(fieldsSystem.GetField("CustomerID"), false);
			
            // create full name
			string strListSeparator = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			string Recipient = fieldsCustomer.GetField("LastName");
			if (Street.Length > 0)
			{
                Recipient += strListSeparator + " " + Street;
			}

			if (Address.IsZIPBeforeCity())
			{
				if (ZIPCode.Length > 0)
				{
                    Recipient += strListSeparator + " " + ZIPCode;
				}
				if (City.Length > 0)
				{
                    Recipient += " " + City;
				}
			}
			else
			{
				if (City.Length > 0)
				{
                    Recipient += strListSeparator + " " + City;
				}
				if (ZIPCode.Length > 0)
				{
					Recipient += " " + ZIPCode;
				}
			}


			// Ch1
			int iIdxToken1 = strProtocol.IndexOf("<Ch1>");
			int iIdxToken2 = strProtocol.IndexOf("</Ch1>");
			float fAmount = 0.0f;
			if (iIdxToken1 > 0 && iIdxToken2 > iIdxToken1)
			{
				// "<Ch1>" is 5 characters long, so the amount is the text between the tags. It is
				// parsed with the invariant culture, so the instrument's decimal point is read the
				// same way under every UI culture. Text that is not a number throws here.
				string strAmount = strProtocol.Substring(iIdxToken1 + 5, iIdxToken2 - iIdxToken1 - 5);
				fAmount = float.Parse(strAmount, System.Globalization.NumberFormatInfo.InvariantInfo);
			}

			// unit
			iIdxToken1 = strProtocol.IndexOf("<Unit>");
			iIdxToken2 = strProtocol.IndexOf("</Unit>");
			string strUnitFromDevice = string.Empty;
			if (iIdxToken1 > 0 && iIdxToken2 > iIdxToken1)
			{
				// "<Unit>" is 6 characters long. The unit stays empty when the tag is absent, and
				// then no conversion below applies.
				strUnitFromDevice = strProtocol.Substring(iIdxToken1 + 6, iIdxToken2 - iIdxToken1 - 6);
			}
			Config config = new Config(m_database);
			string strRefrigerantPrefered = config.PreferedRefrigerant;

			// Each conversion runs only for one pairing of instrument unit and preferred-unit
			// setting. Any other pairing stores the amount exactly as the instrument delivered it.
			if (strUnitFromDevice == "lb" && strRefrigerantPrefered == "0")
			{
				fAmount = UnitConv.UserToISO(fAmount, Units.UNIT_REFR_MASS_RELATIVE);
			}
			if (strUnitFromDevice == "kg" && strRefrigerantPrefered == "1")
			{
				fAmount = UnitConv.ISOToUser(fAmount, Units.UNIT_REFR_MASS_RELATIVE);
			}
			if (strUnitFromDevice == "oz" && strRefrigerantPrefered == "2")
			{
				fAmount = UnitConv.ISOToUser(fAmount, Units.UNIT_REFR_MASS_ABSOLUTE);
			}
			if (strUnitFromDevice == "g" && strRefrigerantPrefered == "3")
			{
				fAmount = UnitConv.ISOToUser(fAmount, Units.UNIT_REFR_MASS_SMALL);
			}

			// refrigerant
			iIdxToken1 = strProtocol.IndexOf("<Refrigerant>");
			iIdxToken2 = strProtocol.IndexOf("</Refrigerant>");
			string strRefrigerant = string.Empty;
			if (iIdxToken1 > 0 && iIdxToken2 > iIdxToken1)
			{
				// If the tag is missing, or sits at index 0, the refrigerant stays empty.
				strRefrigerant = strProtocol.Substring(iIdxToken1 + "<Refrigerant>".Length, iIdxToken2 - iIdxToken1 - "<Refrigerant>".Length);
			}

			RefrigerantStock refrigerantStock = new RefrigerantStock(m_database);

			//execute
			FieldList fields = new FieldList();
			fields.AddField("EntryID", refrigerantStock.GetNextEntryID());
			fields.AddField("SystemID", strSystemId);
			fields.AddField("ExecutionDate", protocolToRead.Protocol.StartTime.ToString("G"));
			fields.AddField("Refrigerant", strRefrigerant);
			fields.AddField("Amount", fAmount.ToString());
			fields.AddField("Recipient", Recipient);
			fields.AddField("ShortName", m_device.Name + " " + m_device.SerialNumber);
			fields.AddField("BookingDate", DateTime.Now.ToString("G"));
			fields.AddField("Type", "3");

			refrigerantStock.Insert(fields);
		}

		/// <summary>
		/// returns an existing customer id or creates a new id
		/// </summary>
		/// <returns></returns>
		private string GetOrCreateCustomerId(LocationDescr loc)
		{
			//check for Customer
			Customer customer = new Customer(m_database);
			FieldList fieldsCustomer = new FieldList();
			GetCustomerDataFromLocation(loc, ref fieldsCustomer);
			string strCustomerIDShown = fieldsCustomer.GetField("CustomerIDShown");
			// falls die Kundennummer nicht deklariert ist, dann diese erstellen
			if (strCustomerIDShown.Length == 0)
			{
				Noname noname = new Noname(m_database, m_programType);
				strCustomerIDShown = noname.SearchOrCreateAndReturnIdShown();
			}
			if (customer.IsCustomerIDUsed(strCustomerIDShown))
			{
				fieldsCustomer.SetField("CustomerID", customer.GetCustomerIDFromShowID(strCustomerIDShown));
			}
			else
			{
				// Only easyAnalysis keeps the shown ID for a new customer. For other programs, the
				// ID from the folder stays as it is.
				if (m_programType == ProgramType.easyAnalysis)
				{
					fieldsCustomer.SetField("CustomerIDShown", strCustomerIDShown);
				}

				OnLogMessage(Log.LogType.Debug, (int) ErrorTable.ERR_MISC_SYSTEM, "Insert new customer " + fieldsCustomer.GetField("CustomerIDShown"));
				customer.Insert(m_programType, fieldsCustomer);
			}

			// After Insert, the CustomerID field is expected to hold the generated key. For an
			// existing customer, it holds the key looked up above.
			return fieldsCustomer.GetField("CustomerID");
		}

		/// <summary>
		/// delivers the level1 folders as customer ids; here is the place for extension for other instruments,
		/// that deliver a different kind of folder structure
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="fieldsCustomer"></param>
		protected virtual void GetCustomerDataFromLocation(LocationDescr loc, ref FieldList fieldsCustomer)
		{
			string folder = loc.strFolder;
			fieldsCustomer.AddField("CustomerID", folder);
			fieldsCustomer.AddField("CustomerIDShown", folder);
			fieldsCustomer.AddField("LastName", folder);
			fieldsCustomer.AddField("AddName", loc.strName);
			fieldsCustomer.AddField("Street", loc.strRoad);
			fieldsCustomer.AddField("ZIPCode", loc.strZIP);
			fieldsCustomer.AddField("City", loc.strCity);

			// The folder is used as the customer's name. The instrument's given and company names
			// replace it only when no device is open.
			if (m_device == null) // happens for unit tests
			{
				fieldsCustomer.SetFieldIfNotNull("FirstName", loc.strGivenName);
				fieldsCustomer.SetFieldIfNotNull("LastName", loc.strCustomerOrCompanyName);
			}
		}

		/// <summary>
		/// event wenn der Hintergrundworker etwas an den Vorderworker meldet
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkerSaveProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			//datasets, that have allready been deleted do not count
			OnProgress(e.ProgressPercentage + 100 * m_iActualProtocol, 100 * m_ProtocolsToRead.Count, true);
		}

        /// <summary>
        /// Progress comes from the device during ReadProtocol. It is forwarded only while the
        /// worker runs, because ReportProgress throws when the worker is not busy.
        /// </summary>
        private void OnProgressProtocoll(object sender, ProgressEventArgs e)
        {
            // report the message, but only if worker is still alive
            if (m_workerSave.IsBusy)
            {
                m_workerSave.ReportProgress(e.Percent);
            }
        }

		/// <summary>
		/// event wenn der Hintergrundworker fertig ist
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkerSaveRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			//errors on readed
			if (e.Error != null)
			{
				Error.showErrorText(m_modulPanel, m_rm, (int)ErrorTable.ERR_INTERN, e.Error.Message);
				// if connection is lost - skip all remaining protocols to prevent an error message after each protocol
				if (IsConnectionLost())
				{
					// All remaining entries, including the failed one, are marked as read, so the
					// following StartReadNextProtocol call ends the queue instead of failing once
					// per protocol.
					for (int i = m_iActualProtocol; i < m_ProtocolsToRead.Count; i++)
					{
						m_ProtocolsToRead[i].Read = true;
					}
				}
				StartReadNextProtocol();
				return;
			}

			// m_iActualProtocol still indexes the entry started by StartReadNextProtocol, because
			// only one worker runs at a time.
			ProtocolToRead protocolToRead = m_ProtocolsToRead[m_iActualProtocol];

			// optionally change refrigerant in the heating systems location
			AskAndUpdateRefrigerant(protocolToRead);

			// get info about refrigerant in the system
			HeatingSystem heatingSystem = new HeatingSystem(m_database);
			heatingSystem.GetSystemDetails(protocolToRead.RefrigerantSystemID, false);

			//update data row and set state
			m_dataListProts.Items[protocolToRead.Item].SubItems[ColumnStateRead].Text = (string)e.Result;

			DataRow dataRow = protocolToRead.DataRow;

			// update the value in the data listed!!!
			UpdateSystemAndCustomerFromDevice(dataRow, protocolToRead.Protocol.Location.strFolder, protocolToRead.Protocol.Location.strLocation);

			//update the datalist manually
			try
			{
				string strMeasurementID = dataRow["MeasurementID"] as string;
				// MeasurementID is string.Empty when the insert failed with a database error. In
				// that case, GetDetailsData runs with an empty ID, and any exception is swallowed
				// by the empty catch.
				if (strMeasurementID != "-") // okay we have database id -> try to select
				{
					Measurement measurement = new Measurement(m_database);
					FieldList fieldsMeasurementDB = measurement.GetDetailsData(strMeasurementID);

					m_dataListProts.Items[protocolToRead.Item].SubItems[ColumnFolderSave].Text = fieldsMeasurementDB.GetField("CustomerID");
					m_dataListProts.Items[protocolToRead.Item].SubItems[ColumnFolderSaveShown].Text = fieldsMeasurementDB.GetField("CustomerIDShown");
					m_dataListProts.Items[protocolToRead.Item].SubItems[ColumnPlantSave].Text = fieldsMeasurementDB.GetField("Identifier");

					dataRow["FolderSave"] = fieldsMeasurementDB.GetField("CustomerID");
					dataRow["FolderSaveShown"] = fieldsMeasurementDB.GetField("CustomerIDShown");
					dataRow["PlantSave"] = fieldsMeasurementDB.GetField("Identifier");
					dataRow["SystemIDSave"] = fieldsMeasurementDB.GetField("SystemID");
					dataRow["SystemIDSaveShown"] = fieldsMeasurementDB.GetField("SystemIDShown");
				}
			}
			catch
			{ }

			//prepare to connect the protocols for analyses of different locations measured on the same time
			ProtocolsCombine combine = new ProtocolsCombine();
			combine.StartTime = protocolToRead.Protocol.StartTime;
			combine.EndTime = protocolToRead.Protocol.EndTime;
			combine.CanID = (string)dataRow["CanID"];
			combine.ID = (string)dataRow["MeasurementID"];
			combine.SystemID = (string)dataRow["SystemIDSave"];
			combine.Connected = false;
			combine.Type = protocolToRead.Protocol.Type;

			m_arrayCombine.Add(combine);

			//read the next protocol
			StartReadNextProtocol();

		}

		/// <summary>
		/// if new and old refrigerant systems are different but one of the not h2o: ask if the old refrigerant formerly used there should be changed
		/// </summary>
		/// <param name="protocolToRead"></param>
		private void AskAndUpdateRefrigerant(ProtocolToRead protocolToRead)
		{
			// The question is skipped when no refrigerant difference was recorded, or for suction
			// line and comparison protocols. Agreeing replaces the system's refrigerant with the
			// instrument's refrigerant.
			if (protocolToRead.RefrigerantLoc.Length > 0 && protocolToRead.Protocol.Type != (int)ProtocolType.Ref_Suction_Line && protocolToRead.Protocol.Type != (int)ProtocolType.Ref_Comparison && 
				Error.showQuestionText(m_modulPanel, m_rm, (int)ErrorTable.QUEST_SEARCH_REF, protocolToRead.RefrigerantProt))
			{
				HeatingSystem heatingSystem = new HeatingSystem(m_database);
				FieldList fieldsSystem = new FieldList();
				fieldsSystem.AddField("SystemID", protocolToRead.RefrigerantSystemID);
				fieldsSystem.AddField("Refrigerant", protocolToRead.RefrigerantProt);
				heatingSystem.Update(fieldsSystem);
			}
		}

		/// <summary>
		/// checks if the connection is lost
		/// </summary>
		/// <returns>connection lost</returns>
		private bool IsConnectionLost()
		{
			// Only a DeviceException counts as a lost connection. Any other exception from IsAlive
			// propagates to the caller.
			bool bLost = true;
			try
			{
				m_device.IsAlive(); // check connection
				bLost = false;
			}
			catch (DeviceException)
			{
				// do nothing, we know what happened and just return value
			}
			return bLost;
		}

		/// <summary>
		/// collects the selected protocols and starts reading and saving them
		/// </summary>
		/// <param name="obj"></param>
		private void ReadSelectedThread(object obj)
		{
			m_modulPanel.Refresh();
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			m_ProtocolsToRead.Clear();

			try
			{
				//do not watch timer while reading
				m_bInTimer = true;
				m_arrayCombine.Clear();

				//get user defined measurement types
				Config config = new Config(m_database);
				string strNextNumber = config.getValueMachine("UserMeasType.NextNumber", "10000");
				int iNextNumber = Convert.ToInt32(strNextNumber);
				FieldList fieldsUser = new FieldList();
				for (int i = 10000; i < iNextNumber; i++)
				{
					string strTyp = config.getValueMachine("UserMeasType." + i.ToString(), string.Empty);
					if (strTyp.Length > 0)
					{
						fieldsUser.AddField(strTyp, i.ToString());
					}
				}

				DataTable tabRead = m_dataSet.Tables["Read"];
				Protocols protocols = m_device.Protocols;
				int iItemCount = m_dataListProts.Items.Count;

				//queue all selected protocols
				for (int i = 0; i < iItemCount; i++)
				{
					if (m_dataListProts.Items[i].Checked)
					{
						// SubItems 1 and 2 are the hidden DeviceID and OrderID columns. After a
						// delete, DeviceID is -1, so deleted rows are never queued even when
						// checked.
						int iDevID = Convert.ToInt32(m_dataListProts.Items[i].SubItems[1].Text);
						if (iDevID >= 0)
						{
							int iOrderID = Convert.ToInt32(m_dataListProts.Items[i].SubItems[2].Text);
							// OrderID is the row index from the first read, and it stays valid
							// after deletes because rows are only marked, not removed.
							DataRow row = tabRead.Rows[iOrderID];
							ProtocolToRead protocolToRead = new ProtocolToRead();
							protocolToRead.DataRow = row;
							// An index beyond the instrument's protocol list is logged before the
							// indexer below throws, so the log shows the cause.
							if (iDevID > protocols.Count - 1)
							{
								OnLogMessage(Log.LogType.Verbose, 3, "ReadSelectedThread iDeviceID=" + iDevID + " where protocols only has " + protocols.Count + " entries");
								OnLogMessage(Log.LogType.Verbose, 3, "easyheat will crash now, but at least we know what happened in defect 110178-443");
							}
							protocolToRead.Protocol = protocols[iDevID];
							// All queued protocols share the same user type list, which is built
							// once for this read.
							protocolToRead.FieldsUser = fieldsUser;
							protocolToRead.Read = false;
							protocolToRead.Item = i;
							protocolToRead.RefrigerantSystemID = string.Empty;
							protocolToRead.RefrigerantLoc = string.Empty;
							protocolToRead.RefrigerantProt = string.Empty;
							m_ProtocolsToRead.Add(protocolToRead);
						}
					}
				}

				StartReadNextProtocol();
			}
			catch (Exception exRead)
			{
				m_bInTimer = false;
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				OnProgress(-1, 100, false); // progress is finished
				m_device.OnLogMessage(Log.LogType.Verbose, (int)ErrorTable.ERR_INTERN, Format.Exception(exRead));
				Error.showErrorText(m_modulPanel, m_rm, (int)ErrorTable.ERR_INTERN, exRead.Message);
			}
		}

		/// <summary>
		/// gets the folder of the device from the data row
		/// </summary>
		/// <param name="dataRow"></param>
		/// <returns></returns>
		protected virtual string GetFolderFromDevice(DataRow dataRow)
		{
			// Subclasses can map other columns to the instrument's folder and system.
			return dataRow["Folder"] as string;
		}

		/// <summary>
		/// gets the system id of the device from the data row
		/// </summary>
		/// <param name="dataRow"></param>
		/// <returns></returns>
		protected virtual string GetSystemIDFromDevice(DataRow dataRow)
		{
			return dataRow["SystemID"] as string;
		}

		#endregion PRIVATE METHODS


		#region Events of USB / selection
		/// <summary>
		/// method is called if the user has selected the item read selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonReadSelectedClicked(object sender, EventArgs e)
		{
			// sender is null when this is called from "Save as location". Then the chosen target
			// is kept and the new-location question is skipped, because every protocol goes to the
			// chosen system.
			if (sender != null)
			{
				//initialize variable for destination location
				m_strSystemIDSaveAs = null;

				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				//ask if we want to save in a location, that does not exist
				if (AreNewLocationsFound() == true)
				{
					int iError = (int)ErrorTable.QUEST_SAVE_FOLDER_CREATE;
					// Device 350 uses a different wording for the question about creating a
					// location.
					if (m_iDevice == 350)
					{
						iError = (int)ErrorTable.QUEST_SAVE_FOLDER_CREATE_TG;
					}
					if (Error.showQuestion(m_rm, iError) == false)
					{
						return;
					}
				}
			}
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			//search for measurements that either should be connected or not connected
			m_bConnectProtocols = AreThereMeasurementsWithSimiliarStartingTimeToBeCombined();

			//start threaded operation
			m_buttonReadSelected.Enabled = false;
			m_buttonSaveAsLocation.Enabled = false;
			m_buttonView.Enabled = false;
			m_buttonDelete.Enabled = false;

			//save all protocols and handle result
			ReadSelectedThread(null);
		}

		/// <summary>
		/// ask the user if measurements should be connected
		/// </summary>
		/// <returns></returns>
		private bool AreThereMeasurementsWithSimiliarStartingTimeToBeCombined()
		{
			// The combine question is asked at most once per read, for the first pair of selected
			// start times that IsCombiningAllowed accepts. The answer applies to all pairs. In the
			// base class, IsCombiningAllowed is always false, so nothing is combined.
			m_bConnectProtocols = false;
			bool bConnect = false;

			var times = GetProtocolStartingTimes();
			if (times.Count > 1)
			{
				bool bAsked = false;
				for (int i = 0; i < times.Count - 1 && !bAsked; i++)
				{
					System.DateTime tFirst = times[i];
					for (int j = i + 1; j < times.Count; j++)
					{
						System.DateTime tSecond = times[j];
						if (IsCombiningAllowed(tFirst, tSecond))
						{
							bConnect = Error.showQuestion(m_rm, (int)ErrorTable.QUEST_COMBINE_PROTOCOL);
							bAsked = true;
							break;
						}
					}
				}
			}

			// 12.09.2017 select type of measurement
		    m_iMeasureType = -1;
			if (m_comboMeasType.Items.Count > 0)
			{
				FieldList fieldListMeasType = ElnoRex.MeasureTypes.TranslateNames(m_database, ProgramType);
				try
				{
					for (int i = 0; i < fieldListMeasType.Count; i++ )
					{
						// The shown name is matched back to its key. A key that is not a number
						// throws, and the empty catch leaves the type at -1.
						if (fieldListMeasType.GetField(i) == (string)m_comboMeasType.Items[m_comboMeasType.SelectedIndex])
						{
							string strValue = fieldListMeasType.GetFieldName(i);
							m_iMeasureType = Convert.ToInt32(strValue);
						}
					}
				}
				catch
				{
				}
			}

		    return bConnect;
		}

		/// <summary>
		/// get the selected protocol starting times
		/// </summary>
		/// <returns></returns>
		private List<DateTime> GetProtocolStartingTimes()
		{
			int iItemCount = m_dataListProts.Items.Count;
			List<DateTime> Times = new List<DateTime>(0);

			for (int i = 0; i < iItemCount; i++)
			{
				if (m_dataListProts.Items[i].Checked)
				{
					// Unparsable times are dropped, so those rows never take part in the combine
					// question.
					try { Times.Add(DateTime.Parse(m_dataListProts.Items[i].SubItems[ColumnMeasureTime].Text)); }
					catch { }
				}
			}
			return Times;
		}

		/// <summary>
		/// ask which target should be used in saving protocols
		/// </summary>
		/// <returns></returns>
		private bool AreNewLocationsFound()
		{
			Dictionary<string, List<string>> foldersAndLocations = new Dictionary<string, List<string>>();

			//prepare list of folders and locations
			int iItemCount = m_dataListProts.Items.Count;

			for (int i = 0; i < iItemCount; i++)
			{
				if (m_dataListProts.Items[i].Checked)
				{
					// Folder and location are gathered per folder without duplicates, so each
					// combination is checked against the database only once.
					string strFolder = GetFolderIdFromDatalist(i);
					string strLocation = GetLocationIdFromDatalist(i);

					if (!foldersAndLocations.ContainsKey(strFolder))
					{
						foldersAndLocations.Add(strFolder, new List<string>());
					}

					if (!foldersAndLocations[strFolder].Contains(strLocation))
					{
						foldersAndLocations[strFolder].Add(strLocation);
					}
				}
			}

			//check the locations
			bool bNewLocation = false;
			HeatingSystem heatingSystem = new HeatingSystem(m_database);

			foreach (string strFolder in foldersAndLocations.Keys)
			{
				foreach (string strLocation in foldersAndLocations[strFolder])
				{
					// Which lookup defines a "new" location depends on the program and device. A
					// single unknown location is enough for the question to be asked.
					switch (m_programType)
					{
						case ProgramType.easyAnalysis:
							if (m_iDevice == 350 || m_iDevice == 3502010)
							{
								if (!heatingSystem.IsSystemIdentifierUsed(strLocation))
								{
									bNewLocation = true;
								}
							}
							else
							{
								if (!heatingSystem.IsSystemIDFolderUsed(strFolder, strLocation))
								{
									bNewLocation = true;
								}
							}
							break;
						case ProgramType.easyThermo:
							if (!heatingSystem.IsSystemIDShownFolderIDShownUsed(strFolder, strLocation))
							{
								bNewLocation = true;
							}
							break;

						case ProgramType.easyComfort:
						default:
							if (m_device.DeviceType == DeviceType.SmartDTLog ||
							    m_device.DeviceType == DeviceType.DTLog ||
							    m_device.DeviceType == DeviceType.HWlog ||
							    m_device.DeviceType == DeviceType.SmartDTLogText)
							{
								if (!heatingSystem.IsSystemIDShownFolderIDShownUsed(strFolder, strLocation))
								{
									bNewLocation = true;
								}
							}
							else if (!heatingSystem.IsSystemIDShownUsed(strLocation))
							{
								bNewLocation = true;
							}
							break;
					}
				}
			}

			return bNewLocation;
		}

		protected virtual string GetLocationIdFromDatalist(int i)
		{
			return m_dataListProts.Items[i].SubItems[7].Text;
		}

		protected virtual string GetFolderIdFromDatalist(int i)
		{
			return m_dataListProts.Items[i].SubItems[5].Text;
		}

		protected virtual bool IsCombiningAllowed(System.DateTime time1, System.DateTime time2)
		{
			return false;
		}

		#endregion Events of USB / selection

		#region Events of protocol listing
		/// <summary>
		/// Ereignis wenn sich die Datenliste geändert hat
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDataSelectionChanged(object sender, Obbera.UI.Controls.TDataListSelectionEventArgs e)
		{
			// update of tLabel fields: device name, customer name, measurement date

			FieldList list = e.FieldList;
			string strMeasurementID = list.GetField("MeasurementID");
			if (strMeasurementID.Length > 0)
			{
				m_buttonView.Enabled = true;

				Measurement measurement = new Measurement(m_database);
				FieldList details = measurement.GetDetailsData(strMeasurementID);

				//update information in edit fields
				string strFirstName = details.GetField("FirstName");
				string strLastName = details.GetField("LastName");
				if (strFirstName.Length > 0)
				{
					strLastName = strFirstName + " " + strLastName;
				}

				OnCustomerChanged(details.GetField("CustomerID"), strLastName);
				OnSystemChanged(details.GetField("SystemID"));
				OnMeasurementChanged(strMeasurementID);
			}
			else
			{
				m_buttonView.Enabled = false;
				OnCustomerChanged(string.Empty, string.Empty);
				OnSystemChanged(string.Empty);
				OnMeasurementChanged(string.Empty);
			}
		}
        #endregion Events of protocol listing

        #region Events of button handling

        /// <summary>
        /// view the selected measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnView(object sender, EventArgs e)
		{
			// A double-click in the list also arrives here, so the enabled state of the button
			// guards it too.
			if (!m_buttonView.Enabled)
			{
				return;
			}
			if (m_bInTimer)
			{
				return;
			}
			OnLinkModul(ModulIndex.ELEMENTS_MEAS);
		}

		/// <summary>
		/// stores the selected protocol in a new location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonSaveAsLocationClicked(object sender, EventArgs e)
		{
			//check number of selected protocols
			int iSelected = 0;
			for (int i = 0; i < m_dataListProts.Items.Count; i++)
			{
				if (m_dataListProts.Items[i].Checked)
				{
					iSelected++;
				}
			}
			if (iSelected == 0)
			{
				return;
			}

			// dialogue der Objektauswahl per Versandeinstellung
			SearchLocationDialog slDlg = new SearchLocationDialog(m_database, m_programType, false, SearchLocationType.location, false);
			if (slDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string strSystemID = slDlg.SelectedSystemID;
			if (strSystemID.Length == 0)
			{
				return;
			}

			//initialize variable for destination location
			m_strSystemIDSaveAs = strSystemID;

			//start threaded operation
			OnButtonReadSelectedClicked(null, EventArgs.Empty);
		}

		/// <summary>
		/// select all protocols
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonSelectAllClicked(object sender, EventArgs e)
		{
			int iItems = m_dataListProts.Items.Count;
			for (int i = 0; i < iItems; i++)
			{
				if (m_dataListProts.Items[i].SubItems[7].Text != "* " + Localize.GetText(m_rm, "Deleted.Text") + " *")
				{
					m_dataListProts.Items[i].Checked = true;
				}
			}
		}

		/// <summary>
		/// deselect all protocols
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonDeselectAllClicked(object sender, EventArgs e)
		{
			int iItems = m_dataListProts.Items.Count;
			for (int i = 0; i < iItems; i++)
			{
				m_dataListProts.Items[i].Checked = false;
			}
		}

		/// <summary>
		/// delete the selected protocols from the device
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnButtonDeleteClicked(object sender, EventArgs e)
		{
			//check number of selected protocols
			int iDeleteCount = 0;
			for (int i = 0; i < m_dataListProts.Items.Count; i++)
			{
				if (m_dataListProts.Items[i].Checked)
				{
					iDeleteCount++;
				}
			}
			if (iDeleteCount == 0)
			{
				return;
			}

			//ask user for permission
			if (Error.showQuestion(m_rm, (int)ErrorTable.QUEST_DEVICE_DATA_DELETE) == false)
			{
				return;
			}

			//change cursor
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			//prepare the data and delete the selected datasets
			DataTable dataTableRead = m_dataSet.Tables["Read"];

			try
			{
				//do not watch timer while measuring
				m_bInTimer = true;

				//prepare list of all protocols
				Protocols allProtocols = m_device.Protocols;
				// The protocols are copied before deletion, so every checked device index still
				// refers to the protocol the list showed, even while the instrument renumbers them
				// after each delete.
				Protocols protocolsToDelete = new Protocols(m_device);
				for (int i = 0; i < allProtocols.Count; i++)
				{
					protocolsToDelete.Add(allProtocols[i]);
				}

				int iDeleteStep = 1;
				for (int i = 0; i < m_dataListProts.Items.Count; i++)
				{
					if (m_dataListProts.Items[i].Checked)
					{
						OnProgress(iDeleteStep, iDeleteCount, true);
						int iDevID = Convert.ToInt32(m_dataListProts.Items[i].SubItems[1].Text);
						if (iDevID >= 0)
						{
							int iOrderID = Convert.ToInt32(m_dataListProts.Items[i].SubItems[2].Text);
							DataRow row = dataTableRead.Rows[iOrderID];
							// A deleted row is marked by this text in its system column. Select
							// all and the check handler skip rows whose SubItem 7 shows it.
							row["SystemID"] = "* " + Localize.GetText(m_rm, "Deleted.Text") + " *";
							row["DeviceID"] = "-1";
							m_device.DeleteProtocol(protocolsToDelete[iDevID]);
							iDeleteStep++;
						}
					}
				}

				// update all device-ID in the dataset on initial value because the device-IDs are shifted
				int iDevID2 = 0;
				// Device indices shift after a delete, so surviving rows are matched again by
				// start time and type. The first match wins, and two protocols with the same time
				// and type both map to the first such row.
				foreach (Protocol prot in m_device.Protocols)
				{
					foreach (DataRow row in dataTableRead.Rows)
					{
						string strMeasureTime1 = row["MeasureTime"] as string;
						string strMeasureTime2 = prot.StartTime.ToString("G");

						string strAssignedType1 = row["Type"] as string;
						string strAssignedType2 = prot.Type.ToString();

						if (strMeasureTime1 == strMeasureTime2)
						{
							if (strAssignedType1 == strAssignedType2)
							{
								row["DeviceID"] = iDevID2.ToString();
								break; // sometimes, the datatable has multiple entries?!
							}
						}
					}
					iDevID2++;
				}

				//update the datalist manually
				m_dataListProts.DataSet = m_dataSet;
				this.SetObbera330_2010Columns();
				m_bInTimer = false;
			}
			catch (Exception exDelete)
			{
				m_bInTimer = false;
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				OnProgress(-1, 100, false); // progress is finished

				// Only this device error gets its own message. Every other failure is shown as an
				// internal error.
				if (exDelete.GetType() == typeof(DeviceException) && ((DeviceException)exDelete).DeviceError == DeviceError.CannotReadProtocolFromInstrument)
				{
					Error.showErrorText(m_modulPanel, m_rm, (int)ErrorTable.ERR_CANNOT_DELETE_FROM_INSTRUMENT, exDelete.Message);
				}
				else
				{
					Error.showErrorText(m_modulPanel, m_rm, (int)ErrorTable.ERR_INTERN, exDelete.Message);
				}
				return;
			}

			//show result
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			OnProgress(-1, 100, false); // progress is finished
		}

		#endregion Events of button handling

		/// <summary>
		/// opens the respective command handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnButtonConfigureInstrumentClicked(object sender, System.EventArgs e)
		{
			switch (m_iDevice)
			{
				case 312:
					OnLinkModul(ModulIndex.SV312_SVC);
					break;
				case 314:
					OnLinkModul(ModulIndex.TG314_SVC);
					break;
				case 330:
					OnLinkModul(ModulIndex.TG350_SVC);
					break;
				case 350:
					OnLinkModul(ModulIndex.LOG350_SVC);
					break;
				case 560:
					OnLinkModul(ModulIndex.ASTN350_HANDLER);
					break;
			}
		}

		/// <summary>
		/// must be implemented by device specific classes regarding requirements
		/// </summary>
		protected virtual void SetObbera330_2010Columns()
		{
		}

	    protected virtual bool IsActivatingMSDSupportedByDevice
	    {
	        get
	        {
	            return false;
	        }
	    }

        /// <summary>
        /// determines, if the device shall be set to null after exception occured
        /// </summary>
        public virtual bool SetDeviceToNullAfterExceptionOccured
        {
            get { return false; }
        }

        /// <summary>
		/// Datencontainer für Protokoll einlesen und abspeichern
		/// </summary>
		private class ProtocolToRead
		{
			public Protocol Protocol;
			public DataRow DataRow;
			public FieldList FieldsUser;
			public int Item;
			public bool Read;
			public string RefrigerantProt;
			public string RefrigerantLoc;
			public string RefrigerantSystemID;
		}

		/// <summary>
		/// sets the device only for unit tests
		/// </summary>
		/// <param name="dev"></param>
		public virtual void SetDeviceForUnitTest(Device dev)
		{
			m_device = dev;
		}
	}

}

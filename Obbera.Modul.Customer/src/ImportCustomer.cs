/*
 * Imports customers, and optionally one heating or sanitary system per row, from a delimited text
 * file, a database table or a spreadsheet sheet. Activate builds every control on the host panel,
 * and the Next button fills the import grid through ReadTextFile or OpenAccessDB/OpenExcel, which
 * both end in building the column mapping. The user maps each source column to a target field in
 * the entry mask. OnConnectionChanged then rebuilds the preview grid from that mapping and stores
 * it in the config. Apply walks the preview rows, inserts or updates customers first and systems
 * second, and reports the counts. m_listColumns, built by GetListColumns, fixes the preview column
 * order and the two index fields that Apply relies on, so Activate must run before any handler.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabs;

using Obbera.Base;
using DalmeRex;
using DB = DalmeRex;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Entry;
using Obbera.UI.Errors;
using Obbera.UI.Theme;
using Obbera.UI.Vista;

namespace Obbera.Modul.Customer
{
	//	===========================================
	//	#### class ImportCustomer ####
	//	===========================================
	public class ImportCustomer : Interface
	{
		#region Constructor
		//	===========================================
		//	#### ImportCustomer - constructor ####
		//	===========================================
		public ImportCustomer()
		{
			// Both DetectTextDelimiter and ReadTextFile decode with this code page, so the
			// delimiter count sees the same characters that the reader later splits on.
			m_iCodepage = 1252;
			// Every localized text, bitmap and error message in this class is looked up through
			// this resource manager.
			m_rm = new ResourceManager("Obbera.Modul.Customer.ModulCustomer", GetType().Assembly);
		}
		#endregion Constructor


		#region Public Methods
		//	===========================================
		//	#### ShowModul ####
		//	===========================================
		public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
		{
			// The module is offered only when all three checks pass: the Data right bit is set,
			// customer management is on and a folder exists.
			if ((userRights & UserRights.Data) == 0)					// check: UserRights
				return false;												// no: end of program
			// GetCategory, GetName, GetNameHelp, GetBitmap and GetListColumns all read this value
			// to choose between the sanitary-systems and heating variants.
			m_programType = programType;								// remember: ProgramType

			if (!config.IsCustomerManagement)							// check: customer managment
				return false;												// no: end of program
			if (!config.HasFolder)										// check: folder
				return false;												// no: end of program

			return true;												// return: true
		}

		//	===========================================
		//	#### GetCategory ####
		//	===========================================
		public override string GetCategory()
		{
			// Sanitary-systems mode uses resource keys with an SS suffix; every other program type
			// uses the plain key.
			return Localize.GetText(m_rm, (m_programType == ProgramType.SanitarySystems ? "CategoryCustomerSS" : "CategoryCustomer"));
		}

		//	===========================================
		//	#### GetName ####
		//	===========================================
		public override string GetName()
		{
			return Localize.GetText(m_rm, (m_programType == ProgramType.SanitarySystems ? "NameImportCustomerSS" : "NameImportCustomer"));	
		}

		//	===========================================
		//	#### GetNameHelp ####
		//	===========================================
		public override string GetNameHelp()
		{
			return Localize.GetText(m_rm, (m_programType == ProgramType.SanitarySystems ? "NameImportCustomerSS.Help" : "NameImportCustomer.Help"));
		}

		//	===========================================
		//	#### GetIndex ####
		//	===========================================
		public override int GetIndex()
		{
			// The module is identified by its ModulIndex value; OnLinkModul(ModulIndex.Customer)
			// uses the same enum to jump back to the customer module.
			return (int)ModulIndex.ActionCustomerImport;						// return: ProgramPart Action
		}

		//	===========================================
		//	#### GetBitmap ####
		//	===========================================
		public override Bitmap GetBitmap()
		{
			if (m_programType == ProgramType.SanitarySystems)
				return ((Bitmap)(m_rm.GetObject("ImportCustomerBitmapSS")));
			else
				return ((Bitmap)(m_rm.GetObject("ImportCustomerBitmap")));
		}

		//	===========================================
		//	#### Activate ####
		//	===========================================
		public override int Activate(Panel panel, DB.Database database)
		{
			// The target column list must exist before the preview table is built below, because
			// that table gets one column per entry. GetListColumns also sets the index fields that
			// OnButtonApplyClicked uses. The duplicate flag is reset so a stale value cannot block
			// Apply.
			m_listColumns = GetListColumns();															// Get: List of all Docu columns
			m_bDuplicateColumn = false;

			m_database = database;																	// remember: database
			// The config object persists the last import file, the import type, the per-position
			// column mapping and the first-line flag between sessions.
			m_config = new DB.Config(m_database);													// Init: config

			// Layout is suspended while the controls are added and resumed at the end of Activate,
			// so the panel is laid out once.
			panel.SuspendLayout();
			m_modulPanel = panel;																	// remember: panel

			OnModulHeader(Localize.GetText(m_rm, m_programType == ProgramType.SanitarySystems ? "ImportCustomerSS" : "ImportCustomer"));	// Display: modul Header

			//================ Radiobuttons ================
			m_radioTextFile = new TRadioButton();
			// The three source radios are stacked vertically, each one placed 8 pixels below the
			// Bottom of the previous one.
			m_radioTextFile.Location = new Point(10, 10);											// Create
			m_radioTextFile.Width = 400;
			m_radioTextFile.Text = m_rm.GetString("Radio.TextFile.Text");
			m_radioTextFile.Click += new System.EventHandler(OnRadioTextFileClicked);
			m_modulPanel.Controls.Add(m_radioTextFile);												// Display

			m_radioAccess = new TRadioButton();
			m_radioAccess.Location = new Point(10, (m_radioTextFile.Bottom + 8));					// Create
			m_radioAccess.Width = 400;
			m_radioAccess.Text = m_rm.GetString("Radio.Access.Text");
			m_radioAccess.Click += new System.EventHandler(OnRadioAccessClicked);
			m_modulPanel.Controls.Add(m_radioAccess);												// Display

			m_radioExcel = new TRadioButton();
			m_radioExcel.Location = new Point(10, (m_radioAccess.Bottom + 8));						// Create
			m_radioExcel.Width = 400;
			m_radioExcel.Text = m_rm.GetString("Radio.Excel.Text");
			m_radioExcel.Click += new System.EventHandler(OnRadioExcelClicked);
			m_modulPanel.Controls.Add(m_radioExcel);												// Display

			//================ Labels  ================
			int top = (m_radioExcel.Bottom + 16);

			// The labels sit at top, top+30 and top+60; the text boxes created below use the same
			// three rows.
			m_labelFile = new TLabel(m_rm.GetString("Label.File.Text"), 10, top);
			m_modulPanel.Controls.Add(m_labelFile);																// Display

			m_labelUserId = new TLabel(m_rm.GetString("Label.UserId.Text"), 10, (top + 30));
			m_modulPanel.Controls.Add(m_labelUserId);															// Display

			m_labelPassword = new TLabel(m_rm.GetString("Label.Password.Text"), 10, (top + 60));
			m_modulPanel.Controls.Add(m_labelPassword);															// Display

			// Text boxes start 10 pixels right of the widest label, so they line up whatever
			// length the localized labels have.
			int left = (Math.Max(m_labelFile.Right, Math.Max(m_labelUserId.Right, m_labelPassword.Right)) + 10);

			//================ Text boxes ================
			m_textBoxFile = new TTextBox();
			m_textBoxFile.Location = new Point(left, top);
			m_textBoxFile.Width = 300;
			// The text is set before the TextChanged handler is attached. Otherwise the handler
			// would run now and touch m_buttonNext, which is not created yet.
			m_textBoxFile.Text = m_config.ImportFile;												// Read last value
			m_textBoxFile.TextChanged += new EventHandler(OnTextBoxFileTextChanged);
			m_modulPanel.Controls.Add(m_textBoxFile);															// Display

			m_textBoxUserId = new TTextBox();
			m_textBoxUserId.Location = new Point(left, (top + 30));
			m_textBoxUserId.Width = 300;
			m_modulPanel.Controls.Add(m_textBoxUserId);															// Display

			m_textBoxPassword = new TTextBox();
			m_textBoxPassword.Location = new Point(left, (top + 60));
			m_textBoxPassword.Width = 300;
			// The password box masks its input; its text only reaches the Jet connection string in
			// OpenAccessDB.
			m_textBoxPassword.PasswordChar = '*';
			m_modulPanel.Controls.Add(m_textBoxPassword);														// Display

			//================ Button search  ================
			m_buttonSearch = new TButtonX(m_rm, "SearchFile");
			// The search button sits 10 pixels to the right of the file box, on the same row.
			m_buttonSearch.Location = new Point((m_textBoxFile.Right + 10), top);					// Create
			m_buttonSearch.Click += new System.EventHandler(OnButtonSearchClicked);
			m_modulPanel.Controls.Add(m_buttonSearch);														// Display

			// The saved import type is restored with the same codes the radio handlers write: 0
			// text, 1 database, 2 spreadsheet. Only code 1 enables user and password. For any
			// other value no radio is checked, so Next reads nothing until the user picks one.
			switch (m_config.ImportType)															// Radioboxen
			{
				case 0: { m_radioTextFile.Checked = true; m_textBoxUserId.Enabled = false; m_textBoxPassword.Enabled = false; break; }
				case 1: { m_radioAccess.Checked = true; m_textBoxUserId.Enabled = true; m_textBoxPassword.Enabled = true; break; }
				case 2: { m_radioExcel.Checked = true; m_textBoxUserId.Enabled = false; m_textBoxPassword.Enabled = false; break; }
			}

			//================ Label Tables and Listbox are only visible for Access ================
			m_labelTables = new TLabel(m_rm.GetString("Label.Tables.Text"), 10, (top + 100));	// Create
			// The table label and list stay hidden. OpenAccessDB and OpenExcel show them only when
			// the source holds more than one table or sheet.
			m_labelTables.Hide();
			m_modulPanel.Controls.Add(m_labelTables);

			m_listBoxTables = new ListBox();											// Create
			m_listBoxTables.Location = new Point(left, (top + 100));
			m_listBoxTables.Size = new Size(300, 200);
			m_listBoxTables.Hide();
			m_modulPanel.Controls.Add(m_listBoxTables);


			//================ Import ================
			m_dataGridImport = new System.Windows.Forms.DataGrid();
			// The import grid shows the raw source rows; it stays hidden until a read succeeds.
			m_dataGridImport.AllowNavigation = false;									// Create
			m_dataGridImport.AllowSorting = false;
			m_dataGridImport.ReadOnly = true;
			m_dataGridImport.RowHeadersVisible = false;
			m_dataGridImport.Hide();													// Hide until read
			m_modulPanel.Controls.Add(m_dataGridImport);								// Display

			//================ Preview ================
			m_dataGridPreview = new DataGrid();
			// The preview grid shows the rows after column mapping, and it is the table that Apply
			// imports from.
			m_dataGridPreview.AllowNavigation = false;									// Create
			m_dataGridPreview.AllowSorting = false;
			m_dataGridPreview.ReadOnly = true;
			m_dataGridPreview.RowHeadersVisible = false;
			m_dataGridPreview.Hide();													// Hide until read
			m_dataGridPreview.CaptionText = m_rm.GetString("Caption.Preview.Text");
			m_modulPanel.Controls.Add(m_dataGridPreview);								// Display

			DataSet dataSet = new DataSet("Read");
			// The preview table gets one string column per target field, named by its localized
			// label and in m_listColumns order. OnButtonApplyClicked reads cells by that index,
			// and OnConnectionChanged matches these captions back to field keys.
			DataTable tablePreview = dataSet.Tables.Add("Preview");						// Create: DataTable Preview
			for (int i = 0; i < m_listColumns.Count; i++)									//: Set: Columns
				tablePreview.Columns.Add(m_listColumns.GetField(i), typeof(System.String));
			m_dataGridPreview.DataSource = tablePreview;									//: Set: Grid

			//================ TabControlContainers ================
			m_tabControl = new UltraTabControl();										// Create
			// The tab control frames the mapping page on the left; OnResize sizes it from the
			// entry mask width.
			m_tabControl.ViewStyle = ViewStyle.VisualStudio2005;
			m_tabControl.TabLayoutStyle = TabLayoutStyle.RightAligned;
			m_modulPanel.Controls.Add(m_tabControl);									// Display
			m_tabControl.Hide();														// Hide until reading

			// The single tab page holds the first-line checkbox and the scrolling panel with the
			// entry mask.
			UltraTabPageControl pageConnection = UTTabPage.AddPage(m_rm, m_tabControl, "Group.Connection.Text", string.Empty);

			//================ Checkbox ================
			m_checkFirstLine = new TCheckBox();											// Create: Checkbox
			m_checkFirstLine.Text = m_rm.GetString("Column.IgnoreLine1.Text");
			m_checkFirstLine.Location = new Point(10, 20);
			m_checkFirstLine.Width = 200;
			m_checkFirstLine.Hide();													// Hide until reading
			// The saved first-line flag is restored. Toggling it reruns the mapping, so the
			// preview drops or keeps the first source row.
			m_checkFirstLine.Checked = m_config.IsFirstImportLineIgnored;				// Get last value
			m_checkFirstLine.CheckedChanged += new EventHandler(OnConnectionChanged);
			pageConnection.Controls.Add(m_checkFirstLine);								// Display

			// This panel scrolls the entry mask, which grows by one line per source column.
			m_panelEntry = new System.Windows.Forms.Panel();							// Create: Panel
			m_panelEntry.BackColor = Color.Transparent;
			m_panelEntry.AutoScroll = true;
			m_panelEntry.Hide();
			pageConnection.Controls.Add(m_panelEntry);

			// The entry mask gets one combo line per source column, added later by ReadTextFile or
			// FillImport.
			m_entryColumns = new TEntryMask();											// Create
			m_entryColumns.Hide();														// Hide until reading
			m_panelEntry.Controls.Add(m_entryColumns);

			//================ Button Next ================
			m_buttonNext = new TButtonX(m_rm, "Next");
			// Next is enabled only when a file path is present; OnTextBoxFileTextChanged keeps
			// this in step afterwards.
			m_buttonNext.Enabled = (m_textBoxFile.Text.Length > 0);						// Create
			m_buttonNext.Click += new System.EventHandler(OnButtonNextClicked);
			m_modulPanel.Controls.Add(m_buttonNext);									// Display

			//================ Button Apply ================
			m_buttonApply = new TButtonX(m_rm, "Apply");									// Create
			// Apply stays hidden until OnButtonNextClicked has read data, and then it takes Next's
			// place.
			m_buttonApply.Hide();
			m_buttonApply.Click += new System.EventHandler(OnButtonApplyClicked);
			m_modulPanel.Controls.Add(m_buttonApply);									// Display

			//================ Button Cancel ================
			m_buttonCancel = new TButtonX(m_rm, "Cancel");								// Create
			m_buttonCancel.Click += new System.EventHandler(OnButtonCancelClicked);
			m_modulPanel.Controls.Add(m_buttonCancel);									// Display

			//================ Final ================
			OnResize(this, EventArgs.Empty);											// Set: Positions for the first time
			// Deactivate detaches this handler again.
			m_modulPanel.Resize += new EventHandler(OnResize);

			panel.ResumeLayout();
			return 0;
		}

		//	===========================================
		//	#### GetListColumns ####
		//	===========================================
		public FieldList GetListColumns()
		{
			// Builds the ordered list of target fields as key/label pairs. The list has customer
			// fields first, then a Separator entry, then system fields. In heating mode the
			// customer part has 19 entries (indices 0 to 18), so the Separator is at 19 and system
			// fields start at 20. Sanitary mode has only CustomerID in place of the four name and
			// ID fields, giving 16 entries (0 to 15), the Separator at 16 and system fields from
			// 17.
			FieldList list = new FieldList();										// Create: Columns

			// There is no LastName column in sanitary-systems mode, which is why Apply's LastName
			// checks run only in heating mode.
			if (m_programType == ProgramType.SanitarySystems)						// S&S
				list.AddField("CustomerID", Localize.GetText(m_rm, "Label.CustomerIDSS.Text"));
			else
			{
				list.AddField("Title", Localize.GetText(m_rm, "Label.Title.Text"));
				list.AddField("CustomerID", Localize.GetText(m_rm, "Label.CustomerID.Text"));
				list.AddField("LastName", Localize.GetText(m_rm, "Label.LastName.Text"));
				list.AddField("FirstName", Localize.GetText(m_rm, "Label.FirstName.Text"));
			}
			list.AddField("AddName", Localize.GetText(m_rm, "Label.AddName.Text"));
			list.AddField("Street", Localize.GetText(m_rm, "Label.Street.Text"));
			// The address order here changes only the order shown in the combos and preview
			// columns. Apply finds these fields by key, not by position.
			if (Address.IsZIPBeforeCity())
			{
				list.AddField("ZIPCode", Localize.GetText(m_rm, "Label.ZIPCodeOnly.Text"));
				list.AddField("City", Localize.GetText(m_rm, "Label.CityOnly.Text"));
				list.AddField("PostBox", Localize.GetText(m_rm, "Label.PostBox.Text"));
				list.AddField("PBZIPCode", Localize.GetText(m_rm, "Label.PBZIPCodeOnly.Text"));
				list.AddField("PBCity", Localize.GetText(m_rm, "Label.PBCityOnly.Text"));
			}
			else
			{
				list.AddField("City", Localize.GetText(m_rm, "Label.CityOnly.Text"));
				list.AddField("ZIPCode", Localize.GetText(m_rm, "Label.ZIPCodeOnly.Text"));
				list.AddField("PostBox", Localize.GetText(m_rm, "Label.PostBox.Text"));
				list.AddField("PBCity", Localize.GetText(m_rm, "Label.PBCityOnly.Text"));
				list.AddField("PBZIPCode", Localize.GetText(m_rm, "Label.PBZIPCodeOnly.Text"));
			}
			list.AddField("Region", Localize.GetText(m_rm, "Label.Region.Text"));
			list.AddField("Country", Localize.GetText(m_rm, "Label.Country.Text"));
			list.AddField("Phone", Localize.GetText(m_rm, "Label.Phone.Text"));
			list.AddField("Phone2", Localize.GetText(m_rm, "Label.Phone2.Text"));
			list.AddField("Mobile", Localize.GetText(m_rm, "Label.Mobile.Text"));
			list.AddField("Fax", Localize.GetText(m_rm, "Label.Fax.Text"));
			list.AddField("Email", Localize.GetText(m_rm, "Label.Email.Text"));
			list.AddField("Remark", Localize.GetText(m_rm, "Label.Remark.Text"));
			// Apply copies fields 0 through this index into the customer record.
			m_iIndexLastCustomerColumn = (list.Count - 1);

			// The Separator is an ordinary list entry, so it shows up as a choice and as a preview
			// column. Its index lies between the customer range and the system range, so Apply
			// never imports it.
			list.AddField("Separator", "--------------");
			// System fields run from this index to the end of the list; Apply copies exactly that
			// range into the system record.
			m_iIndexFirstMeasplaceColumn = list.Count;

			//================ Column SystemID 		================
			list.AddField("SystemID", Localize.GetText(m_rm, "Label.SystemID.Text"));
			//================ Column Identifier ================
			list.AddField("Identifier", Localize.GetText(m_rm, "Label.SystemName.Text"));
			//================ Column RemarkMeasplace================
			list.AddField("RemarkMeasplace", Localize.GetText(m_rm, "Label.SystemRemark.Text"));

			//================ GroupBoiler ================
			list.AddField("BoilerManufacturer", Localize.GetText(m_rm, "Label.BoilerManufacturer.Text"));
			list.AddField("BoilerType", Localize.GetText(m_rm, "Label.BoilerModel.Text"));
			list.AddField("BoilerPower", Localize.GetText(m_rm, "Label.BoilerPower.Text"));
			list.AddField("BoilerYear", Localize.GetText(m_rm, "Label.BoilerYear.Text"));
			list.AddField("BoilerSerialNumber", Localize.GetText(m_rm, "Label.BoilerSerialNumber.Text"));

			//================ GroupFurnace ================
			list.AddField("FurnaceManufacturer", Localize.GetText(m_rm, "Label.FurnaceManufacturer.Text"));
			list.AddField("FurnaceType", Localize.GetText(m_rm, "Label.FurnaceType.Text"));
			list.AddField("FurnacePower", Localize.GetText(m_rm, "Label.FurnacePower.Text"));
			list.AddField("FurnaceYear", Localize.GetText(m_rm, "Label.FurnaceYear.Text"));
			list.AddField("FurnaceFuel", Localize.GetText(m_rm, "Label.FurnaceFuel.Text"));

			list.AddField("NozzleSize", Localize.GetText(m_rm, "Label.NozzleSize.Text"));
			list.AddField("SprayAngle", Localize.GetText(m_rm, "Label.SprayAngle.Text"));
			list.AddField("OilPressure", Localize.GetText(m_rm, "Label.OilPressure.Text"));
			list.AddField("OperatingPressure", Localize.GetText(m_rm, "Label.OperatingPressure.Text"));

			//================ GroupPipe ================
			list.AddField("PipeType", Localize.GetText(m_rm, "Label.PipeType.Text"));
			list.AddField("PipeVolume", Localize.GetText(m_rm, "Label.PipeVolume.Text"));

			//================ other columns with single text box ================
			list.AddField("TelltaleNumber", Localize.GetText(m_rm, "Label.TelltaleNumber.Text"));
			list.AddField("FactoryNumber", Localize.GetText(m_rm, "Label.FactoryNumber.Text"));
			list.AddField("AbsPressure", Localize.GetText(m_rm, "Label.AbsPressure.Text"));
			list.AddField("FurnacePowerUnit", Localize.GetText(m_rm, "Label.FurnacePowerUnit.Text"));
			list.AddField("BoilerPowerUnit", Localize.GetText(m_rm, "Label.BoilerPowerUnit.Text"));
			list.AddField("FurnaceSerialNumber", Localize.GetText(m_rm, "Label.FurnaceSerialNumber.Text"));
			list.AddField("FurnaceOrderNumber", Localize.GetText(m_rm, "Label.FurnaceOrderNumber.Text"));

			return list;
		}

		//	===========================================
		//	#### Deactivate ####
		//	===========================================
		public override bool Deactivate()
		{
			// Removing the handler with a new delegate works because delegates compare equal by
			// target and method.
			m_modulPanel.Resize -= new EventHandler(OnResize);

			// The references are dropped and the controls removed from the panel. Controls.Clear
			// only detaches controls from the panel, so the three buttons are disposed explicitly
			// afterwards.
			m_panelEntry = null; m_tabControl = null; m_checkFirstLine = null; m_entryColumns = null;	// Clear all fields	
			m_dataGridImport = null; m_dataGridPreview = null;
			m_buttonApply = null;
			m_modulPanel.Controls.Clear();																// Clear: all Controls
			m_buttonSearch.Dispose(); m_buttonNext.Dispose(); m_buttonCancel.Dispose();					// Dispose: buttons
			m_buttonSearch = null; m_buttonNext = null; m_buttonCancel = null;

			return true;
		}
		#endregion Public Methods


		#region Private Private Public Methods
		//	===========================================
		//	#### OnResize ####
		//	===========================================
		private void OnResize(object sender, EventArgs e)
		{
			// Next and Apply share one position because only one of them is visible at a time.
			// Cancel is placed from Apply's Right edge even while Apply is hidden.
			m_buttonNext.Location = new Point(10, (m_modulPanel.Height - 45));							// Set: Buttons
			m_buttonApply.Location = new Point(10, (m_modulPanel.Height - 45));
			m_buttonCancel.Location = new Point((m_buttonApply.Right + 15), (m_modulPanel.Height - 45));

			// iY splits the right-hand area: the import grid fills the upper half and the preview
			// the lower half. For a panel 600 high, iY is 275. The import grid then sits at y 10
			// with height 255, and the preview at y 275 with height 265.
			int iY = ((m_modulPanel.Height / 2) - 25);			// Höhe vom Controls

			// Everything left of iEntryWidth belongs to the mapping area. With a mask 300 wide,
			// iEntryWidth is 360 and the tab control is 340 wide from x 5. Both grids then start
			// at x 360 and are panel width minus 376 wide.
			int iEntryWidth = (m_entryColumns.Width + 60);
			m_tabControl.Left = 5;
			m_tabControl.Top = 10;
			m_tabControl.Width = (iEntryWidth - 20);
			m_tabControl.Height = (m_modulPanel.Height - 70);

			// Only text files show the first-line checkbox, so only then is the panel pushed below
			// it.
			if (m_radioTextFile.Checked)				// Set: Positions of checkbox, panel and entrymask if textfile ..
				m_panelEntry.Top = (m_checkFirstLine.Bottom + 8);
			else										// otherwise without the ignorecheckbox
				m_panelEntry.Top = 10;

			m_panelEntry.Left = 10;
			// The panel is 18 pixels wider than the mask, leaving room for its scroll bar, and 140
			// pixels shorter than the host panel.
			m_panelEntry.Size = new Size(m_entryColumns.Width + 18, m_modulPanel.Height - 140);
			m_entryColumns.Left = 0;
			m_entryColumns.Top = 0;

			m_dataGridImport.Location = new Point(iEntryWidth, 10);
			m_dataGridImport.Width = (m_modulPanel.Width - iEntryWidth - 16);
			m_dataGridImport.Height = (iY - 20);

			m_dataGridPreview.Location = new Point(iEntryWidth, iY);
			m_dataGridPreview.Width = (m_modulPanel.Width - iEntryWidth - 16);
			m_dataGridPreview.Height = (iY - 10);
		}

		//	===========================================
		//	#### OnRadioTextFileClicked ####
		//	===========================================
		private void OnRadioTextFileClicked(object sender, EventArgs e)
		{
			// Text files need no credentials; the import type is stored in the config at once so
			// the next Activate restores it.
			m_textBoxUserId.Enabled = false;
			m_textBoxPassword.Enabled = false;
			m_config.ImportType = 0;
		}

		//	===========================================
		//	#### OnRadioAccessClicked ####
		//	===========================================
		private void OnRadioAccessClicked(object sender, EventArgs e)
		{
			// The user ID and password entered here are appended to the connection string in
			// OpenAccessDB.
			m_textBoxUserId.Enabled = true;
			m_textBoxPassword.Enabled = true;
			m_config.ImportType = 1;
		}

		//	===========================================
		//	#### OnRadioExcelClicked ####
		//	===========================================
		private void OnRadioExcelClicked(object sender, EventArgs e)
		{
			// Spreadsheets open with fixed provider settings, so the credential boxes are
			// disabled.
			m_textBoxUserId.Enabled = false;
			m_textBoxPassword.Enabled = false;
			m_config.ImportType = 2;
		}

		//	===========================================
		//	#### OnButtonSearchClicked ####
		//	===========================================
		private void OnButtonSearchClicked(object sender, EventArgs e)
		{
			// The dialog filter is built from pairs of the form label|pattern, chosen by whichever
			// source radio is checked.
			VOpenFileDialog openDlg = new VOpenFileDialog();						// Create: open dialog

			openDlg.CheckFileExists = true;
			if (m_radioTextFile.Checked)											// Text file ?
			{
				openDlg.Filter = m_rm.GetString("TextFiles") + "|*.txt;*.csv|" + m_rm.GetString("AllFiles") + "|*.*";
			}
			if (m_radioAccess.Checked)												// Access database ?
			{
				openDlg.Filter = m_rm.GetString("AccessDB") + "|*.mdb|" + m_rm.GetString("AllFiles") + "|*.*";
			}
			if (m_radioExcel.Checked)												// Excel sheet ?
			{
				string strExts = "|*.xls;*.xlsx|";
				openDlg.Filter = m_rm.GetString("ExcelSheet") + strExts + Localize.GetText(m_rm, "AllFiles") + "|*.*";
			}
			// Only an OK result changes the file box, which in turn saves the path through
			// OnTextBoxFileTextChanged.
			if (openDlg.ShowDialog() == DialogResult.OK)							// Dialog return OK ?
			{
				m_textBoxFile.Text = openDlg.FileName;								// Display: filename in textbox
			}
		}

		//	===========================================
		//	#### OnButtonNextClicked ####
		//	===========================================
		private void OnButtonNextClicked(object sender, EventArgs e)
		{
			// Only text files keep the first-line option. The database and spreadsheet readers
			// take column headers from the source, so for them the checkbox stays hidden and its
			// flag is cleared.
			bool bIgnoreFirstRow = true;

			// The data source is cleared first so the check below sees only what this read
			// produced. Each reader sets the data source only on success.
			m_dataGridImport.DataSource = null;
			if (m_radioTextFile.Checked)
				ReadTextFile();
			// A database or spreadsheet with several tables returns without data and shows the
			// table list, so the page stays put. The next click finds the list filled and reads
			// the selected table.
			if (m_radioAccess.Checked)
			{ OpenAccessDB(); bIgnoreFirstRow = false; }
			if (m_radioExcel.Checked)
			{ OpenExcel(ExcelExporter.GetExcelVersionFromRegistry()); bIgnoreFirstRow = false; }
			if (m_dataGridImport.DataSource != null)								// DataSource is set
			{
				// On a successful read, the source-selection controls are hidden and the mapping
				// page is shown in their place.
				m_radioTextFile.Hide(); m_radioAccess.Hide(); m_radioExcel.Hide();
				m_textBoxFile.Hide(); m_textBoxUserId.Hide(); m_textBoxPassword.Hide();
				m_labelFile.Hide(); m_labelUserId.Hide(); m_labelPassword.Hide();
				m_labelTables.Hide(); m_listBoxTables.Hide();
				m_buttonSearch.Hide();
				m_buttonNext.Hide();
				OnResize(this, EventArgs.Empty);

				m_panelEntry.Show();
				m_tabControl.Show();
				if (bIgnoreFirstRow)
					m_checkFirstLine.Show();
				else
				{
					// Unchecking here raises CheckedChanged, so the preview is rebuilt with the
					// first row included and the cleared flag is saved.
					m_checkFirstLine.Checked = false;
					m_config.IsFirstImportLineIgnored = false;
				}
				m_entryColumns.Show();
				m_dataGridImport.Show(); m_dataGridPreview.Show();
				m_buttonApply.Show();
				// The mapping handler is attached only after the mask was filled by the reader.
				// Next is hidden after success, so it is attached once per activation.
				m_entryColumns.TextChanged += new EventHandler(OnConnectionChanged);
			}
			// Layout is refreshed on every click, whether or not the read succeeded.
			OnResize(this, EventArgs.Empty);
		}

		//	===========================================
		//	#### OnButtonApplyClicked ####
		//	===========================================
		private void OnButtonApplyClicked(object sender, EventArgs e)
		{
			// These counters feed only the summary message at the end; each row adds to at most
			// one customer counter and one system counter.
			int iCustomersIgnored = 0;
			int iCustomersAdded = 0;
			int iCustomersChanged = 0;
			int iCustomersError = 0;
			int iSystemsIgnored = 0;
			int iSystemsAdded = 0;
			int iSystemsChanged = 0;
			int iSystemsError = 0;
			bool bZeroName = false;
			// Tracks the last customer whose internal ID resolved, so it can be made the current
			// customer after the import.
			string strLastCustomerID = string.Empty;								// the last imported customer becomes the actual one
			string strLastCustomerName = string.Empty;

			// The import works on the mapped preview table, not on the raw import grid.
			DataTable tableImport = m_dataGridPreview.DataSource as DataTable;
			DB.Customer customer = new DB.Customer(m_database);
			DB.HeatingSystem hs = new DB.HeatingSystem(m_database);

			// OnConnectionChanged sets this flag when one target field is mapped twice; the import
			// does not start then.
			if (m_bDuplicateColumn)													// check: Duplicate column
			{
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportDuplicateColumn);
				return;
			}

			if (tableImport.Rows.Count == 0)										// check: empty rows
			{
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportNoRowFound);
				return;
			}

			// With more than 5000 rows the user is asked first, and only a yes continues.
			if (tableImport.Rows.Count > 5000)										// check: too much rows
			{
				if (Error.showQuestion(m_rm, (int)ModulError.TooMuchRowsFound) == false)
					return;															// user abort
			}

			// The buttons stay disabled for the run. Each early return below turns them back on,
			// while a completed run leaves the module.
			m_buttonApply.Enabled = false;											// verhindere: multiple Click
			m_buttonCancel.Enabled = false;

			Cursor.Current = Cursors.WaitCursor;									// Cursor: Wait
			// The first pass only validates. OnConnectionChanged writes every preview cell as a
			// string, so the Length checks below see no null.
			for (int i = 0; i < tableImport.Rows.Count; i++)						// check: to import with LastName for all
			{
				DataRow rowImport = tableImport.Rows[i];
				FieldList listImport = new FieldList();
				for (int j = 0; j < m_listColumns.Count; j++)
					listImport.AddField(m_listColumns.GetFieldName(j), rowImport[j] as string);

				if (m_programType == ProgramType.SanitarySystems)					// S&S
				{
					// In sanitary mode, the first row without a CustomerID marks its row error and
					// aborts the whole import before anything is written.
					if (listImport.GetField("CustomerID").Length == 0)				// check: empty id
					{
						m_dataGridPreview.RowHeadersVisible = true;					// Display: RowHeaders
						rowImport.RowError = m_rm.GetString("MissingFolder");
						Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportAbortFolder);
						m_buttonApply.Enabled = true;
						m_buttonCancel.Enabled = true;
						return;
					}
				}
				else																// Heating
				{
					// In heating mode, every row without a LastName is marked and the loop
					// continues. The user is then asked once below whether to go on; those rows
					// are later counted as ignored.
					if (listImport.GetField("LastName").Length == 0)				// check: empty name
					{
						m_dataGridPreview.RowHeadersVisible = true;					// Display: RowHeaders
						rowImport.RowError = m_rm.GetString("MissingName");
						bZeroName = true;
					}
					else
					{
						rowImport.RowError = string.Empty;							// Clear: RowError
					}
				}
			}
			if (bZeroName)															// check: empty name found
			{
				Cursor.Current = Cursors.Default;

				if (Error.showQuestion(m_rm, (int)ModulError.ImportOnlyFolder) == false)
				{
					m_buttonApply.Enabled = true;
					m_buttonCancel.Enabled = true;
					return;
				}
				Cursor.Current = Cursors.WaitCursor;
			}

			// The progress bar runs from 0 to the last row index.
			OnProgress(0, tableImport.Rows.Count - 1, true);						// start progress bar
			for (int i = 0; i < tableImport.Rows.Count; i++)						// Import rows
			{
				OnProgress(i, tableImport.Rows.Count - 1, true);

				DataRow rowImport = tableImport.Rows[i];
				FieldList listImport = new FieldList();
				// Only the customer range is copied, so Separator and system values never reach
				// customer.Insert.
				for (int j = 0; j <= m_iIndexLastCustomerColumn; j++)				// copy all customer text separately
					listImport.AddField(m_listColumns.GetFieldName(j), rowImport[j] as string);

				if (m_programType == ProgramType.SanitarySystems)					// S&S
				{
					// In sanitary mode the shown customer ID is the imported CustomerID itself.
					listImport.AddField("CustomerIDShown", listImport.GetField("CustomerID"));
				}
				else																// Heating
				{
					// A row without LastName is skipped entirely, its system included.
					if (listImport.GetField("LastName").Length == 0)				// check: empty name
					{
						iCustomersIgnored++;
						continue;
					}
					if (listImport.GetField("CustomerID").Length == 0)				// check: empty id
					{
						// When GetFirstCustomerIDShown returns an empty string, a new ID comes
						// from GetNextCustomerID. Otherwise the returned ID is used, so an insert
						// with it can end in the duplicate branch below.
						string strIDShown = customer.GetFirstCustomerIDShown(listImport);
						if (strIDShown == string.Empty)
							listImport.SetField("CustomerID", customer.GetNextCustomerID());
						else
							listImport.SetField("CustomerID", strIDShown);
					}
				}

				string strCustomerIDShown = string.Empty;
				switch (customer.Insert(m_programType, listImport))					// Insert: customer with db
				{
					case DatabaseError.OK:
					{															// inserted
						iCustomersAdded++;
						strCustomerIDShown = listImport.GetField("CustomerIDShown");
						break;
					}
					case DatabaseError.Duplicate:
					{															// duplicate
						// A duplicate insert falls back to an update of the existing record (found by
						// its shown ID); the update result decides whether the row counts as changed
						// or as an error.
						string strIDShown = listImport.GetField("CustomerID");
						// The row's CustomerID is swapped for the internal ID found from the shown
						// ID before Update. The shown ID is kept so the system below can be linked
						// to the customer.
						listImport.SetField("CustomerID", customer.GetCustomerIDFromShowID(strIDShown));
						if (customer.Update(m_programType, listImport))								// check: update worked ?
						{
							strCustomerIDShown = strIDShown;
							iCustomersChanged++;								// duplicated, but updtated
						}
						else
							iCustomersError++;									// duplicated, but error on update
						break;
					}
					default:													// databse error
						iCustomersError++;
						break;
				}

				// The system record starts from the customer's address and contact fields. AddName
				// becomes ContactPerson, and CustomerID is resolved from the shown ID recorded
				// above.
				FieldList listMeasplace = new FieldList();
				listMeasplace.CopyFieldFrom("Street", listImport);									// Create: measplace list
				listMeasplace.CopyFieldFrom("City", listImport);
				listMeasplace.CopyFieldFrom("ZIPCode", listImport);
				listMeasplace.CopyFieldFrom("Region", listImport);
				listMeasplace.CopyFieldFrom("Country", listImport);
				listMeasplace.CopyFieldFrom("Phone", listImport);
				listMeasplace.CopyFieldFrom("Mobile", listImport);
				listMeasplace.CopyFieldFrom("Fax", listImport);
				listMeasplace.CopyFieldFrom("EMail", listImport);
				listMeasplace.SetField("ContactPerson", listImport.GetField("AddName"));
				listMeasplace.SetField("CustomerID", customer.GetCustomerIDFromShowID(strCustomerIDShown));
				listMeasplace.AddField("OwnerAddress", "1");
				// Only a customer whose internal ID resolved becomes the current customer after
				// the import.
				if (listMeasplace.GetField("CustomerID").Length > 0)
				{
					strLastCustomerID = listMeasplace.GetField("CustomerID");
					strLastCustomerName = listImport.GetField("LastName");
				}

				//================ Check if any measplace values are written ================
				bool bSystemValues = false;
				// The system range is copied column by column; one non-empty cell is enough to try
				// a system insert.
				int iColumn = m_iIndexFirstMeasplaceColumn;
				for (; iColumn < m_listColumns.Count; iColumn++)
				{
					listMeasplace.AddField(m_listColumns.GetFieldName(iColumn), rowImport[iColumn] as string);
					if ((rowImport[iColumn] as string) != string.Empty)
						bSystemValues = true;
				}
				// Rows without any system data skip the system insert without touching any system
				// counter.
				if (bSystemValues == false)										// no: no measplace values are set
					continue;													// continue: no heating system insert

				// The system remark is stored under the key Remark. The customer's Remark is not
				// copied into this list, so the keys do not clash.
				listMeasplace.RenameField("RemarkMeasplace", "Remark");

				//================ Check if Name and customerID is set ================
				if (listMeasplace.GetField("Identifier").Length == 0)			// check: empty tag name
				{
					iSystemsIgnored++;											// system: ignored
					continue;
				}
				// A system without a resolved customer ID is counted as ignored; this also covers
				// a customer insert or update that failed.
				if (listMeasplace.GetField("CustomerID").Length == 0)			// neither check: empty customer ID
				{
					iSystemsIgnored++;											// system: ignored
					continue;
				}

				// Outside heating mode any imported SystemID is replaced. It becomes the ID found
				// for this identifier and customer, or a new one when the lookup returns "-", and
				// SystemIDShown mirrors it.
				if(m_programType != ProgramType.Heating)						// S&S
				{
					string systemIDShown = hs.GetSystemIDShownIdentifierCustomerID
						(listMeasplace.GetField("Identifier"), listMeasplace.GetField("CustomerID"));

					if(systemIDShown == "-")
						listMeasplace.SetField("SystemID", hs.GetNextSystemID());
					else
						listMeasplace.SetField("SystemID", systemIDShown);

					listMeasplace.AddField("SystemIDShown",listMeasplace.GetField("SystemID"));
				}

				// In heating mode an imported SystemID is kept; a new one is drawn only when it is
				// empty.
				if (m_programType == ProgramType.Heating)						// Heating
				{
					if (listMeasplace.GetField("SystemID").Length == 0)			// check: empty system ID
						listMeasplace.SetField("SystemID", hs.GetNextSystemID());
				}

				// A duplicate system is updated instead. Every handled result continues with the
				// next row, so only an unhandled insert result reaches the error count below.
				switch (hs.Insert(listMeasplace))								// Insert: measplace if not already existing
				{
					case DatabaseError.OK:
					{ iSystemsAdded++; continue; }								// break: measplace added
					case DatabaseError.Duplicate:
					{ if (hs.Update(listMeasplace))
						{ iSystemsChanged++; continue; }						// break: measplace changed
						else
						{ iSystemsError++; continue; }							// break: error update measplace
					}
				}
				iSystemsError++;												// error: insert measplace
			}
			Cursor.Current = Cursors.Default;										// Cursor: Default

			// A value of -1 stops the progress bar.
			OnProgress(-1, 100, false);												// stop progress bar

			//================ Show overview message box ================
			string strMessage = Localize.GetText(m_rm, "Result") + Environment.NewLine;
			if (iCustomersIgnored > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "CustomersIgnored").Replace("#", iCustomersIgnored.ToString());
			if (iCustomersAdded > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "CustomersAdded").Replace("#", iCustomersAdded.ToString());
			if (iCustomersChanged > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "CustomersChanged").Replace("#", iCustomersChanged.ToString());
			if (iCustomersError > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "CustomersError").Replace("#", iCustomersError.ToString());
			if (iSystemsError > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "SystemsError").Replace("#", iSystemsError.ToString());
			if (iSystemsChanged > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "SystemsChanged").Replace("#", iSystemsChanged.ToString());
			if (iSystemsAdded > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "SystemsAdded").Replace("#", iSystemsAdded.ToString());
			if (iSystemsIgnored > 0)
				strMessage += Environment.NewLine + 
					Localize.GetText(m_rm, "SystemsIgnored").Replace("#", iSystemsIgnored.ToString());
			TMessageBox.Show(strMessage, m_rm.GetString("ImportCustomer"), 
				MessageBoxButtons.OK, MessageBoxIcon.Information);

			// The last imported customer becomes the current one before control returns to the
			// customer module.
			if (strLastCustomerID.Length > 0)
				OnCustomerChanged(strLastCustomerID, strLastCustomerName);
			// back to customer manager
			OnLinkModul(ModulIndex.Customer);
		}

		//	===========================================
		//	#### OnButtonCancelClicked ####
		//	===========================================
		private void OnButtonCancelClicked(object sender, EventArgs e)
		{
			// Cancel imports nothing. File path, import type and mapping stay saved, because each
			// is written to the config as it changes.
			OnLinkModul(ModulIndex.Customer);
		}

		//	===========================================
		//	#### OnTextBoxFileTextChanged ####
		//	===========================================
		private void OnTextBoxFileTextChanged(object sender, EventArgs e)
		{
			// The path is saved on every change, and Next is enabled only while the path is
			// non-empty.
			m_config.ImportFile = m_textBoxFile.Text;												// Save new value
			m_buttonNext.Enabled = (m_textBoxFile.Text.Length > 0);
		}

		#region Read Text File
		//	===========================================
		//	#### ReadTextFile ####
		//	===========================================
		private bool ReadTextFile()
		{
			// A missing file or a failed delimiter detection ends the read here. Both show their
			// own error, and the data source stays null, so OnButtonNextClicked keeps the first
			// page.
			string strTextFile = m_textBoxFile.Text;

			if (File.Exists(strTextFile) == false)							// check: file exists
			{
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportFileNotExist);
				return false;
			}

			int iDelimiter = DetectTextDelimiter(strTextFile);				// Detect: text file delimiter
			if (iDelimiter == 0)											// error: detect delimiter
				return false;

			try																// Read: text file
			{
				// The file is read with the same code page that DetectTextDelimiter used.
				StreamReader stream = new StreamReader(m_textBoxFile.Text, Encoding.GetEncoding(m_iCodepage));

				DataSet dataSet = new DataSet("Read");
				DataTable tableImport = dataSet.Tables.Add("Import");

				// Create: lists for entrymask and datagrid
				FieldList listEntryExcel = new FieldList();
				// The blank first entry is the "not mapped" choice in every combo;
				// OnConnectionChanged skips it in its duplicate check.
				listEntryExcel.AddField(" ", " ");
				for (int i = 0; i < m_listColumns.Count; i++)
					listEntryExcel.AddField(m_listColumns.GetFieldName(i), m_listColumns.GetField(i));

				// Create: columns of import table and entrymask
				ArrayList alLine = GetNextLine(stream, iDelimiter);
				FieldList listConfig = new FieldList();
				if (alLine.Count > 0)
				{
					for (int i = 1; i <= alLine.Count; i++)
					{
						string strHeader = m_rm.GetString("Column") + " " + i.ToString();
						m_entryColumns.AddLineComboTranslate(strHeader, strHeader, 120, 100, listEntryExcel, string.Empty);
						listConfig.AddField(strHeader, m_config.GetImportColumn(i - 1));
						tableImport.Columns.Add(strHeader, typeof(System.String));
					}
				}

				// read all lines
				int iFields = alLine.Count;
				// GetNextLine returns an empty list for an empty line as well as at end of file,
				// so reading ends at the first blank line.
				while (alLine.Count > 0)
				{
					// Insert: read line to import table
					DataRow rowImport = tableImport.NewRow();
					int j = 0;
					foreach (string str in alLine)	// read known fields
					{
						rowImport[j] = str;
						j++;
					}
					while (j < iFields)					// default unknown fields
					{
						rowImport[j] = string.Empty;
						j++;
					}
					tableImport.Rows.Add(rowImport);

					alLine = GetNextLine(stream, iDelimiter);
				}
				stream.Close();

				m_dataGridImport.DataSource = tableImport;						// Display
				m_dataGridImport.CaptionText = strTextFile;						// Display: filename in datagrid Import
				m_entryColumns.Fill(listConfig);
				// The import grid already holds the new table at this point, so the preview can be
				// built from it straight away.
				OnConnectionChanged(this, null);
			}
			catch (Exception exc)
			{
				Error.showErrorText(m_modulPanel, m_rm, (int)ModulError.ImportReadFile, exc.Message);
				return false;
			}

			return true;
		}

		//	===========================================
		//	#### GetNextLine ####
		//	===========================================
		// Sucht nach nächster Zeile. Liefert Arraylist der Strings, leer bei EOF
		private ArrayList GetNextLine(StreamReader stream, int iDelimiter)
		{
			// Returns the fields of one line; the list is empty at end of file. Unquoted fields
			// end at the delimiter, LF, CR LF or end of stream. Quoted fields may contain
			// delimiters and line breaks, and a doubled quote inside them adds one quote. For
			// example, "a""b",c with a comma delimiter yields a"b and c. An empty last field after
			// a trailing delimiter is dropped; ReadTextFile pads it back.
			ArrayList alString = new ArrayList();

			while (true)
			{
				//================ Initialize ================
				string strRecord = string.Empty;
				int iKey = stream.Read();

				//================ Check if '"' ================
				if (iKey == 34)
				{
					iKey = stream.Read();										// get the next char, and test if it is the end of the quote
					while (true)
					{
						// End of stream inside a quoted field still returns the text collected so
						// far as the last field.
						if (iKey == -1)										// end of stream
						{
							alString.Add(strRecord);
							return alString;
						}
						// A closing quote ends the field; characters up to the next delimiter or
						// line end are skipped, and a doubled quote inside a quoted field adds
						// one quote to the value.
						if (iKey == 34)												// next char !="""?
						{															// end of string
							iKey = stream.Read();									// read the next, if it is the EOS, then return unTill Now.
							if (iKey == 34)
							{
								strRecord += (char)iKey;
								iKey = stream.Read();
								continue;
							}
							alString.Add(strRecord);
							while (true)
							{
								// After a closing quote, characters are skipped until a delimiter
								// starts the next field or LF or end of stream ends the line.
								if (iKey == iDelimiter)								// if the 'record delimiter was read,then the Loop is Default started.
								{ break; }											// new Record

								if (iKey == 13)										// finished: Text Delimiter
									iKey = stream.Read();							// Return = End of Field, wenn 13,10 = Return
								if ((iKey == 10) || (iKey == (-1)))
									return alString;								// finished with CRLF or EOS
								iKey = stream.Read();
							}
							break;
						}
						strRecord += (char)iKey;									// =""", = """ (quot,quot,quot), read next
						iKey = stream.Read();
					}
				}
				else
				{
					while (true)
					{
						if (iKey == iDelimiter)										// record reader character
						{
							alString.Add(strRecord);
							break;
						}
						
						if (iKey == 13)												// CR
							iKey = stream.Read();
						if ((iKey == 10) || (iKey == (-1)))							// CRLF or EOS
						{
							// An empty final field is not added, so a blank line yields an empty
							// list.
							if (strRecord.Length > 0)
								alString.Add(strRecord);
							return alString;
						}
						strRecord += (char)iKey;									// add char to strRecord
						iKey = stream.Read();										// read next char
					}
				}
			}
		}

		//	===========================================
		//	#### DetectTextDelimiter ####
		//	===========================================
		private int DetectTextDelimiter(string strTextFile)
		{
			// Counts commas, semicolons and tabs in the first line only. Tab is the default when
			// none of them appears, and 0 is returned only after a read error.
			int iDelimiter = 9;											// Default = Tab

			int iDelimiterComma = 0;			// count the test ..
			int iDelimiterSemicolon = 0;
			int iDelimiterTab = 0;

			try
			{
				StreamReader stream = new StreamReader(m_textBoxFile.Text, Encoding.GetEncoding(m_iCodepage));

				int iKeyCode = stream.Read();						// get first char
				while ((iKeyCode != 10) && (iKeyCode != 13) && (iKeyCode != (-1)))
				{
					if (iKeyCode == 44)								// ,
						iDelimiterComma++;
					if (iKeyCode == 59)								// ;
						iDelimiterSemicolon++;
					if (iKeyCode == 9)								// Tab
						iDelimiterTab++;
					iKeyCode = stream.Read();					// next char
				}
				// The three pairwise comparisons leave at most one counter non-zero. On a tie,
				// comma beats semicolon and tab, and semicolon beats tab. For a;b;c, semicolon
				// counts 2 and the others 0, so 59 is chosen. Commas 3, semicolons 2 and tabs 4
				// choose tab.
				if (iDelimiterComma >= iDelimiterSemicolon)
					iDelimiterSemicolon = 0;
				else
					iDelimiterComma = 0;
				if (iDelimiterComma >= iDelimiterTab)
					iDelimiterTab = 0;
				else
					iDelimiterComma = 0;
				if (iDelimiterSemicolon >= iDelimiterTab)
					iDelimiterTab = 0;
				else
					iDelimiterSemicolon = 0;

				if (iDelimiterTab > 0)							// Set: delimiter
					iDelimiter = 9;
				if (iDelimiterComma > 0)
					iDelimiter = 44;
				if (iDelimiterSemicolon > 0)
					iDelimiter = 59;

				stream.Close();
			}
			catch (Exception exc)
			{
				Error.showErrorText(m_modulPanel, m_rm, (int)ModulError.ImportReadFile, exc.Message);
				iDelimiter = 0;
			}
			return iDelimiter;
		}
		#endregion Read Text File


		#region Read Access DB
		//	===========================================
		//	#### OpenAccessDB ####
		private void OpenAccessDB()
		{
			// Reads a database file through the Jet OLE DB provider; credentials are added only
			// when entered.
			string strFile = m_textBoxFile.Text;								// Local: filename
			if (File.Exists(strFile) == false)									// file not exists
			{
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportAccessFail);
				return;
			}
			string strProvider = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source= " + strFile;
			if (m_textBoxUserId.Text.Length > 0)								// check: userid
				strProvider += " ; User ID=" + m_textBoxUserId.Text;
			if (m_textBoxPassword.Text.Length > 0)								// check: password
				strProvider += " ; Jet OLEDB:Database Password=" + m_textBoxPassword.Text;
			OleDbConnection connection;
			try
			{
				connection = NewOleDbConnection(strProvider);					// Create: connection (fails where OLE DB is missing)
				connection.Open();												// Open: connection
			}
			catch	
			{
				// Any failure to create or open the connection shows this single error and leaves
				// the page unchanged.
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportAccessWithoutUserID);
				return;
			}

			// The table list is filled only on the first call. A second Next click after the user
			// picked a table skips straight to reading it.
			if (m_listBoxTables.Items.Count == 0)								// tablelist is empty
			{
				DataTable tableSchema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
				for (int i = 0; i < tableSchema.Rows.Count; i++)				//: create filled tablelist
				{
					DataRow row = tableSchema.Rows[i] ;
					string strType = row["TABLE_TYPE"] as string;
					// Only rows of type TABLE are listed, which leaves out other schema entries
					// such as views.
					if (strType.Equals("TABLE"))
						m_listBoxTables.Items.Add(row["TABLE_NAME"]);
				}

				// With no table the read ends with an error, and a single table is read at once.
				// With several tables the list is shown and the source inputs are locked, and the
				// method returns without data so the user can choose.
				switch (m_listBoxTables.Items.Count)
				{
					case 0:
					{	// Exit
						connection.Close();
						Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportNoTableFound);
						return;
					}
					case 1:
					{	// OpenDB with it
						m_listBoxTables.SelectedIndex = 0;
						break; 
					}
					default:
					{	// Select user
						m_listBoxTables.SelectedIndex = 0;
						m_listBoxTables.Show();
						m_labelTables.Show();
						m_radioTextFile.Enabled = false;
						m_radioAccess.Enabled = false;
						m_textBoxFile.Enabled = false; m_textBoxUserId.Enabled = false; m_textBoxPassword.Enabled = false;
						m_buttonSearch.Enabled = false;
						connection.Close();
						return;
					}
				}
			}

			string strTable = m_listBoxTables.SelectedItem as string;			// Local: user
			// The table name is bracketed so names with spaces still form a valid query.
			string strSelect = "SELECT * FROM [" + strTable + "]";
			FillImport(strSelect, connection);									// fill table with data
			connection.Close();
		}

		//	#### NewOleDbConnection ####
		// Mono has no OLE DB: its OleDbConnection throws from the constructor, and the object left
		// behind throws again from its finalizer, which ends the process. So there none is made.
		private static OleDbConnection NewOleDbConnection(string strProvider)
		{
			if (Type.GetType("Mono.Runtime") != null)
				throw new NotSupportedException("OLE DB is not available.");
			return new OleDbConnection(strProvider);
		}
		#endregion Read Access DB


		#region Read Excel
		//	===========================================
		//	#### OpenExcel ####
		private void OpenExcel(int iVersion)
		{
			string strFile = m_textBoxFile.Text;								// Local: filename

			// The file is checked against the installed version before opening: .xlsx files need
			// version 12 or later, all others version 8 or later. The text passed to the error
			// message names the required release.
			if (strFile.EndsWith(".xlsx"))
			{
				if (iVersion < 12)
				{
					Error.showErrorText(m_modulPanel, m_rm, (int)ModulError.ImportExcelBadVersion, "2007");
					return;
				}
			}
			else
			{
				if (iVersion < 8)
				{
					Error.showErrorText(m_modulPanel, m_rm, (int)ModulError.ImportExcelBadVersion, "97");
					return;
				}
			}

			if (File.Exists(strFile) == false)									// file not exists
			{
				Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportExcelFail);
				return;
			}

			// Files other than .xlsx open through Jet with the Excel 8.0 property, and .xlsx files
			// through the ACE 12.0 provider.
			string strProvider = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strFile + ";Extended Properties=Excel 8.0";

			if (strFile.ToLower().EndsWith(".xlsx"))
				strProvider = "Provider=Microsoft.ACE.OLEDB.12.0;Password=\"\";User ID=Admin;Data Source=" + strFile + ";Mode=Share Deny Write;Extended Properties=\"HDR=YES;\";Jet OLEDB:Engine Type=37";

			OleDbConnection connection;
			try
			{
				connection = NewOleDbConnection(strProvider);					// Create: connection (fails where OLE DB is missing)
				connection.Open();												// Open: connection
			}
			catch (Exception ex)
			{
				// The provider message is logged first. Its text then selects between the
				// ImportExcelOffice error and the generic open error.
				OnLogMessage(Log.LogType.Error, (int)ModulError.ImportExcelOpenFail,
							"ImportCustomer: Opening failed with message " + ex.Message);

				if (ex.Message.ToLowerInvariant().Contains("oledb") && ex.Message.Contains("12"))
					Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportExcelOffice);
				else
					Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportExcelOpenFail);

				return;
			}

			if (m_listBoxTables.Items.Count == 0)								// tablelist is empty
			{
				// The shared table label is relabelled for worksheets before the list may be
				// shown.
				m_labelTables.Text = m_rm.GetString("Label.Worksheet.Text");
				DataTable tableSchema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
				for (int i = 0; i < tableSchema.Rows.Count; i++)				//: create filled tablelist
				{
					DataRow row = tableSchema.Rows[i] ;
					string strType = row["TABLE_TYPE"] as string;
					if (strType.Equals("TABLE"))
					{
						string strName = row["TABLE_NAME"] as string;
						// Only names ending in '$' are listed, with the '$' stripped for display;
						// the query below appends it again.
						if (strName.EndsWith("$"))								// remove '$'
							m_listBoxTables.Items.Add(strName.TrimEnd(new char[] { '$' }));
					}
				}

				switch (m_listBoxTables.Items.Count)
				{
					case 0:
					{	// exit
						connection.Close();
						Error.showError(m_modulPanel, m_rm, (int)ModulError.ImportExcelWithoutSheet);
						return;
					}
					case 1:
					{	// OpenDB with it
						m_listBoxTables.SelectedIndex = 0;
						break; 
					}
					default:
					{	// Select user
						m_listBoxTables.SelectedIndex = 0;
						m_listBoxTables.Show();
						m_labelTables.Show();
						m_radioTextFile.Enabled = false;
						m_radioAccess.Enabled = false;
						m_textBoxFile.Enabled = false; m_textBoxUserId.Enabled = false; m_textBoxPassword.Enabled = false;
						m_buttonSearch.Enabled = false;
						connection.Close();
						return;
					}
				}
			}

			string strTable = m_listBoxTables.SelectedItem as string;			// Local: user
			string strSelect = "SELECT * FROM [" + strTable + "$]";
			FillImport(strSelect, connection);									// fill table with data
			connection.Close();
		}
		#endregion Read Excel


		#region Access
		//	===========================================
		//	#### FillImport ####
		//	===========================================
		private void FillImport(string strSelect, OleDbConnection connection)
		{
			// The adapter fills the raw table, and its column names become the lines of the entry
			// mask. Each line is preset with the mapping saved for its position, exactly as for
			// text files.
			DataTable tableExcel = new DataTable("Original");
			DataTable tableImport = new DataTable("Import");

			OleDbDataAdapter adapterExcel = new OleDbDataAdapter(); 			// Create adapter and fill table  
			adapterExcel.SelectCommand = new OleDbCommand(strSelect, connection);
			adapterExcel.Fill(tableExcel);

			m_dataGridImport.CaptionText = m_textBoxFile.Text;

			FieldList listEntryExcel = new FieldList();
			listEntryExcel.AddField(" ", " ");
			for (int i = 0; i < m_listColumns.Count; i++)
				listEntryExcel.AddField(m_listColumns.GetFieldName(i), m_listColumns.GetField(i));

			FieldList listConfig = new FieldList();
			for (int i = 0; i < tableExcel.Columns.Count; i++)				// add Columns
			{
				string strCaption = tableExcel.Columns[i].ColumnName;
				m_entryColumns.AddLineComboTranslate(strCaption, strCaption, 120, 100, listEntryExcel, string.Empty);
				listConfig.AddField(strCaption, m_config.GetImportColumn(i));
			}
			m_entryColumns.Fill(listConfig);
			
			// The rows are copied into an all-string table, because the preview copy reads its
			// cells as strings. Missing cells arrive as DBNull, whose ToString is an empty string.
			for (int i = 0; i < tableExcel.Columns.Count; i++)				// create columns
				tableImport.Columns.Add(tableExcel.Columns[i].ColumnName, typeof(System.String));

			for (int i = 0; i < tableExcel.Rows.Count; i++)					// copy all rows to the import table.
			{
				DataRow rowExcel = tableExcel.Rows[i];						// Insert: add a row to the grid
				DataRow rowImport = tableImport.NewRow();
				for (int j = 0; j < tableExcel.Columns.Count; j++)
				{
					if (rowExcel[j] == null)								// empty field
						rowImport[j] = string.Empty;
					else													// filed field
						rowImport[j] = rowExcel[j].ToString();
				}
				tableImport.Rows.Add(rowImport);
			}
			m_dataGridImport.DataSource = tableImport;
			// Building the preview right away shows the saved mapping applied to the new data.
			OnConnectionChanged(this, null);	// initialize preview
		}
		#endregion Access


		#region Misc
		//	===========================================
		//	#### OnConnectionChanged ####
		//	===========================================
		private void OnConnectionChanged(object sender, EventArgs e)
		{
			//================ Local variables ================
			DataTable tableImport = m_dataGridImport.DataSource as DataTable;
			DataTable tablePreview = m_dataGridPreview.DataSource as DataTable;

			m_dataGridPreview.DataSource = null;									// reset previously datasource for preveiw
			FieldList listConfig = new FieldList();
			// Each read entry pairs a source column with its chosen target key; the order matches
			// the import table's columns because both were created in the same loop.
			m_entryColumns.Read(listConfig);										// Read specified columns

			// Check for double columns
			m_bDuplicateColumn = false;
			// Every pair of source columns mapped to the same key shows one error, so three
			// columns with one key show three messages. Empty and blank choices never count.
			for (int i = 0; i < (listConfig.Count - 1); i++)
			{
				string strColumn = listConfig.GetField(i);
				if ((strColumn.Length > 0) && (!strColumn.Equals(" ")))
				{
					for(int j = (i + 1); j < listConfig.Count; j++)
					{
						if (strColumn.Equals(listConfig.GetField(j)))
						{
							m_bDuplicateColumn = true;
							Error.showErrorText(m_modulPanel, m_rm, (int)ModulError.ImportSameColumn, m_listColumns.GetField(strColumn));
						}
					}				
				}
			}
			if (m_bDuplicateColumn)													// check: Duplicate column
			{
				// On a duplicate, the preview is emptied rather than built, and Apply refuses
				// while the flag stays set.
				tablePreview.Rows.Clear();
				m_dataGridPreview.DataSource = tablePreview;						// Recreate: preview
				return;
			}

			// Write: specified columns to config
			int iCount = 0;
			for (int i = 0; i < listConfig.Count; i++)
			{
				// The mapping is saved by source position, the same index that GetImportColumn
				// reads back in ReadTextFile and FillImport.
				m_config.SetImportColumn(listConfig.GetField(i), i);
				iCount++;
			}
			m_config.IsFirstImportLineIgnored = m_checkFirstLine.Checked;

			// For each preview column, the caption is matched to a label in m_listColumns to get
			// its key, and then the source column mapped to that key is found, or -1 when none is.
			// For example, if source column 3 chose LastName, the LastName preview column gets
			// index 2.
			int[] aiExcelColumn = new int[tablePreview.Columns.Count];
			for (int i = 0; i < tablePreview.Columns.Count; i++)
			{
				string strName = string.Empty;
				for (int j = 0; j < m_listColumns.Count; j++)
				{
					if (m_listColumns.GetField(j).Equals(tablePreview.Columns[i].Caption))
					{
						strName = m_listColumns.GetFieldName(j);
						break;
					}
				}
				aiExcelColumn[i] = -1; 												// set: not available
				for (int j = 0; j < listConfig.Count; j++)
				{
					if (listConfig.GetField(j).Equals(strName))
					{
						aiExcelColumn[i] = j;
						break;
					}
				}
			}

			//================ Copy according to mapping ================
			tablePreview.Rows.Clear();
			// When the first-line box is checked, import row 0 is left out of the preview and so
			// out of the import.
			int iStartpoint = 0;
			if (m_checkFirstLine.Checked)
				iStartpoint = 1;
			for (int imp = iStartpoint; imp < tableImport.Rows.Count; imp++)
			{
				DataRow rowPreview = tablePreview.NewRow();

				DataRow rowImport = tableImport.Rows[imp];

				for (int prev = 0; prev < tablePreview.Columns.Count; prev++)
				{
					rowPreview[prev] = string.Empty;

					// A cell that cannot be read leaves its preview cell empty, and the literal
					// text (Null) is also treated as empty.
					try
					{
						if (aiExcelColumn[prev] >= 0)
						{
							string str = rowImport[aiExcelColumn[prev]] as string;
							if (str.Equals("(Null)") == false)
								rowPreview[prev] = str;
						}
					}
					catch
					{}
				}
				tablePreview.Rows.Add(rowPreview);
			}
			m_dataGridPreview.DataSource = tablePreview;
		}
		#endregion Misc
		#endregion Private Public Methods


		#region Private Attributes
		private DB.Database m_database;						// Local: Database
		private DB.Config m_config;							// Local: Config
		private ResourceManager m_rm;						// Local: ResourceManager
		private ProgramType m_programType;					// Local: ProgramType
		private System.Windows.Forms.Panel m_modulPanel;	// Local: Panel

		private TRadioButton m_radioTextFile;					// Comtrol: import text file
		private TRadioButton m_radioAccess;					// Comtrol: import MS Acces
		private TRadioButton m_radioExcel;					// Comtrol: import MS Excel

		private TLabel m_labelFile;							// Controls: file
		private TLabel m_labelUserId;						// Controls: username
		private TLabel m_labelPassword;						// Controls: password
		private	TTextBox m_textBoxFile;						// Controls: valuefile (if available)
		private	TTextBox m_textBoxUserId;					// Controls: value (if available)
		private	TTextBox m_textBoxPassword;					// Controls: value (if available)
		private TButtonX m_buttonSearch;					// Controls: import button

		private TLabel m_labelTables;						// Controls: Table
		private	ListBox m_listBoxTables;					// Controls: all tables

		private TButtonX m_buttonNext;						// Controls: Next button
		private System.Windows.Forms.DataGrid m_dataGridImport;
		private System.Windows.Forms.DataGrid m_dataGridPreview;
		/// <summary>
		/// m_listColumns fixes the preview column order and the index ranges Apply uses;
		/// GetListColumns rebuilds it on each Activate.
		/// </summary>
		private FieldList m_listColumns;						// Local: Columns of Docu table

		private TCheckBox m_checkFirstLine;
		private UltraTabControl m_tabControl;
		private TEntryMask m_entryColumns;
		private System.Windows.Forms.Panel m_panelEntry;


		private TButtonX m_buttonApply;
		private TButtonX m_buttonCancel;
		/// <summary>
		/// OnConnectionChanged sets m_bDuplicateColumn, and Apply checks it before importing.
		/// </summary>
		private bool m_bDuplicateColumn;
		private int m_iCodepage;
		/// <summary>
		/// These two indexes split m_listColumns into customer and system ranges around the
		/// Separator entry.
		/// </summary>
		private int m_iIndexLastCustomerColumn;
		private int m_iIndexFirstMeasplaceColumn;
		#endregion Private Attributes
	}
}

/*
 * Builds and runs the configuration module: on activation it fills a panel with a tab control
 * whose settings pages depend on the program type. It also adds a hidden program-options tab of
 * checkboxes and an Apply button that starts disabled. Each page's Dirty event and the checkbox
 * mask's TextChanged event enable Apply. Saving asks every page to apply itself, then writes the
 * checkbox states back to a Config. On deactivation, unsaved changes prompt Yes/No/Cancel, and
 * then the panel is torn down so the next Activate starts from an empty page list. ShowModul and
 * AllAvailableModuls must run before Activate, because it reads the program type and module list
 * they store.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using DalmeRex;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Errors;

namespace Obbera.Modul.Service
{
    /// <summary>
    /// Module host for configuration; the framework calls ShowModul, AllAvailableModuls, Activate
    /// and Deactivate in turn, and this class keeps the UI state between those calls.
    /// </summary>
    public class Configure : Interface
    {
        /// <summary>
        /// Set only by ShowModul; it picks the set of tab pages in Activate and is passed to the
        /// customer inserts that OnFillDatabase makes.
        /// </summary>
        private ProgramType m_programType;
        private Panel m_modulPanel;
        private ResourceManager m_rm;
        private Database m_database;

        /// <summary>
        /// Recreated on every Activate and set to null on Deactivate, so OnResize and SaveData work
        /// only while the module is active.
        /// </summary>
        private UltraTabControl m_tabControl;
        private UltraTabPageControl m_tabPageProgram;
        /// <summary>
        /// Checkbox mask on the program-options tab; each checkbox is keyed by the field name used
        /// in both Fill and Read.
        /// </summary>
        private TEntryMask m_entryProgram;

        /// <summary>
        /// Module list handed over by AllAvailableModuls; the initial-page tabs get it so they can
        /// offer a start module.
        /// </summary>
        private ArrayList m_arrayModuls;
        /// <summary>
        /// Pages built for the current activation, in tab order; SaveData applies them in this
        /// order, and Deactivate clears the list so a later Activate does not add the pages twice.
        /// </summary>
        private ArrayList m_tabPages;
        /// <summary>
        /// Enabled means there are unsaved changes; Deactivate uses this flag to decide whether to
        /// prompt.
        /// </summary>
        private TButtonX m_buttonApply;

        public Configure()
        {
            // Every label, icon, page and error message in the module is looked up through this
            // one resource set.
            m_rm = new ResourceManager("Obbera.Modul.Service.ModulService", GetType().Assembly);
            m_tabPages = new ArrayList();
        }

        /// <summary>
        /// Stores the program type and always returns true, so the module is shown for every type
        /// and user.
        /// </summary>
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            m_programType = programType;
            return true;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryInfo");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameConfig");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.Configure;
        }

        public override Bitmap GetSmallBitmap()
        {
            return (Bitmap) m_rm.GetObject("Config16");
        }
        
        public override Bitmap GetBitmap()
        {
            return (Bitmap) m_rm.GetObject("Config32");
        }

        #region Interface Members

        /// <summary>
        /// Only stores the reference; it is read later, when Activate builds the initial-page tabs.
        /// </summary>
        public override void AllAvailableModuls(ArrayList arrayModuls)
        {
            m_arrayModuls = arrayModuls;
        }

        /// <summary>
        /// Returns 0 after building the whole UI; layout is suspended until every control is added
        /// and placed.
        /// </summary>
        public override int Activate(Panel panel, Database database)
        {
            m_database = database;

            // Config is read here once, for the visibility test and the initial checkbox states;
            // SaveData makes its own instance.
            var conf = new Config(m_database);
            panel.SuspendLayout();
            m_modulPanel = panel;
            OnModulHeader(Localize.GetText(m_rm, "NameConfig"));

            m_tabControl = new UltraTabControl();
            // Kept hidden until the pages are built and sized, and shown as the last step.
            m_tabControl.Hide();
            m_tabControl.ViewStyle = ViewStyle.Office2007;
            m_tabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.SingleRowCompressed;
            m_modulPanel.Controls.Add(m_tabControl);

            // Each program type gets its own page list; a type not listed here falls through with
            // no pages, and only the maintenance page below is added.
            switch (m_programType)
            {
                case ProgramType.Services:
                    m_tabPages.Add(new TabPageInstruments(m_rm, m_database));
                    m_tabPages.Add(new TabPageProgConfig(m_rm, m_database, m_programType));
                    m_tabPages.Add(new TabPageCustomer(m_rm, m_database, m_programType));
                    m_tabPages.Add(new TabPageOwner(m_rm, m_database));
                    m_tabPages.Add(new TabPageColorScheme(m_rm, m_database));
                    m_tabPages.Add(new TabPageAutoUpdate(m_rm, m_database));
                    m_tabPages.Add(new TabPageLanguage(m_rm, m_database));
                    m_tabPages.Add(new TabPageBackup(m_rm, m_database));
                    break;
                case ProgramType.EasyEmission:
                    m_tabPages.Add(new TabPageInstrumentsEasyEmission(m_rm, m_database));
                    m_tabPages.Add(new TabPageInitialPage(m_rm, m_database, m_arrayModuls, m_programType));
                    m_tabPages.Add(new TabPageUnits(m_rm, m_database));
                    m_tabPages.Add(new TabPageSystemSpecial(m_rm, m_database));
                    m_tabPages.Add(new TabPageProgConfig(m_rm, m_database, m_programType));
                    m_tabPages.Add(new TabPageOwner(m_rm, m_database));
                    m_tabPages.Add(new TabPageColorScheme(m_rm, m_database));
                    m_tabPages.Add(new TabPageAutoUpdate(m_rm, m_database));
                    m_tabPages.Add(new TabPageLanguage(m_rm, m_database));
                    m_tabPages.Add(new TabPageBackup(m_rm, m_database));
                    break;
                case ProgramType.ServicesRefrigerant :
                    m_tabPages.Add(new TabPageInitialPage(m_rm, m_database, m_arrayModuls, m_programType));
                    m_tabPages.Add(new TabPageInstrument560(m_rm, m_database));
                    m_tabPages.Add(new TabPageUnitRefrigerant(m_rm, m_database));
                    m_tabPages.Add(new TabPageCustomer(m_rm, m_database, m_programType));
                    m_tabPages.Add(new TabPageOwner(m_rm, m_database));
                    m_tabPages.Add(new TabPageColorScheme(m_rm, m_database));
                    m_tabPages.Add(new TabPageAutoUpdate(m_rm, m_database));
                    m_tabPages.Add(new TabPageLanguage(m_rm, m_database));
                    m_tabPages.Add(new TabPageBackup(m_rm, m_database));
                    break;
                case ProgramType.Heizungscheck:
                    m_tabPages.Add(new TabPageOwner(m_rm, m_database));
                    m_tabPages.Add(new TabPageCustomer(m_rm, m_database, m_programType));
                    m_tabPages.Add(new TabPageLoggerIntervall(m_rm, m_database));
                    m_tabPages.Add(new TabPageColorScheme(m_rm, m_database));
                    m_tabPages.Add(new TabPageAutoUpdate(m_rm, m_database));
                    m_tabPages.Add(new TabPageLanguage(m_rm, m_database));
                    m_tabPages.Add(new TabPageBackup(m_rm, m_database));
                    break;
            }

            // Added for every program type, so it is always the last settings tab, before the
            // program-options tab.
            m_tabPages.Add(new TagPageMaintainance(m_rm, m_database));
            // Each page is added as a tab before its Init runs, so Init can rely on the page
            // already sitting in the tab control.
            foreach (TabPageConfigure t in m_tabPages)
            {
                m_tabControl.Tabs.Add((UltraTab)t);
                t.Init();
            }

            // Tab Program            
            m_tabPageProgram = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Secret.Text", string.Empty);
            // The program-options tab is visible only when the stored owner email equals one fixed
            // value; for everyone else the tab exists but cannot be selected.
            m_tabPageProgram.Tab.Visible = conf.OwnerEmail.Equals("secret@vendor.example");

            m_entryProgram = new TEntryMask();
            m_entryProgram.Location = new Point(10, 10);
            m_tabPageProgram.Controls.Add(m_entryProgram);
            // Each checkbox is bound to a field key; the same keys are used in the FieldList below
            // and in SaveData, so a new option needs a matching name in all three places.
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera330380_Allowed.Text"), "Obbera330380", 200, null, false); 
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.IgnoreObbera330380BoxStatus.Text"), "IgnoreObbera330380", 200, null, false); 
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera350Maritime.Text"), "Obbera350Maritime", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera350Fake.Text"), "Obbera350Fake", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera360.Text"), "Obbera360", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera560.Text"), "Obbera560", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Obbera350Bluetooth.Text"), "Obbera350Bluetooth", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.CustomerManagement.Text"), "CustomerManagement", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.ShowOffsetFactor.Text"), "OffsetFactor", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.DemoVersion.Text"), "DemoVersion", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.Heizungscheck.Text"), "Heizungscheck", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.ComplianceTest.Text"), "ComplianceTest", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.ComplianceEmulator.Text"), "ComplianceEmulator", 200, null, false);
            m_entryProgram.AddLineCheckBox(Localize.GetText(m_rm, "Label.CheckMeasurementSignature.Text"), "CheckMeasurementSignature", 200, null, false);

            // Boolean settings are passed to the mask as the strings "1" and "0", the format
            // SaveData compares against.
            var list = new FieldList();
            list.AddField("Obbera350Maritime", conf.IsObbera350Maritime ? "1" : "0");
            list.AddField("Obbera350Fake", conf.IsObbera350_2010_Fake ? "1" : "0");
            list.AddField("Obbera330380", conf.IsObbera330_380_Allowed ? "1" : "0");
            list.AddField("IgnoreObbera330380", conf.IgnoreObbera330_380BoxStatus ? "1" : "0");
            list.AddField("Obbera360", conf.IsObbera360 ? "1" : "0");
            list.AddField("Obbera560", conf.IsObbera560 ? "1" : "0");
            list.AddField("CustomerManagement", conf.IsCustomerManagement ? "1" : "0");
            list.AddField("OffsetFactor", conf.ShowOffsetFactor ? "1" : "0");
            list.AddField("DemoVersion", conf.IsDemo ? "1" : "0");
            list.AddField("Heizungscheck", conf.HasHeizungscheck ? "1" : "0");
            list.AddField("ComplianceTest", conf.HasComplianceTest ? "1" : "0");
            list.AddField("ComplianceEmulator", conf.UseEmulatorComplianceTesting ? "1" : "0");
            list.AddField("CheckMeasurementSignature", conf.CheckMeasurementSignature ? "1" : "0");
            list.AddField("Obbera320", conf.IsObbera320 ? "1" : "0");

            m_entryProgram.Fill(list);
            // Subscribed after Fill, so loading the initial values does not enable Apply.
            m_entryProgram.TextChanged += OnTextChanged;


            // Fill Database
            var buttonFake = new TButtonX(m_rm, "FillDatabase");
            // Placed 20 pixels below the checkbox mask, so it stays clear of the mask's last line.
            buttonFake.Left = m_entryProgram.Left;
            buttonFake.Top = m_entryProgram.Bottom + 20;
            buttonFake.Click += OnFillDatabase;
            m_tabPageProgram.Controls.Add(buttonFake);

            //Apply
            m_buttonApply = new TButtonX(m_rm, "Ready");
            // Disabled until a change is reported, so a freshly opened module does not prompt on
            // Deactivate.
            m_buttonApply.Enabled = false;
            m_buttonApply.Click += OnApplyButtonClick;
            m_modulPanel.Controls.Add(m_buttonApply);

            // Changes require saving
            foreach (TabPageConfigure t in m_tabPages)
            {
                // Hooked only after every page's Init has run, so any Dirty raised while a page
                // loads does not enable Apply.
                t.Dirty += OnTextChanged;
            }
            m_modulPanel.Controls.Add(m_tabControl);

            // Called once by hand so the first layout fits the current panel size; later resizes
            // come through the event.
            OnResize(this, null);
            m_modulPanel.Resize += OnResize;
            panel.ResumeLayout();
            m_tabControl.Show();
            return 0;
        }

        /// <summary>
        /// Returns false to keep the module active, either on Cancel or when the chosen save fails.
        /// </summary>
        public override bool Deactivate()
        {
	        if( m_buttonApply.Enabled == true)
	        {
		        // Yes saves and continues, No drops the changes and continues, and Cancel or any
		        // other result aborts the switch.
		        switch( Error.showYesNoCancel( m_rm, 19000))
		        {
			        case DialogResult.No :
				        break;
			        case DialogResult.Yes :
				        // A failed save has already selected the failing tab in SaveData; after
				        // this message the user stays on it.
				        if( SaveData() == false)
				        {
					        Error.showInfo( m_rm, 19004);
					        return false;
				        }
				        break;
			        case DialogResult.Cancel :
			        default :
				        return false;
		        }
	        }
            // Unhooked before the controls are cleared, so a later resize of the shared panel does
            // not reach the disposed button.
            m_modulPanel.Resize -= OnResize;

            // The panel's top-level form may still point at buttons from this module, so both
            // dialog buttons are reset.
            Form frm = (Form) m_modulPanel.TopLevelControl;
            frm.AcceptButton = null;
            frm.CancelButton = null;

            // Emptying the page list is what lets the next Activate rebuild it from scratch.
            m_tabPages.Clear();
            m_entryProgram.Clear();
            m_modulPanel.Controls.Clear();
            if (m_buttonApply != null)
            {
                m_buttonApply.Dispose();
            }
            m_buttonApply = null;
            m_entryProgram = null;
            m_tabPageProgram = null;
            m_tabControl = null;
            return true;
        }

        /// <summary>
        /// Docks the Apply button at the bottom left and fills the rest with the tab control; for
        /// example, a 600x400 panel with a 30-pixel button gives a button Top of 360 and a tab
        /// control of 576x340.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            m_buttonApply.Left = 10;
            m_buttonApply.Top = m_modulPanel.Height - m_buttonApply.Height - 10;
            m_tabControl.Left = 10;
            m_tabControl.Top = 10;
            // Subtracts 20 for the left and right 10-pixel margins plus 4 more.
            m_tabControl.Width = m_modulPanel.Width - 20 - 4;
            m_tabControl.Height = m_buttonApply.Top - m_tabControl.Top - 10;
        }

        /// <summary>
        /// Apply stays enabled when the save fails, so the user can correct the input and try
        /// again.
        /// </summary>
        private void OnApplyButtonClick(object sender, EventArgs e)
        {
            if (SaveData() == false)
            {
                return;
            }
            m_buttonApply.Enabled = false;

            // After a good save, control passes to the module with index ModulIndexFirstTime.
            OnLinkModul(ModulIndex.ModulIndexFirstTime);
        }

#endregion

        /// <summary>
        /// Returns false as soon as a page fails; pages later in the list are not applied, and the
        /// checkbox options are not written.
        /// </summary>
        private bool SaveData()
        {
            bool restartRequired = false;
            // Alle Seiten anwesen zu speichern
            foreach (TabPageConfigure page in m_tabPages)
            {
                // A page that needs a restart does not stop the loop; the flag only triggers one
                // message at the end.
                switch (page.Apply())
                {
                    case ApplyResult.Failed:
                        // Selects the failing page so the user sees where the input is wrong.
                        m_tabControl.SelectedTab = (UltraTab) page;
                        return false;
                    case ApplyResult.RestartRequired:
                        restartRequired = true;
                        break;
                    default:
                        break;
                }
            }

            // Program-Config
            Config conf = new Config(m_database);
            var list = new FieldList();
            // Read fills the list using the keys from the checkboxes, so each GetField below needs
            // a checkbox with that key.
            m_entryProgram.Read(list);
            // Any value other than "1" is stored as false.
            conf.IsCustomerManagement = list.GetField("CustomerManagement").Equals("1");
            conf.IsObbera350Maritime = list.GetField("Obbera350Maritime").Equals("1");
            conf.IsObbera350_2010_Fake = list.GetField("Obbera350Fake").Equals("1");
            conf.IsObbera360 = list.GetField("Obbera360").Equals("1");
            conf.IsObbera330_380_Allowed = list.GetField("Obbera330380").Equals("1");
            conf.IsObbera560 = list.GetField("Obbera560").Equals("1");
            conf.IsDemo = list.GetField("DemoVersion").Equals("1");
            conf.HasHeizungscheck = list.GetField("Heizungscheck").Equals("1");
            conf.HasComplianceTest = list.GetField("ComplianceTest").Equals("1");
            conf.UseEmulatorComplianceTesting = list.GetField("ComplianceEmulator").Equals("1");
            conf.ShowOffsetFactor = list.GetField("OffsetFactor").Equals("1");
            conf.IgnoreObbera330_380BoxStatus = list.GetField("IgnoreObbera330380").Equals("1");
            conf.CheckMeasurementSignature = list.GetField("CheckMeasurementSignature").Equals("1");
            // Shown once, after all pages and options are written, even if several pages asked for
            // a restart.
            if (restartRequired == true)
            {
                Error.showInfo(m_rm, 19006);
            }
            return true;
        }

        /// <summary>
        /// Shared by the checkbox mask and every page's Dirty event; it only marks that changes are
        /// pending.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            m_buttonApply.Enabled = true;
        }

        /// <summary>
        /// Inserts generated test customers, each with generated heating systems; the counts come
        /// from the FillCustomers and FillSystems app settings.
        /// </summary>
        private void OnFillDatabase(object sender, EventArgs e)
        {

            DalmeRex.Customer customer = new DalmeRex.Customer(m_database);
            DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);

            int numCustomers;
            int numSystems;
            string customerString = System.Configuration.ConfigurationManager.AppSettings.Get("FillCustomers");
            string systemString = System.Configuration.ConfigurationManager.AppSettings.Get("FillSystems");
            // A missing or non-numeric setting falls back to 10; a zero or negative count parses
            // but makes its loop run no times.
            if (!int.TryParse(customerString, out numCustomers))
            {
                numCustomers = 10;
            }
            if (!int.TryParse(systemString, out numSystems))
            {
                numSystems = 10;
            }
            for (int n = 0; n < numCustomers; n++)
            {
                var fieldListCustomer = new FieldList();
                string customerID = customer.GetNextCustomerID();
                // Left-pads the new ID with zeros to the width of the customer count; for example,
                // ID "7" with 100 customers gives "007", while an ID already longer than the count
                // is kept as it is.
                string customerIDFormatted = customerID.PadLeft(Math.Max(customerID.Length,numCustomers.ToString().Length), '0');
                fieldListCustomer.AddField("CustomerID",customerIDFormatted);
                fieldListCustomer.AddField("CustomerIDShown", customerIDFormatted);
                fieldListCustomer.AddField("LastName", "Customer.Last." + customerIDFormatted);
                fieldListCustomer.AddField("FirstName", "Customer.First." + customerIDFormatted);
                fieldListCustomer.AddField("AddName", "Customer.AddName" + customerIDFormatted);
                fieldListCustomer.AddField("Street", "Customer.Street" + customerIDFormatted);
                fieldListCustomer.AddField("ZIPCode", "CZIPC" + customerIDFormatted);
                fieldListCustomer.AddField("City", "Customer.City" + customerIDFormatted);
                fieldListCustomer.AddField("PostBox", "Customer.PostBox" + customerIDFormatted);
                fieldListCustomer.AddField("PBZIPCode", "Customer.PBZIPCode" + customerIDFormatted);
                fieldListCustomer.AddField("PBCity", "Customer.PBCity" + customerIDFormatted);
                fieldListCustomer.AddField("Region", "Customer.Region" + customerIDFormatted);
                fieldListCustomer.AddField("Country", "Customer.Country" + customerIDFormatted);
                fieldListCustomer.AddField("Phone", "Customer.Phone" + customerIDFormatted);
                fieldListCustomer.AddField("Fax", "Customer.Fax" + customerIDFormatted);
                fieldListCustomer.AddField("Mobile", "Customer.Mobile" + customerIDFormatted);
                fieldListCustomer.AddField("Email", "Customer.Email@" + customerIDFormatted + ".de");
                fieldListCustomer.AddField("Special01", "Customer.Special01" + customerIDFormatted);
                fieldListCustomer.AddField("Special02", "Customer.Special02" + customerIDFormatted);
                fieldListCustomer.AddField("Special03", "Customer.Special03" + customerIDFormatted);
                fieldListCustomer.AddField("Remark", "Customer.Remark" + customerIDFormatted);

                customer.Insert(m_programType, fieldListCustomer);

                // The CustomerID is read back from the list after Insert, and that value links
                // each system to its customer.
                var customerIDReturned = fieldListCustomer.GetField("CustomerID");
                // System numbers start at 1, so with 10 systems per customer they run from 1 to
                // 10.
                for (int i = 1; i <= numSystems; i++)
                {
                    var fieldListSystem = new FieldList();
                    fieldListSystem.AddField("CustomerID", customerIDReturned);

                    // Padded to the width of the system count; for example, i = 3 with 10 systems
                    // gives "03", so customer "007" gets the system ID "007-03".
                    string systemID = i.ToString().PadLeft(numSystems.ToString().Length, '0');
                    fieldListSystem.AddField("SystemID", customerIDFormatted + "-" + systemID);
                    fieldListSystem.AddField("SystemIDShown", customerIDFormatted + "-" + systemID);
                    fieldListSystem.AddField("Identifier", "LOCATION" + systemID);
                    fieldListSystem.AddField("AbsPressure", "920");
                    fieldListSystem.AddField("Street", "System.Street" + systemID);
                    fieldListSystem.AddField("City", "System.City" + systemID);
                    fieldListSystem.AddField("ZIPCode", "SZIPC" + systemID);
                    fieldListSystem.AddField("Region", "System.Region" + systemID);
                    fieldListSystem.AddField("Country", "System.Country" + systemID);
                    fieldListSystem.AddField("ContactPerson", "System.ContactPerson" + systemID);
                    fieldListSystem.AddField("Phone", "System.Phone" + systemID);
                    fieldListSystem.AddField("Mobile", "System.Mobile" + systemID);
                    fieldListSystem.AddField("Fax", "System.Fax" + systemID);
                    fieldListSystem.AddField("Email", "System.Email@" + systemID + ".de");

                    // Both year fields get the current calendar year.
                    string year = DateTime.Now.Year.ToString();
                    fieldListSystem.AddField("BoilerYear", year);
                    fieldListSystem.AddField("FurnaceYear", year);

                    fieldListSystem.AddField("MaintenanceInterval", "12");
                    fieldListSystem.AddField("PitotFactor", "0.01");
                    // Formatted with two decimals in the current culture; for example, i = 3 gives
                    // "3.00", or "3,00" where the comma is the decimal separator.
                    fieldListSystem.AddField("OffsetFactor", i.ToString("F2"));
                    fieldListSystem.AddField("CrossSectionType", "2");
                    fieldListSystem.AddField("CrossDimA", i.ToString());
                    fieldListSystem.AddField("CrossDimB", i.ToString());
                    fieldListSystem.AddField("TempAmbAir", i.ToString());
                    fieldListSystem.AddField("HumAmbAir", i.ToString());
                    fieldListSystem.AddField("DewpAmbAir", i.ToString());
                    fieldListSystem.AddField("Altitude", "0");

                    fieldListSystem.AddField("Refrigerant", i.ToString());
                    fieldListSystem.AddField("FillUpRefrigerant", i.ToString());
                    fieldListSystem.AddField("FillupOil", i.ToString());
                    fieldListSystem.AddField("MaxPressLow", i.ToString());
                    fieldListSystem.AddField("MaxPressHigh", i.ToString());

                    fieldListSystem.AddField("FurnacePowerText", i.ToString());
                    fieldListSystem.AddField("FurnacePowerUnit", i.ToString());

                    system.Insert(fieldListSystem);
                }
            }
        }
    }
}

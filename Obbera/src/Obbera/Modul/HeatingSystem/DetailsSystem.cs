/*
 * Shows the stored details of the selected system. Activate loads the system and its customer
 * record and fills read-only lists on an upper tab control, whose visible pages depend on program
 * type and configuration; a lower tab control lists the system's measurements and tasks. The host
 * sets the customer, system and measurement IDs through the Set methods beforehand. Activate keeps
 * the tallest list height in m_iHeightTabControl, which OnResize uses for layout. Handlers delete
 * and reload rows, combine measurements, copy a form, or print protocol samples that FillDataTable
 * parses into m_dataTable. Deactivate saves list layouts and disposes the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using Obbera.Base;
using ElnoRex;
using ElnoRex.UnitConversion;
using BrateVan;
using DalmeRex;
using Obbera.UI;
using Obbera.UI.Errors;
using Obbera.UI.Controls;
using BrateVan.iTextSharpProducer;
using Infragistics.Win.UltraWinTabControl;

namespace Obbera.Modul.HeatingSystem
{
    public class DetailsSystem : Interface
    {
        /// <summary>
        /// Resolves every localized label, button text, tab text and bitmap of this module from the
        /// ModulHeatingSystem resource set of this assembly. It is created once in the constructor
        /// and shared by all methods.
        /// </summary>
        private ResourceManager m_rm;

        /// <summary>
        /// Handed in by Activate and used by every handler afterwards for queries, deletes and
        /// config access. The handlers are wired only inside Activate, so they find this set
        /// whenever they run.
        /// </summary>
        private Database m_database;
	    /// <summary>
	    /// Recorded by ShowModul and read everywhere to choose names, bitmaps, visible tabs and
	    /// which buttons are added to pages. ShowModul returns before storing it when the ShowData
	    /// right is missing.
	    /// </summary>
	    private ProgramType m_programType;

	    /// <summary>
	    /// Buttons shown on the upper tab control as shared controls. All three are created on
	    /// every Activate, even when the data sheet button is not added, because OnResize and
	    /// Deactivate touch each of them.
	    /// </summary>
	    private TButtonX					m_buttonShowCustomer;
	    private TButtonX					m_buttonChangeSystem;
        private TButtonX                    m_buttonDataSheet;
	    private	System.Windows.Forms.Panel	m_modulPanel;

        /// <summary>
        /// Current selection IDs from the host. An empty string means nothing is selected, which
        /// SetActualSystem and IsEnabled test through Length; the customer name becomes the header
        /// prefix in Activate.
        /// </summary>
        string m_strActualCustomerID;
        string m_strActualCustomerName;
        string m_strActualSystemID;
        string m_strActualTaskID;
        string m_strActualMeasurementID;

	    /// <summary>
	    /// Upper tab control with the read-only master data. It is null before Activate and after
	    /// Deactivate, which is how Deactivate recognizes that there is nothing to tear down.
	    /// </summary>
	    private UltraTabControl				m_tabControl;	

	    /// <summary>
	    /// Lower tab control holding the measurement, printable-measurement and task pages;
	    /// OnResize places it directly under m_tabControl.
	    /// </summary>
	    private UltraTabControl				m_tabControlData;
	    private TDataList					m_dataListTask;
        private TDataList					m_dataListMeasurement;
        /// <summary>
        /// Second view of the measurements with an embedded ComboBox in column 3 of each row. Row i
        /// is built from measurement row i, and ShowReport reads the combo at the same index to
        /// decide what to print for that measurement.
        /// </summary>
        private ListViewEx                  m_dataListMeasPrint;

        private TButtonX					m_buttonDisplayTask;
        private TButtonX					m_buttonNewTask;
        private TButtonX					m_buttonDeleteTask;

        /// <summary>
        /// Height of the tallest display list plus margins and the remark label, computed in
        /// Activate. OnResize sizes the upper tab control and places the shared buttons from it; it
        /// stays 0 until Activate has filled the pages.
        /// </summary>
        private int							m_iHeightTabControl;

        private TDisplayList				m_displayLocation;
        private TButtonX					m_buttonViewMeasurement;
        private TButtonX					m_buttonDeleteMeasurement;
        private TButtonX					m_buttonConnect;
        private TButtonX					m_buttonCopyFormular;
        private TButtonX                    m_buttonDeleteMeasPrint;
        private TButtonX                    m_buttonDisplayMeasPrint;
        private TButtonX                    m_buttonPrintMeasPrint;
        private TButtonX                    m_buttonPreviewMeasPrint;
        private TButtonX                    m_buttonPDFMeasPrint;

        /// <summary>
        /// Parsed protocol of one measurement, rebuilt by FillDataTable for each printed
        /// measurement. Column 0 holds formatted time stamps; the other columns hold channel
        /// values, captioned as unit and channel name so ExtractData and ExtractUnit can find them.
        /// </summary>
        private DataTable m_dataTable;
        /// <summary>
        /// Display units chosen from configuration in Activate; stored values are converted from
        /// ISO units into these by UnitConv.ISOToUser before they are shown.
        /// </summary>
        private Units m_unitsTemp;
        private Units m_unitsLength;
        private Units m_unitsArea;
        private Units m_unitsPressure;
        /// <summary>
        /// Set in ShowModul from configuration. When true, Activate adds the extra installation,
        /// boiler and furnace lines read from AdditionalData1 to 3, BoilerTypeInt, SmokeOutletType,
        /// InjectorType and the start-up and service dates.
        /// </summary>
        private bool m_hasAttestationDEntretien;

        /// <summary>
        /// Only prepares resources and empty IDs; every control is built later in Activate. The
        /// empty strings matter because SetActualSystem and IsEnabled read Length, which would
        /// throw on null.
        /// </summary>
        public DetailsSystem()
        {
            m_rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);
            m_strActualCustomerID = String.Empty;
            m_strActualCustomerName = String.Empty;
            m_strActualSystemID = String.Empty;
            m_strActualTaskID = String.Empty;
            m_strActualMeasurementID = String.Empty;
            m_iHeightTabControl = 0;
        }

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            // Bit test on the rights flags: without ShowData the module is not offered at all, and
            // the stored program type and attestation flag keep their previous values.
            if ((userRights & UserRights.ShowData) == 0)
            {
                return false;
            }

            // Both values are stored before the customer-management check, so they are updated
            // even when that check hides the module.
            m_programType = programType;
            m_hasAttestationDEntretien = config.HasAttestationDEntretien(m_programType);

            // Nur bei Kundenverwaltung anzeigen
            if (!config.IsCustomerManagement)
            {
                return false;
            }

            return true;
        }

        public override string GetCategory()
        {
            return m_rm.GetString("CategorySystem");
        }

        public override string GetName()
        {
            // EasyKool gets its own module name; every other program type shares the default name,
            // and GetBitmap makes the same split for the icon.
            if (m_programType == ProgramType.EasyKool)
            {
                return Localize.GetText(m_rm, "NameDetailsSystemEasyKool");
            }
            else
            {
                return Localize.GetText(m_rm, "NameDetailsSystem");
            }
        }

        // Gibt den Index zurück. Mit dem Index wird die Reihenfolge der Module festgelegt
        public override int GetIndex()
        {
            return 110;
        }

        public override Bitmap GetBitmap()
        {
            // The default label is listed first, but a switch selects by value, so only EasyKool
            // receives the cooling bitmap and all other types get the system bitmap. The resource
            // object is cast to Bitmap, so it must be stored as one.
            switch (m_programType)
            {
                default:
                    return (Bitmap)m_rm.GetObject("DetailsSystemBitmap");
                case ProgramType.EasyKool:
                    return (Bitmap)m_rm.GetObject("DetailsCoolingBitmap");
            }
        }

        public override void SetActualCustomer(string actualID, string actualName)
        {
            m_strActualCustomerID = actualID;
            m_strActualCustomerName = actualName;
        }

        public override void SetActualSystem(string actualID)
        {
            // Only a change between no system and some system raises OnModulStateChanged. Going
            // from empty to "17" raises true, "17" to "18" raises nothing, and "18" back to empty
            // raises false. The ID must not be null, because its Length is read.
            bool oldActivated = (m_strActualSystemID.Length > 0);
            bool Activated = (actualID.Length > 0);

            m_strActualSystemID = actualID;

            if (oldActivated != Activated)
            {
                OnModulStateChanged(Activated);
            }
        }

        public override void SetActualMeasurement(string actualID)
        {
            m_strActualMeasurementID = actualID;
        }

        public override bool IsEnabled()
        {
            // The module is usable only while a system ID is set, which matches the state passed
            // to OnModulStateChanged.
            return (m_strActualSystemID.Length > 0);
        }

        /// <summary>
        /// Builds all controls and loads the data. OnResize, the event handlers and Deactivate
        /// dereference the controls created here, so they rely on this method having run to its
        /// end.
        /// </summary>
        public override int Activate(System.Windows.Forms.Panel panel, Database dataBase)
        {
            m_database = dataBase;

            DalmeRex.HeatingSystem heatingSystem = new DalmeRex.HeatingSystem(dataBase);
            FieldList systemDetails = heatingSystem.GetSystemDetails(m_strActualSystemID, false);
            DalmeRex.Customer customer = new DalmeRex.Customer(dataBase);
            // The customer record is found through the CustomerID stored with the system, not
            // through m_strActualCustomerID. The header below still uses the customer name handed
            // in by SetActualCustomer.
            FieldList customerDetails = customer.GetCustomerDetails(systemDetails.GetField("CustomerID"), false);
            Config config = new Config(m_database);

            string preferedTemperature = config.PreferedTemperature;

            // A preference of "1" selects Fahrenheit; any other value, including an empty one,
            // falls back to Celsius.
            if (preferedTemperature == "1")
            {
                m_unitsTemp = Units.GradF;
            }
            else
            {
                m_unitsTemp = Units.GradC;
            }

            string preferedLength = config.PreferedLength;

            // Length and area units are chosen as pairs, so the free cross-section area uses the
            // square of the length unit. "1" gives inch, "2" gives foot, and anything else gives
            // metre.
            if (preferedLength == "1")
            {
                m_unitsLength = Units.Inch;
                m_unitsArea = Units.SquareInch;
            }
            else if (preferedLength == "2")
            {
                m_unitsLength = Units.Foot;
                m_unitsArea = Units.SquareFoot;
            }
            else
            {
                m_unitsLength = Units.Meter;
                m_unitsArea = Units.SquareMeter;
            }

            string prefPressAbs = config.PreferedPressure;

            // Pressure preference codes "1" to "7" map to the units listed; an unknown or empty
            // code falls through to hPa. The unit applies to the cooling maximum pressures and to
            // the absolute pressure on the flow page.
            if (prefPressAbs == "1")
            {
                m_unitsPressure = Units.mbar;
            }
            else if (prefPressAbs == "2")
            {
                m_unitsPressure = Units.inHg;
            }
            else if (prefPressAbs == "3")
            {
                m_unitsPressure = Units.inW;
            }
            else if (prefPressAbs == "4")
            {
                m_unitsPressure = Units.psi;
            }
            else if (prefPressAbs == "5")
            {
                m_unitsPressure = Units.kPa;
            }
            else if (prefPressAbs == "6")
            {
                m_unitsPressure = Units.MPa;
            }
            else if (prefPressAbs == "7")
            {
                m_unitsPressure = Units.bar;
            }
            else
            {
                m_unitsPressure = Units.hPa;
            }

            // Compliance pages and the extra compliance lines on the location page appear only for
            // HVAC with the compliance test enabled.
            bool showComplianceTestData = (m_programType == ProgramType.HVAC && config.HasComplianceTest);

            // An empty system record stops before SuspendLayout and before any control exists.
            // Only the header text is set, nothing is subscribed to Resize, and the return value
            // is 0, the same as on success.
            if (systemDetails.Count == 0)
            {
                OnModulHeader(Localize.GetText(m_rm, "ShowDetailsSystemEmpty"));
                return 0;
            }

            // When the system uses the owner's address, the customer's contact fields overwrite
            // those in the local systemDetails list, so the location page shows them. The
            // customer's AddName becomes the contact person, and the country is copied only when
            // country data is configured.
            if (systemDetails.GetField("OwnerAddress").Equals("1"))
            {
                systemDetails.SetField("Street", customerDetails.GetField("Street"));
                systemDetails.SetField("City", customerDetails.GetField("City"));
                if (config.HasCountryInAddressData(m_programType))
                {
                    systemDetails.SetField("Country", customerDetails.GetField("Country"));
                }
                systemDetails.SetField("ZIPCode", customerDetails.GetField("ZIPCode"));
                systemDetails.SetField("ContactPerson", customerDetails.GetField("AddName"));
                systemDetails.SetField("Phone", customerDetails.GetField("Phone"));
                systemDetails.SetField("Fax", customerDetails.GetField("Fax"));
                systemDetails.SetField("Mobile", customerDetails.GetField("Mobile"));
                systemDetails.SetField("EMail", customerDetails.GetField("EMail"));
            }

            // Layout stays suspended while the many controls are added and is resumed once near
            // the end of Activate.
            panel.SuspendLayout();

            // The header is the customer name, followed by ": " and the identifier if one exists.
            // For example, name "N" and identifier "K2" give "N: K2", while an empty identifier
            // leaves just "N".
            string strHeader = m_strActualCustomerName;
            if (systemDetails.GetField("Identifier").Length > 0)
            {
                strHeader += ": " + systemDetails.GetField("Identifier");
            }

            m_modulPanel = panel;
            OnModulHeader(strHeader);

            // TabControl für die StammDaten-Anzeige
            m_tabControl = new UltraTabControl();
            m_tabControl.ViewStyle = ViewStyle.Office2007;
            m_tabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.MultiRowAutoSize;
            m_modulPanel.Controls.Add(m_tabControl);
            // Hidden while it is filled, then shown together with the lower tab control at the end
            // of Activate.
            m_tabControl.Hide();

            // Buttons anzeigen für TabControl
            m_buttonShowCustomer = new TButtonX(m_rm, m_programType == ProgramType.HVAC ? "FolderData" : "Other");
            m_buttonShowCustomer.Click += new System.EventHandler(OnOtherSystemButtonClick);
            // Added to SharedControls rather than to a single page, so the button stays visible
            // whichever page is selected. HVAC uses a different text key for it.
            m_tabControl.SharedControls.Add(m_buttonShowCustomer);

            m_buttonChangeSystem = new TButtonX(m_rm, "Change");
            m_buttonChangeSystem.Click += new System.EventHandler(OnChangeSystemButtonClick);
            m_tabControl.SharedControls.Add(m_buttonChangeSystem);

            m_buttonDataSheet = new TButtonX(m_rm, "DataSheet");
            m_buttonDataSheet.Click += new System.EventHandler(OnDataSheet);

            // The data sheet button exists in every case but is added to the tab control only when
            // data sheets are configured.
            if(config.IsDataSheet)
                m_tabControl.SharedControls.Add(m_buttonDataSheet);

            // Seiten einfügen
            UltraTabPageControl tpaLocation = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Location.Text", "Tab.Address.Image");
            UltraTabPageControl tpaCustomer = UTTabPage.AddPage(m_rm, m_tabControl, m_programType == ProgramType.HVAC ? "Tab.OwnerSS.Text" : "Tab.Owner.Text", "Tab.Customer.Image");
            UltraTabPageControl tpaInstallation = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Installation.Text", string.Empty);
            // Every page is created for all program types and only its tab visibility differs, so
            // the display code below can fill each page unconditionally. Hidden pages still count
            // in the height calculation.
            tpaInstallation.Tab.Visible = (m_programType != ProgramType.EasyKool);
            UltraTabPageControl tpaCooling = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.CoolingDevice.Text", "Tab.KlimaAnlage.Image");
            tpaCooling.Tab.Visible = (m_programType == ProgramType.EasyKool);
            UltraTabPageControl tpaBoiler = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Boiler.Text", string.Empty);
            tpaBoiler.Tab.Visible = (m_programType == ProgramType.Heating || m_programType == ProgramType.Combustion);
            UltraTabPageControl tpaFurnace = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Furnace.Text", string.Empty);
            tpaFurnace.Tab.Visible = (m_programType == ProgramType.Heating || m_programType == ProgramType.Combustion);
            UltraTabPageControl tpaMaintenance = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Maintenance.Text", string.Empty);
            tpaMaintenance.Tab.Visible = false;
            UltraTabPageControl tpaComplianceEquipmentData = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Compliance.EquipmentData.Text", string.Empty);
            tpaComplianceEquipmentData.Tab.Visible = showComplianceTestData;
            UltraTabPageControl tpaComplianceE3rdPartyTestData = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Compliance.3rdPartyTester.Text", string.Empty);
            tpaComplianceE3rdPartyTestData.Tab.Visible = showComplianceTestData;
            UltraTabPageControl tpaComplianceTestData = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Compliance.TestData.Text", string.Empty);
            tpaComplianceTestData.Tab.Visible = showComplianceTestData;
            UltraTabPageControl tpaComplianceFuelData = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Compliance.Fuel.Text", string.Empty);
            tpaComplianceFuelData.Tab.Visible = showComplianceTestData;
            UltraTabPageControl tpaFlowData = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Flow.Text", string.Empty);
            tpaFlowData.Tab.Visible = (m_programType == ProgramType.HVAC);

            // Ort
            m_displayLocation = new TDisplayList();
            // Each display list starts at (10, 10) inside its page; its resulting Height feeds the
            // shared tab height computed further down.
            m_displayLocation.Location = new Point(10, 10);
            tpaLocation.Controls.Add(m_displayLocation);
            // HVAC shows only the identifier; other types show the displayed system ID first.
            if (m_programType == ProgramType.HVAC)
            {
                m_displayLocation.AddLine(m_rm.GetString("Label.Identifier.Text"), systemDetails.GetField("Identifier"));
            }
            else
            {
                m_displayLocation.AddLine(m_rm.GetString("Label.SystemID.Text"), systemDetails.GetField("SystemIDShown"));
                m_displayLocation.AddLine(m_rm.GetString("Label.Identifier.Text"), systemDetails.GetField("Identifier"));
            }
            m_displayLocation.AddLine(m_rm.GetString("Label.Street.Text"), systemDetails.GetField("Street"));
            string strCity;
            // ZIP code and city are joined in the order Address.IsZIPBeforeCity reports, then
            // trimmed so a missing part leaves no stray space. For example, ZIP "" and city "Town"
            // give "Town".
            if (Address.IsZIPBeforeCity())
            {
                strCity = systemDetails.GetField("ZIPCode") + " " + systemDetails.GetField("City");
                m_displayLocation.AddLine(m_rm.GetString("Label.City.Text"), strCity.Trim());
            }
            else
            {
                strCity = systemDetails.GetField("City") + " " + systemDetails.GetField("ZIPCode");
                m_displayLocation.AddLine(m_rm.GetString("Label.City.Text"), strCity.Trim());
            }
            if (config.HasCountryInAddressData(m_programType))
            {
                m_displayLocation.AddLine(m_rm.GetString("Label.Country.Text"), systemDetails.GetField("Country"));
            }
            m_displayLocation.AddLine(m_rm.GetString("Label.ContactPerson.Text"), systemDetails.GetField("ContactPerson"));
            m_displayLocation.AddLine(m_rm.GetString("Label.Phone.Text"), systemDetails.GetField("Phone"));
            m_displayLocation.AddLine(m_rm.GetString("Label.Mobile.Text"), systemDetails.GetField("Mobile"));
            m_displayLocation.AddLine(m_rm.GetString("Label.Fax.Text"), systemDetails.GetField("Fax"));
            m_displayLocation.AddLine(m_rm.GetString("Label.EMail.Text"), systemDetails.GetField("EMail"));
            // These extra lines follow the same HVAC-and-compliance rule as the compliance tabs.
            if (showComplianceTestData)
            {
                m_displayLocation.AddLine(m_rm.GetString("Label.Compliance.SicNaics.Text"), systemDetails.GetField("ComplSicNaics"));
                m_displayLocation.AddLine(m_rm.GetString("Label.Compliance.Description.Text"), systemDetails.GetField("ComplDescription"));
            }

            // Besitzer
            TDisplayList displayOwnerLeft = new TDisplayList();
            displayOwnerLeft.Location = new Point(10, 10);
            tpaCustomer.Controls.Add(displayOwnerLeft);
            // HVAC uses a different label key for the customer ID and skips the title and personal
            // name lines.
            displayOwnerLeft.AddLine(Localize.GetText(m_rm, m_programType == ProgramType.HVAC ? "Label.CustomerIDSS.Text" : "Label.CustomerID.Text"), customerDetails.GetField("CustomerIDShown"));
			if (m_programType != ProgramType.HVAC)
			{
				displayOwnerLeft.AddLine(m_rm.GetString("Label.Title.Text"), customerDetails.GetField("Title"));
				string strFirstName = customerDetails.GetField("FirstName");
				string strName = customerDetails.GetField("LastName");
				// First and last name are joined with one space only when a first name exists.
				// "First" and "Last" give "First Last"; an empty first name leaves "Last".
				if (strFirstName.Length > 0)
				{
					strName = strFirstName + " " + strName;
				}
				displayOwnerLeft.AddLine(m_rm.GetString("Label.Name.Text"), strName);
			}
			displayOwnerLeft.AddLine(m_rm.GetString("Label.AddName.Text"), customerDetails.GetField("AddName"));
            displayOwnerLeft.AddLine(m_rm.GetString("Label.Street.Text"), customerDetails.GetField("Street"));
			displayOwnerLeft.AddLine(m_rm.GetString("Label.City.Text"), Address.CompleteCity(customerDetails.GetField("ZIPCode"), customerDetails.GetField("City")));
            string postBox = customerDetails.GetField("PostBox");
			string PBZip, PBCity;
			// Post box lines appear only when a post box is stored. The post box ZIP and city each
			// fall back to the main ZIP and city, are then ordered like the main address, and the
			// result is trimmed. With no ZIP at all, only the city is shown. Example: empty
			// PBZIPCode, ZIPCode "1000" and PBCity "Box Town" give "1000 Box Town" when ZIP comes
			// first.
			if (postBox.Length > 0)
			{
                postBox = m_rm.GetString("POBox") + " " + postBox;
                displayOwnerLeft.AddLine(m_rm.GetString("Label.POBox.Text"), postBox);
				PBZip = customerDetails.GetField("PBZIPCode");
				if (PBZip.Length == 0)
				{
					PBZip = customerDetails.GetField("ZIPCode");
				}
				PBCity = customerDetails.GetField("PBCity");
				if (PBCity.Length == 0)
				{
					PBCity = customerDetails.GetField("City");
				}
				if(PBZip.Length > 0)
				{
					if (Address.IsZIPBeforeCity())
					{
						PBZip = PBZip + " " + PBCity;
					}
					else
					{
						PBZip = PBCity + " " + PBZip;
					}
				}
				else
				{
					PBZip = PBCity;
				}
				displayOwnerLeft.AddLine(m_rm.GetString("Label.PBZIPCode.Text"), PBZip.Trim());
			}

			TDisplayList displayOwnerRight = new TDisplayList();
			// The right column is placed 50 pixels past the left list's width, so the left list
			// must be complete before this line; a left width of 300 puts it at x = 350.
			displayOwnerRight.Location = new Point(displayOwnerLeft.Width + 50, 10);
            tpaCustomer.Controls.Add(displayOwnerRight);
            displayOwnerRight.AddLine(m_rm.GetString("Label.Phone.Text"), customerDetails.GetField("Phone"));
            displayOwnerRight.AddLine(m_rm.GetString("Label.Phone2.Text"), customerDetails.GetField("Phone2"));
            displayOwnerRight.AddLine(m_rm.GetString("Label.Mobile.Text"), customerDetails.GetField("Mobile"));
            displayOwnerRight.AddLine(m_rm.GetString("Label.Fax.Text"), customerDetails.GetField("Fax"));
            displayOwnerRight.AddLine(m_rm.GetString("Label.EMail.Text"), customerDetails.GetField("Email"));

            // Anlage
            TDisplayList displayInstallationLeft = new TDisplayList();
            displayInstallationLeft.Location = new Point(10, 10);
            tpaInstallation.Controls.Add(displayInstallationLeft);
            displayInstallationLeft.AddLine(m_rm.GetString("Label.TelltaleNumber.Text"), systemDetails.GetField("TelltaleNumber"));
            displayInstallationLeft.AddLine(m_rm.GetString("Label.FactoryNumber.Text"), systemDetails.GetField("FactoryNumber"));
            displayInstallationLeft.AddLine(m_rm.GetString("Label.FurnaceFuel.Text"), systemDetails.GetField("FurnaceFuel"));
            // Nozzle, spray angle, oil pressure and pipe lines are shown only for the Heating
            // program type.
            if (m_programType == ProgramType.Heating)
            {
                displayInstallationLeft.AddLine(m_rm.GetString("Label.NozzleSize.Text"), systemDetails.GetField("NozzleSize"));
                displayInstallationLeft.AddLine(m_rm.GetString("Label.SprayAngle.Text"), systemDetails.GetField("SprayAngle"));
                displayInstallationLeft.AddLine(m_rm.GetString("Label.OilPressure.Text"), systemDetails.GetField("OilPressure"));
                displayInstallationLeft.AddLine(m_rm.GetString("Label.PipeType.Text"), systemDetails.GetField("PipeType"));
                displayInstallationLeft.AddLine(m_rm.GetString("Label.PipeVolume.Text"), systemDetails.GetField("PipeVolume"));
                displayInstallationLeft.AddLine(m_rm.GetString("Label.OperatingPressure.Text"), systemDetails.GetField("OperatingPressure"));
            }

            TDisplayList displayInstallationRight = new TDisplayList();
            // The right list is offset by the left width plus 40 only when the left list has any
            // width; otherwise it starts at x = 10. A left width of 200 gives x = 250.
            int nRightPos = 10;
            if (displayInstallationLeft.Width > 0)
            {
                nRightPos += displayInstallationLeft.Width + 40;
            }
            displayInstallationRight.Location = new Point(nRightPos, 10);
            tpaInstallation.Controls.Add(displayInstallationRight);

            // Sixteen configurable extra fields. The config key System.Special01 to
            // System.Special16 supplies the label, and the system field Special01 to Special16
            // supplies the value. A slot whose configured name is empty is not shown; for i = 9
            // the suffix is "10".
            for (int i = 0; i < 16; i++)
            {
                int iDisp = i + 1; // Nullbasiert
                string DispNbr = iDisp.ToString().PadLeft(2, '0');
                string strName = config.getValue("System.Special" + DispNbr, String.Empty);
                if (strName.Length > 0)
                {
                    displayInstallationRight.AddLine(strName, systemDetails.GetField("Special" + DispNbr));
                }
            }

            // The three AdditionalData fields are read as unsigned numbers whose meaning depends
            // on the fuel type below. A missing or non-numeric value leaves 0, because TryParse
            // sets its output to 0 on failure.
            if (m_hasAttestationDEntretien)
            {
                uint fuelId = 0;
                uint systemId = 0;
                uint typeId = 0;

                UInt32.TryParse(systemDetails.GetField("AdditionalData1"), out fuelId);
                UInt32.TryParse(systemDetails.GetField("AdditionalData2"), out systemId);
                UInt32.TryParse(systemDetails.GetField("AdditionalData3"), out typeId);

                // The fuel type is derived from the furnace fuel text, and only gas, oil and coal
                // add lines. These lines go into the left installation list after the right list
                // has already been positioned.
                switch (DefaultFuels.GetFuelType(m_rm, systemDetails.GetField("FurnaceFuel")))
                {
                    case FuelType.Gas:
                        {
                            string nameRefGaz = Localize.GetText(m_rm, "Label.BoilerTypeFR.Text");
                            // For gas, AdditionalData1 selects the boiler category. A number that
                            // matches none of the listed members adds no line, because casting to
                            // an enum does not check the value.
                            switch ((BoilerFRGas)fuelId)
                            {
                                case BoilerFRGas.NotSet:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas1:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas1.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas2:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas2.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas3:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas3.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas4:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas4.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas5:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas5.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas6:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas6.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas7:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas7.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas8:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas8.Text"));
                                    break;

                                case BoilerFRGas.ChaudGas9:
                                    displayInstallationLeft.AddLine(nameRefGaz, Localize.GetText(m_rm, "Label.ChaudGas9.Text"));
                                    break;
                            }

                            // For gas, AdditionalData2 is read as a BoilerRule297 class under the
                            // same rule: an unmatched value adds no line.
                            string nameRefGazEN297B = Localize.GetText(m_rm, "Label.TypeEN297.Text");
                            switch ((BoilerRule297)systemId)
                            {
                                case BoilerRule297.NotSet:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerRule297.ChaudGasClass1:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.ChaudGasClass1.Text"));
                                    break;

                                case BoilerRule297.ChaudGasClass2:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.ChaudGasClass2.Text"));
                                    break;

                                case BoilerRule297.ChaudGasClass3:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.ChaudGasClass3.Text"));
                                    break;

                                case BoilerRule297.ChaudGasClass4:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.ChaudGasClass4.Text"));
                                    break;

                                case BoilerRule297.ChaudGasClass5:
                                    displayInstallationLeft.AddLine(nameRefGazEN297B, Localize.GetText(m_rm, "Label.ChaudGasClass5.Text"));
                                    break;
                            }

                            // For gas, AdditionalData3 is read as a BoilerRule676 class, again
                            // adding a line only for a listed member.
                            string nameRefGazEN676B = Localize.GetText(m_rm, "Label.TypeEN676.Text");
                            switch ((BoilerRule676)typeId)
                            {
                                case BoilerRule676.NotSet:
                                    displayInstallationLeft.AddLine(nameRefGazEN676B, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerRule676.GasClass1:
                                    displayInstallationLeft.AddLine(nameRefGazEN676B, Localize.GetText(m_rm, "Label.GasClass1.Text"));
                                    break;

                                case BoilerRule676.GasClass2:
                                    displayInstallationLeft.AddLine(nameRefGazEN676B, Localize.GetText(m_rm, "Label.GasClass2.Text"));
                                    break;

                                case BoilerRule676.GasClass3:
                                    displayInstallationLeft.AddLine(nameRefGazEN676B, Localize.GetText(m_rm, "Label.GasClass3.Text"));
                                    break;
                            }
                            break;
                        }
                    case FuelType.Oil:
                        {
                            // For oil, AdditionalData1 selects the oil boiler category and
                            // AdditionalData2 an oil class; AdditionalData3 is not shown for oil.
                            string nameRefFioul = Localize.GetText(m_rm, "Label.TypeOilFR.Text");
                            switch ((BoilerFROil)fuelId)
                            {
                                case BoilerFROil.NotSet:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerFROil.ChaudOil1:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil1.Text"));
                                    break;

                                case BoilerFROil.ChaudOil2:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil2.Text"));
                                    break;

                                case BoilerFROil.ChaudOil3:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil3.Text"));
                                    break;

                                case BoilerFROil.ChaudOil4:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil4.Text"));
                                    break;

                                case BoilerFROil.ChaudOil5:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil5.Text"));
                                    break;

                                case BoilerFROil.ChaudOil6:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil6.Text"));
                                    break;

                                case BoilerFROil.ChaudOil7:
                                    displayInstallationLeft.AddLine(nameRefFioul, Localize.GetText(m_rm, "Label.ChaudOil7.Text"));
                                    break;
                            }

                            string nameRefFiouEN303B = Localize.GetText(m_rm, "Label.TypeEN303.Text");
                            switch ((BoilerOilClass)systemId)
                            {
                                case BoilerOilClass.NotSet:
                                    displayInstallationLeft.AddLine(nameRefFiouEN303B, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerOilClass.OilClass1:
                                    displayInstallationLeft.AddLine(nameRefFiouEN303B, Localize.GetText(m_rm, "Label.OilClass1.Text"));
                                    break;

                                case BoilerOilClass.OilClass2:
                                    displayInstallationLeft.AddLine(nameRefFiouEN303B, Localize.GetText(m_rm, "Label.OilClass2.Text"));
                                    break;
                            }
                            break;
                        }
                    case FuelType.Coal:
                        {
                            // For coal, the three fields are read as the solid-fuel category, the
                            // dust emission class and the C3H8 class. Each adds a line only for a
                            // listed member.
                            string nameRefBois = Localize.GetText(m_rm, "Label.AncienneChaudieres.Text");
                            switch ((BoilerFRSolid)fuelId)
                            {
                                case BoilerFRSolid.NotSet:
                                    displayInstallationLeft.AddLine(nameRefBois, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case BoilerFRSolid.SolidRef1:
                                    displayInstallationLeft.AddLine(nameRefBois, Localize.GetText(m_rm, "Label.SolidRef1.Text"));
                                    break;

                                case BoilerFRSolid.SolidRef2:
                                    displayInstallationLeft.AddLine(nameRefBois, Localize.GetText(m_rm, "Label.SolidRef2.Text"));
                                    break;

                                case BoilerFRSolid.SolidRef3:
                                    displayInstallationLeft.AddLine(nameRefBois, Localize.GetText(m_rm, "Label.SolidRef3.Text"));
                                    break;

                                case BoilerFRSolid.SolidRef4:
                                    displayInstallationLeft.AddLine(nameRefBois, Localize.GetText(m_rm, "Label.SolidRef4.Text"));
                                    break;
                            }

                            string nameEmissionPoussieres = Localize.GetText(m_rm, "Label.EmissionPoussieres.Text");
                            switch ((EmissionDust)systemId)
                            {
                                case EmissionDust.NotSet:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case EmissionDust.EmissionDust30:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust30.Text"));
                                    break;

                                case EmissionDust.EmissionDust45:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust45.Text"));
                                    break;

                                case EmissionDust.EmissionDust60:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust60.Text"));
                                    break;

                                case EmissionDust.EmissionDust75:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust75.Text"));
                                    break;

                                case EmissionDust.EmissionDust80:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust80.Text"));
                                    break;

                                case EmissionDust.EmissionDust200:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust200.Text"));
                                    break;

                                case EmissionDust.EmissionDust230:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust230.Text"));
                                    break;

                                case EmissionDust.EmissionDust250:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust250.Text"));
                                    break;

                                case EmissionDust.EmissionDust600:
                                    displayInstallationLeft.AddLine(nameEmissionPoussieres, Localize.GetText(m_rm, "Label.EmissionDust600.Text"));
                                    break;
                            }

                            string nameEmissionCOV = Localize.GetText(m_rm, "Label.EmissionCOV.Text");
                            switch ((C3H8) typeId)
                            {
                                case C3H8.NotSet:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.NotSet.Text"));
                                    break;

                                case C3H8._10:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_10.Text"));
                                    break;

                                case C3H8._20:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_20.Text"));
                                    break;

                                case C3H8._40:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_40.Text"));
                                    break;

                                case C3H8._55:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_55.Text"));
                                    break;

                                case C3H8._100:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_100.Text"));
                                    break;

                                case C3H8._130:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_130.Text"));
                                    break;

                                case C3H8._600:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_600.Text"));
                                    break;

                                case C3H8._2500:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_2500.Text"));
                                    break;

                                case C3H8._4000:
                                    displayInstallationLeft.AddLine(nameEmissionCOV, Localize.GetText(m_rm, "Label.C3H8_4000.Text"));
                                    break;
                            }
                            break;
                        }
                }
            }

            // Kühlaggregat
            TDisplayList displayCooling = new TDisplayList();
            // The cooling page reuses BoilerManufacturer, BoilerType, TelltaleNumber and
            // BoilerYear of the system record under cooling labels, with TelltaleNumber shown as
            // the serial number.
            displayCooling.Location = new Point(10, 10);
            tpaCooling.Controls.Add(displayCooling);
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.BoilerManufacturer.Text"), systemDetails.GetField("BoilerManufacturer"));
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.BoilerType.Text"), systemDetails.GetField("BoilerType"));
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.SerialNumber.Text"), systemDetails.GetField("TelltaleNumber"));
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.BoilerYear.Text"), systemDetails.GetField("BoilerYear"));

            // Refrigerant mass unit: "1" is pound, "2" ounce and "3" gram; any other value keeps
            // kilogram. The checks are separate ifs, but at most one can match.
            Units refrigerantUnit = Units.Kg;
            string preferedRefrigerant = config.PreferedRefrigerant;
            if (preferedRefrigerant == "1")
            {
                refrigerantUnit = Units.Lb;
            }
            if (preferedRefrigerant == "2")
            {
                refrigerantUnit = Units.Ounce;
            }
            if (preferedRefrigerant == "3")
            {
                refrigerantUnit = Units.Gramm;
            }

            // Oil amount is shown in gallons for preference "1", otherwise in litres.
            Units oilAmountUnit = Units.Liter;
            string preferedOilAmount = config.PreferedOilAmount;
            if (preferedOilAmount == "1")
            {
                oilAmountUnit = Units.Gallon;
            }

            displayCooling.AddLine(Localize.GetText(m_rm, "Label.Refrigerant.Text"), systemDetails.GetField("Refrigerant"));

            // Stored values are parsed with the invariant culture, converted from ISO units, and
            // shown with one decimal in the current culture. A missing or unparsable value is
            // swallowed and shown as zero with its unit, for example "0.0" in a culture using a
            // point.
            float refrigerant = 0;
            try
            {
                refrigerant = UnitConv.ISOToUser(float.Parse(systemDetails.GetField("FillupRefrigerant"), NumberFormatInfo.InvariantInfo), refrigerantUnit);
            }
            catch
            {
            }
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.FillupRefrigerant.Text"), refrigerant.ToString("F1", NumberFormatInfo.CurrentInfo) + " " + UnitConv.GetName(refrigerantUnit));

            float oilAmount = 0;
            try
            {
                oilAmount = UnitConv.ISOToUser(float.Parse(systemDetails.GetField("FillupOil"), NumberFormatInfo.InvariantInfo), oilAmountUnit);
            }
            catch
            {
            }
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.FillupOil.Text"), oilAmount.ToString("F1", NumberFormatInfo.CurrentInfo) + " " + UnitConv.GetName(oilAmountUnit));

            float maxPressLow = 0;
            try
            {
                maxPressLow = UnitConv.ISOToUser(float.Parse(systemDetails.GetField("MaxPressLow"), NumberFormatInfo.InvariantInfo), m_unitsPressure);
            }
            catch
            {
            }
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.MaxPressLow.Text"), maxPressLow.ToString("F1", NumberFormatInfo.CurrentInfo) + " " + UnitConv.GetName(m_unitsPressure));

            float maxPressHigh = 0;
            try
            {
                maxPressHigh = UnitConv.ISOToUser(float.Parse(systemDetails.GetField("MaxPressHigh"), NumberFormatInfo.InvariantInfo), m_unitsPressure);
            }
            catch
            {
            }
            displayCooling.AddLine(Localize.GetText(m_rm, "Label.MaxPressHigh.Text"), maxPressHigh.ToString("F1", NumberFormatInfo.CurrentInfo) + " " + UnitConv.GetName(m_unitsPressure));

            // Altitude is shown in feet for preference "1", otherwise in metres, rounded to whole
            // units.
            Units altUnit = Units.Meter;
            if (config.PreferedAltitude == "1")
            {
                altUnit = Units.Foot;
            }

            float altitude = 0;
            try
            {
                // This value goes through Convert.ToSingle with the current culture, unlike the
                // invariant parse used for the cooling fields above; a failure leaves 0.
                altitude = UnitConv.ISOToUser(System.Convert.ToSingle(systemDetails.GetField("Altitude")), altUnit);
            }
            catch
            {
            }

            displayCooling.AddLine(Localize.GetText(m_rm, "Label.Altitude.Text"), altitude.ToString("F0") + " " + UnitConv.GetName(altUnit));

            // Kessel
            TDisplayList displayBoilerLeft = new TDisplayList();
            displayBoilerLeft.Location = new Point(10, 10);
            tpaBoiler.Controls.Add(displayBoilerLeft);

            // A free text overrides the numeric power, the unit defaults to kW, and the unit is
            // appended only when some power exists. "24" with no unit gives "24 kW", text "24-28"
            // gives "24-28 kW", and no power at all gives an empty value.
            string strPower = systemDetails.GetField("BoilerPower");
            string strPowerTxt = systemDetails.GetField("BoilerPowerText");
            if (strPowerTxt.Length > 0)
            {
                strPower = strPowerTxt;
            }
            string strPowerUnit = "kW";
            if (systemDetails.GetField("BoilerPowerUnit").Length > 0)
            {
                strPowerUnit = systemDetails.GetField("BoilerPowerUnit");
            }
            if (strPower.Length > 0)
            {
                strPower = strPower + " " + strPowerUnit;
            }
            displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerManufacturer.Text"), systemDetails.GetField("BoilerManufacturer"));
            displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerModel.Text"), systemDetails.GetField("BoilerType"));
            displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerSerialNumber.Text"), systemDetails.GetField("BoilerSerialNumber"));
            displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerPower.Text"), strPower);
            displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerYear.Text"), systemDetails.GetField("BoilerYear"));

            if (m_hasAttestationDEntretien)
            {
                // BoilerTypeInt is stored as the numeric text of a BoilerType member, so it is
                // compared with each member's uint value as a string; an unknown or empty value
                // adds no line.
                string typeBoilerId = systemDetails.GetField("BoilerTypeInt");
                if (typeBoilerId == ((uint)BoilerType.Classic).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerType.Text"), Localize.GetText(m_rm, "Label.BoilerType.Classic.Text"));
                }
                else if (typeBoilerId == ((uint)BoilerType.Standard).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerType.Text"), Localize.GetText(m_rm, "Label.BoilerType.Standard.Text"));
                }
                else if (typeBoilerId == ((uint)BoilerType.Condensation).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerType.Text"), Localize.GetText(m_rm, "Label.BoilerType.Condensation.Text"));
                }
                else if (typeBoilerId == ((uint)BoilerType.LowTemp).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.BoilerType.Text"), Localize.GetText(m_rm, "Label.BoilerType.LowTemp.Text"));
                }

                // The smoke outlet type uses the same numeric-string comparison against the
                // SmokeOutletType members.
                string smokeOutletType = systemDetails.GetField("SmokeOutletType");
                if (smokeOutletType == ((uint)SmokeOutletType.Tirage).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.SmokeOutletType.Text"), Localize.GetText(m_rm, "Label.SmokeOutlet.Tirage.Text"));
                }
                else if (smokeOutletType == ((uint)SmokeOutletType.Vent1).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.SmokeOutletType.Text"), Localize.GetText(m_rm, "Label.SmokeOutlet.Vent1.Text"));
                }
                else if (smokeOutletType == ((uint)SmokeOutletType.Vent2).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.SmokeOutletType.Text"), Localize.GetText(m_rm, "Label.SmokeOutlet.Vent2.Text"));
                }
                else if (smokeOutletType == ((uint)SmokeOutletType.Souffle).ToString())
                {
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.SmokeOutletType.Text"), Localize.GetText(m_rm, "Label.SmokeOutlet.Souffle.Text"));
                }

                // Each date is parsed and redisplayed as a short date in the current culture
                // inside its own try block, so a missing or unreadable date drops only that one
                // line.
                try
                {
                    DateTime date;

                    date = DateTime.Parse(systemDetails.GetField("StartupBoiler"), DateTimeFormatInfo.CurrentInfo);
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.StartUpBoiler.Text"), date.ToString("d", DateTimeFormatInfo.CurrentInfo));
                }
                catch
                {
                }

                try
                {
                    DateTime date;

                    date = DateTime.Parse(systemDetails.GetField("LastService"), DateTimeFormatInfo.CurrentInfo);
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.LastService.Text"), date.ToString("d", DateTimeFormatInfo.CurrentInfo));
                }
                catch
                {
                }

                try
                {
                    DateTime date;

                    date = DateTime.Parse(systemDetails.GetField("LastChimneyVisit"), DateTimeFormatInfo.CurrentInfo);
                    displayBoilerLeft.AddLine(Localize.GetText(m_rm, "Label.LastChimneyVisit.Text"), date.ToString("d", DateTimeFormatInfo.CurrentInfo));
                }
                catch
                {
                }
            }

            // Brenner
            TDisplayList displayFurnaceLeft = new TDisplayList();
            displayFurnaceLeft.Location = new Point(10, 10);
            tpaFurnace.Controls.Add(displayFurnaceLeft);

            // Furnace power follows the same text-override and default-kW rule as the boiler power
            // above.
            string strFPower = systemDetails.GetField("FurnacePower");
            string strFPowerTxt = systemDetails.GetField("FurnacePowerText");
            if (strFPowerTxt.Length > 0)
            {
                strFPower = strFPowerTxt;
            }
            string strFPowerUnit = "kW";
            if (systemDetails.GetField("FurnacePowerUnit").Length > 0)
            {
                strFPowerUnit = systemDetails.GetField("FurnacePowerUnit");
            }
            if (strFPower.Length > 0)
            {
                strFPower = strFPower + " " + strFPowerUnit;
            }
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnaceManufacturer.Text"), systemDetails.GetField("FurnaceManufacturer"));
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnaceType.Text"), systemDetails.GetField("FurnaceType"));
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnacePower.Text"), strFPower);
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnaceYear.Text"), systemDetails.GetField("FurnaceYear"));
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnaceSerialNumber.Text"), systemDetails.GetField("FurnaceSerialNumber"));
            displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.FurnaceOrderNumber.Text"), systemDetails.GetField("FurnaceOrderNumber"));

            // Injector type and burner start-up date are shown only with the attestation option;
            // the date line is dropped when the value does not parse.
            if (m_hasAttestationDEntretien)
            {
                displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.InjectorType.Text"), systemDetails.GetField("InjectorType"));
                try
                {
                    DateTime date;

                    date = DateTime.Parse(systemDetails.GetField("StartupBurner"), DateTimeFormatInfo.CurrentInfo);
                    displayFurnaceLeft.AddLine(Localize.GetText(m_rm, "Label.StartUpBurner.Text"), date.ToString("d", DateTimeFormatInfo.CurrentInfo));
                }
                catch
                {
                }            
            }

            // Wartung
            TDisplayList displayMaintenance = new TDisplayList();
            // Maintenance dates are parsed and reformatted with the current culture's short date
            // pattern, each in its own try block, so a bad date drops only its own line. The
            // interval is shown as stored.
            displayMaintenance.Location = new Point(10, 10);
            tpaMaintenance.Controls.Add(displayMaintenance);

            try
            {
                string formatMainten = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                displayMaintenance.AddLine(m_rm.GetString("Label.InstallDate.Text"), DateTime.Parse(systemDetails.GetField("InstallDate"), CultureInfo.CurrentCulture).ToString(formatMainten, CultureInfo.CurrentCulture));
            }
            catch
            {
            }
            displayMaintenance.AddLine(m_rm.GetString("Label.MaintenanceInterval.Text"), systemDetails.GetField("MaintenanceInterval"));
            try
            {
                string formatMainten = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                displayMaintenance.AddLine(m_rm.GetString("Label.LastMaintenance.Text"), DateTime.Parse(systemDetails.GetField("LastMaintenance"), CultureInfo.CurrentCulture).ToString(formatMainten, CultureInfo.CurrentCulture));
            }
            catch
            {
            }
            try
            {
                string formatMainten = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                displayMaintenance.AddLine(m_rm.GetString("Label.NextMaintenance.Text"), DateTime.Parse(systemDetails.GetField("NextMaintenance"), CultureInfo.CurrentCulture).ToString(formatMainten, CultureInfo.CurrentCulture));
            }
            catch
            {
            }

            // ComplianceTestData: Equipement Description	
            TDisplayList displayComplianceEquipment = new TDisplayList();
            displayComplianceEquipment.Location = new Point(10, 10);
            tpaComplianceEquipmentData.Controls.Add(displayComplianceEquipment);
            try
            {
                // One try block covers the whole equipment list, so if ComplEquipment is not an
                // integer, no equipment line is added. The label key is built from the enum member
                // name: a member X gives "Equipment.X.Text", and an undefined number puts its
                // digits in the key.
                EquipmentType eqType = (EquipmentType)int.Parse(systemDetails.GetField("ComplEquipment"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipment.Text"), Localize.GetText(m_rm, "Equipment." + eqType.ToString() + ".Text"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentId.Text"), systemDetails.GetField("ComplEquipmentId"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentManufacturer.Text"), systemDetails.GetField("ComplEquipmentManufacturer"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentModel.Text"), systemDetails.GetField("ComplEquipmentModel"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSerial.Text"), systemDetails.GetField("ComplEquipmentSerial"));
                // The third argument is a unit shown with the value; the NOx and CO limits take
                // their unit from ComplEquipmentPermitUnit.
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSiteRated.Text"), systemDetails.GetField("ComplEquipmentSiteRated"), "HP");
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSiteRpm.Text"), systemDetails.GetField("ComplEquipmentSiteRpm"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitNo.Text"), systemDetails.GetField("ComplEquipmentPermitNo"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitNOx.Text"), systemDetails.GetField("ComplEquipmentPermitNOX"), systemDetails.GetField("ComplEquipmentPermitUnit"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitCo.Text"), systemDetails.GetField("ComplEquipmentPermitCo"), systemDetails.GetField("ComplEquipmentPermitUnit"));
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitLoad.Text"), systemDetails.GetField("ComplEquipmentPermitload"), "%");
                displayComplianceEquipment.AddLine(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentO2Correct.Text"), systemDetails.GetField("ComplEquipmentO2Correct"), "%");
            }
            catch
            {
            }

            // ComplianceTestData: 3rd Party Tester
            TDisplayList displayComplianceTpart = new TDisplayList();
            displayComplianceTpart.Location = new Point(10, 10);
            tpaComplianceE3rdPartyTestData.Controls.Add(displayComplianceTpart);
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.Company.Text"), systemDetails.GetField("ComplThirdPCompanyName"));
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.ContactPerson.Text"), systemDetails.GetField("ComplThirdPPerson"));
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.Street.Text"), systemDetails.GetField("ComplThirdPStreet"));
            // The third party's street and post-box cities follow the same ZIP-before-city
            // ordering as the location page, but without trimming.
            if (Address.IsZIPBeforeCity())
            {
                displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.City.Text"), systemDetails.GetField("ComplThirdPZipcode") + " " + systemDetails.GetField("ComplThirdPCity"));
            }
            else
            {
                displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.City.Text"), systemDetails.GetField("ComplThirdPCity") + " " + systemDetails.GetField("ComplThirdPZipcode"));
            }
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.PostBox.Text"), systemDetails.GetField("ComplThirdPPoBox"));

            if (Address.IsZIPBeforeCity())
            {
                displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.CityZIP.Text"), systemDetails.GetField("ComplThirdPPoZipcode") + " " + systemDetails.GetField("ComplThirdPPoCity"));
            }
            else
            {
                displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.CityZIP.Text"), systemDetails.GetField("ComplThirdPPoCity") + " " + systemDetails.GetField("ComplThirdPPoZipcode"));
            }
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.Phone.Text"), systemDetails.GetField("ComplThirdPPhone"));
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.EMail.Text"), systemDetails.GetField("ComplThirdPEmail"));
            displayComplianceTpart.AddLine(Localize.GetText(m_rm, "Label.Remark.Text"), systemDetails.GetField("ComplThirdPRemark"));

            // ComplianceTestData: Test Data
            TDisplayList displayComplianceTestData = new TDisplayList();
            displayComplianceTestData.Location = new Point(10, 10);
            tpaComplianceTestData.Controls.Add(displayComplianceTestData);
            displayComplianceTestData.AddLine(Localize.GetText(m_rm, "Label.Compliance.TestDataType.Text"), systemDetails.GetField("ComplTestDataType"));
            displayComplianceTestData.AddLine(Localize.GetText(m_rm, "Label.Compliance.TestDataPoint.Text"), systemDetails.GetField("ComplTestDataPoint"));
            displayComplianceTestData.AddLine(Localize.GetText(m_rm, "Label.Compliance.TestDataHourOperated.Text"), systemDetails.GetField("ComplTestDataHourOperated"));

            // ComplianceFuelData: Fuel Data
            TDisplayList displayComplianceFuelData = new TDisplayList();
            displayComplianceFuelData.Location = new Point(10, 10);
            tpaComplianceFuelData.Controls.Add(displayComplianceFuelData);
            // Usage and heating-value units follow the fuel type: gas per scf, oil per gallon,
            // coal per pound. Other fuel types leave both units empty. A non-integer ComplFuelType
            // skips every fuel line, because all share one try block.
            try
            {
                FuelType fuelType = (FuelType)int.Parse(systemDetails.GetField("ComplFuelType"));
                string unitUsage = string.Empty;
                string unitHhv = string.Empty;
                switch (fuelType)
                {
                    case FuelType.Gas:
                        {
                            unitUsage = "scf/hr";
                            break;
                        }
                    case FuelType.Oil:
                        {
                            unitUsage = "gal/hr";
                            break;
                        }
                    case FuelType.Coal:
                        {
                            unitUsage = "lb/hr";
                            break;
                        }
                }
                switch (fuelType)
                {
                    case FuelType.Gas:
                        {
                            unitHhv = "Btu/scf";
                            break;
                        }
                    case FuelType.Oil:
                        {
                            unitHhv = "Btu/gal";
                            break;
                        }
                    case FuelType.Coal:
                        {
                            unitHhv = "Btu/lb";
                            break;
                        }
                }
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.Fuel.Text"), systemDetails.GetField("ComplFuelName"));
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.FuelConsumption.Text"), systemDetails.GetField("ComplTestDataFuelUsage"), unitUsage);
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Column.Compliance.FuelHhv.Text"), systemDetails.GetField("ComplTestDataFuelHeatContent"), unitHhv);
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.HeatInput.Text"), systemDetails.GetField("ComplFuelHeatInput"), "Btu/hr");
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.SpecificFuelConsumption.Text"), systemDetails.GetField("ComplFuelEnginePowerUnit"), "Btu/bhp-hr");
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.SpecificFuelConsumption.Text"), systemDetails.GetField("ComplFuelSpecificFuelComsumption"), "Btu/bhp-hr");
                displayComplianceFuelData.AddLine(Localize.GetText(m_rm, "Label.EnginePower.Text"), systemDetails.GetField("ComplFuelEngineHorsepower"), "hp");
            }
            catch
            {
            }

            // Luftmessung
            TDisplayList displayFlow = new TDisplayList();
            displayFlow.Location = new Point(10, 10);
            tpaFlowData.Controls.Add(displayFlow);

            try
            {
                // Section type 0 is a circle with a diameter, 1 a square with one side, 2 a
                // rectangle with two sides, and 3 a free area. The first three use the length unit
                // and the area case uses the area unit. All three conversions sit in one try
                // block, so an unreadable CrossDimB also hides a circle's lines.
                int sectionType = System.Convert.ToInt32(systemDetails.GetField("CrossSectionType"));
                float dimA = System.Convert.ToSingle(systemDetails.GetField("CrossDimA"));
                float dimB = System.Convert.ToSingle(systemDetails.GetField("CrossDimB"));
                switch (sectionType)
                {
                    case 0:
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.CrossSection.Text"), Localize.GetText(m_rm, "Label.Circle.Text"));
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.Diameter.Text"), UnitConv.ISOToUser(dimA, m_unitsLength).ToString("F2") + " " + UnitConv.GetName(m_unitsLength));
                        break;
                    case 1:
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.CrossSection.Text"), Localize.GetText(m_rm, "Label.Square.Text"));
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.Border.Text"), UnitConv.ISOToUser(dimA, m_unitsLength).ToString("F2") + " " + UnitConv.GetName(m_unitsLength));
                        break;
                    case 2:
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.CrossSection.Text"), Localize.GetText(m_rm, "Label.Rectangle.Text"));
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.Border.Text") + " 1", UnitConv.ISOToUser(dimA, m_unitsLength).ToString("F2") + " " + UnitConv.GetName(m_unitsLength));
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.Border.Text") + " 2", UnitConv.ISOToUser(dimB, m_unitsLength).ToString("F2") + " " + UnitConv.GetName(m_unitsLength));
                        break;
                    case 3:
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.CrossSection.Text"), Localize.GetText(m_rm, "Label.Area.Text"));
                        displayFlow.AddLine(Localize.GetText(m_rm, "Label.AreaSize.Text"), UnitConv.ISOToUser(dimA, m_unitsArea).ToString("F2") + " " + UnitConv.GetName(m_unitsArea));
                        break;
                }
            }
            catch
            {
            }

            // From here on, each flow value has its own try block, so a missing or bad field drops
            // only its own line.
            try
            {
                float value = Convert.ToSingle(systemDetails.GetField("PitotFactor"));
                displayFlow.AddLine(Localize.GetText(m_rm, "Label.PitotFactor.Text"), value.ToString("F2"));
            }
            catch
            {
            }

            // The offset factor line exists only when configuration enables it.
            if (config.ShowOffsetFactor)
            {
                try
                {
                    float value = Convert.ToSingle(systemDetails.GetField("OffsetFactor"));
                    displayFlow.AddLine(Localize.GetText(m_rm, "Label.OffsetFactor.Text"), value.ToString("F2"));
                }
                catch
                {
                }
            }

            // Ambient temperature and dew point are converted to the chosen temperature unit.
            // Humidity is shown as a plain percentage, and absolute pressure in the chosen
            // pressure unit without decimals.
            try
            {
                float value = Convert.ToSingle(systemDetails.GetField("TempAmbAir"));
                displayFlow.AddLine(Localize.GetText(m_rm, "Label.TempAmbAir.Text"), UnitConv.ISOToUser(value, m_unitsTemp).ToString("F1") + " " + UnitConv.GetName(m_unitsTemp));
            }
            catch
            {
            }

            try
            {
                float value = Convert.ToSingle(systemDetails.GetField("HumAmbAir"));
                displayFlow.AddLine(Localize.GetText(m_rm, "Label.HumAmbAir.Text"), value.ToString("F1") + " %");
            }
            catch
            {
            }

            try
            {
                float value = Convert.ToSingle(systemDetails.GetField("DewpAmbAir"));
                displayFlow.AddLine(Localize.GetText(m_rm, "Label.DewpAmbAir.Text"), UnitConv.ISOToUser(value, m_unitsTemp).ToString("F1") + " " + UnitConv.GetName(m_unitsTemp));
            }
            catch
            {
            }

            try
            {
                float value = Convert.ToSingle(systemDetails.GetField("AbsPressure"));
                displayFlow.AddLine(Localize.GetText(m_rm, "Label.AbsPressure.Text"), UnitConv.ISOToUser(value, m_unitsPressure).ToString("F0") + " " + UnitConv.GetName(m_unitsPressure));
            }
            catch
            {
            }

            // Höhe
            m_iHeightTabControl = 0;
            // The shared upper tab height is the largest Height among all display lists, hidden
            // pages included, plus 20. For example, lists of 180 and 260 pixels give 280.
            if (m_displayLocation.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = m_displayLocation.Height;
            }
            if (displayOwnerLeft.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayOwnerLeft.Height;
            }
            if (displayOwnerRight.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayOwnerRight.Height;
            }
            if (displayCooling.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayCooling.Height;
            }
            if (displayInstallationLeft.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayInstallationLeft.Height;
            }
            if (displayInstallationRight.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayInstallationRight.Height;
            }
            if (displayBoilerLeft.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayBoilerLeft.Height;
            }
            if (displayFurnaceLeft.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayFurnaceLeft.Height;
            }
            if (displayMaintenance.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayMaintenance.Height;
            }
            if (displayComplianceEquipment.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayComplianceEquipment.Height;
            }
            if (displayComplianceTpart.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayComplianceTpart.Height;
            }
            if (displayComplianceTestData.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayComplianceTestData.Height;
            }
            if (displayComplianceFuelData.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayComplianceFuelData.Height;
            }
            if (displayFlow.Height > m_iHeightTabControl)
            {
                m_iHeightTabControl = displayFlow.Height;
            }
            m_iHeightTabControl += 20;

            // Bemerkung:
            string strInfo = systemDetails.GetField("Remark");
            // A remark becomes a label on the location page at the computed height, and the height
            // then grows by twice the label height. Example: 280 plus a 15-pixel label gives 310,
            // then 330 after the next step. OnResize then puts the shared buttons at 320, below
            // the label.
            if (strInfo.Length > 0)
            {
                TLabel lbl = new TLabel(strInfo, 10, m_iHeightTabControl);
                tpaLocation.Controls.Add(lbl);
                m_iHeightTabControl += 2 * lbl.Height;
            }

            m_iHeightTabControl += 20;

            // TabControl für die Messungen und Tasks
            m_tabControlData = new UltraTabControl();
            // Second tab control for the lists; its position and size come entirely from OnResize.
            m_tabControlData.ViewStyle = ViewStyle.Office2007;
            m_tabControlData.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.MultiRowAutoSize;
            m_modulPanel.Controls.Add(m_tabControlData);
            m_tabControl.Hide();

            // Messdaten initialisieren
            UltraTabPageControl tpaMeasurement = UTTabPage.AddPage(m_rm, m_tabControlData, "Tab.Measure.Text", "Tab.Measurement.Image");
            // EasyKool hides the normal measurement page and uses the printable list page instead.
            tpaMeasurement.Tab.Visible = (m_programType != ProgramType.EasyKool);
            m_buttonViewMeasurement = new TButtonX(m_rm, "ViewMeasurement");
            // Measurement buttons start disabled and are enabled by OnMeasurementSelectionChanged
            // once rows are selected.
            m_buttonViewMeasurement.Enabled = false;
            m_buttonViewMeasurement.Click += new System.EventHandler(OnViewMeasurementButtonClick);
            tpaMeasurement.Controls.Add(m_buttonViewMeasurement);

            m_buttonDeleteMeasurement = new TButtonX(m_rm, "DeleteMeasurement");
            m_buttonDeleteMeasurement.Enabled = false;
            m_buttonDeleteMeasurement.Click += new System.EventHandler(OnDeleteMeasurementButtonClick);
            tpaMeasurement.Controls.Add(m_buttonDeleteMeasurement);

            m_buttonConnect = new TButtonX(m_rm, "Connect");
            m_buttonConnect.Enabled = false;
            m_buttonConnect.Click += new System.EventHandler(OnConnectClick);
            // Connect is added for every type except Combustion, and CopyFormular only for
            // Combustion. Both are always created, because OnResize, the selection handler and
            // Deactivate use both; OnResize also gives them the same position.
            if (m_programType != ProgramType.Combustion)
            {
                tpaMeasurement.Controls.Add(m_buttonConnect);
            }

            m_buttonCopyFormular = new TButtonX(m_rm, "CopyFormular");
            m_buttonCopyFormular.Enabled = false;
            m_buttonCopyFormular.Click += new System.EventHandler(OnCopyFormButton);
            if (m_programType == ProgramType.Combustion)
            {
                tpaMeasurement.Controls.Add(m_buttonCopyFormular);
            }

            FieldList measTypeNames = MeasureTypes.TranslateNames(m_database, m_programType);

            // The form column keeps width 0 for all types except Combustion, where it shows
            // whether a measurement has a form.
            int formularWidth = 0;
            if (m_programType == ProgramType.Combustion)
            {
                formularWidth = -15;
            }
            m_dataListMeasurement = new TDataList();
            m_dataListMeasurement.MultiSelect = true;
            // Column layout preferences are restored from configuration here and written back
            // under the same key in Deactivate.
            m_dataListMeasurement.Preferences = config.getValueLong("TDataList.DetailsSystemMeasurement", String.Empty);
            m_dataListMeasurement.AddColumn(m_rm, "MeasurementID", -15, "MeasurementID", TColumnOrder.String);
            m_dataListMeasurement.AddColumn(m_rm, "MeasureTime", -25, "MeasureTime", TColumnOrder.DateTime, TDateFormat.Standard);
            m_dataListMeasurement.AddColumn(m_rm, "Type", -25, "Type", TColumnOrder.Other, measTypeNames);
            m_dataListMeasurement.AddColumn(m_rm, "EntryFormular", formularWidth, "FormularID", TColumnOrder.Other);
            m_dataListMeasurement.OrderColumn = "MeasureTime";
            // The list's own selection, view and delete events are routed to the same handlers as
            // the buttons, so both paths behave alike.
            m_dataListMeasurement.selectionEvent += new TDataListSelectionEventHandler(OnMeasurementSelectionChanged);
            m_dataListMeasurement.viewEvent += new System.EventHandler(OnViewMeasurementButtonClick);
            m_dataListMeasurement.deleteEvent += new System.EventHandler(OnDeleteMeasurementButtonClick);

            UltraTabPageControl tpaMeasPrint = UTTabPage.AddPage(m_rm, m_tabControlData, "Tab.Measure.Text", "Tab.Measurement.Image");
            // The printable list page reuses the measurement tab's text and icon; it is visible
            // and preselected only for EasyKool.
            if (m_programType == ProgramType.EasyKool)
            {
                tpaMeasPrint.Tab.Visible = true;
                m_tabControlData.SelectedTab = tpaMeasPrint.Tab;
            }
            else
            {
                tpaMeasPrint.Tab.Visible = false;
            }

            ComboBox comboTmp = new ComboBox();
            ImageList imageList = new ImageList();
            // A 1-pixel-wide image list as tall as a ComboBox raises the row height of the details
            // view, so each embedded combo box fits inside its row.
            imageList.ImageSize = new Size(1, comboTmp.Height);

            m_dataListMeasPrint = new Obbera.UI.Controls.ListViewEx();
            m_dataListMeasPrint = new ListViewEx();
            m_dataListMeasPrint.View = System.Windows.Forms.View.Details;
            m_dataListMeasPrint.FullRowSelect = true;
            m_dataListMeasPrint.GridLines = true;

            m_dataListMeasPrint.CheckBoxes = false;
            m_dataListMeasPrint.HideSelection = false;
            m_dataListMeasPrint.Activation = System.Windows.Forms.ItemActivation.Standard;
            m_dataListMeasPrint.LabelEdit = false;
            m_dataListMeasPrint.MultiSelect = true;
            m_dataListMeasPrint.AllowColumnReorder = false;
            m_dataListMeasPrint.Font = UIDefaults.DialogFont;
            // Double-click and the view button on this page use the same handler as the normal
            // list; SelectedIndexChanged drives this page's button states.
            m_dataListMeasPrint.SelectedIndexChanged += new System.EventHandler(OnMeasPrintSelectionChanged);
            m_dataListMeasPrint.DoubleClick += new System.EventHandler(this.OnViewMeasurementButtonClick);
            m_dataListMeasPrint.SmallImageList = imageList;
            // Four columns hold the ID, time, type and print choice; column 3 has no text of its
            // own and carries the embedded ComboBox.
            m_dataListMeasPrint.Columns.Add(Localize.GetText(m_rm, "Column.MeasurementID.Text"), 150);
            m_dataListMeasPrint.Columns.Add(Localize.GetText(m_rm, "Column.MeasureTime.Text"), 150);
            m_dataListMeasPrint.Columns.Add(Localize.GetText(m_rm, "Column.Type.Text"), 200);
            m_dataListMeasPrint.Columns.Add(Localize.GetText(m_rm, "Column.Print.Text"), 200);

            tpaMeasPrint.Controls.Add(m_dataListMeasPrint);

            // These buttons start enabled and are toggled only by OnMeasPrintSelectionChanged.
            // Print, preview and PDF act on the combo choices, not on the selection.
            m_buttonDisplayMeasPrint = new TButtonX(m_rm, "ViewMeasurement");
            m_buttonDisplayMeasPrint.Click += new System.EventHandler(OnViewMeasurementButtonClick);
            tpaMeasPrint.Controls.Add(m_buttonDisplayMeasPrint);

            m_buttonDeleteMeasPrint = new TButtonX(m_rm, "DeleteMeasurement");
            m_buttonDeleteMeasPrint.Click += new System.EventHandler(OnDeleteMeasPrintButtonClick);
            tpaMeasPrint.Controls.Add(m_buttonDeleteMeasPrint);

            m_buttonPrintMeasPrint = new TButtonX(m_rm, "PrintMeasurement");
            m_buttonPrintMeasPrint.Click += new System.EventHandler(OnPrintMeasProtocol);
            tpaMeasPrint.Controls.Add(m_buttonPrintMeasPrint);

            m_buttonPreviewMeasPrint = new TButtonX(m_rm, "Preview");
            m_buttonPreviewMeasPrint.Click += new System.EventHandler(OnPreviewMeasProtocol);
            tpaMeasPrint.Controls.Add(m_buttonPreviewMeasPrint);

            m_buttonPDFMeasPrint = new TButtonX(m_rm, "PDF");
            m_buttonPDFMeasPrint.Click += new System.EventHandler(OnPDFMeasProtocol);
            tpaMeasPrint.Controls.Add(m_buttonPDFMeasPrint);

            // Task initialisieren
            UltraTabPageControl tpaTask = UTTabPage.AddPage(m_rm, m_tabControlData, "Tab.Task.Text", "Tab.Task.Image");
            // The task page appears only with task management enabled; its list and buttons are
            // created regardless.
            tpaTask.Tab.Visible = config.IsTaskManagement;
            m_buttonDisplayTask = new TButtonX(m_rm, "ViewTask");
            m_buttonDisplayTask.Enabled = false;
            m_buttonDisplayTask.Click += new System.EventHandler(OnDisplayTaskButtonClick);
            tpaTask.Controls.Add(m_buttonDisplayTask);

            m_buttonNewTask = new TButtonX(m_rm, "NewTask");
            m_buttonNewTask.Click += new System.EventHandler(OnNewTaskButtonClick);
            tpaTask.Controls.Add(m_buttonNewTask);

            m_buttonDeleteTask = new TButtonX(m_rm, "DeleteTask");
            m_buttonDeleteTask.Enabled = false;
            m_buttonDeleteTask.Click += new System.EventHandler(OnDeleteTaskButtonClick);
            tpaTask.Controls.Add(m_buttonDeleteTask);

            // Task type and state codes are stored as numbers; these lookups give each code its
            // localized text in the list columns.
            FieldList taskTypeNames = new FieldList();
            taskTypeNames.AddField("100", m_rm.GetString("Translate.TaskType.100"));
            taskTypeNames.AddField("200", m_rm.GetString("Translate.TaskType.200"));
            taskTypeNames.AddField("300", m_rm.GetString("Translate.TaskType.300"));

            FieldList StateTypeNames = new FieldList();
            StateTypeNames.AddField("100", m_rm.GetString("Translate.TaskState.100"));
            StateTypeNames.AddField("200", m_rm.GetString("Translate.TaskState.200"));
            StateTypeNames.AddField("300", m_rm.GetString("Translate.TaskState.300"));
            StateTypeNames.AddField("400", m_rm.GetString("Translate.TaskState.400"));
            StateTypeNames.AddField("500", m_rm.GetString("Translate.TaskState.500"));

            m_dataListTask = new TDataList();
            m_dataListTask.Preferences = config.getValueLong("TDataList.DetailsSystemTask", String.Empty);
            m_dataListTask.AddColumn(m_rm, "TaskID", -8, "TaskID", TColumnOrder.String);
            m_dataListTask.AddColumn(m_rm, "InitialTime", -10, "InitialTime", TColumnOrder.DateTime, TDateFormat.WithoutTime);
            m_dataListTask.AddColumn(m_rm, "StartTime", -15, "StartTime", TColumnOrder.DateTime, TDateFormat.WithoutSeconds);
            m_dataListTask.AddColumn(m_rm, "Employee1", -17, "Employee1", TColumnOrder.Other);
            m_dataListTask.AddColumn(m_rm, "Description", -20, "Description", TColumnOrder.Other);
            m_dataListTask.AddColumn(m_rm, "TaskType", -15, "TaskType", TColumnOrder.Other, taskTypeNames);
            m_dataListTask.AddColumn(m_rm, "TaskState", -15, "TaskState", TColumnOrder.Other, StateTypeNames);
            // Tasks are ordered by StartTime, as measurements are by MeasureTime.
            m_dataListTask.OrderColumn = "StartTime";
            m_dataListTask.selectionEvent += new TDataListSelectionEventHandler(OnTaskSelectionChanged);
            m_dataListTask.viewEvent += new System.EventHandler(OnDisplayTaskButtonClick);
            m_dataListTask.newEvent += new System.EventHandler(OnNewTaskButtonClick);
            m_dataListTask.deleteEvent += new System.EventHandler(OnDeleteTaskButtonClick);

            // The first layout runs before any data is loaded. OnResize dereferences every control
            // created above, so this call must come after all of them exist.
            OnResize(this, null);

            // Single quotes in the system ID are doubled so the ID stays inside the SQL string
            // literal; "O'K" becomes "O''K". The ID comes from the loaded system record.
            m_dataListTask.DataSet = dataBase.FillDataSet("SELECT * FROM TASK WHERE SystemID = '" + systemDetails.GetField("SystemID").Replace("'", "''") + "'");
            // Only the four listed columns are loaded, sorted by time ascending, and column 3
            // receives FormularID.
            m_dataListMeasurement.DataSet = dataBase.FillDataSet("SELECT MeasurementID, MeasureTime, Type, FormularID FROM Measurement WHERE SystemID = '" + systemDetails.GetField("SystemID").Replace("'", "''") + "' ORDER BY MeasureTime ASC");

            // The form ID is replaced by a localized yes or no, which
            // OnMeasurementSelectionChanged compares against to enable CopyFormular. The same loop
            // builds the printable rows, so printable row i matches measurement row i.
            for (int i = 0; i < m_dataListMeasurement.Items.Count; i++)
            {
                string formularID = m_dataListMeasurement.Items[i].SubItems[3].Text;
                if (formularID.Length == 0)
                {
                    m_dataListMeasurement.Items[i].SubItems[3].Text = Localize.GetText(m_rm, "no");
                }
                else
                {
                    m_dataListMeasurement.Items[i].SubItems[3].Text = Localize.GetText(m_rm, "yes");
                }

                ListViewItem item = m_dataListMeasurement.Items[i];

                // The combo entries must stay in this order. Index 0 means no printing, and 1 to 6
                // select the leak test, evacuation, pressures, superheating, subcooling and
                // temperatures sections in ShowReport's switch.
                ComboBox combobox = new ComboBox();
                combobox.Items.Add(Localize.GetText(m_rm, "Print.NoPrinting.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.LeakTest.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Evacuation.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Pressures.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Superheating.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Subcooling.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Temperatures.Text"));
                // Every row starts with no printing, so ShowReport skips it unless the user picks
                // a section.
                combobox.SelectedIndex = 0;

                ListViewItem liPrint = new ListViewItem();
                liPrint.Text = item.Text;

                liPrint.SubItems.Add(item.SubItems[1]);
                liPrint.SubItems.Add(item.SubItems[2]);
                m_dataListMeasPrint.Items.Add(liPrint);
                // The combo is bound to column 3 of row i; ShowReport fetches it again with
                // GetEmbeddedControl(3, i).
                m_dataListMeasPrint.AddEmbeddedControl(combobox, 3, i, DockStyle.Fill);
            }

            // The lists are added to their pages only after their data is loaded, and the
            // measurement list then gets focus.
            tpaTask.Controls.Add(m_dataListTask);
            tpaMeasurement.Controls.Add(m_dataListMeasurement);
            m_dataListMeasurement.Focus();

            // Later panel resizes relayout through OnResize; Deactivate removes this subscription.
            m_modulPanel.Resize += new System.EventHandler(this.OnResize);

            panel.ResumeLayout();

            m_tabControl.Show();
            m_tabControlData.Show();

            return 0;
        }

        public override bool Deactivate()
        {
            // Without a completed Activate there is nothing to release, and a second call returns
            // here as well because the fields are nulled below.
            if (m_tabControl == null)
            {
                return true;
            }
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            m_modulPanel.Resize -= new System.EventHandler(this.OnResize);

            // The panel's top-level control must be a Form; its CancelButton is cleared when the
            // module leaves.
            Form form = (Form)m_modulPanel.TopLevelControl;
            form.CancelButton = null;

            // Layout speichern:
            Config config = new Config(m_database);
            // Preferences must be saved before the lists are disposed and nulled below.
            config.setValueLong("TDataList.DetailsSystemTask", m_dataListTask.Preferences);
            config.setValueLong("TDataList.DetailsSystemMeasurement", m_dataListMeasurement.Preferences);

            // Controls löschen
            m_tabControl.Dispose();
            // Disposing both tab controls and clearing the panel removes all pages and their
            // lists. The fields are then nulled so later calls no longer reach the old controls.
            m_tabControlData.Dispose();
            m_modulPanel.Controls.Clear();
            m_tabControl = null;
            m_tabControlData = null;
            m_dataListTask = null;
            m_dataListMeasurement = null;

            // Buttons that were never added to a page for the current program type, such as
            // CopyFormular outside Combustion, are also disposed explicitly here.
            m_buttonCopyFormular.Dispose();
            m_buttonDisplayTask.Dispose();
            m_buttonNewTask.Dispose();
            m_buttonDeleteTask.Dispose();
            m_buttonViewMeasurement.Dispose();
            m_buttonDeleteMeasurement.Dispose();
            m_buttonConnect.Dispose();
            m_buttonShowCustomer.Dispose();
            m_buttonChangeSystem.Dispose();
            m_buttonDataSheet.Dispose();
            m_buttonCopyFormular = null;
            m_buttonDisplayTask = null;
            m_buttonNewTask = null;
            m_buttonDeleteTask = null;
            m_buttonViewMeasurement = null;
            m_buttonDeleteMeasurement = null;
            m_buttonConnect = null;
            m_buttonShowCustomer = null;
            m_buttonChangeSystem = null;
            m_buttonDataSheet = null;

            m_displayLocation = null;

            return true;
        }

        private void OnResize(object sender, EventArgs e)
        {
            m_tabControl.Left = 5;
            m_tabControl.Top = 10;
            // The upper tab control sits 5 pixels from the left, is 16 narrower than the panel and
            // 50 taller than the computed content height. Example: a 800 × 600 panel and height
            // 330 give a 784 × 380 control whose bottom is at 390.
            m_tabControl.Size = new Size(m_modulPanel.Width - 16, m_iHeightTabControl + 50);

            m_buttonShowCustomer.Left = 10;
            // The shared buttons sit 10 pixels above the computed height, lined up to the right of
            // one another with 15-pixel gaps.
            m_buttonShowCustomer.Top = m_iHeightTabControl - 10;

            m_buttonChangeSystem.Left = m_buttonShowCustomer.Right + 15;
            m_buttonChangeSystem.Top = m_buttonShowCustomer.Top;

            m_buttonDataSheet.Left = m_buttonChangeSystem.Right + 15;
            m_buttonDataSheet.Top = m_buttonShowCustomer.Top;

            m_tabControlData.Left = m_tabControl.Left;
            // The lower tab control fills the rest of the panel: its top is at 400 and its height
            // 600 − 400 − 10 = 190 in the example above.
            m_tabControlData.Top = m_tabControl.Bottom + 10;
            m_tabControlData.Width = m_tabControl.Width;
            m_tabControlData.Height = m_modulPanel.Height - m_tabControlData.Top - 10;

            m_dataListTask.Top = 5;
            m_dataListTask.Left = 10;
            m_dataListTask.Width = m_tabControlData.Width - 26;
            // Both lists leave 70 pixels below them for the button row: 190 − 5 − 70 = 115 high in
            // the example, with width 784 − 26 = 758.
            m_dataListTask.Height = m_tabControlData.Height - m_dataListTask.Top - 70;

            m_dataListMeasurement.Top = 5;
            m_dataListMeasurement.Left = 10;
            m_dataListMeasurement.Width = m_tabControlData.Width - 26;
            m_dataListMeasurement.Height = m_tabControlData.Height - m_dataListMeasurement.Top - 70;


            // The printable list and its view button copy the bounds of their normal counterparts,
            // so both measurement pages share one layout.
            m_dataListMeasPrint.Bounds = m_dataListMeasurement.Bounds;

            // Buttons sit 60 pixels above the bottom of the lower tab control, at 130 in the
            // example.
            int buttonTop = m_tabControlData.Height - 60;
            // The delete-measurement button is placed one NewTask button width plus 15 pixels to
            // the right of the view button.
            int buttonOffset = 15 + m_buttonNewTask.Width;

            m_buttonDisplayTask.Top = buttonTop;
            m_buttonDisplayTask.Left = 10;

            m_buttonNewTask.Top = m_buttonDisplayTask.Top;
            m_buttonNewTask.Left = m_buttonDisplayTask.Right + 15;

            m_buttonDeleteTask.Top = m_buttonDisplayTask.Top;
            m_buttonDeleteTask.Left = m_buttonNewTask.Right + 15;

            m_buttonViewMeasurement.Location = new Point(10, buttonTop);
            m_buttonDeleteMeasurement.Location = new Point(10 + buttonOffset, buttonTop);

            // CopyFormular and Connect get the same position; for a given program type only one of
            // them is on a page.
            m_buttonCopyFormular.Left = m_buttonDeleteMeasurement.Right + 15;
            m_buttonCopyFormular.Top = m_buttonViewMeasurement.Top;

            m_buttonConnect.Left = m_buttonDeleteMeasurement.Right + 15;
            m_buttonConnect.Top = m_buttonViewMeasurement.Top;

            m_buttonDisplayMeasPrint.Bounds = m_buttonViewMeasurement.Bounds;

            m_buttonDeleteMeasPrint.Top = m_buttonDisplayMeasPrint.Top;
            m_buttonDeleteMeasPrint.Left = m_buttonDisplayMeasPrint.Right + 15;

            m_buttonPrintMeasPrint.Top = m_buttonDisplayMeasPrint.Top;
            m_buttonPrintMeasPrint.Left = m_buttonDeleteMeasPrint.Right + 15;

            m_buttonPreviewMeasPrint.Top = m_buttonDisplayMeasPrint.Top;
            m_buttonPreviewMeasPrint.Left = m_buttonPrintMeasPrint.Right + 15;

            m_buttonPDFMeasPrint.Top = m_buttonDisplayMeasPrint.Top;
            m_buttonPDFMeasPrint.Left = m_buttonPreviewMeasPrint.Right + 15;
        }

        private void OnChangeSystemButtonClick(object sender, System.EventArgs e)
        {
            // Asks the host through OnLinkModul for the system list module.
            OnLinkModul(ModulIndex.ShowSystemList);
        }

        private void OnOtherSystemButtonClick(object sender, System.EventArgs e)
        {
            // Asks the host through OnLinkModul for the ShowCustomer module.
            OnLinkModul(ModulIndex.ShowCustomer);
        }

        private void OnDataSheet(object sender, EventArgs e)
        {
            // Opens the data sheet editor for the current system modally, owned by the module
            // panel.
            DataSheetEditDialog dialog = new DataSheetEditDialog(m_database, m_strActualSystemID, m_programType);
            dialog.ShowDialog(m_modulPanel);
        }

        private void OnChangeOwnerButtonClick(object sender, System.EventArgs e)
        {
            OnLinkModul(ModulIndex.ShowCustomerChange);
        }

        private void OnTaskSelectionChanged(object sender, TDataListSelectionEventArgs e)
        {
            // The selected row's fields arrive in the event's FieldList; an empty TaskID means no
            // row is selected.
            FieldList oneTaskDetails = e.FieldList;

            string taskID = oneTaskDetails.GetField("TaskID");

            // A non-empty ID becomes the current task used by the delete handler. On an empty ID
            // the previous task ID is kept, but the view and delete buttons are disabled. The host
            // is informed either way through OnTaskChanged.
            if (taskID.Length > 0)
            {
                m_strActualTaskID = taskID;
                m_buttonDisplayTask.Enabled = true;
                m_buttonDeleteTask.Enabled = true;
            }
            else
            {
                m_buttonDisplayTask.Enabled = false;
                m_buttonDeleteTask.Enabled = false;

            }

            OnTaskChanged(taskID);
        }

        private void OnNewTaskButtonClick(object sender, System.EventArgs e)
        {
            OnLinkModul(ModulIndex.NewTask);
        }

        private void OnDisplayTaskButtonClick(object sender, System.EventArgs e)
        {
            OnLinkModul(ModulIndex.ShowTask);
        }

        private void OnDeleteTaskButtonClick(object sender, System.EventArgs e)
        {
            // Nothing is deleted unless the user confirms the question; afterwards the task list
            // is reloaded for the current system.
            if (!Error.showQuestion(m_rm, 11010))
            {
                return;
            }

            // The row is removed by m_strActualTaskID, the last non-empty ID stored by the
            // selection handler.
            m_database.Delete("Task", "TaskID", m_strActualTaskID);
            m_dataListTask.DataSet = m_database.FillDataSet("SELECT * FROM TASK WHERE SystemID = '" + m_strActualSystemID.Replace("'", "''") + "'");
        }

        private void OnMeasPrintSelectionChanged(object sender, EventArgs e)
        {
            string meassurementID = String.Empty;

            // Button states depend on the selection count. None disables both buttons; one enables
            // both and reports its ID; several allow deleting but not viewing and report an empty
            // ID.
            switch (m_dataListMeasPrint.SelectedItems.Count)
            {
                case 0:
                    m_buttonDisplayMeasPrint.Enabled = false;
                    m_buttonDeleteMeasPrint.Enabled = false;
                    break;
                case 1:
                    ListViewItem item = m_dataListMeasPrint.SelectedItems[0];

                    meassurementID = item.Text;

                    m_buttonDisplayMeasPrint.Enabled = true;
                    m_buttonDeleteMeasPrint.Enabled = true;
                    break;
                default:
                    m_buttonDisplayMeasPrint.Enabled = false;
                    m_buttonDeleteMeasPrint.Enabled = true;
                    break;
            }

            OnMeasurementChanged(meassurementID);
        }

        private void OnMeasurementSelectionChanged(object sender, TDataListSelectionEventArgs e)
        {
            FieldList oneMeasurementDetails = e.FieldList;

            string meassurementID = oneMeasurementDetails.GetField("MeasurementID");
            string formularID = oneMeasurementDetails.GetField("FormularID");

            // CopyFormular needs exactly one row whose FormularID equals the localized yes written
            // into column 3. With several rows, only delete and Connect stay enabled, because
            // Connect combines all selected measurements.
            switch (m_dataListMeasurement.SelectedItems.Count)
            {
                case 0:
                    m_buttonViewMeasurement.Enabled = false;
                    m_buttonDeleteMeasurement.Enabled = false;
                    m_buttonCopyFormular.Enabled = false;
                    m_buttonConnect.Enabled = false;
                    break;

                case 1:
                    m_buttonViewMeasurement.Enabled = true;
                    m_buttonDeleteMeasurement.Enabled = true;
                    m_buttonCopyFormular.Enabled = (formularID == Localize.GetText(m_rm, "yes"));
                    m_buttonConnect.Enabled = true;
                    break;

                default:
                    m_buttonViewMeasurement.Enabled = false;
                    m_buttonDeleteMeasurement.Enabled = true;
                    m_buttonCopyFormular.Enabled = false;
                    m_buttonConnect.Enabled = true;
                    break;
            }

            OnMeasurementChanged(meassurementID);
        }

        private void OnViewMeasurementButtonClick(object sender, System.EventArgs e)
        {
            // Opens the measurement module through OnLinkModul; no measurement ID is passed here.
            OnLinkModul(ModulIndex.ShowMeasurement);
        }

        private void OnDeleteMeasurementButtonClick(object sender, System.EventArgs e)
        {
            // The confirmation text differs for one and for several selected rows, and a refusal
            // returns before anything is deleted.
            if (m_dataListMeasurement.SelectedItems.Count > 1)
            {
                if (!Error.showQuestion(m_modulPanel, m_rm, 11020))
                {
                    return;
                }
            }
            else
            {
                if (!Error.showQuestion(m_modulPanel, m_rm, 11011))
                {
                    return;
                }
            }

            Measurement measurement = new Measurement(m_database);

            // Each selected ID is deleted separately; a failure shows an error and the loop
            // continues with the next row.
            for (int i = 0; i < m_dataListMeasurement.SelectedItems.Count; i++)
            {
                string delMeasurementID = m_dataListMeasurement.SelectedItems[i].Text;

                if (!measurement.Delete(delMeasurementID))
                {
                    Error.showError(m_modulPanel, m_rm, 11012);
                }
            }

            // After deleting, the list is reloaded and column 3 is relabelled yes or no by whether
            // a form ID exists.
            m_dataListMeasurement.DataSet = m_database.FillDataSet("SELECT MeasurementID, MeasureTime, Type, FormularID FROM Measurement WHERE SystemID = '" + m_strActualSystemID.Replace("'", "''") + "'");
            for (int i = 0; i < m_dataListMeasurement.Items.Count; i++)
            {
                m_dataListMeasurement.Items[i].SubItems[3].Text = Localize.GetText(m_rm, m_dataListMeasurement.Items[i].SubItems[3].Text.Length == 0 ? "no" : "yes");
            }
        }

        private void OnCopyFormButton(object sender, EventArgs e)
        {
            // Copying needs exactly one selected row, but the form itself is looked up by
            // m_strActualMeasurementID as set by the host.
            if (m_dataListMeasurement.SelectedItems.Count != 1)
            {
                return;
            }

            Measurement measurement = new Measurement(m_database);

            string formularPath = measurement.GetFormularID(m_strActualMeasurementID);
            Formular formular = new Formular(m_database);
            FieldList formularDetails = new FieldList();
            // formularDetails is passed in here, pruned below and written as the new form's data;
            // the returned formularOrgDetails supplies the template name.
            FieldList formularOrgDetails = formular.GetFormularDetails(formularPath, false, formularDetails);
            TReport editReport = new TReport(m_database);
            editReport.ReadTemplate(formularOrgDetails.GetField("Template"), ReportType.Formular, m_programType);

            // Check-box and list-selection fields whose Copy flag is off are removed, so their
            // values are not carried into the copy; fields of other types are always kept.
            foreach (TReportField field in editReport.ReportFields)
            {
                if (field.Type == TReportFieldType.BoolCheck || field.Type == TReportFieldType.ListSelect)
                {
                    if (!field.Copy)
                    {
                        formularDetails.RemoveField(field.FieldID);
                    }
                }
			}

			CopyFormDialog dialog = new CopyFormDialog(m_database);
            dialog.Template = formularOrgDetails.GetField("Template");
			// Cancelling the dialog ends the copy before anything is written.
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string formularNewPath = dialog.FormularID;

			// The field data is written under the new form ID chosen in the dialog.
			formular.WriteData(formularNewPath, formularDetails);

			string dirname = m_database.Directory;
			// Companion files are named T plus the form ID padded with zeros to eight digits. Form
			// ID 42 gives T00000042.xml and T00000042.bmp in the database directory.
			string filenameM = dirname + "\\T" + formularPath.PadLeft(8, '0') + ".xml";
			string filenameBmp = dirname + "\\T" + formularPath.PadLeft(8, '0') + ".bmp";
			string filenameNewM = dirname + "\\T" + formularNewPath.PadLeft(8, '0') + ".xml";
			string filenameNewBmp = dirname + "\\T" + formularNewPath.PadLeft(8, '0') + ".bmp";
			// Each file is copied only if it exists and overwrites any existing target. A failing
			// copy shows a message box with both paths, and the method goes on.
			try
			{
				if (File.Exists(filenameM))
				{
					File.Copy(filenameM, filenameNewM, true);
				}
			}
			catch
			{
				MessageBox.Show("copy failed " + filenameM + " " + filenameNewM);
			}

			try
			{
				if (File.Exists(filenameBmp))
				{
					File.Copy(filenameBmp, filenameNewBmp, true);
				}
			}
			catch
			{
				MessageBox.Show("copy failed " + filenameBmp + " " + filenameNewBmp);
			}

			FormEditDialog formEditDialog;
			// If the user agrees, the new form opens in the form editor.
			if (Error.showQuestion(m_rm, 11022))
			{
                formEditDialog = new FormEditDialog(m_database, formularNewPath, m_programType);
                formEditDialog.ShowDialog(m_modulPanel);
			}
        }

        /// <summary>
        /// Combines every selected measurement into one new measurement record and one protocol
        /// file in two passes: first collecting times and type, then merging the protocols' columns
        /// and rows.
        /// </summary>
        private void OnConnectClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            Config config = new Config(m_database);

            CombineProtocol combine = new CombineProtocol();
            DataTable table = new DataTable("Combine");

            // Column 0 of the combined table holds the time stamps; all channel columns are added
            // below, matched by caption.
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns[0].Caption = "DateTime";

            // ID holen:
            Measurement measurement = new Measurement(m_database);
            // The new measurement ID is taken before reading; it names both the database record
            // and the protocol file.
            string combineID = measurement.GetNextMeasurementID();

            DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);

            // Start begins at MaxValue and end at MinValue, so the first parsed time replaces
            // each. The result is the earliest MeasureTime and the latest EndTime over the
            // selection, with unparsable times skipped.
            DateTime startDateTime = DateTime.MaxValue;
            DateTime endDateTime = DateTime.MinValue;

            // The combined record takes the type of the last selected measurement whose Type
            // parses as an integer; this initial value applies only when none parses.
            int measTypeCombine = 3000;

            for (int i = 0; i < m_dataListMeasurement.SelectedItems.Count; i++)
            {
                string measurementID = m_dataListMeasurement.SelectedItems[i].Text;
                FieldList details = measurement.GetMeasurementDetails(measurementID, config.CheckMeasurementSignature, false);

                DateTime startDT = DateTime.MaxValue;
                DateTime endDT = DateTime.MinValue;

                try
                {
                    startDT = DateTime.Parse(details.GetField("MeasureTime"), DateTimeFormatInfo.CurrentInfo);
                    if (startDT < startDateTime)
                    {
                        startDateTime = startDT;
                    }
                }
                catch
                {
                }
                try
                {
                    endDT = DateTime.Parse(details.GetField("EndTime"), DateTimeFormatInfo.CurrentInfo);
                    if (endDT > endDateTime)
                    {
                        endDateTime = endDT;
                    }
                }
                catch
                {
                }
                try
                {
                    measTypeCombine = System.Convert.ToInt32(details.GetField("Type"));
                }
                catch
                {
                }
            }

            // Insert Combine
            FieldList fieldList = new FieldList();
            // Start and end are stored in the current culture's general date/time format.
            fieldList.AddField("MeasurementID", combineID);
            fieldList.AddField("SystemID", m_strActualSystemID);
            fieldList.AddField("MeasureTime", startDateTime.ToString("G"));
            fieldList.AddField("EndTime", endDateTime.ToString("G"));
            // EasyKool always writes a fixed type; other program types write the type found above.
            if (m_programType == ProgramType.EasyKool)
            {
                fieldList.AddField("Type", "5000");
            }
            else
            {
                fieldList.AddField("Type", "" + measTypeCombine);
            }

            // If the insert fails, the error is shown and no protocol is read or written.
            DatabaseError retValue = measurement.Insert(fieldList, string.Empty);
            if (retValue != DatabaseError.OK)
            {
                MessageBox.Show(retValue.ToString());
                Error.showError(m_modulPanel, m_rm, 20001);
                return;
            }

            // Messungen lesen
            FieldList measTypeNames = MeasureTypes.TranslateNames(m_database, m_programType);
            // In the second pass, each selected measurement's protocol file is read: M plus its ID
            // padded to eight digits with .XML, so measurement 7 reads M00000007.XML. The
            // translated name of its measurement type is passed along.
            for (int i = 0; i < m_dataListMeasurement.SelectedItems.Count; i++)
            {
                string measurementID = m_dataListMeasurement.SelectedItems[i].Text;
                FieldList details = measurement.GetMeasurementDetails(measurementID, config.CheckMeasurementSignature, false);

                string measType = details.GetField("Type");
                string filename = m_database.Directory + "\\M" + measurementID.PadLeft(8, '0') + ".XML";

                DataTable dtCh = combine.ReadProtocol(filename, string.Empty, measTypeNames.GetField(measType));
                // Special-Spalten zuerst anlegen:
                for (int i2 = 1; i2 < dtCh.Columns.Count; i2++)
                {
                    // Captions containing $special are added to the combined table first, each
                    // caption only once. New columns are named Column plus their index and carry
                    // the caption used for matching.
                    string chColumn = dtCh.Columns[i2].Caption;
                    if (chColumn.Contains("$special"))
                    {
                        bool columnFound = false;
                        for (int comColumn = 1; comColumn < table.Columns.Count; comColumn++)
                        {
                            string comCaption = table.Columns[comColumn].Caption;
                            if (comCaption == chColumn)
                            {
                                columnFound = true;
                                break;
                            }
                        }
                        if (!columnFound)
                        {
                            int colNbr = table.Columns.Count;
                            table.Columns.Add("Column" + colNbr.ToString(), typeof(string));
                            table.Columns[colNbr].Caption = chColumn;
                        }
                    }
                }
                // The remaining captions are then added the same way. A first protocol with "a
                // $special" and "p1" yields Column1 and Column2; a second protocol with "p1" and
                // "t1" adds only Column3 for "t1".
                for (int i2 = 1; i2 < dtCh.Columns.Count; i2++)
                {
                    string chColumn = dtCh.Columns[i2].Caption;
                    if (!chColumn.Contains("$special"))
                    {
                        bool columnFound = false;
                        for (int comColumn = 1; comColumn < table.Columns.Count; comColumn++)
                        {
                            string comCaption = table.Columns[comColumn].Caption;
                            if (comCaption == chColumn)
                            {
                                columnFound = true;
                                break;
                            }
                        }
                        if (!columnFound)
                        {
                            int colNbr = table.Columns.Count;
                            table.Columns.Add("Column" + colNbr.ToString(), typeof(string));
                            table.Columns[colNbr].Caption = chColumn;
                        }
                    }
                }

                // Each source row becomes one combined row: the time goes to column 0, and every
                // value goes to the column with the same caption. Columns this protocol lacks stay
                // empty in that row, and rows are appended in selection order.
                for (int rowNbr = 0; rowNbr < dtCh.Rows.Count; rowNbr++)
                {
                    DataRow newRow = table.NewRow();
                    DataRow chRow = dtCh.Rows[rowNbr];
                    newRow[0] = chRow[0];
                    for (int i2 = 1; i2 < dtCh.Columns.Count; i2++)
                    {
                        string chColumn = dtCh.Columns[i2].Caption;

                        for (int comColumn = 0; comColumn < table.Columns.Count; comColumn++)
                        {
                            if (table.Columns[comColumn].Caption == chColumn)
                            {
                                newRow[comColumn] = chRow[i2];
                                break;
                            }
                        }
                    }

                    table.Rows.Add(newRow);
                }
            }

            // The combined table is written to the protocol file named after the new ID. The host
            // is then told about the new measurement, and the list is reloaded.
            string filenameWriteTo = m_database.Directory + "\\M" + combineID.PadLeft(8, '0') + ".XML";
            combine.WriteProtocol(m_database, table, filenameWriteTo, combineID, true);

            OnMeasurementChanged(combineID);
            m_dataListMeasurement.DataSet = m_database.FillDataSet("SELECT MeasurementID, MeasureTime, Type, FormularID FROM Measurement WHERE SystemID = '" + m_strActualSystemID.Replace("'", "''") + "'");

            Cursor.Current = Cursors.Default;
        }

        private void OnDeleteMeasPrintButtonClick(object sender, System.EventArgs e)
        {
            // Uses the same confirmation and per-row deletion as the normal measurement list,
            // driven by the printable list's selection.
            if (m_dataListMeasPrint.SelectedItems.Count > 1)
            {
                if (!Error.showQuestion(m_modulPanel, m_rm, 11020))
                {
                    return;
                }
            }
            else
            {
                if (!Error.showQuestion(m_modulPanel, m_rm, 11011))
                {
                    return;
                }
            }

            Measurement measurement = new Measurement(m_database);

            for (int i = 0; i < m_dataListMeasPrint.SelectedItems.Count; i++)
            {
                string delMeasurementID = m_dataListMeasPrint.SelectedItems[i].Text;

                if (!measurement.Delete(delMeasurementID))
                {
                    Error.showError(m_modulPanel, m_rm, 11012);
                }
            }

            // The normal list is reloaded first, then the printable list is rebuilt from it with
            // fresh combo boxes, so every print choice returns to no printing.
            m_dataListMeasurement.DataSet = m_database.FillDataSet("SELECT MeasurementID, MeasureTime, Type FROM Measurement WHERE SystemID = '" + m_strActualSystemID.Replace("'", "''") + "' ORDER BY MeasureTime ASC");
            m_dataListMeasPrint.Items.Clear();
            for (int i = 0; i < m_dataListMeasurement.Items.Count; i++)
            {
                ListViewItem item = m_dataListMeasurement.Items[i];

                ComboBox combobox = new ComboBox();
                combobox.Items.Add(Localize.GetText(m_rm, "Print.NoPrinting.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.LeakTest.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Evacuation.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Pressures.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Superheating.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Subcooling.Text"));
                combobox.Items.Add(Localize.GetText(m_rm, "Print.Temperatures.Text"));
                combobox.SelectedIndex = 0;

                ListViewItem liPrint = new ListViewItem();
                liPrint.Text = item.Text;

                liPrint.SubItems.Add(item.SubItems[1]);
                liPrint.SubItems.Add(item.SubItems[2]);
                m_dataListMeasPrint.Items.Add(liPrint);
                m_dataListMeasPrint.AddEmbeddedControl(combobox, 3, i, DockStyle.Fill);
            }
        }

        private void OnPreviewMeasProtocol(object sender, System.EventArgs e)
        {
            // Preview is type 1, PDF is 2 and printing is 0 in ShowReport's final switch.
            ShowReport(1);
        }

        private void OnPDFMeasProtocol(object sender, System.EventArgs e)
        {
            ShowReport(2);
        }

        private void OnPrintMeasProtocol(object sender, System.EventArgs e)
        {
            ShowReport(0);
        }

        /// <summary>
        /// Builds one field list for the report template from owner, system, refrigerant unit,
        /// customer, date and localized labels. For each printable row with a section chosen, it
        /// parses that measurement's protocol and adds values from its first, middle and last rows.
        /// It then prints, previews or saves a PDF according to iType.
        /// </summary>
        private void ShowReport(int iType)
        {
            FieldList[] fieldLists = new FieldList[1];
            fieldLists[0] = new FieldList();

            Config config = new Config(m_database);
            config.FillOwnerData(fieldLists[0]);

            DalmeRex.HeatingSystem heatingSystem = new DalmeRex.HeatingSystem(m_database);
            heatingSystem.FillSystemData(m_strActualSystemID, fieldLists[0], false);
            // The refrigerant unit follows the same preference codes as in Activate; only its name
            // is passed to the report.
            Units unitRefrigerant = Units.Kg;
            string preferedRefrigerant = config.PreferedRefrigerant;
            if (preferedRefrigerant == "1")
            {
                unitRefrigerant = Units.Lb;
            }
            if (preferedRefrigerant == "2")
            {
                unitRefrigerant = Units.Ounce;
            }
            if (preferedRefrigerant == "3")
            {
                unitRefrigerant = Units.Gramm;
            }
            fieldLists[0].AddField("UnitRefrigerant", UnitConv.GetName(unitRefrigerant));

            DalmeRex.Customer customer = new DalmeRex.Customer(m_database);
            customer.FillCustomerData(m_strActualCustomerID, fieldLists[0], false);

            // The current date is added as a short date in the current culture.
            fieldLists[0].AddField("ActualDate", System.DateTime.Now.ToString("d", DateTimeFormatInfo.CurrentInfo));

            // Localized label texts are passed as fields so the template can print them by name.
            fieldLists[0].AddField("Print.MeasurementProtocol", Localize.GetText(m_rm, "Print.MeasurementProtocol"));
            fieldLists[0].AddField("Print.TestingCompany", Localize.GetText(m_rm, "Print.TestingCompany"));
            fieldLists[0].AddField("Print.Operator", Localize.GetText(m_rm, "Print.Operator"));
            fieldLists[0].AddField("Print.Plant", Localize.GetText(m_rm, "Print.Plant"));
            fieldLists[0].AddField("Print.Comment", Localize.GetText(m_rm, "Print.Comment"));
            fieldLists[0].AddField("Print.TheExpert", Localize.GetText(m_rm, "Print.TheExpert"));
            fieldLists[0].AddField("Print.TheOperator", Localize.GetText(m_rm, "Print.TheOperator"));
            fieldLists[0].AddField("Print.Date", Localize.GetText(m_rm, "Print.Date"));
            fieldLists[0].AddField("Print.Signature", Localize.GetText(m_rm, "Print.Signature"));
            fieldLists[0].AddField("Print.Temperatures", Localize.GetText(m_rm, "Print.Temperatures"));
            fieldLists[0].AddField("Print.DateTime", Localize.GetText(m_rm, "Print.DateTime"));
            fieldLists[0].AddField("Print.MeasurementLocation", Localize.GetText(m_rm, "Print.MeasurementLocation"));
            fieldLists[0].AddField("Print.Comment", Localize.GetText(m_rm, "Print.Comment"));
            fieldLists[0].AddField("Print.ProbeType", Localize.GetText(m_rm, "Print.ProbeType"));
            fieldLists[0].AddField("Print.Temperature", Localize.GetText(m_rm, "Print.Temperature"));
            fieldLists[0].AddField("Print.LeakTest", Localize.GetText(m_rm, "Print.LeakTest"));
            fieldLists[0].AddField("Print.Medium", Localize.GetText(m_rm, "Print.Medium"));
            fieldLists[0].AddField("Print.PressurePabs", Localize.GetText(m_rm, "Print.PressurePabs"));
            fieldLists[0].AddField("Print.AmbientTemperature", Localize.GetText(m_rm, "Print.AmbientTemperature"));
            fieldLists[0].AddField("Print.Evacuation", Localize.GetText(m_rm, "Print.Evacuation"));
            fieldLists[0].AddField("Print.Target", Localize.GetText(m_rm, "Print.Target"));
            fieldLists[0].AddField("Print.toWater", Localize.GetText(m_rm, "Print.toWater"));
            fieldLists[0].AddField("Print.Pressures", Localize.GetText(m_rm, "Print.Pressures"));
            fieldLists[0].AddField("Print.MeasurePointBlue", Localize.GetText(m_rm, "Print.MeasurePointBlue"));
            fieldLists[0].AddField("Print.MeasurePointRed", Localize.GetText(m_rm, "Print.MeasurePointRed"));
            fieldLists[0].AddField("Print.Superheating", Localize.GetText(m_rm, "Print.Superheating"));
            fieldLists[0].AddField("Print.Subcooling", Localize.GetText(m_rm, "Print.Subcooling"));
            fieldLists[0].AddField("Print.Allocation", Localize.GetText(m_rm, "Print.Allocation"));
            fieldLists[0].AddField("Print.ActualTemperature", Localize.GetText(m_rm, "Print.ActualTemperature"));
            fieldLists[0].AddField("Print.Difference", Localize.GetText(m_rm, "Print.Difference"));

            // Channel identifiers are localized resource strings; they are matched against the
            // second word of each protocol column caption.
            string sPRESS_LIQUEFIER = Localize.GetText(m_rm, "IDS_PRESS_LIQUEFIER");
            string sPRESS_VAPORIZER = Localize.GetText(m_rm, "IDS_PRESS_VAPORIZER");
            string sPRESS_EVACUATION = Localize.GetText(m_rm, "IDS_PRESS_EVACUATION");
            string sTEMP_LIQUEFIER = Localize.GetText(m_rm, "IDS_TEMP_LIQUEFIER");
            string sTEMP_DEWPOINT = Localize.GetText(m_rm, "IDS_TEMP_DEWPOINT");
            string sTEMP_BUBBLEPOINT = Localize.GetText(m_rm, "IDS_TEMP_BUBBLEPOINT");
            string sTEMP_VAPORIZER = Localize.GetText(m_rm, "IDS_TEMP_VAPORIZER");
            string sTEMP_SUPERHEATING = Localize.GetText(m_rm, "IDS_TEMP_SUPERHEATING");
            string sTEMP_SUBHEATING = Localize.GetText(m_rm, "IDS_TEMP_SUPERCOOLING");

            Measurement measurement = new Measurement(m_database);

            for (int i = 0; i < m_dataListMeasPrint.Items.Count; i++)
            {
                // The cast relies on column 3 of row i holding the ComboBox added when the row was
                // built.
                ComboBox combobox = (ComboBox)m_dataListMeasPrint.GetEmbeddedControl(3, i);

                if (combobox.SelectedIndex != 0)
                {
                    string curMeasrmtID = m_dataListMeasPrint.Items[i].Text;
                    FieldList details = measurement.GetMeasurementDetails(curMeasrmtID, config.CheckMeasurementSignature, false);

                    // FillDataTable replaces m_dataTable with this measurement's protocol, and the
                    // lookups below read only that table.
                    FillDataTable(details.GetField("Protocol"));

                    // An empty protocol adds no fields for this row.
                    if (m_dataTable.Rows.Count != 0)
                    {
                        int firstRow = 0;
                        int lastRow = m_dataTable.Rows.Count - 1;
                        // Integer division picks the middle sample. Seven rows give rows 0, 3 and
                        // 6; two rows give 0, 0 and 1; a single row uses row 0 three times.
                        int centerRow = lastRow / 2;

                        // Column 0 holds the time text written by FillDataTable; the "as string"
                        // cast yields null for an empty cell.
                        string dateTime1 = m_dataTable.Rows[firstRow][0] as string;
                        string dateTime2 = m_dataTable.Rows[centerRow][0] as string;
                        string dateTime3 = m_dataTable.Rows[lastRow][0] as string;

                        switch (combobox.SelectedIndex)
                        {
                            case 1: // Dichtheitsprüfung
                                {
                                    string leakPrsMin = ExtractData(firstRow, sPRESS_LIQUEFIER);
                                    string leakPrsMax = ExtractData(lastRow, sPRESS_LIQUEFIER);
                                    string leakTempMin = ExtractData(firstRow, sTEMP_LIQUEFIER);
                                    string leakTempMax = ExtractData(lastRow, sTEMP_LIQUEFIER);

                                    fieldLists[0].AddField("LeakTestDate1", dateTime1);
                                    fieldLists[0].AddField("LeakTestDate2", dateTime2);
                                    fieldLists[0].AddField("LeakTestDate3", dateTime3);
                                    fieldLists[0].AddField("LeakTestPressureVal1", ExtractData(firstRow, sPRESS_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestPressureVal2", ExtractData(centerRow, sPRESS_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestPressureVal3", ExtractData(lastRow, sPRESS_LIQUEFIER));
                                    // Differences are first-row minus last-row values, formatted
                                    // with as many decimals as the first value has. "2.50" and
                                    // "2.10" give "0.40" in a culture using a point.
                                    fieldLists[0].AddField("LeakTestPressureDiff", GetDifference(leakPrsMin, leakPrsMax));
                                    fieldLists[0].AddField("LeakTestPressureUnit", ExtractUnit(sPRESS_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestTempVal1", ExtractData(firstRow, sTEMP_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestTempVal2", ExtractData(centerRow, sTEMP_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestTempVal3", ExtractData(lastRow, sTEMP_LIQUEFIER));
                                    fieldLists[0].AddField("LeakTestTempDiff", GetDifference(leakTempMin, leakTempMax));
                                    fieldLists[0].AddField("LeakTestTempUnit", ExtractUnit(sTEMP_LIQUEFIER));
                                    break;
                                }
                            case 2: // evakuieren
                                fieldLists[0].AddField("EvacuationDate1", dateTime1);
                                fieldLists[0].AddField("EvacuationDate2", dateTime2);
                                fieldLists[0].AddField("EvacuationDate3", dateTime3);
                                fieldLists[0].AddField("EvacuationPressureVal1", ExtractData(firstRow, sPRESS_EVACUATION));
                                fieldLists[0].AddField("EvacuationPressureVal2", ExtractData(centerRow, sPRESS_EVACUATION));
                                fieldLists[0].AddField("EvacuationPressureVal3", ExtractData(lastRow, sPRESS_EVACUATION));
                                // Evacuation temperature uses the fixed channel name t2 instead of
                                // a resource string.
                                fieldLists[0].AddField("EvacuationTemperatureVal1", ExtractData(firstRow, "t2"));
                                fieldLists[0].AddField("EvacuationTemperatureVal2", ExtractData(centerRow, "t2"));
                                fieldLists[0].AddField("EvacuationTemperatureVal3", ExtractData(lastRow, "t2"));
                                fieldLists[0].AddField("EvacuationTempH2OVal1", ExtractData(firstRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("EvacuationTempH2OVal2", ExtractData(centerRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("EvacuationTempH2OVal3", ExtractData(lastRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("EvacuationPressureUnit", ExtractUnit(sPRESS_EVACUATION));
                                fieldLists[0].AddField("EvacuationTemperatureUnit", ExtractUnit("t2"));
                                fieldLists[0].AddField("EvacuationTempH2OUnit", ExtractUnit(sTEMP_DEWPOINT));
                                break;
                            case 3: // Pressures
                                fieldLists[0].AddField("PressuresDate1", dateTime1);
                                fieldLists[0].AddField("PressuresDate2", dateTime2);
                                fieldLists[0].AddField("PressuresDate3", dateTime3);
                                fieldLists[0].AddField("PressuresPoVal1", ExtractData(firstRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("PressuresPoVal2", ExtractData(centerRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("PressuresPoVal3", ExtractData(lastRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("PressuresPcVal1", ExtractData(firstRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("PressuresPcVal2", ExtractData(centerRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("PressuresPcVal3", ExtractData(lastRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("PressuresToVal1", ExtractData(firstRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("PressuresToVal2", ExtractData(centerRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("PressuresToVal3", ExtractData(lastRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("PressuresTcVal1", ExtractData(firstRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("PressuresTcVal2", ExtractData(centerRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("PressuresTcVal3", ExtractData(lastRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("PressuresPoUnit", ExtractUnit(sPRESS_VAPORIZER));
                                fieldLists[0].AddField("PressuresPcUnit", ExtractUnit(sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("PressuresToUnit", ExtractUnit(sTEMP_DEWPOINT));
                                fieldLists[0].AddField("PressuresTcUnit", ExtractUnit(sTEMP_BUBBLEPOINT));
                                break;
                            case 4: // Superheating
                                fieldLists[0].AddField("SuperheatingDate1", dateTime1);
                                fieldLists[0].AddField("SuperheatingDate2", dateTime2);
                                fieldLists[0].AddField("SuperheatingDate3", dateTime3);
                                fieldLists[0].AddField("SuperheatingPressureVal1", ExtractData(firstRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingPressureVal2", ExtractData(centerRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingPressureVal3", ExtractData(lastRow, sPRESS_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingPressureUnit", ExtractUnit(sPRESS_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingTemp1Val1", ExtractData(firstRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("SuperheatingTemp1Val2", ExtractData(centerRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("SuperheatingTemp1Val3", ExtractData(lastRow, sTEMP_DEWPOINT));
                                fieldLists[0].AddField("SuperheatingTemp1Unit", ExtractUnit(sTEMP_DEWPOINT));
                                fieldLists[0].AddField("SuperheatingTemp2Val1", ExtractData(firstRow, sTEMP_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingTemp2Val2", ExtractData(centerRow, sTEMP_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingTemp2Val3", ExtractData(lastRow, sTEMP_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingTemp2Unit", ExtractUnit(sTEMP_VAPORIZER));
                                fieldLists[0].AddField("SuperheatingTemp3Val1", ExtractData(firstRow, sTEMP_SUPERHEATING));
                                fieldLists[0].AddField("SuperheatingTemp3Val2", ExtractData(centerRow, sTEMP_SUPERHEATING));
                                fieldLists[0].AddField("SuperheatingTemp3Val3", ExtractData(lastRow, sTEMP_SUPERHEATING));
                                fieldLists[0].AddField("SuperheatingTemp3Unit", ExtractUnit(sTEMP_SUPERHEATING));
                                break;
                            case 5: // Subcooling
                                fieldLists[0].AddField("SubcoolingDate1", dateTime1);
                                fieldLists[0].AddField("SubcoolingDate2", dateTime2);
                                fieldLists[0].AddField("SubcoolingDate3", dateTime3);
                                fieldLists[0].AddField("SubcoolingPressureVal1", ExtractData(firstRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingPressureVal2", ExtractData(centerRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingPressureVal3", ExtractData(lastRow, sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingPressureUnit", ExtractUnit(sPRESS_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingTemp1Val1", ExtractData(firstRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("SubcoolingTemp1Val2", ExtractData(centerRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("SubcoolingTemp1Val3", ExtractData(lastRow, sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("SubcoolingTemp1Unit", ExtractUnit(sTEMP_BUBBLEPOINT));
                                fieldLists[0].AddField("SubcoolingTemp2Val1", ExtractData(firstRow, sTEMP_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingTemp2Val2", ExtractData(centerRow, sTEMP_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingTemp2Val3", ExtractData(lastRow, sTEMP_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingTemp2Unit", ExtractUnit(sTEMP_LIQUEFIER));
                                fieldLists[0].AddField("SubcoolingTemp3Val1", ExtractData(firstRow, sTEMP_SUBHEATING));
                                fieldLists[0].AddField("SubcoolingTemp3Val2", ExtractData(centerRow, sTEMP_SUBHEATING));
                                fieldLists[0].AddField("SubcoolingTemp3Val3", ExtractData(lastRow, sTEMP_SUBHEATING));
                                fieldLists[0].AddField("SubcoolingTemp3Unit", ExtractUnit(sTEMP_SUBHEATING));
                                break;
                            case 6: // Temperatures
                                // Uses the first of t1, t2 and t3 that has a captioned column with
                                // a unit. If none is found, the lookups use t3 and return empty
                                // strings.
                                string unit = "t1";
                                string tmpUnit = ExtractUnit(unit);
                                if (tmpUnit.Length == 0)
                                {
                                    unit = "t2";
                                    tmpUnit = ExtractUnit(unit);
                                }
                                if (tmpUnit.Length == 0)
                                {
                                    unit = "t3";
                                    tmpUnit = ExtractUnit(unit);
                                }

                                fieldLists[0].AddField("TemperaturesDate1", dateTime1);
                                fieldLists[0].AddField("TemperaturesDate2", dateTime2);
                                fieldLists[0].AddField("TemperaturesDate3", dateTime3);
                                fieldLists[0].AddField("TemperaturesVal1", ExtractData(firstRow, unit));
                                fieldLists[0].AddField("TemperaturesVal2", ExtractData(centerRow, unit));
                                fieldLists[0].AddField("TemperaturesVal3", ExtractData(lastRow, unit));
                                fieldLists[0].AddField("TemperaturesUnit", ExtractUnit(unit));
                                break;
                        }
                    }
                }
            }

            string filename = String.Empty;

            // For a PDF the target file is chosen here. Cancelling returns after the protocols
            // were parsed but before any report is produced.
            if (iType == 2)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.AddExtension = true;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.ValidateNames = true;
                saveFileDialog.Filter = Localize.GetText(m_rm, "PDFFile") + " (*.pdf) | *.pdf";

                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                filename = saveFileDialog.FileName;
            }

            TReport report = new TReport(m_database);
            // The fixed template name is loaded for the current program type; if loading fails, a
            // message is shown and nothing is output.
            if (!report.ReadTemplate("MeasureData.5998", ReportType.Standard, m_programType))
            {
                MessageBox.Show("Fehler im Report");
                return;
            }
            report.Ranges = null;

            // 0 prints, 1 previews, and 2 writes the PDF file chosen above; other values output
            // nothing.
            switch (iType)
            {
                case 0:
                    report.Print(fieldLists, null, false);
                    break;
                case 1:
                    report.PreviewDialog(fieldLists, null);
                    break;
                case 2:
                    PDFWriter pdfWriter = new PDFWriter(report);
                    pdfWriter.SavePDF(fieldLists, null, filename);
                    break;
                default:
                    break;
            }

            // If the template met fields it did not yet define, it is saved again as a standard
            // report.
            if (report.NewFieldsFound)
            {
                report.SaveTemplate(ReportType.Standard, null);
            }
        }

        /// <summary>
        /// Finds the first column whose caption, after Unicode.VisibleChars, is exactly two
        /// space-separated words with the second equal to strIdent, and returns that cell of row
        /// iRow. Caption "bar pc" matches "pc"; a caption without a unit or with more words never
        /// matches, and the result is then empty.
        /// </summary>
        private string ExtractData(int iRow, string strIdent)
        {
            for (int x = 0; x < m_dataTable.Columns.Count; x++)
            {
                string strCol = Unicode.VisibleChars(m_dataTable.Columns[x].Caption);
                string[] strSplit = strCol.Split(' ');
                if (strSplit.Length == 2 && strSplit[1] == strIdent)
                {
                    return m_dataTable.Rows[iRow][x] as String;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same caption match as ExtractData but returns the first word, the unit: caption
        /// "bar pc" gives "bar" for "pc".
        /// </summary>
        private string ExtractUnit(string strIdent)
        {
            for (int x = 0; x < m_dataTable.Columns.Count; x++)
            {
                string strCol = Unicode.VisibleChars(m_dataTable.Columns[x].Caption);
                string[] strSplit = strCol.Split(' ');
                if (strSplit.Length == 2 && strSplit[1] == strIdent)
                {
                    return strSplit[0];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts decimals after the current culture's decimal separator in the first value only.
        /// Both values are converted with the current culture, and the difference is formatted with
        /// that many decimals. Any conversion error, including an empty value or one starred by
        /// FillDataTable, returns an empty string.
        /// </summary>
        private string GetDifference(string strVal1, string strVal2)
        {
            try
            {
                int decimals = 0;
                // In "2,50", the separator at index 1 with length 4 gives 4 − 1 − 1 = 2 decimals.
                // With "2,1" as the second value, the result is "0,40".
                int decSepIndex = strVal1.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                if (decSepIndex >= 0)
                {
                    decimals = -decSepIndex + strVal1.Length - 1;
                }

                float firstVal = System.Convert.ToSingle(strVal1);
                float secondVal = System.Convert.ToSingle(strVal2);

                float difference = firstVal - secondVal;
                return difference.ToString("F" + decimals);
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Parses protocol XML text into m_dataTable. A Channels count creates the channel columns,
        /// and ChannelInfo elements set their captions from the Unit and Name text inside them.
        /// Each Mn element becomes a row, its Chn children fill the columns in order, and Time goes
        /// to column 0. Text nodes only store the latest text; every assignment happens on end
        /// elements.
        /// </summary>
        private void FillDataTable(string strProtocol)
        {
            m_dataTable = new DataTable();
            // Column 0 is named from resources; channel columns are added later, when Channels
            // closes.
            m_dataTable.Columns.Add(m_rm.GetString("Column.DateTime.Text"), typeof(string));

            // Counters for the next expected row element (M1, M2, …), value element (Ch1, Ch2, …)
            // and caption element (ChannelInfo1, …). Each advances only when its current element
            // closes, so these elements must come in sequence.
            int iRowNr = 1;
            int iColumNr2 = 1;
            int iColumNr3 = 1;
            bool bDiluted = false;
            string strValue = string.Empty;
            string chID = "M1";
            string chDataID = string.Empty;
            string strColumnInfoID = "ChannelInfo1";
            string curValue = string.Empty;
            string unit = string.Empty;
            DataRow newRow = null;
            StringReader stringR = new StringReader(strProtocol);

            try
            {
                XmlTextReader reader = new XmlTextReader(stringR);
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the protocol.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                // The Diluted flag is reset on every element start, so it stays
                                // set only for the element opened most recently before an end tag,
                                // normally the channel value element.
                                bDiluted = false;
                                if (reader.HasAttributes)
                                {
                                    for (int i = 0; (i < reader.AttributeCount); i++)
                                    {
                                        reader.MoveToAttribute(i);
                                        if (reader.Name == "Diluted" && reader.Value == "1")
                                        {
                                            bDiluted = true;
                                        }
                                    }
                                    reader.MoveToElement();
                                }

                                // Opening the expected row element starts a new row and restarts
                                // value numbering at Ch1.
                                if (reader.Name.Equals(chID))
                                {
                                    newRow = m_dataTable.NewRow();
                                    iColumNr2 = 1;
                                    chDataID = "Ch1";
                                }
                            }
                            break;

                        case XmlNodeType.EndElement:
                            {
                                // The Channels text is the number of channel columns to add, named
                                // Channel 1 to Channel n. A non-numeric count throws and ends
                                // parsing through the outer catch.
                                if (reader.Name.Equals("Channels"))
                                {
                                    int cnt = System.Convert.ToInt32(strValue);
                                    for (int i = 0; i < cnt; i++)
                                    {
                                        m_dataTable.Columns.Add("Channel " + (i + 1), typeof(string));
                                    }
                                }
                                else if (reader.Name.Equals(chID))
                                {
                                    m_dataTable.Rows.Add(newRow);
                                    iRowNr++;
                                    chID = "M" + iRowNr;
                                }
                                else if (reader.Name.Equals(chDataID))
                                {
                                    bool valueSet = false;

                                    // A colon after the first character marks a date/time, parsed
                                    // invariantly and redisplayed in the current culture's general
                                    // format. If that parse fails, the number and raw-text rules
                                    // below still apply.
                                    int separatorPos = strValue.IndexOf(":");
                                    if (separatorPos > 0)
                                    {
                                        try
                                        {
                                            DateTime val = DateTime.Parse(strValue, DateTimeFormatInfo.InvariantInfo);
                                            newRow[iColumNr2] = val.ToString("G", DateTimeFormatInfo.CurrentInfo);
                                            valueSet = true;
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    if (!valueSet)
                                    {
                                        // A point after the first character marks a decimal
                                        // number, redisplayed with the same number of decimals in
                                        // the current culture's number format, with a leading star
                                        // when diluted. "12.50" keeps two decimals, and "1234.5"
                                        // becomes "1,234.5" in en-US. ".5" has its point at index
                                        // 0 and is kept as raw text.
                                        separatorPos = strValue.IndexOf(".");
                                        if (separatorPos > 0)
                                        {
                                            try
                                            {
                                                int decimals = strValue.Length - separatorPos - 1;
                                                Decimal val = Decimal.Parse(strValue, NumberFormatInfo.InvariantInfo);
                                                if (bDiluted)
                                                {
                                                    newRow[iColumNr2] = "*" + val.ToString("N" + decimals);
                                                }
                                                else
                                                {
                                                    newRow[iColumNr2] = val.ToString("N" + decimals);
                                                }
                                            }
                                            catch
                                            {
                                                // An unparsable number is shown as a dash.
                                                newRow[iColumNr2] = '-';
                                            }
                                            valueSet = true;
                                        }
                                    }

                                    // Anything else is stored as raw text, starred when diluted.
                                    if (!valueSet)
                                    {
                                        if (bDiluted)
                                        {
                                            strValue = "*" + strValue;
                                        }
                                        newRow[iColumNr2] = strValue;
                                    }

                                    bDiluted = false;
                                    iColumNr2++;
                                    chDataID = "Ch" + iColumNr2;
                                }
                                else if (reader.Name.Equals(strColumnInfoID))
                                {
                                    // A channel named Endtime gets the localized end label as its
                                    // caption and drops its unit. Otherwise the caption is unit
                                    // and name joined by a space, then trimmed: unit "°C" and name
                                    // "t1" give "°C t1". More ChannelInfo elements than channel
                                    // columns throw into the outer catch.
                                    if (curValue == "Endtime")
                                    {
                                        unit = Localize.GetText(m_rm, "Label.End.Text");
                                    }
                                    else if (curValue.Length > 0)
                                    {
                                        unit = unit + " " + curValue;
                                    }

                                    m_dataTable.Columns[iColumNr3].Caption = unit.Trim();

                                    curValue = String.Empty;
                                    unit = String.Empty;

                                    iColumNr3++;
                                    strColumnInfoID = "ChannelInfo" + iColumNr3;
                                }
                                else if (reader.Name.Equals("Time"))
                                {
                                    DateTime val = DateTime.Parse(strValue, DateTimeFormatInfo.InvariantInfo);
                                    newRow[0] = val.ToString("G", DateTimeFormatInfo.CurrentInfo);
                                    strValue = String.Empty;
                                }
                                else if (reader.Name.Equals("Unit"))
                                {
                                    unit = strValue;
                                    strValue = String.Empty;
                                }
                                else if (reader.Name.Equals("Name"))
                                {
                                    curValue = strValue;
                                    strValue = String.Empty;
                                }

                                break;
                            }

                        case XmlNodeType.Text:
                            {
                                // Only the latest text node is kept, and the next end element that
                                // needs a value consumes it.
                                strValue = reader.Value;
                            }
                            break;

                        case XmlNodeType.Attribute:
                            break;
                    }
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                stringR.Close();
                Error.showErrorText(m_rm, 18000, ex.Message);
                return;
            }
            stringR.Close();
        }
    }
}

/*
 * Builds and drives a tabbed panel for entering one system record, with the pages and fields
 * chosen by the program type and by configuration read in the constructor. The constructor lays
 * out every entry mask and fills it, either from an existing record or from the customer's address
 * plus defaults, converting stored ISO values into the user's preferred units; only then does it
 * hook the change events. Every later edit goes through OnTextChanged, which re-applies the fuel
 * and offset-factor rules and enables the apply button, whose state serves as the dirty flag.
 * SaveData validates, converts back to ISO, writes the record and lets each extra page store its
 * own data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Globalization;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Errors;
using Obbera.UI.Controls;
using Obbera.UI.Forms;
using DalmeRex;
using BrateVan.iTextSharpProducer;
using ElnoRex;
using ElnoRex.UnitConversion;
using typeBoilerType = ElnoRex.BoilerType;
using typeOutlet = ElnoRex.SmokeOutletType;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Panel that hosts one UltraTabControl filling its whole area; every entry mask, text box and
	/// extra page lives on a page of that control and is reached through the fields below.
	/// </summary>
	internal class SystemMask : Panel
	{
	#region Variablen
		
		ResourceManager m_rm;
		ProgramType m_programType;
		/// <summary>
		/// True when an existing record is edited. It decides whether the masks are filled from the
		/// record or from customer defaults, which ID filter the shown-ID line gets, whether the
		/// apply button starts disabled, and whether StoreInDatabase updates or inserts.
		/// </summary>
		bool m_fUpdate;
		/// <summary>
		/// ID of the edited record. The constructor clears it for a new record, and StoreInDatabase
		/// writes it back into the fields before an update, so nothing typed in the masks can
		/// change which row is written.
		/// </summary>
		string m_strActualSystemID;
		string m_strActualCustomerID;
		/// <summary>
		/// Shown ID the record had when it was loaded. StoreInDatabase compares it with the saved
		/// one so that an edited Condensate record that kept its shown ID skips the uniqueness
		/// lookup.
		/// </summary>
		string m_strSystemIdShownOld;
		Database m_database;
		TEntryMask m_entryMaskLocation;
		TEntryMask m_entryMaskInstallation;
		TEntryMask m_entryMaskCoolingDevice;
		TEntryMask m_entryMaskBoiler;
		TEntryMask m_entryMaskFurnace;
		TEntryMask m_entryMaskMaintenance;
		TEntryMask m_entryCrossData;
		UltraTabControl m_tabControl;
		UltraTabPageControl m_tabPageInstallation;
		UltraTabPageControl m_tabPageCoolingDevice;
		UltraTabPageControl m_tabPageLocation;
		UltraTabPageControl m_tabPageBoiler;
		UltraTabPageControl m_tabPageFurnace;
		UltraTabPageControl m_tabPageMaintenance;
		UltraTabPageControl m_tabPageFlow;
		ComplianceTabEquipmentData m_complianceEquipmentDataTab;
		ComplianceThirdPartyTesterMask m_complianceTesterTab;
		TabPageSystem m_complianceTestDataTab;
		ComplianceTabFuelData m_complianceFuelTab;
		/// <summary>
		/// Extra pages that manage their own data. SaveData calls Apply on each after the main
		/// record is stored, and the copy action refills each from the copied record.
		/// </summary>
		List<TabPageSystem> m_arrayTabPages;
		TInfoBox m_infoLocation;
		TInfoBox m_infoFlow;
		TRadioButton m_radioCircle;
		TRadioButton m_radioSquare ;
		TRadioButton m_radioRectangle;
		TRadioButton m_radioArea;
		TTextBox m_textDiameter;
		TTextBox m_textBorder;
		TTextBox m_textBorder1;
		TTextBox m_textBorder2;
		TTextBox m_textAreaSize;
		/// <summary>
		/// Offset-factor combo value seen by the last UpdateOffsetFactor run, or the raw factor
		/// text set by SetOffsetFactorDefault; comparing the combo against it tells a new selection
		/// apart from a typed factor.
		/// </summary>
		string m_strlastSelectedOffsetFactorDefault;
		/// <summary>
		/// Set once SaveData has succeeded, so IsDirty reports false afterwards even though the
		/// apply button stays enabled.
		/// </summary>
		bool m_bFinished = false;
		/// <summary>
		/// Mirrors the configuration switch that adds the offset-factor lines to the cross data
		/// mask; when false, IsCrossSectionDataValid checks the last preset instead of reading the
		/// field.
		/// </summary>
		bool m_bHasOffsetFactor;
		TButtonX m_buttonApply;
		TButtonX m_buttonCopyFrom;

		/// <summary>
		/// User-preferred units picked from configuration codes in the constructor. Values are
		/// converted with UnitConv from ISO on the way into the masks and back to ISO before they
		/// are stored, so these units never reach the database.
		/// </summary>
		Units m_unitsTemp;
		Units m_unitsLength;
		Units m_unitsArea;
		Units m_unitsPressure;
		Units m_unitsAltitude;
		Units m_unitsRefrigerant;
		Units m_unitsOilAmount;

		bool m_hasAttestationDEntretien;

		/// <summary>
		/// Preset offset factors offered in the combo, in the order GenerateOffsetFactorDefaults
		/// labels them. The last entry, 1.0, is paired with the user-defined label and is chosen
		/// whenever a factor matches no preset.
		/// </summary>
		float[] m_fOffsetFactorDefaultValues = { 1.4f, 1.8f, 1.7f, 1.2f, 3.5f, 1.0f };
		
		public event SystemFinishedEventHandler finished;

		/// <summary>
		/// Lower limit for every cross-section dimension and the area. It is never assigned, so it
		/// is 0; the same holds for fDefDim and fDefAreaDim, which give the flow text boxes their
		/// initial text.
		/// </summary>
		float fMinDim;
		/// <summary>
		/// Upper limits in ISO units: lengths may reach 99.99 and the area 99.9999. The same bounds
		/// appear, converted, in the unit captions beside the flow boxes and are enforced in
		/// IsCrossSectionDataValid.
		/// </summary>
		float fMaxDim = 99.99f;
		float fMaxDimArea = 99.9999f;
		float fDefDim;
		float fDefAreaDim;

		/// <summary>
		/// Pitot factor range 0.01 to 2, with 1 as the default for new records. The factor has no
		/// unit, so it is neither converted nor given a unit name in its caption.
		/// </summary>
		float fMinPitotFactor = 0.01f;
		float fMaxPitotFactor = 2;
		float fDefPitotFactor = 1;
		/// <summary>
		/// Min-Wert für KFAKTOR
		/// </summary>
		float fMinOffsetFactor;
		/// <summary>
		/// Max-Wert für KFAKTOR
		/// </summary>
		float fMaxOffsetFactor = 10;
		/// <summary>
		/// Default-Wert für KFAKTOR
		/// </summary>
		float fDefOffsetFactor = 1;
		/// <summary>
		/// Ambient-air limits and defaults in ISO units. Temperature and dew point are converted to
		/// the user's temperature unit for display and captions, while humidity stays a plain
		/// percentage from 0 to 100.
		/// </summary>
		float fMinTempAmbAir = -50;
		float fMaxTempAmbAir = 999.9f;
		float fDefTempAmbAir = 20;
		float fMinHumAmbAir = 0;
		float fMaxHumAmbAir = 100;
		float fDefHumAmbAir = 80;
		float fMinDewpAmbAir = 0;
		float fMaxDewpAmbAir = 100;
		float fDefDewpAmbAir = 20;
		/// <summary>
		/// Accepted absolute-pressure range in ISO units, checked after conversion in
		/// SetAbsolutePressure and shown converted in the LimitAbsPressure caption.
		/// </summary>
		float fMinAbsPressure = 590f;
		float fMaxAbsPressure = 1100f;


	#endregion

	#region Konstruktor

		/// <summary>
		/// Builds every page in a fixed order, fills the masks and wires the events. The order
		/// matters: the change handlers are hooked only after all Fill calls, so loading data never
		/// enables the apply button.
		/// </summary>
		public SystemMask(ResourceManager rm, ProgramType programType, bool fUpdate, Database database, FieldList systemFieldList, string actualCustomerID, TButtonX buttonApply, TButtonX buttonCopyFrom)
		{
			m_rm = rm;
			m_programType = programType;
			m_fUpdate = fUpdate;
			m_database = database;
			m_bFinished = false;
			m_strActualCustomerID = actualCustomerID;
			m_buttonApply = buttonApply;
			m_buttonCopyFrom = buttonCopyFrom;
			// Events:
			m_buttonCopyFrom.Click += new System.EventHandler(this.OnButtonCopyFromClicked);
			m_arrayTabPages = new List<TabPageSystem>();

			// Read here for the data sheet and compliance pages; an edit reads it again, a new
			// record clears it further down.
			m_strActualSystemID = systemFieldList.GetField("SystemID");
			
			// Info:
			AutoScroll = true;
			BackColor = Color.Transparent;

			// Configuration is read once here. The unit preferences below are stored as code
			// strings, and any empty or unrecognised code falls back to the metric unit.
			Config conf = new Config(m_database);
			m_hasAttestationDEntretien = conf.HasAttestationDEntretien(m_programType);

			// show offset factor
			m_bHasOffsetFactor = conf.ShowOffsetFactor;

			string strUnit;

			strUnit = conf.PreferedTemperature;
			if(strUnit == "1")
				m_unitsTemp = Units.Fahrenheit;
			else
				m_unitsTemp = Units.Celsius;
	
			strUnit = conf.PreferedAltitude;
			if(strUnit == "1")
				m_unitsAltitude = Units.Feet;
			else
				m_unitsAltitude = Units.Meter;

			// Refrigerant starts at kilograms and is overridden by codes 1 to 3. The checks are
			// independent, but the codes exclude each other, so at most one of them applies.
			strUnit = conf.PreferedRefrigerant;
			m_unitsRefrigerant = Units.Kilogramm;
			if(strUnit == "1")
				m_unitsRefrigerant = Units.OunceUS;
			if(strUnit == "2")
				m_unitsRefrigerant = Units.PoundUS;
			if(strUnit == "3")
				m_unitsRefrigerant = Units.OunceUK;
			
			strUnit = conf.PreferedOilAmount;
			if(strUnit == "1")
				m_unitsOilAmount = Units.FluidOunceUS;
			else
				m_unitsOilAmount = Units.MilliliterCubic;
		
			// Length and area units are chosen together so the dimension boxes and the area box
			// stay in one system: code 1 pairs Zoll with square feet, 2 pairs yards with square
			// yards, anything else centimetres with square metres.
			strUnit = conf.PreferedLength;
			if(strUnit == "1")
			{
				m_unitsLength = Units.Zoll;
				m_unitsArea = Units.SquareFeet;
			}
			else if(strUnit == "2")
			{
				m_unitsLength = Units.Yard;
				m_unitsArea = Units.SquareYard;
			}
			else
			{
				m_unitsLength = Units.Centimeter;
				m_unitsArea = Units.SquareMeter;
			}

			// Pressure codes 1 to 7 map to the listed units; an empty or unknown code means
			// pascal.
			strUnit = conf.PreferedPressure;
			if(strUnit == "1")
				m_unitsPressure = Units.Pounce;
			else if(strUnit == "2")
				m_unitsPressure = Units.MillimeterMercury;
			else if(strUnit == "3")
				m_unitsPressure = Units.Psi;
			else if(strUnit == "4")
				m_unitsPressure = Units.Inch;
			else if(strUnit == "5")
				m_unitsPressure = Units.Atm;
			else if(strUnit == "6")
				m_unitsPressure = Units.BAr;
			else if(strUnit == "7")
				m_unitsPressure = Units.Mmh20;
			else
				m_unitsPressure = Units.Pa;

			// The tab control is created hidden and shown only after every page is built and
			// filled.
			CreateTabControl();

			m_tabPageLocation = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Location.Text", string.Empty);
			m_tabPageLocation.AutoScroll = true;

			m_infoLocation = new TInfoBox();
			if (m_programType == ProgramType.HeatingSystemEE)
			{
				m_infoLocation.Text = Localize.GetText(m_rm, "Info.CharactersEE.Text");
			}
			else
			{
				m_infoLocation.Text = Localize.GetText(m_rm, "Info.Characters.Text");
			}
			m_tabPageLocation.Controls.Add(m_infoLocation);

			m_entryMaskLocation = new TEntryMask();
			m_entryMaskLocation.Location = new Point(10, 10);
			m_tabPageLocation.Controls.Add(m_entryMaskLocation);

			// An existing record keeps the free-text filter so its stored ID can still be edited.
			// Only new records are restricted to digits, and only when the configuration says
			// system IDs are numeric.
			TEntryMaskFilter eFilterSystemID;
			if (fUpdate)
				eFilterSystemID = TEntryMaskFilter.FilterString;
			else
			{
				if (conf.IsSystemIDNumeric)
					eFilterSystemID = TEntryMaskFilter.FilterDigit;
				else
				{
					eFilterSystemID = TEntryMaskFilter.FilterString;
				}
			}

			// HeatingSystemEE records have no shown ID: the identifier is the required key, up to
			// 255 characters, and the system ID is generated on insert. Other programs get a
			// required shown ID of up to 20 characters, the same limit SaveData checks.
			if (m_programType == ProgramType.HeatingSystemEE)
			{
				m_entryMaskLocation.AddLineText(Localize.GetText(m_rm, "Label.Identifier.Text"), "Identifier", 200, 255, TEntryMaskFilter.FilterNone, true);
			}
			else
			{
				m_entryMaskLocation.AddLineText(Localize.GetText(m_rm, "Label.SystemID.Text"), "SystemIDShown", 200, 20, eFilterSystemID, true);
				m_entryMaskLocation.AddLineText(Localize.GetText(m_rm, "Label.Identifier.Text"), "Identifier", 200, 255);
			}

			// Field names controlled by the owner-address check box. Country is listed only when
			// the configuration adds a country line, which keeps the list in step with the lines
			// added below.
			string[] OwnerAddress;
			if (conf.HasCountryInAddressData(m_programType))
			{
				OwnerAddress = new string[] { "Street", "ZIPCode", "City", "Country", "ContactPerson", "Phone", "Mobile", "Fax", "EMail"};
			}
			else
			{
				OwnerAddress = new string[] { "Street", "ZIPCode", "City", "ContactPerson", "Phone", "Mobile", "Fax", "EMail"};
			}
			m_entryMaskLocation.AddLineCheckBox(Localize.GetText(m_rm, m_programType == ProgramType.HeatingSystemEE? "Label.PlantAddress.Text" : "Label.OwnerAddress.Text"), "OwnerAddress", 200, OwnerAddress, true);
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Street.Text"), "Street", 200, 64);
			// ZIP code and city share one line, and Address.IsZIPBeforeCity decides which of them
			// comes first.
			if (Address.IsZIPBeforeCity())
				m_entryMaskLocation.AddLineText2(m_rm.GetString("Label.ZIPCity.Text"), "ZIPCode", 50, 10, TEntryMaskFilter.FilterNone, false, "City", 150, 64, TEntryMaskFilter.FilterNone, false);
			else
				m_entryMaskLocation.AddLineText2(m_rm.GetString("Label.CityZIP.Text"), "City", 150, 64, TEntryMaskFilter.FilterNone, false, "ZIPCode", 50, 10, TEntryMaskFilter.FilterNone, false);
			if (conf.HasCountryInAddressData(m_programType))
			{
				m_entryMaskLocation.AddLineText(Localize.GetText(m_rm, "Label.Country.Text"), "Country", 200, 64);
			}
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.ContactPerson.Text"), "ContactPerson", 200, 64);
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Phone.Text"), "Phone", 200, 64, TEntryMaskFilter.FilterPhoneNumber, false);
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Mobile.Text"), "Mobile", 200, 64, TEntryMaskFilter.FilterPhoneNumber, false);
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Fax.Text"), "Fax", 200, 64, TEntryMaskFilter.FilterPhoneNumber, false);
			m_entryMaskLocation.AddLineText(m_rm.GetString("Label.EMail.Text"), "EMail", 200, 64, TEntryMaskFilter.FilterEMail, false);
			m_entryMaskLocation.AddLineMulti(m_rm.GetString("Label.Remark.Text"), "Remark", 200, 255, 60);
			// Compliance classification lines appear on the location page whenever compliance
			// testing is configured, for every program type.
			if (conf.HasComplianceTest)
			{
				m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Compliance.SicNaics.Text"), "ComplSicNaics", 200, 64);
				m_entryMaskLocation.AddLineText(m_rm.GetString("Label.Compliance.Description.Text"), "ComplDescription", 200, 64);
			}


			// The installation page is hidden for Frigo, whose device data goes on the
			// cooling-device page instead; its mask is still built, filled and checked on save.
			m_tabPageInstallation = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Installation.Text", string.Empty);
			m_tabPageInstallation.Tab.Visible = m_programType != ProgramType.Frigo;

			// Emptied before the compliance and data sheet pages are added, so SaveData applies
			// only the pages this constructor creates.
			m_arrayTabPages.Clear();

			// The compliance pages exist only for HeatingSystemEE with compliance testing. Each
			// page is initialised right after it is added, and the fuel page receives its
			// equipment type only after the equipment page has been initialised.
			if (m_programType == ProgramType.HeatingSystemEE && conf.HasComplianceTest)
			{
				m_complianceEquipmentDataTab = new ComplianceTabEquipmentData(database, m_rm, m_programType, m_strActualSystemID);
				m_tabControl.Tabs.Add(m_complianceEquipmentDataTab);
				m_complianceEquipmentDataTab.Init();
				m_complianceEquipmentDataTab.ValuesChanged += new System.EventHandler(this.OnTextChanged);
				m_arrayTabPages.Add(m_complianceEquipmentDataTab);

				// The tester page gets no ValuesChanged handler; its data is read separately in
				// SetCustomerComplianceAddress, which can also stop a save.
				m_complianceTesterTab = new ComplianceThirdPartyTesterMask(m_rm, m_programType, database, ref systemFieldList, m_buttonApply);
				m_complianceTesterTab.Text = Localize.GetText(m_rm, "Tab.Compliance.3rdPartyTester.Text");
				m_tabControl.Tabs.Add(m_complianceTesterTab);
				m_complianceTesterTab.Init();
				m_arrayTabPages.Add(m_complianceTesterTab);

				m_complianceTestDataTab = new ComplianceTabPageTestData(database, m_rm, m_programType, m_strActualSystemID);
				m_tabControl.Tabs.Add(m_complianceTestDataTab);
				m_complianceTestDataTab.Init();
				m_complianceTestDataTab.ValuesChanged += new System.EventHandler(this.OnTextChanged);
				m_arrayTabPages.Add(m_complianceTestDataTab);

				m_complianceFuelTab = new ComplianceTabFuelData(database, m_rm, m_programType, m_strActualSystemID);
				m_tabControl.Tabs.Add(m_complianceFuelTab);
				m_complianceFuelTab.Init();
				m_arrayTabPages.Add(m_complianceFuelTab);

				// Set equipment type
				m_complianceFuelTab.SetEquipmentType(m_complianceEquipmentDataTab.GetEquipmentTypeString(), m_complianceEquipmentDataTab.GetEquipmentType());
				m_complianceFuelTab.ValuesChanged += new System.EventHandler(this.OnTextChanged);
			}

			// Fuel names offered in the combo; CheckFuelType maps the selected text back to a fuel
			// type to choose which rating lines are shown.
			string[] arrayComboFurnaceFuel = DefaultFuels.GetAny(conf, m_rm);

			// The pipe volume and pipe type lists are used only by the Condensate lines below.
			string[] PipelineVolumes = new string[] { Localize.GetText(m_rm, "PipelineVolume.100L"),
													  Localize.GetText(m_rm, "PipelineVolume.200L"),
													  Localize.GetText(m_rm, "PipelineVolume.300L"),
													  Localize.GetText(m_rm, "PipelineVolume.400L"),
													  Localize.GetText(m_rm, "PipelineVolume.500L"),
													  Localize.GetText(m_rm, "PipelineVolume.50L"),
													  Localize.GetText(m_rm, "PipelineVolume.Above500L") };

			string[] PipelineTypes = new string[] { Localize.GetText(m_rm, "PipelineType.Anschluss"),
												    Localize.GetText(m_rm, "PipelineType.Steig"),
													Localize.GetText(m_rm, "PipelineType.Verbrauch"),
													Localize.GetText(m_rm, "PipelineType.Verteil") };

			m_entryMaskInstallation = new TEntryMask();
			m_entryMaskInstallation.Location = new Point(10, 10);
			m_tabPageInstallation.Controls.Add(m_entryMaskInstallation);
			m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.TelltaleNumber.Text"), "TelltaleNumber", 200, 255);
			m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.FactoryNumber.Text"), "FactoryNumber", 200, 255);

			m_entryMaskInstallation.AddLineCombo(Localize.GetText(m_rm, "Label.FurnaceFuel.Text"), "FurnaceFuel", 200, 255, arrayComboFurnaceFuel, true);

			// AbsPressure appears here for Condensate, while HeatingSystemEE has it on the flow
			// page; SetAbsolutePressure selects the page to show by the same program-type rule.
			if (m_programType == ProgramType.Condensate)
			{
				m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.NozzleSize.Text"), "NozzleSize", 200, 255);
				m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.SprayAngle.Text"), "SprayAngle", 200, 255);
				m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.OilPressure.Text"), "OilPressure", 200, 255);
				m_entryMaskInstallation.AddLineCombo(m_rm.GetString("Label.PipeType.Text"), "PipeType", 200, 255, PipelineTypes, true);
				m_entryMaskInstallation.AddLineCombo(m_rm.GetString("Label.PipeVolume.Text"), "PipeVolume", 200, 255, PipelineVolumes, true);
				m_entryMaskInstallation.AddLineText(m_rm.GetString("Label.OperatingPressure.Text"), "OperatingPressure", 200, 255);
				m_entryMaskInstallation.AddLineTextLabel(m_rm.GetString("Label.AbsPressure.Text"), "AbsPressure", 60, 20, TEntryMaskFilter.FilterDigit, false, "LimitAbsPressure", 200);
			}

			// Optionale Felder mit Namen / Liste
			for (int i = 0; i < 10; i++)
			{
				// Builds the suffixes 01 to 10. A slot with a configured name becomes a text line,
				// or a combo when a list is configured, whose items are separated by '$'; for
				// example a list "A$B" gives the items A and B. Slots without a name add no line.
				string strField = (i + 1).ToString().PadLeft(2, '0');
				string strName = conf.getValue("System.Special" + strField, string.Empty);
				if (strName.Length != 0)
				{
					string strList = conf.getValueLong("System.Special" + strField + "List", string.Empty);
					if (strList.Length == 0)
						m_entryMaskInstallation.AddLineText(strName, "Special" + strField, 200, 255);
					else
					{
						string[] strArray = strList.Split('$');
						m_entryMaskInstallation.AddLineCombo(strName, "Special" + strField, 200, 255, strArray, true);
					}
				}
			}

			// Adds three AdditionalData lines for each fuel family, each tagged with the
			// visibility group Gas, Oil or Solid. All three families reuse the same field names,
			// and CheckFuelType sets the mask's VisibilityGroup to the tag of the selected fuel.
			// Every list starts with the not-set entry.
			if (m_hasAttestationDEntretien)
			{
				// chaudieres gaz
				FieldList fieldsCombo1 = new FieldList();
				fieldsCombo1.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas1).ToString(), Localize.GetText(m_rm, "Label.ChaudGas1.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas2).ToString(), Localize.GetText(m_rm, "Label.ChaudGas2.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas3).ToString(), Localize.GetText(m_rm, "Label.ChaudGas3.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas4).ToString(), Localize.GetText(m_rm, "Label.ChaudGas4.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas5).ToString(), Localize.GetText(m_rm, "Label.ChaudGas5.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas6).ToString(), Localize.GetText(m_rm, "Label.ChaudGas6.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas7).ToString(), Localize.GetText(m_rm, "Label.ChaudGas7.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas8).ToString(), Localize.GetText(m_rm, "Label.ChaudGas8.Text"));
				fieldsCombo1.AddField(((int)typeTranslateValue.ChaudGas9).ToString(), Localize.GetText(m_rm, "Label.ChaudGas9.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.BoilerTypeFR.Text"), "AdditionalData1",  450, 255, fieldsCombo1, "Gas");

				FieldList fieldsCombo2 = new FieldList();
				fieldsCombo2.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo2.AddField(((int)typeTranslateValue.ChaudGasClass1).ToString(), Localize.GetText(m_rm, "Label.ChaudGasClass1.Text"));
				fieldsCombo2.AddField(((int)typeTranslateValue.ChaudGasClass2).ToString(), Localize.GetText(m_rm, "Label.ChaudGasClass2.Text"));
				fieldsCombo2.AddField(((int)typeTranslateValue.ChaudGasClass3).ToString(), Localize.GetText(m_rm, "Label.ChaudGasClass3.Text"));
				fieldsCombo2.AddField(((int)typeTranslateValue.ChaudGasClass4).ToString(), Localize.GetText(m_rm, "Label.ChaudGasClass4.Text"));
				fieldsCombo2.AddField(((int)typeTranslateValue.ChaudGasClass5).ToString(), Localize.GetText(m_rm, "Label.ChaudGasClass5.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.TypeEN297.Text"), "AdditionalData2",  450, 255, fieldsCombo2, "Gas");

				FieldList fieldsCombo3 = new FieldList();
				fieldsCombo3.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo3.AddField(((int)typeTranslateValue.GasClass1).ToString(), Localize.GetText(m_rm, "Label.GasClass1.Text"));
				fieldsCombo3.AddField(((int)typeTranslateValue.GasClass2).ToString(), Localize.GetText(m_rm, "Label.GasClass2.Text"));
				fieldsCombo3.AddField(((int)typeTranslateValue.GasClass3).ToString(), Localize.GetText(m_rm, "Label.GasClass3.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.TypeEN676.Text"), "AdditionalData3",  450, 255, fieldsCombo3, "Gas");

				// chaudieres oil
				FieldList fieldsCombo21 = new FieldList();
				fieldsCombo21.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil1).ToString(), Localize.GetText(m_rm, "Label.ChaudOil1.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil2).ToString(), Localize.GetText(m_rm, "Label.ChaudOil2.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil3).ToString(), Localize.GetText(m_rm, "Label.ChaudOil3.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil4).ToString(), Localize.GetText(m_rm, "Label.ChaudOil4.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil5).ToString(), Localize.GetText(m_rm, "Label.ChaudOil5.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil6).ToString(), Localize.GetText(m_rm, "Label.ChaudOil6.Text"));
				fieldsCombo21.AddField(((int)typeTranslateValue.ChaudOil7).ToString(), Localize.GetText(m_rm, "Label.ChaudOil7.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.TypeOilFR.Text"), "AdditionalData1",  450, 255, fieldsCombo21, "Oil");

				FieldList fieldsCombo22 = new FieldList();
				fieldsCombo22.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo22.AddField(((int)typeTranslateValue.OilClass1).ToString(), Localize.GetText(m_rm, "Label.OilClass1.Text"));
				fieldsCombo22.AddField(((int)typeTranslateValue.OilClass2).ToString(), Localize.GetText(m_rm, "Label.OilClass2.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.TypeEN303.Text"), "AdditionalData2",  450, 255, fieldsCombo22, "Oil");

				// chaudieres fony
				FieldList fieldsCombo31 = new FieldList();
				fieldsCombo31.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo31.AddField(((int)typeTranslateValue.SolidRef1).ToString(), Localize.GetText(m_rm, "Label.SolidRef1.Text"));
				fieldsCombo31.AddField(((int)typeTranslateValue.SolidRef2).ToString(), Localize.GetText(m_rm, "Label.SolidRef2.Text"));
				fieldsCombo31.AddField(((int)typeTranslateValue.SolidRef3).ToString(), Localize.GetText(m_rm, "Label.SolidRef3.Text"));
				fieldsCombo31.AddField(((int)typeTranslateValue.SolidRef4).ToString(), Localize.GetText(m_rm, "Label.SolidRef4.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.AncienneChaudieres.Text"), "AdditionalData1",  450, 255, fieldsCombo31, "Solid");

				FieldList fieldsCombo32 = new FieldList();
				fieldsCombo32.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust30).ToString(), Localize.GetText(m_rm, "Label.EmissionDust30.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust45).ToString(), Localize.GetText(m_rm, "Label.EmissionDust45.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust60).ToString(), Localize.GetText(m_rm, "Label.EmissionDust60.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust75).ToString(), Localize.GetText(m_rm, "Label.EmissionDust75.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust80).ToString(), Localize.GetText(m_rm, "Label.EmissionDust80.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust200).ToString(), Localize.GetText(m_rm, "Label.EmissionDust200.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust230).ToString(), Localize.GetText(m_rm, "Label.EmissionDust230.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust250).ToString(), Localize.GetText(m_rm, "Label.EmissionDust250.Text"));
				fieldsCombo32.AddField(((int)typeTranslateValue.EmissionDust600).ToString(), Localize.GetText(m_rm, "Label.EmissionDust600.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.EmissionPoussieres.Text"), "AdditionalData2",  450, 255, fieldsCombo32, "Solid");

				FieldList fieldsCombo33 = new FieldList();
				fieldsCombo33.AddField(((int)typeTranslateValue.Empty).ToString(), Localize.GetText(m_rm, "Label.NotSet.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_10).ToString(), Localize.GetText(m_rm, "Label.C3H8_10.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_20).ToString(), Localize.GetText(m_rm, "Label.C3H8_20.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_40).ToString(), Localize.GetText(m_rm, "Label.C3H8_40.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_55).ToString(), Localize.GetText(m_rm, "Label.C3H8_55.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_100).ToString(), Localize.GetText(m_rm, "Label.C3H8_100.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_130).ToString(), Localize.GetText(m_rm, "Label.C3H8_130.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_600).ToString(), Localize.GetText(m_rm, "Label.C3H8_600.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_2500).ToString(), Localize.GetText(m_rm, "Label.C3H8_2500.Text"));
				fieldsCombo33.AddField(((int)typeTranslateValue.C3H8_4000).ToString(), Localize.GetText(m_rm, "Label.C3H8_4000.Text"));
				m_entryMaskInstallation.AddLineComboTranslate(Localize.GetText(m_rm, "Label.EmissionCOV.Text"), "AdditionalData3",  450, 255, fieldsCombo33, "Solid");

			}//if (m_hasAttestationDEntretien)

			// List used for programs other than Frigo, whose cooling page is hidden; Frigo loads
			// the known refrigerants from the database instead.
			string[] arrayRefrigerants = new string[] { "unknown" };
			m_tabPageCoolingDevice = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.CoolingDevice.Text", string.Empty);
			if (m_programType == ProgramType.Frigo)
			{
				Refrigerants refrigerants = new Refrigerants(m_database);
				arrayRefrigerants = refrigerants.GetAllKnownRefrigerants();
			}
			else
				m_tabPageCoolingDevice.Tab.Visible = false;

			m_entryMaskCoolingDevice = new TEntryMask();
			m_entryMaskCoolingDevice.Location = new Point(10, 10);
			m_tabPageCoolingDevice.Controls.Add(m_entryMaskCoolingDevice);
			m_entryMaskCoolingDevice.AddLineText(m_rm.GetString("Label.BoilerManufacturer.Text"), "BoilerManufacturer", 200, 255);
			m_entryMaskCoolingDevice.AddLineText(m_rm.GetString("Label.BoilerType.Text"), "BoilerType", 200, 255);
			m_entryMaskCoolingDevice.AddLineText(m_rm.GetString("Label.SerialNumber.Text"), "TelltaleNumber", 200, 255);
			m_entryMaskCoolingDevice.AddLineNumericUpDown(m_rm.GetString("Label.BoilerYear.Text"), "BoilerYear", 100, 1900, 2100);
			m_entryMaskCoolingDevice.AddLineCombo(m_rm.GetString("Label.Refrigerant.Text"), "Refrigerant", 100, 255, arrayRefrigerants, true);
			// Each amount line carries a label field, such as RefrigerantUnit, which the
			// constructor later fills with the user's unit name so the unit shows beside the
			// value.
			m_entryMaskCoolingDevice.AddLineTextLabel(m_rm.GetString("Label.FillupRefrigerant.Text"), "FillupRefrigerant", 100, 255, TEntryMaskFilter.FilterDigitPoint, false, "RefrigerantUnit", 100);
			m_entryMaskCoolingDevice.AddLineTextLabel(m_rm.GetString("Label.FillupOil.Text"), "FillupOil", 100, 255, TEntryMaskFilter.FilterDigitPoint, false, "OilAmountUnit", 100);
			m_entryMaskCoolingDevice.AddLineTextLabel(m_rm.GetString("Label.MaxPressLow.Text"), "MaxPressLow", 100, 255, TEntryMaskFilter.FilterDigitPoint, false, "PressureUnit", 100);
			m_entryMaskCoolingDevice.AddLineTextLabel(m_rm.GetString("Label.MaxPressHigh.Text"), "MaxPressHigh", 100, 255, TEntryMaskFilter.FilterDigitPoint, false, "PressureUnit", 100);
			m_entryMaskCoolingDevice.AddLineTextLabel(m_rm.GetString("Label.Altitude.Text"), "Altitude", 100, 255, TEntryMaskFilter.FilterDigitPoint, true, "AltitudeUnit", 100);

			// Boiler and furnace pages are visible only for Condensate and S5, the same program
			// types whose boiler and furnace masks GetFieldListFromEntryMasks reads.
			m_tabPageBoiler = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Boiler.Text", string.Empty);
			m_tabPageBoiler.Tab.Visible = (m_programType == ProgramType.Condensate) || (m_programType == ProgramType.S5);
			m_entryMaskBoiler = new TEntryMask();
			m_entryMaskBoiler.Location = new Point(10, 10);
			m_tabPageBoiler.Controls.Add(m_entryMaskBoiler);
			// Power unit choices shared by the boiler and furnace lines; a record with no stored
			// unit is shown with kW.
			FieldList dimension = new FieldList();
			dimension.AddField("kW", "kW");
			dimension.AddField("l/h", "l/h");
			dimension.AddField("kg/h", "kg/h");
			dimension.AddField("m³/h", "m³/h");
			dimension.AddField("kcal", "kcal");

			m_entryMaskBoiler.AddLineText(m_rm.GetString("Label.BoilerManufacturer.Text"), "BoilerManufacturer", 200, 255);
			m_entryMaskBoiler.AddLineText(m_rm.GetString("Label.BoilerModel.Text"), "BoilerType", 200, 255);
			m_entryMaskBoiler.AddLineText(m_rm.GetString("Label.BoilerSerialNumber.Text"), "BoilerSerialNumber", 200, 255);
			m_entryMaskBoiler.AddLineTextCombo(Localize.GetText(m_rm, "Label.BoilerPower.Text"), "BoilerPower", 200, 255, TEntryMaskFilter.FilterNone, false,
									"BoilerPowerUnit", 100, 255, dimension);
			m_entryMaskBoiler.AddLineNumericUpDown(m_rm.GetString("Label.BoilerYear.Text"), "BoilerYear", 200, 1900, 2100);
			m_entryMaskBoiler.AddLineDate(Localize.GetText(m_rm, "Label.StartUpBoiler.Text"), "StartUpBoiler", 200);
			FieldList fieldListCombo2 = new FieldList();
			// Boiler-type choices are keyed by the integer value of the enum. The combo line is
			// added for every culture except LCID 1033, US English, and a new record seeds
			// BoilerTypeInt with byte.MaxValue, 255.
			fieldListCombo2.AddField(((int)typeBoilerType.Classic).ToString(), Localize.GetText(m_rm, "Label.BoilerType.Classic.Text"));
			fieldListCombo2.AddField(((int)typeBoilerType.Standard).ToString(), Localize.GetText(m_rm, "Label.BoilerType.Standard.Text"));
			fieldListCombo2.AddField(((int)typeBoilerType.Condensation).ToString(), Localize.GetText(m_rm, "Label.BoilerType.Condensation.Text"));
			fieldListCombo2.AddField(((int)typeBoilerType.LowTemp).ToString(), Localize.GetText(m_rm, "Label.BoilerType.LowTemp.Text"));
			// Bei deutscher Sprache ist das als Integer gespeichert:
			if (Localize.Location.LCID != 1033)
				m_entryMaskBoiler.AddLineComboTranslate(Localize.GetText(m_rm, "Label.BoilerType.Text"), "BoilerTypeInt",  200, 255,
										fieldListCombo2, string.Empty);

			// Smoke outlet type and the service and chimney visit dates exist only when the
			// maintenance attestation is configured.
			if (m_hasAttestationDEntretien)
			{
				FieldList fieldListCombo1 = new FieldList();
				fieldListCombo1.AddField(((int)typeOutlet.Tirage).ToString(), Localize.GetText(m_rm, "Label.SmokeOutlet.Tirage.Text"));
				fieldListCombo1.AddField(((int)typeOutlet.Vent1).ToString(), Localize.GetText(m_rm, "Label.SmokeOutlet.Vent1.Text"));
				fieldListCombo1.AddField(((int)typeOutlet.Vent2).ToString(), Localize.GetText(m_rm, "Label.SmokeOutlet.Vent2.Text"));
				fieldListCombo1.AddField(((int)typeOutlet.Souffle).ToString(), Localize.GetText(m_rm, "Label.SmokeOutlet.Souffle.Text"));
				m_entryMaskBoiler.AddLineComboTranslate(Localize.GetText(m_rm, "Label.SmokeOutletType.Text"), "SmokeOutletType", 200, 255, fieldListCombo1, string.Empty);
				m_entryMaskBoiler.AddLineDate(Localize.GetText(m_rm, "Label.LastService.Text"), "LastService", 200);
				m_entryMaskBoiler.AddLineDate(Localize.GetText(m_rm, "Label.LastChimneyVisit.Text"), "LastChimneyVisit", 200);
			}

			m_tabPageFurnace = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Furnace.Text", string.Empty);
			m_tabPageFurnace.Tab.Visible = (m_programType == ProgramType.Condensate) || (m_programType == ProgramType.S5);
			m_entryMaskFurnace = new TEntryMask();
			m_entryMaskFurnace.Location = new Point(10, 10);
			m_tabPageFurnace.Controls.Add(m_entryMaskFurnace);
			m_entryMaskFurnace.AddLineText(Localize.GetText(m_rm, "Label.FurnaceManufacturer.Text"), "FurnaceManufacturer", 200, 255);
			m_entryMaskFurnace.AddLineText(Localize.GetText(m_rm, "Label.FurnaceType.Text"), "FurnaceType", 200, 255);
			m_entryMaskFurnace.AddLineTextCombo(Localize.GetText(m_rm, "Label.FurnacePower.Text"), "FurnacePower", 200, 255, TEntryMaskFilter.FilterNone, false,
						"FurnacePowerUnit", 100, 255, dimension);
			m_entryMaskFurnace.AddLineNumericUpDown(Localize.GetText(m_rm, "Label.FurnaceYear.Text"), "FurnaceYear", 200, 1900, 2100);
			m_entryMaskFurnace.AddLineText(Localize.GetText(m_rm, "Label.FurnaceSerialNumber.Text"), "FurnaceSerialNumber", 200, 255);
			m_entryMaskFurnace.AddLineText(Localize.GetText(m_rm, "Label.FurnaceOrderNumber.Text"), "FurnaceOrderNumber", 200, 255);
			if (m_hasAttestationDEntretien)
			{
				m_entryMaskFurnace.AddLineDate(Localize.GetText(m_rm, "Label.StartUpBurner.Text"), "StartUpBurner", 200);
				m_entryMaskFurnace.AddLineText(Localize.GetText(m_rm, "Label.InjectorType.Text"), "InjectorType", 200, 255);
			}

			// The maintenance page is always hidden, yet its mask is filled, cleared and checked
			// like the others; GetFieldListFromEntryMasks never reads it.
			m_tabPageMaintenance = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Maintenance.Text", string.Empty);
			m_tabPageMaintenance.Tab.Visible = false;
			m_entryMaskMaintenance = new TEntryMask();
			m_entryMaskMaintenance.Location = new Point(10, 10);
			m_tabPageMaintenance.Controls.Add(m_entryMaskMaintenance);
			m_entryMaskMaintenance.AddLineDate(m_rm.GetString("Label.InstallDate.Text"), "InstallDate", 200);
			m_entryMaskMaintenance.AddLineNumericUpDown(m_rm.GetString("Label.MaintenanceInterval.Text"), "MaintenanceInterval", 200, 0, 120);
			m_entryMaskMaintenance.AddLineDate(m_rm.GetString("Label.LastMaintenance.Text"), "LastMaintenance", 200);
			m_entryMaskMaintenance.AddLineDate(m_rm.GetString("Label.NextMaintenance.Text"), "NextMaintenance", 200);

			// The flow page is visible only for HeatingSystemEE, the only program type whose save
			// reads the cross data and the shape boxes.
			m_tabPageFlow = UTTabPage.AddPage(m_rm, m_tabControl, "Tab.Flow.Text", string.Empty);
			m_tabPageFlow.Tab.Visible = m_programType == ProgramType.HeatingSystemEE;

			m_tabPageFlow.AutoScroll = true;

			// Each radio's own handler enables just the boxes of its shape. They are hooked now so
			// the checks made while loading already set the enabled state, before OnTextChanged is
			// attached.
			m_radioCircle = new TRadioButton();
			m_radioCircle.Text = Localize.GetText(m_rm, "Label.Circle.Text");
			m_radioCircle.Width = 100;
			m_radioCircle.Left = 10;
			m_radioCircle.Top = 10;
			m_radioCircle.CheckedChanged += new System.EventHandler(this.OnRadioCircleChecked);
			m_tabPageFlow.Controls.Add(m_radioCircle);
			m_radioSquare = new TRadioButton();
			m_radioSquare.Text = Localize.GetText(m_rm, "Label.Square.Text");
			m_radioSquare.Width = 100;
			m_radioSquare.Left = 10;
			m_radioSquare.Top = 40;
			m_radioSquare.CheckedChanged += new System.EventHandler(this.OnRadioSquareChecked);
			m_tabPageFlow.Controls.Add(m_radioSquare);
			m_radioRectangle = new TRadioButton();
			m_radioRectangle.Text = Localize.GetText(m_rm, "Label.Rectangle.Text");
			m_radioRectangle.Width = 100;
			m_radioRectangle.Left = 10;
			m_radioRectangle.Top = 70;
			m_radioRectangle.CheckedChanged += new System.EventHandler(this.OnRadioRectangleChecked);
			m_tabPageFlow.Controls.Add(m_radioRectangle);
			m_radioArea = new TRadioButton();
			m_radioArea.Text = Localize.GetText(m_rm, "Label.Area.Text");
			m_radioArea.Width = 100;
			m_radioArea.Left = 10;
			m_radioArea.Top = 100;
			m_radioArea.CheckedChanged += new System.EventHandler(this.OnRadioAreaChecked);
			m_tabPageFlow.Controls.Add(m_radioArea);			
			
			// Labels start one pixel right of the radio column at 20-pixel steps; their vertical
			// positions are corrected once the text boxes are placed.
			TLabel labelDiameter = new TLabel(Localize.GetText(m_rm, "Label.Diameter.Text"), m_radioCircle.Right + 1, 10);
			m_tabPageFlow.Controls.Add(labelDiameter);
			TLabel labelBorder = new TLabel(Localize.GetText(m_rm, "Label.Border.Text"), m_radioCircle.Right + 1, 30);
			m_tabPageFlow.Controls.Add(labelBorder);
			TLabel labelBorder1 = new TLabel(Localize.GetText(m_rm, "Label.Border.Text") + " 1", m_radioCircle.Right + 1, 50);
			m_tabPageFlow.Controls.Add(labelBorder1);
			TLabel labelBorder2 = new TLabel(Localize.GetText(m_rm,"Label.Border.Text") + " 2", m_radioCircle.Right + 1, 70);
			m_tabPageFlow.Controls.Add(labelBorder2);
			TLabel labelAreaSize = new TLabel(Localize.GetText(m_rm, "Label.AreaSize.Text"), m_radioCircle.Right + 1, 90);
			m_tabPageFlow.Controls.Add(labelAreaSize);			

			// Finds the right edge of the widest label so every text box starts in one column, 5
			// pixels further right.
			int maxLeft = labelDiameter.Right;
			if (labelBorder.Right > maxLeft)
				maxLeft = labelBorder.Right;
			if (labelBorder1.Right > maxLeft)
				maxLeft = labelBorder1.Right;
			if (labelBorder2.Right > maxLeft)
				maxLeft = labelBorder2.Right;			
			if (labelAreaSize.Right > maxLeft)
				maxLeft = labelAreaSize.Right;
			maxLeft += 5;

			m_textDiameter = new TTextBox();
			// Initial text is fDefDim, 0, converted to the user's length unit; a loaded record
			// overwrites only the box of its own shape.
			m_textDiameter.Text = UnitConv.ISOToUser(fDefDim, m_unitsLength).ToString("F2");
			m_textDiameter.Top = 10;
			m_textDiameter.Left = maxLeft;
			m_textDiameter.Width = 60;
			m_tabPageFlow.Controls.Add(m_textDiameter);
			
			m_textBorder = new TTextBox();
			m_textBorder.Text = UnitConv.ISOToUser(fDefDim, m_unitsLength).ToString("F2");
			// Boxes stack with 4 pixels between them, each starting at the bottom of the one
			// above.
			m_textBorder.Top = m_textDiameter.Bottom + 4;
			m_textBorder.Left = maxLeft;
			m_textBorder.Width = 60;
			m_tabPageFlow.Controls.Add(m_textBorder);

			m_textBorder1 = new TTextBox();
			m_textBorder1.Text = UnitConv.ISOToUser(fDefDim, m_unitsLength).ToString("F2");
			m_textBorder1.Top = m_textBorder.Bottom + 4;
			m_textBorder1.Left = maxLeft;
			m_textBorder1.Width = 60;
			m_tabPageFlow.Controls.Add(m_textBorder1);

			m_textBorder2 = new TTextBox();
			m_textBorder2.Text = UnitConv.ISOToUser(fDefDim, m_unitsLength).ToString("F2");
			m_textBorder2.Top = m_textBorder1.Bottom + 4;
			m_textBorder2.Left = maxLeft;
			m_textBorder2.Width = 60;
			m_tabPageFlow.Controls.Add(m_textBorder2);

			m_textAreaSize = new TTextBox();
			m_textAreaSize.Text = UnitConv.ISOToUser(fDefAreaDim, m_unitsArea).ToString("F4");
			m_textAreaSize.Top = m_textBorder2.Bottom + 4;
			m_textAreaSize.Left = maxLeft;
			m_textAreaSize.Width = 60;
			m_tabPageFlow.Controls.Add(m_textAreaSize);			

			// Radios and labels are moved onto the rows of their text boxes, labels 4 pixels lower
			// so they line up with the box text. Border 2 has no radio of its own because the
			// rectangle radio governs both border rows.
			m_radioCircle.Top = m_textDiameter.Top;
			m_radioSquare.Top = m_textBorder.Top;
			m_radioRectangle.Top = m_textBorder1.Top;
			m_radioArea.Top = m_textAreaSize.Top;
			labelDiameter.Top = m_textDiameter.Top + 4;
			labelBorder.Top = m_textBorder.Top + 4;
			labelBorder1.Top = m_textBorder1.Top + 4;
			labelBorder2.Top = m_textBorder2.Top + 4;
			labelAreaSize.Top = m_textAreaSize.Top + 4;

			int maxRight = m_textDiameter.Right + 5;
	
			// Unit captions show the accepted range in the user's units: the unit name followed by
			// the ISO limits 0 and 99.99 converted with two decimals, or for the area 0 and
			// 99.9999 with four.
			string strLabelDiameter = UnitConv.GetName(m_unitsLength) + " (" + UnitConv.ISOToUser(fMinDim, m_unitsLength).ToString("F2") + " ... " + UnitConv.ISOToUser(fMaxDim, m_unitsLength).ToString("F2") +")";
			string strLabelArea = UnitConv.GetName(m_unitsArea) + " (" + UnitConv.ISOToUser(fMinDim, m_unitsArea).ToString("F4") + " ... " + UnitConv.ISOToUser(fMaxDimArea, m_unitsArea).ToString("F4") + ")";

			TLabel labelDiameter2 = new TLabel(strLabelDiameter, maxRight, labelDiameter.Top);
			m_tabPageFlow.Controls.Add(labelDiameter2);
			TLabel labelBorder_2 = new TLabel(strLabelDiameter, maxRight, labelBorder.Top);
			m_tabPageFlow.Controls.Add(labelBorder_2);
			TLabel labelBorder1_2 = new TLabel(strLabelDiameter, maxRight, labelBorder1.Top);
			m_tabPageFlow.Controls.Add(labelBorder1_2);
			TLabel labelBorder2_2 = new TLabel(strLabelDiameter, maxRight, labelBorder2.Top);
			m_tabPageFlow.Controls.Add(labelBorder2_2);
			TLabel labelAreaSize2 = new TLabel(strLabelArea, maxRight, labelAreaSize.Top);
			m_tabPageFlow.Controls.Add(labelAreaSize2);

			// The cross data mask is placed 30 pixels under the area box.
			m_entryCrossData = new TEntryMask();
			m_entryCrossData.Left = 10;
			m_entryCrossData.Top = m_textAreaSize.Bottom + 30;

			m_entryCrossData.AddLineTextLabel(m_rm.GetString("Label.PitotFactor.Text"), "PitotFactor", 60, 20, TEntryMaskFilter.FilterDigitPoint, false, "LimitPitotFactor", 200);

			// The offset-factor combo and its text line exist only with the configuration switch;
			// the combo keys are the preset factors as F2 text.
			if (conf.ShowOffsetFactor)
			{
				m_entryCrossData.AddLineComboTranslate(m_rm.GetString("Label.OffsetFactor.Text"), "OffsetFactorDefault", 200, 200,
												 GenerateOffsetFactorDefaults(), string.Empty);
				m_entryCrossData.AddLineTextLabel(string.Empty, "OffsetFactor", 60, 20, TEntryMaskFilter.FilterDigitPoint, false, "LimitOffsetFactor", 200);
			}
			m_entryCrossData.AddLineTextLabel(m_rm.GetString("Label.TempAmbAir.Text"), "TempAmbAir", 60, 20, TEntryMaskFilter.FilterDigitPoint, false, "LimitTempAmbAir", 200);
			m_entryCrossData.AddLineTextLabel(m_rm.GetString("Label.HumAmbAir.Text"), "HumAmbAir", 60, 20, TEntryMaskFilter.FilterDigitPoint, false, "LimitHumAmbAir", 200);
			m_entryCrossData.AddLineTextLabel(m_rm.GetString("Label.DewpAmbAir.Text"), "DewpAmbAir", 60, 20, TEntryMaskFilter.FilterDigitPoint, false, "LimitDewpAmbAir", 200);
			m_entryCrossData.AddLineTextLabel(m_rm.GetString("Label.AbsPressure.Text"), "AbsPressure", 60, 20, TEntryMaskFilter.FilterDigit, false, "LimitAbsPressure", 200);
			m_tabPageFlow.Controls.Add(m_entryCrossData);
			m_infoFlow = new TInfoBox();
			m_infoFlow.Text = Localize.GetText(m_rm, "Info.Flow.Text");
			m_tabPageFlow.Controls.Add(m_infoFlow);

			// The optional data sheet page joins the extra pages, so it is applied on save and
			// refilled by the copy action.
			if (conf.IsDataSheet)
			{
				TabPageDataSheet dataTabPage = new TabPageDataSheet(m_database, m_rm, m_programType, systemFieldList.GetField("SystemID"));
				m_tabControl.Tabs.Add(dataTabPage);
				dataTabPage.Init();
				dataTabPage.ValuesChanged += new System.EventHandler(this.OnTextChanged);
				m_arrayTabPages.Add(dataTabPage);
			}

			// An edit converts the stored ISO values into the user's units before the masks are
			// filled.
			if(fUpdate)
			{
				m_strActualSystemID = systemFieldList.GetField("SystemID");
				SetCrossSectionDataOnUI(systemFieldList);
			}
			else
			{
				// Neuanlage
				// Kundendaten holen ...
				DalmeRex.Customer customer = new DalmeRex.Customer(database);
				// The customer's own details are the source of the default address; its AddName
				// field becomes the contact person.
				FieldList customerFields = customer.GetCustomerDetails(m_strActualCustomerID, false);
				// ... und übernehmen
				systemFieldList.AddField("OwnerAddress", "1");

				// New records start with the owner-address box ticked and the customer's address
				// copied in, so the mask already shows what UseOwnerAddressIfNeeded will store.
				systemFieldList.AddField("Street", customerFields.GetField("Street"));
				systemFieldList.AddField("ZIPCode", customerFields.GetField("ZIPcode"));
				systemFieldList.AddField("City", customerFields.GetField("City"));
				if (conf.HasCountryInAddressData(m_programType))
				{
					systemFieldList.AddField("Country", customerFields.GetField("Country"));
				}
				systemFieldList.AddField("ContactPerson", customerFields.GetField("AddName"));
				systemFieldList.AddField("Phone", customerFields.GetField("Phone"));
				systemFieldList.AddField("Fax", customerFields.GetField("Fax"));
				systemFieldList.AddField("Mobile", customerFields.GetField("Mobile"));
				systemFieldList.AddField("Email", customerFields.GetField("Email"));

				// 1 January 1900 serves as the not-set date: its year seeds both year spinners, at
				// the bottom of their 1900 to 2100 range, and the date fields receive it formatted
				// with the current culture's general pattern.
				DateTime dateNotSet = new DateTime(1900, 1, 1);
				string strDefaultYear = dateNotSet.Year.ToString();
				systemFieldList.AddField("BoilerYear", strDefaultYear);
				systemFieldList.AddField("FurnaceYear", strDefaultYear);
				systemFieldList.AddField("MaintenanceInterval", "12");
				systemFieldList.AddField("BoilerTypeInt", byte.MaxValue.ToString());
				systemFieldList.AddField("StartUpBoiler", dateNotSet.ToString("G", DateTimeFormatInfo.CurrentInfo));
				systemFieldList.AddField("StartUpBurner", dateNotSet.ToString("G", DateTimeFormatInfo.CurrentInfo));
				systemFieldList.AddField("LastChimneyVisit", dateNotSet.ToString("G", DateTimeFormatInfo.CurrentInfo));
				systemFieldList.AddField("LastService", dateNotSet.ToString("G", DateTimeFormatInfo.CurrentInfo));

				// Cleared so a new record never carries an ID into the update path; the insert
				// supplies or generates one.
				m_strActualSystemID = string.Empty;

				// Defaults
				systemFieldList.AddField("PitotFactor", fDefPitotFactor.ToString("F2"));
				// Defaults are given in ISO units and converted like stored data, with the
				// absolute pressure converted from 920 and shown without decimals; humidity 80
				// stays a plain percentage, and the circle shape is preselected.
				systemFieldList.AddField("OffsetFactor", fDefOffsetFactor.ToString("F2"));
				systemFieldList.AddField("TempAmbAir", UnitConv.ISOToUser(fDefTempAmbAir, m_unitsTemp).ToString("F1"));
				systemFieldList.AddField("HumAmbAir", fDefHumAmbAir.ToString("F1"));
				systemFieldList.AddField("DewpAmbAir", UnitConv.ISOToUser(fDefDewpAmbAir, m_unitsTemp).ToString("F1"));
				systemFieldList.AddField("AbsPressure", UnitConv.ISOToUser(920, m_unitsPressure).ToString("F0"));
				systemFieldList.AddField("Altitude", "0");
				m_radioCircle.Checked = true;
			}

			// Limit captions are built for new and edited records alike and fill the label fields
			// of the AddLineTextLabel lines; the pitot caption reads (0.01 ... 2.00) and the
			// offset caption (0.00 ... 10.00).
			systemFieldList.AddField("LimitPitotFactor", "(" + fMinPitotFactor.ToString("F2") + " ... " + fMaxPitotFactor.ToString("F2") + ")");
			systemFieldList.AddField("LimitOffsetFactor", "(" + fMinOffsetFactor.ToString("F2") + " ... " + fMaxOffsetFactor.ToString("F2") + ")");
			systemFieldList.AddField("LimitTempAmbAir", UnitConv.GetName(m_unitsTemp) + " (" + UnitConv.ISOToUser(fMinTempAmbAir, m_unitsTemp).ToString("F1") + " ... " + UnitConv.ISOToUser(fMaxTempAmbAir, m_unitsTemp).ToString("F1") + ")");
			systemFieldList.AddField("LimitHumAmbAir", "% (" + fMinHumAmbAir.ToString("F1") + " ... " + fMaxHumAmbAir.ToString("F1") + ")");
			systemFieldList.AddField("LimitDewpAmbAir", UnitConv.GetName(m_unitsTemp) + " (" + UnitConv.ISOToUser(fMinDewpAmbAir, m_unitsTemp).ToString("F1") + " ... " + UnitConv.ISOToUser(fMaxDewpAmbAir, m_unitsTemp).ToString("F1") + ")");
			systemFieldList.AddField("LimitAbsPressure", UnitConv.GetName(m_unitsPressure) +" (" + UnitConv.ISOToUser(fMinAbsPressure, m_unitsPressure).ToString("F0") + " ... " + UnitConv.ISOToUser(fMaxAbsPressure, m_unitsPressure).ToString("F0") + ")");

			systemFieldList.AddField("AltitudeUnit", UnitConv.GetName(m_unitsAltitude));
			systemFieldList.AddField("RefrigerantUnit", UnitConv.GetName(m_unitsRefrigerant));
			systemFieldList.AddField("OilAmountUnit", UnitConv.GetName(m_unitsOilAmount));
			systemFieldList.AddField("PressureUnit", UnitConv.GetName(m_unitsPressure));

			// A missing power unit is set to kW, the first entry of the unit list.
			if(systemFieldList.GetField("FurnacePowerUnit").Length == 0)
				systemFieldList.SetField("FurnacePowerUnit", "kW");
			if(systemFieldList.GetField("BoilerPowerUnit").Length == 0)
				systemFieldList.SetField("BoilerPowerUnit", "kW");

			// Power is kept as free text in the PowerText fields and copied into the display
			// fields here; SaveData reverses the move and stores 0 in the numeric fields.
			string strFurnacePower = systemFieldList.GetField("FurnacePowerText");
			if(strFurnacePower.Length > 0)
				systemFieldList.SetField("FurnacePower", strFurnacePower);
			string strBoilerPower = systemFieldList.GetField("BoilerPowerText");
			if(strBoilerPower.Length > 0)
				systemFieldList.SetField("BoilerPower", strBoilerPower);

			// Every mask is filled from the same list after all defaults, limits and unit names
			// are in place.
			m_entryMaskLocation.Fill(systemFieldList);
			m_entryMaskInstallation.Fill(systemFieldList);
			m_entryMaskCoolingDevice.Fill(systemFieldList);
			m_entryMaskBoiler.Fill(systemFieldList);
			m_entryMaskFurnace.Fill(systemFieldList);
			m_entryMaskMaintenance.Fill(systemFieldList);
			m_entryCrossData.Fill(systemFieldList);
			// Selects the combo entry for the loaded factor; it runs after the cross data mask
			// holds that factor because it reads the mask back.
			SetOffsetFactorDefault(systemFieldList);

			// Change handlers are hooked only now, after every Fill and the circle preselection,
			// so loading never marks the record as changed.
			m_entryMaskLocation.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryMaskInstallation.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryMaskCoolingDevice.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryMaskBoiler.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryMaskFurnace.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryMaskMaintenance.TextChanged += new EventHandler(this.OnTextChanged);
			m_entryCrossData.TextChanged += new EventHandler(this.OnTextChanged);
			m_textDiameter.TextChanged += new EventHandler(this.OnTextChanged);
			m_textBorder.TextChanged += new EventHandler(this.OnTextChanged);
			m_textBorder1.TextChanged += new EventHandler(this.OnTextChanged);
			m_textBorder2.TextChanged += new EventHandler(this.OnTextChanged);
			m_textAreaSize.TextChanged += new EventHandler(this.OnTextChanged);
			m_radioCircle.CheckedChanged += new EventHandler(this.OnTextChanged);
			m_radioSquare.CheckedChanged += new EventHandler(this.OnTextChanged);
			m_radioRectangle.CheckedChanged += new EventHandler(this.OnTextChanged);
			m_radioArea.CheckedChanged += new EventHandler(this.OnTextChanged);

			// The apply button starts disabled for edits and for lists without a SystemID; since
			// it also acts as the dirty flag, an enabled start makes IsDirty true from the outset.
			if (fUpdate || systemFieldList.GetField("SystemID").Length == 0)
				m_buttonApply.Enabled = false;//button "Übernehmen deaktivieren"
			else
				m_buttonApply.Enabled = true;
			
			// Applies the visibility group of the loaded fuel before the control is first shown.
			CheckFuelType();

			// Shows the finished control, lays it out once and re-runs the layout whenever another
			// page is selected.
			m_tabControl.Show();
			OnResize(EventArgs.Empty);
			m_tabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.OnSelectedTabChanged);
			m_entryMaskLocation.Focus();

		}//public SystemMask
		
		/// <summary>
		/// Converts the stored ISO values of a record into the user's units. Cross-section
		/// dimensions go straight into the flow boxes, while temperatures, pressure, altitude and
		/// the cooling amounts are rewritten in the list so a following Fill shows them converted;
		/// the list must therefore hold unconverted database values.
		/// </summary>
		private void SetCrossSectionDataOnUI(FieldList systemFieldList)
		{
			string strCrossSectionfType = systemFieldList.GetField("CrossSectionType");
			// The copy action hands in a list without the shown ID; the record's own one stays.
			if (systemFieldList.IsAvailable("SystemIDShown"))
				m_strSystemIdShownOld = systemFieldList.GetField("SystemIDShown");

			float fCrossDimA = 0.5f;
			float fCrossDimB = 0.5f;
			float fTemp = 0;
			float fDewp = 0;
			float fAbsPressure = 0;

			// Values that fail to parse come out as 0.
			float.TryParse(systemFieldList.GetField("CrossDimA"), out fCrossDimA);
			float.TryParse(systemFieldList.GetField("CrossDimB"), out fCrossDimB);
			float.TryParse(systemFieldList.GetField("TempAmbAir"), out fTemp);
			float.TryParse(systemFieldList.GetField("DewpAmbAir"), out fDewp);
			float.TryParse(systemFieldList.GetField("AbsPressure"), out fAbsPressure);

			// Type 1 is a square, 2 a rectangle, 3 a free area, and anything else, including 0 or
			// empty, a circle. Checking the radio also enables its boxes, and only the box of that
			// shape receives the stored value.
			if (strCrossSectionfType == "1")
			{
				m_radioSquare.Checked = true;
				m_textBorder.Text = UnitConv.ISOToUser(fCrossDimA, m_unitsLength).ToString("F2");
			}
			else if (strCrossSectionfType == "2")
			{
				m_radioRectangle.Checked = true;
				m_textBorder1.Text = UnitConv.ISOToUser(fCrossDimA, m_unitsLength).ToString("F2");
				m_textBorder2.Text = UnitConv.ISOToUser(fCrossDimB, m_unitsLength).ToString("F2");
			}
			else if (strCrossSectionfType == "3")
			{
				m_radioArea.Checked = true;
				m_textAreaSize.Text = UnitConv.ISOToUser(fCrossDimA, m_unitsArea).ToString("F4");
			}
			else
			{
				m_radioCircle.Checked = true;
				m_textDiameter.Text = UnitConv.ISOToUser(fCrossDimA, m_unitsLength).ToString("F2");
			}

			systemFieldList.SetField("TempAmbAir", UnitConv.ISOToUser(fTemp, m_unitsTemp).ToString("F1"));
			systemFieldList.SetField("DewpAmbAir", UnitConv.ISOToUser(fDewp, m_unitsTemp).ToString("F1"));
			// A stored pressure of 0 or less, or none, leaves the field empty, and
			// SetAbsolutePressure in turn keeps an empty field empty on save.
			if (fAbsPressure > 0)
			{
				systemFieldList.SetField("AbsPressure", UnitConv.ISOToUser(fAbsPressure, m_unitsPressure).ToString("F0"));
			}
			else
			{
				systemFieldList.SetField("AbsPressure", string.Empty);
			}

			// Altitude is parsed with the current culture, while the amounts below use the
			// invariant culture, matching how SetKoolStuff writes them; any failure leaves 0.
			float fAltitude = 0;
			try
			{
				fAltitude = Convert.ToSingle(systemFieldList.GetField("Altitude"));
			}
			catch { }
			systemFieldList.SetField("Altitude", UnitConv.ISOToUser(fAltitude, m_unitsAltitude).ToString("F0"));

			float fAmount = 0;
			try
			{
				fAmount = Single.Parse(systemFieldList.GetField("FillupOil"), NumberFormatInfo.InvariantInfo);
			}
			catch { }
			systemFieldList.SetField("FillupOil", UnitConv.ISOToUser(fAmount, m_unitsOilAmount).ToString("F1"));

			fAmount = 0;
			try
			{
				fAmount = Single.Parse(systemFieldList.GetField("FillupRefrigerant"), NumberFormatInfo.InvariantInfo);
			}
			catch { }
			systemFieldList.SetField("FillupRefrigerant", UnitConv.ISOToUser(fAmount, m_unitsRefrigerant).ToString("F1"));

			fAmount = 0;
			try
			{
				fAmount = Single.Parse(systemFieldList.GetField("MaxPressLow"), NumberFormatInfo.InvariantInfo);
			}
			catch { }
			systemFieldList.SetField("MaxPressLow", UnitConv.ISOToUser(fAmount, m_unitsPressure).ToString("F1"));

			fAmount = 0;
			try
			{
				fAmount = Single.Parse(systemFieldList.GetField("MaxPressHigh"), NumberFormatInfo.InvariantInfo);
			}
			catch { }
			systemFieldList.SetField("MaxPressHigh", UnitConv.ISOToUser(fAmount, m_unitsPressure).ToString("F1"));
		}//private void SetCrossSectionDataOnUI(FieldList systemFieldList)

		/// <summary>
		/// Copies the data of another system, picked in a search dialog, into the open masks. When
		/// the apply button shows unsaved edits, question 11078 must be confirmed first.
		/// </summary>
		private void OnButtonCopyFromClicked(object sender, EventArgs e)
		{
			SearchLocationDialog dialog = new SearchLocationDialog(m_database, m_programType, false, SearchLocationType.System, false);
			dialog.ShowDialog();
			if (dialog.DialogResult == DialogResult.OK)
			{
				// Captured before anything is loaded, so only edits made before the copy count as
				// unsaved.
				bool bChanged = m_buttonApply.Enabled;

				string strNewSystemID = dialog.SelectedSystemID;
				DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);
				FieldList fields = system.GetSystemDetails(strNewSystemID, false);

				if (!bChanged || Error.showQuestion(m_rm, 11078))
				{
					// Identity fields are removed so the copy keeps this record's ID, shown ID,
					// customer and identifier and adds no source timestamp.
					fields.RemoveField("SystemID");
					fields.RemoveField("SystemIDShown"); // aufpassen
					fields.RemoveField("CustomerID");
					fields.RemoveField("Identifier");
					fields.RemoveField("LastChange");
					fields.RemoveField("ReplikID");

					// If the copied data has the owner-address box ticked, its address is replaced
					// by the current customer's.
					UseOwnerAddressIfNeeded(ref fields);

					// The stored metric values are converted into the user's units before the masks are filled.
					SetCrossSectionDataOnUI(fields);
					m_entryMaskLocation.Fill(fields);
					m_entryMaskInstallation.Fill(fields);
					m_entryMaskCoolingDevice.Fill(fields);
					m_entryMaskBoiler.Fill(fields);
					m_entryMaskFurnace.Fill(fields);
					m_entryMaskMaintenance.Fill(fields);
					m_entryCrossData.Fill(fields);
					SetOffsetFactorDefault(fields);
					// Extra pages refill themselves from the same copied list.
					foreach (TabPageSystem tab in m_arrayTabPages)
					{
						tab.FillEntryMask(fields);
					}
				}//if (!bChanged || Error.showQuestion(m_rm, 11078))
			}//if (dialog.DialogResult == DialogResult.OK)
		}//private void OnButtonCopyFromClicked(object sender, EventArgs e)

	#endregion

	#region funktionen

		/// <summary>
		/// Creates the docked tab control hidden; it must exist before the constructor adds pages
		/// and before OnResize runs.
		/// </summary>
		private void CreateTabControl()
		{
			m_tabControl = new UltraTabControl();
			m_tabControl.Dock = DockStyle.Fill;
			m_tabControl.ViewStyle = ViewStyle.Office2007;
			m_tabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.SingleRowSizeToFit;
			m_tabControl.Hide();
			Controls.Add(m_tabControl);
		}//private void CreateTabControl()

		// Offset-Faktor-Standards in Dropdown-Liste setzen
		private void SetOffsetFactorDefault(FieldList systemFieldList)
		{
			// Selects the preset within 0.001 of the record's factor, else the last, user-defined
			// preset: 1.7 selects the 1.70 entry, while 2.3, or text that won't parse and is read
			// as 1, selects 1.00. The raw factor text is remembered for UpdateOffsetFactor.
			m_strlastSelectedOffsetFactorDefault = systemFieldList.GetField("OffsetFactor");

			float f = 1;
			try
			{
				f = Convert.ToSingle(m_strlastSelectedOffsetFactorDefault);
			}
			catch
			{ }
			FieldList fields = new FieldList();
			// Reads the current mask first so filling it again changes only the combo.
			m_entryCrossData.Read(fields);
			fields.SetField("OffsetFactorDefault", m_fOffsetFactorDefaultValues[m_fOffsetFactorDefaultValues.Length - 1].ToString("F2"));
			for (int j = 0; j < m_fOffsetFactorDefaultValues.Length; j++)
			{
				if (Math.Abs(f - m_fOffsetFactorDefaultValues[j]) < 0.001f)
				{
					fields.SetField("OffsetFactorDefault", m_fOffsetFactorDefaultValues[j].ToString("F2"));
					break;
				}
			}
			m_entryCrossData.Fill(fields);
		}//private void SetOffsetFactorDefault()

		/// <summary>
		/// Keys are the preset values as F2 text, the format SetOffsetFactorDefault and
		/// UpdateOffsetFactor use, so a selection can be compared with and copied into the factor
		/// field as text.
		/// </summary>
		private FieldList GenerateOffsetFactorDefaults()
		{
			FieldList OffsetFactorDefaultList = new FieldList();
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[0].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorPowerPlant.Text"));
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[1].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorNormalIndustrial.Text"));
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[2].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorIndustrialBefore.Text"));
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[3].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorOilGasBurner.Text"));
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[4].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorTurbine.Text"));
			OffsetFactorDefaultList.AddField(m_fOffsetFactorDefaultValues[5].ToString("F2"), Localize.GetText(m_rm, "Combo.KFactorUserDefined.Text"));


			return OffsetFactorDefaultList;
		}//private FieldList GenerateOffsetFactorDefaults()

		/// <summary>
		/// Empties the six field masks; the flow boxes, radios and cross data mask keep their
		/// content.
		/// </summary>
		public void Clear()
		{
			m_entryMaskLocation.Clear();
			m_entryMaskInstallation.Clear();
			m_entryMaskCoolingDevice.Clear();
			m_entryMaskBoiler.Clear();
			m_entryMaskFurnace.Clear();
			m_entryMaskMaintenance.Clear();
		}//public void Clear()

		/// <summary>
		/// Changes are pending while the apply button is enabled, which OnTextChanged does on every
		/// edit, until SaveData succeeds.
		/// </summary>
		public bool IsDirty()
		{
			return m_buttonApply.Enabled && !m_bFinished;
		}//public bool IsDirty()

		/// <summary>
		/// Stretches the tab control over the panel and places each info box 90 pixels above the
		/// bottom of its page, but never higher than 10 pixels under its mask: a page 500 high with
		/// a mask ending at 300 puts the box at 410, a page 350 high puts it at 310.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			m_tabControl.Left = 0;
			m_tabControl.Top = 0;
			m_tabControl.Width = this.Width;
			m_tabControl.Height = this.Height;

			m_infoLocation.Left = m_entryMaskLocation.Left;
			m_infoLocation.Width = m_tabPageLocation.Width - 30;
			m_infoLocation.Height = 80;

			m_infoFlow.Left = m_entryCrossData.Left;
			m_infoFlow.Width = m_tabPageFlow.Width - 30;
			m_infoFlow.Height = 80;

			int topInfoFlow = m_entryCrossData.Bottom + 10;
			if ((m_tabPageFlow.Height - 90) > topInfoFlow)
				topInfoFlow = m_tabPageFlow.Height - 90;
			m_infoFlow.Top = topInfoFlow;

			int topInfoLocation = m_entryMaskLocation.Bottom + 10;
			if ((m_tabPageLocation.Height - 90) > topInfoLocation)
				topInfoLocation = m_tabPageLocation.Height - 90;
			m_infoLocation.Top = topInfoLocation;

		}//protected override void OnResize(EventArgs e)

		private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			// Re-runs the layout because the info box positions depend on the size of the page
			// just selected.
			OnResize(EventArgs.Empty);
		}

		/// <summary>
		/// Daten speichern
		/// </summary>
		/// <returns>true wenn OK</returns>
		public bool SaveData()
		{

			// Steps run in a fixed order and stop at the first failure, which has already shown
			// its message or selected the offending tab: mask checks, unit conversion and ranges,
			// ID format, addresses, database write, extra pages, then the finished event.
			if (!AreEntryMasksValid())
			{
				return false;
			}

			// Only the masks of the current program type are read, so hidden pages contribute
			// nothing to the record.
			FieldList fields = GetFieldListFromEntryMasks();
			// Moves the typed power text into the PowerText fields and stores 0 as numeric power,
			// the reverse of the constructor's copy.
			fields.SetField("FurnacePowerText", fields.GetField("FurnacePower"));
			fields.SetField("BoilerPowerText", fields.GetField("BoilerPower"));
			fields.SetField("FurnacePower", "0");
			fields.SetField("BoilerPower", "0");

			// Only Frigo converts altitude and cooling amounts back to ISO; the other program
			// types skip this step.
			if ((m_programType == ProgramType.Frigo) && !SetKoolStuff(ref fields))
			{
				return false;
			}

			if (!SetAbsolutePressure(ref fields))
			{
				return false;
			}

			if ((m_programType == ProgramType.HeatingSystemEE) && !IsCrossSectionDataValid(ref fields))
			{
				return false;
			}

			if (!IsBoilerYearValid(ref fields))
			{
				return false;
			}

			// The ID may have at most 20 characters and no space; HeatingSystemEE shows message
			// 11016, the others 11015.
			string strSystemID = fields.GetField("SystemID");
			if (strSystemID.Length > 20 || strSystemID.IndexOf(" ") >= 0)
			{
				Error.showInfo(m_rm, m_programType == ProgramType.HeatingSystemEE? 11016 : 11015);
				return false;
			}

			// Owner and tester addresses are resolved after validation, from the customer record,
			// so they are stored as that record holds them.
			UseOwnerAddressIfNeeded(ref fields);
			if (!SetCustomerComplianceAddress(ref fields))
			{
				return false;
			}

			if (!StoreInDatabase(fields, strSystemID))
			{
				return false;
			}

			// When the masks supplied no ID, it is taken from the fields again before the extra
			// pages store their data under it.
			if (string.IsNullOrWhiteSpace(strSystemID))
			{
				strSystemID = fields.GetField("SystemID");
			}

			foreach (TabPageSystem tab in m_arrayTabPages)
			{
				tab.Apply(strSystemID);
			}

			// Marks the save as done so IsDirty turns false, then reports the saved ID to any
			// listener.
			m_bFinished = true;

			if (finished != null)
			{
				finished(this, new SystemFinishedEventArgs(fields.GetField("SystemID")));
			}

			return true;

		}//public bool SaveData()

		private bool SetAbsolutePressure(ref FieldList fields)
		{
			// An empty pressure stays empty. A number is converted to ISO and must lie between 590
			// and 1100 there, else the page holding the field is selected and 11017 shown; text
			// that won't parse becomes 920, the value new records start from. Results are
			// formatted with F4.
			string strAbs = fields.GetField("AbsPressure");
			if (strAbs != string.Empty)
			{
				float fAbsPressure = 0;
				if (Single.TryParse(strAbs, out fAbsPressure))
				{
					float f = 0;
					f = UnitConv.UserToISO(fAbsPressure, m_unitsPressure);
					if ((f < fMinAbsPressure) || (f > fMaxAbsPressure))
					{
						if (m_programType == ProgramType.HeatingSystemEE)
						{
							m_tabControl.SelectedTab = m_tabPageFlow.Tab;
						}
						else
						{
							m_tabControl.SelectedTab = m_tabPageInstallation.Tab;
						}
						Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.AbsPressure.Text"));
						return false;
					}
					fields.SetField("AbsPressure", f.ToString("F4"));
				}
				else
				{
					fields.SetField("AbsPressure", 920.0f.ToString("F4"));
				}
			}
			return true;
		}//private bool SetAbsolutePressure(ref FieldList fields)

		private FieldList GetFieldListFromEntryMasks()
		{
			// Reads the masks each program type shows: location for all, installation for all but
			// Frigo, cross data only for HeatingSystemEE, boiler and furnace for Condensate and
			// S5, cooling device only for Frigo. The maintenance mask is never read, and any other
			// program type yields an empty list.
			FieldList fields = new FieldList();
			switch (m_programType)
			{
				case ProgramType.HeatingSystemEE:
					m_entryMaskLocation.Read(fields);
					m_entryMaskInstallation.Read(fields);
					m_entryCrossData.Read(fields);
					break;

				case ProgramType.Condensate:
					m_entryMaskLocation.Read(fields);
					m_entryMaskInstallation.Read(fields);
					m_entryMaskBoiler.Read(fields);
					m_entryMaskFurnace.Read(fields);
					break;

				case ProgramType.S5:
					m_entryMaskLocation.Read(fields);
					m_entryMaskInstallation.Read(fields);
					m_entryMaskBoiler.Read(fields);
					m_entryMaskFurnace.Read(fields);
					break;

				case ProgramType.Frigo:
					m_entryMaskLocation.Read(fields);
					m_entryMaskCoolingDevice.Read(fields);
					break;
			}
			return fields;
		}//private FieldList GetFieldListFromEntryMasks()

		private bool AreEntryMasksValid()
		{
			// Checks every mask in page order, including those on hidden pages, and selects the
			// page of the first mask that fails; later masks are not checked.
			if (!m_entryMaskLocation.Check())
			{
				m_tabControl.SelectedTab = m_tabPageLocation.Tab;
				return false;
			}
			if (!m_entryMaskInstallation.Check())
			{
				m_tabControl.SelectedTab = m_tabPageInstallation.Tab;
				return false;
			}
			if (!m_entryMaskCoolingDevice.Check())
			{
				m_tabControl.SelectedTab = m_tabPageCoolingDevice.Tab;
				return false;
			}
			if (!m_entryMaskBoiler.Check())
			{
				m_tabControl.SelectedTab = m_tabPageBoiler.Tab;
				return false;
			}
			if (!m_entryMaskFurnace.Check())
			{
				m_tabControl.SelectedTab = m_tabPageFurnace.Tab;
				return false;
			}
			if (!m_entryMaskMaintenance.Check())
			{
				m_tabControl.SelectedTab = m_tabPageMaintenance.Tab;
				return false;
			}
			if (!m_entryCrossData.Check())
			{
				m_tabControl.SelectedTab = m_tabPageFlow.Tab;
				return false;
			}
			return true;
		}//private bool AreEntryMasksValid()

		/// <summary>
		/// Converts the Frigo values from user units to ISO. Altitude must lie between -500 and
		/// 5000 after conversion, else the cooling page is selected and 11024 shown; text that
		/// won't parse counts as 0 and passes. Amounts and pressures are stored with one decimal in
		/// the invariant culture, unparsable ones as 0.0.
		/// </summary>
		private bool SetKoolStuff(ref FieldList fields)
		{
			// Lage nur übernehmen bei frigo
			float fAltitude = 0;
			try
			{
				fAltitude = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("Altitude")), m_unitsAltitude);
			}
			catch
			{ }
			if (fAltitude < -500f || fAltitude > 5000f)
			{
				m_tabControl.SelectedTab = m_tabPageCoolingDevice.Tab;
				Error.showError(this, m_rm, 11024);
				return false;
			}
			fields.SetField("Altitude", fAltitude.ToString("F0"));

			float f = 0;
			try
			{
				f = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("FillupRefrigerant")), m_unitsRefrigerant);
			}
			catch
			{ }

			fields.SetField("FillupRefrigerant", f.ToString("F1", NumberFormatInfo.InvariantInfo));

			f = 0;
			try
			{
				f = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("FillupOil")), m_unitsOilAmount);
			}
			catch
			{ }
			fields.SetField("FillupOil", f.ToString("F1", NumberFormatInfo.InvariantInfo));

			f = 0;
			try
			{
				f = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("MaxPressLow")), m_unitsPressure);
			}
			catch
			{ }
			fields.SetField("MaxPressLow", f.ToString("F1", NumberFormatInfo.InvariantInfo));

			f = 0;
			try
			{
				f = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("MaxPressHigh")), m_unitsPressure);
			}
			catch
			{ }
			fields.SetField("MaxPressHigh", f.ToString("F1", NumberFormatInfo.InvariantInfo));

			return true;
		}//private bool SetKoolStuff(FieldList fields)

		/// <summary>
		/// Rejects a boiler year after the current one with message 11025; an empty or non-numeric
		/// year, and the 1900 default, pass.
		/// </summary>
		private bool IsBoilerYearValid(ref FieldList fields)
		{
			string strYear = fields.GetField("BoilerYear");
			try
			{
				if (Convert.ToInt32(strYear) > DateTime.Now.Year)
				{
					Error.showInfo(m_rm, 11025);
					return false;
				}
			}
			catch { }
			return true;
		}//private bool IsBoilerYearValid(FieldList fields)

		/// <summary>
		/// Validates and converts the flow page of HeatingSystemEE. All five dimension boxes are
		/// parsed and range-checked, including the disabled ones, so every box must hold a number
		/// within its range; any parse failure ends in message 11018 with the flow tab selected.
		/// </summary>
		private bool IsCrossSectionDataValid(ref FieldList fields)
		{
			float fDiameter = 0;
			float fBorder = 0;
			float fBorder1 = 0;
			float fBorder2 = 0;
			float fAreaSize = 0;
			float fTemp = 0;
			float fDewp = 0;

			try
			{
				fDiameter = UnitConv.UserToISO(Convert.ToSingle(m_textDiameter.Text), m_unitsLength);
				fBorder = UnitConv.UserToISO(Convert.ToSingle(m_textBorder.Text), m_unitsLength);
				fBorder1 = UnitConv.UserToISO(Convert.ToSingle(m_textBorder1.Text), m_unitsLength);
				fBorder2 = UnitConv.UserToISO(Convert.ToSingle(m_textBorder2.Text), m_unitsLength);
				fAreaSize = UnitConv.UserToISO(Convert.ToSingle(m_textAreaSize.Text), m_unitsArea);
				if ((fDiameter < fMinDim) || (fDiameter > fMaxDim) || (fBorder < fMinDim) || (fBorder > fMaxDim)
					|| (fBorder1 < fMinDim) || (fBorder1 > fMaxDim) || (fBorder2 < fMinDim) || (fBorder2 > fMaxDim)
					|| (fAreaSize < fMinDim) || (fAreaSize > fMaxDimArea))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11019 = Zahl ist nicht im erforderlichen Bereich.
					Error.showError(this, m_rm, 11019);
					return false;
				}

				float fPitotFactor = Convert.ToSingle(fields.GetField("PitotFactor"));
				// Without the offset-factor lines the last preset, 1.0, is checked instead of a
				// field, and it lies within 0 to 10.
				float fOffsetFactor = m_fOffsetFactorDefaultValues[m_fOffsetFactorDefaultValues.Length - 1];
				// show offset factor
				if (m_bHasOffsetFactor)
				{
					fOffsetFactor = Convert.ToSingle(fields.GetField("OffsetFactor"));
				}
				fTemp = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("TempAmbAir")), m_unitsTemp);
				float fHum = Convert.ToSingle(fields.GetField("HumAmbAir"));
				fDewp = UnitConv.UserToISO(Convert.ToSingle(fields.GetField("DewpAmbAir")), m_unitsTemp);

				// Each range check selects the flow tab and names its field in message 11017; the
				// first failing field ends validation, and temperature and dew point are compared
				// in ISO units.
				if ((fPitotFactor < fMinPitotFactor) || (fPitotFactor > fMaxPitotFactor))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11017 = Geben Sie einen Wert für ... von x ... x
					Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.PitotFactor.Text"));
					return false;
				}

				if ((fOffsetFactor < fMinOffsetFactor) || (fOffsetFactor > fMaxOffsetFactor))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11017 = Geben Sie einen Wert für ... von x ... x
					Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.OffsetFactor.Text"));
					return false;
				}

				if ((fTemp < fMinTempAmbAir) || (fTemp > fMaxTempAmbAir))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11017 = Geben Sie einen Wert für ... von x ... x
					Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.TempAmbAir.Text"));
					return false;
				}

				if ((fHum < fMinHumAmbAir) || (fHum > fMaxHumAmbAir))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11017 = Geben Sie einen Wert für ... von x ... x
					Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.HumAmbAir.Text"));
					return false;
				}

				if ((fDewp < fMinDewpAmbAir) || (fDewp > fMaxDewpAmbAir))
				{
					m_tabControl.SelectedTab = m_tabPageFlow.Tab;
					// 11017 = Geben Sie einen Wert für ... von x ... x
					Error.showErrorText(m_rm, 11017, Localize.GetText(m_rm, "Label.DewpAmbAir.Text"));
					return false;
				}
			}
			catch
			{
				Error.showError(this, m_rm, 11018);
				m_tabControl.SelectedTab = m_tabPageFlow.Tab;
				return false;
			}

			// Temperatures are stored in ISO units with four decimals.
			fields.SetField("TempAmbAir", fTemp.ToString("F4"));
			fields.SetField("DewpAmbAir", fDewp.ToString("F4"));

			// Shape code and dimensions follow the checked radio, using the codes
			// SetCrossSectionDataOnUI reads: a rectangle stores type 2 with both borders, a circle
			// type 0 with its diameter and 0 as the second dimension.
			if (m_radioCircle.Checked)
			{
				fields.AddField("CrossSectionType", "0");
				fields.AddField("CrossDimA", fDiameter.ToString("F4"));
				fields.AddField("CrossDimB", "0");
			}
			if (m_radioSquare.Checked)
			{
				fields.AddField("CrossSectionType", "1");
				fields.AddField("CrossDimA", fBorder.ToString("F4"));
				fields.AddField("CrossDimB", "0");
			}
			if (m_radioRectangle.Checked)
			{
				fields.AddField("CrossSectionType", "2");
				fields.AddField("CrossDimA", fBorder1.ToString("F4"));
				fields.AddField("CrossDimB", fBorder2.ToString("F4"));
			}
			if (m_radioArea.Checked)
			{
				fields.AddField("CrossSectionType", "3");
				fields.AddField("CrossDimA", fAreaSize.ToString("F4"));
				fields.AddField("CrossDimB", "0");
			}
			return true;
		}//private bool IsCrossSectionDataValid(FieldList fields)

		/// <summary>
		/// When the owner-address box holds "1", the address and contact fields are overwritten
		/// from the current customer on every call, not only when they differ; the country is
		/// copied only when the configuration has a country line.
		/// </summary>
		private void UseOwnerAddressIfNeeded(ref FieldList fields)
		{
			if (fields.GetField("OwnerAddress").Equals("1"))
			{
				// Checkbox "Gleich Wie Besitzeradresse" gesetzt
				DalmeRex.Customer customer = new DalmeRex.Customer(m_database);
				FieldList customerDetails = customer.GetCustomerDetails(m_strActualCustomerID, false);

				// Es können trotzdem noch Unterschiede vorhanden sein, deshalb wird nicht auf Änderung überprüft.
				fields.SetField("Street", customerDetails.GetField("Street"));
				fields.SetField("City", customerDetails.GetField("City"));
				fields.SetField("ZIPCode", customerDetails.GetField("ZIPCode"));
				Config conf = new Config(m_database);
				if (conf.HasCountryInAddressData(m_programType))
				{
					fields.SetField("Country", customerDetails.GetField("Country"));
				}
				fields.SetField("ContactPerson", customerDetails.GetField("AddName"));
				fields.SetField("Phone", customerDetails.GetField("Phone"));
				fields.SetField("Fax", customerDetails.GetField("Fax"));
				fields.SetField("Mobile", customerDetails.GetField("Mobile"));
				fields.SetField("EMail", customerDetails.GetField("EMail"));
			}
		}//private void UseOwnerAddressIfNeeded(ref FieldList fields)

		/// <summary>
		/// Lets the tester page, when present, add its fields and stop the save. If its
		/// same-as-folder flag is "1", the tester address fields are then taken from the customer
		/// record.
		/// </summary>
		private bool SetCustomerComplianceAddress(ref FieldList fields)
		{
			if (m_complianceTesterTab != null)
			{
				if (!m_complianceTesterTab.ReadData(ref fields))
				{
					return false;
				}
			}


			if (fields.GetField("ComplThirdPSameasFolder").Equals("1"))
			{
				// Checkbox "Gleich Wie Besitzeradresse" gesetzt
				DalmeRex.Customer customer = new DalmeRex.Customer(m_database);
				FieldList customerDetails = customer.GetCustomerDetails(m_strActualCustomerID, false);

				// Es können trotzdem noch Unterschiede vorhanden sein, deshalb wird nicht auf Änderung überprüft.
				fields.SetField("ComplThirdPCompanyName", customerDetails.GetField("ComplThirdPCompanyName"));
				fields.SetField("ComplThirdPPerson", customerDetails.GetField("ComplThirdPPerson"));
				fields.SetField("ComplThirdPStreet", customerDetails.GetField("ComplThirdPStreet"));
				fields.SetField("ComplThirdPCity", customerDetails.GetField("ComplThirdPCity"));
				fields.SetField("ComplThirdPZipcode", customerDetails.GetField("ComplThirdPZipcode"));
				fields.SetField("ComplThirdPPoBox", customerDetails.GetField("ComplThirdPPoBox"));
				fields.SetField("ComplThirdPPoZipCode", customerDetails.GetField("ComplThirdPPoZipCode"));
				fields.SetField("ComplThirdPPhone", customerDetails.GetField("ComplThirdPPhone"));
				fields.SetField("ComplThirdPEmail", customerDetails.GetField("ComplThirdPEmail"));
				fields.SetField("ComplThirdPPoCity", customerDetails.GetField("ComplThirdPPoCity"));
			}
			return true;
		}//private bool SetCustomerComplianceAddress(ref FieldList fields)

		/// <summary>
		/// Writes the record: an edit updates the row of m_strActualSystemID, a new record is
		/// inserted under the current customer. Each refusal shows its own message and returns
		/// false.
		/// </summary>
		private bool StoreInDatabase(FieldList fields, string strSystemID)
		{
			DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);

			// IDShown überprüfen, wenn nötig
			if (m_programType == ProgramType.Condensate)
			{
				// For Condensate the shown ID must be unique; an edit that kept its shown ID skips
				// the lookup so the record isn't reported as clashing with itself.
				string strNewIDShown = fields.GetField("SystemIDShown");

				bool bCheckIDShown = true;
				if (m_fUpdate && (m_strSystemIdShownOld == strNewIDShown))
				{
					bCheckIDShown = false;
				}
				if (bCheckIDShown && system.IsSystemIDShownUsed(strNewIDShown))
				{
					Error.showError(this, m_rm, 11014);
					return false;
				}
			}

			if (m_fUpdate)
			{
				strSystemID = m_strActualSystemID;
				fields.SetField("SystemID", m_strActualSystemID);
				if (!system.Update(fields))
				{
					Error.showError(this, m_rm, 11001);
					return false;
				}
			}
			else
			{
				// Neuanlage
				fields.AddField("CustomerID", m_strActualCustomerID);
				// HeatingSystemEE requires the identifier to be unused for this customer and takes
				// the next generated system ID.
				if (m_programType == ProgramType.HeatingSystemEE)
				{
					if (system.IsSystemIDFolderUsed(m_strActualCustomerID, fields.GetField("Identifier")))
					{
						Error.showError(this, m_rm, 11021);
						return false;
					}
					strSystemID = system.GetNextSystemID();
					fields.AddField("SystemID", strSystemID);
				}
				// Insert results other than the three listed count as success.
				switch (system.Insert(fields))
				{
					case DatabaseError.SystemErrSave:
						Error.showError(this, m_rm, 11001);
						return false;
					case DatabaseError.SystemIDExists:
						Error.showInfo(this, m_rm, 11013);
						return false;
					case DatabaseError.SystemIDShownExists:
						Error.showInfo(this, m_rm, 11014);
						return false;
				}
			}
			return true;
		}//private bool StoreInDatabase(FieldList fields)

		/// <summary>
		/// Shared handler for masks, boxes, radios and extra pages: it reapplies the fuel and
		/// offset-factor rules, forwards equipment changes to the fuel page and enables the apply
		/// button that IsDirty reads.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			CheckFuelType();
			UpdateOffsetFactor();
			if (sender == m_complianceEquipmentDataTab)
			{
				UpdateEquipmentTypeAndSiteRatedFuel();
			}
			m_buttonApply.Enabled = true;
		}//private void OnTextChanged(object sender, EventArgs e)

		/// <summary>
		/// Pushes the equipment page's type and site-rated horsepower into the fuel page; it does
		/// nothing unless compliance testing is configured and both pages exist.
		/// </summary>
		private void UpdateEquipmentTypeAndSiteRatedFuel()
		{
			Config configuration = new Config(m_database);
			if ((configuration.HasComplianceTest) && (m_complianceEquipmentDataTab != null) && (m_complianceFuelTab != null))
			{
				string strEquipmentType = m_complianceEquipmentDataTab.GetEquipmentTypeString();
				EquipmentType eEquipmentType = m_complianceEquipmentDataTab.GetEquipmentType();
				string strSiteRatedHP = m_complianceEquipmentDataTab.GetSiteRatedHorsePower();

				m_complianceFuelTab.SetEquipmentType(strEquipmentType, eEquipmentType);
				m_complianceFuelTab.UpdateSiteRatedHorsePower(strSiteRatedHP);
			}

		}//private void UpdateEquipmentTypeAndSiteRatedFuel()

		/// <summary>
		/// Keeps combo and factor text in step. A new combo selection is copied into the factor
		/// text, so picking 1.80 after 1.40 sets the factor to 1.80. If the text then differs from
		/// the remembered selection, as after typing a value, the combo switches to the
		/// user-defined preset 1.00.
		/// </summary>
		private void UpdateOffsetFactor()
		{
			FieldList fields = new FieldList();
			m_entryCrossData.Read(fields);
			string strSelectedKfak = fields.GetField("OffsetFactorDefault");
			if (m_strlastSelectedOffsetFactorDefault != strSelectedKfak)
			{
				m_strlastSelectedOffsetFactorDefault = strSelectedKfak;
				fields.SetField("OffsetFactor", strSelectedKfak);
			}
			if (fields.GetField("OffsetFactor") != m_strlastSelectedOffsetFactorDefault)
			{
				fields.SetField("OffsetFactorDefault", m_fOffsetFactorDefaultValues[m_fOffsetFactorDefaultValues.Length - 1].ToString("F2"));
			}
			m_entryCrossData.Fill(fields);
		}//private void UpdateOffsetFactor()

		/// <summary>
		/// Reads the selected fuel, shows the AdditionalData lines of the matching visibility
		/// group, and for gas or oil keeps only one rating set; other fuels show no group.
		/// </summary>
		private void CheckFuelType()
		{
			FieldList fields = new FieldList();
			m_entryMaskInstallation.Read(fields);

			bool bGasOrOil = false;
			switch (DefaultFuels.GetFuelType(m_rm, fields.GetField("FurnaceFuel")))
			{
				case FuelType.Gas:
					bGasOrOil = true;
					m_entryMaskInstallation.VisibilityGroup = "Gas";
					break;
				case FuelType.Oil:
					bGasOrOil = true;
					m_entryMaskInstallation.VisibilityGroup = "Oil";
					break;
				case FuelType.Solid:
					m_entryMaskInstallation.VisibilityGroup = "Solid";

					break;
				default:
					m_entryMaskInstallation.VisibilityGroup = string.Empty;
					break;
			}
			// The checks run in order 1, 2, 3 and each value other than "0" clears the other two,
			// so the first set value wins: 0, 4, 2 becomes 0, 4, 0. An empty value also counts as
			// set. Solid fuels keep all three values.
			if (bGasOrOil)
			{
				// Check rating
				if (fields.GetField("AdditionalData1") != "0")
				{
					fields.SetField("AdditionalData2", "0");
					fields.SetField("AdditionalData3", "0");
				}
				if (fields.GetField("AdditionalData2") != "0")
				{
					fields.SetField("AdditionalData1", "0");
					fields.SetField("AdditionalData3", "0");
				}
				if (fields.GetField("AdditionalData3") != "0")
				{
					fields.SetField("AdditionalData1", "0");
					fields.SetField("AdditionalData2", "0");
				}
			}

			// The mask is refilled even when no rating changed, then invalidated so it repaints.
			m_entryMaskInstallation.Fill(fields);
			m_entryMaskInstallation.Invalidate();
		}//private void CheckFuelType()

		/// <summary>
		/// Enables only the diameter box; acting only when checked ignores the CheckedChanged
		/// raised as the radio is unchecked.
		/// </summary>
		private void OnRadioCircleChecked(object sender, EventArgs e)
		{
			if (m_radioCircle.Checked)
			{
				m_textDiameter.Enabled = true;
				m_textBorder.Enabled = false;
				m_textBorder1.Enabled = false;
				m_textBorder2.Enabled = false;
				m_textAreaSize.Enabled = false;
			}
		}//private void OnRadioCircleChecked(object sender, EventArgs e)

		/// <summary>
		/// Enables only the square's border box, again only on the checked transition.
		/// </summary>
		private void OnRadioSquareChecked(object sender, EventArgs e)
		{
			if (m_radioSquare.Checked)
			{
				m_textDiameter.Enabled = false;
				m_textBorder.Enabled = true;
				m_textBorder1.Enabled = false;
				m_textBorder2.Enabled = false;
				m_textAreaSize.Enabled = false;
			}
		}//private void OnRadioSquareChecked(object sender, EventArgs e)

		/// <summary>
		/// Enables both border boxes of the rectangle, again only on the checked transition.
		/// </summary>
		private void OnRadioRectangleChecked(object sender, EventArgs e)
		{
			if (m_radioRectangle.Checked)
			{
				m_textDiameter.Enabled = false;
				m_textBorder.Enabled = false;
				m_textBorder1.Enabled = true;
				m_textBorder2.Enabled = true;
				m_textAreaSize.Enabled = false;
			}
		}//private void OnRadioRectangleChecked(object sender, EventArgs e)

		/// <summary>
		/// Enables only the area box, whose value IsCrossSectionDataValid stores as the first
		/// dimension with type 3.
		/// </summary>
		private void OnRadioAreaChecked(object sender, EventArgs e)
		{
			if (m_radioArea.Checked)
			{
				m_textDiameter.Enabled = false;
				m_textBorder.Enabled = false;
				m_textBorder1.Enabled = false;
				m_textBorder2.Enabled = false;
				m_textAreaSize.Enabled = true;
			}
		}//private void OnRadioAreaChecked(object sender, EventArgs e)


		#endregion

	}//class SystemMask
}

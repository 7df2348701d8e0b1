/*
 * Shows a modal picker in which the user chooses one report data field from a categorized tree and
 * then reads back its internal and display names. The constructor copies the report's fields into
 * m_fieldsReport and overlays texts from the category tables that fit the program type, location
 * and compliance setting. It then files each field under a root node and folders parsed from its
 * '$'-separated category path, dropping fields that are marked or filtered to Hide.
 * Data-entry-form fields and per-channel measurement fields are added afterwards. A field node's
 * Tag holds its internal name; it gates the OK button and feeds InternationalName, LocalizedName
 * and ActualField.
 */
using System;
using Obbera.UI;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obbera.Base;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using BrateVan;
using DalmeRex;

namespace Obbera.Modul.ReportDesign {
    /// <summary>
    /// All of the dialog's input comes through the constructor. Callers may set ActualField to
    /// preselect a node and afterwards read InternationalName and LocalizedName. Both getters read
    /// the tree node that is selected at the moment they are called, so their values follow the
    /// current selection rather than a stored result.
    /// </summary>
    class DataFieldsDialog : Form {
        /// <summary>
        /// Resources of this module: the window icon, the folder and text bitmaps and every
        /// localized label. It is created in the constructor after the category tables are applied,
        /// because those need no resources, and before the tree fill loop, which needs it for
        /// category texts.
        /// </summary>
        private ResourceManager m_rm;
        /// <summary>
        /// Fills the whole form and holds the tree, the info box and both buttons, so all layout is
        /// relative to the panel's client area.
        /// </summary>
        private Panel m_panel;
        /// <summary>
        /// Map from internal field name to display text. It starts as a copy of the report's fields
        /// and has texts overwritten by AddDataFieldCategory. It defines which fields the tree fill
        /// loop walks, and it later gains the measurement channel entries. LocalizedName looks
        /// names up here by the selected node's Tag.
        /// </summary>
        private FieldList m_fieldsReport;
        /// <summary>
        /// Holds three kinds of node: root categories and folders (image 0, Tag left null), and
        /// selectable fields (image 1, Tag set to the internal name). OnTreeViewClick, the
        /// double-click handler and both name properties all rely on this Tag and image distinction
        /// to tell a field from a folder.
        /// </summary>
        private TreeView m_treeView;
        /// <summary>
        /// Shows the help text of the selected field, or a localized placeholder when the field has
        /// no help text or a folder is selected.
        /// </summary>
        private Obbera.UI.Controls.TInfoBox m_infoField;
        /// <summary>
        /// Disabled until a node with a Tag is selected, so OK can only confirm a data field and
        /// never a folder.
        /// </summary>
        private Obbera.UI.Controls.TButtonX m_buttonOK;
        private Obbera.UI.Controls.TButtonX m_buttonCancel;
        /// <summary>
        /// The Measurement root node, kept so that AddMeasurementChannelFields can attach its
        /// channel folders under it. The fill loop assigns it only when a field finds that root
        /// already present. It therefore stays null unless at least two fields end up filed under
        /// Measurement.
        /// </summary>
        private TreeNode m_CategoryMeasurement;
        /// <summary>
        /// The report passed to the constructor. AddDataFieldCategory asks it whether user texts
        /// replace the localized names, so it is assigned before any category table is applied.
        /// </summary>
        private TReport m_report;
        #region Data field categories

        /// <summary>
        /// Main lookup table from internal field name to category path. A path is either a bare
        /// root such as 'System' or 'Root$Sub$Folder...', split on '$' by SplitCategory; the root
        /// 'Hide' keeps a field out of the tree. Lookups take the first exact, case-sensitive
        /// match, so for a name listed twice the earlier entry wins: SystemPipeType lands in
        /// System$Installation rather than HeatingCheck$Input, and Print.Date in Print rather than
        /// Print$CoolingProtocol. Names ending in $01 keep that suffix here; only the tree node's
        /// Tag drops it.
        /// </summary>
        DataFieldCategory[] m_dataFieldCategories = new DataFieldCategory[]
        {
            new DataFieldCategory("CustomerCustomerID",							"Hide"),
            new DataFieldCategory("CustomerCustomerIDShown",					"Customer"),
            new DataFieldCategory("CustomerLastname",							"Customer"),
            new DataFieldCategory("CustomerTitle",								"Customer"),
            new DataFieldCategory("CustomerFirstName",							"Customer"),
            new DataFieldCategory("CustomerAddName",							"Customer"),
            new DataFieldCategory("CustomerLastName",							"Customer"),
            new DataFieldCategory("CustomerNameComplete",						"Customer"),
            new DataFieldCategory("CustomerStreet",								"Customer"),
            new DataFieldCategory("CustomerCity",								"Customer"),
            new DataFieldCategory("CustomerZIPCode",							"Customer"),
            new DataFieldCategory("CustomerPostBox",							"Customer"),
            new DataFieldCategory("CustomerPBZIPCode",							"Customer"),
            new DataFieldCategory("CustomerPBCity",								"Customer"),
            new DataFieldCategory("CustomerCountry",							"Customer"),
            new DataFieldCategory("CustomerPhone",								"Customer"),
            new DataFieldCategory("CustomerPhone2",								"Customer"),
            new DataFieldCategory("CustomerMobile",								"Customer"),
            new DataFieldCategory("CustomerFax",								"Customer"),
            new DataFieldCategory("CustomerEmail",								"Customer"),
            new DataFieldCategory("CustomerRemark",								"Customer"),
            new DataFieldCategory("CustomerCityComplete",						"Customer"),
            
            new DataFieldCategory("MeasurementStartTime",						"Measurement"),
            new DataFieldCategory("MeasurementEndTime",							"Measurement"),
            new DataFieldCategory("MeasurementDuration",						"Measurement"),
            new DataFieldCategory("MeasurementInstrument",						"Measurement"),
            new DataFieldCategory("MeasurementSerialNumber",					"Measurement"),
            new DataFieldCategory("MeasurementCheckPressure",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementWorkingPressure",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementGasType",							"Measurement$Pressure"),
            new DataFieldCategory("MeasurementReferenceGas",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPipelineVolume",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementVisualInspection",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPipelineType",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementServiceability",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTestType",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementConnectionTypeToPipe",			"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPipelineMaterial",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPipelineCompressionConnectors",	"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPipelineNominalDiameter",			"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPressureDiffAllowed",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTelltaleCount",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTelltaleNumber",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementLeakageRateUncorrected",			"Measurement$Pressure"),
            new DataFieldCategory("MeasurementRemark",							"Measurement"),
            new DataFieldCategory("MeasurementFuel",							"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementCO2max",							"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementO2Ref",						    "Measurement$Fluegas"),
            new DataFieldCategory("MeasurementOilDerivat",						"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementSmokeNumber1",					"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementSmokeNumber2",					"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementSmokeNumber3",					"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementSmokeNumberMean",					"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementSmokePumpNr",						"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementHCT",								"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementqAUncertainty",					"Measurement$Fluegas"),
            new DataFieldCategory("MeasurementID",								"Measurement"),
            new DataFieldCategory("MeasurementStabilizationTime",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementStabilizationTimeActual",			"Measurement$Pressure"),
            new DataFieldCategory("MeasurementStabilizationTimeRequired",		"Measurement$Pressure"),
            new DataFieldCategory("MeasurementMeasureTime",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementAbsolutePressure",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementReferencePressure",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementVolume",							"Measurement$Pressure"),
            new DataFieldCategory("MeasurementStartStabilization",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementStartMeasurement",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementStopMeasurement",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPressure1",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPressure2",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementPressureDiff",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTolerance",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementLeakageRate",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTemperatureChange",				"Measurement$Pressure"),
            new DataFieldCategory("MeasurementRequiredPeriod",					"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTestMedium",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTestPassed",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTestFailed",						"Measurement$Pressure"),
            new DataFieldCategory("MeasurementTesterName",						"Measurement"),
            new DataFieldCategory("MeasurementIdentification",				    "Measurement"),
            
            new DataFieldCategory("MeasurementAltitude",						"Measurement$Refrigeration"),
            new DataFieldCategory("MeasurementPressureMode",					"Measurement$Refrigeration"),
            new DataFieldCategory("MeasurementRefrigerant",						"Measurement$Refrigeration"),
            
            new DataFieldCategory("MeasurementFuelHumidity",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementLoadRange",						"Measurement$Particle"),
            new DataFieldCategory("MeasurementNominalPower",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementFirmwareVersionProbe",			"Measurement$Particle"),
            new DataFieldCategory("MeasurementFirmwareVersionBox",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementSerialNumberProbe",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementSerialNumberBox",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementLastServiceBox",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementLastServiceProbe",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementCOUncertainty95",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementMassUncertainty95",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementMassUncertainty75",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementFirmwareVersion",					"Measurement"),
            new DataFieldCategory("MeasurementSystemType",						"Measurement$Particle"),
            new DataFieldCategory("MeasurementAmbientTemperature",				"Measurement$Particle"),
            new DataFieldCategory("MeasurementAmbientHumidity",					"Measurement$Particle"),
            new DataFieldCategory("MeasurementParticleLimit",					"Measurement$Particle"),
            new DataFieldCategory("Print.MeasureType",  "Measurement"),

            new DataFieldCategory("OwnerCompany",								"Owner"),
            new DataFieldCategory("OwnerStreet",								"Owner"),
            new DataFieldCategory("OwnerCity",									"Owner"),
            new DataFieldCategory("OwnerCountry",								"Owner"),
            new DataFieldCategory("OwnerPhone",									"Owner"),
            new DataFieldCategory("OwnerFax",									"Owner"),
            new DataFieldCategory("OwnerMobile",								"Owner"),
            new DataFieldCategory("OwnerEmail",									"Owner"),
            new DataFieldCategory("OwnerHomepage",								"Owner"),
            
            new DataFieldCategory("Print.Phone",								"Print"),
            new DataFieldCategory("Print.Fax",									"Print"),
            new DataFieldCategory("Print.Mobile",								"Print"),
            new DataFieldCategory("Print.Email",								"Print"),
            new DataFieldCategory("Print.Homepage",								"Print"),
            new DataFieldCategory("Print.Proprietor",							"Print"),
            new DataFieldCategory("Print.Operator",								"Print"),
            new DataFieldCategory("Print.Plant",								"Print"),
            new DataFieldCategory("Print.Measurement",							"Print"),
            new DataFieldCategory("Print.MeasureTypePrint",						"Print"),
            new DataFieldCategory("Print.Start",								"Print"),
            new DataFieldCategory("Print.End",									"Print"),
            new DataFieldCategory("Print.Device",								"Print"),
            new DataFieldCategory("Print.SerialNumber",							"Print"),
            new DataFieldCategory("Print.StabilizationTime",					"Print"),
            new DataFieldCategory("Print.MeasureTime",							"Print"),
            new DataFieldCategory("Print.AbsolutePressure",						"Print"),
            new DataFieldCategory("Print.ReferencePressure",					"Print"),
            new DataFieldCategory("Print.StartStabilization",					"Print"),
            new DataFieldCategory("Print.StartMeasurement",						"Print"),
            new DataFieldCategory("Print.StopMeasurement",						"Print"),
            new DataFieldCategory("Print.Volume",								"Print"),
            new DataFieldCategory("Print.Pressure1",							"Print"),
            new DataFieldCategory("Print.Pressure2",							"Print"),
            new DataFieldCategory("Print.PressureDiff",							"Print"),
            new DataFieldCategory("Print.Tolerance",							"Print"),
            new DataFieldCategory("Print.LeakageRate",							"Print"),
            new DataFieldCategory("Print.TemperatureChange",					"Print"),
            new DataFieldCategory("Print.Gastype",								"Print"),
            new DataFieldCategory("Print.Seconds",								"Print"),
            new DataFieldCategory("Print.Liter",								"Print"),
            new DataFieldCategory("Print.Refrigerant",							"Print"),
            new DataFieldCategory("Print.MeasureTemplate",						"Print"),
            new DataFieldCategory("Print.DurationActual",						"Print"),
            new DataFieldCategory("Print.DurationExpected",						"Print"),
            new DataFieldCategory("Print.FirmwareVersion",						"Print"),
            new DataFieldCategory("Print.Types",								"Print"),
            new DataFieldCategory("Print.LastService",							"Print"),
            new DataFieldCategory("Print.ExtendedUncertainties",				"Print"),
            new DataFieldCategory("Print.ParticleConcentration",				"Print"),
            new DataFieldCategory("Print.COConcentration",						"Print"),
            new DataFieldCategory("Print.Fuel",								    "Print"),
            new DataFieldCategory("Print.O2base",							    "Print"),
            new DataFieldCategory("Print.CO2max",						 	    "Print"),
            new DataFieldCategory("Print.FuelHumidity",							"Print"),
            new DataFieldCategory("Print.ParticleLimit",						"Print"),
            new DataFieldCategory("Print.AmbientTemperature",					"Print"),
            new DataFieldCategory("Print.AmbientHumidity",						"Print"),
            new DataFieldCategory("Print.HeatCarrierTemperature",				"Print"),
            new DataFieldCategory("Print.NominalPower",						    "Print"),
            new DataFieldCategory("Print.LoadRange",							"Print"),
            new DataFieldCategory("Print.Confidenceinterval95",					"Print"),
            new DataFieldCategory("Print.Signature",							"Print"),
            new DataFieldCategory("Print.Date",									"Print"),
            new DataFieldCategory("Print.ParticleBox",							"Print"),
            new DataFieldCategory("Print.Probe",								"Print"),
            new DataFieldCategory("Print.Place",								"Print"),
            new DataFieldCategory("Print.Analyzer",								"Print"),

            new DataFieldCategory("Print.AmbientTemperature",					"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Allocation",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Comment",								"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Date",									"Print$CoolingProtocol"),
            new DataFieldCategory("Print.DateTime",								"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Difference",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Evacuation",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.LeakTest",								"Print$CoolingProtocol"),
            new DataFieldCategory("Print.MeasurementLocation",					"Print$CoolingProtocol"),
            new DataFieldCategory("Print.MeasurementProtocol",					"Print$CoolingProtocol"),
            new DataFieldCategory("Print.MeasurePointBlue",						"Print$CoolingProtocol"),
            new DataFieldCategory("Print.MeasurePointRed",						"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Medium",								"Print$CoolingProtocol"),
            new DataFieldCategory("Print.PressurePabs",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Pressures",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.ProbeType",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Signature",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Subcooling",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Superheating",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Target",								"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Temperature",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.Temperatures",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.TestingCompany",						"Print$CoolingProtocol"),
            new DataFieldCategory("Print.TheExpert",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.TheOperator",							"Print$CoolingProtocol"),
            new DataFieldCategory("Print.toWater",							    "Print$CoolingProtocol"),
            new DataFieldCategory("Print.ActualTemperature",					"Print$CoolingProtocol"),

            new DataFieldCategory("SystemSystemIDShown",						"System"),
            new DataFieldCategory("SystemCity",									"System$Address"),
            new DataFieldCategory("SystemStreet",								"System$Address"),
            new DataFieldCategory("SystemSystemID",								"Hide"),
            new DataFieldCategory("SystemOwnerAddress",							"System$Address"),
            new DataFieldCategory("SystemZIPCode",								"System$Address"),
            new DataFieldCategory("SystemCountry",								"System$Address"),
            new DataFieldCategory("SystemPhone",								"System$Address"),
            new DataFieldCategory("SystemMobile",								"System$Address"),
            new DataFieldCategory("SystemFax",									"System$Address"),
            new DataFieldCategory("SystemEMail",								"System$Address"),
            new DataFieldCategory("SystemBoilerManufacturer",					"System$Boiler"),
            new DataFieldCategory("SystemBoilerType",							"System$Boiler"),
            new DataFieldCategory("SystemBoilerPower",							"System$Boiler"),
            new DataFieldCategory("SystemBoilerYear",							"System$Boiler"),
            new DataFieldCategory("SystemFurnaceYear",							"System$Furnace"),
            new DataFieldCategory("SystemPipeType",								"System$Installation"),
            new DataFieldCategory("SystemPipeLength",							"System$Installation"),
            new DataFieldCategory("SystemPipeWidth",							"System$Installation"),
            new DataFieldCategory("SystemPipeVolume",							"System$Installation"),
            new DataFieldCategory("SystemTelltaleNumber",						"System$Installation"),
            new DataFieldCategory("SystemCustomerID",							"System"),
            new DataFieldCategory("SystemContactPerson",						"System$Address"),
            new DataFieldCategory("SystemOperatingPressure",					"System$Installation"),
            new DataFieldCategory("SystemFactoryNumber",						"System$Installation"),
            new DataFieldCategory("SystemTelltaleNumber$01", 					"System$InstallationEE"),
            new DataFieldCategory("SystemFactoryNumber$01", 					"System$InstallationEE"),
            new DataFieldCategory("SystemFurnaceFuel$01", 						"System$InstallationEE"),
            new DataFieldCategory("SystemSpecial01",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial02",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial03",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial04",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial05",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial06",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial07",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial08",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial09",							"System$SpecialData"),
            new DataFieldCategory("SystemSpecial10",							"System$SpecialData"),
            new DataFieldCategory("VAR0",										"Measurement$InputFields"),
            new DataFieldCategory("VAR1",										"Measurement$InputFields"),
            new DataFieldCategory("VAR2",										"Measurement$InputFields"),
            new DataFieldCategory("VAR3",										"Measurement$InputFields"),
            new DataFieldCategory("VAR4",										"Measurement$InputFields"),
            new DataFieldCategory("VAR5",										"Measurement$InputFields"),
            new DataFieldCategory("VAR6",										"Measurement$InputFields"),
            new DataFieldCategory("VAR7",										"Measurement$InputFields"),
            new DataFieldCategory("VAR8",										"Measurement$InputFields"),
            new DataFieldCategory("VAR9",										"Measurement$InputFields"),
            new DataFieldCategory("VAR10",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR11",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR12",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR13",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR14",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR15",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR16",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR17",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR18",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR19",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR20",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR21",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR22",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR23",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR24",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR25",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR26",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR27",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR28",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR29",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR30",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR31",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR32",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR33",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR34",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR35",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR36",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR37",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR38",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR39",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR40",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR41",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR42",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR43",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR44",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR45",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR46",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR47",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR48",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR49",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR50",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR51",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR52",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR53",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR54",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR55",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR56",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR57",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR58",										"Measurement$InputFields16"),
            new DataFieldCategory("VAR59",										"Measurement$InputFields16"),
            new DataFieldCategory("SystemPitotFactor",							"System$Flow"),
            new DataFieldCategory("SystemCrossDimA",							"System$Flow"),
            new DataFieldCategory("SystemCrossDimB",							"System$Flow"),
            new DataFieldCategory("SystemDewpAmbAir",							"System$Flow"),
            new DataFieldCategory("SystemHumAmbAir",							"System$Flow"),
            new DataFieldCategory("SystemAbsPressure",							"System$Flow"),
            new DataFieldCategory("SystemCrossSectionType",						"System$Flow"),
            new DataFieldCategory("SystemOffsetFactor",							"System$Flow"),
            new DataFieldCategory("SystemTempAmbAir",							"System$Flow"),
            new DataFieldCategory("SystemInstallDate",							"Hide"),
            new DataFieldCategory("SystemMaintenanceInterval",					"Hide"),
            new DataFieldCategory("SystemLastMaintenance",						"Hide"),
            new DataFieldCategory("SystemNextMaintenance",						"Hide"),
            new DataFieldCategory("SystemSelection",							"Hide"),

            new DataFieldCategory("SystemNozzleSize",							"System$Installation"),
            new DataFieldCategory("SystemSprayAngle",							"System$Installation"),
            new DataFieldCategory("SystemOilPressure",							"System$Installation"),
            new DataFieldCategory("SystemRemark",								"System"),
            new DataFieldCategory("SystemCityComplete",							"System$Address"),
            new DataFieldCategory("SystemIdentifier",							"System"),
            new DataFieldCategory("SystemDataSheet",							"Hide"),

            new DataFieldCategory("SystemBoilerPowerText",						"System$Boiler"),
            new DataFieldCategory("SystemBoilerPowerUnit",						"System$Boiler"),
            new DataFieldCategory("SystemBoilerSerialNumber",					"System$Boiler"),

            new DataFieldCategory("SystemRefrigerant",							"System$CoolingDevice"),
            new DataFieldCategory("SystemAltitude",								"System$CoolingDevice"),
            new DataFieldCategory("SystemFillUpRefrigerant",					"System$CoolingDevice"),
            new DataFieldCategory("SystemFillupOil",							"System$CoolingDevice"),
            new DataFieldCategory("SystemMaxPressLow",							"System$CoolingDevice"),
            new DataFieldCategory("SystemMaxPressHigh",							"System$CoolingDevice"),

            new DataFieldCategory("SystemFurnaceManufacturer",					"System$Furnace"),
            new DataFieldCategory("SystemFurnaceType",							"System$Furnace"),
            new DataFieldCategory("SystemFurnacePower",							"System$Furnace"),
            new DataFieldCategory("SystemFurnaceFuel",							"System$Furnace"),
            new DataFieldCategory("SystemFurnacePowerText",						"System$Furnace"),
            new DataFieldCategory("SystemFurnaceSerialNumber",					"System$Furnace"),
            new DataFieldCategory("SystemFurnaceOrderNumber",					"System$Furnace"),
            new DataFieldCategory("SystemFurnacePowerUnit",						"System$Furnace"),
            new DataFieldCategory("ApplicationData",							"Hide"),
            new DataFieldCategory("AllRequiredFields",							"Hide"),
            new DataFieldCategory("Abgasverlust",								"HeatingCheck$Input"),
            new DataFieldCategory("AbgasverlustGeraet",							"HeatingCheck$Input"),
            new DataFieldCategory("AbgasverlustManuell",						"HeatingCheck$Input"),
            new DataFieldCategory("Anlagenart",									"HeatingCheck$Input"),
            new DataFieldCategory("AutoBemerkungen",							"HeatingCheck$Input"),
            new DataFieldCategory("Baujahr",									"HeatingCheck$Input"),
            new DataFieldCategory("Bemerkungen",								"HeatingCheck$Input"),
            new DataFieldCategory("Betriebsweise",								"HeatingCheck$Input"),
            new DataFieldCategory("BetriebsweiseRaumluftabhängig",				"HeatingCheck$Input"),
            new DataFieldCategory("BetriebsweiseRaumluftunabhaengig",			"HeatingCheck$Input"),
            new DataFieldCategory("BetriebsweiseSonstiges",						"HeatingCheck$Input"),
            new DataFieldCategory("BetriebsweiseSonstigesText",					"HeatingCheck$Input"),
            new DataFieldCategory("DataSheet",									"Hide"),
            new DataFieldCategory("FeuerstaetteEinzelgeraet",					"HeatingCheck$Input"),
            new DataFieldCategory("FeuerstaetteSonstiges",						"HeatingCheck$Input"),
            new DataFieldCategory("FeuerstaetteSonstigeText",					"HeatingCheck$Input"),
            new DataFieldCategory("FeuerstaetteZentralheizkessel",				"HeatingCheck$Input"),
            new DataFieldCategory("Gebaeudeart",								"HeatingCheck$Input"),
            new DataFieldCategory("HeizlastBekannt",							"HeatingCheck$Input"),
            new DataFieldCategory("BrauchwasserJa",								"HeatingCheck$Input"),
            new DataFieldCategory("BrauchwasserNein",							"HeatingCheck$Input"),
            new DataFieldCategory("Breite",										"HeatingCheck$Input"),
            new DataFieldCategory("BreiteDeckel",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteFront",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteLinks",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteRechts",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteRects",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteRueck",								"HeatingCheck$Input"),
            new DataFieldCategory("BreiteUnten",								"HeatingCheck$Input"),
            new DataFieldCategory("Brennstoff",									"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffErdgas",							"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffFluessiggas",						"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffHeizoel",							"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffPellets",							"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffSonstiger",						"HeatingCheck$Input"),
            new DataFieldCategory("BrennstoffSonstigerText",					"HeatingCheck$Input"),
            new DataFieldCategory("BrennwertJa",								"HeatingCheck$Input"),
            new DataFieldCategory("BrennwertNein",								"HeatingCheck$Input"),
            new DataFieldCategory("DaemmungSonstigerWert",						"HeatingCheck$Input"),
            new DataFieldCategory("Errichtung",									"HeatingCheck$Input"),
            new DataFieldCategory("Feuerstättenart",							"HeatingCheck$Input"),
            new DataFieldCategory("FussbodenEinzel",							"HeatingCheck$Input"),
            new DataFieldCategory("FussbodenHand",								"HeatingCheck$Input"),
            new DataFieldCategory("Fußbodenheizung",							"HeatingCheck$Input"),
            new DataFieldCategory("FussbodenZeit",								"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeEFH",								"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeMFH",								"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeNWG",								"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeREH",								"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeRH",									"HeatingCheck$Input"),
            new DataFieldCategory("GebaeudeartSonstiges",						"HeatingCheck$Input"),
            new DataFieldCategory("Geschosshoehe",								"HeatingCheck$Input"),
            new DataFieldCategory("Geschosszahl",								"HeatingCheck$Input"),
            new DataFieldCategory("Heizkoerper",								"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperHand",							"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperOhneCENCER",						"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperRegler",							"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperThermoAlt",						"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperThermoNeu",						"HeatingCheck$Input"),
            new DataFieldCategory("HeizkoerperUnguenstig",						"HeatingCheck$Input"),
            new DataFieldCategory("Heizlast",									"HeatingCheck$Input"),
            new DataFieldCategory("Hersteller",									"HeatingCheck$Input"),
            new DataFieldCategory("Hoehe",										"HeatingCheck$Input"),
            new DataFieldCategory("HoeheDeckel",								"HeatingCheck$Input"),
            new DataFieldCategory("HoeheFront",									"HeatingCheck$Input"),
            new DataFieldCategory("HoeheLinks",									"HeatingCheck$Input"),
            new DataFieldCategory("HoeheRechts",								"HeatingCheck$Input"),
            new DataFieldCategory("HoeheUnten",									"HeatingCheck$Input"),
            new DataFieldCategory("HoeheRueck",									"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichJa",								"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichNein",							"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichTeil",							"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleich1PumpeJa",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleich1PumpeNein",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichEinrohrJa",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichEinrohrNein",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichUber500Ja",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichUber500Nein",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichUnter500Ja",						"HeatingCheck$Input"),
            new DataFieldCategory("HydAbgleichUnter500Nein",					"HeatingCheck$Input"),
            new DataFieldCategory("SystemPipeType",								"HeatingCheck$Input"),
            new DataFieldCategory("TempRueckOben",								"HeatingCheck$Input"),
            new DataFieldCategory("TempRueckUnten",								"HeatingCheck$Input"),
            new DataFieldCategory("Kesselleistung",								"HeatingCheck$Input"),
            new DataFieldCategory("Nennwärmeleistung",							"HeatingCheck$Input"),
            new DataFieldCategory("Nutzflaeche",								"HeatingCheck$Input"),
            new DataFieldCategory("Oberflaechenverlust",						"HeatingCheck$Input"),
            new DataFieldCategory("OberflaechenverlustAusTemp",					"HeatingCheck$Input"),
            new DataFieldCategory("OberflaechenverlustGemessen",				"HeatingCheck$Input"),
            new DataFieldCategory("PumpeDim",									"HeatingCheck$Input"),
            new DataFieldCategory("PumpeHoch",									"HeatingCheck$Input"),
            new DataFieldCategory("PumpeKorrekt",								"HeatingCheck$Input"),
            new DataFieldCategory("PumpeUeberdim",								"HeatingCheck$Input"),
            new DataFieldCategory("Raumtemperatur",								"HeatingCheck$Input"),
            new DataFieldCategory("RegelungFalsch",								"HeatingCheck$Input"),
            new DataFieldCategory("RegelungKeine",								"HeatingCheck$Input"),
            new DataFieldCategory("RegelungRaum",								"HeatingCheck$Input"),
            new DataFieldCategory("RegelungWitterung",							"HeatingCheck$Input"),
            new DataFieldCategory("RohrDaemmungEnEV",							"HeatingCheck$Input"),
            new DataFieldCategory("RohrDaemmungMaessig",						"HeatingCheck$Input"),
            new DataFieldCategory("RohrDaemmungOhne",							"HeatingCheck$Input"),
            new DataFieldCategory("RohrDaemmungSonst",							"HeatingCheck$Input"),
            new DataFieldCategory("Schlussformel",								"HeatingCheck$Input"),
            new DataFieldCategory("TagInspektion",								"HeatingCheck$Input"),
            new DataFieldCategory("TempDeckel",									"HeatingCheck$Input"),
            new DataFieldCategory("TempFront",									"HeatingCheck$Input"),
            new DataFieldCategory("TempLinks",									"HeatingCheck$Input"),
            new DataFieldCategory("TempRechts",									"HeatingCheck$Input"),
            new DataFieldCategory("TempRueck",									"HeatingCheck$Input"),
            new DataFieldCategory("TempUnten",									"HeatingCheck$Input"),
            new DataFieldCategory("TempVorneOben",								"HeatingCheck$Input"),
            new DataFieldCategory("TempVorneUnten",								"HeatingCheck$Input"),
            new DataFieldCategory("Tiefe",										"HeatingCheck$Input"),
            new DataFieldCategory("Ventilationsverluste",						"HeatingCheck$Input"),
            new DataFieldCategory("VentilationsverlusteGeraet",					"HeatingCheck$Input"),
            new DataFieldCategory("VentilationsverlusteManuell",				"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard",						"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard1977",					"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard1978",					"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard1984",					"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard1995",					"HeatingCheck$Input"),
            new DataFieldCategory("Waermeschutzstandard2002",					"HeatingCheck$Input"),
            new DataFieldCategory("Wohneinheiten",								"HeatingCheck$Input"),
            new DataFieldCategory("Zeitsteuerung",								"HeatingCheck$Input"),
            new DataFieldCategory("Heizungscheck.Abgasverlust",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Anlagenart",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Baujahr",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Betriebsweise",				"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Brennstoff",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Brennwert",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Empfehlung",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.FussEinzel",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Gebaeudeart",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Heizlast",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.HeizlastText",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.HerstellerTyp",				"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Feuerstaettenart",				"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.FussHand",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.FussZeit",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Handrad",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.HydraulischerAbgleich",		"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Kesselueberdimensionierung",	"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Nutzflaeche",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Oberflaechenverlust",			"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.OhneCencer",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Pumpe",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Punkte",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteSumme",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteSummeText",				"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeerzeuger",			"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeerzeugerText",		"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeuebergabe",		"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeuebergabeText",	"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeverteilung",		"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.PunkteWaermeverteilungText",	"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Regelung",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Regler",						"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Rohrleitungsdaemmung",			"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.TextSeite3",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.ThermoAlt",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.ThermoNeu",					"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Ventilationsverlust",			"HeatingCheck$Output"),
            new DataFieldCategory("Heizungscheck.Waermeschutzstandard",			"HeatingCheck$Output"),
        };
        #endregion Data field cat
        #region Data field categories


        /// <summary>
        /// Extra Pressure entries. They are applied to m_fieldsReport only when the location LCID
        /// is 0x0C07, but the tree fill searches this table for every Pressure field that the
        /// general table missed, whatever the locale.
        /// </summary>
        DataFieldCategory[] m_dataFieldCategoriesPressureAustria = new DataFieldCategory[]
        {
            new DataFieldCategory("LeakageLiterPerHourSupplyLine",				"Measurement$Pressure"),
            new DataFieldCategory("LeakageLiterPerHourDistributionLine",		"Measurement$Pressure"),
            new DataFieldCategory("LeakageLiterPerHourBothLines",				"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFullSupplyLine",				"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFullDistributionLine",			"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFullBothLines",				"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFourWeeksSupplyLine",			"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFourWeeksDistributionLine",	"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityFourWeeksBothLines",			"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityTwelveMonthsSupplyLine",		"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityTwelveMonthsDistributionLine",	"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityTwelveMonthsBothLines",		"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityNoneSupplyLine",				"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityNoneDistributionLine",			"Measurement$Pressure"),
            new DataFieldCategory("ServiceabilityNoneBothLines",				"Measurement$Pressure")
        };
        #endregion
       #region Category Attestation

        /// <summary>
        /// Measurement$Attestation entries. They are applied to m_fieldsReport for Pressure when
        /// the location LCID is 0x040C. In the tree fill this table is searched after the Austria
        /// table, so a name present in both would take this table's placement.
        /// </summary>
        DataFieldCategory[] m_dataFieldCategoriesAttestation = new DataFieldCategory[]
        {
            new DataFieldCategory("MeasurementBoilerBrand",                                         "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBoilerModel",                                         "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBurnerBrand",                                         "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBurnerModel",                                         "Measurement$Attestation"),
            new DataFieldCategory("MeasurementInjectorType",                                        "Measurement$Attestation"),
            new DataFieldCategory("MeasurementSerialNumberBoiler",                                  "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBoilerModelType",                                     "Measurement$Attestation"),
            new DataFieldCategory("MeasurementSmokeOutletType",                                     "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBoilerType",                                          "Measurement$Attestation"),
            new DataFieldCategory("MeasurementNoxEmissionClass",                                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementNoxEmissionClassGasOther",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementParticleText",                                        "Measurement$Attestation"),
            new DataFieldCategory("MeasurementC3H8",                                                "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBoilerInitiation",                                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementBurnerInitiation",                                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementLastServiceHeatingSystem",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementLastVisitChimneySweeper",                             "Measurement$Attestation"),
            new DataFieldCategory("MeasurementActualPower",                                         "Measurement$Attestation"),
            new DataFieldCategory("MeasurementReferencePower",                                      "Measurement$Attestation"),
            new DataFieldCategory("MeasurementPressureInjection",                                   "Measurement$Attestation"),
            new DataFieldCategory("MeasurementCOAmb",                                               "Measurement$Attestation"),
            new DataFieldCategory("MeasurementDraft",                                               "Measurement$Attestation"),

            new DataFieldCategory("MeasurementAttestationVentilationOK",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationBoilerCleaned",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationChimneyIsolationOK",                       "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationHotWaterSettingOK",                        "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTempAndTimeOK",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationHeaterUseThermostates",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationHouseIsolationChecked",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationHeatingIsolationChecked",                  "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationCentralControlActive",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationControlTerminalUsed",                     "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationRoomThermostatesUsed",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationRoomTemperatureEqual",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTubesClean",                              "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationSystemWellDimensioned",                   "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTipCondensingBoiler",                     "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTipBlueFlameBurner",                      "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTipHeatPump",                             "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTipSolarThermalEnergy",                   "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationTipBiomassIntegration",                   "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationPilotLightOk",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationExtraktorOk",                             "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationConnectingPipeOk",                        "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationSafetyCheck",                             "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationFlowOk",                                  "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationExhaustSystemCleaned",                    "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationBurnerCleaned",                           "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationFiltersCleaned",                          "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationHeatingCleaned",                          "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationPumpChecked",                             "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationGrateCleaned",                            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationCompleteSystemChecked",                   "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationRegulationChecked",                       "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationConnectionDistractionChecked",            "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationSealingOk",                               "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationVentilationCleaned",                      "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationSupplySystemOk",                          "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationAshesCompletelyRemoved",                  "Measurement$Attestation"),
            new DataFieldCategory("MeasurementAttestationCOResult",                                "Measurement$Attestation"),

            new DataFieldCategory("MeasurementAT",                                                  "Measurement$Attestation"),

            new DataFieldCategory("MeasurementCO",                                                  "Measurement$Attestation"),
            new DataFieldCategory("MeasurementNOX",                                                 "Measurement$Attestation"),
            new DataFieldCategory("MeasurementCO2",                                                 "Measurement$Attestation"),
            new DataFieldCategory("MeasurementO2",                                                  "Measurement$Attestation")
        };
        #endregion Category Attestation
        #region Cooling section
        /// <summary>
        /// EK entries that reuse four names of the general table, where they sit under
        /// System$Boiler or System$Installation, and place them under System$CoolingDevice instead.
        /// This table is applied and searched only for ProgramType.EK.
        /// </summary>
        DataFieldCategory[] m_dataFieldCategoriesEK = new DataFieldCategory[]
        {
            new DataFieldCategory("SystemBoilerManufacturer",			"System$CoolingDevice"),
            new DataFieldCategory("SystemBoilerType",					"System$CoolingDevice"),
            new DataFieldCategory("SystemBoilerYear",					"System$CoolingDevice"),
            new DataFieldCategory("SystemTelltaleNumber",				"System$CoolingDevice")
        };
        #endregion Cooling section


        #region Compliance Testing
        /// <summary>
        /// A List rather than an array because AddDataFieldsComplianceTestingCalibrationGases
        /// appends 384 generated entries to it; as an instance field, each dialog starts from the
        /// static entries alone. Paths such as Measurement$CTMeasureValues$Cycle1 become root,
        /// subcategory and one folder. The samples at 15:00, 30:00 and 45:00 are listed for two
        /// cycles each. Because lookups take the first match, they are filed under the earlier
        /// cycle, e.g. 15:00_ppm_CO under Cycle1.
        /// </summary>
        private List<DataFieldCategory> m_dataFieldCategoriesCT = new List<DataFieldCategory>
        {
            #region ThirdPartyInformationCompany category
            new DataFieldCategory("CustomerComplThirdPCompanyName", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPPerson", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPStreet", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPCity", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPZipcode", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPPoBox", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPPoZipCode", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPPhone", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPEmail", "Folder$ComplianceTest"),
            new DataFieldCategory("CustomerComplThirdPPoCity", "Folder$ComplianceTest"),
            #endregion

            #region ThirdPartyInformationSystem category
            new DataFieldCategory("SystemComplThirdPCompanyName", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPPerson", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPStreet", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPCity", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPZipcode", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPPoBox", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPPoZipCode", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPPhone", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPEmail", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPPoCity", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPRemark", "System$ComplianceTest"),
            new DataFieldCategory("SystemComplThirdPSameasFolder", "System$ComplianceTest"),
            #endregion

            #region PropertyInformationAdditional category
            new DataFieldCategory("SystemComplDescription", "System"),
            new DataFieldCategory("SystemComplSicNaics", "System"),
            #endregion

            #region PropertyInformationTestData category
            new DataFieldCategory("SystemComplTestDataDate", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataType", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataPoint", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataMmBtu", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataPsig", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataPermittedLoad", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataFuelUsage", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataFuelFrom", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataHourOperated", "System$ComplianceTestData"),
            new DataFieldCategory("SystemComplTestDataFuelHeatContent", "System$ComplianceTestData"),
            #endregion 

            #region EquipmentTypeInformation category
            #region EquipmentTypeInformation part1 category
            new DataFieldCategory("SystemComplEquipment", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentId", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentManufacturer", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentModel", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentSerial", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentSiteRated", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentSiteRpm", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentPermitNo", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentPermitNOx", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentPermitCo", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentPermitUnit", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentPermitLoad", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentO2Correct", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentText", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplEquipmentType", "System$ComplianceEquipmentType"),
            #endregion

            #region EquipmentTypeInformation part2 category
            new DataFieldCategory("SystemComplFuelConsumptionUnit", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelEngineHorsepower", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelFFactor", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelHeatInput", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelHeatContentUnit", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelName", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelSpecificFuelComsumption", "System$ComplianceEquipmentType"),
            new DataFieldCategory("SystemComplFuelType", "System$ComplianceEquipmentType"),
            #endregion
            #endregion 

            #region Measurement.ComplianceTesting
            new DataFieldCategory("Compliance.Above90Percent", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CO_GM_HP_HRS", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CO_LB_HR", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CO_LB_MMBTU", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CorrCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CorrNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CorrNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CorrNOx", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.CorrO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionCellTemp", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionFlow", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DecisionO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevCellTemp", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevFlow", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.DevO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.EngineHorsepower", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanCellTemp",  "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanFlow", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.MeanO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.NOX_GM_HP_HRS", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.NOX_LB_HR", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.NOX_LB_MMBTU", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_Cycle1", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_Cycle2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_Cycle3", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_Cycle4", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_Cycle1", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_Cycle2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_Cycle3", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_Cycle4", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_Cycle1", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_Cycle2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_Cycle3", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_Cycle4", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_Cycle1", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_Cycle2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_Cycle3", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_Cycle4", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_OK", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_OK", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_OK", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_OK", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_O2_MaxDiff", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_CO_MaxDiff", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO_MaxDiff", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Avg_NO2_MaxDiff", "Measurement$ComplianceTesting"),

            new DataFieldCategory("Compliance.PostCheck.SpanTestCalibrationGasCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestCalibrationGasNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestCalibrationGasNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestCalibrationGasO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.SpanTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.InterferenceTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.InterferenceTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.InterferenceTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.InterferenceTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.ZeroTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.ZeroTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.ZeroTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.ZeroTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheck.GasNames", "Measurement$ComplianceTesting"),

            new DataFieldCategory("Compliance.PreCheck.SpanTestCalibrationGasCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestCalibrationGasNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestCalibrationGasNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestCalibrationGasO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.SpanTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.InterferenceTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.InterferenceTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.InterferenceTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.InterferenceTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.ZeroTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.ZeroTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.ZeroTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.ZeroTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheck.GasNames", "Measurement$ComplianceTesting"),

            new DataFieldCategory("Compliance.StabilityCheck.SpanTestCalibrationGasCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestCalibrationGasNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestCalibrationGasNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestCalibrationGasO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.SpanTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheck.GasNames", "Measurement$ComplianceTesting"),

            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestCalibrationGasCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestCalibrationGasNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestCalibrationGasNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestCalibrationGasO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestMeasuredCO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestMeasuredNO", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestMeasuredNO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.SpanTestMeasuredO2", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.RepeatabilityCheck.GasNames", "Measurement$ComplianceTesting"),

            new DataFieldCategory("Compliance.RepeatabilityCheckDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StabilityCheckDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PostCheckDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.PreCheckDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StartDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StartTime", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StopDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.StopTime", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.TestDate", "Measurement$ComplianceTesting"),
            new DataFieldCategory("Compliance.Today", "Measurement$ComplianceTesting"),

            #endregion

            #region ComplianceTestingMeasureValues
            new DataFieldCategory("0:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("0:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("0:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("0:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("0:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("0:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("1:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("2:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("3:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("4:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("5:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("6:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("7:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("8:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("9:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("10:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("11:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("12:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("13:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("14:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_%_O2", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_ppm_CO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_ppm_NO", "Measurement$CTMeasureValues$Cycle1"),
            new DataFieldCategory("15:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle1"),

            new DataFieldCategory("15:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("15:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("15:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("15:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("15:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("15:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("16:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("17:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("18:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("19:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("20:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("21:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("22:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("23:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("24:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("25:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("26:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("27:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("28:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("29:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_%_O2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_ppm_CO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_ppm_NO", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle2"),
            new DataFieldCategory("30:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("30:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("30:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("30:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("30:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("30:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("31:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("32:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("33:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("34:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("35:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("36:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("37:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("38:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("39:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("40:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("41:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("42:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("43:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("44:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_%_O2", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_ppm_CO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_ppm_NO", "Measurement$CTMeasureValues$Cycle3"),
            new DataFieldCategory("45:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle3"),

            new DataFieldCategory("45:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("45:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("45:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("45:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("45:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("45:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("46:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("47:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("48:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("49:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("50:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:15_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:30_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("51:45_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("52:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("53:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("54:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("55:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("56:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("57:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("58:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("59:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_%_O2", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_°F_CellTemp", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_l/min_Flow", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_ppm_CO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_ppm_NO", "Measurement$CTMeasureValues$Cycle4"),
            new DataFieldCategory("60:00_ppm_NO2", "Measurement$CTMeasureValues$Cycle4")

            #endregion
        };
        #endregion

        /// <summary>
        /// Builds the whole dialog in one pass, and the order of steps matters. m_report must be
        /// set before AddDataFieldCategory runs. The calibration gas entries must be generated
        /// before the compliance table is applied and searched. m_rm must exist before any
        /// localized text is read. The fill loop must have remembered the Measurement root before
        /// AddMeasurementChannelFields attaches to it.
        /// </summary>
        public DataFieldsDialog(int iMeasureType, ProgramType programType, TReport report, Database database) {
            // Config is read from the database here only for the compliance flag;
            // AddMeasurementChannelFields creates its own Config to read the channel list.
            DalmeRex.Config config = new Config(database);
            // Compliance testing is a database configuration setting, independent of programType,
            // and it decides both whether the compliance table is applied and whether it is
            // searched in the fill loop.
            bool isComplianceTesting = config.HasComplianceTest;
            // Only read to build the private copy below; the report's own field list is not
            // modified by this dialog.
            FieldList reportFields = report.DataFields;

            // Keeps the picker above other windows while it is open.
            this.TopMost = true;
            // Layout stays suspended until the end of the constructor, so adding and sizing the
            // controls one by one does not trigger a layout pass each time.
            this.SuspendLayout();

            // Make internal field list with all available fields
            m_report = report;
            // A separate list, so overwriting texts and adding channel entries later leaves
            // report.DataFields as it was.
            m_fieldsReport = new FieldList();
            int numOfReportFields = reportFields.Count;
            // Copies every report field by index as a pair of internal name and display text; the
            // category tables below then overwrite texts for the names they list.
            for (int iIndex = 0; iIndex < numOfReportFields; iIndex++) {
                m_fieldsReport.AddField(reportFields.GetFieldName(iIndex), reportFields.GetField(iIndex));
            }

            // Category: Customer, Measurement, Instrument, System, System$..
            AddDataFieldCategory(m_dataFieldCategories);

            // The EK table is applied after the general one. Its four names also occur in the
            // general table, so their texts are simply set a second time.
            if (programType == ProgramType.EK) {
                //Category: System$CoolingDevice
                AddDataFieldCategory(m_dataFieldCategoriesEK);
            }


            // Pressure adds one locale-specific table, chosen by the application location's LCID
            // rather than by CultureInfo.CurrentCulture, which the HeatingCheck filter further
            // down uses. Any other LCID adds nothing here.
            if (programType == ProgramType.Pressure) {
                switch (Obbera.Base.Localize.Location.LCID) {
                    case 0x040C:
                        // fr-FR
                        AddDataFieldCategory(m_dataFieldCategoriesAttestation);
                        break;
                    case 0x0C07:
                        // de-AT
                        AddDataFieldCategory(m_dataFieldCategoriesPressureAustria);
                        break;
                }
            }

            // Only with compliance testing enabled. The generated calibration gas names are
            // appended to m_dataFieldCategoriesCT first, so both the ToArray copy applied here and
            // the copies searched during the tree fill include them.
            if(isComplianceTesting) {
                // Must come before the next line, because ToArray takes a copy of the list as it
                // is at that moment and later additions would not be applied.
                AddDataFieldsComplianceTestingCalibrationGases();
                AddDataFieldCategory(m_dataFieldCategoriesCT.ToArray());
            }


            // Created only now: the tables applied above need no resources, while the icon, the
            // bitmaps, the title and every node text below do.
            m_rm = new ResourceManager("Obbera.Modul.ReportDesign.ModulReportDesign", this.GetType().Assembly);
            // A toolbars manager docked to this form, set to Office 2007 compatibility and the
            // standard form display style; it is not stored in a field.
            Infragistics.Win.UltraWinToolbars.UltraToolbarsManager manager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            manager.Office2007UICompatibility = true;
            manager.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.Standard;
            manager.DockWithinContainer = this;

            // The resource object is cast straight to Icon and assigned.
            this.Icon = (Icon)m_rm.GetObject("ObberaIcon");
            // A fixed-size dialog without minimize or maximize box and without a taskbar entry.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Location = new Point(0, 0);
            // The position is chosen by CenterParent when the form is shown; the (0,0) location
            // above is only an initial value.
            this.StartPosition = FormStartPosition.CenterParent;
            // Window title from the module resources; Localize.GetText with m_rm is the lookup
            // used for every label in this dialog.
            this.Text = Localize.GetText(m_rm, "Header.SelectDataField.Text");
            BackColor = UIDefaults.BackColor;

            // Transparent, so the form's UIDefaults.BackColor shows behind the tree and buttons.
            m_panel = new Panel();
            m_panel.BackColor = Color.Transparent;
            m_panel.Dock = DockStyle.Fill;
            Controls.Add(m_panel);

            // Image for categories and image for data fields
            ImageList imageList = new ImageList();
            // The order of adding defines the image indices used throughout: 0 is the folder image
            // for roots, folders and templates, 1 is the text image for selectable fields.
            // OnTreeViewDoubleClick relies on index 0 meaning folder. MakeTransparent is called on
            // the returned bitmap, so Bitmap.Folder16 and Bitmap.Text16 must exist in the
            // resources.
            Bitmap bitmap = (Bitmap)m_rm.GetObject("Bitmap.Folder16");
            // The colour of the top-left pixel is taken as the background and made transparent in
            // the whole bitmap.
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            imageList.Images.Add(bitmap);
            bitmap = (Bitmap)m_rm.GetObject("Bitmap.Text16");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            imageList.Images.Add(bitmap);

            // Tree view
            m_treeView = new TreeView();
            // The sorter supplies the ordering used by m_treeView.Sort() after the fill loop.
            m_treeView.TreeViewNodeSorter = new TreeNodeSorter();
            // Fixed geometry: the tree covers x 10 to 340 and y 10 to 460. The info box, the
            // buttons and the form size are all derived from these bounds.
            m_treeView.Left = 10;
            m_treeView.Top = 10;
            m_treeView.Width = 330;
            m_treeView.Height = 450;
            m_treeView.ImageList = imageList;
            m_panel.Controls.Add(m_treeView);

            // Fill tree view
            int numOfFields = m_fieldsReport.Count;
            // numOfFields is read once, so the loop covers m_fieldsReport as it stands after all
            // category tables were applied. The channel fields added later by
            // AddMeasurementChannelFields are not filed by this loop.
            for (int iField = 0; iField < numOfFields; iField++) {
                // Set to the matching or newly created root, then moved down through folder nodes;
                // the field node is added under wherever it points last.
                TreeNode nodeParent = null;

                // Extract category from field name first
                string strCategory = "User";
                // Defaults for a field that no table lists: root 'User' (assigned above), no
                // subcategory and no folders, so the field is filed directly under a User root.
                string strSubCategory = string.Empty;
                // A fresh list for each field, because SplitCategory appends folder names instead
                // of replacing the list.
                List<string> subFolders = new List<string>();

                // The general table is tried first. The program-specific tables are consulted only
                // when it has no entry, except for EK, whose table is always consulted so that a
                // name present in both takes its place from the EK table.
                bool bFound = ExtractCategories(
                    m_dataFieldCategories,
                    m_fieldsReport.GetFieldName(iField),
                    ref strCategory,
                    ref strSubCategory,
                    ref subFolders);

                // EK-only names such as the CoolingDevice variants of the boiler fields are
                // reachable only through this table. Their names also appear in the general table,
                // so a match here overrides the general placement.
                if (programType == ProgramType.EK) {
                    // Every EK entry has exactly two path segments, so a match replaces
                    // strCategory and strSubCategory and adds no folders. On a miss the general
                    // table's result is kept while bFound becomes false.
                    bFound = ExtractCategories(
                    m_dataFieldCategoriesEK,
                    m_fieldsReport.GetFieldName(iField),
                    ref strCategory,
                    ref strSubCategory,
                    ref subFolders);
                }

                else if (!bFound && programType == ProgramType.Pressure) {
                    // Both Pressure tables are searched for any field the general table missed,
                    // whatever the locale. If both matched, the Attestation placement found next
                    // would win, and bFound ends up holding only the Attestation result.
                    bFound = ExtractCategories(
                    m_dataFieldCategoriesPressureAustria,
                    m_fieldsReport.GetFieldName(iField),
                    ref strCategory,
                    ref strSubCategory,
                    ref subFolders);

                    bFound = ExtractCategories(m_dataFieldCategoriesAttestation,
                    m_fieldsReport.GetFieldName(iField),
                    ref strCategory,
                    ref strSubCategory,
                    ref subFolders);
                }

                else if (!bFound) {
                    // Reached only for program types other than EK and Pressure, and only when the
                    // general table had no match. Compliance fields therefore get their folder
                    // placement only for those programs; otherwise they keep the User default.
                    // ToArray builds a new array for every field that reaches this point.
                    if (isComplianceTesting) {
                        ExtractCategories(
                           m_dataFieldCategoriesCT.ToArray(),
                           m_fieldsReport.GetFieldName(iField),
                           ref strCategory,
                           ref strSubCategory,
                           ref subFolders);
                    }
                }


                // Filter not needed  categories regarding Program
                switch (programType)
                    {
                        // Per-program filtering rewrites the root to 'Hide' based on the root or
                        // the subcategory. Program types without a case here keep every field.
                        // Each chain applies only its first matching rule, but since every rule
                        // sets Hide the order does not change the result.
                        case ProgramType.Air:
                            // For Air, customer fields move to the Folder root, where they join
                            // compliance third-party fields filed as Folder$ComplianceTest. This
                            // if stands apart from the chain below, so the subcategory rules still
                            // apply to the moved fields.
                            if (strCategory == "Customer")
                                strCategory = "Folder";
                            // Example: MeasurementCheckPressure (Measurement$Pressure) is hidden
                            // for Air, while Fluegas and Particle fields stay visible.
                            if (strCategory == "HeatingCheck")
                                strCategory = "Hide";
                            else if (strSubCategory == "Refrigeration")
                                strCategory = "Hide";
                            else if (strSubCategory == "Pressure")
                                strCategory = "Hide";
                            else if (strSubCategory == "CoolingDevice")
                                strCategory = "Hide";
                            else if (strSubCategory == "Boiler")
                                strCategory = "Hide";
                            else if (strSubCategory == "Furnace")
                                strCategory = "Hide";
                            else if (strSubCategory == "Installation")
                                strCategory = "Hide";
                            else if (strSubCategory == "CoolingProtocol")
                                strCategory = "Hide";
                            break;
                        // string.Compare with two arguments is a culture-sensitive, case-sensitive
                        // comparison. HeatingCheck is hidden unless
                        // CultureInfo.CurrentCulture.LCID is 0x0407. Every HeatingCheck path
                        // carries an Input or Output subcategory, so none of the earlier
                        // subcategory rules catches those fields first.
                        case ProgramType.Pressure:
                            if (string.Compare(strSubCategory, "SpecialData") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields16") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "CoolingDevice") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Refrigeration") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Flow") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InstallationEE") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "CoolingProtocol") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strCategory, "HeatingCheck") == 0 && (CultureInfo.CurrentCulture.LCID != 0x0407))
                                strCategory = "Hide";
                            break;
                        // For EK, HeatingCheck is hidden by its own if, then a subcategory chain
                        // hides measurement and installation groups, while CoolingDevice,
                        // Refrigeration and CoolingProtocol stay visible. With the EK table
                        // applied, SystemBoilerManufacturer has subcategory CoolingDevice, so it
                        // passes the Boiler rule; SystemBoilerPower, which the EK table does not
                        // list, stays under Boiler and is hidden.
                        case ProgramType.EK:
                            if (strCategory == "HeatingCheck")
                                strCategory = "Hide";
                            //Special
                            if (string.Compare(strSubCategory, "SpecialData") == 0 )
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields16") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "SpecialData") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Fuel") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Flow") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Fluegas") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Pressure") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Furnace") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Boiler") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Installation") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InstallationEE") == 0)
                                strCategory = "Hide";
                            break;
                        // The Alrinor rules hide the same subcategories as the Pressure rules, and
                        // in addition Pressure. HeatingCheck is hidden here regardless of culture.
                        case ProgramType.Alrinor:
                            if (strCategory == "HeatingCheck")
                                strCategory = "Hide";
                            if (string.Compare(strSubCategory, "SpecialData") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InputFields16") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "CoolingDevice") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Refrigeration") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Flow") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "Pressure") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "InstallationEE") == 0)
                                strCategory = "Hide";
                            else if (string.Compare(strSubCategory, "CoolingProtocol") == 0)
                                strCategory = "Hide";
                            break;
                        }

                // 'Hide' comes either straight from a table entry, such as CustomerCustomerID or
                // SystemSystemID, or from the filter above. Such fields get no tree node but stay
                // in m_fieldsReport.
                if (strCategory == "Hide")
                {
                    continue;
                }


                // Look if category already exists
                bool bUpdateCategory = false;
                // Roots are matched by Name, the internal category key, not by their localized
                // Text. A new root is created only when no match exists, so within this loop each
                // key names at most one root.
                foreach (TreeNode node in m_treeView.Nodes)
                {
                    if (node.Name == strCategory)
                    {
                        nodeParent = node;
                        bUpdateCategory = true;
                        // The Measurement root is remembered only on this path, where it already
                        // exists; the branch below that creates it does not set
                        // m_CategoryMeasurement.
                        if (strCategory == "Measurement")
                        {
                            m_CategoryMeasurement = node;
                        }
                    }
                }
                if (!bUpdateCategory)
                {
                    // Create new category
                    nodeParent = new TreeNode();
                    nodeParent.ImageIndex = 0;
                    nodeParent.SelectedImageIndex = 0;
                    nodeParent.Name = strCategory;
                    // Root text is looked up as Category.<key>.Text, e.g. Category.System.Text;
                    // for Air the customer fields appear under the root labelled by
                    // Category.Folder.Text.
                    nodeParent.Text = Localize.GetText(m_rm, "Category." + strCategory + ".Text");
                    m_treeView.Nodes.Add(nodeParent);
                }

                // The subcategory and then each folder are resolved one level at a time, each
                // CreateFolderNode call returning the node to descend into. E.g.
                // Measurement$ComplianceTesting$PreCheck$SpanTest$CalibrationGasCO leads to
                // Measurement, ComplianceTesting, PreCheck, SpanTest, CalibrationGasCO. Folders
                // are only looked at when there is a subcategory.
                if (strSubCategory.Length > 0 && (nodeParent != null))
                {
                    nodeParent = CreateFolderNode(nodeParent, strSubCategory);
                    foreach (string folder in subFolders)
                    {
                        nodeParent = CreateFolderNode(nodeParent, folder);
                    }
                }

                // Create data field
                TreeNode node1 = new TreeNode();
                // Name keeps the full internal name, including any $01 suffix; Text is the display
                // text taken from the report or set by a category table.
                node1.Name = m_fieldsReport.GetFieldName(iField);
                node1.ImageIndex = 1;
                node1.SelectedImageIndex = 1;
                node1.Text = m_fieldsReport.GetField(iField);
                string tag = m_fieldsReport.GetFieldName(iField);
                // The Tag is what the dialog hands back, with every '$01' removed:
                // SystemFactoryNumber$01 appears under System$InstallationEE but returns
                // SystemFactoryNumber, the same value as the System$Installation entry. A non-null
                // Tag is also what makes this node selectable.
                tag = tag.Replace("$01", String.Empty);
                node1.Tag = tag;
                // nodeParent is the deepest folder resolved above, or the root itself when the
                // path had no subcategory.
                nodeParent.Nodes.Add(node1);
            }
            // Sorting happens before the data-entry and channel nodes are added below.
            m_treeView.Sort();

            // Now create node for data entry fields
            AddDataEntryFormFields(programType,database);

            // Now create node for existing application data fields
            AddMeasurementChannelFields(programType, database);
            
            // Event handling
            m_treeView.AfterSelect += new TreeViewEventHandler(OnTreeViewClick);
            // AfterSelect updates the info box and the OK button; a double-click confirms. Both
            // handlers are detached again in ClearEventHandlers.
            m_treeView.DoubleClick += new EventHandler(OnTreeViewDoubleClick);

            // Informationfield
            m_infoField = new Obbera.UI.Controls.TInfoBox();
            // The info box sits 10 pixels under the tree: with the fixed bounds, its top is 460 +
            // 10 = 470 and its bottom 520.
            m_infoField.Left = m_treeView.Left;
            m_infoField.Width = m_treeView.Width;
            m_infoField.Top = m_treeView.Bottom + 10;
            m_infoField.Height = 50;
            m_infoField.Text = Localize.GetText(m_rm, "Info.NoFieldInfo.Text");
            m_panel.Controls.Add(m_infoField);

            // Buttons
            m_buttonOK = new Obbera.UI.Controls.TButtonX(m_rm, "OK");
            // OK starts disabled because nothing is selected yet; OnTreeViewClick enables it only
            // for field nodes. With these bounds it sits at top 520 + 10 = 530.
            m_buttonOK.Enabled = false;
            m_buttonOK.Left = m_treeView.Left;
            m_buttonOK.Top = m_infoField.Bottom + 10;
            m_buttonOK.Click += new EventHandler(this.OnButtonOK);
            m_panel.Controls.Add(m_buttonOK);

            m_buttonCancel = new Obbera.UI.Controls.TButtonX(m_rm, "Cancel");
            // Cancel sits on the same row, 15 pixels right of OK.
            m_buttonCancel.Location = new Point(m_buttonOK.Right + 15, m_buttonOK.Top);
            m_buttonCancel.Click += new EventHandler(this.OnButtonCancel);
            m_panel.Controls.Add(m_buttonCancel);

            // The form size follows the controls: width 340 + 24 = 364, height 80 below the OK
            // button's bottom edge.
            this.Width = m_treeView.Right + 24;
            this.Height = m_buttonOK.Bottom + 80;
            // Enter clicks OK when it is enabled and Escape clicks Cancel; both routes go through
            // the handlers that set DialogResult, detach the events and close.
            this.AcceptButton = m_buttonOK;
            this.CancelButton = m_buttonCancel;

            this.ResumeLayout();
        }

        /// <summary>
        /// Builds a Measurement Channels folder with five subfolders (first, last, average, minimum
        /// and maximum value). Each subfolder lists one field per configured channel, and those
        /// fields are also registered in m_fieldsReport with suffixed display texts. The subtree is
        /// built detached and attached under m_CategoryMeasurement at the end, so this must run
        /// after the fill loop has set that field.
        /// </summary>
        private void AddMeasurementChannelFields(Obbera.Base.ProgramType programType, DalmeRex.Database database) {
            TreeNode nodeParent = new TreeNode();

            // Create measurement value node
            nodeParent = new TreeNode();
            nodeParent.ImageIndex = 0;
            nodeParent.SelectedImageIndex = 0;
            // A fixed key rather than a category key; the text comes from
            // Category.Measurement.Channels.Text.
            nodeParent.Name = "nodeMeasurementChannelsName";
            nodeParent.Text = Localize.GetText(m_rm, "Category.Measurement.Channels.Text");

            // Create 5 folders
            TreeNode nodeFirst = CreateFolderNode(nodeParent, "Measurement.Channels.FirstValue");
            TreeNode nodeLast = CreateFolderNode(nodeParent, "Measurement.Channels.LastValue");
            TreeNode nodeAvg = CreateFolderNode(nodeParent, "Measurement.Channels.AverageValue");
            TreeNode nodeMin = CreateFolderNode(nodeParent, "Measurement.Channels.MinimumValue");
            TreeNode nodeMax = CreateFolderNode(nodeParent, "Measurement.Channels.MaximumValue");

            // AvailableChannels is a '$'-separated list. Empty segments, e.g. from a trailing '$'
            // or an empty string, are skipped by the length check below; with no channels the five
            // folders stay empty.
            string applicationData = new Config(database).AvailableChannels;
            foreach (string channel in applicationData.Split('$')) {
                // noBlanksName, the result of ElnoRex.AvailableChannels.ChangeBlanks, forms the
                // internal names, while the channel text as read is what the tree shows.
                string noBlanksName = ElnoRex.AvailableChannels.ChangeBlanks(channel);
                // Image index 1 marks these as field nodes, and CreateNode sets the Tag only for
                // index 1, which is what makes them selectable.
                int iType = 1;

                if (channel.Length > 0) {
                    // For a channel X the five internal names are MeasurementChannel.First.,
                    // .Last., .Avg., .Min. and .Max. followed by noBlanksName. Name and Tag are
                    // the same string, and no $01 stripping applies here.
                    nodeFirst.Nodes.Add(CreateNode("MeasurementChannel.First." + noBlanksName, channel, iType, "MeasurementChannel.First." + noBlanksName));
                    nodeLast.Nodes.Add(CreateNode("MeasurementChannel.Last." + noBlanksName, channel, iType, "MeasurementChannel.Last." + noBlanksName));
                    nodeAvg.Nodes.Add(CreateNode("MeasurementChannel.Avg." + noBlanksName, channel, iType, "MeasurementChannel.Avg." + noBlanksName));
                    nodeMin.Nodes.Add(CreateNode("MeasurementChannel.Min." + noBlanksName, channel, iType, "MeasurementChannel.Min." + noBlanksName));
                    nodeMax.Nodes.Add(CreateNode("MeasurementChannel.Max." + noBlanksName, channel, iType, "MeasurementChannel.Max." + noBlanksName));

                    // The m_fieldsReport text adds '_' and a localized suffix, e.g. X_ followed by
                    // the text of MeasurementChannel.Suffix.First. LocalizedName returns that
                    // suffixed text, while the tree node shows just X.
                    m_fieldsReport.AddField("MeasurementChannel.First." + noBlanksName, channel + '_' + Localize.GetText(m_rm, "MeasurementChannel.Suffix.First"));
                    m_fieldsReport.AddField("MeasurementChannel.Last." + noBlanksName, channel + '_' + Localize.GetText(m_rm, "MeasurementChannel.Suffix.Last"));
                    m_fieldsReport.AddField("MeasurementChannel.Avg." + noBlanksName, channel + '_' + Localize.GetText(m_rm, "MeasurementChannel.Suffix.Avg"));
                    m_fieldsReport.AddField("MeasurementChannel.Min." + noBlanksName, channel + '_' + Localize.GetText(m_rm, "MeasurementChannel.Suffix.Min"));
                    m_fieldsReport.AddField("MeasurementChannel.Max." + noBlanksName, channel + '_' + Localize.GetText(m_rm, "MeasurementChannel.Suffix.Max"));
                }
            }

            // CategoryMeasurement is a member of class (see tree fill)
            m_CategoryMeasurement.Nodes.Add(nodeParent);
        }

        /// <summary>
        /// Returns the child of nodeParent named strSubCategory, creating it when none qualifies.
        /// An existing child counts only if it already has child nodes, so an empty folder of the
        /// same name is ignored and a second one is created beside it. There is no break, so the
        /// last qualifying child wins. The foreach keeps enumerating the original parent's children
        /// after nodeParent is reassigned, because the collection expression is evaluated once.
        /// </summary>
        private TreeNode CreateFolderNode(TreeNode nodeParent, string strSubCategory) {
            bool bUpdateCategory = false;
            // Check other childnodes
            foreach (TreeNode node in nodeParent.Nodes) {
                // only folder with same name and at least one data field
                if ((node.Nodes.Count != 0) && (node.Name == strSubCategory)) {
                    nodeParent = node;
                    bUpdateCategory = true;
                }
            }
            if (!bUpdateCategory) {
                // Create new category
                TreeNode nodeFolder = nodeParent;
                nodeParent = new TreeNode();
                nodeParent.ImageIndex = 0;
                nodeParent.SelectedImageIndex = 0;
                nodeParent.Name = strSubCategory;
                // The new folder's text is Category.<name>.Text, e.g. Category.Pressure.Text. Its
                // Tag stays null, so it can never be confirmed.
                nodeParent.Text = Localize.GetText(m_rm, "Category." + strSubCategory + ".Text");
                nodeFolder.Nodes.Add(nodeParent);
            }
            // The caller descends into the returned node, whether it was found or just created.
            return nodeParent;
        }

        /// <summary>
        /// Generates the calibration gas fields for compliance testing and appends them to
        /// m_dataFieldCategoriesCT. 4 check types × 3 test types × 4 gases give 48 folder paths,
        /// each with 8 detail fields, 384 entries in all. The constructor calls it once per dialog,
        /// before the list is applied and searched.
        /// </summary>
        private void AddDataFieldsComplianceTestingCalibrationGases() {
            string[] gasCheckTypes ={"PreCheck","PostCheck","RepeatabilityCheck","StabilityCheck"};
            string[] calibrationGasTyes = { "ZeroTest", "InterferenceTest", "SpanTest" };
            string[] calibrationGasDetails = { "O2", "CO", "NO", "NO2" }; 

            // Eight details per gas: four descriptive ones and the four gas names, so for example
            // ...CalibrationGasCO.NO2 is a field of its own.
            string[] gasDetails ={"Name","Manufacturer","CylinderID","ExpiryDate","O2","CO","NO","NO2"};

            // Nesting order: check type outermost, then test type, then gas, then detail. Entries
            // are appended in that order.
            foreach (string gasCheckType in gasCheckTypes) {
                foreach (string calibrationGasType in calibrationGasTyes) {
                    foreach (string calibrationGasDetail in calibrationGasDetails) {
                        // Category path for each combination, e.g. PreCheck, SpanTest, CO gives
                        // Measurement$ComplianceTesting$PreCheck$SpanTest$CalibrationGasCO.
                        // SplitCategory turns this into root Measurement, subcategory
                        // ComplianceTesting and folders PreCheck, SpanTest, CalibrationGasCO.
                        string category = string.Format("Measurement$ComplianceTesting${0}${1}$CalibrationGas{2}", gasCheckType, calibrationGasType, calibrationGasDetail);

                        foreach (string detail in gasDetails) {
                            // Field name for each detail, e.g.
                            // Compliance.PreCheck.SpanTestCalibrationGasCO.Manufacturer. The
                            // trailing '.detail' keeps it distinct from the static entry
                            // Compliance.PreCheck.SpanTestCalibrationGasCO.
                            string name = string.Format("Compliance.{0}.{1}CalibrationGas{2}.{3}", gasCheckType, calibrationGasType, calibrationGasDetail, detail);
                            m_dataFieldCategoriesCT.Add(new DataFieldCategory(name, category));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds a Data Entry Forms root that lists each available entry template as a folder-image
        /// node, with that template's data entry fields as children. Templates are read through a
        /// separate TReport on the same database, so the dialog's m_report is not altered. The root
        /// is added only when at least one template exists.
        /// </summary>
        private void AddDataEntryFormFields(ProgramType programType,Database db) {
            TReport report = new TReport(db);
            FieldList templates = report.AvailableEntryTemplates();

            if (templates.Count > 0) {
                TreeNode nodeParent = new TreeNode();
                nodeParent.ImageIndex = 0;
                nodeParent.SelectedImageIndex = 0;
                nodeParent.Name = "nodeDataEntryName";
                nodeParent.Text = Localize.GetText(m_rm, "Category.DataEntryForms.Text");

                // One node per template, named and labelled with the template name returned by
                // AvailableEntryTemplates.
                for (int ii = 0; ii < templates.Count; ii++) {
                    string name = templates.GetField(ii);
                    string text = name;
                    // Template nodes use image 0 and so get no Tag: selecting one keeps OK
                    // disabled, and double-clicking it does nothing.
                    TreeNode nodeTemplate = CreateNode(name, text, 0, "");
                    nodeParent.Nodes.Add(nodeTemplate);

                    // Data entry fields
                    if (report.ReadTemplate(nodeTemplate.Name, ReportType.DataEntryForm, programType)) {
                        // Entries come from report.DataEntryFields as filled by the ReadTemplate
                        // call for this template; a template that fails to read stays as an empty
                        // node.
                        for (int jj = 0; jj < report.DataEntryFields.Count; jj++) {
                            string fieldName = report.DataEntryFields.GetFieldName(jj);
                            // Only non-empty names become nodes, with name, text and Tag all set
                            // to the field name; a null or empty name is written to the console
                            // instead.
                            if (fieldName != null && fieldName.Length > 0) {
                                nodeTemplate.Nodes.Add(CreateNode(fieldName, fieldName, 1, fieldName));
                            } else {
                                Console.WriteLine("not added: " + fieldName);
                            }
                        }
                    }
                }

                // This root is added after m_treeView.Sort() has run in the constructor.
                m_treeView.Nodes.Add(nodeParent);
            }
        }
        /// <summary>
        /// Builds one tree node; iIndex serves both as image index and as the node kind. Only index
        /// 1 (field) receives strTag as its Tag; any other index leaves the Tag null, which is how
        /// OnTreeViewClick and the double-click handler tell folders from fields.
        /// </summary>
        private static TreeNode CreateNode(string strNodeName, string strNodeText, int iIndex, string strTag) {
            TreeNode node1 = new TreeNode();
            node1.ImageIndex = iIndex;
            node1.SelectedImageIndex = iIndex;
            node1.Name = strNodeName;
            node1.Text = strNodeText;
            if (iIndex == 1) {
                node1.Tag = strTag;
            }
            return node1;
        }

        /// <summary>
        /// For each table entry, sets the text shown for its internal name: the localized name from
        /// Fieldname.GetLocalizedName, replaced by the report's user text when the report says one
        /// is used for that name. A name listed twice in one table is set twice with the same
        /// result.
        /// </summary>
        private void AddDataFieldCategory(DataFieldCategory[] dataFieldCategories) {
            foreach (var dataFieldCategory in dataFieldCategories) {
                string name = Fieldname.GetLocalizedName(string.Empty,dataFieldCategory.Name);
                m_fieldsReport.SetField(dataFieldCategory.Name, name);
                // The localized name just set is passed to GetUserText as its second argument.
                if (this.m_report.IsUserTextUsed(dataFieldCategory.Name)) {
                    m_fieldsReport.SetField(dataFieldCategory.Name, m_report.GetUserText(dataFieldCategory.Name, name));
                }
            }
        }

        /// <summary>
        /// Finds the first entry whose Name equals fieldName with ordinal, case-sensitive ==, so
        /// CustomerLastname and CustomerLastName are separate entries. On a match it splits that
        /// entry's path into the ref outputs and returns true. On no match it returns false and
        /// leaves the outputs untouched, keeping the caller's defaults or an earlier table's
        /// result. The tree fill calls it up to three times per field.
        /// </summary>
        private static bool ExtractCategories(DataFieldCategory[] categories, string fieldName, ref string strCategory, ref string strSubCategory, ref List<string> subFolders) {
            var dataFieldCategory = categories
                        .Where(cat => cat.Name == fieldName)
                        .FirstOrDefault(); //Name=Reference Pressure, Category="Measurement$Pressure
            // FirstOrDefault yields the default value when nothing matches; comparing its Name
            // with the default value's Name detects that case.
            if (dataFieldCategory.Name != default(DataFieldCategory).Name) {
                SplitCategory(ref strCategory, ref strSubCategory, ref subFolders, dataFieldCategory.Category);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a category path on '$': segment 0 is the root, segment 1 the subcategory, and any
        /// further segments are appended to subFolders in order. 'Print$CoolingProtocol' gives root
        /// Print and subcategory CoolingProtocol with no folders; 'Hide' gives root Hide only.
        /// </summary>
        private static void SplitCategory(ref string strCategory, ref string strSubCategory, ref List<string> subFolders, string category) {
            string[] split = category.Split('$');
            // With a single segment only the root is set: strSubCategory keeps whatever value the
            // caller passed in, and subFolders is left unchanged.
            if (split.Length == 1) {
                strCategory = split[0];
                return;
            }
            strCategory = split[0];
            strSubCategory = split[1];
            // Appends rather than clears, which is why the tree fill creates a new list for each
            // field.
            for (int i = 2; i < split.Length; i++) {
                subFolders.Add(split[i]);
            }
        }



        #region Properties

        /// <summary>
        /// Preselects the first node, depth first in tree order, whose Tag equals the given
        /// internal name, and leaves the selection unchanged when none matches. Root nodes are not
        /// compared, only their descendants. Since Tags have $01 removed, when both
        /// SystemFactoryNumber and its $01 variant are shown, whichever comes first in the tree is
        /// selected.
        /// </summary>
        public string ActualField {
            set {
                bool bFound = false;
                // Walk through all nodes (do not use old actual field!)
                // Gather first suitable field
                foreach (TreeNode node in m_treeView.Nodes) {
                    // Stops at the first root whose subtree contains a match.
                    bFound = HighlightTreeEntryRecursive(value, node);
                    if (bFound) { break; }
                }
            }
        }

        /// <summary>
        /// Depth-first search below nodeParent: each child is compared by its Tag first, then its
        /// own children are searched. Folder nodes have a null Tag and are only descended into.
        /// Setting SelectedNode raises AfterSelect, so the info box and the OK button update as
        /// after a user click.
        /// </summary>
        private bool HighlightTreeEntryRecursive(string value, TreeNode nodeParent) {
            bool bFound = false;
            // Walk through all child nodes
            foreach (TreeNode node in nodeParent.Nodes) {
                // The cast holds because every Tag set in this dialog is either null or a string.
                var tag = (string)node.Tag;
                // Exact name matches with field name
                if (tag == value) {
                    m_treeView.SelectedNode = node;
                    bFound = true;
                    break;
                }
                // Go deeper....
                bFound = HighlightTreeEntryRecursive(value, node);
                // A match anywhere below this child ends the search at every level above it.
                if (bFound) { break; }
            }
            return bFound;
        }

        #endregion Properties

        #region Event handling

        /// <summary>
        /// Marks the dialog as confirmed, then detaches the handlers before Close, so no further
        /// selection or click is handled while the form closes.
        /// </summary>
        private void OnButtonOK(Object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
            ClearEventHandlers();
            this.Close();
        }

        /// <summary>
        /// Removing with new delegate instances works because delegates compare equal when target
        /// and method match. Each handler is removed once, matching the single subscription made in
        /// the constructor.
        /// </summary>
        private void ClearEventHandlers() {
            m_treeView.AfterSelect -= new TreeViewEventHandler(OnTreeViewClick);
            m_treeView.DoubleClick -= new EventHandler(OnTreeViewDoubleClick);
            m_buttonOK.Click -= new EventHandler(OnButtonOK);
            m_buttonCancel.Click -= new EventHandler(OnButtonCancel);
        }

        /// <summary>
        /// Same sequence as OnButtonOK, with DialogResult.Cancel; the tree selection itself is not
        /// cleared.
        /// </summary>
        private void OnButtonCancel(Object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            ClearEventHandlers();
            this.Close();
        }

        /// <summary>
        /// Runs after every selection change. Roots, folders and templates have a null Tag and
        /// disable OK. A field node shows its help text from Fieldname.GetFieldInformation, or the
        /// localized placeholder when that text is empty, and enables OK.
        /// </summary>
        private void OnTreeViewClick(Object sender, TreeViewEventArgs e) {
            // Check if selection is empty or does not represent a data field
            if ((m_treeView.SelectedNode == null) || (m_treeView.SelectedNode.Tag == null)) {
                m_buttonOK.Enabled = false;
                return;
            }
            // Display info text for selected field (Key.Tag = internal field name)
            string strFieldName = (string)m_treeView.SelectedNode.Tag;
            // Looked up by the Tag, so a $01 field shows the information of its base name.
            string strFieldInfo = Fieldname.GetFieldInformation(string.Empty, strFieldName);
            // An empty result means the field has no help text; the placeholder is shown instead
            // of a blank box.
            if (strFieldInfo.Length == 0) {
                m_infoField.Text = Localize.GetText(m_rm, "Info.NoFieldInfo.Text");
            } else {
                m_infoField.Text = strFieldInfo;
            }

            m_buttonOK.Enabled = true;
        }

        /// <summary>
        /// Confirms only when the selected node's selected image is not the folder image 0, i.e.
        /// for field nodes with image 1.
        /// </summary>
        private void OnTreeViewDoubleClick(Object sender, EventArgs e) {
            if (m_treeView.SelectedNode.SelectedImageIndex != 0) {
                OnButtonOK(sender, e);
            }
        }

        #endregion Event Handling

        #region Internal field properties

        /// <summary>
        /// Internal name of the selected field, taken from its Tag with any $01 removed. Null when
        /// nothing is selected, and also null when a root or folder is selected, since those have
        /// no Tag.
        /// </summary>
        public string InternationalName {
            get {
                if (m_treeView.SelectedNode == null) {
                    return null;
                }
                // Key.Tag = internal field name
                string fieldName = (string)m_treeView.SelectedNode.Tag;
                return fieldName;
            }
        }

        /// <summary>
        /// Display text of the selected field, looked up by its Tag in m_fieldsReport; for a
        /// channel field this is the channel name plus '_' and the localized suffix. When the
        /// lookup gives an empty string, the internal name is returned instead.
        /// </summary>
        public string LocalizedName {
            get {
                if (m_treeView.SelectedNode == null) {
                    return null;
                }
                // Key.Tag = internal field name
                string fieldName = (string)m_treeView.SelectedNode.Tag;
                // Looked up by the stripped Tag rather than the node's full Name, so a $01 field
                // gets the text stored under its base name.
                string strFieldNameLoc = m_fieldsReport.GetField(fieldName);
                if (strFieldNameLoc.Length == 0) {
                    strFieldNameLoc = InternationalName;
                }
                return strFieldNameLoc;
            }
        }

        #endregion Internal field properties
    }
}

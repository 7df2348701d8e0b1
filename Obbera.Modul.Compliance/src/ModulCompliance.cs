/*
 * Hosts a compliance-testing screen with two tabs: a report of the current measurement, and a
 * calibration tab where gases are edited and four checks are entered by hand. The host calls
 * ShowModul and the SetActual* methods before Activate, which reads the recorded program type and
 * IDs to fill the report. Each check button opens a dialog on that check's CalibrationTestData. On
 * OK the check is saved as its own measurement row with its data as XML, and its ID is written
 * into a link field of the tested measurement. Serial numbers entered in checks are kept in
 * configuration for later dialogs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;
using ElnoRex;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// Host module of compliance testing (index ModulIndex.ComplianceTesting), shown with
	/// Config.HasComplianceTest in the editions whose systems and reports carry the compliance
	/// fields (MEASUREMENTS, HVAC). Its report tab (TabPageReport) shows the report templates of
	/// the actual measurement's type filled with its readings and results; its calibration tab
	/// edits the calibration gases (CalibrationGasDialog) and takes the four checks of the
	/// actual measurement by hand (ManualCalibrationDialog). Each check is stored as a measurement
	/// of its own, its XML in the row's Protocol column, and linked through the actual
	/// measurement's Compl*CheckID field.
	/// </summary>
	public class ModulCompliance : Interface
	{
	#region Variablen

		/// <summary>
		/// Config key of the serial numbers offered in the check dialog, stored as one string
		/// joined with '$'; Activate reads it and StoreCheck rewrites it.
		/// </summary>
		private const string SERIAL_NUMBERS = "ComplianceTesting.SerialNumbers";

		// Per check: its button, the Config keys of its settings, the measurement field that links
		// it and the measurement type it is stored as.
		private static readonly string[] CHECKS = { "PreCheck", "PostCheck", "RepeatabilityCheck", "StabilityCheck" };
		/// <summary>
		/// These arrays run parallel to CHECKS: index i, which is also the check button's Tag,
		/// selects the same check in each of them, so their lengths and order must match. Pre and
		/// post checks share one type and differ only by their link field.
		/// </summary>
		private static readonly string[] CALIBRATION_SETTINGS = { "PreCaliCalibrationSetting", "PostCaliCalibrationSetting", "RepeatabilityCalibrationSetting", "StabilityCalibrationSetting" };
		private static readonly string[] MEASUREMENT_SETTINGS = { "PreCaliMeasurementSetting", "PostCaliMeasurementSetting", "RepeatabilityCaliMeasurementSetting", "StabilityMeasurementSetting" };
		private static readonly string[] LINK_FIELDS = { "ComplPreCheckID", "ComplPostCheckID", "ComplRepeatabilityCheckID", "ComplStabilityCheckID" };
		private static readonly TestMeasureType[] CHECK_TYPES = { TestMeasureType.PrePostCheckCompliance, TestMeasureType.PrePostCheckCompliance, TestMeasureType.RepeatabilityCheckCompliance, TestMeasureType.StabilityCheckCompliance };

		private ResourceManager m_rm;
		private ProgramType m_programType;
		private Database m_database;
		private Panel m_modulPanel;
		private UltraTabControl m_tabControl;
		private MeasureData m_measureData;
		private TabPageReport m_tabPageReport;
		private UltraTab m_tabCalibration;
		private TComboBox m_comboGas;
		private CalibrationGasList m_gasList;
		private List<string> m_serialNumbers;
		/// <summary>
		/// Holds one data object per check, built in Activate and reused by every later OnCheck on
		/// that check; OnCheck overwrites it from the stored protocol when one exists.
		/// </summary>
		private CalibrationTestData[] m_checks;
		private string m_strActualSystemID = string.Empty;
		private string m_strActualMeasurementID = string.Empty;

	#endregion

		public ModulCompliance()
		{
			m_rm = new ResourceManager("Obbera.Modul.Compliance.ModulCompliance", GetType().Assembly);
		}

	#region Interface

		public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
		{
			// The program type is kept for Activate, which hands it to the report tab, so
			// ShowModul must run first.
			m_programType = programType;
			return config.HasComplianceTest && (programType == ProgramType.MEASUREMENTS || programType == ProgramType.HVAC);
		}

		public override string GetCategory()
		{
			return Localize.GetText(m_rm, "CategoryMeasurement");
		}

		public override string GetName()
		{
			return Localize.GetText(m_rm, "NameCompliance");
		}

		public override int GetIndex()
		{
			return (int)ModulIndex.ComplianceTesting;
		}

		public override Bitmap GetBitmap()
		{
			return (Bitmap)m_rm.GetObject("ComplianceBitmap");
		}

		public override void SetActualSystem(string actualID)
		{
			m_strActualSystemID = actualID;
		}

		public override void SetActualMeasurement(string actualID)
		{
			m_strActualMeasurementID = actualID;
		}

		public override int Activate(Panel panel, Database database)
		{
			m_modulPanel = panel;
			m_database = database;
			Config config = new Config(database);
			m_gasList = new CalibrationGasList(database);
			// Splitting with RemoveEmptyEntries turns "A1$B2" into two numbers and an empty
			// setting into an empty list.
			m_serialNumbers = new List<string>(config.getValue(SERIAL_NUMBERS, string.Empty).Split(new[] { '$' }, StringSplitOptions.RemoveEmptyEntries));
			m_checks = new CalibrationTestData[CHECKS.Length];
			for (int i = 0; i < CHECKS.Length; i++)
				m_checks[i] = new CalibrationTestData((TestMethod)config.ComplianceTestingMethod, config.getValueLong(CALIBRATION_SETTINGS[i], string.Empty), config.getValueLong(MEASUREMENT_SETTINGS[i], string.Empty));

			m_tabControl = new UltraTabControl();
			m_tabControl.Dock = DockStyle.Fill;
			panel.Controls.Add(m_tabControl);

			// The report of the actual measurement: its type's template, its readings, its system's
			// equipment.
			m_measureData = new MeasureData();
			m_tabPageReport = new TabPageReport(m_measureData, database, m_programType);
			m_tabControl.Tabs.Add(m_tabPageReport);
			m_tabPageReport.Init();
			// When no measurement is found, an empty field list is used, so every field read below
			// is empty text.
			FieldList measurement = new Measurement(database).GetMeasurementDetails(m_strActualMeasurementID, false, false) ?? new FieldList();
			string systemID = measurement.GetField("SystemID").Length > 0 ? measurement.GetField("SystemID") : m_strActualSystemID;
			int type;
			m_tabPageReport.ReportTemplates = int.TryParse(measurement.GetField("Type"), out type) ? new[] { type } : new int[0];
			m_tabPageReport.MeasurementID = m_strActualMeasurementID;
			uint equipment;
			// If ComplEquipment is empty or not a number, equipment stays 0 and the report gets
			// (EquipmentType)0.
			uint.TryParse(new DalmeRex.HeatingSystem(database).GetSystemDetails(systemID, false).GetField("ComplEquipment"), out equipment);
			m_tabPageReport.EquipmentType = (EquipmentType)equipment;
			LoadMeasureData(measurement);

			// The check buttons are enabled only when the measurement was found, because each
			// check is linked to it.
			AddCalibrationTab(measurement.GetField("MeasurementID").Length > 0);

			// The selected tab is drawn once it is chosen.
			m_tabCalibration.Selected = true;
			m_tabPageReport.Selected = true;
			OnModulHeader(GetName());
			return 0;
		}

		public override bool Deactivate()
		{
			// The tab control is taken off the host's panel and disposed; a later Activate builds
			// all controls anew.
			m_modulPanel.Controls.Remove(m_tabControl);
			m_tabControl.Dispose();
			return true;
		}

	#endregion

	#region Calibration

		private void AddCalibrationTab(bool hasMeasurement)
		{
			m_tabCalibration = new UltraTab("Calibration", Localize.GetText(m_rm, "Tab.Calibration.Text"));
			m_tabControl.Tabs.Add(m_tabCalibration);
			Control.ControlCollection controls = m_tabCalibration.TabPage.Controls;

			TLabel labelGas = new TLabel(Localize.GetText(m_rm, "Label.CalibrationGas.Text"), 10, 23);
			controls.Add(labelGas);
			m_comboGas = new TComboBox();
			m_comboGas.SetBounds(160, 20, 200, 24);
			controls.Add(m_comboGas);
			FillGases(null);

			TButtonX buttonNewGas = new TButtonX(m_rm, "NewGas");
			buttonNewGas.Location = new Point(m_comboGas.Right + 15, 18);
			buttonNewGas.Click += new EventHandler(OnNewGas);
			controls.Add(buttonNewGas);
			TButtonX buttonEditGas = new TButtonX(m_rm, "EditGas");
			buttonEditGas.Location = new Point(buttonNewGas.Right + 10, 18);
			buttonEditGas.Click += new EventHandler(OnEditGas);
			controls.Add(buttonEditGas);

			int left = 10;
			for (int i = 0; i < CHECKS.Length; i++)
			{
				TButtonX buttonCheck = new TButtonX(m_rm, CHECKS[i]);
				buttonCheck.Location = new Point(left, 70);
				// The Tag carries the check index that OnCheck reads back to pick the settings,
				// link field and type.
				buttonCheck.Tag = i;
				buttonCheck.Enabled = hasMeasurement;
				buttonCheck.Click += new EventHandler(OnCheck);
				controls.Add(buttonCheck);
				left = buttonCheck.Right + 10;
			}
			// The info box spans from x = 10 to the right edge of the last check button: left is
			// that edge plus 10, so a width of left − 20 ends at 10 + left − 20, which is the
			// edge.
			controls.Add(new TInfoBox(Localize.GetText(m_rm, "Info.Calibration.Text"), 10, 110, left - 20, 60));
		}

		/// <summary>
		/// Selects the given name, otherwise the first gas; an empty list leaves nothing selected.
		/// </summary>
		private void FillGases(string selected)
		{
			m_comboGas.Items.Clear();
			m_comboGas.Items.AddRange(m_gasList.Names);
			if (null != selected)
				m_comboGas.SelectedItem = selected;
			else if (m_comboGas.Items.Count > 0)
				m_comboGas.SelectedIndex = 0;
		}

		private void OnNewGas(object sender, EventArgs e)
		{
			// A new gas has empty texts, an expiry one year from today and zero concentrations,
			// and it is passed with no previous name.
			EditGas(new CalibrationGas(string.Empty, string.Empty, string.Empty, DateTime.Today.AddYears(1), 0, 0, 0, 0), null);
		}

		private void OnEditGas(object sender, EventArgs e)
		{
			CalibrationGas gas = m_gasList[(string)m_comboGas.SelectedItem];
			if (null != gas)
				EditGas(gas, gas.Name);
		}

		// The dialog edits the gas itself; OK stores it, Cancel reads the stored gases again.
		private void EditGas(CalibrationGas gas, string previousName)
		{
			using (CalibrationGasDialog dialog = new CalibrationGasDialog(m_rm, gas))
			{
				if (dialog.ShowDialog(m_modulPanel) == DialogResult.OK)
					m_gasList.Store(gas, previousName);
				else
					m_gasList = new CalibrationGasList(m_database);
			}
			// The edited gas stays selected when the list's entry under its name equals it;
			// otherwise the first gas is selected.
			FillGases(m_gasList[gas.Name] == gas ? gas.Name : null);
		}

		// The check of the button, as stored so far, takes the values entered with the chosen gas.
		private void OnCheck(object sender, EventArgs e)
		{
			int check = (int)((Control)sender).Tag;
			Measurement measurement = new Measurement(m_database);
			// The tested measurement's link field holds the ID of this check's stored row, or is
			// empty when the check was never stored.
			string checkID = measurement.GetMeasurementDetails(m_strActualMeasurementID, false, false).GetField(LINK_FIELDS[check]);
			CalibrationTestData data = m_checks[check];
			// When a stored check has a protocol, its XML replaces the data object's values;
			// otherwise the object keeps whatever it holds from Activate or earlier use.
			FieldList stored = checkID.Length > 0 ? measurement.GetMeasurementDetails(checkID, false, false) : null;
			if (null != stored && stored.GetField("Protocol").Length > 0)
				data.FromXml(stored.GetField("Protocol"));

			// With no gas selected, the check gets an empty gas name and zero O2, CO, NO and NO2.
			CalibrationGas gas = m_gasList[(string)m_comboGas.SelectedItem];
			CalibrationSettings settings = data.CalibrationSettings;
			settings.CurrentCalibrationGasName = null == gas ? string.Empty : gas.Name;
			settings.CurrentCalibrationGasO2 = null == gas ? 0 : gas.O2;
			settings.CurrentCalibrationGasCO = null == gas ? 0 : gas.CO;
			settings.CurrentCalibrationGasNO = null == gas ? 0 : gas.NO;
			settings.CurrentCalibrationGasNO2 = null == gas ? 0 : gas.NO2;
			data.HasManualInput = true;
			data.MeasureData.Instrument = Localize.GetText(m_rm, new Config(m_database).UseEmulatorComplianceTesting ? "Instrument.Emulator.Text" : "Instrument.Manual.Text");

			using (ManualCalibrationDialog dialog = new ManualCalibrationDialog(m_rm, m_serialNumbers.ToArray(), data, m_gasList))
			{
				if (dialog.ShowDialog(m_modulPanel) != DialogResult.OK)
					return;
			}
			StoreCheck(check, checkID, data);
		}

		/// <summary>
		/// An existing check row is deleted and inserted again under the same ID; a new check takes
		/// the ID from GetNextMeasurementID.
		/// </summary>
		private void StoreCheck(int check, string checkID, CalibrationTestData data)
		{
			Measurement measurement = new Measurement(m_database);
			FieldList tested = measurement.GetMeasurementDetails(m_strActualMeasurementID, false, false);
			if (checkID.Length > 0)
				measurement.Delete(checkID);
			else
				checkID = measurement.GetNextMeasurementID();
			FieldList fields = new FieldList();
			fields.AddField("MeasurementID", checkID);
			fields.AddField("SystemID", tested.GetField("SystemID"));
			fields.AddField("MeasureTime", data.MeasureData.StartTime.ToString("G"));
			fields.AddField("Type", ((int)CHECK_TYPES[check]).ToString());
			fields.AddField("Protocol", data.ToXml());
			// The link field is written only when the insert succeeds.
			if (measurement.Insert(fields, null) == DatabaseError.NoError)
				measurement.SetComplianceCheckID(m_strActualMeasurementID, LINK_FIELDS[check], checkID);

			string serialNumber = data.MeasureData.SerialNumber;
			// A new serial number is appended and the whole list is written back; for example,
			// ["A1"] plus "B2" is stored as "A1$B2".
			if (!m_serialNumbers.Contains(serialNumber))
			{
				m_serialNumbers.Add(serialNumber);
				new Config(m_database).setValue(SERIAL_NUMBERS, string.Join("$", m_serialNumbers.ToArray()));
			}
		}

	#endregion

	#region Measurement

		// The readings of the actual measurement's protocol: row number, time since the first row
		// ("m:ss"), then the channels as text in the current culture.
		private void LoadMeasureData(FieldList measurement)
		{
			// Without a protocol file, the table keeps only the No and Time columns with no rows,
			// and the start time, stop time, instrument and serial number stay as they were.
			DataTable data = new DataTable();
			data.Columns.Add("No", typeof(string));
			data.Columns.Add("Time", typeof(string));
			string file = measurement.GetField("MeasurementID").Length > 0 ? new Measurement(m_database).GetProtocolFileName(measurement.GetField("MeasurementID")) : string.Empty;
			if (File.Exists(file))
			{
				DataTable protocol = new CombineProtocol().ReadProtocol(file, string.Empty, null);
				// Column 0 of the protocol is the row's timestamp, so the channels start at 1 and
				// shift one place right, after No and Time, keeping their captions.
				for (int i = 1; i < protocol.Columns.Count; i++)
					data.Columns.Add("Channel" + i, typeof(string)).Caption = protocol.Columns[i].Caption;
				string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
				foreach (DataRow row in protocol.Rows)
				{
					TimeSpan time = (DateTime)row[0] - (DateTime)protocol.Rows[0][0];
					object[] values = new object[data.Columns.Count];
					values[0] = (data.Rows.Count + 1).ToString();
					// Minutes are not wrapped into hours: 75 s shows as "1:15" and 3725 s as
					// "62:05".
					values[1] = (int)time.TotalMinutes + ":" + time.Seconds.ToString("00");
					for (int i = 1; i < protocol.Columns.Count; i++)
						values[i + 1] = row[i] is string ? ((string)row[i]).Replace(".", separator) : row[i];
					data.Rows.Add(values);
				}
				if (protocol.Rows.Count > 0)
				{
					m_measureData.StartTime = (DateTime)protocol.Rows[0][0];
					m_measureData.StopTime = (DateTime)protocol.Rows[protocol.Rows.Count - 1][0];
				}
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				// The same file is read again as XML for the instrument and serial number elements
				// under its root.
				document.LoadXml(File.ReadAllText(file));
				m_measureData.Instrument = Element(document, "Instrument");
				m_measureData.SerialNumber = Element(document, "SerialNumber");
			}
			m_measureData.Data = data;
		}

		private static string Element(XmlDocument document, string name)
		{
			// Finds the root's first child element with that name; when there is none, an empty
			// string is returned.
			XmlNode node = document.DocumentElement.SelectSingleNode(name);
			return null == node ? string.Empty : node.InnerText;
		}

	#endregion
	}
}

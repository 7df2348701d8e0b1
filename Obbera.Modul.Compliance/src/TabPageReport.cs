/*
 * Builds a compliance test report on a tab page: it gathers measurement values, calibration check
 * results and owner, system and customer data into one FieldList, runs emission calculations, and
 * hands the list to a report for display, printing or PDF export. The constructor loads four
 * calibration records from configuration and subscribes to data changes. Init then creates the
 * report, view control and buttons, and must run before ReportTemplates is set, because the setter
 * calls into that report. GetAllFields alone assembles the list, and tab selection, throttled data
 * changes, printing and PDF export each call it anew. Zoom changes are saved to configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using NValidate.Framework;
using Obbera.Base;
using DalmeRex;
using BrateVan;
using BrateVan.iTextSharpProducer;
using Obbera.UI.Controls;

namespace Obbera.Modul.Compliance
{
    /// <summary>
    /// A tab that owns one report, its view control and its navigation buttons. The cached field
    /// list and the four calibration records live as long as the tab and are reused by each
    /// rebuild.
    /// </summary>
    internal class TabPageReport : UltraTab
    {
        /// <summary>
        /// Resource set for the tab text, button captions, column captions, equipment texts and
        /// yes/no answers. It is created in the constructor from this assembly.
        /// </summary>
        private ResourceManager _rm;
        /// <summary>
        /// Shared database handle passed to every Config, Measurement, HeatingSystem and Customer
        /// helper created in this class, so each lookup reads the same store.
        /// </summary>
        private Database _database;
        private ProgramType _programType;
        /// <summary>
        /// Created in Init, not in the constructor. The ReportTemplates setter, the zoom handlers
        /// and the page handlers all dereference it, so Init must run first.
        /// </summary>
        private TReport _report;
        private MeasureData _measureData;
        /// <summary>
        /// The four calibration records are created once in the constructor and then refilled from
        /// stored protocol XML inside GetAllFields. A record whose check ID is absent keeps
        /// whatever it last held.
        /// </summary>
        private CalibrationTestData _preTestData;
        private CalibrationTestData _postTestData;
        private CalibrationTestData _repeatabilityTestData;
        private CalibrationTestData _stabilityTestData;
        private FormEditControl _formEditControl;
        /// <summary>
        /// Rebuilt from scratch by every GetAllFields call and also returned from it, so the view
        /// control, printer and PDF writer each receive the list as current at that moment.
        /// </summary>
        private FieldList _fieldsData;
        private TButtonX _buttonZoomOut;
        private TButtonX _buttonZoomIn;
        private TButtonX _buttonPreviousPage;
        private TButtonX _buttonNextPage;
        private TButtonX _buttonPrint;
        private TButtonX _buttonPDF;
        /// <summary>
        /// Time of the last throttled refresh from OnDataChanged. It starts at DateTime.MinValue,
        /// so the first change event after construction always passes the ten-second check.
        /// </summary>
        private DateTime _lastTimeUpdate;
        /// <summary>
        /// Template IDs last given to ReportTemplates; only the setter reads them, to build
        /// template names.
        /// </summary>
        private int[] _reportTemplates;

        /// <summary>
        /// Reads eight configuration strings, a calibration setting and a measurement setting for
        /// each of the four check kinds. Each pair is combined with the configured testing method
        /// into a CalibrationTestData. A missing key yields an empty string. Only data is prepared
        /// here; no controls exist until Init runs.
        /// </summary>
        public TabPageReport(MeasureData measureData, Database database, ProgramType programtype)
        {
            // The resource base name is fixed; every localized text in this class comes from it,
            // including the column captions matched in GetAllFields.
            _rm = new ResourceManager("Obbera.Modul.Compliance.ModulCompliance", GetType().Assembly);
            _database = database;
            _programType = programtype;

            // The measurement data is kept by reference, and its current values are read again on
            // each field build.
            _measureData = measureData;
            var config = new Config(_database);
            string preCaliConfig = config.getValueLong("PreCaliCalibrationSetting", string.Empty);
            string preCaliMeasurement = config.getValueLong("PreCaliMeasurementSetting", string.Empty);
            string postCaliConfig = config.getValueLong("PostCaliCalibrationSetting", string.Empty);
            string postCaliMeasurement = config.getValueLong("PostCaliMeasurementSetting", string.Empty);
            string repeatabilityConfig = config.getValueLong("RepeatabilityCalibrationSetting", string.Empty);
            string repeatabilityMeasurement = config.getValueLong("RepeatabilityCaliMeasurementSetting", string.Empty);
            string stabilityConfig = config.getValueLong("StabilityCalibrationSetting", string.Empty);
            string stabilityMeasurement = config.getValueLong("StabilityMeasurementSetting", string.Empty);
            // All four records share the same ComplianceTestingMethod, cast from the stored
            // configuration value to TestMethod.
            _preTestData = new CalibrationTestData((TestMethod)config.ComplianceTestingMethod, preCaliConfig, preCaliMeasurement);
            _postTestData = new CalibrationTestData((TestMethod)config.ComplianceTestingMethod, postCaliConfig, postCaliMeasurement);
            _repeatabilityTestData = new CalibrationTestData((TestMethod)config.ComplianceTestingMethod, repeatabilityConfig, repeatabilityMeasurement);
            _stabilityTestData = new CalibrationTestData((TestMethod)config.ComplianceTestingMethod, stabilityConfig, stabilityMeasurement);

            MeasurementID = string.Empty;
            _lastTimeUpdate = DateTime.MinValue;

            // The handler stays attached for the tab's lifetime. It reads _formEditControl, which
            // Init creates, and it only acts while the tab is in view.
            _measureData.DataChanged += new EventHandler(OnDataChanged);
        }

        /// <summary>
        /// Creates the report, its view control and six buttons on TabPage, hooks tab switching and
        /// resizing, then lays out the controls once. It uses TabPage and TabControl, so the tab
        /// must already be reachable through both when this runs, and it must run before
        /// ReportTemplates is assigned.
        /// </summary>
        public void Init()
        {
            Text = Localize.GetText(_rm, "Tab.Report.Text");

            // setup report
            _report = new TReport(_database);
            _formEditControl = new FormEditControl(_database);
            var config = new Config(_database);
            // Restores the zoom saved by the zoom handlers, starting at 100 when no value is
            // saved. Convert.ToInt32 throws a FormatException if the stored text is not a whole
            // number.
            _report.Zoom = Convert.ToInt32(config.getValue("ComplianceTesting.Report.Zoom", "100"));
            _formEditControl.Report = _report;
            // Kept hidden until this tab is first selected; OnSelectedTabChanged shows it together
            // with fresh field data.
            _formEditControl.Hide();
            // The view control and every button are children of TabPage, so OnResizePage positions
            // them relative to its size.
            TabPage.Controls.Add(_formEditControl);

            // setup buttons
            _buttonZoomIn = new TButtonX(_rm, "ZoomIn");
            // Each button takes its caption from the resource set by key and is wired to its
            // handler before being added. Positions are set only in OnResizePage.
            _buttonZoomIn.Click += new EventHandler(OnZoomIn);
            TabPage.Controls.Add(_buttonZoomIn);
            _buttonZoomOut = new TButtonX(_rm, "ZoomOut");
            _buttonZoomOut.Click += new EventHandler(OnZoomOut);
            TabPage.Controls.Add(_buttonZoomOut);
            _buttonPreviousPage = new TButtonX(_rm, "PreviousPage");
            _buttonPreviousPage.Click += new EventHandler(OnPreviousPage);
            TabPage.Controls.Add(_buttonPreviousPage);
            _buttonNextPage = new TButtonX(_rm, "NextPage");
            _buttonNextPage.Click += new EventHandler(OnNextPage);
            TabPage.Controls.Add(_buttonNextPage);
            _buttonPrint = new TButtonX(_rm, "Print");
            _buttonPrint.Click += new EventHandler(OnPrint);
            TabPage.Controls.Add(_buttonPrint);
            _buttonPDF = new TButtonX(_rm, "PDF");
            _buttonPDF.Click += new EventHandler(OnSavePDF);
            TabPage.Controls.Add(_buttonPDF);

            // Tab switching refreshes this report on entry and drops its cached bitmap on exit.
            TabControl.SelectedTabChanged += new SelectedTabChangedEventHandler(OnSelectedTabChanged);
            TabPage.Resize += new EventHandler(OnResizePage);
            // Called directly so the controls get their positions now, without waiting for the
            // first Resize event.
            OnResizePage(this, EventArgs.Empty);
        }

        /// <summary>
        /// ID of the stored measurement whose details, check IDs, system and measure type
        /// GetAllFields looks up. It stays empty until a caller sets it.
        /// </summary>
        public string MeasurementID { get; set; }

        /// <summary>
        /// Passed unchanged to the Calculator as its equipment type; it is not read from the system
        /// data sheet.
        /// </summary>
        public ElnoRex.EquipmentType EquipmentType { get; set; }

        /// <summary>
        /// Write-only from outside, because the getter is private.
        /// </summary>
        public int[] ReportTemplates
        {
            private get { return _reportTemplates; }
            // Setting this both controls tab visibility and loads templates into the report. Each
            // ID becomes a template name by prefixing "MeasureData.", so {3, 7} becomes
            // "MeasureData.3" and "MeasureData.7". A null array throws at the Length check.
            // Because _report is created in Init, the setter fails if Init has not run.
            set
            {
                _reportTemplates = value;
                Visible = _reportTemplates.Length > 0; // if we have no report templates, we don't display the tab at all

                var templatesArray = new List<string>();
                for (int i = 0; i < _reportTemplates.Length; i++)
                {
                    templatesArray.Add("MeasureData." + _reportTemplates[i].ToString());
                }
                // Called even for an empty array; in that case the tab is hidden and the report
                // gets no template names.
                _report.ReadTemplates(templatesArray.ToArray(), ReportType.Page, _programType);
            }
        }

        /// <summary>
        /// Lays out the view control with a 10 pixel margin and stacks the buttons in a column 15
        /// pixels to its right. For an 800 by 600 page, the control is 626 wide (800 - 44 - 130)
        /// and 580 high, so it ends at x 636 and y 590, and the buttons start at x 651. The zoom
        /// and page buttons stack down from the top, while Print and PDF are anchored to the
        /// control's bottom edge.
        /// </summary>
        private void OnResizePage(object sender, EventArgs e)
        {

            _formEditControl.Left = 10;
            _formEditControl.Top = 10;
            _formEditControl.Width = TabPage.Width - 44 - 130;
            _formEditControl.Height = TabPage.Height - 20;

            _buttonZoomIn.Left = _formEditControl.Right + 15;
            _buttonZoomIn.Top = 10;
            _buttonZoomOut.Left = _formEditControl.Right + 15;
            _buttonZoomOut.Top = _buttonZoomIn.Bottom + 10;
            _buttonPreviousPage.Left = _buttonZoomIn.Left;
            _buttonPreviousPage.Top = _buttonZoomOut.Bottom + 20;
            _buttonNextPage.Left = _buttonZoomIn.Left;
            _buttonNextPage.Top = _buttonPreviousPage.Bottom + 10;
            _buttonPrint.Left = _buttonZoomIn.Left;
            // Places Print so that Print, a 10 pixel gap and PDF together end exactly at the
            // control's bottom. With buttons 30 pixels high and a bottom edge at 590, Print sits
            // at 520 and PDF at 560, ending at 590.
            _buttonPrint.Top = _formEditControl.Bottom - 2 * _buttonPrint.Height - 10;
            _buttonPDF.Left = _buttonZoomIn.Left;
            _buttonPDF.Top = _buttonPrint.Bottom + 10;
        }

        /// <summary>
        /// Raises the zoom by 10 percent, truncating toward zero: 100 becomes 110, and 110 becomes
        /// 121. The view is redrawn and the new value saved, so Init restores it next time.
        /// </summary>
        private void OnZoomIn(object sender, EventArgs e)
        {
            var zoom = (int)(1.1 * _report.Zoom);
            _report.Zoom = zoom;
            _formEditControl.Invalidate();
            var config = new Config(_database);
            // Saved on every click, so each zoom step costs one configuration write.
            config.setValue("ComplianceTesting.Report.Zoom", zoom.ToString());
        }

        private void OnZoomOut(object sender, EventArgs e)
        {
            // Rounded, since the quotient of a zoom that zoom in made (110, 121) falls just below
            // the whole number: 110 becomes 100, 121 becomes 110.
            var zoom = (int)Math.Round(_report.Zoom / 1.1);
            _report.Zoom = zoom;
            // Redraw and persistence mirror OnZoomIn, so both directions keep the stored zoom in
            // step with the report.
            _formEditControl.Invalidate();
            var config = new Config(_database);
            config.setValue("ComplianceTesting.Report.Zoom", zoom.ToString());
        }

        /// <summary>
        /// Prints a single data set. The array holds one freshly built field list, so any data
        /// change since the view was last refreshed appears in print.
        /// </summary>
        private void OnPrint(object sender, EventArgs e)
        {
            var pages = new FieldList[1];
            pages[0] = GetAllFields();
            _report.Print(pages, null, true);
        }

        /// <summary>
        /// Asks for a target file first and builds the field list only after the user confirms, so
        /// a cancelled dialog does no database work.
        /// </summary>
        private void OnSavePDF(object sender, EventArgs e)
        {
            var sd = new SaveFileDialog();
            sd.AddExtension = true;
            sd.CheckPathExists = true;
            sd.ValidateNames = true;
            // The filter text pairs the localized description with the *.pdf pattern.
            sd.Filter = Localize.GetText(_rm, "PDFFile") + " (*.pdf) | *.pdf";
            if (sd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            var pages = new FieldList[1];
            pages[0] = GetAllFields();
            // The PDF writer is built on the same report object the screen view uses, and it
            // receives the same single-element page array as printing.
            var pdf = new PDFWriter(_report);
            pdf.SavePDF(pages, null, sd.FileName);
        }

        /// <summary>
        /// Assembles every report field in a fixed order. Measurement times and table values come
        /// first, then summary means, deviations and decisions, owner and application data, check
        /// dates and protocols, measure type, system and customer data, fuel units and load flag,
        /// emission results, the four calibration records, and finally the repeatability averages.
        /// Later steps read fields that earlier ones added, so the order matters. For example, the
        /// calculator inputs come from the system data sheet.
        /// </summary>
        private FieldList GetAllFields()
        {
            // A new list is made on each call, so no field survives from an earlier build; the
            // calibration record objects, by contrast, persist.
            _fieldsData = new FieldList();

            // measurement
            if (_measureData.StartTime > new DateTime(2012, 1, 1))
            {
                // Start and stop fields are added only for times after a fixed cutoff date, so an
                // unset time such as DateTime.MinValue leaves them out instead of printing a
                // default date. Dates use the current culture's short date pattern and times its
                // long time pattern.
                _fieldsData.AddField("Compliance.StartDate", _measureData.StartTime.ToString("d"));
                _fieldsData.AddField("Compliance.StartTime", _measureData.StartTime.ToString("T"));
            }
            if (_measureData.StopTime > new DateTime(2012, 1, 1))
            {
                _fieldsData.AddField("Compliance.StopDate", _measureData.StopTime.ToString("d"));
                _fieldsData.AddField("Compliance.StopTime", _measureData.StopTime.ToString("T"));
            }
            _fieldsData.AddField("MeasurementInstrument", _measureData.Instrument);
            _fieldsData.AddField("MeasurementSerialNumber", _measureData.SerialNumber);
            // Each row of the data table becomes one field per channel column. Columns 0 and 1 are
            // not treated as channels; column 1 holds the row label that prefixes each field name.
            if (_measureData.Data != null)
            {
                for (var i = 0; i < _measureData.Data.Rows.Count; i++)
                {
                    for (var t = 2; t < _measureData.Data.Columns.Count; t++)
                    {
                        try
                        {
                            // Channel names come from the column captions, which may be localized.
                            string channelName = _measureData.Data.Columns[t].Caption;

                            // We need to change the names back to the native names for the report, because the filter names may contain unwanted characters
                            channelName = channelName.Replace(Localize.GetText(_rm, "Column.CellTemp.Text"), "CellTemp");
                            channelName = channelName.Replace(Localize.GetText(_rm, "Column.Flow.Text"), "Flow");

                            // DBNull cells are skipped, so an empty reading produces no field at
                            // all rather than an empty one.
                            if (!_measureData.Data.Rows[i][t].GetType().Equals(typeof(System.DBNull)))
                            {
                                // Example: row label "5:15" with caption "ppm CO" gives
                                // "5:15_ppm_CO", the key form AddFieldsForRepeatability reads.
                                // Spaces in the caption become underscores; the row label is used
                                // as it is.
                                string name = _measureData.Data.Rows[i][1] + "_" + channelName.Replace(" ", "_");
                                // The direct string cast throws for any cell that is not a string.
                                // The catch below then drops just that one cell, and the loop
                                // continues.
                                string value = (string)_measureData.Data.Rows[i][t];
                                _fieldsData.AddField(name, value);
                            }
                        }
                        catch
                        {
                            // in case the field is not set in the report, there is no rule to display any information
                        }
                    }
                }
            }

            // Summary means, deviations and decisions are copied from the measurement data as they
            // are, with no formatting here.
            _fieldsData.AddField("Compliance.MeanO2", _measureData.MeanO2);
            _fieldsData.AddField("Compliance.MeanCO", _measureData.MeanCO);
            _fieldsData.AddField("Compliance.MeanNO", _measureData.MeanNO);
            _fieldsData.AddField("Compliance.MeanNO2", _measureData.MeanNO2);
            _fieldsData.AddField("Compliance.MeanCellTemp", _measureData.MeanCellTemp);
            _fieldsData.AddField("Compliance.MeanFlow", _measureData.MeanFlow);

            _fieldsData.AddField("Compliance.DevO2", _measureData.DevO2);
            _fieldsData.AddField("Compliance.DevCO", _measureData.DevCO);
            _fieldsData.AddField("Compliance.DevNO", _measureData.DevNO);
            _fieldsData.AddField("Compliance.DevNO2", _measureData.DevNO2);
            _fieldsData.AddField("Compliance.DevCellTemp", _measureData.DevCellTemp);
            _fieldsData.AddField("Compliance.DevFlow", _measureData.DevFlow);

            _fieldsData.AddField("Compliance.DecisionO2", _measureData.DecisionO2);
            _fieldsData.AddField("Compliance.DecisionCO", _measureData.DecisionCO);
            _fieldsData.AddField("Compliance.DecisionNO", _measureData.DecisionNO);
            _fieldsData.AddField("Compliance.DecisionNO2", _measureData.DecisionNO2);
            _fieldsData.AddField("Compliance.DecisionCellTemp", _measureData.DecisionCellTemp);
            _fieldsData.AddField("Compliance.DecisionFlow", _measureData.DecisionFlow);

            // owner
            var config = new Config(_database);
            // Owner fields come from configuration, while application data and details are looked
            // up by MeasurementID.
            config.FillOwnerData(_fieldsData);

            var measurement = new DalmeRex.Measurement(_database);
            measurement.GetApplicationData(MeasurementID, _fieldsData);
            // These details stay in a separate list and are not merged into the report fields.
            // They supply the check IDs, measure type, protocol and system ID used below.
            FieldList fields = measurement.GetMeasurementDetails(MeasurementID, false, false);
            // Unlike the start date fields above, the test date is written without the cutoff
            // check, so an unset start time still prints a date.
            _fieldsData.AddField("Compliance.TestDate", _measureData.StartTime.ToString("d"));
            _fieldsData.AddField("Compliance.Today", DateTime.Today.ToString("d"));

            // Each of the four checks follows the same pattern. If the measurement names a check
            // measurement, that check's details are loaded, its measure time is added as the check
            // date, and the matching calibration record is refilled from its protocol XML. When
            // the ID is empty, no date field is added and the record keeps its earlier contents.
            string precheckid = fields.GetField("ComplPreCheckID");
            if (!string.IsNullOrEmpty(precheckid))
            {
                FieldList precheckfields = measurement.GetMeasurementDetails(precheckid, false, false);
                _fieldsData.AddField("Compliance.PreCheckDate", precheckfields.GetField("MeasureTime"));
                _preTestData.FromXml(precheckfields.GetField("Protocol"));
            }
            string postcheckid = fields.GetField("ComplPostCheckID");
            if (!string.IsNullOrEmpty(postcheckid))
            {
                FieldList postcheckfields = measurement.GetMeasurementDetails(postcheckid, false, false);
                _fieldsData.AddField("Compliance.PostCheckDate", postcheckfields.GetField("MeasureTime"));
                _postTestData.FromXml(postcheckfields.GetField("Protocol"));
            }
            string repeatabilitycheckid = fields.GetField("ComplRepeatabilityCheckID");
            if (!string.IsNullOrEmpty(repeatabilitycheckid))
            {
                FieldList repeatabilitycheckfields = measurement.GetMeasurementDetails(repeatabilitycheckid, false, false);
                _fieldsData.AddField("Compliance.RepeatabilityCheckDate", repeatabilitycheckfields.GetField("MeasureTime"));
                _repeatabilityTestData.FromXml(repeatabilitycheckfields.GetField("Protocol"));
            }
            string stabilitycheckid = fields.GetField("ComplStabilityCheckID");
            if (!string.IsNullOrEmpty(stabilitycheckid))
            {
                FieldList stabilitycheckfields = measurement.GetMeasurementDetails(stabilitycheckid, false, false);
                _fieldsData.AddField("Compliance.StabilityCheckDate", stabilitycheckfields.GetField("MeasureTime"));
                _stabilityTestData.FromXml(stabilitycheckfields.GetField("Protocol"));
            }

            // Measure type names are translated with ProgramType.Professional whatever
            // _programType holds, and are looked up with the type ID as a string key.
            FieldList types = ElnoRex.MeasureTypes.TranslateNames(_database, ProgramType.Professional);
            string measureTypeID = fields.GetField("Type");
            // A measurement with no stored type is treated as a NOx measurement for the printed
            // type name.
            if (string.IsNullOrEmpty(measureTypeID))
                measureTypeID = ((int)TestMeasureType.NOxMeasurement).ToString();
            // When this measurement is itself a repeatability compliance check, its own protocol
            // fills the repeatability record. This replaces any protocol loaded through
            // ComplRepeatabilityCheckID above.
            if (measureTypeID == ((int)TestMeasureType.RepeatabilityCheckCompliance).ToString())
            {
                _repeatabilityTestData.FromXml(fields.GetField("Protocol"));
            }
            var measureTypeName = types.GetField(measureTypeID);
            _fieldsData.AddField("Print.MeasureType", measureTypeName);

            string systemID = fields.GetField("SystemID");
            DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(_database);
            // System fields and the data sheet land in the same list; the fuel units, load flag
            // and calculator below read them back by name.
            system.FillSystemData(systemID, _fieldsData, false);

            system.GetDataSheet(systemID, _fieldsData);
            if (_fieldsData.GetField("SystemFurnacePowerText").Length > 0) // if we have a text description, we use this and ignore the other fields
            {
                _fieldsData.SetField("SystemFurnacePower", _fieldsData.GetField("SystemFurnacePowerText"));
            }
            if (_fieldsData.GetField("SystemBoilerPowerText").Length > 0) // if we have a text description, we use this and ignore the other fields
            {
                _fieldsData.SetField("SystemBoilerPower", _fieldsData.GetField("SystemBoilerPowerText"));
            }

            // Fuel type codes 1, 2 and 3 each select a pair of unit labels, one for consumption
            // and one for heat content. Any other value, including an empty one, adds no unit
            // fields.
            var fuelType = _fieldsData.GetField("SystemComplFuelType");
            switch (fuelType)
            {
                case "1":
                    _fieldsData.AddField("SystemComplFuelConsumptionUnit", "lb/hr");
                    _fieldsData.AddField("SystemComplFuelHeatContentUnit", "Btu/lb");
                    break;
                case "2":
                    _fieldsData.AddField("SystemComplFuelConsumptionUnit", "gal/hr");
                    _fieldsData.AddField("SystemComplFuelHeatContentUnit", "Btu/gal");
                    break;
                case "3":
                    _fieldsData.AddField("SystemComplFuelConsumptionUnit", "scf/hr");
                    _fieldsData.AddField("SystemComplFuelHeatContentUnit", "Btu/scf");
                    break;
            }

            // float.TryParse leaves 0 when a value is missing or unparsable, so the comparison
            // always runs. Example: a permit load of 100 and a site rating of 95 give 95 >= 90, so
            // the answer is yes; a site rating of 80 gives no. With both values missing, 0 >= 0
            // also yields yes.
            var equipmentPermitLoad = 0.0f;
            float.TryParse(_fieldsData.GetField("SystemComplEquipmentPermitLoad"), out equipmentPermitLoad);
            var equipmentSiteRated = 0.0f;
            float.TryParse(_fieldsData.GetField("SystemComplEquipmentSiteRated"), out equipmentSiteRated);
            if (equipmentSiteRated >= 0.9f * equipmentPermitLoad)
                _fieldsData.AddField("Compliance.Above90Percent", Localize.GetText(_rm, "Accept.Yes.Text"));
            else
                _fieldsData.AddField("Compliance.Above90Percent", Localize.GetText(_rm, "Accept.No.Text"));

            //**************************
            // textual representation of the equipment
            //**************************
            var equipmentType = 0;
            // The equipment code picks a localized text by enum member name, with the key built as
            // "Equipment." plus that name plus ".Text". A code with no matching enum member is
            // formatted as its number in the key. Zero or an unparsable value adds no text field.
            int.TryParse(_fieldsData.GetField("SystemComplEquipment"), out equipmentType);
            if (equipmentType > 0)
            {
                var et = (ElnoRex.EquipmentType)equipmentType;
                _fieldsData.AddField("SystemComplEquipmentText", Localize.GetText(_rm, "Equipment." + et + ".Text"));
            }

            //**************************
            // customer
            //**************************
            string customerid = _fieldsData.GetField("SystemCustomerID");
            // The customer ID is read from the system fields filled above, so system data must be
            // loaded before customer data.
            DalmeRex.Customer customer = new DalmeRex.Customer(_database);
            customer.FillCustomerData(customerid, _fieldsData, false);

            // The calculator inputs follow: ambient means from the measurement, and zero and span
            // values averaged over the pre and post checks.
            var calc = new Calculator();

            //**************************
            // set formula properties from measurement data
            //   (1) ambient, zero and span mean values
            //**************************
            calc.C_A_O2 = _measureData.FMeanO2;
            // The measured zero and span values are nullable, so the average is null when either
            // the pre or the post value is missing. With both present, a pre value of 0.2 and a
            // post value of 0.4 give 0.3.
            calc.C_P0_O2 = (_preTestData.ZeroTestMeasuredO2 + _postTestData.ZeroTestMeasuredO2) / 2;
            calc.C_PS_O2 = (_preTestData.SpanTestMeasuredO2 + _postTestData.SpanTestMeasuredO2) / 2;
            // Span gas concentrations are averaged through CalibrationGas helpers, which take the
            // pre and post gas objects rather than numbers.
            calc.C_S_O2 = CalibrationGas.AverageO2(_preTestData.SpanTestCalibrationGasO2, _postTestData.SpanTestCalibrationGasO2);
            calc.C_A_CO = _measureData.FMeanCO;
            calc.C_P0_CO = (_preTestData.ZeroTestMeasuredCO + _postTestData.ZeroTestMeasuredCO) / 2;
            calc.C_PS_CO = (_preTestData.SpanTestMeasuredCO + _postTestData.SpanTestMeasuredCO) / 2;
            calc.C_S_CO = CalibrationGas.AverageCO(_preTestData.SpanTestCalibrationGasCO, _postTestData.SpanTestCalibrationGasCO);
            calc.C_A_NO = _measureData.FMeanNO;
            calc.C_P0_NO = (_preTestData.ZeroTestMeasuredNO + _postTestData.ZeroTestMeasuredNO) / 2;
            calc.C_PS_NO = (_preTestData.SpanTestMeasuredNO + _postTestData.SpanTestMeasuredNO) / 2;
            calc.C_S_NO = CalibrationGas.AverageNO(_preTestData.SpanTestCalibrationGasNO, _postTestData.SpanTestCalibrationGasNO);
            calc.C_A_NO2 = _measureData.FMeanNO2;
            calc.C_P0_NO2 = (_preTestData.ZeroTestMeasuredNO2 + _postTestData.ZeroTestMeasuredNO2) / 2;
            calc.C_PS_NO2 = (_preTestData.SpanTestMeasuredNO2 + _postTestData.SpanTestMeasuredNO2) / 2;
            calc.C_S_NO2 = CalibrationGas.AverageNO2(_preTestData.SpanTestCalibrationGasNO2, _postTestData.SpanTestCalibrationGasNO2);

            //**************************
            // set formula properties from system data
            //   (2) fuel data
            //**************************
            float f = 0.0f;
            // Each fuel value falls back to 0 when its system field is missing or is not a number
            // in the current culture.
            float.TryParse(_fieldsData.GetField("SystemComplFuelFFactor"), out f);
            calc.F = f;
            float heatInput = 0.0f;
            float.TryParse(_fieldsData.GetField("SystemComplFuelHeatInput"), out heatInput);
            calc.HeatInput = heatInput;
            float engineHorsepower = 0.0f;
            float.TryParse(_fieldsData.GetField("SystemComplFuelEngineHorsepower"), out engineHorsepower);
            calc.EngineHorsepower = engineHorsepower;
            float specificFuelConsumption = 0.0f;
            float.TryParse(_fieldsData.GetField("SystemComplFuelSpecificFuelComsumption"), out specificFuelConsumption);
            calc.SpecificFuelConsumption = specificFuelConsumption;
            // The equipment type comes from the EquipmentType property set by the caller, not from
            // the SystemComplEquipment field parsed above.
            calc.EquipmentType = this.EquipmentType;

            //**************************
            // perform calculations
            //**************************
            calc.DoCalculations();
            // Results are read back as ready-formatted strings once DoCalculations has run.
            // Horsepower is formatted here with no decimals, so 150.4 becomes "150 hp".
            _fieldsData.AddField("Compliance.EngineHorsepower", engineHorsepower.ToString("F0") + " hp");
            _fieldsData.AddField("Compliance.CorrO2", calc.C_GAS_O2_String);
            _fieldsData.AddField("Compliance.CorrCO", calc.C_GAS_CO_String);
            _fieldsData.AddField("Compliance.CorrNO", calc.C_GAS_NO_String);
            _fieldsData.AddField("Compliance.CorrNO2", calc.C_GAS_NO2_String);
            _fieldsData.AddField("Compliance.CorrNOx", calc.C_GAS_NOX_String);
            _fieldsData.AddField("Compliance.NOX_LB_MMBTU", calc.NOX_LB_MMBTU_String);
            _fieldsData.AddField("Compliance.CO_LB_MMBTU", calc.CO_LB_MMBTU_String);
            _fieldsData.AddField("Compliance.NOX_LB_HR", calc.NOX_LB_HR_String);
            _fieldsData.AddField("Compliance.CO_LB_HR", calc.CO_LB_HR_String);
            _fieldsData.AddField("Compliance.NOX_GM_HP_HRS", calc.NOX_GM_HP_HRS_String);
            _fieldsData.AddField("Compliance.CO_GM_HP_HRS", calc.CO_GM_HP_HRS_String);

            // The record fields are added after the calculator has read the records.
            // AddFieldsForRepeatability runs last because it parses fields written here, such as
            // Compliance.RepeatabilityCheck.SpanTestCalibrationGasO2.O2, and the per-row channel
            // fields added at the start.
            GetFieldsFromTest(_preTestData, "Compliance.PreCheck.", ref _fieldsData);
            GetFieldsFromTest(_postTestData, "Compliance.PostCheck.", ref _fieldsData);
            GetFieldsFromTest(_repeatabilityTestData, "Compliance.RepeatabilityCheck.", ref _fieldsData);
            GetFieldsFromTest(_stabilityTestData, "Compliance.StabilityCheck.", ref _fieldsData);
            AddFieldsForRepeatability(_fieldsData);

            // The same list object is also held in _fieldsData.
            return _fieldsData;
        }

        /// <summary>
        /// Computes repeatability averages for O2, CO, NO and NO2 over four cycles and checks each
        /// gas against the repeatability check's span gas value. Each cycle average is the mean of
        /// eight row fields whose labels run from n:15 to (n+2):00 in steps of 15, with n being 5,
        /// 20, 35 and 50. The method reads from the parameter but writes to _fieldsData;
        /// GetAllFields passes that same list, so both name one object.
        /// </summary>
        private void AddFieldsForRepeatability(FieldList fieldsData)
        {
            // All the parsing sits in one try block. The first value that fails to parse throws
            // and ends the method, so averages and verdicts already added stay, and all later ones
            // are absent. Values are parsed with the current culture's number format.
            try
            {
                // O2 averages are formatted with two decimals and the ppm gases with one, matching
                // the precision used for the calibration records.
                var C_A_O2_1 = ((float.Parse(fieldsData.GetField("5:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("7:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_O2_Cycle1", C_A_O2_1.ToString("F2"));

                var C_A_CO_1 = ((float.Parse(fieldsData.GetField("5:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("7:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_CO_Cycle1", C_A_CO_1.ToString("F1"));

                var C_A_NO_1 = ((float.Parse(fieldsData.GetField("5:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("7:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO_Cycle1", C_A_NO_1.ToString("F1"));

                var C_A_NO2_1 = ((float.Parse(fieldsData.GetField("5:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("5:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("6:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("7:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO2_Cycle1", C_A_NO2_1.ToString("F1"));

                // Cycle 2 uses the same eight-step pattern shifted by 15 in the leading number,
                // running from 20:15 to 22:00.
                var C_A_O2_2 = ((float.Parse(fieldsData.GetField("20:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:30_%_O2"),System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("22:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_O2_Cycle2", C_A_O2_2.ToString("F2"));

                var C_A_CO_2 = ((float.Parse(fieldsData.GetField("20:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("22:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_CO_Cycle2", C_A_CO_2.ToString("F1"));

                var C_A_NO_2 = ((float.Parse(fieldsData.GetField("20:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("22:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO_Cycle2", C_A_NO_2.ToString("F1"));

                var C_A_NO2_2 = ((float.Parse(fieldsData.GetField("20:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("20:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("21:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("22:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO2_Cycle2", C_A_NO2_2.ToString("F1"));

                // Cycle 3 runs from 35:15 to 37:00.
                var C_A_O2_3 = ((float.Parse(fieldsData.GetField("35:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("37:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_O2_Cycle3", C_A_O2_3.ToString("F2"));

                var C_A_CO_3 = ((float.Parse(fieldsData.GetField("35:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("37:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_CO_Cycle3", C_A_CO_3.ToString("F1"));

                var C_A_NO_3 = ((float.Parse(fieldsData.GetField("35:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("37:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO_Cycle3", C_A_NO_3.ToString("F1"));

                var C_A_NO2_3 = ((float.Parse(fieldsData.GetField("35:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("35:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("36:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("37:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO2_Cycle3", C_A_NO2_3.ToString("F1"));

                // Cycle 4 runs from 50:15 to 52:00.
                var C_A_O2_4 = ((float.Parse(fieldsData.GetField("50:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:15_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:30_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:45_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("52:00_%_O2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_O2_Cycle4", C_A_O2_4.ToString("F2"));

                var C_A_CO_4 = ((float.Parse(fieldsData.GetField("50:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:15_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:30_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:45_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("52:00_ppm_CO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_CO_Cycle4", C_A_CO_4.ToString("F1"));

                var C_A_NO_4 = ((float.Parse(fieldsData.GetField("50:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:15_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:30_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:45_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("52:00_ppm_NO"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO_Cycle4", C_A_NO_4.ToString("F1"));

                var C_A_NO2_4 = ((float.Parse(fieldsData.GetField("50:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("50:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:15_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:30_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("51:45_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo)) +
                    (float.Parse(fieldsData.GetField("52:00_ppm_NO2"), System.Globalization.NumberFormatInfo.CurrentInfo))) / 8;
                _fieldsData.AddField("Compliance.Avg_NO2_Cycle4", C_A_NO2_4.ToString("F1"));

                // The maximum deviation is the larger distance from the reference to the highest
                // or to the lowest cycle average. Example: a reference of 20.9 with averages 20.5,
                // 20.8, 21.0 and 20.7 gives a maximum of 21.0 and a minimum of 20.5, so the
                // deviation is max(0.1, 0.4) = 0.4.
                var C_A_O2_MAX = Math.Max(Math.Max(Math.Max(C_A_O2_1, C_A_O2_2), C_A_O2_3), C_A_O2_4);
                var C_A_O2_MIN = Math.Min(Math.Min(Math.Min(C_A_O2_1, C_A_O2_2), C_A_O2_3), C_A_O2_4);
                // The reference is the repeatability check's span gas O2 value as written by
                // GetFieldsFromTest. When that gas was null, the field holds "-", parsing fails
                // and the method stops here.
                var C_R_O2 = float.Parse(fieldsData.GetField("Compliance.RepeatabilityCheck.SpanTestCalibrationGasO2.O2"), System.Globalization.NumberFormatInfo.CurrentInfo);
                var maxDeviation = Math.Max(C_A_O2_MAX - C_R_O2, C_R_O2 - C_A_O2_MIN);

                _fieldsData.AddField("Compliance.Avg_O2_MaxDiff", maxDeviation.ToString("F2"));

                // O2 passes only on the relative test. With the example above, 0.4 / 20.9 is about
                // 0.019, which is within 0.03, so the result is OK. A zero or negative reference
                // always fails, because the ratio is then not evaluated.
                var okDeviation = false;
                if (C_R_O2 > 0 && maxDeviation / C_R_O2 <= 0.03f) // 3% Regulation for fuel oil/gas
                    okDeviation = true;
                _fieldsData.AddField("Compliance.Avg_O2_OK", okDeviation ? "OK" : "FAILED");

                var C_A_CO_MAX = Math.Max(Math.Max(Math.Max(C_A_CO_1, C_A_CO_2), C_A_CO_3), C_A_CO_4);
                var C_A_CO_MIN = Math.Min(Math.Min(Math.Min(C_A_CO_1, C_A_CO_2), C_A_CO_3), C_A_CO_4);
                var C_R_CO = float.Parse(fieldsData.GetField("Compliance.RepeatabilityCheck.SpanTestCalibrationGasCO.CO"), System.Globalization.NumberFormatInfo.CurrentInfo);
                // maxDeviation is reused for each gas, and its value is overwritten before every
                // use.
                maxDeviation = Math.Max(C_A_CO_MAX - C_R_CO, C_R_CO - C_A_CO_MIN);

                // The deviation field is always written with two decimals, even for the ppm gases
                // whose averages use one.
                _fieldsData.AddField("Compliance.Avg_CO_MaxDiff", maxDeviation.ToString("F2"));

                // CO, NO and NO2 pass if either the absolute limit or the relative limit holds.
                // Example: a reference of 0 with a deviation of 0.5 passes on the absolute limit
                // alone, since the ratio test is skipped for a zero reference. A reference of 100
                // with a deviation of 2.5 fails the absolute limit but passes on the ratio 0.025.
                okDeviation = false;
                if (maxDeviation < 1.0f) // 1ppm Regulation
                    okDeviation = true;
                if (C_R_CO > 0 && maxDeviation / C_R_CO <= 0.03f) // 3% Regulation
                    okDeviation = true;
                _fieldsData.AddField("Compliance.Avg_CO_OK", okDeviation ? "OK" : "FAILED");

                var C_A_NO_MAX = Math.Max(Math.Max(Math.Max(C_A_NO_1, C_A_NO_2), C_A_NO_3), C_A_NO_4);
                var C_A_NO_MIN = Math.Min(Math.Min(Math.Min(C_A_NO_1, C_A_NO_2), C_A_NO_3), C_A_NO_4);
                var C_R_NO = float.Parse(fieldsData.GetField("Compliance.RepeatabilityCheck.SpanTestCalibrationGasNO.NO"), System.Globalization.NumberFormatInfo.CurrentInfo);
                maxDeviation = Math.Max(C_A_NO_MAX - C_R_NO, C_R_NO - C_A_NO_MIN);

                _fieldsData.AddField("Compliance.Avg_NO_MaxDiff", maxDeviation.ToString("F2"));

                okDeviation = false;
                if (maxDeviation < 1.0f) // 1ppm Regulation
                    okDeviation = true;
                if (C_R_NO > 0 && maxDeviation / C_R_NO <= 0.03f) // 3% Regulation
                    okDeviation = true;
                _fieldsData.AddField("Compliance.Avg_NO_OK", okDeviation ? "OK" : "FAILED");

                var C_A_NO2_MAX = Math.Max(Math.Max(Math.Max(C_A_NO2_1, C_A_NO2_2), C_A_NO2_3), C_A_NO2_4);
                var C_A_NO2_MIN = Math.Min(Math.Min(Math.Min(C_A_NO2_1, C_A_NO2_2), C_A_NO2_3), C_A_NO2_4);
                var C_R_NO2 = float.Parse(fieldsData.GetField("Compliance.RepeatabilityCheck.SpanTestCalibrationGasNO2.NO2"), System.Globalization.NumberFormatInfo.CurrentInfo);
                maxDeviation = Math.Max(C_A_NO2_MAX - C_R_NO2, C_R_NO2 - C_A_NO2_MIN);

                _fieldsData.AddField("Compliance.Avg_NO2_MaxDiff", maxDeviation.ToString("F2"));

                okDeviation = false;
                if (maxDeviation < 1.0f) // 1ppm Regulation
                    okDeviation = true;
                if (C_R_NO2 > 0 && maxDeviation / C_R_NO2 <= 0.03f) // 3% Regulation
                    okDeviation = true;
                _fieldsData.AddField("Compliance.Avg_NO2_OK", okDeviation ? "OK" : "FAILED");
            }
            catch
            {
                // in case the field is not set in the report, there is no rule to display any information
            }
        }
        /// <summary>
        /// Gets the fields from test.
        /// </summary>
        /// <param name="testData">The test data.</param>
        /// <param name="prefix">The prefix, which is used for the report fields list. The string must end with a dot '.'.</param>
        /// <param name="fieldsData">The fields data.</param>
        public void GetFieldsFromTest(CalibrationTestData testData, string prefix, ref FieldList fieldsData)
        {
            // Both checks throw through the validation framework before any field is added, so a
            // bad prefix leaves the list untouched. A prefix without its trailing dot would run
            // into the field names, as in "Compliance.PreCheckZeroTestMeasuredO2".
            Demand.That(prefix, "prefix").IsNotNullOrEmpty();
            Demand.That(prefix.EndsWith("."), "prefix ends with dot.").IsTrue();

            // Each record contributes 12 measured values, 12 calibration gases of 8 fields each,
            // and one gas name list, making 109 fields per prefix. Missing measured values print
            // as "-". O2 uses two decimals and CO, NO and NO2 use one, so in a culture with a
            // decimal point a CO value of 3.46 prints as "3.5".
            fieldsData.AddField(prefix + "ZeroTestMeasuredO2", testData.ZeroTestMeasuredO2.HasValue ? testData.ZeroTestMeasuredO2.Value.ToString("F2") : "-");
            fieldsData.AddField(prefix + "ZeroTestMeasuredCO", testData.ZeroTestMeasuredCO.HasValue ? testData.ZeroTestMeasuredCO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "ZeroTestMeasuredNO", testData.ZeroTestMeasuredNO.HasValue ? testData.ZeroTestMeasuredNO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "ZeroTestMeasuredNO2", testData.ZeroTestMeasuredNO2.HasValue ? testData.ZeroTestMeasuredNO2.Value.ToString("F1") : "-");

            fieldsData.AddField(prefix + "SpanTestMeasuredO2", testData.SpanTestMeasuredO2.HasValue ? testData.SpanTestMeasuredO2.Value.ToString("F2") : "-");
            fieldsData.AddField(prefix + "SpanTestMeasuredCO", testData.SpanTestMeasuredCO.HasValue ? testData.SpanTestMeasuredCO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "SpanTestMeasuredNO", testData.SpanTestMeasuredNO.HasValue ? testData.SpanTestMeasuredNO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "SpanTestMeasuredNO2", testData.SpanTestMeasuredNO2.HasValue ? testData.SpanTestMeasuredNO2.Value.ToString("F1") : "-");

            fieldsData.AddField(prefix + "InterferenceTestMeasuredO2", testData.InterferenceTestMeasuredO2.HasValue ? testData.InterferenceTestMeasuredO2.Value.ToString("F2") : "-");
            fieldsData.AddField(prefix + "InterferenceTestMeasuredCO", testData.InterferenceTestMeasuredCO.HasValue ? testData.InterferenceTestMeasuredCO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "InterferenceTestMeasuredNO", testData.InterferenceTestMeasuredNO.HasValue ? testData.InterferenceTestMeasuredNO.Value.ToString("F1") : "-");
            fieldsData.AddField(prefix + "InterferenceTestMeasuredNO2", testData.InterferenceTestMeasuredNO2.HasValue ? testData.InterferenceTestMeasuredNO2.Value.ToString("F1") : "-");

            // Gas prefixes end in a dot, so names come out like
            // "Compliance.PreCheck.ZeroTestCalibrationGasO2.Name".
            GetFieldsFromCalibrationGas(prefix + "ZeroTestCalibrationGasO2.", testData.ZeroTestCalibrationGasO2, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "ZeroTestCalibrationGasCO.", testData.ZeroTestCalibrationGasCO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "ZeroTestCalibrationGasNO.", testData.ZeroTestCalibrationGasNO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "ZeroTestCalibrationGasNO2.", testData.ZeroTestCalibrationGasNO2, ref fieldsData);

            GetFieldsFromCalibrationGas(prefix + "InterferenceTestCalibrationGasO2.", testData.InterferenceTestCalibrationGasO2, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "InterferenceTestCalibrationGasCO.", testData.InterferenceTestCalibrationGasCO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "InterferenceTestCalibrationGasNO.", testData.InterferenceTestCalibrationGasNO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "InterferenceTestCalibrationGasNO2.", testData.InterferenceTestCalibrationGasNO2, ref fieldsData);

            GetFieldsFromCalibrationGas(prefix + "SpanTestCalibrationGasO2.", testData.SpanTestCalibrationGasO2, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "SpanTestCalibrationGasCO.", testData.SpanTestCalibrationGasCO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "SpanTestCalibrationGasNO.", testData.SpanTestCalibrationGasNO, ref fieldsData);
            GetFieldsFromCalibrationGas(prefix + "SpanTestCalibrationGasNO2.", testData.SpanTestCalibrationGasNO2, ref fieldsData);

            // Gas names are gathered through the record's separate name properties rather than
            // from the gas objects above.
            fieldsData.AddField(prefix + "GasNames", GetGasNames(testData));
        }

        /// <summary>
        /// Gets the calibration gas.
        /// </summary>
        /// <param name="prefix">The prefix, which is used for the report fields list. It's recommended to end the string with a dot '.'.</param>
        /// <param name="actualGas">The actual gas.</param>
        /// <param name="fieldsData">The fields data.</param>
        private void GetFieldsFromCalibrationGas(string prefix, DalmeRex.CalibrationGas actualGas, ref FieldList fieldsData)
        {
            // A null gas turns every one of the eight fields into "-", so each key is present
            // whichever gases were recorded.
            AddFieldsDataWithDebugLogging(prefix + "Name", actualGas != null ? actualGas.Name : "-", ref fieldsData);

            AddFieldsDataWithDebugLogging(prefix + "Manufacturer", actualGas != null ? actualGas.Manufacturer : "-", ref fieldsData);

            AddFieldsDataWithDebugLogging(prefix + "CylinderID", actualGas != null ? actualGas.CylinderID : "-", ref fieldsData);

            // An expiry date in year 1900 or earlier, including the default DateTime, prints as
            // "-". Otherwise the current culture's short date is used.
            AddFieldsDataWithDebugLogging(prefix + "ExpiryDate", actualGas != null && actualGas.ExpiryDate.Year > 1900 ? actualGas.ExpiryDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo) : "-", ref fieldsData);

            // Concentrations use two decimals for O2 and one for the ppm gases, as the measured
            // values do.
            AddFieldsDataWithDebugLogging(prefix + "O2", actualGas != null ? actualGas.O2.ToString("F2") : "-", ref fieldsData);
            AddFieldsDataWithDebugLogging(prefix + "CO", actualGas != null ? actualGas.CO.ToString("F1") : "-", ref fieldsData);
            AddFieldsDataWithDebugLogging(prefix + "NO", actualGas != null ? actualGas.NO.ToString("F1") : "-", ref fieldsData);
            AddFieldsDataWithDebugLogging(prefix + "NO2", actualGas != null ? actualGas.NO2.ToString("F1") : "-", ref fieldsData);
        }

        /// <summary>
        /// Adds one field by name. Every calibration gas field passes through here, so a change in
        /// how gas fields are stored belongs in this one place.
        /// </summary>
        private void AddFieldsDataWithDebugLogging(string name, string value, ref FieldList fieldsData)
        {
            fieldsData.AddField(name, value);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when the
        /// DEBUG symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void WriteDebugFieldsList(string name, string value)
        {
            // Appends to a text file in the user's application data folder and creates the file if
            // it is absent; the true argument makes StreamWriter append rather than overwrite.
            using (StreamWriter sw = new StreamWriter(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ES2_FieldsList.txt"), true))
            {
                // The name is left-aligned and padded to 100 characters so the values line up in a
                // column.
                sw.WriteLine("{0,-100} {1}", name, value);
                sw.Close();
            }
        }

        /// <summary>
        /// Builds a comma-separated list of the distinct gas names used across the zero, span and
        /// interference tests, in that order of first appearance.
        /// </summary>
        private string GetGasNames(CalibrationTestData testData)
        {
            string names = string.Empty;

            //We need to make sure that there are no redundant gas names
            List<string> gasList = new List<string>();
            // Deduplication uses exact, case-sensitive string equality. Empty or null names may
            // enter the list but are skipped when joining below.
            if (!gasList.Contains(testData.ZeroTestCalibrationGasNameO2))
                gasList.Add(testData.ZeroTestCalibrationGasNameO2);
            if (!gasList.Contains(testData.ZeroTestCalibrationGasNameCO))
                gasList.Add(testData.ZeroTestCalibrationGasNameCO);
            if (!gasList.Contains(testData.ZeroTestCalibrationGasNameNO))
                gasList.Add(testData.ZeroTestCalibrationGasNameNO);
            if (!gasList.Contains(testData.ZeroTestCalibrationGasNameNO2))
                gasList.Add(testData.ZeroTestCalibrationGasNameNO2);

            if (!gasList.Contains(testData.SpanTestCalibrationGasNameO2))
                gasList.Add(testData.SpanTestCalibrationGasNameO2);
            if (!gasList.Contains(testData.SpanTestCalibrationGasNameCO))
                gasList.Add(testData.SpanTestCalibrationGasNameCO);
            if (!gasList.Contains(testData.SpanTestCalibrationGasNameNO))
                gasList.Add(testData.SpanTestCalibrationGasNameNO);
            if (!gasList.Contains(testData.SpanTestCalibrationGasNameNO2))
                gasList.Add(testData.SpanTestCalibrationGasNameNO2);

            if (!gasList.Contains(testData.InterferenceTestCalibrationGasNameO2))
                gasList.Add(testData.InterferenceTestCalibrationGasNameO2);
            if (!gasList.Contains(testData.InterferenceTestCalibrationGasNameCO))
                gasList.Add(testData.InterferenceTestCalibrationGasNameCO);
            if (!gasList.Contains(testData.InterferenceTestCalibrationGasNameNO))
                gasList.Add(testData.InterferenceTestCalibrationGasNameNO);
            if (!gasList.Contains(testData.InterferenceTestCalibrationGasNameNO2))
                gasList.Add(testData.InterferenceTestCalibrationGasNameNO2);

            // Example: zero names N2 for all four gases, span names Mix1, Mix1, Mix2 and empty,
            // and interference names all empty give "N2, Mix1, Mix2".
            for (var i = 0; i < gasList.Count; i++)
            {
                var str = gasList[i];
                if (!string.IsNullOrEmpty(str))
                {
                    // The separator goes before every non-empty name except the first, so no
                    // leading or trailing comma appears.
                    if (names.Length > 0)
                    {
                        names += ", ";
                    }
                    names += str;
                }
            }

            return names;
        }

        /// <summary>
        /// Reacts to tab switches in both directions. Leaving this tab discards the rendered
        /// bitmap, and entering it shows the view on page 1 with freshly built fields.
        /// </summary>
        private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            if (e.PreviousSelectedTab == this)
            {
                _formEditControl.InvalidateBitmap(); // if zoom, etc. was changed in the meantime, the bitmap must be recalculated
            }
            if (e.Tab == this)
            {
                _formEditControl.Show();
                // The page is reset before the buttons are updated, so Previous starts disabled
                // and Next is enabled only for multi-page reports.
                _report.ActualPage = 1;
                // Data is rebuilt on each entry, without the ten-second limit used for change
                // events.
                _formEditControl.FieldsData = GetAllFields();
                PageButtonEnabled();
                _formEditControl.Focus();
            }
        }

        /// <summary>
        /// The page handlers do not bound the page number themselves. They rely on
        /// PageButtonEnabled disabling the button at either end, which keeps ActualPage between 1
        /// and Pages.
        /// </summary>
        private void OnNextPage(object sender, EventArgs e)
        {
            _report.ActualPage++;
            // After the page changes, the view control is told to find its top-left field and
            // redraw, and then the button states are recomputed for the new page.
            _formEditControl.FindTopLeftField();
            _formEditControl.Invalidate();
            PageButtonEnabled();
        }

        private void OnPreviousPage(object sender, EventArgs e)
        {
            _report.ActualPage--;
            _formEditControl.FindTopLeftField();
            _formEditControl.Invalidate();
            PageButtonEnabled();
        }

        /// <summary>
        /// Example: with Pages at 3, page 1 disables Previous, page 2 enables both buttons, and
        /// page 3 disables Next. A single-page report disables both.
        /// </summary>
        public void PageButtonEnabled()
        {
            _buttonPreviousPage.Enabled = _report.ActualPage > 1;
            _buttonNextPage.Enabled = _report.ActualPage < _report.Pages;
        }

        /// <summary>
        /// Refreshes the visible report when the measurement data changes, at most once every ten
        /// seconds.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            // Example: an update at time t is shown, while changes 4 and 9 seconds later are
            // dropped, not queued; the next change at t plus 10 seconds or later refreshes again.
            // While the tab is hidden, changes are ignored, and the next selection of the tab
            // rebuilds the fields anyway.
            if (IsInView && (_lastTimeUpdate.AddSeconds(10) <= DateTime.Now)) // we don't accept updates more often than every 10 seconds
            {
                _formEditControl.FieldsData = GetAllFields();
                _formEditControl.Invalidate();
                // The timestamp is taken after the rebuild, so the ten seconds count from when the
                // refresh finished.
                _lastTimeUpdate = DateTime.Now;
            }
        }
    }
}

/*
 * UI tests of the compliance-testing module. Prepare seeds a database with a customer, an engine
 * system, a NOx measurement and a two-page report template, and Start opens the main window on
 * that measurement's compliance module. The tests then drive tabs, buttons and modal dialogs by
 * their texts. A modal dialog blocks the click that opens it, so each handler is registered with
 * WhenShown before the click, and the messages the environment collected are checked afterwards.
 * The last two tests need no window and work on the calculator and on a check's XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrateVan;
using DalmeRex;
using ElnoRex;
using Obbera.Base;
using Obbera.Modul.Compliance;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;
using static Obbera.Tests.ReportTests;

namespace Obbera.Tests
{
  /// <summary>
  /// xUnit runs the tests of one collection one at a time, so these windows never overlap.
  /// </summary>
  [Collection("UI")]
  public class ComplianceTests
  {
    /// <summary>
    /// Report template name; its suffix matches the measurement Type 3030 that Prepare inserts.
    /// </summary>
    private const string TEMPLATE = "MeasureData.3030";

    // A customer, a system with the compliance fields (an engine) and its NOx measurement (id 1):
    // 52 minutes of readings every 15 s; O2, CO and NO2 are higher in the fourth repeatability
    // cycle.
    private static void Prepare(Database database)
    {
      new Config(database).setValueMachine("UsageCount", "1");
      new Config(database).HasComplianceTest = true;
      FieldList customer = new FieldList();
      customer.AddField("CustomerID", "100");
      customer.AddField("LastName", "Müller");
      Assert.Equal(DatabaseError.NoError, new Customer(database).Insert(ProgramType.MEASUREMENTS, customer));
      FieldList system = new FieldList();
      // The system links to the customer by the key the database holds, read back as the table's
      // only row.
      system.AddField("CustomerID", Query(database, "SELECT CustomerID FROM Customer").Single());
      system.AddField("Identifier", "Engine 2");
      system.AddField("ComplEquipment", ((int)EquipmentType.EngineAbove500HPWithoutFuelMeter).ToString());
      system.AddField("ComplFuelFFactor", "8710");
      system.AddField("ComplFuelHeatInput", "10");
      system.AddField("ComplFuelEngineHorsepower", "500");
      system.AddField("ComplFuelSpecificFuelComsumption", "7500");
      system.AddField("ComplEquipmentPermitload", "1000");
      // 950 is 95 % of the permit load of 1000; the report test expects Above90Percent to be
      // "Yes".
      system.AddField("ComplEquipmentSiteRated", "950");
      Assert.Equal(DatabaseError.NoError, new DalmeRex.HeatingSystem(database).Insert(system));

      DateTime start = new DateTime(2024, 5, 6, 9, 0, 0);
      XmlProtocol protocol = new XmlProtocol("Obbera 350", start, start.AddMinutes(52), null);
      protocol.AddChannel("O2", "%", -2);
      protocol.AddChannel("CO", "ppm", -1);
      protocol.AddChannel("NO", "ppm", -1);
      protocol.AddChannel("NO2", "ppm", -1);
      // 209 readings, i = 0 to 208 at 15 s apart, span exactly 52 minutes. The last 8 (i above
      // 200) carry the raised O2, CO and NO2 values, while NO stays at 100.
      for (int i = 0; i <= 208; i++)
        protocol.AddValues(start.AddSeconds(15 * i), new[] { i > 200 ? "3.25" : "3.00", i > 200 ? "55.0" : "50.0", "100.0", i > 200 ? "10.6" : "10.0" }, null);
      FieldList fields = new FieldList();
      fields.AddField("MeasurementID", "1");
      // SystemID is read from the field list after the insert above, so Insert must have added the
      // new key to it.
      fields.AddField("SystemID", system.GetField("SystemID"));
      fields.AddField("MeasureTime", start.ToString("G"));
      fields.AddField("Type", "3030");
      Assert.Equal(DatabaseError.NoError, new Measurement(database).Insert(fields, protocol.FinalizeString()));

      // The compliance report template: the customer, the system and results.
      TReport report = new TReport(database);
      Assert.True(report.GenerateNewTemplate(TEMPLATE, "Compliance report", ProgramType.MEASUREMENTS));
      Assert.True(report.ReadTemplate(TEMPLATE, ReportType.PrintReport, ProgramType.MEASUREMENTS));
      // Two pages: data fields at four heights on page one and a plain "Page two" label on page
      // two, so page navigation and the PDF can be checked.
      report.Pages = 2;
      string[] names = { "CustomerLastName", "SystemIdentifier", "Compliance.CorrNO", "Compliance.NOX_LB_MMBTU" };
      for (int i = 0; i < names.Length; i++)
      {
        TReportField field = report.ReportFields.Add(1, 100, 100 + 100 * i, 1500, 60);
        field.Type = TReportFieldType.dataField;
        field.Text = names[i];
      }
      report.ReportFields.Add(2, 100, 100, 1500, 60).Text = "Page two";
      Assert.True(report.SaveTemplate(ReportType.PrintReport, null));
    }

    private static MainWindow Start(Database database)
    {
      // Processes pending messages before the new main window is built.
      Application.DoEvents();
      MainWindow window = new MainWindow(database, ProgramType.MEASUREMENTS, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      // Every module is pointed at measurement 1 before the compliance module opens, and that
      // module must then be the active one.
      foreach (Interface modul in window.Moduls)
        modul.SetActualMeasurement("1");
      Assert.True(window.Open((int)ModulIndex.ComplianceTesting));
      Assert.IsType<ModulCompliance>(window.ActualModul);
      return window;
    }

    // Shows the module's tab of that text, as a click on it does.
    private static void ShowTab(MainWindow window, string text)
    {
      TabControl tabs = All<TabControl>(window.ModulPanel).Single();
      // Single throws unless there is exactly one tab control and one tab with that text, so a
      // renamed tab fails the test.
      tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == text);
    }

    private static void Click(Control parent, string text)
    {
      // Single fails on a missing or duplicated button text. PerformClick runs the handler as a
      // user click would, including any modal dialog it opens.
      All<TButtonX>(parent).Single(b => b.Text == text).PerformClick();
    }

    // A check as the module stores it: a measurement of its own with the check's XML in its
    // Protocol column, linked to measurement 1.
    private static void InsertCheck(Database database, string id, string link, Action<CalibrationTestData> fill)
    {
      CalibrationTestData data = new CalibrationTestData(TestMethod.ASTM_D6522, string.Empty, string.Empty);
      data.MeasureData.StartTime = new DateTime(2024, 5, 6, 8, 0, 0);
      fill(data);
      FieldList fields = new FieldList();
      fields.AddField("MeasurementID", id);
      fields.AddField("Type", "3041");
      fields.AddField("Protocol", data.ToXml());
      Assert.Equal(DatabaseError.NoError, new Measurement(database).Insert(fields, null));
      // Links measurement 1's column named by link, e.g. ComplPreCheckID, to the new check's id.
      Assert.True(new Measurement(database).SetComplianceCheckID("1", link, id));
    }

    private static CalibrationGas Gas(string name, float o2, float co, float no, float no2)
    {
      // Cylinder, maker and expiry are fixed; the four numbers are concentrations in the order O2,
      // CO, NO, NO2.
      return new CalibrationGas(name, "C-17", "Gasco", new DateTime(2026, 1, 31), o2, co, no, no2);
    }

    [Fact]
    public void TheReportShowsTheMeasurementWithItsCorrectedResultsZoomsPagesPrintsAndSavesAPdf()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Prepare(database);
        // Mix A's NO of 100 and NO2 of 10 are the span values the corrected results are measured
        // against.
        CalibrationGas mix = Gas("Mix A", 3, 50, 100, 10);
        // Zero and span readings of the pre- and post-check: NO 2/0 and 92/90, NO2 0 and 9.
        foreach (string[] check in new[] { new[] { "2", "ComplPreCheckID", "2", "92" }, new[] { "3", "ComplPostCheckID", "0", "90" } })
        {
          InsertCheck(database, check[0], check[1], d =>
          {
            d.SpanTestCalibrationGasO2 = d.SpanTestCalibrationGasNO = d.SpanTestCalibrationGasNO2 = mix;
            d.ZeroTestMeasuredO2 = 0; d.SpanTestMeasuredO2 = 3;
            d.ZeroTestMeasuredNO = float.Parse(check[2]); d.SpanTestMeasuredNO = float.Parse(check[3]);
            d.ZeroTestMeasuredNO2 = 0; d.SpanTestMeasuredNO2 = 9;
          });
        }
        InsertCheck(database, "4", "ComplRepeatabilityCheckID", d => d.SpanTestCalibrationGasO2 = d.SpanTestCalibrationGasCO = d.SpanTestCalibrationGasNO = d.SpanTestCalibrationGasNO2 = mix);

        using (MainWindow window = Start(database))
        {
          FormEditControl page = All<FormEditControl>(window.ModulPanel).Single();
          Assert.True(page.Visible);
          FieldList fields = page.FieldsData;
          Assert.Equal("Müller", fields.GetField("CustomerLastName"));
          Assert.Equal("Engine 2", fields.GetField("SystemIdentifier"));
          // 110.0 fits (100 − 1) × 100 / (91 − 1). NO averages 100, and the zero and span readings
          // average 1 and 91 over the pre- and post-check. NO2 adds about 10.02 × 10 / 9 ≈ 11.1,
          // giving 121.1.
          Assert.Equal("110.0", fields.GetField("Compliance.CorrNO"));
          Assert.Equal("121.1", fields.GetField("Compliance.CorrNOx"));
          // 0.1472 rather than 0.1471 fits O2 averaging 629 / 209 ≈ 3.01 over all readings. The
          // lb/hr value is ten times lb/MMBtu, with the heat input of 10.
          Assert.Equal("0.1472", fields.GetField("Compliance.NOX_LB_MMBTU"));
          Assert.Equal("1.472", fields.GetField("Compliance.NOX_LB_HR"));
          Assert.Equal("0.501", fields.GetField("Compliance.NOX_GM_HP_HRS"));
          // Four cycles against the repeatability check's span gas: NO keeps 3 %; NO2 (10.6 in the
          // fourth cycle against 10) keeps 1 ppm; CO (55 against 50) keeps neither; O2 (3.25
          // against 3) has only the 3 %.
          Assert.Equal("OK", fields.GetField("Compliance.Avg_NO_OK"));
          Assert.Equal("OK", fields.GetField("Compliance.Avg_NO2_OK"));
          Assert.Equal("FAILED", fields.GetField("Compliance.Avg_CO_OK"));
          Assert.Equal("55.0", fields.GetField("Compliance.Avg_CO_Cycle4"));
          Assert.Equal("FAILED", fields.GetField("Compliance.Avg_O2_OK"));
          Assert.Equal("Yes", fields.GetField("Compliance.Above90Percent"));
          Assert.Empty(env.Messages);

          Click(window.ModulPanel, "Zoom in");
          // Zoom steps by 10 and is saved in the config at once.
          Assert.Equal("110", new Config(database).getValue("ComplianceTesting.Report.Zoom", ""));
          Click(window.ModulPanel, "Zoom out");
          Assert.Equal("100", new Config(database).getValue("ComplianceTesting.Report.Zoom", ""));
          TButtonX previous = All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Previous page");
          Assert.False(previous.Enabled);
          // With two pages, Previous is disabled on page one and Next on page two.
          Click(window.ModulPanel, "Next page");
          Assert.True(previous.Enabled);
          Assert.False(All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Next page").Enabled);

          // Print to the printer stand-in (cups-pdf writes each job into ~/PDF).
          string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
          Directory.CreateDirectory(folder);
          // Files already present are remembered, so only a file from this job counts; WaitFor
          // polls for up to 30000 ms.
          string[] before = Directory.GetFiles(folder, "*.pdf");
          // Accepts the next dialog that has an accept button, here the one the Print button
          // opens.
          WhenShown(f => f.AcceptButton != null, f => f.AcceptButton.PerformClick());
          Click(window.ModulPanel, "Print");
          Assert.True(WaitFor(() => Directory.GetFiles(folder, "*.pdf").Except(before).Any(), 30000));

          // Save as PDF: the file dialog (Mono's, with its file view) gets the file name.
          string file = Path.Combine(env.Folder, "compliance.pdf");
          // The file dialog is recognised by a child control whose type is named MWFFileView; its
          // visible editable combo box takes the path.
          WhenShown(f => All<Control>(f).Any(c => c.GetType().Name == "MWFFileView"), f =>
          {
            All<ComboBox>(f).First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            f.AcceptButton.PerformClick();
          });
          Click(window.ModulPanel, "Save as PDF");
          using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
          {
            // The text of all pages together must hold the customer name, the corrected NO and the
            // page-two label, so both pages were exported.
            string text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
            Assert.Contains("Müller", text);
            Assert.Contains("110.0", text);
            Assert.Contains("Page two", text);
          }
          Assert.Empty(env.Messages);
        }
      }
    }

    // Fills the actual value boxes of the dialog: per entry the box name and its index (0 span,
    // 1 zero, 2 interference), then the text.
    private static void Enter(Form dialog, params object[] entries)
    {
      // Entries come in threes: e.g. "ActualNO", 0, "98" sets the first box named ActualNO.
      // ElementAt counts only the boxes of that name.
      for (int i = 0; i < entries.Length; i += 3)
        All<TTextBox>(dialog).Where(t => t.Name == (string)entries[i]).ElementAt((int)entries[i + 1]).Text = (string)entries[i + 2];
    }

    [Fact]
    public void AManualPreCheckIsCheckedStoredAndShownInTheReportAfterARestart()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Prepare(database);
        CalibrationGasList gases = new CalibrationGasList(database);
        gases.Store(Gas("Zero air", 20.9f, 0, 0, 0), null);
        gases.Store(Gas("Span NO", 0, 0, 100, 0), null);
        List<string> shown = new List<string>();

        using (MainWindow window = Start(database))
        {
          ShowTab(window, "Calibration");
          TComboBox gas = All<TComboBox>(window.ModulPanel).Single();
          gas.SelectedItem = "Span NO";
          WhenShown(f => f is ManualCalibrationDialog, dialog =>
          {
            ComboBox serial = All<ComboBox>(dialog).Single();
            // Each attempt fixes the previous fault, so exactly one new message appears each time:
            // a non-number, then 108 outside the limit, then a six-character serial, then a valid
            // entry that closes the dialog.
            Enter(dialog, "ActualNO", 0, "abc");
            serial.Text = "AB123456";
            dialog.AcceptButton.PerformClick();
            // Messages are moved to shown after each click, so shown keeps their order and
            // env.Messages is empty again for the next attempt.
            shown.AddRange(env.Messages);
            env.Messages.Clear();
            Enter(dialog, "ActualNO", 0, "108");
            dialog.AcceptButton.PerformClick();
            shown.AddRange(env.Messages);
            env.Messages.Clear();
            Enter(dialog, "ActualNO", 0, "98", "ActualCO", 2, "0.4");
            serial.Text = "AB1234";
            dialog.AcceptButton.PerformClick();
            shown.AddRange(env.Messages);
            env.Messages.Clear();
            serial.Text = "AB123456";
            dialog.AcceptButton.PerformClick();
          });
          Click(window.ModulPanel, "Pre-check");
          Assert.Equal(new[] { "A value entered is not a number.", "A value lies outside its permitted limit.", "The serial number of the analyser must have 8 characters." }, shown);
          Assert.Empty(env.Messages);
        }

        // The check is found through the link stored on measurement 1 and must be a record of type
        // 3041.
        string checkID = Query(database, "SELECT ComplPreCheckID FROM Measurement WHERE MeasurementID = '1'").Single();
        Assert.Equal(new[] { "3041" }, Query(database, "SELECT Type FROM Measurement WHERE MeasurementID = '" + checkID + "'"));
        // A fresh database connection and a new window show that the values come from storage; the
        // zero reading, never entered, shows as "-".
        using (MainWindow window = Start(env.OpenDatabase()))
        {
          FieldList fields = All<FormEditControl>(window.ModulPanel).Single().FieldsData;
          Assert.Equal("98.0", fields.GetField("Compliance.PreCheck.SpanTestMeasuredNO"));
          Assert.Equal("-", fields.GetField("Compliance.PreCheck.ZeroTestMeasuredNO"));
          Assert.Equal("0.4", fields.GetField("Compliance.PreCheck.InterferenceTestMeasuredCO"));
          Assert.Equal("Span NO", fields.GetField("Compliance.PreCheck.SpanTestCalibrationGasNO.Name"));
          Assert.Equal("Span NO", fields.GetField("Compliance.PreCheck.GasNames"));
        }
      }
    }

    [Fact]
    public void AnEditedCalibrationGasIsStoredAndOfferedToTheCalibrationDialog()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Prepare(database);
        string expected = null;
        using (MainWindow window = Start(database))
        {
          ShowTab(window, "Calibration");
          WhenShown(f => f is CalibrationGasDialog, dialog =>
          {
            // Boxes are matched by name; O2 and NO2 stay empty and are stored as 0.
            Dictionary<string, string> values = new Dictionary<string, string> { { "Name", "Span CO" }, { "Manufacturer", "Gasco" }, { "CylinderID", "C-17" }, { "CO", "250" }, { "NO", "40" } };
            foreach (TTextBox box in All<TTextBox>(dialog).Where(b => values.ContainsKey(b.Name)))
              box.Text = values[box.Name];
            All<DateTimePicker>(dialog).Single().Value = new DateTime(2027, 3, 1);
            dialog.AcceptButton.PerformClick();
          });
          Click(window.ModulPanel, "New gas");
          // Query returns each row as its columns joined by "|": name, cylinder, maker and expiry,
          // then O2, CO, NO and NO2.
          Assert.Equal(new[] { "Span CO|C-17|Gasco|2027-03-01|0|250|40|0" }, Query(database, "SELECT * FROM CalibrationGas"));

          Assert.Equal("Span CO", All<TComboBox>(window.ModulPanel).Single().SelectedItem);
          WhenShown(f => f is ManualCalibrationDialog, dialog =>
          {
            // The handler runs inside the modal dialog during Click, so the expected CO is passed
            // out through the captured variable; Cancel closes the dialog without storing
            // anything.
            expected = All<TTextBox>(dialog).First(t => t.Name == "ExpectedCO").Text;
            dialog.CancelButton.PerformClick();
          });
          Click(window.ModulPanel, "Pre-check");
          Assert.Equal("250.0", expected);
          Assert.Empty(env.Messages);
        }
      }
    }

    [Fact]
    public void ConcentrationsAreCorrectedAgainstTheCalibrationAndGiveTheEmissionRates()
    {
      // The expected values fit (C_A − C_P0) × C_S / (C_PS − C_P0): NO is (98 − 2) × 100 / 100 =
      // 96, NO2 is 20 × 25 / 25 = 20, and NOx is 96 + 20 = 116.
      Calculator calc = new Calculator
      {
        C_A_O2 = 3.2f, C_P0_O2 = 0.2f, C_PS_O2 = 3.2f, C_S_O2 = 3f,
        C_A_NO = 98, C_P0_NO = 2, C_PS_NO = 102, C_S_NO = 100,
        C_A_NO2 = 20, C_P0_NO2 = 0, C_PS_NO2 = 25, C_S_NO2 = 25,
        C_A_CO = 40, C_P0_CO = 0, C_PS_CO = 50, C_S_CO = null,
        F = 8710, HeatInput = 10, EngineHorsepower = 500, SpecificFuelConsumption = 7500,
        EquipmentType = EquipmentType.Boiler
      };
      calc.DoCalculations();
      Assert.Equal("3.00", calc.C_GAS_O2_String);
      Assert.Equal("96.0", calc.C_GAS_NO_String);
      Assert.Equal("20.0", calc.C_GAS_NO2_String);
      Assert.Equal("116.0", calc.C_GAS_NOX_String);
      // 116 ppm NOx * 1.194e-7 lb/scf * 8710 dscf/MMBtu * 20.9 / (20.9 - 3.0)
      Assert.Equal("0.1409", calc.NOX_LB_MMBTU_String);
      // lb/hr is lb/MMBtu times the heat input of 10.
      Assert.Equal("1.409", calc.NOX_LB_HR_String);
      // Without a span gas CO is not corrected; a boiler has no g/hp-hr.
      Assert.Equal("-", calc.C_GAS_CO_String);
      Assert.Equal("-", calc.CO_LB_MMBTU_String);
      Assert.Equal("-", calc.NOX_GM_HP_HRS_String);

      calc.EquipmentType = EquipmentType.EngineBelow500HPWithFuelMeter;
      calc.DoCalculations();
      // 500 hp * 7500 Btu/hp-hr = 3.75 MMBtu/hr: 0.528 lb/hr = 239.5 g/hr over 500 hp
      Assert.Equal("0.479", calc.NOX_GM_HP_HRS_String);
    }

    [Fact]
    public void ACheckKeepsItsGasesValuesAndSerialNumberThroughItsXml()
    {
      CalibrationTestData data = new CalibrationTestData(TestMethod.CTM_030, string.Empty, string.Empty);
      data.MeasureData.StartTime = new DateTime(2024, 5, 6, 8, 30, 0);
      data.MeasureData.SerialNumber = "AB123456";
      // Gases and readings are set in no fixed order, some after StopTime, and the XML must keep
      // them all.
      data.SpanTestCalibrationGasNO = Gas("Span NO", 0, 0, 100, 5);
      data.SpanTestCalibrationGasCO = Gas("Span CO", 0, 250, 0, 0);
      data.ZeroTestCalibrationGasO2 = Gas("Zero air", 20.9f, 0, 0, 0);
      data.SpanTestMeasuredNO = 98.5f;
      data.ZeroTestMeasuredO2 = 20.85f;
      data.InterferenceTestMeasuredCO = 0.4f;
      data.MeasureData.StopTime = new DateTime(2024, 5, 6, 9, 15, 0);
      data.SpanTestCalibrationGasNO2 = Gas("Span NO2", 0, 12, 0, 40);
      data.InterferenceTestCalibrationGasCO = Gas("Int CO", 0, 500, 0, 0);

      CalibrationTestData read = new CalibrationTestData(TestMethod.CTM_030, string.Empty, string.Empty);
      read.FromXml(data.ToXml());

      Assert.Equal(data.MeasureData.StartTime, read.MeasureData.StartTime);
      Assert.Equal("AB123456", read.MeasureData.SerialNumber);
      Assert.Equal(98.5f, read.SpanTestMeasuredNO);
      Assert.Equal(20.85f, read.ZeroTestMeasuredO2);
      Assert.Equal(0.4f, read.InterferenceTestMeasuredCO);
      // A reading that was never set comes back null, not 0.
      Assert.Null(read.SpanTestMeasuredCO);
      CalibrationGas no = read.SpanTestCalibrationGasNO;
      Assert.Equal(new object[] { "Span NO", "Gasco", "C-17", new DateTime(2026, 1, 31), 100f, 5f }, new object[] { no.Name, no.Manufacturer, no.CylinderID, no.ExpiryDate, no.NO, no.NO2 });
      Assert.Equal(250f, read.SpanTestCalibrationGasCO.CO);
      Assert.Equal(20.9f, read.ZeroTestCalibrationGasO2.O2);
      Assert.Equal(data.MeasureData.StopTime, read.MeasureData.StopTime);
      // The NO2 span gas keeps its CO of 12 as well, so each gas is stored whole.
      Assert.Equal(12f, read.SpanTestCalibrationGasNO2.CO);
      Assert.Equal(new object[] { "Int CO", "Gasco", 500f }, new object[] { read.InterferenceTestCalibrationGasCO.Name, read.InterferenceTestCalibrationGasCO.Manufacturer, read.InterferenceTestCalibrationGasCO.CO });

      // a check read again from XML without interference gases keeps none of the earlier one
      read.FromXml(new CalibrationTestData(TestMethod.CTM_030, string.Empty, string.Empty).ToXml());
      // FromXml clears the earlier interference gas: the object is still there, but its
      // manufacturer is empty.
      Assert.Equal(string.Empty, read.InterferenceTestCalibrationGasCO.Manufacturer);
    }
  }
}

/*
 * UI tests that drive the main window against the database of a TestEnvironment. Start stores a
 * customer and one system through the same classes the import uses, shows the window and makes
 * both actual in every module. InsertMeasurement adds a measurement with an XML protocol, and List
 * opens module 110 and expects the details page. Each test then selects rows and clicks buttons as
 * a user would, and checks the database, the protocol files, the recorded messages or the printed
 * PDF.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrateVan;
using DalmeRex;
using ElnoRex;
using Obbera.Base;
using Obbera.Modul.HeatingSystem;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// xUnit runs the tests of one collection one after another, never in parallel, so the windows of
  /// these tests never overlap.
  /// </summary>
  [Collection("UI")]
  public class DetailsSystemTests
  {
    // A customer and a system stored as the import module stores them, made actual in the main
    // window, and a protocol per measurement id (values of channel "O2" in %).
    private static MainWindow Start(TestEnvironment env, Database database, ProgramType programType, params string[] systemNameValue)
    {
      // Pending window messages are handled before the recorded messages are emptied, so nothing
      // queued earlier shows up in this test's messages.
      Application.DoEvents();
      env.Messages.Clear();
      new Config(database).setValueMachine("UsageCount", "1");
      new Config(database).IsTaskManagement = true;
      FieldList customer = new FieldList();
      customer.AddField("CustomerID", "100");
      customer.AddField("LastName", "Müller");
      Assert.Equal(DatabaseError.NoError, new Customer(database).Insert(programType, customer));
      // The ID is read back rather than assumed to be the "100" given. Single fails the test
      // unless exactly one customer was stored.
      string customerID = Query(database, "SELECT CustomerID FROM Customer").Single();
      FieldList system = new FieldList();
      system.AddField("CustomerID", customerID);
      system.AddField("SystemIDShown", "17");
      // The extra arguments come in name/value pairs: ("Identifier", "Keller", "AbsPressure",
      // "950.0000") adds two fields. An odd count throws on the missing value.
      for (int i = 0; i < systemNameValue.Length; i += 2)
        system.AddField(systemNameValue[i], systemNameValue[i + 1]);
      // The loop below reads SystemID from this list, which was never added here, so it relies on
      // Insert writing the new ID back into it.
      Assert.Equal(DatabaseError.NoError, new DalmeRex.HeatingSystem(database).Insert(system));
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      // Every module gets the customer and the system, so whichever module is opened later sees
      // them as actual.
      foreach (Interface modul in window.Moduls)
      {
        modul.SetActualCustomer(customerID, "Müller");
        modul.SetActualSystem(system.GetField("SystemID"));
      }
      return window;
    }

    /// <summary>
    /// The channel arguments are name/value pairs, all in "%", stored as one row at the start time.
    /// "O2", "3.5", "CO2", "9.8" gives channels O2 and CO2 and the row 3.5 and 9.8.
    /// </summary>
    private static void InsertMeasurement(Database database, string id, DateTime start, string formularID, params string[] channelValues)
    {
      XmlProtocol protocol = new XmlProtocol("Obbera 330", start, start.AddMinutes(1), null);
      for (int i = 0; i < channelValues.Length; i += 2)
        protocol.AddChannel(channelValues[i], "%", -1);
      // Index i of the range picks the entry at 2i+1, the value of each pair.
      protocol.AddValues(start, Enumerable.Range(0, channelValues.Length / 2).Select(i => channelValues[2 * i + 1]).ToArray(), null);
      FieldList fields = new FieldList();
      fields.AddField("MeasurementID", id);
      // Single requires exactly one stored system. Each test stores one through Start.
      fields.AddField("SystemID", Query(database, "SELECT SystemID FROM System").Single());
      fields.AddField("MeasureTime", start.ToString("G"));
      fields.AddField("EndTime", start.AddMinutes(1).ToString("G"));
      // This type reappears in a combined protocol as "Measurement type 3000".
      fields.AddField("Type", "3000");
      // A null form leaves the field out, and the list then does not show "yes".
      if (formularID != null)
        fields.AddField("FormularID", formularID);
      Assert.Equal(DatabaseError.NoError, new Measurement(database).Insert(fields, protocol.FinalizeString()));
    }

    /// <summary>
    /// Reopens the details module on every call, so data inserted after Start is read. Index counts
    /// the panel's lists in control order, and every test uses 0 for the measurements.
    /// </summary>
    private static TDataList List(MainWindow window, int index)
    {
      Assert.True(window.Open(110));
      Assert.IsType<DetailsSystem>(window.ActualModul);
      return All<TDataList>(window.ModulPanel).ElementAt(index);
    }

    // The button of that text on the page that holds the list.
    private static void Click(TDataList list, string text)
    {
      // Single fails the test unless exactly one button with that text is on the list's page.
      All<TButtonX>(list.Parent).Single(b => b.Text == text).PerformClick();
    }

    private static void Select(TDataList list, params int[] rows)
    {
      // Rows are only added to the selection, never removed. Handling the events afterwards lets
      // the selection handlers enable or disable the buttons before the test checks them.
      foreach (int row in rows)
        list.Items[row].Selected = true;
      Application.DoEvents();
    }

    [Fact]
    public void TheDetailsShowTheStoredValuesInThePreferredUnitsAndTheTasksAndMeasurements()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // The preference is set before the window opens so the details read it.
        new Config(database).PreferedPressure = "2";
        using (MainWindow window = Start(env, database, ProgramType.HVAC, "Identifier", "Keller", "AbsPressure", "950.0000", "OwnerAddress", "1", "Street", "Lagerweg 2"))
        {
          // The street changes after Start but before the module is opened, so the page must read
          // it on opening.
          Query(database, "UPDATE Customer SET Street = 'Hauptstr. 1'");
          string systemID = Query(database, "SELECT SystemID FROM System").Single();
          Query(database, "INSERT INTO TASK (TaskID, SystemID, Description, TaskType, TaskState) VALUES ('5', '" + systemID + "', 'Burner service', 100, 100)");
          InsertMeasurement(database, "1", new DateTime(2024, 3, 1, 10, 0, 0), null, "O2", "3.5");

          // The module is opened only after the task and the measurement are stored.
          TDataList measurements = List(window, 0);
          Assert.Empty(env.Messages);
          Assert.Equal("Müller: Keller", window.ModulHeader);
          // 950 hPa shown in the unit of pressure preference "2" (the details' own mapping: inHg).
          Assert.Contains(All<Label>(window.ModulPanel), l => l.Text == "28 inHg");
          // the system flagged to use its owner's address shows the owner's street
          Assert.Contains(All<Label>(window.ModulPanel), l => l.Text == "Hauptstr. 1");
          // no resource key shown raw (the owner's tab and ID, the folder button)
          Assert.DoesNotContain(All<Control>(window.ModulPanel), c => c.Text.EndsWith(".Text"));
          Assert.Contains(All<TButtonX>(window.ModulPanel), b => b.Text == "Folder data");
          // The system's own street must not appear, because the system uses its owner's address.
          Assert.DoesNotContain(All<Label>(window.ModulPanel), l => l.Text == "Lagerweg 2");
          Assert.Equal(new[] { "1" }, measurements.Items.Cast<ListViewItem>().Select(i => i.Text));
          // The tasks list is the one whose first row is task 5.
          TDataList tasks = All<TDataList>(window.ModulPanel).Single(l => l.Items.Count > 0 && l.Items[0].Text == "5");
          Assert.Contains(tasks.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>(), s => s.Text == "Burner service");
        }
      }
    }

    [Fact]
    public void DeleteRemovesTheChosenMeasurementWithItsProtocol()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(env, database, ProgramType.Heating))
        {
          InsertMeasurement(database, "1", new DateTime(2024, 3, 1, 10, 0, 0), null, "O2", "3.5");
          InsertMeasurement(database, "2", new DateTime(2024, 3, 2, 10, 0, 0), null, "O2", "4.5");
          // The path is taken while the measurement still exists, so the test can check afterwards
          // that the file is gone.
          string protocol1 = new Measurement(database).GetProtocolFileName("1");
          Assert.True(File.Exists(protocol1));

          TDataList measurements = List(window, 0);
          // Only the messages the delete brings are compared.
          env.Messages.Clear();
          Select(measurements, 0);
          Click(measurements, "Delete");
          // The confirmation is the only message, and the deletion went ahead after it.
          Assert.Equal(new[] { "Do you really want to delete this measurement?" }, env.Messages);
          Assert.Equal(new[] { "2" }, Query(database, "SELECT MeasurementID FROM Measurement"));
          Assert.False(File.Exists(protocol1));
          Assert.True(File.Exists(new Measurement(database).GetProtocolFileName("2")));
          // The list is refreshed in place: only measurement 2 is left.
          Assert.Equal(new[] { "2" }, measurements.Items.Cast<ListViewItem>().Select(i => i.Text));
        }
      }
    }

    [Fact]
    public void DeleteRemovesTheChosenTask()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(env, database, ProgramType.Heating))
        {
          string systemID = Query(database, "SELECT SystemID FROM System").Single();
          Query(database, "INSERT INTO TASK (TaskID, SystemID, Description, TaskType, TaskState) VALUES ('5', '" + systemID + "', 'Burner service', 100, 100)");
          Query(database, "INSERT INTO TASK (TaskID, SystemID, Description, TaskType, TaskState) VALUES ('6', '" + systemID + "', 'Chimney', 100, 100)");
          List(window, 0);
          // Found by its two rows, task 5 first.
          TDataList tasks = All<TDataList>(window.ModulPanel).Single(l => l.Items.Count == 2 && l.Items[0].Text == "5");
          // the tasks' tab is shown first, as the user does
          TabPage page = (TabPage)tasks.Parent;
          ((TabControl)page.Parent).SelectedTab = page;
          Application.DoEvents();

          Select(tasks, 0);
          Click(tasks, "Delete");
          // Exactly one message, which the delete went on past; its text is not checked.
          Assert.Single(env.Messages);
          Assert.Equal(new[] { "6" }, Query(database, "SELECT TaskID FROM TASK"));
          Assert.Equal(new[] { "6" }, tasks.Items.Cast<ListViewItem>().Select(i => i.Text));
        }
      }
    }

    // The page of a system that is no longer stored shows nothing and is left like any other.
    [Fact]
    public void ThePageOfADeletedSystemIsLeftWithoutError()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(env, database, ProgramType.Heating))
        {
          // The system is removed behind the open window's back. Opening the details and then
          // module 1 must both still succeed.
          Query(database, "DELETE FROM System");
          Assert.True(window.Open(110));
          Assert.True(window.Open(1));
        }
      }
    }

    // The list shows "yes" for a measurement with an entry form; choosing it offers Copy form.
    [Fact]
    public void AMeasurementWithAFormOffersCopyForm()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(env, database, ProgramType.Combustion))
        {
          InsertMeasurement(database, "1", new DateTime(2024, 3, 1, 10, 0, 0), "4", "O2", "3.5");
          InsertMeasurement(database, "2", new DateTime(2024, 3, 2, 10, 0, 0), null, "O2", "4.5");
          TDataList measurements = List(window, 0);
          // The button is looked up once; its Enabled state follows each change of selection.
          Button copy = All<TButtonX>(measurements.Parent).Single(b => b.Text == "Copy form");

          Select(measurements, 0);
          Assert.True(copy.Enabled);
          // Select only adds to the selection, so the first row is deselected by hand before the
          // second is chosen.
          measurements.Items[0].Selected = false;
          Select(measurements, 1);
          Assert.False(copy.Enabled);
        }
      }
    }

    // The measurement's protocol, stored as the read modules store it, reaches the printer
    // stand-in (CUPS with cups-pdf, jobs as PDF files in ~/PDF) in the report's fields.
    [Fact]
    public void TheEasyKoolReportPrintsTheChosenMeasurementsValues()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // The report template is created and given one data field before the window exists, so
        // printing finds it.
        TReport template = new TReport(database);
        Assert.True(template.GenerateNewTemplate("MeasureData.5998", "Cooling protocol", ProgramType.EasyKool));
        Assert.True(template.ReadTemplate("MeasureData.5998", ReportType.PrintReport, ProgramType.EasyKool));
        TReportField field = template.ReportFields.Add(1, 100, 100, 800, 60);
        field.Type = TReportFieldType.dataField;
        // The test expects this field to carry the value of channel t1, 7.5.
        field.Text = "TemperaturesVal1";
        Assert.True(template.SaveTemplate(ReportType.PrintReport, null));
        string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        Directory.CreateDirectory(folder);
        // Files already in the folder are remembered, so only the new job's PDF is picked.
        string[] before = Directory.GetFiles(folder, "*.pdf");
        using (MainWindow window = Start(env, database, ProgramType.EasyKool))
        {
          InsertMeasurement(database, "1", new DateTime(2024, 3, 1, 10, 0, 0), null, "t1", "7.5");
          // The print list sits three levels above the measurements list. It is the one with four
          // columns and the single measurement.
          ListViewEx print = All<ListViewEx>(List(window, 0).Parent.Parent.Parent).Single(l => l.Columns.Count == 4 && l.Items.Count == 1);
          ((ComboBox)print.GetEmbeddedControl(3, 0)).SelectedIndex = 6;
          using (Timer timer = new Timer { Interval = 100 })
          {
            // PerformClick below blocks while a modal dialog runs. This timer ticks inside that
            // dialog's message loop every 100 ms and accepts the first visible form other than the
            // main window.
            timer.Tick += (sender, e) => { Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f != window); if (null != dialog) { timer.Stop(); dialog.AcceptButton.PerformClick(); } };
            timer.Start();
            All<TButtonX>(print.Parent).Single(b => b.Text == "Print").PerformClick();
          }
        }
        string printed = null;
        // Waits up to 30 s for a new PDF.
        Assert.True(WaitFor(() => null != (printed = Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault()), 30000));
        // A further second passes before the file is opened, giving the job time to finish writing
        // it.
        WaitFor(() => false, 1000);
        // The text of all pages is joined, so the value may be on any page.
        using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(printed))
          Assert.Contains("7.5", string.Join(" ", pdf.GetPages().Select(p => p.Text)));
      }
    }

    [Fact]
    public void CombineStoresANewMeasurementWhoseProtocolHoldsTheRowsAndChannelsOfBoth()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(env, database, ProgramType.Heating))
        {
          // Measurement 1 is the later one and has two channels. Measurement 2 is earlier and has
          // only O2.
          InsertMeasurement(database, "1", new DateTime(2024, 3, 2, 10, 0, 0), null, "O2", "3.5", "CO2", "9.8");
          InsertMeasurement(database, "2", new DateTime(2024, 3, 1, 10, 0, 0), null, "O2", "4.25");

          TDataList measurements = List(window, 0);
          // Both rows are selected before Combine.
          Select(measurements, 0, 1);
          Click(measurements, "Combine");
          Assert.Empty(env.Messages);
          // The sources are kept, and the combination is stored as the next ID, 3.
          Assert.Equal(new[] { "1", "2", "3" }, Query(database, "SELECT MeasurementID FROM Measurement ORDER BY MeasurementID"));
          Assert.Equal(3, measurements.Items.Count);
          // The new measurement becomes the actual one.
          Assert.Equal("3", window.ActualMeasurementID);

          // Read back: the rows in time order, each channel once, "-" where a source lacks it.
          DataTable table = new CombineProtocol().ReadProtocol(new Measurement(database).GetProtocolFileName("3"), string.Empty, string.Empty);
          // The time and type columns come first. Each channel follows once, captioned unit first.
          Assert.Equal(new[] { "DateTime", "$special MeasType", "% O2", "% CO2" }, table.Columns.Cast<DataColumn>().Select(c => c.Caption));
          // The earlier row comes from measurement 2, with 4.25 and "-" for its missing CO2. The
          // later row from measurement 1 carries 3.5 and 9.8.
          Assert.Equal(new[] { "03/01/2024 10:00:00|Measurement type 3000|4.25|-", "03/02/2024 10:00:00|Measurement type 3000|3.5|9.8" },
            table.Rows.Cast<DataRow>().Select(r => ((DateTime)r[0]).ToString("G", System.Globalization.CultureInfo.InvariantCulture) + "|" + string.Join("|", r.ItemArray.Skip(1))));
        }
      }
    }
  }
}

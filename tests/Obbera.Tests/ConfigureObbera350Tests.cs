/*
 * Drives the 350 configuration module end to end through its real WinForms UI. Each test writes an
 * instrument state file into the test folder, activates the module on a panel of a visible form,
 * and clicks through pages and dialogs. It then reads the state file back to check what reached
 * the instrument. Open, Page and Slot chain together: Open returns the device tab control, Page
 * selects a typed page in it, and Slot selects a sensor tab on the sensor page. Modal dialogs are
 * handled by Answer, which must be armed before the click that opens the dialog, because that
 * click blocks until the dialog closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Modul.Obbera350_2010;
using Obbera.Modul.Obbera350_2010.TabPages2010;
using Obbera.Base;
using Obbera.UI.Controls;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// The module "Configure 350 (2010)" on a panel of a shown window, as the main window holds it,
  /// against a simulated 350 control unit with two boxes (state file in OBBERA_INSTRUMENTS).
  /// </summary>
  public class ConfigureObbera350Tests : IDisposable
  {
    /// <summary>
    /// The text is a series of sections; the box sections carry CAN ids 2 and 3, and a suffix such
    /// as view:3 or sensor:3 ties a section to the box with that CAN id. Tests build variants by
    /// replacing or appending text, so substrings they replace, such as "oilderivate=1\n" and
    /// "name=Box B\n", must stay unique. Box B's two view lines, one log entry, one slot-1 sensor
    /// and two calibrations are what the assertions count on.
    /// </summary>
    private const string State =
      "[device]\nmodel=350\nserial=60000001\nname=Control unit\n" +
      "[box]\ncanid=2\ntype=box\nserial=60000002\nname=Box A\ncountry=49\n" +
      "[box]\ncanid=3\ntype=box\nserial=60000003\nname=Box B\ncountry=49\npumpflow=0.5\nleakthreshold=1.0\ndilutions=1,2,5\noilderivate=1\n" +
      "[fuel]\nid=1\ntype=0\n" +
      "[ident]\nident=2306\nunits=131,139\n[ident]\nident=2305\nunits=130\n" +
      "[view:3]\nident=2306\nunit=131\n[view:3]\nident=2305\nunit=130\n" +
      "[log:3]\ncategory=1\nsection=2\nnumber=3\n" +
      "[sensor:3]\nslot=1\ncell=168042503\nident=2306\nunit=131\nvalue=250\ncutoff=4000\ncutoffmax=8000\nfilterlife=100\nfilterleft=20\n" +
      "[calibration:3]\ncell=168042503\ndate=2023-05-01\nsoll=100\nist=98\n[calibration:3]\ncell=168042503\ndate=2024-05-01\nsoll=300\nist=290\n";

    /// <summary>
    /// Supplies the folder, the database, the recorded messages and the preset answer to message
    /// boxes; it is disposed last, after the module and form that use it.
    /// </summary>
    private readonly TestEnvironment m_env = new TestEnvironment();
    private readonly string m_file;
    private readonly Form m_form = new Form { Width = 1000, Height = 750 };
    private readonly Panel m_panel = new Panel { Dock = DockStyle.Fill };
    private readonly ConfigureObbera350_2010 m_modul = new ConfigureObbera350_2010();

    public ConfigureObbera350Tests()
    {
      // Set before any Activate so the module looks for instruments in this test's own folder.
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_env.Folder);
      m_file = Path.Combine(m_env.Folder, "t350.ini");
      m_form.Controls.Add(m_panel);
      // Shown so that controls get handles; tab selection, visibility checks and timer ticks
      // depend on this.
      m_form.Show();
    }

    public void Dispose()
    {
      // Answering No lets Deactivate leave without blocking on the unsaved-changes question; the
      // module is deactivated before the form hosting its panel is disposed.
      m_env.Answer = DialogResult.No;
      m_modul.Deactivate();
      m_form.Dispose();
      m_env.Dispose();
    }

    // Answers the next dialog of that type (that fits) with the action, from within its modal loop.
    private static void Answer<T>(Action<T> action, Func<T, bool> fits = null) where T : Form
    {
      // A WinForms timer ticks through the UI thread's message loop, which keeps running inside a
      // modal dialog's loop, so the tick can find the dialog. It polls every 50 ms and disposes
      // itself on the first match, so one call answers exactly one dialog.
      Timer timer = new Timer { Interval = 50 };
      timer.Tick += delegate
      {
        // Visible skips forms that exist but are not shown yet; fits narrows generic Form matches,
        // for example to the file dialog found by its child control.
        T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (fits == null || fits(f)));
        if (form == null)
          return;
        // Disposed before the action runs, so a modal loop started by the action cannot trigger
        // this tick again.
        timer.Dispose();
        action(form);
      };
      timer.Start();
    }

    private static Button ButtonOf(Control parent, string text)
    {
      // First throws when no button has exactly this text, so the test fails at that step.
      return TestEnvironment.All<Button>(parent).First(b => b.Text == text);
    }

    // Activates the module on the instrument of the state file; that box is chosen in the box selector.
    private UltraTabControl Open(string state = State, int box = 3)
    {
      // The file is written before activation so the module finds the instrument at once; the
      // selector is answered with the given CAN id because the state has two boxes, and the
      // defaults pick Box B.
      File.WriteAllText(m_file, state);
      Answer<TargetMessboxSelector>(f =>
      {
        TestEnvironment.All<ComboBox>(f).First().SelectedItem = box;
        ButtonOf(f, "OK").PerformClick();
      });
      m_modul.Activate(m_panel, m_env.OpenDatabase());
      return (UltraTabControl)m_panel.Controls["TabControlDevice"];
    }

    private T Page<T>(UltraTabControl tabs) where T : TabPageConfig2010
    {
      // Single requires exactly one page of this type; DoEvents lets the selected page build its
      // content before it is returned.
      T page = tabs.Tabs.OfType<T>().Single();
      tabs.SelectedTab = page;
      Application.DoEvents();
      return page;
    }

    // The tab of the sensor in that slot, selected.
    private static SensorGroupBox Slot(TabPageSensorData2010 page, int slot)
    {
      // The sensor's Number is matched against the slot= value of its sensor section; the page
      // must hold exactly one nested tab control.
      SensorGroupBox box = TestEnvironment.All<UltraTabControl>(page.TabPage).Single().Tabs.OfType<SensorGroupBox>().Single(g => g.Sensor.Number == slot);
      box.Selected = true;
      Application.DoEvents();
      return box;
    }

    /// <summary>
    /// Read again on every access, so it always reflects what the module wrote last.
    /// </summary>
    private string Ini
    {
      get { return File.ReadAllText(m_file); }
    }

    [Fact]
    public void Open_NoInstrumentThenTwoBoxes_InfoBoxThenThePagesOfTheChosenBox()
    {
      // At first no state file exists, so only the info box shows; the short interval makes the
      // module look for the instrument often.
      m_modul.Timer.Interval = 100;
      m_modul.Activate(m_panel, m_env.OpenDatabase());
      Assert.True(m_panel.Controls["InfoBox"].Visible);
      Assert.False(m_panel.Controls["TabControlDevice"].Visible);

      File.WriteAllText(m_file, State);
      Answer<TargetMessboxSelector>(f =>
      {
        TestEnvironment.All<ComboBox>(f).First().SelectedItem = 3;
        ButtonOf(f, "OK").PerformClick();
      });
      // Waits up to 10 s for the module's timer to find the file and for the selector to be
      // answered.
      Assert.True(TestEnvironment.WaitFor(() => m_panel.Controls["TabControlDevice"].Visible, 10000));
      Assert.False(m_panel.Controls["InfoBox"].Visible);
      UltraTabControl tabs = (UltraTabControl)m_panel.Controls["TabControlDevice"];
      // a box shows display, diagnostics, smoke number and sensors; print texts are the 355's
      Assert.Equal(new[] { "Display", "Diagnostics", "Smoke number / HCT", "Sensors" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
      // CAN id 3 shows that the chosen box was loaded, not the first one.
      Assert.Equal(3, m_modul.Device.CanID);
    }

    [Fact]
    public void Display_LinesAndUnitsOfTheBox_ADeletedLineIsOnTheInstrumentAfterReady()
    {
      TabPageDisplay2010 page = Page<TabPageDisplay2010>(Open());
      ListView list = TestEnvironment.All<ListView>(page.TabPage).Single();
      // The two view sections fill the first two rows; the third row stays empty in that column.
      Assert.NotEqual("", list.Items[0].SubItems[2].Text);
      Assert.NotEqual("", list.Items[1].SubItems[1].Text);
      Assert.Equal("", list.Items[2].SubItems[1].Text);

      list.Items[0].Selected = true;
      ButtonOf(page.TabPage, "Delete line").PerformClick();
      ButtonOf(m_panel, "Ready").PerformClick();
      // Splitting on the view header and keeping each section's first line leaves only ident 2305,
      // so the deleted first row was ident 2306.
      Assert.Equal(new[] { "ident=2305" }, Ini.Split(new[] { "[view:3]\n" }, StringSplitOptions.None).Skip(1).Select(v => v.Split('\n')[0]));
    }

    [Fact]
    public void Ready_WhileTheBoxMeasures_SaysSoAndWritesNothing_LeavingWithChangesAsks()
    {
      TabPageDisplay2010 page = Page<TabPageDisplay2010>(Open());
      TestEnvironment.All<ListView>(page.TabPage).Single().Items[0].Selected = true;
      ButtonOf(page.TabPage, "Delete line").PerformClick();
      // With measstate=2 on Box B, the instrument reports a measurement in progress and Ready must
      // refuse; the pending deletion stays unwritten, as the ident 2306 check shows.
      File.WriteAllText(m_file, Ini.Replace("name=Box B\n", "name=Box B\nmeasstate=2\n"));
      ButtonOf(m_panel, "Ready").PerformClick();
      Assert.Contains("measuring", m_env.Messages.Last());
      Assert.Contains("ident=2306\nunit=131", Ini);

      // Cancelling the unsaved-changes question keeps the module active, so Deactivate returns
      // false.
      m_env.Answer = DialogResult.Cancel;
      Assert.False(m_modul.Deactivate());
      Assert.Contains("not been written", m_env.Messages.Last());
    }

    [Fact]
    public void Diagnostics_ErrorLogIsConfirmed_GasPathCheckRunsThePump()
    {
      TabPageDiagnostics2010 page = Page<TabPageDiagnostics2010>(Open());
      TDataList list = TestEnvironment.All<TDataList>(page.TabPage).Single();
      // The single log section gives one entry; confirming it empties the list and writes
      // confirmed=1.
      Assert.Equal(1, list.Items.Count);
      ButtonOf(page.TabPage, "Confirm all").PerformClick();
      Assert.Equal(0, list.Items.Count);
      Assert.Contains("confirmed=1", Ini);

      string flow = null;
      bool pumpRuns = false;
      // The dialog is inspected inside its modal loop: wait until a label shows a flow, then check
      // the file while the pump still runs. After OK, pump=0 shows that the pump stops when the
      // dialog closes. The expected flow text matches Box B's pumpflow=0.5.
      Answer<GasPathCheck>(f =>
      {
        TestEnvironment.WaitFor(() => (flow = string.Join("|", TestEnvironment.All<Label>(f).Select(l => l.Text))).Contains("l/min"), 3000);
        pumpRuns = Ini.Contains("pump=1");
        ButtonOf(f, "OK").PerformClick();
      });
      ButtonOf(page.TabPage, "Gas path check").PerformClick();
      Assert.True(pumpRuns);
      Assert.Contains("Pump flow: 0.50 l/min", flow);
      Assert.Contains("Gas path leaking", flow);
      Assert.Contains("pump=0", Ini);
    }

    [Fact]
    public void Diagnostics_GasPathCheckWithoutTheInstrument_ClosesAtOnce()
    {
      TabPageDiagnostics2010 page = Page<TabPageDiagnostics2010>(Open());
      // Once the file is deleted the instrument is unreachable; no Answer is armed, so a dialog
      // that stayed open would block the click.
      File.Delete(m_file);
      ButtonOf(page.TabPage, "Gas path check").PerformClick();
      Assert.Empty(Application.OpenForms.OfType<GasPathCheck>());
    }

    [Fact]
    public void SmokeNumber_ReadAndWrittenBack()
    {
      File.WriteAllText(m_file, State);
      TabPageSmokeNumber2010 page = Page<TabPageSmokeNumber2010>(Open());
      TEntryMask mask = TestEnvironment.All<TEntryMask>(page.TabPage).Single();
      FieldList values = new FieldList();
      // The state has no smoke keys, so the first field reads 0.
      mask.Read(values);
      Assert.Equal("0", values.GetField("Smokenumber1"));
      FieldList changed = new FieldList();
      changed.AddField("Smokenumber1", "2");
      changed.AddField("Smokenumber2", "3");
      changed.AddField("Smokenumber3", "3");
      changed.AddField("HCT", "55");
      changed.AddField("SmokePumpNumber", "P7");
      // The values 2, 3 and 3 average 2.67, which the file holds as smokemean=3; HCT is stored
      // under the key wtt.
      mask.Fill(changed);
      ButtonOf(m_panel, "Ready").PerformClick();
      string ini = Ini;
      Assert.Contains("smoke1=2", ini);
      Assert.Contains("smokemean=3", ini);
      Assert.Contains("wtt=55", ini);
      Assert.Contains("smokepump=P7", ini);
    }

    [Fact]
    public void Sensors_CutOffAndFilterWritten_RecalibrateOpensTheWizard_ReportPrintedAndSavedAsPdf()
    {
      TabPageSensorData2010 page = Page<TabPageSensorData2010>(Open());
      // The page's only numeric field is slot 1's cut-off (cutoff=4000, cutoffmax=8000); 3000 lies
      // within that range.
      TestEnvironment.All<TNumericUpDown>(page.TabPage).Single().Value = 3000;
      ButtonOf(m_panel, "Ready").PerformClick();
      Assert.Contains("cutoff=3000", Ini);
      // Written at once, without Ready: filterleft takes the filterlife value of 100.
      ButtonOf(page.TabPage, "Reset filter time").PerformClick();
      Assert.Contains("filterleft=100", Ini);

      bool wizard = false;
      Answer<Obbera.Modul.Instrument.RecalWizard>(f => { wizard = true; f.Close(); });
      ButtonOf(page.TabPage, "Recalibrate").PerformClick();
      Assert.True(wizard);

      // Files already in HOME/PDF are excluded, so only the report printed now satisfies the wait.
      string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
      Directory.CreateDirectory(folder);
      string[] before = Directory.GetFiles(folder, "*.pdf");
      Answer<Obbera.UI.Forms.SelectPrinterDialog>(f => f.AcceptButton.PerformClick());
      ButtonOf(page.TabPage, "Print report").PerformClick();
      Assert.True(TestEnvironment.WaitFor(() => Directory.GetFiles(folder, "*.pdf").Except(before).Any(), 30000));

      string file = Path.Combine(m_env.Folder, "calibration.pdf");
      // The save dialog is a plain Form, recognised by its file-view child control; its editable
      // combo takes the target path.
      Answer<Form>(f =>
      {
        TestEnvironment.All<ComboBox>(f).First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
        f.AcceptButton.PerformClick();
      }, f => TestEnvironment.All<Control>(f).Any(c => c.GetType().Name == "MWFFileView"));
      ButtonOf(page.TabPage, "Save report as PDF").PerformClick();
      using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
      {
        string text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
        Assert.Contains("Calibration report", text);
        Assert.Contains("60000003", text);
        // 300 ppm matches soll=300 of the second calibration section; 60000003 is Box B's serial.
        Assert.Contains("300 ppm", text);
      }
    }

    // Only smoke number 1 changed: it is written, nothing else on the instrument changes.
    [Fact]
    public void SmokeNumber_OnlyOneChanged_IsWritten()
    {
      // The existing smoke keys, all at 2, let the whole-file comparison prove that smokemean and
      // wtt are not rewritten.
      TabPageSmokeNumber2010 page = Page<TabPageSmokeNumber2010>(Open(State.Replace("oilderivate=1\n", "oilderivate=1\nsmoke1=2\nsmoke2=2\nsmoke3=2\nsmokemean=2\nwtt=62\n")));
      string before = Ini;
      FieldList changed = new FieldList();
      changed.AddField("Smokenumber1", "3");
      TestEnvironment.All<TEntryMask>(page.TabPage).Single().Fill(changed);
      ButtonOf(m_panel, "Ready").PerformClick();
      // Comparing the whole file fails if any other key changes or moves.
      Assert.Equal(before.Replace("smoke1=2\n", "smoke1=3\n"), Ini);
    }

    // Cells of two groups: the NO2 sensor shows its cut-off, the NO sensor is recalibrated as NO.
    [Fact]
    public void Sensors_CellsOfTwoGroups_EachSensorHasItsType()
    {
      // Slot 2's cut-off of 300 comes from its own section, not from slot 1's 4000.
      TabPageSensorData2010 page = Page<TabPageSensorData2010>(Open(State + "[sensor:3]\nslot=2\ncell=168108033\nunit=131\ncutoff=300\ncutoffmax=500\n"));
      Assert.Equal(300, TestEnvironment.All<TNumericUpDown>(Slot(page, 2).TabPage).Single().Value);
      string title = null;
      Answer<Obbera.Modul.Instrument.RecalWizard>(f => { title = f.Text; f.Close(); });
      ButtonOf(Slot(page, 1).TabPage, "Recalibrate").PerformClick();
      Assert.Equal("Recalibration NO", title);
    }

    // A box with an NO cell and no NO2 cell: the NO sensor carries the NO2 addition; the CO2-IR
    // sensor has its own recalibration wizard.
    [Fact]
    public void Sensors_NO2AdditionOnTheNOSensor_CO2IRSensorItsOwnWizard()
    {
      // With the appended slot-2 sensor, slot 1 shows a text box for the NO2 addition; the value
      // is written followed by a slash.
      TabPageSensorData2010 page = Page<TabPageSensorData2010>(Open(State + "[sensor:3]\nslot=2\ncell=168239107\nunit=140\n"));
      TTextBox no2 = TestEnvironment.All<TTextBox>(Slot(page, 1).TabPage).Single();
      Assert.True(no2.Visible);
      no2.Text = "7.5";
      ButtonOf(m_panel, "Ready").PerformClick();
      Assert.Contains("no2addition=7.5/", Ini);
      Form wizard = null;
      // Either wizard type is accepted and closed, so a wrong wizard is caught and IsType reports
      // the type that was seen.
      Answer<Form>(f => { wizard = f; f.Close(); }, f => f is ElnoRex.RecalWizardCO2IR || f is Obbera.Modul.Instrument.RecalWizard);
      ButtonOf(Slot(page, 2).TabPage, "Recalibrate").PerformClick();
      Assert.IsType<ElnoRex.RecalWizardCO2IR>(wizard);
    }

    // Box 2, the first of two: its recalibration is written to its sensor, though the online
    // values stopped on box 3, also after a wizard was cancelled. (Apply is enabled at once
    // instead of after 20 s of readings.)
    [Fact]
    public void Sensors_RecalibrationOnTheFirstBox_IsWrittenToIt()
    {
      // Renaming the sensor and calibration sections to box 2 and choosing CAN id 2 puts the
      // sensor on Box A.
      TabPageSensorData2010 page = Page<TabPageSensorData2010>(Open(State.Replace("[sensor:3]", "[sensor:2]").Replace("[calibration:3]", "[calibration:2]"), 2));
      Answer<Obbera.Modul.Instrument.RecalWizard>(f => ButtonOf(f, "Cancel").PerformClick());
      ButtonOf(Slot(page, 1).TabPage, "Recalibrate").PerformClick();
      Answer<Obbera.Modul.Instrument.RecalWizard>(f =>
      {
        // The last text box takes the reference value 250; the two Next clicks reach the Apply
        // step.
        TestEnvironment.All<TTextBox>(f).Last().Text = "250";
        ButtonOf(f, "Next").PerformClick();
        ButtonOf(f, "Next").PerformClick();
        Button apply = ButtonOf(f, "Apply");
        apply.Enabled = true;
        apply.PerformClick();
      });
      ButtonOf(Slot(page, 1).TabPage, "Recalibrate").PerformClick();
      // The two original calibration sections plus the new one make three; split pieces minus one
      // gives the count.
      Assert.Equal(3, Ini.Split(new[] { "[calibration:2]" }, StringSplitOptions.None).Length - 1);
      Assert.Contains("soll=250\nist=250", Ini);
    }

    [Fact]
    public void Dilution_ChosenInItsDialog_IsOnTheInstrument()
    {
      Open();
      Answer<DilutionDialog2010>(f =>
      {
        // 5 is one of Box B's dilutions 1, 2 and 5.
        TestEnvironment.All<ComboBox>(f).Single().SelectedItem = 5;
        ButtonOf(f, "OK").PerformClick();
      });
      ButtonOf(m_panel, "Dilution...").PerformClick();
      Assert.Contains("dilution=5", Ini);
    }

    [Fact]
    public void PartnerBoxes_ChosenInTheirDialog_AreStoredOnTheChosenBox()
    {
      Open();
      // Box A gets dilutions so that it can be offered as a partner.
      File.WriteAllText(m_file, Ini.Replace("name=Box A\n", "name=Box A\ndilutions=1,2\n"));
      bool okWithoutCurrentBox = true;
      Answer<SelectPartnerboxDialog>(f =>
      {
        ComboBox[] combos = TestEnvironment.All<ComboBox>(f).ToArray();
        // Both combos on 2 leave the current box out, which must keep OK disabled; 2 and 3 then
        // include it.
        combos[0].SelectedItem = 2;
        combos[1].SelectedItem = 2;
        okWithoutCurrentBox = ButtonOf(f, "OK").Enabled;
        combos[0].SelectedItem = 2;
        combos[1].SelectedItem = 3;
        ButtonOf(f, "OK").PerformClick();
      });
      ButtonOf(m_panel, "Partner boxes...").PerformClick();
      Assert.False(okWithoutCurrentBox);
      // Piece 2 after splitting on the box header is Box B's section, the chosen box.
      string boxB = Ini.Split(new[] { "[box]\n" }, StringSplitOptions.None)[2];
      Assert.Contains("beforecat=3", boxB);
      Assert.Contains("aftercat=2", boxB);
    }

    [Fact]
    public void Ready_APageTheInstrumentRefuses_SaysSoOnThatPage()
    {
      UltraTabControl tabs = Open();
      TabPageDisplay2010 display = Page<TabPageDisplay2010>(tabs);
      TestEnvironment.All<ListView>(display.TabPage).Single().Items[0].Selected = true;
      ButtonOf(display.TabPage, "Insert line").PerformClick();
      // maxviews=1 lets Box B take only one view while three are pending; switching to Diagnostics
      // shows that Ready returns to the refused page.
      File.WriteAllText(m_file, Ini.Replace("name=Box B\n", "name=Box B\nmaxviews=1\n"));
      Page<TabPageDiagnostics2010>(tabs);
      ButtonOf(m_panel, "Ready").PerformClick();
      Assert.Contains("did not take", m_env.Messages.Last());
      Assert.Same(display, tabs.SelectedTab);
      // The first view is still there, because nothing was written.
      Assert.Contains("[view:3]\nident=2306", Ini);
    }

    [Fact]
    public void Pages_OfAnInstrumentWithoutPollutantBoxes_OnlyDiagnostics()
    {
      // Set before Activate, so this fake device is used and no state file or selector is
      // involved.
      m_modul.Device = new ElnoRex.Obbera350_2010.TestFakeObbera350_2010(new DalmeRex.Obbera350Connection(), false);
      m_modul.Activate(m_panel, m_env.OpenDatabase());
      UltraTabControl tabs = (UltraTabControl)m_panel.Controls["TabControlDevice"];
      Assert.True(tabs.Visible);
      Assert.Equal(new[] { "Diagnostics" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
      // Two entries are expected in the device's log list.
      Assert.Equal(2, TestEnvironment.All<TDataList>(tabs).Single().Items.Count);
    }
  }
}

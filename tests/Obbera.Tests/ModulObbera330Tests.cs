/*
 * Tests the 330-family configuration modules in the main window against simulated instruments,
 * each a single state file in a temporary folder that the constructor creates and points
 * OBBERA_INSTRUMENTS at. xUnit builds a new instance for each test, so each test has its own
 * folder, TestEnvironment and list of windows. Dispose tears these down in order: each window
 * first switches to module 1 and is then disposed, then the environment and the folder go. Start
 * opens a database with the 330/380 permission and USB connections set, and opens a module by
 * index; Connected writes the state first and waits for the tab pages. Tests then edit boxes,
 * click buttons and check the rewritten state file and the messages the environment collected.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrateVan;
using DalmeRex;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// The configuration modules of the 330 family (folder 009) in the main window, against
  /// simulated instruments (state files in the folder OBBERA_INSTRUMENTS names).
  /// </summary>
  [Collection("UI")]
  public sealed class ModulObbera330Tests : IDisposable
  {
    /// <summary>
    /// Module indices passed to MainWindow.Open and compared with GetIndex.
    /// </summary>
    private const int CONFIGURE_330 = 3384, CONFIGURE_320 = 3163, CONFIGURE_300 = 3044;

    /// <summary>
    /// A first-generation 330 with two sensor sections; the Sensors page shows no2add 5, o2ref 3 as
    /// 3.00, then the cutoffs 4000 and 1000.
    /// </summary>
    private const string Obbera330 =
      "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\ncountry=8\no2ref=3\nno2add=5\n" +
      "[print]\nhead1=Heating Ltd\nhead2=Main Street 1\nhead3=Town\nfoot=Thank you\n" +
      "[sensor]\ncell=11\nident=0x0200\nmin=100\ncutoff=4000\nmax=8000\n[sensor]\ncell=12\nident=0x0300\nmin=50\ncutoff=1000\nmax=3000\n";

    /// <summary>
    /// A 330-2010 with print texts, one empty folder, a protocol and two calibrations of the same
    /// cell; the Calibration list shows only the later one.
    /// </summary>
    private const string Obbera330_2010 =
      "[device]\nmodel=330-2010\nserial=12345678\nname=Boiler room\nfirmware=1.11\ncountry=44\npassword=4711\n" +
      "printtext1=Miller Heating\nprinttext2=Main Street 1\nprinttext3=Town\nprinttext4=Thank you\n" +
      "[folder]\nid=1\nname=MILLER\n[folder]\nid=2\nname=EMPTY\n[place]\nfolder=1\nid=1\nname=BOILER\n" +
      "[protocol]\nfolder=1\nplace=1\nid=1\nstart=2024-03-01 10:00:00\nchannels=2305/140/-1\nvalues=3.5;3.6\n" +
      "[sensor]\nslot=1\ncell=167976962\ncutoffmax=8000\n" +
      "[calibration]\ncell=167976962\ndate=2023-05-01\nsoll=100\nist=98\n[calibration]\ncell=167976962\ndate=2024-06-01\nsoll=200\nist=205\n";

    /// <summary>
    /// A 300-2018 with sensors in slots 1 and 2, each with one calibration, and no print texts.
    /// </summary>
    private const string Obbera300_2018 =
      "[device]\nmodel=300-2018\nserial=30000001\nfirmware=1.20\n" +
      "[sensor]\nslot=1\ncell=167845889\n[sensor]\nslot=2\ncell=167976962\ncutoffmax=8000\n" +
      "[calibration]\ncell=167845889\ndate=2023-05-01\nsoll=21\nist=20.9\n[calibration]\ncell=167976962\ndate=2023-05-01\nsoll=100\nist=98\n";

    /// <summary>
    /// A fresh GUID per instance keeps a leftover folder from an earlier run from being reused.
    /// </summary>
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Obbera330Modul" + Guid.NewGuid().ToString("N"));
    private readonly TestEnvironment m_env = new TestEnvironment();
    /// <summary>
    /// The database Start opened last; a test that changes the configuration needs the same
    /// database the window uses.
    /// </summary>
    private Database m_database;
    /// <summary>
    /// Every window Start opened, so Dispose can leave their modules even after a failed test.
    /// </summary>
    private readonly System.Collections.Generic.List<MainWindow> m_windows = new System.Collections.Generic.List<MainWindow>();

    public ModulObbera330Tests()
    {
      Directory.CreateDirectory(m_folder);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    // Closing the window deactivates the module (its timer stops).
    public void Dispose()
    {
      foreach (MainWindow window in m_windows)
      {
        // Switching to module 1 first leaves the configuration module before the window goes.
        window.Open(1);
        window.Dispose();
      }
      m_env.Dispose();
      // Deleted recursively, after the windows that read it are gone.
      Directory.Delete(m_folder, true);
    }

    private void Instrument(string state)
    {
      // Overwriting this one file connects or changes the instrument.
      File.WriteAllText(Path.Combine(m_folder, "instrument.ini"), state);
    }

    private string State()
    {
      return File.ReadAllText(Path.Combine(m_folder, "instrument.ini"));
    }

    // The main window of the edition, with the module of that index open.
    private MainWindow Start(ProgramType programType, int index)
    {
      // Also kept in m_database, so a test can open a Config on the window's database.
      Database database = m_database = m_env.OpenDatabase();
      Config config = new Config(database);
      config.setValueMachine("UsageCount", "1");
      // The permission under which Connect lists the 330 module, as ModulesAndPages checks.
      config.IsObbera330_380_Allowed = true;
      // The connections as the configuration stores them.
      config.setValue("Obbera330.Connection", "USB");
      config.setValue("Obbera320.Connection", "USB");
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      m_windows.Add(window);
      // Fails the test at once if the module can't be opened in this edition.
      Assert.True(window.Open(index));
      return window;
    }

    // The module open on a connected instrument.
    private MainWindow Connected(string state, ProgramType programType, int index)
    {
      Instrument(state);
      MainWindow window = Start(programType, index);
      // The tab control turns visible only after the module has read the instrument, so tests
      // start on filled pages.
      Assert.True(WaitFor(() => Tabs(window).Visible, 3000));
      return window;
    }

    // A user's edit of the box.
    private static void Edit(TTextBox box, string text)
    {
      box.Text = text;
      // Setting Text from code leaves a WinForms text box's Modified flag false, so the flag is
      // set to match typing.
      box.Modified = true;
    }

    private static UltraTabControl Tabs(MainWindow window)
    {
      return All<UltraTabControl>(window.ModulPanel).Single();
    }

    private static UltraTab Page(MainWindow window, string text)
    {
      UltraTab tab = Tabs(window).Tabs.Cast<UltraTab>().Single(t => t.Text == text);
      // Selecting makes the page current; the Sensors test relies on that to make the module read
      // the page's values again.
      tab.Selected = true;
      return tab;
    }

    private static void Click(Control parent, string text)
    {
      // Only a visible button counts, so a hidden button with the same caption doesn't make Single
      // throw.
      All<TButtonX>(parent).Single(b => b.Text == text && b.Visible).PerformClick();
    }

    [Fact]
    public void Configure330SaysNoInstrumentAndConnectsOnceOneIsThere()
    {
      MainWindow window = Start(ProgramType.Connect, CONFIGURE_330);
      // Before any state file exists, the panel shows only the info box and the tab control is
      // hidden.
      Assert.Equal("No instrument is connected. Connect the instrument and switch it on.", window.ModulPanel.Controls.OfType<TInfoBox>().Single().Text);
      Assert.False(Tabs(window).Visible);
      Instrument(Obbera330);
      // 8 s leaves room for the module's next poll after the file appears.
      Assert.True(WaitFor(() => Tabs(window).Visible, 8000));
      // A 330 gets all five pages, Print texts and Test included.
      Assert.Equal(new[] { "Sensors", "Memory", "Calibration", "Print texts", "Test" }, Tabs(window).Tabs.Cast<UltraTab>().Select(t => t.Text));
    }

    [Fact]
    public void SensorsCutOffAndO2ReferenceAreSentOnReady()
    {
      MainWindow window = Connected(Obbera330, ProgramType.Connect, CONFIGURE_330);
      // Back on the page, its values are read again: no change, no second row of a sensor.
      Page(window, "Memory");
      TTextBox[] boxes = All<TTextBox>(Page(window, "Sensors").TabPage).ToArray();
      // Exactly four boxes (NO2 addition, O2 reference, two cutoffs), so revisiting the page added
      // no rows.
      Assert.Equal(new[] { "5", "3.00", "4000", "1000" }, boxes.Select(b => b.Text));
      // Ready stays disabled until something is changed.
      Assert.False(All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Ready").Enabled);
      Assert.True(boxes.All(b => b.Enabled));
      // Only the O2 reference and the first sensor's cutoff change, and the state must show both
      // new values afterwards.
      Edit(boxes[1], "4.5");
      Edit(boxes[2], "4500");
      Click(window.ModulPanel, "Ready");
      Assert.Equal(new[] { "The settings have been sent to the instrument." }, m_env.Messages);
      Assert.Contains("cutoff=4500", State());
      Assert.Contains("o2ref=4.5", State());
    }

    // The first generation reports an empty password.
    [Fact]
    public void NO2AdditionAsksForTheInstrumentsPasswordAndAWrongOneChangesNothing()
    {
      MainWindow window = Connected(Obbera330, ProgramType.Connect, CONFIGURE_330);
      // The first box on the page is the NO2 addition.
      TTextBox no2 = All<TTextBox>(Page(window, "Sensors").TabPage).First();
      Edit(no2, "8");
      // Registered before the click, because the password prompt is modal and Ready's click
      // doesn't return until it is answered; 1234 is not the instrument's password.
      ReportTests.WhenShown(f => f is SimpleEntry, f => { ((SimpleEntry)f).TextEntry = "1234"; f.AcceptButton.PerformClick(); });
      Click(window.ModulPanel, "Ready");
      // The trailing \n makes sure the value is exactly 5, not a longer number starting with 5.
      Assert.Contains("no2add=5\n", State());
      // A wrong password rejects only the NO2 change and says so, followed by the general message
      // that some settings failed.
      Assert.Equal(new[] { "The password is wrong. The NO2 addition has not been changed.", "Some settings could not be sent to the instrument. The page shown says which." }, m_env.Messages);
      // Accepting the prompt with its entry left empty matches the empty password, so the addition
      // is written.
      ReportTests.WhenShown(f => f is SimpleEntry, f => f.AcceptButton.PerformClick());
      Click(window.ModulPanel, "Ready");
      Assert.Contains("no2add=8\n", State());
    }

    // Once the NO2 addition is sent, a later Ready in the same visit does not ask again.
    [Fact]
    public void ASentNO2AdditionIsNoChangeAnyMore()
    {
      MainWindow window = Connected(Obbera330, ProgramType.Connect, CONFIGURE_330);
      TTextBox[] boxes = All<TTextBox>(Page(window, "Sensors").TabPage).ToArray();
      int asked = 0;
      // A polling timer instead of WhenShown, because every prompt across both clicks must be
      // answered and counted, while WhenShown stops after its first match.
      using (Timer timer = new Timer { Interval = 100 })
      {
        timer.Tick += (sender, e) =>
        {
          SimpleEntry entry = Application.OpenForms.OfType<SimpleEntry>().FirstOrDefault(f => f.Visible);
          if (entry == null)
            return;
          asked++;
          entry.AcceptButton.PerformClick();
        };
        timer.Start();
        Edit(boxes[0], "8");
        Click(window.ModulPanel, "Ready");
        Edit(boxes[1], "4.5");
        Click(window.ModulPanel, "Ready");
      }
      // One prompt only: the second Ready changed just the O2 reference.
      Assert.Equal(1, asked);
      Assert.Equal("The settings have been sent to the instrument.", m_env.Messages.Last());
      Assert.Contains("o2ref=4.5", State());
    }

    [Fact]
    public void MemoryIsClearedAndEmptyFoldersRemovedAfterTheQuestion()
    {
      MainWindow window = Connected(Obbera330_2010, ProgramType.Connect, CONFIGURE_330);
      UltraTab page = Page(window, "Memory");
      // No to the question keeps the empty folder.
      m_env.Answer = DialogResult.No;
      Click(page.TabPage, "Remove empty folders");
      Assert.Contains("name=EMPTY", State());
      m_env.Answer = DialogResult.Yes;
      Click(page.TabPage, "Remove empty folders");
      Assert.DoesNotContain("name=EMPTY", State());
      Assert.Contains("Empty folders removed: 1", m_env.Messages.Last());
      // Answer is still Yes, so clearing memory removes the protocol and every folder, including
      // the one with data.
      Click(page.TabPage, "Clear memory");
      Assert.DoesNotContain("[protocol]", State());
      Assert.DoesNotContain("name=MILLER", State());
      Assert.Equal("The memory of the instrument has been cleared.", m_env.Messages.Last());
    }

    private static TextBox PrintLine(MainWindow window, int line)
    {
      // The print lines are the text boxes inside the page's single entry mask, in order; line
      // counts from 1.
      return All<TextBox>(All<TEntryMask>(Page(window, "Print texts").TabPage).Single()).ElementAt(line - 1);
    }

    [Fact]
    public void PrintTextsAreEditedOrFilledFromTheOwnerAndSentOnReady()
    {
      MainWindow window = Connected(Obbera330_2010, ProgramType.Connect, CONFIGURE_330);
      Assert.Equal("Thank you", PrintLine(window, 4).Text);
      PrintLine(window, 4).Text = "See you";
      Click(window.ModulPanel, "Ready");
      Assert.Equal(new[] { "The settings have been sent to the instrument." }, m_env.Messages);
      Assert.Contains("printtext4=See you", State());
      Config config = new Config(m_database);
      config.OwnerCompany = "Owner Ltd";
      config.OwnerCity = "Village";
      config.OwnerHomepage = "owner.example";
      Click(Page(window, "Print texts").TabPage, "Owner data");
      Click(window.ModulPanel, "Ready");
      Assert.Contains("printtext1=Owner Ltd\nprinttext2=\nprinttext3=Village\nprinttext4=owner.example\n", State());
    }

    [Theory]
    [InlineData(DialogResult.No, "printtext2=Main Street 1\n")]
    [InlineData(DialogResult.Yes, "printtext2=High Street 2\n")]
    public void LeavingWithUnsavedChangesAsksWhetherToStoreThem(DialogResult answer, string stored)
    {
      MainWindow window = Connected(Obbera330_2010, ProgramType.Connect, CONFIGURE_330);
      PrintLine(window, 2).Text = "High Street 2";
      m_env.Answer = answer;
      Assert.True(window.Open(1));
      Assert.Equal("The settings have been changed. Send them to the instrument?", m_env.Messages.Single());
      Assert.Contains(stored, State());
    }

    [Fact]
    public void CalibrationHistoryIsShownPrintedAndSavedAsPdf()
    {
      MainWindow window = Connected(Obbera330_2010, ProgramType.Connect, CONFIGURE_330);
      UltraTab page = Page(window, "Calibration");
      ListView list = All<ListView>(page.TabPage).Single();
      // The list holds only the second calibration: target 200 ppm, measured 205 ppm.
      Assert.Equal(new[] { "200 ppm|205 ppm" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "|" + i.SubItems[2].Text));

      // Printing goes to a backend that writes each job as a PDF into ~/PDF; files present before
      // are excluded, so only the new job counts.
      string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
      Directory.CreateDirectory(folder);
      string[] before = Directory.GetFiles(folder, "*.pdf");
      // Accepts the print dialog once it is visible.
      ReportTests.WhenShown(f => f.AcceptButton != null, f => f.AcceptButton.PerformClick());
      Click(page.TabPage, "Print");
      // PdfText returns empty while a file can't be read yet, so the wait keeps retrying for up to
      // 30 s.
      Assert.True(WaitFor(() => Directory.GetFiles(folder, "*.pdf").Except(before).Any(f => PdfText(f).Contains("205 ppm")), 30000));

      string file = Path.Combine(m_folder, "calibration.pdf");
      // Recognizes the file dialog by a control of that type name and types the target path into
      // its editable combo box.
      ReportTests.WhenShown(f => All<Control>(f).Any(c => c.GetType().Name == "MWFFileView"), f =>
      {
        All<ComboBox>(f).First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
        f.AcceptButton.PerformClick();
      });
      Click(page.TabPage, "PDF");
      // All calibrations, the first included (the list on the page starts with the second).
      Assert.Contains("100 ppm", PdfText(file));
      Assert.Contains("205 ppm", PdfText(file));
    }

    // The text of a PDF file (empty while it cannot be read yet).
    private static string PdfText(string file)
    {
      try
      {
        // Opening fails on a file that is still incomplete; the catch turns that into empty text
        // for the caller's wait.
        using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
          return string.Join(" ", pdf.GetPages().Select(p => p.Text));
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    // The 300-2018 has no print texts; its O2 cell is not recalibrated by the user.
    [Fact]
    public void Configure300RecalibratesTheChosenSensorInTheWizard()
    {
      MainWindow window = Connected(Obbera300_2018, ProgramType.EasyHeat, CONFIGURE_300);
      Assert.Equal(new[] { "Sensors", "Memory", "Calibration", "Test" }, Tabs(window).Tabs.Cast<UltraTab>().Select(t => t.Text));
      UltraTab page = Page(window, "Calibration");
      // Ordered by Top, so index 0 is the upper button on the page.
      TButtonX[] recal = All<TButtonX>(page.TabPage).Where(b => b.Text == "Recalibrate").OrderBy(b => b.Top).ToArray();
      Assert.Equal(2, recal.Length);
      recal[0].PerformClick();
      // The first button only reports this message and opens no wizard.
      Assert.Equal("The oxygen sensor needs no recalibration.", m_env.Messages.Single());
      Form wizard = null;
      // Registered before the click, so the wizard is recorded and closed as soon as it shows.
      ReportTests.WhenShown(f => f is Obbera.Modul.Instrument.RecalWizard, f => { wizard = f; f.Close(); });
      recal[1].PerformClick();
      Assert.NotNull(wizard);
      // After the wizard closes, the page still has its two buttons and no duplicate set.
      Assert.Equal(2, All<TButtonX>(page.TabPage).Count(b => b.Text == "Recalibrate"));
    }

    [Fact]
    public void TestShowsTheInstrumentsFuelAndLiveValues()
    {
      // Adds a fuel reference to the device, plus a fuel section and one live-value line to the
      // state.
      string state = Obbera330.Replace("no2add=5\n", "no2add=5\nfuel=2\n") +
        "[fuel]\nid=2\nname=Natural gas\nco2max=11.7\no2ref=3\n[live]\nv1=0x0300,20.5,3,255\n";
      MainWindow window = Connected(state, ProgramType.Connect, CONFIGURE_330);
      // Mono's message boxes, read and closed as they come.
      System.Collections.Generic.List<string> boxes = new System.Collections.Generic.List<string>();
      using (Timer timer = new Timer { Interval = 50 })
      {
        timer.Tick += (sender, e) =>
        {
          // ToList copies the matching forms first, because closing a box changes
          // Application.OpenForms while it is enumerated.
          foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
          {
            // The box's text is read by reflection from a private field of Mono's message box
            // form.
            boxes.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
            box.Close();
          }
        };
        timer.Start();
        // The timer closes each message box that the test sequence shows before the click returns.
        Click(Page(window, "Test").TabPage, "Test");
      }
      // The first box holds fuel name, O2 reference and CO2 maximum, the second the channel count,
      // and the remaining one the live value.
      Assert.Equal(new[] { "Natural gas 3 11.7", "Number of channels 1" }, boxes.Take(2));
      Assert.StartsWith("20.5 ", boxes.Skip(2).Single());
    }

    // The 330-380 shows only in Connect with the instrument allowed; the 320 has no NO2
    // addition; a module refuses an instrument of another model.
    [Fact]
    public void ModulesAndPagesFollowTheEditionAndTheInstrument()
    {
      // Module 1 in EasyHeat: the 330 module is not listed there even with the permission, while
      // the 300 module is.
      MainWindow window = Start(ProgramType.EasyHeat, 1);
      Assert.DoesNotContain(window.Moduls, m => m.GetIndex() == CONFIGURE_330);
      Assert.Contains(window.Moduls, m => m.GetIndex() == CONFIGURE_300);

      // A 320 in Connect, opened with its own module index.
      window = Connected("[device]\nmodel=320\nserial=32000001\nprinttext1=Miller\n", ProgramType.Connect, CONFIGURE_320);
      Assert.Contains(window.Moduls, m => m.GetIndex() == CONFIGURE_330);
      Assert.Contains("Print texts", Tabs(window).Tabs.Cast<UltraTab>().Select(t => t.Text));
      Label no2 = All<Label>(Page(window, "Sensors").TabPage).Single(l => l.Text == "NO2 addition");
      // The NO2 caption exists on the 320's Sensors page but is hidden.
      Assert.False(no2.Visible);
      Assert.True(All<Label>(Page(window, "Sensors").TabPage).Single(l => l.Text == "O2 reference").Visible);

      // The instrument becomes a 330-2010, which the 300 module refuses when it is opened.
      Instrument(Obbera330_2010);
      Assert.True(window.Open(CONFIGURE_300));
      Assert.Equal("The connected instrument cannot be configured here.", window.ModulPanel.Controls.OfType<TInfoBox>().Single().Text);
      Assert.False(Tabs(window).Visible);
    }
  }
}

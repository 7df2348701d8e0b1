/*
 * Drives the 324 configuration module through the main window against a simulated instrument whose
 * whole state is one INI-style text file. Tests create, rewrite, move or read that file to plug
 * in, change or inspect the instrument. Run prepares the folder and the environment variable the
 * module polls, opens a fresh database and the main window, waits for the first poll, then hands
 * the window to the test body and closes it afterwards. The helpers find controls in the module
 * panel by type and caption; Page also selects the tab it returns, so reading a value switches
 * pages. Tests in the UI collection run one at a time, since they share the process-wide
 * environment variable and the open forms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// The 324's configuration (007) from the main window, against a simulated 324 whose state file
  /// lies in the folder that OBBERA_INSTRUMENTS names.
  /// </summary>
  [Collection("UI")]
  public class ModulObbera324Tests
  {
    /// <summary>
    /// The instrument's state: printtext3 is absent, so the third print line starts empty, and
    /// operatinghours=12.75 is shown as 12:45 h because 0.75 h × 60 = 45 min.
    /// </summary>
    private const string Obbera324 =
      "[device]\nmodel=324\nserial=32400001\nfirmware=1.05\nfirmwaredate=2023-06-01\ncountry=49\nbattery=70\n" +
      "operatinghours=12.75\nservicedate=2024-02-01\nprinttext1=Miller Heating\nprinttext2=Main Street 1\nprinttext4=Thank you\n";

    private static string StateFile(TestEnvironment env)
    {
      // Each TestEnvironment has its own folder, so every test gets its own state file under
      // instruments.
      return Path.Combine(env.Folder, "instruments", "t324.ini");
    }

    // Runs the job in the main window of the analysis edition with the 324's configuration open;
    // closing the window leaves the module.
    private static void Run(TestEnvironment env, string state, Action<MainWindow> job)
    {
      // The folder must exist before the module polls it, even when no state is written and the
      // test starts without an instrument.
      Directory.CreateDirectory(Path.GetDirectoryName(StateFile(env)));
      // The variable is process-wide, which is why these tests share the serial UI collection.
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", Path.GetDirectoryName(StateFile(env)));
      // A null state leaves no file, which the module treats as no 324 connected.
      if (null != state)
        File.WriteAllText(StateFile(env), state);
      Database database = env.OpenDatabase();
      new Config(database).setValueMachine("UsageCount", "1");
      MainWindow window = new MainWindow(database, ProgramType.Analysis, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      try
      {
        // Open returns false when the module can't be shown; the cast turns the enum member into
        // the index Open takes.
        Assert.True(window.Open((int)ModulIndex.instrument324Configure));
        // the first poll after the start shows the pages and the Ready button
        Assert.Equal(null != state, WaitFor(() => Ready(window).Visible, 3000));
        job(window);
      }
      finally
      {
        // In finally, so the module is left even when an assertion in the job throws.
        window.Close();
        window.Dispose();
      }
    }

    private static bool Connected(MainWindow window)
    {
      // Single throws unless the panel holds exactly one tab control; its visibility is what tells
      // a connected 324 from the info-box state.
      return All<UltraTabControl>(window.ModulPanel).Single().Visible;
    }

    private static string Info(MainWindow window)
    {
      return All<TInfoBox>(window.ModulPanel).Single().Text;
    }

    private static UltraTab Page(MainWindow window, string text)
    {
      UltraTabControl tabs = All<UltraTabControl>(window.ModulPanel).Single();
      // Single also fails on a missing or repeated caption, so a renamed page breaks the test at
      // once.
      UltraTab page = tabs.Tabs.Cast<UltraTab>().Single(t => t.Text == text);
      // Selecting the tab is a side effect callers rely on: a page's controls are read after it is
      // shown.
      tabs.SelectedTab = page;
      return page;
    }

    private static TButtonX Ready(MainWindow window)
    {
      // Ready belongs to the module panel, not to a page, so the whole panel is searched.
      return All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Ready");
    }

    private static void Click(Control parent, string text)
    {
      All<TButtonX>(parent).Single(b => b.Text == text).PerformClick();
    }

    // The value that follows the label on the page.
    private static string Value(UltraTab page, string label)
    {
      Label[] labels = All<Label>(page.TabPage).ToArray();
      // On the Clock page the value is the second label after its caption, elsewhere the next one;
      // labels are taken in the order All yields them.
      return labels[Array.FindIndex(labels, l => l.Text == label) + (page.Text == "Clock" ? 2 : 1)].Text;
    }

    [Fact]
    public void WithoutA324TheModuleSaysSoAndConnectsOnceOneIsThere()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, null, window =>
        {
          Assert.False(Connected(window));
          Assert.Equal("No 324 is connected. Connect the 324 and switch it on.", Info(window));
          // Writing the file plugs the 324 in; the wait for connecting is longer than the 3 s used
          // for noticing a disconnect.
          File.WriteAllText(StateFile(env), Obbera324);
          Assert.True(WaitFor(() => Connected(window), 7000));
          Assert.Equal("32400001", Value(Page(window, "Device"), "Serial number"));
        });
    }

    [Fact]
    public void ThePollNoticesAnUnpluggedA324AndReconnects()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, Obbera324, window =>
        {
          // the button last clicked on the memory page keeps the focus
          All<TButtonX>(Page(window, "Memory").TabPage).First().Focus();
          // Moving the file away unplugs the instrument; it is moved back unchanged to reconnect.
          File.Move(StateFile(env), Path.Combine(env.Folder, "away.ini"));
          Assert.True(WaitFor(() => !Connected(window), 3000));
          Assert.Equal("No 324 is connected. Connect the 324 and switch it on.", Info(window));
          File.Move(Path.Combine(env.Folder, "away.ini"), StateFile(env));
          Assert.True(WaitFor(() => Connected(window), 7000));
        });
    }

    [Fact]
    public void DevicePageShowsTheStateOfThe324()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, Obbera324, window =>
        {
          UltraTab page = Page(window, "Device");
          Assert.Equal("obbera 324", Value(page, "Device type"));
          Assert.Equal("32400001", Value(page, "Serial number"));
          Assert.Equal("Germany", Value(page, "Country version"));
          Assert.Equal("70 %", Value(page, "Battery capacity"));
          Assert.Equal("1.05", Value(page, "Firmware version"));
          // 12.75 hours are shown as hours and minutes: 0.75 × 60 = 45.
          Assert.Equal("12:45 h", Value(page, "Operating hours"));
          // The expected date uses the current culture's short date pattern, as the page does.
          Assert.Equal(new DateTime(2024, 2, 1).ToString("d"), Value(page, "Last service"));
        });
    }

    [Fact]
    public void ClockIsSynchronizedAndTheAutomaticOptionIsStoredOnReady()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, Obbera324, window =>
        {
          UltraTab page = Page(window, "Clock");
          // Inserting clockoffset=7200 puts the instrument's clock 7200 s = 120 min ahead of the
          // PC, which the next wait expects to within one minute.
          File.WriteAllText(StateFile(env), File.ReadAllText(StateFile(env)).Replace("[device]\n", "[device]\nclockoffset=7200\n"));
          Assert.True(WaitFor(() => Math.Abs((DateTime.Parse(Value(page, "Date and time")) - DateTime.Now).TotalMinutes - 120) < 1, 3000));
          Click(page.TabPage, "Synchronize");
          // After synchronizing, the shown time must be within 5 s of the PC clock.
          Assert.True(WaitFor(() => Math.Abs((DateTime.Parse(Value(page, "Date and time")) - DateTime.Now).TotalSeconds) < 5, 3000));
          // The Clock page has exactly one check box, the automatic option; clearing it and
          // pressing Ready stores false.
          All<CheckBox>(page.TabPage).Single().Checked = false;
          Ready(window).PerformClick();
          Assert.Equal("The configuration was sent to the 324.", env.Messages.Last());
          // A new Config on a freshly opened database proves the setting was written, not just
          // held in memory.
          Assert.False(new Config(env.OpenDatabase()).SynchronizeTime);
          // The print texts, untouched here, survive sending the configuration.
          Assert.Contains("printtext1=Miller Heating", File.ReadAllText(StateFile(env)));
        });
    }

    [Fact]
    public void AnEditedPrintTextIsWrittenAndTheOtherLinesAreKept()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, Obbera324, window =>
        {
          UltraTab page = Page(window, "Print texts");
          TextBox[] lines = All<TextBox>(page.TabPage).ToArray();
          // printtext3 is absent from the state, so the third box is empty.
          Assert.Equal(new[] { "Miller Heating", "Main Street 1", "", "Thank you" }, lines.Select(t => t.Text));
          lines[2].Text = "Town";
          Ready(window).PerformClick();
          string state = File.ReadAllText(StateFile(env));
          Assert.Contains("printtext3=Town", state);
          Assert.Contains("printtext1=Miller Heating", state);
          Assert.Contains("printtext4=Thank you", state);
        });
    }

    [Fact]
    public void MemoryIsClearedAfterTheQuestionAndTheRemovedFoldersAreCounted()
    {
      using (TestEnvironment env = new TestEnvironment())
        Run(env, Obbera324 + "[folder]\nid=1\nname=MILLER\n[folder]\nid=2\nname=EMPTY\n[place]\nfolder=1\nid=1\nname=PIPE\n" +
        "[protocol]\nfolder=1\nplace=1\nid=1\nsubtype=7\nstart=2024-03-01 10:00:00\nchannels=770/24/-1\nvalues=20.5\n", window =>
        {
          UltraTab page = Page(window, "Memory");
          // Only the EMPTY folder holds no place, so exactly one folder is removed.
          Click(page.TabPage, "Clear empty folders");
          Assert.Equal("Empty folders removed: 1", env.Messages.Last());
          Assert.DoesNotContain("EMPTY", File.ReadAllText(StateFile(env)));
          // Answering No to the question leaves the memory as it was, so the protocol remains.
          env.Answer = DialogResult.No;
          Click(page.TabPage, "Clear memory");
          Assert.Contains("[protocol]", File.ReadAllText(StateFile(env)));
          env.Answer = DialogResult.Yes;
          Click(page.TabPage, "Clear memory");
          Assert.Equal("The memory of the 324 was cleared.", env.Messages.Last());
          Assert.DoesNotContain("[protocol]", File.ReadAllText(StateFile(env)));
        });
    }
  }
}

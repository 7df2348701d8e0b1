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
  /// The configuration modules of the 330 family (folder 009) in the main window, against
  /// simulated instruments (state files in the folder OBBERA_INSTRUMENTS names).
  /// </summary>
  [Collection("UI")]
  public sealed class ModulObbera330Tests : IDisposable
  {
    private const int CONFIGURE_330 = 3384, CONFIGURE_320 = 3163, CONFIGURE_300 = 3044;

    private const string Obbera330 =
      "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\ncountry=1\no2ref=3\nno2add=5\n" +
      "[print]\nhead1=Heating Ltd\nhead2=Main Street 1\nhead3=Town\nfoot=Thank you\n" +
      "[sensor]\ncell=2\nident=0x0200\nmin=100\ncutoff=4000\nmax=8000\n";

    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Obbera330Modul" + Guid.NewGuid().ToString("N"));
    private readonly TestEnvironment m_env = new TestEnvironment();

    public ModulObbera330Tests()
    {
      Directory.CreateDirectory(m_folder);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    public void Dispose()
    {
      m_env.Dispose();
      Directory.Delete(m_folder, true);
    }

    private void Instrument(string state)
    {
      File.WriteAllText(Path.Combine(m_folder, "instrument.ini"), state);
    }

    private string State()
    {
      return File.ReadAllText(Path.Combine(m_folder, "instrument.ini"));
    }

    // The main window of the edition, with the module of that index open.
    private MainWindow Start(ProgramType programType, int index)
    {
      Database database = m_env.OpenDatabase();
      Config config = new Config(database);
      config.setValueMachine("UsageCount", "1");
      config.IsObbera330_380_Allowed = true;
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      Assert.True(window.Open(index));
      return window;
    }

    private static UltraTabControl Tabs(MainWindow window)
    {
      return All<UltraTabControl>(window.ModulPanel).Single();
    }

    private static UltraTab Page(MainWindow window, string text)
    {
      UltraTab tab = Tabs(window).Tabs.Cast<UltraTab>().Single(t => t.Text == text);
      tab.Selected = true;
      return tab;
    }

    private static void Click(Control parent, string text)
    {
      All<TButtonX>(parent).Single(b => b.Text == text && b.Visible).PerformClick();
    }

    [Fact]
    public void Configure330SaysNoInstrumentAndConnectsOnceOneIsThere()
    {
      using (MainWindow window = Start(ProgramType.Connect, CONFIGURE_330))
      {
        Assert.Equal("No instrument is connected. Connect the instrument and switch it on.", window.ModulPanel.Controls.OfType<TInfoBox>().Single().Text);
        Assert.False(Tabs(window).Visible);
        Instrument(Obbera330);
        Assert.True(WaitFor(() => Tabs(window).Visible, 8000));
        Assert.Equal(new[] { "Sensors", "Memory", "Calibration", "Print texts", "Test" }, Tabs(window).Tabs.Cast<UltraTab>().Select(t => t.Text));
        Assert.True(window.Open(1));
      }
    }
  }
}

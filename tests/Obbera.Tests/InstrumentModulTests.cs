using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.Instrument;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// The read and load modules (008) in the main window, against a temporary database and
  /// simulated instruments (state files in the folder OBBERA_INSTRUMENTS names).
  /// </summary>
  [Collection("UI")]
  public sealed class InstrumentModulTests : IDisposable
  {
    private readonly TestEnvironment m_env = new TestEnvironment();
    private readonly string m_instruments;
    private MainWindow m_window;

    private const string T330_2010 =
      "[device]\nmodel=330-2010\nserial=12345678\nname=Boiler room\nfirmware=1.11\ncountry=49\nclockoffset=300\n" +
      "[folder]\nid=1\nname=MILLER\nstreet=Main Street 1\ncity=Town\n[place]\nfolder=1\nid=1\nname=BOILER\n" +
      "[folder]\nid=2\nname=SMITH\n[place]\nfolder=2\nid=2\nname=HEATER\n" +
      "[protocol]\nfolder=1\nplace=1\nid=1\nstart=2024-03-01 10:00:00\nchannels=2305/140/-1,2313/140/-2\nvalues=3.5,9.61;3.6,9.55\n" +
      "[protocol]\nfolder=2\nplace=2\nid=2\nstart=2024-03-02 11:00:00\nchannels=2305/140/-1\nvalues=4.5;4.6\n";

    public InstrumentModulTests()
    {
      m_instruments = Path.Combine(m_env.Folder, "instruments");
      Directory.CreateDirectory(m_instruments);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_instruments);
    }

    public void Dispose()
    {
      if (m_window != null)
      {
        m_window.ActualModul.Deactivate();
        m_window.Dispose();
      }
      m_env.Dispose();
    }

    private void Instrument(string name, string state)
    {
      File.WriteAllText(Path.Combine(m_instruments, name), state);
    }

    private string State(string name)
    {
      return File.ReadAllText(Path.Combine(m_instruments, name));
    }

    private Database Start(ProgramType programType, int modulIndex)
    {
      Application.DoEvents();
      Database database = m_env.OpenDatabase();
      new Config(database).setValueMachine("UsageCount", "1");
      m_window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      m_window.Show();
      Assert.True(m_window.Open(modulIndex));
      return database;
    }

    private TDataList List(int i = 0)
    {
      return All<TDataList>(m_window.ModulPanel).ElementAt(i);
    }

    private void Click(string text)
    {
      All<TButtonX>(m_window.ModulPanel).Single(b => b.Text == text).PerformClick();
    }

    [Fact]
    public void ReadSelectedStoresTheProtocolsUnderTheLocationsCustomersAndSystems()
    {
      Instrument("t330.ini", T330_2010);
      Database database = Start(ProgramType.EasyHeat, 3304);
      Assert.IsType<ReadDeviceObbera330>(m_window.ActualModul);
      Assert.True(WaitFor(() => List().Visible && List().Items.Count == 2, 10000));
      Assert.DoesNotContain("clockoffset=300", State("t330.ini"));
      foreach (ListViewItem item in List().Items)
        item.Checked = true;
      Click("Read selected");
      Assert.True(WaitFor(() => List().Items.Cast<ListViewItem>().All(i => i.SubItems[16].Text == "Read"), 10000));
      Assert.Equal(new[] { "MILLER|BOILER", "SMITH|HEATER" },
        Query(database, "SELECT Customer.CustomerIDShown, System.SystemIDShown FROM Measurement, System, Customer WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID ORDER BY Measurement.MeasurementID"));
    }
  }
}

/*
 * Drives the 330 driver, the Bluetooth singleton, BTManager.exe and the pairing wizard against
 * simulated instruments, each described by an ini text written into a fresh temporary folder. The
 * simulator writes state such as bluetooth_paired back into those files, and a test edits a file
 * mid-run to make an instrument stop answering. The saved connection file in the user's
 * application data and any running BTManager are shared between tests, so the constructor clears
 * the connection cache and Dispose ends BTManager processes and clears the cache again.
 * Environment variables are process-wide, which is why the constructor resets the radio variable
 * for each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElnoRex;
using ElnoRex.Obbera330;
using Obbera.UI.Controls;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// The Bluetooth link (004 Bluetooth, 002 BTManager.exe and its pairing wizard) to the simulated
  /// instruments on the simulated radio (stubs/wcl), as the 330 driver reaches it.
  /// </summary>
  public class BluetoothTests : IDisposable
  {
    /// <summary>
    /// The address of the 330 below; the wizard test expects the connected client to use exactly
    /// this address, and the second-instrument test replaces it to build another one.
    /// </summary>
    private const string Address330 = "00:0B:CE:00:30:39";

    /// <summary>
    /// Ini text of one simulated 330 with serial 12345; tests append records or a fuel section
    /// before writing it, or insert a range line into the written file.
    /// </summary>
    private const string Instrument330 =
      "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\ncountry=1\nbluetooth=" + Address330 + "\n" +
      "[location]\nname=BOILER 1\n" +
      "[protocol]\nlocation=BOILER 1\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\n" +
      "ch1=0x0100,1,255,T flue,°C\nch2=0x0200,2,0,CO,ppm\n";

    /// <summary>
    /// Guid format N gives 32 hex digits without dashes, so each test instance gets its own
    /// instrument folder.
    /// </summary>
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ObberaBluetooth" + Guid.NewGuid().ToString("N"));

    public BluetoothTests()
    {
      Directory.CreateDirectory(m_folder);
      // The simulated instruments are read from the folder this variable names; being
      // process-wide, it holds until the next test's constructor sets it again.
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
      // Null removes the variable, so a radio is present again after the wizard test set it to
      // none.
      Environment.SetEnvironmentVariable("OBBERA_BLUETOOTH_RADIO", null);
      Obbera.Base.Log.TextLogger.LogFile = null;   // the wizard logs; an earlier test's log folder is gone
      // Removes the saved connection file, so the first connection in each test goes through the
      // wizard.
      Bluetooth.Instance.ClearConnectionCache();
    }

    public void Dispose()
    {
      // Ends every BTManager process, including one this test did not start, waiting up to 5 s for
      // each to exit, so the next test's BTManagerRuns check starts with none running.
      foreach (Process process in Process.GetProcessesByName("BTManager"))
      {
        process.Kill();
        process.WaitForExit(5000);
      }
      Bluetooth.Instance.ClearConnectionCache();
      // The recursive delete also removes the ini files the simulator updated.
      Directory.Delete(m_folder, true);
    }

    private static string ConnectionFile
    {
      // A fixed path in the user's roaming application data, shared by all tests; whether it
      // exists shows whether a connection was saved.
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EasySoft2.BtManager.Connection.tmp"); }
    }

    private static bool BTManagerRuns
    {
      // True while any process of that name runs, whoever started it.
      get { return Process.GetProcessesByName("BTManager").Length > 0; }
    }

    private string Instrument(string name, string text)
    {
      string path = Path.Combine(m_folder, name);
      File.WriteAllText(path, text);
      return path;
    }

    // A protocol of 40 records: its answer travels in blocks, each in several RFCOMM frames.
    private static string Records()
    {
      // Record i reads r<i>=<100+i>.5;<i>: i = 1 gives r1=101.5;1 and i = 40 gives r40=140.5;40,
      // the value the first test reads back as M40/Ch1.
      return string.Concat(Enumerable.Range(1, 40).Select(i => "r" + i + "=" + (100 + i) + ".5;" + i + "\n"));
    }

    // The Bluetooth API as BTManager hands it to the wizard.
    private static wcl.wclAPI Api()
    {
      wcl.wclAPI api = new wcl.wclAPI();
      api.Load();
      return api;
    }

    // Disconnect closes the link after the shutdown delay: BTManager ends.
    private static void Disconnect(Obbera330 obbera)
    {
      obbera.Disconnect();
      // Because BTManager exits only after its shutdown delay, this polls for up to 10 s instead
      // of checking once.
      Assert.True(TestEnvironment.WaitFor(() => !BTManagerRuns, 10000));
    }

    private static Obbera330 Connect330()
    {
      Obbera330 obbera = new Obbera330(2, false, 12345);
      obbera.Connect();
      return obbera;
    }

    [Fact]
    public void FirstConnectionPairsThroughTheWizardAndTheDriverReadsTheProtocols()
    {
      // The returned path is read later for what the simulator wrote back into the file.
      string state = Instrument("330.ini", Instrument330 + Records() + "[fuel]\nid=2\nname=Natural gas\n");

      // The cache was cleared in the constructor, so this connect runs the wizard, which pairs the
      // only instrument in the folder.
      Obbera330 obbera = Connect330();

      Assert.Equal(12345, int.Parse(obbera.SerialNumber));
      XmlDocument xml = new XmlDocument();
      // Single fails unless exactly one protocol is listed; M40/Ch1 is the first value of the 40th
      // record, 100 + 40 + .5 = 140.5.
      xml.LoadXml(obbera.ReadProtocol(obbera.Protocols.Cast<Protocol>().Single()));
      Assert.Equal("140.5", xml.DocumentElement.SelectSingleNode("M40/Ch1").InnerText);
      // a location with its fuel: a request in two blocks, the first acknowledged through the relay
      LocationDescr location = new LocationDescr();
      location.strLocation = "Flat 4";
      location.strName = "Brown";
      location.Fuel = "Erdgas";
      obbera.LoadLocations(new[] { location });
      // The location is stored upper-cased (Flat 4 becomes FLAT 4) and the fuel by its id 2;
      // [^\[]* keeps the match inside one ini section, since it cannot cross a '[' header.
      Assert.Matches(@"name=FLAT 4\ncustomer=Brown\n[^\[]*fuel=2", File.ReadAllText(state));
      // A successful first connection leaves the saved connection file behind.
      Assert.True(File.Exists(ConnectionFile));
      // While the wizard's link is open, the simulator marks the instrument paired in its ini
      // file.
      Assert.Contains("bluetooth_paired=1", File.ReadAllText(state));
      Disconnect(obbera);
    }

    [Fact]
    public void NextConnectionUsesTheSavedFileCloseEndsBTManagerAndClearingTheCacheBringsTheWizardBack()
    {
      string state = Instrument("330.ini", Instrument330);
      Disconnect(Connect330());
      // Once the link is closed the ini shows the instrument unpaired, yet the connection file
      // stays for the next connect.
      Assert.Contains("bluetooth_paired=0", File.ReadAllText(state));

      // a second 330 in range: the wizard would wait for the user's choice, the saved file does not
      Instrument("330b.ini", Instrument330.Replace("12345", "23456").Replace(Address330, "00:0B:CE:00:5B:A0"));
      Obbera330 obbera = Connect330();
      // Serial 12345 shows the saved address was used, not a choice between the two 330s.
      Assert.Equal(12345, int.Parse(obbera.SerialNumber));
      // Connecting through the saved file does not pair again, unlike the wizard in the first
      // test.
      Assert.Contains("bluetooth_paired=0", File.ReadAllText(state));
      Disconnect(obbera);

      // Clearing the cache through the driver deletes the connection file, so the next connect
      // would run the wizard again.
      obbera.ClearBluetoothConnectionCache();
      Assert.False(File.Exists(ConnectionFile));
    }

    [Fact]
    public void DetectIdentifiesA340AndA320ByTheirAnswerToTheProbe()
    {
      Instrument("340.ini", "[device]\nmodel=340\nserial=34567\nbluetooth=00:0B:CE:00:87:07\n");
      Instrument("320.ini", "[device]\nmodel=320\nserial=32000\nbluetooth=00:0B:CE:00:7D:00\n");

      // ProductID follows the model that answered, not the kind Detect was asked for: asked for a
      // 330, the 340 answers and is identified.
      Assert.Equal(BtConnectionResult.OK, Bluetooth.Instance.Detect(BluetoothInstrument.obbera_330));
      Assert.Equal(ProductID.obbera340, Bluetooth.Instance.ProductID);
      Assert.Equal(BtConnectionResult.OK, Bluetooth.Instance.Detect(BluetoothInstrument.obbera320));
      Assert.Equal(ProductID.obbera320, Bluetooth.Instance.ProductID);
    }

    [Fact]
    public void AnInstrumentThatNoLongerAnswersEndsInTheTimeoutAnswerAndTheLinkLostAlert()
    {
      string state = Instrument("330.ini", Instrument330);
      Obbera330 obbera = Connect330();
      // The protocol list is read while the instrument still answers.
      Protocol protocol = obbera.Protocols[0];
      // bluetooth_range=0 is inserted on the line after the address in the device section; from
      // then on the simulator no longer answers.
      File.WriteAllText(state, File.ReadAllText(state).Replace("bluetooth=" + Address330, "bluetooth=" + Address330 + "\nbluetooth_range=0"));

      // Without a reply the read runs into its timeout and ends in a DeviceException.
      Assert.Throws<DeviceException>(() => obbera.ReadProtocol(protocol));
      // The link-lost alert is a form titled Bluetooth that may appear after the read returns, so
      // it is polled for up to 2 s.
      Assert.True(TestEnvironment.WaitFor(() => Application.OpenForms.Cast<Form>().Any(form => form.Text == "Bluetooth"), 2000));
      Disconnect(obbera);
    }

    [Fact]
    public void BTManagerChecksItsArguments()
    {
      // BTManager.exe is taken from the folder of the assembly that holds Bluetooth.
      string btManager = Path.Combine(Path.GetDirectoryName(typeof(Bluetooth).Assembly.Location), "BTManager.exe");
      // Each pair is a command line and its expected exit code: no arguments gives 1; 4713, 7 and
      // the quoted connection file path give 2.
      foreach (var call in new[] { Tuple.Create("", 1), Tuple.Create("4713 7 \"" + ConnectionFile + "\"", 2) })
      {
        using (Process process = Process.Start(btManager, call.Item1))
        {
          // A BTManager that does not exit within 20 s fails the test, and Dispose then kills it.
          Assert.True(process.WaitForExit(20000));
          Assert.Equal(call.Item2, process.ExitCode);
        }
      }
    }

    [Fact]
    public void TheWizardListsTheInstrumentsOfTheNameAskedForAndSaysWhenNoneOrNoRadioIsThere()
    {
      Instrument("330.ini", Instrument330);
      // A 330 with the Bluetooth name of a 330i, and a 335; a request for a 330 must pick neither.
      Instrument("330i.ini", "[device]\nmodel=330\nserial=5\nbluetooth=00:0B:CE:00:00:05\nbluetooth_name=Obbera 330i 5\n");
      Instrument("335.ini", "[device]\nmodel=335\nserial=6\nbluetooth=00:0B:CE:00:00:06\n");

      // the only 330 (not the 330i, not the 335) is chosen, paired and connected
      using (BluetoothWizardDialog wizard = new BluetoothWizardDialog(BluetoothInstrument.obbera330, Api()))
      {
        wizard.Show();
        // After Show the wizard works on its own and ends with OK once connected, so the result is
        // polled for up to 10 s.
        Assert.True(TestEnvironment.WaitFor(() => wizard.DialogResult == DialogResult.OK, 10000));
        Assert.Equal(Address330, wizard.BluetoothClient.BluetoothParams.Address);
        Assert.Equal(wcl.wclClientState.csConnected, wizard.BluetoothClient.State);
      }

      // a 340 asked for: the one paired is out of range, so it is not listed and is unpaired
      string state340 = Instrument("340.ini", "[device]\nmodel=340\nserial=7\nbluetooth=00:0B:CE:00:00:07\nbluetooth_range=0\nbluetooth_paired=1\n");
      using (BluetoothWizardDialog wizard = new BluetoothWizardDialog(BluetoothInstrument.obbera340, Api()))
      {
        wizard.Show();
        // Single fails unless the wizard holds exactly one TInfoBox, where its status texts
        // appear.
        TInfoBox info = TestEnvironment.All<TInfoBox>(wizard).Single();
        Assert.True(TestEnvironment.WaitFor(() => info.Text.StartsWith("No instrument of the requested type"), 10000));
        // The wizard unpairs a paired instrument that is out of range.
        Assert.Contains("bluetooth_paired=0", File.ReadAllText(state340));
        TestEnvironment.All<Button>(wizard).Single(button => button.Text == "Cancel").PerformClick();
        Assert.Equal(DialogResult.Cancel, wizard.DialogResult);
      }

      // no radio in the PC
      Environment.SetEnvironmentVariable("OBBERA_BLUETOOTH_RADIO", "none");
      using (BluetoothWizardDialog wizard = new BluetoothWizardDialog(BluetoothInstrument.obbera330, Api()))
      {
        wizard.Show();
        TInfoBox info = TestEnvironment.All<TInfoBox>(wizard).Single();
        Assert.True(TestEnvironment.WaitFor(() => info.Text.StartsWith("No Bluetooth radio"), 5000));
        wizard.Close();
      }
    }
  }
}

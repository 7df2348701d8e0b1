using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using ElnoRex;
using Obbera.Base;
using Obbera.Modul.Instrument;
using Obbera.UI.Controls;
using Obbera.UI;
using Obbera.UI.Forms;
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
      "[protocol]\nfolder=2\nplace=2\nid=2\nstart=2024-03-01 10:00:00\nchannels=2305/140/-1\nvalues=4.5;4.6\n";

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

    private const string Places = "[folder]\nid=1\nname=MILLER\n[place]\nfolder=1\nid=1\nname=BOILER\n" +
      "[protocol]\nfolder=1\nplace=1\nid=1\nstart=2024-03-01 10:00:00\nchannels=2305/140/-1\nvalues=3.5;3.6\n";

    // Each read module lists the stored protocol of its instrument and reads it into the
    // database, under the customer and system of its location.
    [Theory]
    [InlineData("[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\n[location]\nname=BOILER\ncustomer=MILLER\n" +
      "[protocol]\nlocation=BOILER\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\nch1=0x0100,1,255,T flue,°C\nr1=120.5\n", 3304, "NONAME|BOILER")]
    [InlineData("[device]\nmodel=320\nserial=32000001\nfirmware=1.11\n" + Places, 3160, "MILLER|BOILER")]
    [InlineData("[device]\nmodel=324\nserial=32400001\n" + Places, 3240, "MILLER|BOILER")]
    [InlineData("[device]\nmodel=300-2018\nserial=30000001\nfirmware=1.20\n" + Places, 3040, "-|BOILER")]
    public void ReadModulReadsTheProtocolOfItsInstrument(string state, int modulIndex, string customerSystem)
    {
      Instrument("t.ini", state);
      Database database = Start(ProgramType.EasyHeat, modulIndex);
      WaitForList(1);
      ReadChecked(0);
      Assert.Equal(customerSystem, Query(database, "SELECT Customer.LastName, System.SystemIDShown FROM Measurement, System, Customer WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID").Single());
      Assert.True(File.Exists(Path.Combine(m_env.Folder, "M00000001.XML")));
    }

    // The read module of a 330 (first generation) over Bluetooth (Obbera330.Connection 2): through
    // BTManager and the simulated radio, which pairs it; leaving the module ends BTManager.
    [Fact]
    public void ReadModulReadsA330OverBluetooth()
    {
      Instrument("t.ini", "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\nbluetooth=00:0B:CE:00:30:39\n[location]\nname=BOILER\n" +
        "[protocol]\nlocation=BOILER\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\nch1=0x0100,1,255,T flue,°C\nr1=120.5\n");
      Environment.SetEnvironmentVariable("OBBERA_BLUETOOTH_RADIO", null);
      Bluetooth.Instance.ClearConnectionCache();
      new Config(m_env.OpenDatabase()).setValue("Obbera330.Connection", "2");
      Database database = Start(ProgramType.EasyHeat, 3304);
      WaitForList(1);
      ReadChecked(0);
      Assert.Equal("BOILER", Query(database, "SELECT System.SystemIDShown FROM Measurement, System WHERE Measurement.SystemID = System.SystemID").Single());
      Assert.Contains("bluetooth_paired=", State("t.ini"));
      // leaving the module: the driver's Disconnect closes the link after the shutdown delay, BTManager ends
      Action leave = () =>
      {
        Assert.True(m_window.Open(1));
        Assert.True(WaitFor(() => System.Diagnostics.Process.GetProcessesByName("BTManager").Length == 0, 10000));
      };
      leave();
      // back in the module: BTManager reconnects through the saved connection, and the link stays up
      Assert.True(m_window.Open(3304));
      WaitForList(1);
      WaitFor(() => false, 2500);
      ReadChecked(0);
      Assert.Equal(2, Query(database, "SELECT MeasurementID FROM Measurement").Count);
      leave();
      Bluetooth.Instance.ClearConnectionCache();
    }

    // An unnamed folder and place of the 300-2018 are new: reading gives them the program's IDs
    // and writes these back to the instrument, once for all protocols of the place.
    [Fact]
    public void Read300_2018GivesNewFoldersAndLocationsTheProgramsIDs()
    {
      Instrument("t.ini", "[device]\nmodel=300-2018\nserial=30000001\nfirmware=1.20\n" + Places.Replace("MILLER", "----").Replace("BOILER", "----") +
        "[protocol]\nfolder=1\nplace=1\nid=2\nstart=2024-03-01 11:00:00\nchannels=2305/140/-1\nvalues=3.7\n");
      Database database = Start(ProgramType.EasyHeat, 3040);
      WaitForList(2);
      ReadChecked(0, 1);
      Assert.Equal(new[] { "1|1" }, Query(database, "SELECT COUNT(*), (SELECT COUNT(*) FROM System) FROM Customer WHERE LastName = '-'"));
      string[] ids = Query(database, "SELECT DISTINCT Customer.CustomerIDShown, System.SystemIDShown FROM Measurement, System, Customer WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID").Single().Split('|');
      Assert.DoesNotContain("-", ids[0] + ids[1]);
      Assert.Matches("\\[folder\\]\nid=1\nname=" + ids[0] + "\n[^\\[]*\\[place\\]\nfolder=1\nid=1\n[^\\[]*name=" + ids[1] + "\n", State("t.ini"));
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
      Assert.Equal("$% O2$% CO2$", new Config(database).AvailableChannels);
      // Protocols measured at the same time stay apart (no combining in these modules).
      Assert.DoesNotContain(m_env.Messages, m => m.Contains("Combine"));
      Assert.Equal(new[] { "MILLER|BOILER", "SMITH|HEATER" },
        Query(database, "SELECT Customer.CustomerIDShown, System.SystemIDShown FROM Measurement, System, Customer WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID ORDER BY Measurement.MeasurementID"));
    }

    private void WaitForList(int count)
    {
      Assert.True(WaitFor(() => List().Visible && List().Items.Count == count, 10000), All<TInfoBox>(m_window.ModulPanel).First().Text);
    }

    private void ReadChecked(params int[] rows)
    {
      foreach (int row in rows)
        List().Items[row].Checked = true;
      Click("Read selected");
      Assert.True(WaitFor(() => rows.All(r => List().Items[r].SubItems[16].Text == "Read"), 10000), string.Join(";", m_env.Messages) + "/" + string.Join(";", List().Items.Cast<ListViewItem>().Select(i => i.SubItems[16].Text)));
    }

    // A location whose data differ from the stored system: the update question, and Yes writes
    // the instrument's data into the system and its customer.
    [Fact]
    public void ReadAsksToUpdateAStoredSystemWhoseLocationDataDiffer()
    {
      Instrument("t330.ini", T330_2010);
      Database database = m_env.OpenDatabase();
      FieldList customer = new FieldList();
      customer.AddField("CustomerIDShown", "MILLER");
      customer.AddField("LastName", "MILLER");
      customer.AddField("City", "Old Town");
      Assert.Equal(DatabaseError.NoError, new Customer(database).Insert(ProgramType.EasyHeat, customer));
      FieldList system = new FieldList();
      system.AddField("CustomerID", customer.GetField("CustomerID"));
      system.AddField("SystemIDShown", "BOILER");
      system.AddField("City", "Old Town");
      system.AddField("OwnerAddress", "1");
      Assert.Equal(DatabaseError.NoError, new DalmeRex.HeatingSystem(database).Insert(system));
      Start(ProgramType.EasyHeat, 3304);
      WaitForList(2);
      ReadChecked(0);
      Assert.Contains(m_env.Messages, m => m.Contains("\"MILLER/BOILER\""));
      Assert.Equal("Town|Town|" + system.GetField("SystemID"), Query(database, "SELECT System.City, Customer.City, Measurement.SystemID FROM Measurement, System, Customer WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID").Single());
    }

    // Save as location: every checked protocol goes to the system chosen in the dialog.
    [Fact]
    public void SaveAsLocationReadsTheCheckedProtocolsIntoTheChosenSystem()
    {
      Instrument("t330.ini", T330_2010);
      Database database = m_env.OpenDatabase();
      FieldList customer = new FieldList();
      customer.AddField("LastName", "Brown");
      new Customer(database).Insert(ProgramType.EasyHeat, customer);
      FieldList system = new FieldList();
      system.AddField("CustomerID", customer.GetField("CustomerID"));
      system.AddField("SystemIDShown", "77");
      new DalmeRex.HeatingSystem(database).Insert(system);
      Start(ProgramType.EasyHeat, 3304);
      WaitForList(2);
      List().Items[0].Checked = List().Items[1].Checked = true;
      WithDialog<SearchLocationDialog>(() => Click("Save as location"), ChooseTheFirstListed);
      Assert.True(WaitFor(() => List().Items.Cast<ListViewItem>().All(i => i.SubItems[16].Text == "Read"), 10000));
      Assert.Equal(new[] { system.GetField("SystemID"), system.GetField("SystemID") }, Query(database, "SELECT SystemID FROM Measurement"));
      Assert.Single(Query(database, "SELECT * FROM System"));
    }

    // Delete removes the checked protocol from the instrument; View measurement links to the
    // measurement module, which this build does not hold.
    [Fact]
    public void DeleteRemovesTheProtocolFromTheInstrumentAndViewLinksToTheMeasurement()
    {
      Instrument("t330.ini", T330_2010);
      Start(ProgramType.EasyHeat, 3304);
      WaitForList(2);
      ReadChecked(1);
      List().Items[1].Selected = true;
      Application.DoEvents();
      Click("View measurement");
      Assert.True(WaitFor(() => m_env.Messages.Any(m => m.Contains("142")), 2000));
      List().Items[1].Checked = true;
      Click("Delete");
      Assert.DoesNotContain("place=2\nid=2\nstart", State("t330.ini"));
      Assert.Contains("place=1\nid=1\nstart", State("t330.ini"));
      Assert.Equal("* Deleted *", List().Items[1].SubItems[7].Text);
    }

    // Customer MILLER with the systems BOILER and ATTIC, customer SMITH with HEATER.
    private Database StoreSystems(string fuel = "")
    {
      Database database = m_env.OpenDatabase();
      foreach (string customerSystems in new[] { "MILLER,BOILER,ATTIC", "SMITH,HEATER" })
      {
        string[] names = customerSystems.Split(',');
        FieldList customer = new FieldList();
        customer.AddField("CustomerIDShown", names[0]);
        customer.AddField("LastName", names[0]);
        new Customer(database).Insert(ProgramType.EasyHeat, customer);
        foreach (string name in names.Skip(1))
        {
          FieldList system = new FieldList();
          system.AddField("CustomerID", customer.GetField("CustomerID"));
          system.AddField("SystemIDShown", name);
          system.AddField("Identifier", name.ToLower());
          system.AddField("Street", "Main Street 1");
          system.AddField("FurnaceFuel", fuel);
          new DalmeRex.HeatingSystem(database).Insert(system);
        }
      }
      return database;
    }

    // Searches the systems of the customer ID, checks them all and adds them to the instrument.
    private void AddLocations(string customerID)
    {
      All<TTextBox>(m_window.ModulPanel).First().Text = customerID;
      Click("Search");
      foreach (ListViewItem item in List(0).Items)
        item.Checked = true;
      Click("Add location");
    }

    // Each load module: the systems found by the filter go into the instrument, the one it holds
    // already is changed rather than added.
    [Theory]
    [InlineData("model=330-2010\nserial=12345678", ProgramType.EasyHeat, 3303)]
    [InlineData("model=320\nserial=32000001", ProgramType.EasyHeat, 3161)]
    [InlineData("model=324\nserial=32400001", ProgramType.Basic, 3181)]
    [InlineData("model=300-2018\nserial=30000001", ProgramType.EasyHeat, 3041)]
    public void LoadModulAddsTheFoundSystemsToItsInstrument(string device, ProgramType programType, int modulIndex)
    {
      Instrument("t.ini", "[device]\n" + device + "\n[folder]\nid=1\nname=MILLER\n[place]\nfolder=1\nid=1\nname=BOILER\n");
      StoreSystems();
      Start(programType, modulIndex);
      Assert.True(WaitFor(() => List(1).Visible && List(1).Items.Count == 1, 10000), All<TInfoBox>(m_window.ModulPanel).First().Text);
      AddLocations("MILLER");
      Assert.Equal(2, List(0).Items.Count);
      string state = State("t.ini");
      Assert.Contains("name=ATTIC", state);
      Assert.Single(System.Text.RegularExpressions.Regex.Matches(state, "name=BOILER"));
      Assert.DoesNotContain("HEATER", state);
      Assert.Equal(2, List(1).Items.Count);
    }

    private void WaitForDeviceList(int count)
    {
      Assert.True(WaitFor(() => List(1).Visible && List(1).Items.Count == count, 10000), All<TInfoBox>(m_window.ModulPanel).First().Text);
    }

    // Delete location removes the checked location from the instrument.
    [Fact]
    public void DeleteLocationRemovesItFromTheInstrument()
    {
      Instrument("t330.ini", T330_2010);
      Start(ProgramType.EasyHeat, 3303);
      WaitForDeviceList(2);
      List(1).Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == "HEATER").Checked = true;
      Click("Delete location");
      Assert.Single(List(1).Items);
      Assert.DoesNotContain("name=HEATER", State("t330.ini"));
      Assert.Contains("name=BOILER", State("t330.ini"));
    }

    // A location added after a delete gets an id of its own, so a later delete removes the
    // checked location and no other.
    [Fact]
    public void DeleteLocationAfterAnAddRemovesTheCheckedLocation()
    {
      Instrument("t330.ini", T330_2010 + "[place]\nfolder=2\nid=3\nname=CELLAR\n");
      StoreSystems();
      Start(ProgramType.EasyHeat, 3303);
      WaitForDeviceList(3);
      List(1).Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == "HEATER").Checked = true;
      Click("Delete location");
      AddLocations("MILLER");
      WaitForDeviceList(3);
      foreach (ListViewItem item in List(1).Items)
        item.Checked = item.SubItems[4].Text == "ATTIC";
      Click("Delete location");
      Assert.Equal(new[] { "name=BOILER", "name=CELLAR" }, System.Text.RegularExpressions.Regex.Matches(State("t330.ini"), "name=[A-Z]+\\b").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).Where(n => n != "name=MILLER" && n != "name=SMITH"));
    }

    // A 330 of the first generation keeps no folders: locations changed or added in this visit
    // are deleted from it as well.
    [Fact]
    public void DeleteLocationRemovesFromA330TheLocationsLoadedInThisVisit()
    {
      Instrument("t330.ini", "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\n[location]\nname=BOILER\n[location]\nname=CELLAR\n");
      StoreSystems();
      Start(ProgramType.EasyHeat, 3303);
      WaitForDeviceList(2);
      AddLocations("MILLER");
      WaitForDeviceList(3);
      foreach (ListViewItem item in List(1).Items)
        item.Checked = item.SubItems[4].Text != "CELLAR";
      Click("Delete location");
      Assert.Empty(m_env.Messages.Skip(1));
      Assert.Equal(new[] { "name=CELLAR" }, System.Text.RegularExpressions.Regex.Matches(State("t330.ini"), "name=\\w+").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value));
    }

    // On the 324, Activate measuring place makes the checked location the active one; the marker
    // stays on it when another location is deleted.
    [Fact]
    public void ActivateMeasuringPlaceSetsTheActiveLocationOfThe324()
    {
      Instrument("t324.ini", "[device]\nmodel=324\nserial=32400001\nactivefolder=1\nactiveplace=1\n[folder]\nid=1\nname=MILLER\n[place]\nfolder=1\nid=1\nname=BOILER\n" +
        "[place]\nfolder=1\nid=2\nname=ATTIC\n[place]\nfolder=1\nid=3\nname=CELLAR\n");
      Start(ProgramType.Basic, 3181);
      WaitForDeviceList(3);
      Func<string, ListViewItem> place = name => List(1).Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == name);
      place("ATTIC").Checked = true;
      Click("Activate measuring place");
      Assert.Contains("activeplace=2", State("t324.ini"));
      place("ATTIC").Checked = false;
      place("CELLAR").Checked = true;
      Click("Delete location");
      Assert.Equal(new[] { "BOILER|", "ATTIC|*" }, List(1).Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text + "|" + i.SubItems[2].Text));
    }

    // A fuel the 335 does not know: the fuel chosen from the instrument's list is loaded and, on
    // Yes, stored in the system.
    [Fact]
    public void LoadAsksForAFuelTheInstrumentKnows()
    {
      Instrument("t330.ini", "[device]\nmodel=335\nserial=23456\nfirmware=2.04\ntype=4\n[fuel]\nid=2\nname=Natural gas\n[fuel]\nid=3\nname=Oil\n");
      Database database = StoreSystems("Coal");
      Start(ProgramType.Professional, 3303);
      WaitForDeviceList(0);
      WithDialog<SelectFromListDialog>(() => AddLocations("SMITH"), dialog => All<ListBox>(dialog).Single().SelectedItem = "Oil");
      Assert.Contains("name=HEATER", State("t330.ini"));
      Assert.Contains("Store the chosen fuel in the system too?", m_env.Messages);
      Assert.Equal(new[] { "Coal", "Coal", "Oil" }, Query(database, "SELECT FurnaceFuel FROM System ORDER BY FurnaceFuel"));
    }

    // Without an instrument the module says so in its info box and offers the configuration;
    // it connects once one is attached.
    [Fact]
    public void WithoutAnInstrumentTheInfoBoxShowsAndTheModulRetries()
    {
      Start(ProgramType.EasyHeat, 3304);
      TInfoBox infoBox = All<TInfoBox>(m_window.ModulPanel).Single();
      Assert.True(WaitFor(() => infoBox.Text != "Connect the instrument and switch it on.", 5000));
      Assert.Equal("No instrument answers on this connection. Connect the instrument and switch it on.", infoBox.Text);
      Assert.True(infoBox.Visible && infoBox.ShowButton && !List().Visible);
      Instrument("t330.ini", T330_2010);
      WaitForList(2);
      Assert.False(infoBox.Visible);
    }

    // A full instrument takes no new location: the module's message.
    [Fact]
    public void LoadStopsAtAFullInstrument()
    {
      string locations = string.Concat(Enumerable.Range(1, 200).Select(i => "[location]\nname=L" + i + "\n"));
      Instrument("t330.ini", "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\n" + locations);
      StoreSystems();
      Start(ProgramType.EasyHeat, 3303);
      WaitForDeviceList(200);
      AddLocations("SMITH");
      Assert.Equal(new[] { "The instrument is full: no more locations fit." }, m_env.Messages);
      Assert.DoesNotContain("HEATER", State("t330.ini"));
    }

    // Deleting a location the instrument no longer holds ends in the module's message.
    [Fact]
    public void DeleteReportsALocationTheInstrumentNoLongerHolds()
    {
      Instrument("t330.ini", T330_2010);
      Start(ProgramType.EasyHeat, 3303);
      WaitForDeviceList(2);
      Instrument("t330.ini", T330_2010.Replace("[place]\nfolder=2\nid=2\nname=HEATER\n", ""));
      List(1).Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == "HEATER").Checked = true;
      Click("Delete location");
      Assert.Equal(2, m_env.Messages.Count);
      Assert.StartsWith("The locations could not be deleted from the instrument.", m_env.Messages[1]);
    }

    // The update question's comparison: changed fields of the location go to the system, and
    // to the customer too where the system has the owner's address; equal fields and the keys
    // stay out.
    [Fact]
    public void TheUpdateComparisonMarksChangedFieldsForSystemAndOwner()
    {
      Instrument("t330.ini", T330_2010);
      Start(ProgramType.EasyHeat, 3304);
      WaitForList(2);
      ReadDevice modul = (ReadDevice)m_window.ActualModul;
      LocationDescr location = new LocationDescr { strFolder = "MILLER", strLocation = "BOILER", strRoad = "New Road 5", strCity = "Town" };
      foreach (string owner in new[] { "1", "0" })
      {
        FieldList system = new FieldList();
        system.AddField("SystemID", "7");
        system.AddField("OwnerAddress", owner);
        system.AddField("Street", "Old Road 1");
        system.AddField("City", "Town");
        FieldList customer = new FieldList();
        customer.AddField("CustomerID", "3");
        customer.AddField("Street", "Old Road 1");
        FieldList systemUpdate, customerUpdate;
        modul.CheckIfHeatingSystemNeedsToBeUpdated(location, system, customer, out systemUpdate, out customerUpdate);
        Assert.Equal("New Road 5|7", systemUpdate.GetField("Street") + "|" + systemUpdate.GetField("SystemID"));
        Assert.False(systemUpdate.IsAvailable("City"));
        Assert.Equal(owner == "1" ? "New Road 5|3" : "|3", customerUpdate.GetField("Street") + "|" + customerUpdate.GetField("CustomerID"));
      }
    }

    // The modules in the module list: by edition, and the Config flag of their instrument.
    [Theory]
    [InlineData(ProgramType.EasyHeat, "", "3040 3041 3160 3161 3240 3303 3304")]
    [InlineData(ProgramType.Basic, "", "3040 3041 3181 3303 3304")]
    [InlineData(ProgramType.Service, "IsObbera330", "3040 3041")]
    public void TheModulListHoldsTheModulsOfTheEditionsInstruments(ProgramType programType, string offFlag, string indexes)
    {
      Database database = m_env.OpenDatabase();
      if (offFlag.Length > 0)
        new Config(database).setValue(offFlag, "0");
      using (MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS))
        Assert.Equal(indexes, string.Join(" ", window.Moduls.Where(m => m.GetType().Namespace == "Obbera.Modul.Instrument").Select(m => m.GetIndex())));
    }

    // A location without a folder is found again by its shown ID alone: reading its protocol
    // twice gives two measurements of one system.
    [Fact]
    public void ALocationWithoutFolderIsFoundAgainByItsShownID()
    {
      Instrument("t330.ini", "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\n[location]\nname=BOILER\n" +
        "[protocol]\nlocation=BOILER\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\nch1=0x0100,1,255,T flue,°C\nr1=120.5\n");
      Database database = Start(ProgramType.EasyHeat, 3304);
      WaitForList(1);
      ReadChecked(0);
      List().Items[0].SubItems[16].Text = string.Empty;
      ReadChecked(0);
      Assert.Equal(2, Query(database, "SELECT * FROM Measurement").Count);
      Assert.Equal("BOILER|0", Query(database, "SELECT System.SystemIDShown, Customer.CustomerIDShown FROM System, Customer WHERE System.CustomerID = Customer.CustomerID").Single());
    }
  }
}

/*
 * Exercises the 330-family and 312 drivers against instrument files written into a fresh temporary
 * folder, one file per simulated instrument. Each test builds a file from the device and memory
 * constants and connects through a helper or a constructor with a port. It then checks identity,
 * protocols, locations, settings or sensors, and often rereads the file after disposal to see what
 * the driver wrote back. The constructor and Dispose bracket every test, so no file outlives its
 * test. The last two tests work on frame building and unit conversion without any file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ElnoRex;
using ElnoRex.Obbera312;
using ElnoRex.Obbera330;
using ElnoRex.Obbera330General;
using Obbera.Base.Communication;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// The drivers of the first generation (014 Obbera330, 005 Obbera312) against the simulated
  /// instruments of stubs/instruments, through the USB and serial stand-ins, as 008 and 009 call them.
  /// </summary>
  public class Obbera330And312DriverTests : IDisposable
  {
    /// <summary>
    /// Connect330 asks for serial 12345. com=3 is the port the serial-port test sets. type=2 and
    /// country=1 come back as the name suffix "-2" and as CountryVersion.D.
    /// </summary>
    private const string Device330 = "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\ncountry=1\ncom=3\n";

    /// <summary>
    /// Two locations and two protocols. Row values are separated by ';' in channel order. The first
    /// protocol's third row keeps "-" as a literal value.
    /// </summary>
    private const string Memory330 =
      "[location]\nname=BOILER 1\ncustomer=Miller\nroad=Main Street 1\nzip=12345\ncity=Town\n" +
      "[location]\nname=BOILER 2\ncustomer=Smith\n" +
      "[protocol]\nlocation=BOILER 1\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\n" +
      "ch1=0x0100,1,255,T flue,°C\nch2=0x0200,2,0,CO,ppm\nr1=120.5;15\nr2=121.0;17\nr3=-;18\n" +
      "[protocol]\nlocation=BOILER 2\nstart=2024-03-02 09:00:00\ninterval=1000\ntype=1\nch1=0x0200,2,0,CO,ppm\nr1=5\n";

    /// <summary>
    /// There is no com line, so a 335 is reached by serial 23456 or, with irda=1 appended, on port
    /// 1.
    /// </summary>
    private const string Device335 = "[device]\nmodel=335\nserial=23456\nfirmware=2.04\ntype=4\n";

    /// <summary>
    /// Folder F1 carries the customer data, and the location and protocol point at it by its
    /// number. So the listed protocol's location shows the folder's customer. Two rows at 1000 ms
    /// end one second after the start.
    /// </summary>
    private const string Memory335 =
      "[folder]\nnumber=F1\ncustomer=Miller\nroad=Main Street 1\nzip=12345\ncity=Town\n" +
      "[location]\nfolder=F1\nname=BOILER\n" +
      "[protocol]\nfolder=F1\nlocation=BOILER\nstart=2024-04-01 08:00:00\ninterval=1000\ntype=0\n" +
      "ch1=0x0300,3,254,O2,%\nch2=0x0100,1,255,T flue,°C\nch3=0x0200,2,0,CO,ppm\nch4=0x0400,3,255,CO2,%\n" +
      "r1=3.5;120;10;9.1\nr2=3.25;121;12;9.3\n";

    /// <summary>
    /// com=5 makes the 312 answer on port 5, the port on which the 330 driver is expected to fail.
    /// </summary>
    private const string Device312 = "[device]\nmodel=312\nserial=345\nfirmware=2.1A\ncom=5\n";

    /// <summary>
    /// Uses cycle where the 330 uses interval. The twelfth field of the leak line is what
    /// ReadProtocol reports as LeakageRate.
    /// </summary>
    private const string Memory312 =
      "[location]\nname=HOUSE\n" +
      "[protocol]\nlocation=HOUSE\nstart=2024-05-01 12:00:00\ncycle=1000\nch1=0x3E,254\nch2=0x3E,254\n" +
      "r1=1.5;2.25\nr2=1.75;2.5\n" +
      "leak=1,0,60,300,980,20,5,21.5,21.25,0.25,1,0.12,62,254\n";

    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ObberaInstruments" + Guid.NewGuid().ToString("N"));

    public Obbera330And312DriverTests()
    {
      Directory.CreateDirectory(m_folder);
      // The variable is process-wide. xUnit does not run tests of one class in parallel, so the
      // value set here holds for the whole test.
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    public void Dispose()
    {
      // The recursive delete also removes whatever the driver wrote back into the folder.
      Directory.Delete(m_folder, true);
    }

    private string Instrument(string name, string text)
    {
      string path = Path.Combine(m_folder, name);
      // Writing the same name again overwrites the file, which the 312 protocol test uses to swap
      // instruments mid-test.
      File.WriteAllText(path, text);
      return path;
    }

    private static Obbera330 Connect330(int serialNumber)
    {
      // With serial 12345 or 23456 this finds the matching file. With 99999 no file matches and
      // Connect throws.
      Obbera330 obbera = new Obbera330(0, false, serialNumber);
      obbera.Connect();
      return obbera;
    }

    private static Obbera312 Connect312(int port)
    {
      Obbera312 obbera = new Obbera312(port);
      obbera.Connect();
      return obbera;
    }

    private static LocationDescr Location(string folder, string name, string customer)
    {
      LocationDescr location = new LocationDescr();
      // The customer goes into strName, not strLocation. Road, ZIP and city are fixed so that
      // tests vary only the fields they check.
      location.strFolder = folder;
      location.strLocation = name;
      location.strName = customer;
      location.strRoad = "Road 5";
      location.strZIP = "54321";
      location.strCity = "City";
      return location;
    }

    [Fact]
    public void A330OverUsbIsIdentified()
    {
      string path = Instrument("a330.ini", Device330 + Memory330);
      using (Obbera330 obbera = Connect330(12345))
      {
        // IsAlive succeeds while the instrument file exists. Deleting it below makes the same call
        // throw.
        obbera.IsAlive();
        Assert.Equal("obbera 330-2", obbera.Name);
        // The serial is zero-padded to eight digits: 12345 becomes "00012345".
        Assert.Equal("00012345", obbera.SerialNumber);
        Assert.Equal("1.31", obbera.FirmwareVersion);
        Assert.Equal(DeviceType.Obbera330, obbera.DeviceType);
        Assert.Equal(CountryVersion.D, obbera.CountryVersion);
        Assert.Equal(Obbera330Family.CLASSIC, obbera.Obbera330Family);

        File.Delete(path);      // unplugged
        Assert.Throws<DeviceException>(() => obbera.IsAlive());
      }
    }

    [Fact]
    public void A330OverTheSerialPortIsIdentified()
    {
      // The constructor passes 0 as serial, so seeing 777 back shows that the serial-port route
      // reads the serial from the file.
      Instrument("a330.ini", Device330.Replace("serial=12345", "serial=777"));
      using (Obbera330 obbera = new Obbera330(3, false, 0))
      {
        obbera.SerialPort = 3;
        obbera.Connect();
        Assert.Equal("00000777", obbera.SerialNumber);
      }
    }

    [Fact]
    public void A335OverIrDAGivesItsProtocol()
    {
      // Appending irda=1 and connecting on port 1 takes the 335 through the IrDA route.
      Instrument("a335.ini", Device335 + "irda=1\n" + Memory335);
      using (Obbera330 obbera = new Obbera330(1, false, 0))
      {
        obbera.Connect();
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(obbera.Protocols[0]));
        // M2/Ch4 is the fourth value of the second row in Memory335.
        Assert.Equal("9.3", xml.DocumentElement.SelectSingleNode("M2/Ch4").InnerText);
      }
    }

    [Fact]
    public void AMissingInstrumentOrA312EndsInTheDriversError()
    {
      Instrument("a330.ini", Device330);
      Instrument("b312.ini", Device312);
      // No instrument file carries serial 99999.
      Assert.Throws<DeviceException>(() => Connect330(99999));
      using (Obbera330 obbera = new Obbera330(3, false, 0))
      {
        // Port 5 matches only the 312 file's com=5, which the 330 driver must reject.
        obbera.SerialPort = 5;
        Assert.Throws<DeviceException>(() => obbera.Connect());
      }
    }

    [Fact]
    public void ProtocolsOfA330AreListedReadAndDeleted()
    {
      string path = Instrument("a330.ini", Device330 + Memory330);
      using (Obbera330 obbera = Connect330(12345))
      {
        Protocols protocols = obbera.Protocols;
        Assert.Equal(2, protocols.Count);
        Assert.Equal("BOILER 1", protocols[0].Location.strLocation);
        Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), protocols[0].StartTime);
        // The end time is the start plus (3 rows − 1) × 2000 ms = 4 s.
        Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 4), protocols[0].EndTime);
        // type=0 in the file is reported as Type 3000.
        Assert.Equal(3000, protocols[0].Type);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(protocols[0]));
        Assert.Equal("°C", xml.DocumentElement.SelectSingleNode("ChannelInfo1/Unit").InnerText);
        // The value keeps its written text "121.0" rather than being reformatted.
        Assert.Equal("121.0", xml.DocumentElement.SelectSingleNode("M2/Ch1").InnerText);
        Assert.Equal("-", xml.DocumentElement.SelectSingleNode("M3/Ch1").InnerText);
        Assert.Equal("18", xml.DocumentElement.SelectSingleNode("M3/Ch2").InnerText);

        // Deleting the first protocol leaves only the second, and its start text disappears from
        // the file.
        obbera.DeleteProtocol(protocols[0]);
        Assert.Equal("BOILER 2", obbera.Protocols.Cast<Protocol>().Single().Location.strLocation);
      }
      Assert.DoesNotContain("2024-03-01", File.ReadAllText(path));
    }

    [Fact]
    public void ProtocolsOfA335AreListedByFolderReadAndDeleted()
    {
      string path = Instrument("a335.ini", Device335 + Memory335);
      using (Obbera330 obbera = Connect330(23456))
      {
        // Unlike the 330, the 335 gets no type suffix in its name even though the file has type=4.
        Assert.Equal("obbera 335", obbera.Name);
        Protocol protocol = obbera.Protocols.Cast<Protocol>().Single();
        Assert.Equal("F1", protocol.Location.strFolder);
        Assert.Equal("Miller", protocol.Location.strName);
        Assert.Equal(new DateTime(2024, 4, 1, 8, 0, 1), protocol.EndTime);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(protocol));
        // Channels counts the four ch lines of the protocol.
        Assert.Equal("4", xml.DocumentElement.SelectSingleNode("Channels").InnerText);
        Assert.Equal("3.25", xml.DocumentElement.SelectSingleNode("M2/Ch1").InnerText);
        Assert.Equal("9.3", xml.DocumentElement.SelectSingleNode("M2/Ch4").InnerText);

        obbera.DeleteProtocol(protocol);
        Assert.Empty(obbera.Protocols);
      }
      // Deleting the only protocol removes its whole section from the file.
      Assert.DoesNotContain("[protocol]", File.ReadAllText(path));
    }

    [Fact]
    public void LocationsOfA330AreLoadedChangedAndRemoved()
    {
      string path = Instrument("a330.ini", Device330 + Memory330 + "[fuel]\nid=2\nname=Natural gas\n");
      using (Obbera330 obbera = Connect330(12345))
      {
        Assert.Equal(200, obbera.MaxAllowedLocations);
        Assert.Equal(new[] { "BOILER 1", "BOILER 2" }, obbera.GetAllLocations().Select(l => l.strLocation));

        LocationDescr withFuel = Location("", "Flat 4", "Brown");
        withFuel.Fuel = "Erdgas";
        // Loaded locations are appended after the existing ones, with their names uppercased:
        // "Flat 3" becomes "FLAT 3".
        obbera.LoadLocations(new[] { Location("", "Flat 3", "Jones"), withFuel });
        LocationDescr changed = Location("", "BOILER 2", "Smith");
        changed.strRoad = "New Road 9";
        // The change is matched by location name, so only the road of BOILER 2 changes.
        obbera.ChangeLocation(changed);
        obbera.RemoveLocations(new[] { "BOILER 1" });

        LocationDescr[] locations = obbera.GetAllLocations();
        // The surviving original location comes first, then the loaded ones in the order they were
        // given.
        Assert.Equal(new[] { "BOILER 2", "FLAT 3", "FLAT 4" }, locations.Select(l => l.strLocation));
        Assert.Equal("New Road 9", locations[0].strRoad);
        Assert.Equal("Jones", locations[1].strName);
      }
      // [^\[]* stops at the next section header, so fuel=2 must lie inside FLAT 4's own section. 2
      // is the id of the only [fuel] section in the file.
      Assert.Matches(@"name=FLAT 4\ncustomer=Brown\n[^\[]*fuel=2", File.ReadAllText(path));
    }

    [Fact]
    public void LocationsOfA335AreLoadedIntoFolders()
    {
      Instrument("a335.ini", Device335 + Memory335);
      using (Obbera330 obbera = Connect330(23456))
      {
        LocationDescr location = Location("F2", "Hall", "Baker");
        // Cross-section and pitot fields must survive the round trip into folder F2. Floats are
        // compared to three decimals.
        location.CrossSectionType = 1;
        location.CrossDimA = 0.25f;
        location.PitotFactor = 0.9f;
        obbera.LoadLocations(new[] { location });

        LocationDescr loaded = obbera.GetAllLocations().Single(l => l.strFolder == "F2");
        Assert.Equal("HALL", loaded.strLocation);
        Assert.Equal("Baker", loaded.strName);
        Assert.Equal(1, loaded.CrossSectionType);
        Assert.Equal(0.25f, loaded.CrossDimA, 3);
        Assert.Equal(0.9f, loaded.PitotFactor, 3);
      }
    }

    [Fact]
    public void PrintTextsOfA330AreReadAndWritten()
    {
      string path = Instrument("a330.ini", Device330 + "[print]\nhead1=Heating Ltd\nhead2=Street 1\nhead3=Town\nfoot=Thank you\n");
      using (Obbera330 obbera = Connect330(12345))
      {
        // The four texts are head1 to head3 and foot. Indices start at 0, so index 1 returns
        // head2.
        Assert.Equal(4, obbera.GetPrintTextNumber());
        Assert.Equal("Street 1", obbera.GetPrintText(1));
        obbera.SetPrintText(2, "Village");
        obbera.SetPrintText(3, "Goodbye");
        Assert.Equal("Village", obbera.GetPrintText(2));
        Assert.Equal("Goodbye", obbera.GetPrintText(3));
      }
      // Index 2 was stored as head3 in the file.
      Assert.Contains("head3=Village", File.ReadAllText(path));
    }

    [Fact]
    public void SensorsAndReferencesOfA330AreReadAndSet()
    {
      // The cutoff of 4000 lies between min 100 and max 8000 and is reported as fActual.
      Instrument("a330.ini", Device330 + "o2ref=3\nno2add=5\n[sensor]\ncell=2\nident=0x0200\nmin=100\ncutoff=4000\nmax=8000\n");
      using (Obbera330 obbera = Connect330(12345))
      {
        SensorData sensor = obbera.GetSensorData().Single();
        Assert.Equal(4000f, sensor.fActual);
        obbera.SetSensorCutOff(0, sensor.cellType, sensor.iOutIdent, 2500f);
        Assert.Equal(2500f, obbera.GetSensorData()[0].fActual);
        // 9000 is above max 8000, so the driver refuses it.
        Assert.Throws<DeviceException>(() => obbera.SetSensorCutOff(0, sensor.cellType, sensor.iOutIdent, 9000f));

        Assert.Equal(3f, obbera.O2Reference);
        obbera.O2Reference = 8f;
        obbera.NO2Add = 7.5f;
        Assert.Equal(8f, obbera.O2Reference);
        Assert.Equal(7.5f, obbera.NO2Add);
        Assert.True(obbera.IsNO2AdditionUsefull());
      }
    }

    [Theory]
    [InlineData("335")]
    [InlineData("340")]
    public void CalibrationHistoryOfA335And340IsRead(string model)
    {
      // Both models read the same a335.ini with only the model line replaced, and both connect by
      // serial 23456.
      Instrument("a335.ini", Device335.Replace("model=335", "model=" + model) +
        "[sensor]\ncell=3\nident=0x0300\nserial=4711\ncalibrated=2022-12-01\nppmh_max=5000\nppmh_used=1000\ncal1=2023-01-10,20.9,21,100,1\ncal2=2024-02-20,20.5,20.9,125,2\n");
      using (Obbera330 obbera = Connect330(23456))
      {
        SensorCalData sensor = obbera.GetCalibrationData().Single();
        Assert.Equal((CellTypes)3, sensor.CellType);
        Assert.Equal(new DateTime(2024, 2, 20), sensor.Calibrations.Last().Date);
        Assert.Equal(0.8f, sensor.Calibrations.Last().NachKalfaktor, 3);
        // The serial, calibrated and ppmh_used lines are checked only for the 340.
        if (model == "340")
        {
          Assert.Equal(4711u, sensor.SerialNumber);
          Assert.Equal(new DateTime(2022, 12, 1), sensor.OriginalCalibrationDate);
          Assert.Equal(1000f, sensor.fPPMHoursActual);
        }
      }
    }

    [Fact]
    public void LiveValuesAndFuelOfA330AreRead()
    {
      // The device-level fuel=2 selects the [fuel] section with id=2 as the actual fuel.
      Instrument("a330.ini", Device330 + "fuel=2\n[fuel]\nid=2\nname=Natural gas\nco2max=11.7\no2ref=3\n[live]\nv1=0x0300,20.5,3,255\n");
      using (Obbera330 obbera = Connect330(12345))
      {
        ActualMeasurementValue value = obbera.GetActualMeasurement().Single();
        Assert.Equal("20.5", value.ValueAsString);
        FuelData fuel = obbera.GetActualFuelData();
        Assert.Equal("Natural gas", fuel.Name);
        Assert.Equal(11.7f, fuel.fCO2max, 3);
      }
    }

    [Fact]
    public void TheTemperaturesOfA330AreRelatedToEachOther()
    {
      // The protocol has two temperature channels, 0x0100 and 0x0101, and a CO channel, 0x0200.
      Instrument("a330.ini", Device330 + "[fuel]\nid=0\nname=Oil\n[location]\nname=BOILER\n" +
        "[protocol]\nlocation=BOILER\nstart=2024-03-01 10:00:00\ninterval=1000\ntype=0\n" +
        "ch1=0x0100,1,255,T flue,°C\nch2=0x0200,131,0,CO,ppm\nch3=0x0101,2,255,T air,°F\nr1=120.5;15;68\n");
      using (Obbera330 obbera = Connect330(12345))
      {
        // Asking for the second temperature ident yields both temperature idents in ascending
        // order, itself included.
        Assert.Equal(new uint[] { 0x0100, 0x0101 }, obbera.GetRelatedIdents(0x0101));
        // The CO ident has no related idents.
        Assert.Empty(obbera.GetRelatedIdents(0x0200));
      }
    }

    [Fact]
    public void FuelsOfA335AreListedAndChanged()
    {
      // The second fuel is marked user=1, and that is the one the test edits.
      string path = Instrument("a335.ini", Device335 + "[fuel]\nid=2\nname=Natural gas\nco2max=11.7\n[fuel]\nid=30\nname=User 1\nco2max=15\nuser=1\n");
      using (Obbera330 obbera = Connect330(23456))
      {
        FuelData[] fuels = obbera.FuelList;
        Assert.Equal(new[] { "Natural gas", "User 1" }, fuels.Select(f => f.Name));
        Assert.Equal("CO2max", fuels[0].strCO2max);
        fuels[1].Name = "Wood chips";
        fuels[1].fCO2max = 20.3f;
        // Changed is set before FuelList is assigned back, which is what gets the new name into
        // the file.
        fuels[1].Changed = true;
        obbera.FuelList = fuels;
        Assert.Equal(20.3f, obbera.FuelList[1].fCO2max, 3);
        Assert.Equal(0, obbera.FuelList[1].FuelType);
      }
      Assert.Contains("name=Wood chips", File.ReadAllText(path));
    }

    [Fact]
    public void MemoryIsWipedAndClockSetOnA330()
    {
      string path = Instrument("a330.ini", Device330 + Memory330);
      using (Obbera330 obbera = Connect330(12345))
      {
        // One second before midnight at a month's end, so the readback may roll over into the next
        // day and month. The range allows six seconds.
        obbera.DateTime = new DateTime(2030, 6, 30, 23, 59, 59);
        Assert.InRange(obbera.DateTime, new DateTime(2030, 6, 30, 23, 59, 59), new DateTime(2030, 7, 1, 0, 0, 5));
        obbera.SynchronizeTime();
        // SynchronizeTime sets the instrument to the PC clock, checked within ±5 s.
        Assert.InRange(obbera.DateTime, DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));

        Assert.Equal(2, obbera.Protocols.Count);
        // DeleteMemory clears locations and protocols together.
        obbera.DeleteMemory();
        Assert.Empty(obbera.GetAllLocations());
        Assert.Empty(obbera.Protocols);
      }
      Assert.DoesNotContain("[location]", File.ReadAllText(path));
    }

    [Theory]
    [InlineData(64)]
    [InlineData(5)]
    public void A312IsIdentifiedOverUsbAndTheSerialPort(int port)
    {
      Instrument("b312.ini", Device312);
      using (Obbera312 obbera = Connect312(port))
      {
        obbera.IsAlive();
        Assert.Equal("00000345", obbera.SerialNumber);
        Assert.Equal("2.1A", obbera.FirmwareVersion);
      }
    }

    [Fact]
    public void ProtocolsOfA312AreListedReadAndDeleted()
    {
      string path = Instrument("b312.ini", Device312 + Memory312);
      // This test uses port 64, the other route besides com=5 that the theory above covers.
      using (Obbera312 obbera = Connect312(64))
      {
        Assert.Single(obbera.Protocols);
        Protocol protocol = obbera.Protocols.Cast<Protocol>().Single();
        Assert.Equal("HOUSE", protocol.Location.strLocation);
        Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 1), protocol.EndTime);
        // A 312 protocol reports Type 121.
        Assert.Equal(121, protocol.Type);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(protocol));
        // The file's "2.5" comes back as "2.50".
        Assert.Equal("2.50", xml.DocumentElement.SelectSingleNode("M2/Ch2").InnerText);
        Assert.Equal("0.12", xml.DocumentElement.SelectSingleNode("LeakageRate").InnerText);

        obbera.DeleteProtocol(protocol);
        Assert.Empty(obbera.Protocols);
      }
      Assert.DoesNotContain("[protocol]", File.ReadAllText(path));

      // An hourly log of a month ends more than 2^31 ms after its start.
      Instrument("b312.ini", Device312 + "[location]\nname=HOUSE\n[protocol]\nlocation=HOUSE\nstart=2024-05-01 12:00:00\ncycle=3600000\nch1=0x3E,254\n" +
        string.Concat(Enumerable.Range(1, 720).Select(i => "r" + i + "=1.5\n")));
      // 720 rows at 3,600,000 ms give 719 × 3,600,000 = 2,588,400,000 ms, above 2,147,483,647. The
      // end falls 29 days 23 hours after the start.
      using (Obbera312 obbera = Connect312(64))
      {
        Protocol protocol = obbera.Protocols.Cast<Protocol>().Single();
        Assert.Equal(new DateTime(2024, 5, 31, 11, 0, 0), protocol.EndTime);
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(protocol));
        // The EndTime element and the time of the last row, M720, must both show the same instant
        // as protocol.EndTime.
        Assert.Equal("05/31/2024 11:00:00", xml.DocumentElement.SelectSingleNode("EndTime").InnerText);
        Assert.Equal("05/31/2024 11:00:00", xml.DocumentElement.SelectSingleNode("M720/Time").InnerText);
      }
    }

    [Fact]
    public void SettingsOfA312AreReadAndWritten()
    {
      // The [memory] size line gives FreeMemory a base, so with a protocol stored the free share
      // lies strictly between 1 and 99.
      string path = Instrument("b312.ini", Device312 + Memory312 + "[memory]\nsize=1000\n");
      using (Obbera312 obbera = Connect312(5))
      {
        obbera.DateTime = new DateTime(2031, 2, 3, 4, 5, 6);
        Assert.InRange(obbera.DateTime, new DateTime(2031, 2, 3, 4, 5, 6), new DateTime(2031, 2, 3, 4, 5, 10));
        obbera.SynchronizeTime();
        Assert.InRange(obbera.DateTime, DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));

        obbera.SetPrintText(3, "See you");
        Assert.Equal("See you", obbera.GetPrintText(3));

        LoggerProgramme logger = new LoggerProgramme();
        logger.iCounts = 120;
        logger.iCycle = 5;
        // Slot 0 is written to the file as counts=120, which the check after disposal looks for.
        obbera.SetLoggerPgm(0, logger);
        Assert.Equal(5, obbera.GetLoggerPgm(0).iCycle);

        Assert.InRange(obbera.FreeMemory, 1f, 99f);
        obbera.ClearMemory();
        // After ClearMemory the whole memory counts as free.
        Assert.Equal(100f, obbera.FreeMemory);
      }
      Assert.Contains("counts=120", File.ReadAllText(path));
    }

    [Fact]
    public void FramesCarryTheirCrcAndBrokenAnswersAreRejected()
    {
      ObberaProtokoll protokoll = new ObberaProtokoll();
      // One payload byte yields nine bytes: six leading bytes, the payload 0x42 and two trailing
      // CRC bytes.
      Assert.Equal(new byte[] { 0x12, 0, 0, 0, 1, 1, 0x42, 0xEF, 0xD3 }, protokoll.BuildFrame(0, true, new byte[] { 0x42 }, 0, 1));

      // an answer: firmware 1.31, opcode 0x42, status 0, then "T330"
      byte[] answer = protokoll.BuildFrame(0, true, new byte[] { 0x1F, 0x01, 0x42, 0, (byte)'T', (byte)'3', (byte)'3', (byte)'0' }, 0, 8);
      // ExtractData returns only the bytes after the status byte, decoded here as code page 437.
      Assert.Equal("T330", Codepage.CP437ToString(protokoll.ExtractData(answer)));
      // Index 8 is the opcode byte: 6 leading bytes plus 2 into the payload. Changing it makes the
      // CRC no longer match.
      answer[8] ^= 0xFF;
      Assert.Null(protokoll.ExtractData(answer));
      byte[] refused = protokoll.BuildFrame(0, true, new byte[] { 0x1F, 0x01, 0x42, 1 }, 0, 4);
      // A nonzero status byte makes ExtractData return null.
      Assert.Null(protokoll.ExtractData(refused));
      byte[] firstBlockOnly = protokoll.BuildFrame(0, false, new byte[] { 0x1F, 0x01, 0x42, 0 }, 0, 4);
      // A frame built with false instead of true is rejected as well.
      Assert.Null(protokoll.ExtractData(firstBlockOnly));
    }

    [Fact]
    public void UnitConverter330ConvertsToIsoUnits()
    {
      UnitConverter330 converter = new UnitConverter330();
      TMEASVALUE value = new TMEASVALUE();
      value.Value.fValue = 250f;
      value.wUnit = (ushort)Einheit.UNIT_CM2;
      // 250 cm² ÷ 10,000 gives 0.025 m².
      Assert.Equal(0.025f, converter.GetSquareMeterValue(value), 5);
      value.wUnit = (ushort)Einheit.eUNIT_MMETER;
      // 250 mm ÷ 1000 gives 0.25 m.
      Assert.Equal(0.25f, converter.GetMeterValue(value), 5);
      value.wUnit = (ushort)Einheit.UNIT_MBAR;
      // 1 mbar equals 1 hPa, so the value stays 250.
      Assert.Equal(250f, converter.GetHectoPascalValue(value), 3);
      value.wUnit = (ushort)Einheit.UNIT_DEG_F;
      // (250 − 32) × 5 ÷ 9 gives 121.11 °C.
      Assert.Equal(121.11f, converter.GetCelsiusValue(value), 2);
      value.wUnit = (ushort)Einheit.UNIT_MBAR;
      // A value in a non-temperature unit yields 20 instead of a conversion.
      Assert.Equal(20f, converter.GetCelsiusValue(value));
    }
  }
}

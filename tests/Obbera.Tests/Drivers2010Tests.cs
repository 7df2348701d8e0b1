/*
 * Checks the drivers of the 2010 family against instrument state kept as INI-style text in a file:
 * each test writes that text, connects a driver, and asserts on what the driver reports and on the
 * file text read back afterwards. The constructor gives every test instance its own temporary
 * folder and publishes it through OBBERA_INSTRUMENTS, and Dispose deletes it. The environment
 * variable is process-wide, so it always names the folder of the most recently constructed
 * instance. Besides the drivers, the tests check the factory's choice of class by model, and the
 * fixed texts and unit conversions of the helper classes.
 */
using System;
using System.IO;
using System.Linq;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330Factory;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using Obbera.Base;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// The drivers of the 2010 family (012) against simulated instruments: state files in a
  /// temporary folder that OBBERA_INSTRUMENTS names, answered by the native stand-ins.
  /// </summary>
  public sealed class Drivers2010Tests : IDisposable
  {
    /// <summary>
    /// The GUID in "N" format adds 32 hex digits without hyphens, so each instance gets a folder of
    /// its own.
    /// </summary>
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Obbera2010" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Holds one folder, one place and one protocol with two channels and two value groups, plus a
    /// sensor and its calibration. The tests expect 9.55, the second value of the last group, as
    /// Ch2, and 98, the ist value, as the calibration's Ist.
    /// </summary>
    private const string Obbera330 =
      "[device]\nmodel=330-2010\nserial=12345678\nname=Boiler room\nfirmware=1.11\ncountry=49\n" +
      "[folder]\nid=1\nname=MILLER\n[place]\nfolder=1\nid=1\nname=BOILER\n" +
      "[protocol]\nfolder=1\nplace=1\nid=1\nstart=2024-04-01 08:00:00\nchannels=2305/140/-1,2313/140/-2\nvalues=3.5,9.61;3.6,9.55\nidentnumber=77\n" +
      "[sensor]\nslot=1\ncell=167976962\ncutoffmax=8000\n[calibration]\ncell=167976962\ndate=2023-05-01\nsoll=100\nist=98\n";

    /// <summary>
    /// The [box] sections give CAN ids 2 and 3. The sensor and log sections carry the suffix ":2",
    /// and the test reads them, together with pumpflow, only after CanID 2 is selected.
    /// </summary>
    private const string Obbera350 =
      "[device]\nmodel=350\nserial=60000001\nname=Control unit\nport=can\n" +
      "[box]\ncanid=2\ntype=box\nserial=60000002\ncountry=49\npumpflow=1.2\n[box]\ncanid=3\ntype=box\nserial=60000003\ncountry=49\n" +
      "[sensor:2]\nslot=1\ncell=168042503\nident=2306\nunit=131\nvalue=250\ncutoffmax=8000\nfilterlife=100\nfilterleft=20\n" +
      "[log:2]\ncategory=1\nsection=2\nnumber=3\n";

    public Drivers2010Tests()
    {
      // The folder is created before the variable names it, so a driver never sees a path that
      // does not exist.
      Directory.CreateDirectory(m_folder);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    public void Dispose()
    {
      // Recursive, so the state files the tests wrote go with the folder.
      Directory.Delete(m_folder, true);
    }

    /// <summary>
    /// Overwrites the whole file, so it serves both for the first setup and for resetting or
    /// cutting down the state in the middle of a test.
    /// </summary>
    private void Instrument(string name, string state)
    {
      File.WriteAllText(Path.Combine(m_folder, name), state);
    }

    /// <summary>
    /// Asserts on this text show what a driver actually wrote back.
    /// </summary>
    private string State(string name)
    {
      return File.ReadAllText(Path.Combine(m_folder, name));
    }

    private Obbera330General Connect330()
    {
      // The factory picks the class from the state that is present: a 330-2010 file gives
      // Obbera330_2010, a 300-2018 file gives Obbera300_2018, and no file at all gives the
      // first-generation Obbera330.
      Obbera330General device = FactoryObbera330.CreateInstance(ProgramType.EasyHeat, Obbera330Connection.USB, false, 0);
      device.Connect();
      return device;
    }

    [Fact]
    public void Obbera330_2010_OverUsb_IdentifiesAndReadsAndDeletesAProtocol()
    {
      Instrument("t330.ini", Obbera330);
      Obbera330General device = Connect330();
      Assert.IsType<ElnoRex.Obbera350_2010.Obbera330_2010>(device);
      Assert.Equal("Boiler room", device.Name);
      Assert.Equal("12345678", device.SerialNumber);
      Assert.Equal("1.11", device.FirmwareVersion);
      // Single fails unless exactly the one [protocol] section is listed.
      Protocol protocol = device.Protocols.Cast<Protocol>().Single();
      Assert.Equal(new DateTime(2024, 4, 1, 8, 0, 0), protocol.StartTime);
      string xml = device.ReadProtocol(protocol);
      Assert.Contains("<Name>O2</Name>", xml);
      Assert.Contains("<Ch2>9.55</Ch2>", xml);
      Assert.Contains("<InstrumentId>77</InstrumentId>", xml);
      device.DeleteProtocol(protocol);
      Assert.DoesNotContain("[protocol]", State("t330.ini"));
    }

    [Fact]
    public void Obbera330_2010_LocationsAndSettings_AreWrittenToTheInstrument()
    {
      Instrument("t330.ini", Obbera330);
      Obbera330General device = Connect330();
      // Both locations go under a new folder. After the heater is removed, the list is the
      // original place plus the oven, as checked below.
      device.LoadLocations(new LocationDescr { strFolder = "SMITH", strLocation = "HEATER", CanID = 1 }, new LocationDescr { strFolder = "SMITH", strLocation = "OVEN", CanID = 1 });
      LocationDescr oven = device.GetAllLocations().Single(l => l.strLocation == "OVEN");
      oven.strCity = "Paris";
      device.ChangeLocation(oven);
      // A location is named here as folder, backslash, location.
      device.RemoveLocations(@"SMITH\HEATER");
      // Index 0 is written as the key printtext1, as asserted below.
      device.SetPrintText(0, "Miller Heating");
      device.O2Reference = 8;
      device.NO2Add = 7;
      device.DateTime = new DateTime(2030, 1, 2, 3, 4, 5);
      Assert.Equal(new[] { @"MILLER\BOILER", @"SMITH\OVEN" }, device.GetAllLocations().Select(l => l.strFolder + @"\" + l.strLocation));
      Assert.Equal(98f, device.GetCalibrationData().Single().Calibrations.Single().Ist);
      string state = State("t330.ini");
      Assert.Contains("city=Paris", state);
      Assert.DoesNotContain("HEATER", state);
      Assert.Contains("printtext1=Miller Heating", state);
      // Only the text up to the slash is asserted, because the file holds more after it.
      Assert.Contains("o2ref=8/", state);
      Assert.Contains("no2addition=7/", state);
      Assert.Equal(2030, device.DateTime.Year);
    }

    [Fact]
    public void Obbera300_2018_UpdatesFolderAndLocationIds()
    {
      Instrument("t300.ini", "[device]\nmodel=300-2018\nserial=30000001\nfirmware=1.20\n[folder]\nid=1\nname=X\n[place]\nfolder=1\nid=1\nname=Y\n");
      Obbera300_2018 device = Assert.IsType<Obbera300_2018>(Connect330());
      // The state has a single folder and place, so Single picks it. Each rename shows up as a
      // name= line in the file.
      device.UpdateFolderId(device.GetAllLocations().Single(), "F7");
      device.UpdateLocationId(device.GetAllLocations().Single(), "L9");
      Assert.Contains("name=F7", State("t300.ini"));
      Assert.Contains("name=L9", State("t300.ini"));
    }

    [Fact]
    public void Obbera324_InfoClockPrintTextsProtocolsAndActivePlace()
    {
      Instrument("t324.ini", "[device]\nmodel=324\nserial=32400001\nfirmware=1.05\ncountry=49\nbattery=70\noperatinghours=12\nservicedate=2024-02-01\n" +
        "[folder]\nid=1\nname=A\n[place]\nfolder=1\nid=1\nname=PIPE\n[protocol]\nfolder=1\nplace=1\nid=1\nsubtype=7\nstart=2024-03-01 10:00:00\nchannels=770/24/-1\nvalues=20.5;20.4\n");
      // The 324 is built straight from a 350 connection instead of through the factory.
      Obbera324 device = new Obbera324(new Obbera350Connection(), false, 0);
      device.Connect();
      Assert.Equal("32400001", device.SerialNumber);
      Assert.Equal(70, device.BatteryCapacity);
      Assert.Equal(12f, device.OperatingHours);
      Assert.Equal(new DateTime(2024, 2, 1), device.LastServiceDate);
      device.SynchronizeTime();
      Assert.Contains("clockoffset=", State("t324.ini"));
      device.Printer.SetPrintText(3, "Footer");
      Assert.Equal("Footer", device.Printer.GetPrintText(3));
      // 20.4 is the last value of the single channel, from "20.5;20.4".
      Assert.Contains("<Ch1>20.4</Ch1>", device.ReadProtocol((Protocol)device.Protocols[0]));
      device.LoadLocations(new[] { new LocationDescr { strFolder = "B", strLocation = "PIPE2", CanID = 1 } });
      device.ActiveLocation = device.GetAllLocations().Single(l => l.strLocation == "PIPE2");
      Assert.Equal("PIPE2", device.ActiveLocation.strLocation);
      // Removes every protocol section and also empties the driver's protocol list.
      device.DeleteMemory();
      Assert.DoesNotContain("[protocol]", State("t324.ini"));
      Assert.Empty(device.Protocols);
    }

    [Fact]
    public void Obbera350_TwoBoxesOverUsbAndCan_BoxesSensorsLogAndPump()
    {
      Instrument("t350.ini", Obbera350);
      // The same state is checked over USB and over a CAN case. The first pass changes the file,
      // so it is rewritten after Disconnect and the second pass starts from the same text.
      foreach (Obbera350ConnectionType type in new[] { Obbera350ConnectionType.Usb, Obbera350ConnectionType.CanCaseUsb })
      {
        Obbera350_2010 device = new Obbera350_2010(new Obbera350Connection(type), false);
        device.Connect();
        // The boxes appear in the order of their CAN ids, 2 and then 3.
        Assert.Equal(new[] { 2, 3 }, device.Messboxes.Values.Select(b => b.CanID));
        // Setting CanID selects a box, and SerialNumber then reports that box's serial.
        device.CanID = 3;
        Assert.Equal("60000003", device.SerialNumber);
        device.CanID = 2;
        Assert.Equal("60000002", device.SerialNumber);
        // The one error state comes from the [log:2] section.
        Assert.Single(device.GetErrorState());
        device.ConfirmLogMessages();
        // After confirmation the result may be null, so it is replaced by an empty array before
        // the check.
        Assert.Empty(device.GetErrorState() ?? new ErrorState[0]);
        device.SetSensorCutOff(1, 3000);
        device.ResetSensorFilter(1);
        ICalibratable calibratable = device;
        // 250 is the sensor's value in the [sensor:2] section.
        Assert.Equal(250f, calibratable.GetSensorRecalValue(CellTypes.NO_MiniClip, false, Einheit.ppm).fOutChannel);
        calibratable.SetSensorRecalData(CellTypes.NO_MiniClip, 300, 250, 0);
        Assert.Equal(1u, device.GetCalibrationData(CellTypes.NO_MiniClip).CountRecal);
        device.StartPump();
        Assert.Equal(1.2f, device.GetPumpFlow());
        device.StopPump();
        // The value is changed and assigned back, so the setter is what carries it to the
        // instrument.
        RusszOelWTT350 smoke = device.RusszOelWTT;
        smoke.WTT = 55;
        device.RusszOelWTT = smoke;
        Assert.Equal(55, device.RusszOelWTT.WTT);
        device.Disconnect();
        Instrument("t350.ini", Obbera350);
      }
    }

    // A 350 with its control unit on the bus: CAN id 1 selects the control unit.
    [Fact]
    public void Obbera350_ControlUnitOnTheBus_CanId1SelectsIt()
    {
      // The control unit also sits on the bus as box 1 of type "cu". Its language and password are
      // in [device], while box 2 has different ones.
      Instrument("t350.ini", "[device]\nmodel=350\nserial=60000001\ncountry=49\nlanguage=2\npassword=4711\n" +
        "[box]\ncanid=1\ntype=cu\nserial=60000001\n[box]\ncanid=2\ntype=box\nserial=60000002\ncountry=49\nlanguage=0\npassword=1234\n");
      Obbera350_2010 device = new Obbera350_2010(new Obbera350Connection(), false);
      device.Connect();
      device.CanID = 2;
      // Switching to 2 and back to 1 shows that CAN id 1 returns to the control unit's values.
      device.CanID = 1;
      Assert.Equal("60000001", device.SerialNumber);
      Assert.Equal(2, device.Language.ID);
      Assert.Equal("4711", device.Password);
      device.Language = new Language350_2010(device.DeviceType, 1);
      // The new language line follows the serial in [device].
      Assert.Contains("serial=60000001\nlanguage=1\n", State("t350.ini"));
      device.Disconnect();
    }

    [Fact]
    public void Checks_NoInstrumentSlaveModeMeasuringAndAGoneProtocol_EndInDeviceExceptions()
    {
      // No state file exists yet, so the factory gives the first generation, and Connect fails.
      Obbera330General firstGeneration = FactoryObbera330.CreateInstance(ProgramType.EasyHeat, Obbera330Connection.USB, false, 0);
      Assert.IsType<global::ElnoRex.Obbera330.Obbera330>(firstGeneration);
      Assert.Throws<DeviceException>(() => firstGeneration.Connect());
      Assert.Throws<DeviceException>(() => new Obbera324(new Obbera350Connection(), false, 0).Connect());
      // Slave mode fails with DeviceAlreadyConnected, while a running measuring program only has
      // to fail.
      Instrument("t330.ini", Obbera330.Replace("country=49\n", "country=49\nmode=slave\n"));
      Assert.Equal(DeviceError.DeviceAlreadyConnected, Assert.Throws<DeviceException>(() => Connect330()).DeviceError);
      Instrument("t330.ini", Obbera330.Replace("country=49\n", "country=49\nmeasprog=3\nmeasprogstate=2\n"));
      Assert.Throws<DeviceException>(() => Connect330());
      Instrument("t330.ini", Obbera330);
      Obbera330General device = Connect330();
      Protocol protocol = (Protocol)device.Protocols[0];
      // The protocol was listed on connect, but the file is then cut before its section, so
      // reading it fails.
      Instrument("t330.ini", Obbera330.Substring(0, Obbera330.IndexOf("[protocol]")));
      Assert.Throws<DeviceException>(() => device.ReadProtocol(protocol));
    }

    [Fact]
    public void Rules_FactoryChoiceTextsAndConversions()
    {
      Instrument("t300.ini", "[device]\nmodel=300-2018\nserial=30000001\n");
      Assert.IsType<Obbera300_2018>(FactoryObbera330.CreateInstance(ProgramType.EasyHeat, Obbera330Connection.USB, false, 0));
      // Only a 300 file exists at this point, so the 320 factory returns null. With a 320 file it
      // returns an Obbera320.
      Assert.Null(FactoryObbera320.CreateInstance(ProgramType.EasyHeat, Obbera320Connection.USB, false, 0));
      Instrument("t320.ini", "[device]\nmodel=320\nserial=32000001\n");
      Obbera330General obbera320 = Assert.IsType<Obbera320>(FactoryObbera320.CreateInstance(ProgramType.EasyHeat, Obbera320Connection.USB, false, 0));
      obbera320.Connect();
      obbera320.SetPrintText(1, "Line two");
      Assert.Equal("Line two", obbera320.GetPrintText(1));
      // A known unit id gives its text. The unknown id 7 falls back to "Unit_7".
      Assert.Equal("hPa", IdToString.GetUnit(DeviceType.T350_2010_MB, 24));
      Assert.Equal("Unit_7", IdToString.GetUnit(DeviceType.T350_2010_MB, 7));
      string unit = "", average = "";
      Assert.Equal("O2", ZIV.GetIdentNameZIV2013((uint)Ident350_2010.O2, ref unit, ref average, E_MEAS_TYPE.MEAS_FLUEGAS));
      TMEASVALUE pressure = new TMEASVALUE { wUnit = (ushort)Einheit.g14BI_U_kPa };
      pressure.Value.fValue = 2;
      // 2 kPa gives 20 hPa, compared to 3 decimals.
      Assert.Equal(20f, new UnitConverter3502010(null).GetHectoPascalValue(pressure), 3);
      // an area is written in the unit the instrument keeps, as it is read back
      UnitConverter3502010 converter = new UnitConverter3502010(null);
      TMEASVALUE kcmil = new TMEASVALUE { wUnit = (ushort)Einheit.g14BI_U_Area_kcmil };
      // 0.002 m² is written in kcmil and read back to 5 decimals.
      Assert.Equal(0.002f, converter.GetSquareMeterValue(converter.GetCustomArea(0.002f, kcmil)), 5);
      // so is a pressure, in every unit the converter writes
      foreach (Einheit pressureUnit in new[] { Einheit.g14BI_U_kgcm2, Einheit.g14BI_U_mmHg })
        Assert.Equal(950f, converter.GetHectoPascalValue(converter.GetCustomPressure(950f, new TMEASVALUE { wUnit = (ushort)pressureUnit })), 2);
    }
  }
}

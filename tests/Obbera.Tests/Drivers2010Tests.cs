using System;
using System.IO;
using System.Linq;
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
    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Obbera2010" + Guid.NewGuid().ToString("N"));

    private const string Obbera330_2010 =
      "[device]\nmodel=330-2010\nserial=12345678\nname=Boiler room\nfirmware=1.11\nfirmwaredate=2019-05-01\ncountry=49\n" +
      "servicedate=2024-01-15\nbattery=80\noperatinghours=123.5\nprinttext1=Miller Heating\nactivefolder=1\nactiveplace=1\n" +
      "[folder]\nid=1\nname=MILLER\ncity=Springfield\n[place]\nfolder=1\nid=1\nname=BOILER\nfuel=1\n" +
      "[protocol]\nfolder=1\nplace=1\nid=1\nsubtype=1\nstart=2024-03-01 10:00:00\ncycle=1000\n" +
      "channels=2305/140/-1,2313/140/-2\nvalues=3.5,9.61;3.6,9.55\n";

    public Drivers2010Tests()
    {
      Directory.CreateDirectory(m_folder);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    public void Dispose()
    {
      Directory.Delete(m_folder, true);
    }

    private void Instrument(string name, string state)
    {
      File.WriteAllText(Path.Combine(m_folder, name), state);
    }

    private string State(string name)
    {
      return File.ReadAllText(Path.Combine(m_folder, name));
    }

    [Fact]
    public void Obbera330_2010_OverUsb_IdentifiesAndReadsAndDeletesAProtocol()
    {
      Instrument("t330.ini", Obbera330_2010);
      Obbera330General device = FactoryObbera330.CreateInstance(ProgramType.EasyHeat, Obbera330Connection.USB, false, 0);
      Assert.IsType<ElnoRex.Obbera350_2010.Obbera330_2010>(device);
      device.Connect();
      Assert.Equal("Boiler room", device.Name);
      Assert.Equal("12345678", device.SerialNumber);
      Assert.Equal(DeviceType.T330_2010, device.DeviceType);
      Assert.Equal("1.11", device.FirmwareVersion);
      Protocol protocol = device.Protocols.Cast<Protocol>().Single();
      string xml = device.ReadProtocol(protocol);
      Assert.Contains("9.61", xml);
      device.DeleteProtocol(protocol);
      Assert.DoesNotContain("[protocol]", State("t330.ini"));
      device.Disconnect();
    }
  }
}

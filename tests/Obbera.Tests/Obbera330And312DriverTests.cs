using System;
using System.IO;
using System.Linq;
using System.Xml;
using ElnoRex;
using ElnoRex.Obbera312;
using ElnoRex.Obbera330;
using ElnoRex.Obbera330General;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// The drivers of the first generation (014 Obbera330, 005 Obbera312) against the simulated
  /// instruments of stubs/instruments, through the USB and serial stand-ins, as 008 and 009 call them.
  /// </summary>
  public class Obbera330And312DriverTests : IDisposable
  {
    private const string Device330 = "[device]\nmodel=330\nserial=12345\nfirmware=1.31\ntype=2\ncountry=1\ncom=3\n";

    private const string Memory330 =
      "[location]\nname=BOILER 1\ncustomer=Miller\nroad=Main Street 1\nzip=12345\ncity=Town\n" +
      "[location]\nname=BOILER 2\ncustomer=Smith\n" +
      "[protocol]\nlocation=BOILER 1\nstart=2024-03-01 10:00:00\ninterval=2000\ntype=0\n" +
      "ch1=0x0100,1,255,T flue,°C\nch2=0x0200,2,0,CO,ppm\nr1=120.5;15\nr2=121.0;17\nr3=-;18\n" +
      "[protocol]\nlocation=BOILER 2\nstart=2024-03-02 09:00:00\ninterval=1000\ntype=1\nch1=0x0200,2,0,CO,ppm\nr1=5\n";

    private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ObberaInstruments" + Guid.NewGuid().ToString("N"));

    public Obbera330And312DriverTests()
    {
      Directory.CreateDirectory(m_folder);
      Environment.SetEnvironmentVariable("OBBERA_INSTRUMENTS", m_folder);
    }

    public void Dispose()
    {
      Directory.Delete(m_folder, true);
    }

    private string Instrument(string name, string text)
    {
      string path = Path.Combine(m_folder, name);
      File.WriteAllText(path, text);
      return path;
    }

    private static Obbera330 Connect330(int serialNumber)
    {
      Obbera330 obbera = new Obbera330(0, false, serialNumber);
      obbera.Connect();
      return obbera;
    }

    [Fact]
    public void A330OverUsbIsIdentified()
    {
      Instrument("a330.ini", Device330 + Memory330);
      using (Obbera330 obbera = Connect330(12345))
      {
        Assert.Equal("obbera 330-2", obbera.Name);
        Assert.Equal("00012345", obbera.SerialNumber);
        Assert.Equal("1.31", obbera.FirmwareVersion);
        Assert.Equal(DeviceType.Obbera330, obbera.DeviceType);
        Assert.Equal(CountryVersion.D, obbera.CountryVersion);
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
        Assert.Equal(3000, protocols[0].Type);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(obbera.ReadProtocol(protocols[0]));
        Assert.Equal("°C", xml.DocumentElement.SelectSingleNode("ChannelInfo1/Unit").InnerText);
        Assert.Equal("121.0", xml.DocumentElement.SelectSingleNode("M2/Ch1").InnerText);
        Assert.Equal("18", xml.DocumentElement.SelectSingleNode("M3/Ch2").InnerText);

        obbera.DeleteProtocol(protocols[0]);
        Assert.Single(obbera.Protocols);
      }
      Assert.DoesNotContain("BOILER 1\nstart", File.ReadAllText(path).Replace("location=", ""));
    }
  }
}

/*
 * Tests for writing protocol XML, recording channel names and translating measurement types. Most
 * tests build an XmlProtocol, add channels and then rows, call FinalizeString, and read the
 * resulting string with XmlDocument and XPath. Others check that wrong call orders and row counts
 * throw. The Config tests use a TestEnvironment database that is disposed at the end of each test.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DalmeRex;
using ElnoRex;
using Obbera.Base;
using Xunit;

namespace Obbera.Tests
{
  public class InstrumentProtocolTests
  {
    /// <summary>
    /// Every test protocol starts at this time, and rows are timed as offsets from it.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2024, 3, 1, 10, 0, 0);

    // A protocol of two channels and two rows, CO's value of the last row copied into the header.
    private static string WriteProtocol()
    {
      // Header entries passed in the dictionary appear as root elements, as the SerialNumber check
      // shows.
      XmlProtocol protocol = new XmlProtocol("Obbera 330", Start, Start.AddMinutes(1), new Dictionary<string, string> { { "SerialNumber", "00012345" } });
      protocol.AddChannel("CO", "ppm", 0);
      protocol.AddChannel("O2", "%", -1);
      // The CO header value follows the last row, so the expected value is 15 (second row), not 12
      // (first row).
      protocol.SetSettingChannel("CO", "CO", ValuePositionForSettings.Last);
      protocol.AddValues(Start, new float[] { 12f, 20.9f }, null);
      // The flags line up with the channels: true for channel 1 gives Diluted="1" on M2/Ch1. The
      // first row passes null instead of flags.
      protocol.AddValues(Start.AddSeconds(30), new float[] { 15f, 20.8f }, new bool[] { true, false });
      return protocol.FinalizeString();
    }

    [Fact]
    public void ProtocolIsWrittenWithHeaderChannelsAndRows()
    {
      XmlDocument xml = new XmlDocument();
      xml.LoadXml(WriteProtocol());
      XmlNode root = xml.DocumentElement;

      Assert.Equal("Obbera 330", root.SelectSingleNode("Instrument").InnerText);
      Assert.Equal("00012345", root.SelectSingleNode("SerialNumber").InnerText);
      Assert.Equal("2", root.SelectSingleNode("Channels").InnerText);
      Assert.Equal("O2", root.SelectSingleNode("ChannelInfo2/Name").InnerText);
      Assert.Equal("%", root.SelectSingleNode("ChannelInfo2/Unit").InnerText);
      // Rows are numbered from M1 and channels from Ch1, so M2/Ch2 is O2 in the second row.
      Assert.Equal("20.8", root.SelectSingleNode("M2/Ch2").InnerText);
      Assert.Equal("1", root.SelectSingleNode("M2/Ch1/@Diluted").Value);
      Assert.Equal("15", root.SelectSingleNode("CO").InnerText);        // the last row's value
      Assert.Equal("ppm", root.SelectSingleNode("COUnit").InnerText);
    }

    // With ten or more channels the header still takes the last value of its own channel.
    [Fact]
    public void LastValueInHeaderWithTwelveChannels()
    {
      XmlProtocol protocol = new XmlProtocol("Obbera 350", Start, Start, null);
      for (int i = 1; i <= 12; i++)
        protocol.AddChannel("K" + i, "ppm", 0);
      // K1 feeds the CO header element and K2 feeds NOX.
      protocol.SetSettingChannel("K1", "CO", ValuePositionForSettings.Last);
      protocol.SetSettingChannel("K2", "NOX", ValuePositionForSettings.Last);
      float[] row = new float[12];
      for (int i = 0; i < 12; i++)
        row[i] = 100 + i;
      protocol.AddValues(Start, row, null);
      // Only K1 and K2 change in the second row; the other channels keep 102 to 111. The header
      // must therefore show 7 and 8, not the first row's 100 and 101.
      row[0] = 7f;
      row[1] = 8f;
      // A new bool[12] passes twelve false flags.
      protocol.AddValues(Start.AddSeconds(1), row, new bool[12]);

      XmlDocument xml = new XmlDocument();
      xml.LoadXml(protocol.FinalizeString());
      Assert.Equal("7", xml.DocumentElement.SelectSingleNode("CO").InnerText);
      Assert.Equal("8", xml.DocumentElement.SelectSingleNode("NOX").InnerText);
    }

    [Fact]
    public void ProtocolRulesRejectWrongUse()
    {
      // an unknown header tag
      Assert.ThrowsAny<ArgumentException>(() => new XmlProtocol("X", Start, Start, new Dictionary<string, string> { { "Colour", "red" } }));

      // "Values" announces the number of rows: one more is refused, one less fails at the end
      XmlProtocol protocol = new XmlProtocol("X", Start, Start, new Dictionary<string, string> { { "Values", "1" } });
      protocol.AddChannel("CO", "ppm", 0);
      protocol.AddValues(Start, new float[] { 1f }, null);
      // Values=1 admits a single row, so a second AddValues throws. Once a row exists, AddChannel
      // is refused too.
      Assert.Throws<XmlProtocolException>(() => protocol.AddValues(Start, new float[] { 2f }, null));
      Assert.Throws<XmlProtocolException>(() => protocol.AddChannel("NO", "ppm", 0));

      XmlProtocol missing = new XmlProtocol("X", Start, Start, new Dictionary<string, string> { { "Values", "2" } });
      missing.AddChannel("CO", "ppm", 0);
      missing.AddValues(Start, new float[] { 1f }, null);
      // Only one of the two announced rows was added, so the error surfaces at FinalizeString
      // rather than earlier.
      Assert.Throws<XmlProtocolException>(() => missing.FinalizeString());

      // mean rows need the mean channels first; a closed protocol takes no rows
      XmlProtocol mean = new XmlProtocol("X", Start, Start, null);
      mean.AddChannel("CO", "ppm", 0);
      // AddValuesMean throws here because AddChannelsMeanValue was not called first.
      Assert.Throws<XmlProtocolException>(() => mean.AddValuesMean(Start, Start, 1, new string[0], new bool[0]));
      mean.FinalizeString();
      // After FinalizeString the protocol is closed and refuses further rows.
      Assert.Throws<XmlProtocolException>(() => mean.AddValues(Start, new float[] { 1f }, null));
    }

    [Fact]
    public void MeanRowsCarryEndTimeAndNumber()
    {
      XmlProtocol protocol = new XmlProtocol("X", Start, Start, new Dictionary<string, string> { { "Values", "1" } });
      // The mean channels are added before CO. The mean count lands in Ch2, which moves CO to Ch3.
      protocol.AddChannelsMeanValue();
      protocol.AddChannel("CO", "ppm", 0);
      // Although Values is 1, this empty mean is allowed as an extra row. Its count of 0 is
      // written as "#", and Ch3 gets no Diluted attribute even though its flag is true.
      protocol.AddValuesMean(Start, Start.AddMinutes(1), 0, new string[] { "-" }, new bool[] { true });   // a mean without values: one row more
      protocol.AddValuesMean(Start, Start.AddMinutes(2), 5, new string[] { "10" }, new bool[] { true });

      XmlDocument xml = new XmlDocument();
      xml.LoadXml(protocol.FinalizeString());
      XmlNode root = xml.DocumentElement;
      Assert.Equal("#", root.SelectSingleNode("M1/Ch2").InnerText);
      Assert.Null(root.SelectSingleNode("M1/Ch3/@Diluted"));
      Assert.Equal("5", root.SelectSingleNode("M2/Ch2").InnerText);
      Assert.Equal("1", root.SelectSingleNode("M2/Ch3/@Diluted").Value);
    }

    [Fact]
    public void ChannelNamesOfAProtocolAreRecordedOnce()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Config config = new Config(env.OpenDatabase());
        string protocol = WriteProtocol();
        // The same protocol is recorded twice but each channel appears once. Entries are written
        // as unit and name between "$" separators.
        new AvailableChannels().Update(protocol, config);
        new AvailableChannels().Update(protocol, config);
        Assert.Equal("$ppm CO$% O2$", config.AvailableChannels);
      }
    }

    [Fact]
    public void ChannelNameBlanksBecomeUnderscores()
    {
      // Leading and trailing blanks are dropped; inner blanks become underscores.
      Assert.Equal("ppm_CO_low", AvailableChannels.ChangeBlanks(" ppm CO low "));
    }

    [Fact]
    public void MeasurementTypesAreTranslatedForTheEdition()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Config config = new Config(database);
        // The counter is 10003, but only 10001 is defined. The asserts below show that 10000 and
        // 10002 are left out.
        config.setValueMachine("UserMeasType.NextNumber", "10003");
        config.setValueMachine("UserMeasType.10001", "Chimney check");

        FieldList types = MeasureTypes.TranslateNames(database, ProgramType.Basic);
        Assert.Equal("Combined measurement", types.GetField("346"));
        Assert.Equal("Leakage measurement", types.GetField("120"));
        Assert.False(types.IsAvailable("3010"));          // the first heating check needs HasHeizungscheck
        Assert.Equal("Heating check 4", types.GetField("3013"));
        Assert.Equal("Chimney check", types.GetField("10001"));
        Assert.False(types.IsAvailable("10000"));
        Assert.False(types.IsAvailable("10002"));
      }
    }

    [Fact]
    public void OnlineListLeavesOutCombinedAndComplianceTypes()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // With HasComplianceTest on, BIAS_CHECK is in the full Service list. The online list
        // (third argument true) drops it along with 346 and 3020, but keeps 3000.
        new Config(database).HasComplianceTest = true;

        Assert.True(MeasureTypes.TranslateNames(database, ProgramType.Service).IsAvailable(MeasureTypes.BIAS_CHECK.ToString()));
        FieldList online = MeasureTypes.TranslateNames(database, ProgramType.Service, true);
        Assert.False(online.IsAvailable("346"));
        Assert.False(online.IsAvailable(MeasureTypes.BIAS_CHECK.ToString()));
        Assert.False(online.IsAvailable("3020"));
        Assert.True(online.IsAvailable("3000"));
      }
    }
  }
}

/*
 * Checks the instrument base class Device and the unit conversion: the exception and log entry of
 * an unsupported feature, progress events reaching a handler, the text form of readings, serials
 * and firmware versions, and conversion of user units to ISO units and back.
 */
using System.Collections.Generic;
using System.Globalization;
using ElnoRex;
using ElnoRex.UnitConversion;
using Obbera.Base.Log;
using Xunit;

namespace Obbera.Tests
{
  public class InstrumentCoreTests
  {
    // A feature the instrument lacks ends in a DeviceException, after a log message.
    [Fact]
    public void UnsupportedFeatureThrowsDeviceExceptionAndLogs()
    {
      Device device = new ElnoRex.Obbera330General.Obbera330General();
      List<LogEventArgs> log = new List<LogEventArgs>();
      // Collecting every LogMessage lets the test check that exactly one error entry was logged.
      device.LogMessage += (sender, e) => log.Add(e);

      device.Connect();   // the 330 family base connects without error
      // The getter is read into a variable so the lambda really evaluates the property.
      DeviceException ex = Assert.Throws<DeviceException>(() => { var x = device.SerialNumber; });
      Assert.Equal(DeviceError.eFunctionNotAvailable, ex.DeviceError);
      Assert.Single(log);
      Assert.Equal(LogType.Error, log[0].LogType);
    }

    [Fact]
    public void ProgressReachesSubscribers()
    {
      Device device = new Device();
      int percent = -1;
      device.Progress += (sender, e) => percent = e.Percent;
      device.OnProgress(device, new ProgressEventArgs(42));
      Assert.Equal(42, percent);
    }

    [Fact]
    public void ValuesAndIdentityAreFormattedAsTheInstrumentsShowThem()
    {
      Device device = new Device();
      NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
      Assert.Equal("21.57", device.ConvertValueToString(21.5678f, 0, 254, nfi));       // sbyte -2: two decimals
      Assert.Equal("3", device.ConvertValueToString(3.4f, 0, 0, nfi));
      // The integer 15 read with one decimal becomes 1.5.
      Assert.Equal("1.5", device.ConvertValueToString(float.NaN, 15, 1, nfi));          // no float: the integer reading
      // 21.55 times the factor 2 is 43.1, shown with one decimal.
      Assert.Equal("43.1", device.ConvertValueToString(21.55f, 0, 1, 2f, nfi));         // with a factor
      // Serials are padded with zeros to eight digits.
      Assert.Equal("00012345", device.FormatSerialNumber((uint)12345));
      // The high byte 0x01 gives 1 and the low byte 0x17, decimal 23, gives the part after the
      // point.
      Assert.Equal("1.23", device.FormatFirmwareVersion(0x0117));
    }

    [Theory]
    [InlineData(Units.GradF, 212f, 100f)]
    [InlineData(Units.psi, 1f, 68.9475729318f)]
    [InlineData(Units.inW, 1f, 2.4908891f)]
    [InlineData(Units.Pa, 100f, 1f)]
    [InlineData(Units.Foot, 1f, 0.3048f)]
    [InlineData(Units.UNIT_PHYS_AREA_IMPERIAL_SQUAREINCH, 1f, 0.00064516f)]
    public void UnitsRoundTripThroughIso(Units unit, float user, float iso)
    {
      // The ISO pressure unit here is hPa: 100 Pa gives 1 and 1 psi about 68.95; both directions
      // are compared to 3 decimals.
      Assert.Equal(iso, UnitConv.UserToISO(user, unit), 3);
      Assert.Equal(user, UnitConv.ISOToUser(UnitConv.UserToISO(user, unit), unit), 3);
    }

    [Fact]
    public void UnitWithoutConversionIsAnError()
    {
      // A value 1000 past Ounce has no conversion, so ISOToUser throws instead of returning a
      // number.
      Assert.Throws<System.ArgumentOutOfRangeException>(() => UnitConv.ISOToUser(1f, Units.Ounce + 1000));
    }
  }
}

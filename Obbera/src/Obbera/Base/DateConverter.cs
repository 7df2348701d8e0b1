using System;
using System.Globalization;

namespace Obbera.Base
{
  /// <summary>
  /// Dates as the protocol XML files write them: the invariant general form ("G"), the same form
  /// the drivers write for each value's time.
  /// </summary>
  public static class DateConverter
  {
    /// <summary> The base of the instruments' time stamps: seconds since 1 January 1980. </summary>
    public static readonly DateTime FROM_1980_BASE = new DateTime(1980, 1, 1);

    public static string ToDateString(this DateTime dateTime)
    {
      return dateTime.ToString("G", DateTimeFormatInfo.InvariantInfo);
    }
  
    /// <summary> A time stamp of the instruments (seconds since 1980) as a date. </summary>
    public static DateTime From1980(int iSeconds)
    {
      return FROM_1980_BASE.AddSeconds((uint)iSeconds);
    }

    /// <summary> A Windows file time (100 ns ticks since 1601, UTC) as a local date. </summary>
    public static DateTime From1601(long lFileTime)
    {
      return DateTime.FromFileTimeUtc(lFileTime).ToLocalTime();
    }

    /// <summary> A local date as a Windows file time: its high and its low 32 bits. </summary>
    public static uint[] From1601(DateTime dateTime)
    {
      long lFileTime = dateTime.ToFileTimeUtc();
      return new uint[] { (uint)(lFileTime >> 32), (uint)lFileTime };
    }
  }
}

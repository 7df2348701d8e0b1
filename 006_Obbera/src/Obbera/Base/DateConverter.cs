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
    /// <summary> A count of 100-ns ticks since 1 January 1601 (a Windows file time), as local time. </summary>
    public static DateTime From1601(long lTicks)
    {
      return DateTime.FromFileTimeUtc(lTicks).ToLocalTime();
    }

    public static string ToDateString(DateTime dateTime)
    {
      return dateTime.ToString("G", DateTimeFormatInfo.InvariantInfo);
    }
  }
}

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
    public static string ToDateString(DateTime dateTime)
    {
      return dateTime.ToString("G", DateTimeFormatInfo.InvariantInfo);
    }
  }
}

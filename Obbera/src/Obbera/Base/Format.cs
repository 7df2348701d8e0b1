using System;

namespace Obbera.Base
{
  public static class Format
  {
    // The exception's type, message and stack, inner exceptions included, for the log.
    public static string Exception(Exception ex)
    {
      return ex.ToString();
    }
  }
}

namespace Obbera.Base
{
  /// <summary>
  /// Checks that a text uses only the characters an instrument can store.
  /// </summary>
  public static class CharsetChecker
  {
    private const string CODE93_BASIC = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

    /// <summary>
    /// True if every character is one of Code 93: with bBasicOnly the 43 characters of the basic
    /// set, else any ASCII character (Code 93 full ASCII).
    /// </summary>
    public static bool IsValidCode93(string text, bool bBasicOnly)
    {
      if (text == null)
        return false;
      foreach (char c in text)
      {
        if (bBasicOnly ? CODE93_BASIC.IndexOf(c) < 0 : c > 127)
          return false;
      }
      return true;
    }

    /// <summary> True if every character is in ECMA-94 (Latin-1). </summary>
    public static bool IsValidObberaECMA94(string text)
    {
      if (text == null)
        return false;
      foreach (char c in text)
      {
        if (c > 0xFF)
          return false;
      }
      return true;
    }

    /// <summary> The characters besides A-Z, a-z and 0-9 that the instruments' printers print. </summary>
    public const string PRINTABLE_SPECIAL_CHARS = " .,:;-+/()&%'!?#*=@";

    /// <summary> True if the printers of the instruments print every character of the text. </summary>
    public static bool IsPrintableWithObberaPrinters(string text)
    {
      if (text == null)
        return false;
      foreach (char c in text)
      {
        if (!((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || PRINTABLE_SPECIAL_CHARS.IndexOf(c) >= 0))
          return false;
      }
      return true;
    }
  }
}

using System.Text;

namespace Obbera.Base
{
  public static class Unicode
  {
    // The text up to its first NUL, without control characters (instrument strings are padded).
    public static string VisibleChars(string text)
    {
      if (null == text)
        return string.Empty;
      StringBuilder result = new StringBuilder();
      foreach (char c in text)
      {
        if (c == '\0')
          break;
        if (!char.IsControl(c))
          result.Append(c);
      }
      return result.ToString();
    }
  }
}

using System.Text;

namespace Obbera.Base.Communication
{
  /// <summary>
  /// Texts in code page 437, as the instruments of the first generation keep them; a text ends
  /// at its first zero byte.
  /// </summary>
  public static class Codepage
  {
    private static Encoding s_cp437;

    private static Encoding CP437
    {
      get
      {
        if (s_cp437 == null)
          s_cp437 = Encoding.GetEncoding(437);
        return s_cp437;
      }
    }

    public static string CP437ToString(byte[] bytes)
    {
      int length = System.Array.IndexOf(bytes, (byte)0);
      return CP437.GetString(bytes, 0, length < 0 ? bytes.Length : length);
    }

    public static byte[] StringToCP437(string text)
    {
      return CP437.GetBytes(text);
    }
  }
}

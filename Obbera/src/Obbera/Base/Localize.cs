using System.Globalization;
using System.Resources;

namespace Obbera.Base
{
  /// <summary>
  /// The program's language (texts) and location (numbers, dates), and text look-up in a
  /// module's resources. A key the resources lack reads as the key itself.
  /// </summary>
  public static class Localize
  {
    private static CultureInfo s_language = CultureInfo.CurrentUICulture;

    public static CultureInfo Language
    {
      get { return s_language; }
      set { s_language = value; }
    }

    public static CultureInfo Location
    {
      get { return CultureInfo.CurrentCulture; }
    }

    public static CultureInfo Format
    {
      get { return CultureInfo.CurrentCulture; }
    }

    // Data entry form files are named "E", the location's LCID in six digits, then the form's name.
    public static string DataEntryFormPrefix
    {
      get { return "E" + Location.LCID.ToString().PadLeft(6, '0'); }
    }

    public static string GetText(ResourceManager rm, string key)
    {
      string text = null;
      try
      {
        text = rm.GetString(key, Language);
      }
      catch (MissingManifestResourceException)
      {
      }
      return text ?? key;
    }
  }
}

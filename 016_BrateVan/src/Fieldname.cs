using System.Resources;

namespace BrateVan
{
  /// <summary>
  /// Localized names of database fields for reports and exports: resource key
  /// "Field.&lt;table&gt;.&lt;field&gt;"; a field without a text shows its own name.
  /// </summary>
  public static class Fieldname
  {
    private static readonly ResourceManager s_rm = new ResourceManager("ElnoRex.ElnoRex", typeof(Fieldname).Assembly);

    public static string GetLocalizedName(string table, string field)
    {
      string key = "Field." + table + "." + field;
      string text = Obbera.Base.Localize.GetText(s_rm, key);
      return text == key ? field : text;
    }
  }
}

/*
 * Configuration page with one drop-down of languages. The first entry is shown with
 * Language.System's text, and the others are two-letter codes shown with their Language texts. The
 * line is flagged for restart, so applying a changed language makes Apply return RestartRequired.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the program's language, taken at the next start.
  /// </summary>
  internal class TabPageLanguage : TabPageConfigureMask
  {
    public TabPageLanguage(ResourceManager rm, Database database) : base(rm, database, "Tab.Language.Text")
    {
    }

    protected override void AddLines()
    {
      FieldList languages = new FieldList();
      languages.AddField(string.Empty, "Language.System");
      foreach (string name in new string[] { "en", "de", "fr", "it", "es", "nl" })
        languages.AddField(name, "Language." + name);
      AddChoice("Label.Language.Text", "Language", languages, () => m_config.Language, v => m_config.Language = v, true);
    }
  }
}

using System.Collections;
using System.Resources;
using DalmeRex;
using Obbera.Base;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the start page's favourites, each a module of the program (from the
  /// module list the page is handed) with the text shown for it.
  /// </summary>
  internal class TabPageInitialPage : TabPageConfigureMask
  {
    const int Favorites = 12;
    ArrayList m_arrayModuls;
    ProgramType m_programType;

    public TabPageInitialPage(ResourceManager rm, Database database, ArrayList arrayModuls, ProgramType programType) : base(rm, database, "Tab.InitialPage.Text")
    {
      m_arrayModuls = arrayModuls ?? new ArrayList();
      m_programType = programType;
    }

    protected override void AddLines()
    {
      Config c = m_config;
      FieldList moduls = new FieldList();
      moduls.AddField("0", "Favorite.None");
      foreach (ModulInfo modulInfo in m_arrayModuls)
        moduls.AddField(modulInfo.Index.ToString(), modulInfo.Name);
      for (int i = 1; i <= Favorites; i++)
      {
        string index = "FavoriteIndex" + i;
        string description = "FavoriteDescription" + i;
        AddChoice("Label.Favorite.Text", index, moduls, () => c.getValue(index, "0"), v => SetFavorite(index, v));
        AddText("Label.FavoriteDescription.Text", description, () => c.getValue(description, string.Empty), v => c.setValue(description, v));
      }
    }

    // The start page keeps its stored favourites only while they are marked as set for the language.
    void SetFavorite(string key, string modulIndex)
    {
      m_config.setValue(key, modulIndex.Length == 0 ? "0" : modulIndex);
      m_config.setValue("Favorites", "1");
      m_config.setValue("FavoritesLanguage", Localize.Language.LCID.ToString());
    }
  }
}

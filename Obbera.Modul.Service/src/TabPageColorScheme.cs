/*
 * Configuration page with one drop-down line for the colour scheme. The stored values Blue, Silver
 * and Black are shown with the texts of their ColorScheme resources, and the chosen value is
 * written to Config.ColorScheme on Apply. A change of scheme does not ask for a restart.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the colour scheme of the program's windows.
  /// </summary>
  internal class TabPageColorScheme : TabPageConfigureMask
  {
    public TabPageColorScheme(ResourceManager rm, Database database) : base(rm, database, "Tab.ColorScheme.Text")
    {
    }

    protected override void AddLines()
    {
      FieldList schemes = new FieldList();
      schemes.AddField("Blue", "ColorScheme.Blue");
      schemes.AddField("Silver", "ColorScheme.Silver");
      schemes.AddField("Black", "ColorScheme.Black");
      AddChoice("Label.ColorScheme.Text", "ColorScheme", schemes, () => m_config.ColorScheme, v => m_config.ColorScheme = v);
    }
  }
}

using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the names of the systems' special fields System.Special01 … 10 (an
  /// unnamed field is not shown) and their choices, '$'-separated (none: free text).
  /// </summary>
  internal class TabPageSystemSpecial : TabPageConfigureMask
  {
    public TabPageSystemSpecial(ResourceManager rm, Database database) : base(rm, database, "Tab.SystemSpecial.Text")
    {
    }

    protected override void AddLines()
    {
      Config c = m_config;
      for (int i = 1; i <= 10; i++)
      {
        string key = "System.Special" + i.ToString().PadLeft(2, '0');
        AddText("Label.SystemSpecial.Text", key, () => c.getValue(key, string.Empty), v => c.setValue(key, v));
        AddText("Label.SystemSpecialList.Text", key + "List", () => c.getValueLong(key + "List", string.Empty), v => c.setValueLong(key + "List", v));
      }
    }
  }
}

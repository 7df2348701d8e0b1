/*
 * Configuration page with two check boxes, one for the Obbera560 instrument flag and one for
 * logging communication. Both are written to Config on Apply without asking for a restart.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page of the refrigerant edition: its instruments.
  /// </summary>
  internal class TabPageInstrument560 : TabPageConfigureMask
  {
    public TabPageInstrument560(ResourceManager rm, Database database) : base(rm, database, "Tab.Instruments.Text")
    {
    }

    protected override void AddLines()
    {
      Config c = m_config;
      AddCheck("Label.Obbera560.Text", "IsObbera560", () => c.IsObbera560, v => c.IsObbera560 = v);
      AddCheck("Label.LogCommunication.Text", "LogCommunication", () => c.LogCommunication, v => c.LogCommunication = v);
    }
  }
}

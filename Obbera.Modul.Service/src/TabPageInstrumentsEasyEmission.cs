/*
 * Configuration page for the emission edition's lines: the two Obbera350 flags, their shared
 * mandatory connection stored under Connection350, and communication logging. These lines use the
 * same names and Config members as the matching lines of the full instrument page, so both pages
 * edit the same stored values.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page of the emission edition: its instruments and their connection.
  /// </summary>
  internal class TabPageInstrumentsEasyEmission : TabPageConfigureMask
  {
    public TabPageInstrumentsEasyEmission(ResourceManager rm, Database database) : base(rm, database, "Tab.Instruments.Text")
    {
    }

    protected override void AddLines()
    {
      Config c = m_config;
      AddCheck("Label.Obbera350.Text", "IsObbera350", () => c.IsObbera350, v => c.IsObbera350 = v);
      AddCheck("Label.Obbera350_2010.Text", "IsObbera350_2010", () => c.IsObbera350_2010, v => c.IsObbera350_2010 = v);
      AddText("Label.Connection350.Text", "Connection350", () => c.getValue("Connection350", "USB"), v => c.setValue("Connection350", v), TEntryMaskFilter.FilterNone, true);
      AddCheck("Label.LogCommunication.Text", "LogCommunication", () => c.LogCommunication, v => c.LogCommunication = v);
    }
  }
}

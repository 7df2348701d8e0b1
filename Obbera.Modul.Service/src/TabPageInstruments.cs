/*
 * Configuration page listing the instruments as check boxes, several of them followed by a
 * mandatory text line for their connection. Instrument flags go to boolean Config properties.
 * Connections are read with getValue and written with setValue under string keys. The optional
 * 330_380 line depends on a Config permission. No line asks for a restart.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the instruments in use and their connections.
  /// </summary>
  internal class TabPageInstruments : TabPageConfigureMask
  {
    public TabPageInstruments(ResourceManager rm, Database database) : base(rm, database, "Tab.Instruments.Text")
    {
    }

    protected override void AddLines()
    {
      Config c = m_config;
      AddCheck("Label.Logger.Text", "IsLogger", () => c.IsLogger, v => c.IsLogger = v);
      AddCheck("Label.Obbera312.Text", "IsObbera312", () => c.IsObbera312, v => c.IsObbera312 = v);
      // Connection values stay plain strings, stored under the same key as the line's name.
      AddText("Label.Obbera312Connection.Text", "Obbera312.Connection", () => c.getValue("Obbera312.Connection", "64"), v => c.setValue("Obbera312.Connection", v), TEntryMaskFilter.FilterNone, true);
      AddCheck("Label.Obbera314.Text", "IsObbera314", () => c.IsObbera314, v => c.IsObbera314 = v);
      AddCheck("Label.Obbera320.Text", "IsObbera320", () => c.IsObbera320, v => c.IsObbera320 = v);
      AddText("Label.Obbera320Connection.Text", "Obbera320.Connection", () => c.getValue("Obbera320.Connection", "0"), v => c.setValue("Obbera320.Connection", v), TEntryMaskFilter.FilterNone, true);
      AddCheck("Label.Obbera324.Text", "IsObbera324", () => c.IsObbera324, v => c.IsObbera324 = v);
      AddText("Label.Connection324.Text", "Connection324", () => c.getValue("Connection324", "USB"), v => c.setValue("Connection324", v), TEntryMaskFilter.FilterNone, true);
      AddCheck("Label.Obbera330.Text", "IsObbera330", () => c.IsObbera330, v => c.IsObbera330 = v);
      AddText("Label.Obbera330Connection.Text", "Obbera330.Connection", () => c.getValue("Obbera330.Connection", "0"), v => c.setValue("Obbera330.Connection", v), TEntryMaskFilter.FilterNone, true);
      // The 330_380 line exists only when the config allows it; otherwise this page never reads or
      // writes that setting.
      if (c.IsObbera330_380_Allowed)
        AddCheck("Label.Obbera330_380.Text", "IsObbera330_380", () => c.IsObbera330_380, v => c.IsObbera330_380 = v);
      AddCheck("Label.Obbera350.Text", "IsObbera350", () => c.IsObbera350, v => c.IsObbera350 = v);
      AddCheck("Label.Obbera350_2010.Text", "IsObbera350_2010", () => c.IsObbera350_2010, v => c.IsObbera350_2010 = v);
      AddText("Label.Connection350.Text", "Connection350", () => c.getValue("Connection350", "USB"), v => c.setValue("Connection350", v), TEntryMaskFilter.FilterNone, true);
      AddCheck("Label.Obbera300_2018.Text", "IsObbera300_2018", () => c.IsObbera300_2018, v => c.IsObbera300_2018 = v);
      // The same Config member as the logging line on the other instrument pages, so all of them
      // edit one stored value.
      AddCheck("Label.LogCommunication.Text", "LogCommunication", () => c.LogCommunication, v => c.LogCommunication = v);
    }
  }
}

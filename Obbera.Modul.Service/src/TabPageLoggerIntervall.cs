/*
 * Configuration page with one numeric line for the logger interval, limited to 1 through 3600 and
 * passed to and from Config.LoggerInterval as a string.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the logger's measurement interval.
  /// </summary>
  internal class TabPageLoggerIntervall : TabPageConfigureMask
  {
    public TabPageLoggerIntervall(ResourceManager rm, Database database) : base(rm, database, "Tab.LoggerIntervall.Text")
    {
    }

    protected override void AddLines()
    {
      AddNumber("Label.LoggerInterval.Text", "LoggerInterval", 1, 3600, () => m_config.LoggerInterval, v => m_config.LoggerInterval = v);
    }
  }
}

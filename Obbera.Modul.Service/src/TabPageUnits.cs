/*
 * Builds the units page of the service configuration from five unit choosers, one per measured
 * quantity. Each chooser is bound to a preferred-unit property of the current Config through a
 * getter lambda and a setter lambda, which the base page calls to show and to store the choice.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the preferred units of temperature, length, pressure, oil and altitude.
  /// </summary>
  internal class TabPageUnits : TabPageConfigureMask
  {
    public TabPageUnits(ResourceManager rm, Database database) : base(rm, database, "Tab.Units.Text")
    {
    }

    protected override void AddLines()
    {
      // All five lambda pairs capture this local, so they act on the Config present when the lines
      // are built.
      Config c = m_config;
      AddUnit("Temperature", 2, () => c.PreferedTemperature, v => c.PreferedTemperature = v);
      AddUnit("Length", 3, () => c.PreferedLength, v => c.PreferedLength = v);
      AddUnit("Pressure", 8, () => c.PreferedPressure, v => c.PreferedPressure = v);
      AddUnit("OilAmount", 2, () => c.PreferedOilAmount, v => c.PreferedOilAmount = v);
      AddUnit("Altitude", 2, () => c.PreferedAltitude, v => c.PreferedAltitude = v);
    }
  }
}

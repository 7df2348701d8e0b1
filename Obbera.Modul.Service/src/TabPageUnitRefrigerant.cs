/*
 * Lists four unit settings for the mask, each read from and written back to the page's Config
 * through a getter and setter pair.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page of the refrigerant edition: the units of refrigerant, oil, pressure and
  /// temperature.
  /// </summary>
  internal class TabPageUnitRefrigerant : TabPageConfigureMask
  {
    public TabPageUnitRefrigerant(ResourceManager rm, Database database) : base(rm, database, "Tab.Units.Text")
    {
    }

    protected override void AddLines()
    {
      // The lambdas capture this local, so they keep using the Config present when AddLines ran
      // even if m_config is later replaced.
      Config c = m_config;
      AddUnit("Refrigerant", 4, () => c.PreferedRefrigerant, v => c.PreferedRefrigerant = v);
      AddUnit("OilAmount", 2, () => c.PreferedOilAmount, v => c.PreferedOilAmount = v);
      AddUnit("Pressure", 8, () => c.PreferedPressure, v => c.PreferedPressure = v);
      AddUnit("Temperature", 2, () => c.PreferedTemperature, v => c.PreferedTemperature = v);
    }
  }
}

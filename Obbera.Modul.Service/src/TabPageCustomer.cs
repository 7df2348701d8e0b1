/*
 * Configuration page of three check boxes: whether customers have folders, and whether customer
 * IDs and system IDs are numeric. Each maps to a boolean Config property through the base page's
 * "1" and "0" strings. None of them asks for a restart when changed.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: how customers and systems are kept (folders, numeric numbers).
  /// </summary>
  internal class TabPageCustomer : TabPageConfigureMask
  {
    ProgramType m_programType;

    public TabPageCustomer(ResourceManager rm, Database database, ProgramType programType) : base(rm, database, "Tab.Customer.Text")
    {
      m_programType = programType;
    }

    protected override void AddLines()
    {
      Config c = m_config;
      AddCheck("Label.HasFolder.Text", "HasFolder", () => c.HasFolder, v => c.HasFolder = v);
      AddCheck("Label.CustomerIDNumeric.Text", "IsCustomerIDNumeric", () => c.IsCustomerIDNumeric, v => c.IsCustomerIDNumeric = v);
      AddCheck("Label.SystemIDNumeric.Text", "IsSystemIDNumeric", () => c.IsSystemIDNumeric, v => c.IsSystemIDNumeric = v);
    }
  }
}

/*
 * Builds the program-options page of the service configuration. Each line build adds three check
 * boxes. Each box is bound to the current Config through a getter lambda and a setter lambda, so
 * the base page can show the stored value and write the user's choice back.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: program options (tasks, data sheets, instrument clock).
  /// </summary>
  internal class TabPageProgConfig : TabPageConfigureMask
  {
    ProgramType m_programType;

    public TabPageProgConfig(ResourceManager rm, Database database, ProgramType programType) : base(rm, database, "Tab.ProgConfig.Text")
    {
      m_programType = programType;
    }

    protected override void AddLines()
    {
      // The lambdas capture this local rather than the field, so every box reads and writes the
      // Config present when the lines are built.
      Config c = m_config;
      AddCheck("Label.TaskManagement.Text", "IsTaskManagement", () => c.IsTaskManagement, v => c.IsTaskManagement = v);
      AddCheck("Label.DataSheet.Text", "IsDataSheet", () => c.IsDataSheet, v => c.IsDataSheet = v);
      AddCheck("Label.SynchronizeTime.Text", "SynchronizeTime", () => c.SynchronizeTime, v => c.SynchronizeTime = v);
    }
  }
}

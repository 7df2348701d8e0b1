using System.Resources;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Data-sheet tab of SystemMask (shown when Config.IsDataSheet): the system's data-sheet
	/// notes, stored with the system.
	/// </summary>
	internal class TabPageDataSheet : TabPageSystem
	{
		public TabPageDataSheet(Database database, ResourceManager rm, ProgramType programType, string systemID)
			: base(database, rm, programType, systemID, "Tab.DataSheet.Text")
		{
		}

		protected override void AddLines(TEntryMask entryMask)
		{
			entryMask.AddLineMulti(Localize.GetText(m_rm, "Label.DataSheet.Text"), "DataSheet", 400, 4000, 200);
		}
	}
}

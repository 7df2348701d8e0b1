/*
 * Builds the test-data tab of the compliance data: two free-text lines for the test type and test
 * point, and a filtered line for the hours operated, each bound to the field key given with it.
 */
using System.Resources;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Compliance tab of SystemMask: the test (type, test point, hours operated).
	/// </summary>
	internal class ComplianceTabPageTestData : TabPageSystem
	{
		public ComplianceTabPageTestData(Database database, ResourceManager rm, ProgramType programType, string systemID)
			: base(database, rm, programType, systemID, "Tab.Compliance.TestData.Text")
		{
		}

		protected override void AddLines(TEntryMask entryMask)
		{
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.TestDataType.Text"), "ComplTestDataType", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.TestDataPoint.Text"), "ComplTestDataPoint", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.TestDataHourOperated.Text"), "ComplTestDataHourOperated", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
		}
	}
}

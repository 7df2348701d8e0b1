/*
 * Builds the fuel tab of the compliance data. Its first line shows the equipment type as label
 * text, and the other lines take the fuel name and numeric consumption values. The two setters
 * accept values from outside the tab and write them into the mask.
 */
using System.Resources;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;
using ElnoRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Compliance tab of SystemMask: the fuel and its consumption. It shows the equipment type
	/// chosen on the equipment tab and takes over its site-rated horsepower as engine power.
	/// </summary>
	internal class ComplianceTabFuelData : TabPageSystem
	{
		private EquipmentType m_equipmentType;

		public ComplianceTabFuelData(Database database, ResourceManager rm, ProgramType programType, string systemID)
			: base(database, rm, programType, systemID, "Tab.Compliance.Fuel.Text")
		{
		}

		protected override void AddLines(TEntryMask entryMask)
		{
			// ComplFuelEquipmentText is the key of the label part that SetEquipmentType writes to.
			entryMask.AddLineTextLabel(Localize.GetText(m_rm, "Label.Compliance.ComplEquipment.Text"), "ComplFuelEquipment", 0, 0, TEntryMaskFilter.FilterNone, false, "ComplFuelEquipmentText", 200);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Fuel.Text"), "ComplFuelName", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.FuelConsumption.Text"), "ComplTestDataFuelUsage", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.FuelHeatContent.Text"), "ComplTestDataFuelHeatContent", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.HeatInput.Text"), "ComplFuelHeatInput", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.SpecificFuelConsumption.Text"), "ComplFuelSpecificFuelComsumption", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.EnginePower.Text"), "ComplFuelEngineHorsepower", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
		}

		/// <summary>
		/// Reading all entries first and filling them back keeps what the user has typed on this
		/// tab, with only the equipment text replaced.
		/// </summary>
		public void SetEquipmentType(string strEquipmentType, EquipmentType equipmentType)
		{
			m_equipmentType = equipmentType;
			FieldList fields = new FieldList();
			m_entryMask.Read(fields);
			fields.SetField("ComplFuelEquipmentText", strEquipmentType);
			m_entryMask.Fill(fields);
		}

		public void UpdateSiteRatedHorsePower(string strSiteRatedHP)
		{
			FieldList fields = new FieldList();
			m_entryMask.Read(fields);
			// Overwrites any engine power typed before, and the value is taken over as text.
			fields.SetField("ComplFuelEngineHorsepower", strSiteRatedHP);
			m_entryMask.Fill(fields);
		}
	}
}

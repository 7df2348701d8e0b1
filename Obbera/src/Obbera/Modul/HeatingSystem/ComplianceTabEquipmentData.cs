/*
 * Builds the equipment tab of the compliance data and reads back from it what the fuel tab needs.
 * The combo box lists every EquipmentType value, keyed by its number as text and labelled through
 * the resource "Equipment.<name>.Text". The other lines are free text or filtered entries. The
 * getters read the mask's current entries on each call, so they reflect unsaved edits.
 */
using System.Resources;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;
using ElnoRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Compliance tab of SystemMask: the tested equipment (type, identification, site rating and
	/// permit limits).
	/// </summary>
	internal class ComplianceTabEquipmentData : TabPageSystem
	{
		public ComplianceTabEquipmentData(Database database, ResourceManager rm, ProgramType programType, string systemID)
			: base(database, rm, programType, systemID, "Tab.Compliance.EquipmentData.Text")
		{
		}

		protected override void AddLines(TEntryMask entryMask)
		{
			FieldList types = new FieldList();
			// Enum.GetValues returns the values sorted by their numbers, so the list follows that
			// order.
			foreach (EquipmentType type in System.Enum.GetValues(typeof(EquipmentType)))
				types.AddField(((uint)type).ToString(), Localize.GetText(m_rm, "Equipment." + type + ".Text"));
			entryMask.AddLineComboTranslate(Localize.GetText(m_rm, "Label.Compliance.ComplEquipment.Text"), "ComplEquipment", 200, 255, types, string.Empty);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentId.Text"), "ComplEquipmentId", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentManufacturer.Text"), "ComplEquipmentManufacturer", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentModel.Text"), "ComplEquipmentModel", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSerial.Text"), "ComplEquipmentSerial", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSiteRated.Text"), "ComplEquipmentSiteRated", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentSiteRpm.Text"), "ComplEquipmentSiteRpm", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitNo.Text"), "ComplEquipmentPermitNo", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitNOx.Text"), "ComplEquipmentPermitNOX", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitCo.Text"), "ComplEquipmentPermitCo", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitUnit.Text"), "ComplEquipmentPermitUnit", 100, 20);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentPermitLoad.Text"), "ComplEquipmentPermitload", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ComplEquipmentO2Correct.Text"), "ComplEquipmentO2Correct", 100, 20, TEntryMaskFilter.FilterDigitPoint, false);
		}

		/// <summary>
		/// Builds a fresh list on every call, so the result holds only what the mask shows now.
		/// </summary>
		private FieldList ReadMask()
		{
			FieldList fields = new FieldList();
			m_entryMask.Read(fields);
			return fields;
		}

		public EquipmentType GetEquipmentType()
		{
			uint type;
			// An empty or non-numeric entry leaves type at 0, so the result is then
			// (EquipmentType)0; the entry "2" gives (EquipmentType)2.
			uint.TryParse(ReadMask().GetField("ComplEquipment"), out type);
			return (EquipmentType)type;
		}

		public string GetEquipmentTypeString()
		{
			// The enum name forms the resource key, as in AddLines; a number without a named value
			// turns into its digits, and the key then matches none of the listed types.
			return Localize.GetText(m_rm, "Equipment." + GetEquipmentType() + ".Text");
		}

		public string GetSiteRatedHorsePower()
		{
			// Returned exactly as typed, without conversion.
			return ReadMask().GetField("ComplEquipmentSiteRated");
		}
	}
}

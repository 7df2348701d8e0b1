/*
 * Builds the compliance tab for the third-party tester's contact data. Unlike the other tabs it is
 * given no system id. Init fills it from the field list passed in and hooks Apply, and ReadData
 * hands its entries back into a field list once the mask's checks pass.
 */
using System.Resources;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Compliance tab of SystemMask: the third-party tester's address. Filled from the system's
	/// field list; an edit enables Apply.
	/// </summary>
	internal class ComplianceThirdPartyTesterMask : TabPageSystem
	{
		private FieldList m_systemFields;
		private TButtonX m_buttonApply;

		public ComplianceThirdPartyTesterMask(ResourceManager rm, ProgramType programType, Database database, ref FieldList systemFields, TButtonX buttonApply)
			: base(database, rm, programType, string.Empty, "Tab.Compliance.3rdPartyTester.Text")
		{
			m_systemFields = systemFields;
			m_buttonApply = buttonApply;
		}

		protected override void AddLines(TEntryMask entryMask)
		{
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ThirdPCompanyName.Text"), "ComplThirdPCompanyName", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Compliance.ThirdPPerson.Text"), "ComplThirdPPerson", 200, 64);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Street.Text"), "ComplThirdPStreet", 200, 64);
			// ZIP code and city share one line, as do the box ZIP code and box city below.
			entryMask.AddLineText2(Localize.GetText(m_rm, "Label.ZIPCity.Text"), "ComplThirdPZipcode", 50, 10, TEntryMaskFilter.FilterNone, false, "ComplThirdPCity", 150, 64, TEntryMaskFilter.FilterNone, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.POBox.Text"), "ComplThirdPPoBox", 200, 64);
			entryMask.AddLineText2(Localize.GetText(m_rm, "Label.PBZIPCode.Text"), "ComplThirdPPoZipCode", 50, 10, TEntryMaskFilter.FilterNone, false, "ComplThirdPPoCity", 150, 64, TEntryMaskFilter.FilterNone, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.Phone.Text"), "ComplThirdPPhone", 200, 64, TEntryMaskFilter.FilterPhoneNumber, false);
			entryMask.AddLineText(Localize.GetText(m_rm, "Label.EMail.Text"), "ComplThirdPEmail", 200, 64, TEntryMaskFilter.FilterEMail, false);
			entryMask.AddLineMulti(Localize.GetText(m_rm, "Label.Remark.Text"), "ComplThirdPRemark", 200, 255, 60);
		}

		public override void Init()
		{
			base.Init();
			m_entryMask.Fill(m_systemFields);
			// Hooked only after the fill, so only later changes count as edits and enable Apply.
			ValuesChanged += delegate { m_buttonApply.Enabled = true; };
		}

		// Adds the tester's fields to the system's list; false if the mask does not pass its checks.
		public bool ReadData(ref FieldList fields)
		{
			// On a failed check the caller's list is left unchanged.
			if (!m_entryMask.Check())
				return false;
			// Adds the tester's entries to the list passed in, alongside the fields already there.
			m_entryMask.Read(fields);
			return true;
		}
	}
}

/*
 * Lets the user edit the values of a stored form through an entry mask built from the form's
 * template. The constructor passes m_formularData to GetFormularDetails and reads the template
 * named by the resulting Template detail. It adds one mask line for each template field that has a
 * field ID, and fills the mask from m_formularData. On OK the mask reads its entries back into
 * that same list, and the whole list is written for the form ID. Values of fields that have no
 * line therefore go back exactly as they came in.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using BrateVan;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Edits the values of a stored entry form: one line for each entry, check-box and list field
	/// of its template (TReport, ReportType.Formular), filled with the form's values; OK writes
	/// them back (Formular.WriteData), keeping the values of fields the template does not show.
	/// </summary>
	internal class FormEditDialog : Form
	{
	#region Variablen

		private Database m_database;
		private ResourceManager m_rm;
		private string m_strFormularID;
		private FieldList m_formularData;
		private TEntryMask m_entryMask;

	#endregion

	#region Konstruktor

		public FormEditDialog(Database database, string formularID, ProgramType programType)
		{
			m_database = database;
			m_strFormularID = formularID;
			m_rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);

			Text = Localize.GetText(m_rm, "FormEdit.Title");
			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			Font = UIDefaults.DialogFont;
			ClientSize = new Size(520, 480);

			m_formularData = new FieldList();
			Formular formular = new Formular(m_database);
			FieldList details = formular.GetFormularDetails(m_strFormularID, false, m_formularData);
			TReport report = new TReport(m_database);
			report.ReadTemplate(details.GetField("Template"), ReportType.Formular, programType);

			Panel panel = new Panel();
			panel.SetBounds(0, 0, ClientSize.Width, ClientSize.Height - 46);
			panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			panel.AutoScroll = true;
			Controls.Add(panel);
			m_entryMask = new TEntryMask();
			m_entryMask.Location = new Point(10, 10);
			panel.Controls.Add(m_entryMask);
			foreach (TReportField field in report.ReportFields)
			{
				// A template field without an ID has nothing to edit, so it gets no line.
				if (field.FieldID.Length == 0)
				{
					continue;
				}
				// The label is the field's hint, or its ID when the hint is empty.
				string label = field.Hint.Length > 0 ? field.Hint : field.FieldID;
				if (field.Type == TReportFieldType.BoolCheck)
				{
					// A check-box line stores "1" or "0". Field types other than these three get
					// no line, so their values in m_formularData stay untouched.
					m_entryMask.AddLineCheckBox(label, field.FieldID, 20, null, false);
				}
				else if (field.Type == TReportFieldType.entryField || field.Type == TReportFieldType.ListSelect)
				{
					// Entry fields and list-select fields are both edited as free text, up to 255
					// characters, in a 250-pixel box.
					m_entryMask.AddLineText(label, field.FieldID, 250, 255);
				}
			}
			m_entryMask.Fill(m_formularData);

			AcceptButton = Obbera.UI.Forms.DialogButtons.Add(this, m_rm, new EventHandler(OnOK));
		}

	#endregion

	#region funktionen

		private void OnOK(object sender, EventArgs e)
		{
			// Read only overwrites the fields that have shown lines. Every other value read in the
			// constructor is kept and written back unchanged.
			m_entryMask.Read(m_formularData);
			new Formular(m_database).WriteData(m_strFormularID, m_formularData);
			DialogResult = DialogResult.OK;
			Close();
		}

	#endregion
	}
}

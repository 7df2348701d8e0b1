using System;
using System.Data.Common;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Asks whether the entry form of the chosen measurement (its Template) is to be copied. OK
	/// stores a new form with the next free form number and that template; FormularID is then
	/// the new form's ID (the caller writes the copied values into it).
	/// </summary>
	internal class CopyFormDialog : Form
	{
	#region Variablen

		private Database m_database;
		private ResourceManager m_rm;
		private Label m_labelTemplate;
		private string m_strTemplate = string.Empty;
		private string m_strFormularID = string.Empty;

	#endregion

	#region Konstruktor

		public CopyFormDialog(Database database)
		{
			m_database = database;
			m_rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);

			Text = Localize.GetText(m_rm, "CopyForm.Title");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			Font = UIDefaults.DialogFont;
			ClientSize = new Size(420, 110);

			m_labelTemplate = new Label();
			m_labelTemplate.SetBounds(10, 10, 400, 40);
			Controls.Add(m_labelTemplate);

			AcceptButton = Obbera.UI.Forms.DialogButtons.Add(this, m_rm, new EventHandler(OnOK));
		}

	#endregion

	#region funktionen

		// The template (entry form name) of the form to copy.
		public string Template
		{
			get { return m_strTemplate; }
			set
			{
				m_strTemplate = value ?? string.Empty;
				m_labelTemplate.Text = string.Format(Localize.GetText(m_rm, "CopyForm.Template.Text"), m_strTemplate);
			}
		}

		// The ID of the new form (empty until OK).
		public string FormularID
		{
			get { return m_strFormularID; }
		}

		private void OnOK(object sender, EventArgs e)
		{
			string formularID;
			using (DbCommand command = m_database.Connection.CreateCommand())
			{
				command.CommandText = "SELECT MAX(INT(FormularID)) FROM Formular";
				object value = command.ExecuteScalar();
				formularID = (null == value || value is DBNull) ? "1" : (Convert.ToInt64(value) + 1).ToString();
			}
			FieldList fields = new FieldList();
			fields.AddField("FormularID", formularID);
			fields.AddField("Template", m_strTemplate);
			using (DbCommand command = m_database.Connection.CreateCommand())
			{
				command.CommandText = m_database.MakeInsert("Formular", fields);
				command.ExecuteNonQuery();
			}
			m_strFormularID = formularID;
			DialogResult = DialogResult.OK;
			Close();
		}

	#endregion
	}
}

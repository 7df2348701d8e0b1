/*
 * Shows one system's data-sheet tab page on its own in a resizable dialog and stores the page on
 * OK. The constructor builds the page from the database, the module's resources, the program type
 * and the system ID, calls Init on it, and then takes the window title from the page. OnOK passes
 * the system ID kept from the constructor to the page's Apply, then closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Edits the data sheet of a system: the data-sheet tab of the system mask (TabPageDataSheet)
	/// in a dialog; OK stores it into the system.
	/// </summary>
	internal class DataSheetEditDialog : Form
	{
	#region Variablen

		private string m_strSystemID;
		private TabPageDataSheet m_tabDataSheet;

	#endregion

	#region Konstruktor

		public DataSheetEditDialog(Database database, string systemID, ProgramType programType)
		{
			m_strSystemID = systemID;
			ResourceManager rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);

			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			Font = UIDefaults.DialogFont;
			ClientSize = new Size(520, 340);

			UltraTabControl tabControl = new UltraTabControl();
			// The tab control keeps a 10-pixel margin on the top, left and right, and leaves 56
			// pixels below it for the dialog buttons. In the 520 by 340 client area it is 500 by
			// 274, and its anchors let it grow with the dialog.
			tabControl.SetBounds(10, 10, ClientSize.Width - 20, ClientSize.Height - 66);
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(tabControl);
			m_tabDataSheet = new TabPageDataSheet(database, rm, programType, systemID);
			tabControl.Tabs.Add(m_tabDataSheet);
			// The title is read from the page only after Init has run.
			m_tabDataSheet.Init();
			Text = m_tabDataSheet.Text;

			Obbera.UI.Forms.DialogButtons.Add(this, rm, new EventHandler(OnOK));
		}

	#endregion

	#region funktionen

		private void OnOK(object sender, EventArgs e)
		{
			m_tabDataSheet.Apply(m_strSystemID);
			DialogResult = DialogResult.OK;
			Close();
		}

	#endregion
	}
}

/*
 * Lets the user create or edit a heating system inside the main window's panel. The module is
 * admitted only with data rights and customer management, and it is enabled only once a customer
 * is chosen. Activate chooses between editing and creating by whether a system id is set, builds
 * the mask with the Apply and Copy buttons, and lays them out again on every panel resize.
 * Deactivate undoes all of it. The actual customer and system arrive through the setters the main
 * window calls on every change.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// Host module of SystemMask (index ModulIndex.Cust_Systems): edits the actual system, or,
	/// with a customer but no system chosen, creates a new system for that customer. Apply stores
	/// the mask; once SystemMask reports it has finished, the stored system becomes the actual
	/// one (OnSystemChanged).
	/// </summary>
	public class ChangeSystem : Interface
	{
	#region Variablen

		private ResourceManager m_rm;
		private ProgramType m_programType;
		private Panel m_modulPanel;
		private SystemMask m_systemMask;
		private TButtonX m_buttonApply;
		private TButtonX m_buttonCopyFrom;
		private string m_strActualCustomerID = string.Empty;
		private string m_strActualCustomerName = string.Empty;
		private string m_strActualSystemID = string.Empty;

	#endregion

		public ChangeSystem()
		{
			// Texts and bitmaps come from the module's resource set in this assembly.
			m_rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);
		}

	#region Interface

		public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
		{
			m_programType = programType;
			return (userRights & UserRights.Data) != 0 && config.IsCustomerManagement;
		}

		public override string GetCategory()
		{
			return m_rm.GetString("CategorySystem");
		}

		public override string GetName()
		{
			return Localize.GetText(m_rm, "NameChangeSystem");
		}

		public override int GetIndex()
		{
			return (int)ModulIndex.Cust_Systems;
		}

		public override Bitmap GetBitmap()
		{
			return (Bitmap)m_rm.GetObject("DetailsSystemBitmap");
		}

		public override bool IsEnabled()
		{
			return m_strActualCustomerID.Length > 0;
		}

		public override void SetActualCustomer(string actualID, string actualName)
		{
			m_strActualCustomerID = actualID;
			m_strActualCustomerName = actualName;
		}

		public override void SetActualSystem(string actualID)
		{
			m_strActualSystemID = actualID;
		}

		public override int Activate(Panel panel, Database database)
		{
			m_modulPanel = panel;
			// An empty system id means a new system for the actual customer.
			bool fUpdate = m_strActualSystemID.Length > 0;
			FieldList systemFields = new FieldList();
			if (fUpdate)
			{
				systemFields = new DalmeRex.HeatingSystem(database).GetSystemDetails(m_strActualSystemID, false);
				// When editing, the customer id is taken from the stored system, so the mask works
				// with the system's own customer.
				m_strActualCustomerID = systemFields.GetField("CustomerID");
			}
			OnModulHeader(m_strActualCustomerName + ": " + Localize.GetText(m_rm, fUpdate ? "ChangeSystem" : "NewSystem"));

			m_buttonApply = new TButtonX(m_rm, "Apply");
			m_buttonApply.Click += new EventHandler(this.OnApplyClick);
			m_buttonCopyFrom = new TButtonX(m_rm, "CopyFrom");
			// The mask receives both buttons so it can use them itself; Apply's click here only
			// triggers the save.
			m_systemMask = new SystemMask(m_rm, m_programType, fUpdate, database, systemFields, m_strActualCustomerID, m_buttonApply, m_buttonCopyFrom);
			m_systemMask.finished += new SystemFinishedEventHandler(this.OnSystemFinished);

			panel.Controls.Add(m_systemMask);
			panel.Controls.Add(m_buttonApply);
			panel.Controls.Add(m_buttonCopyFrom);
			panel.Resize += new EventHandler(this.OnResize);
			// Called once by hand, so the first layout does not wait for a resize.
			OnResize(panel, EventArgs.Empty);
			return 0;
		}

		public override bool Deactivate()
		{
			// The panel belongs to the main window and outlives this module, so the handler is
			// removed before the controls are disposed.
			m_modulPanel.Resize -= new EventHandler(this.OnResize);
			m_modulPanel.Controls.Remove(m_systemMask);
			m_modulPanel.Controls.Remove(m_buttonApply);
			m_modulPanel.Controls.Remove(m_buttonCopyFrom);
			m_systemMask.Dispose();
			m_buttonApply.Dispose();
			m_buttonCopyFrom.Dispose();
			return true;
		}

	#endregion

	#region Events

		private void OnResize(object sender, EventArgs e)
		{
			// Example: a client height of 500 and a button height of 23 put the buttons at 467 and
			// make the mask 457 high.
			int buttonTop = m_modulPanel.ClientSize.Height - m_buttonApply.Height - 10;
			m_systemMask.SetBounds(0, 0, m_modulPanel.ClientSize.Width, buttonTop - 10);
			m_buttonApply.Location = new Point(10, buttonTop);
			m_buttonCopyFrom.Location = new Point(m_buttonApply.Right + 15, buttonTop);
		}

		private void OnApplyClick(object sender, EventArgs e)
		{
			m_systemMask.SaveData();
		}

		/// <summary>
		/// Disabling Apply blocks a second save. The raised change returns to this module through
		/// SetActualSystem, so a later Activate edits the stored system.
		/// </summary>
		private void OnSystemFinished(object sender, SystemFinishedEventArgs e)
		{
			m_strActualSystemID = e.SystemID;
			m_buttonApply.Enabled = false;
			OnSystemChanged(e.SystemID);
		}

	#endregion
	}
}

/*
 * Provides a settings page with two device memory actions: deleting all stored memory and removing
 * empty folders. Init builds the labels and buttons. The Device setter picks the clear-all
 * wording, and whether the empty-folder controls show, from the program type and the device type.
 * The Connected setter shows and enables the buttons. Each click first asks a yes/no question,
 * then runs the device call under a wait cursor and reports either the result or the exception
 * message. Init must run before Device or Connected are set, since both setters use the controls
 * it creates.
 */
using System;
using System.Windows.Forms;
using System.Resources;

using Obbera.Base;
using DalmeRex;
using Obbera.UI.Errors;
using Obbera.UI.Controls;
using ElnoRex.Obbera330General;
using ElnoRex;
using ObberaDevices = ElnoRex.DeviceType;

namespace Obbera.Modul.Obbera330.TabPages
{
	internal class TabPageMemory : TabPageConfig
	{
		private ResourceManager m_rm = null;
		#region members

		/// <summary>
		/// Together with the device type, this decides both the label wording in the Device setter
		/// and the question number chosen in OnClearAllClick.
		/// </summary>
		private Obbera.Base.ProgramType m_programType;
		private DalmeRex.Database m_database = null;
		private ElnoRex.Obbera330General.Obbera330General m_device = null;
		private TButtonX m_buttonClearAll = null;
		private TLabel m_labelClearAll = null;
		private TButtonX m_buttonClearEmpty = null;
		private TLabel m_labelClearEmpty = null;

		#endregion

		#region constructor

		public TabPageMemory(ResourceManager rm, DalmeRex.Database database, Obbera.Base.ProgramType programType)
		{
			m_rm = rm;
			m_database = database;
			m_programType = programType;

			this.Text = Localize.GetText(m_rm, "Tab.Memory.Text");
		}

		#endregion

		public override void Init()
		{
			#region label clear all values
			
			// The Device setter overwrites this text with one of three localized texts once a
			// device is assigned.
			m_labelClearAll = new TLabel("text is retrieved after connection ... I hope", 10, 20);
			this.TabPage.Controls.Add(m_labelClearAll);
			
			#endregion

			#region button clear all values
			
			m_buttonClearAll = new TButtonX(m_rm, "ClearMemory");
			m_buttonClearAll.Left = 10;
			m_buttonClearAll.Top = m_labelClearAll.Bottom + 10;
			// Both buttons start disabled and are enabled only by the Connected setter; the click
			// handlers use m_device.
			m_buttonClearAll.Enabled = false;
			m_buttonClearAll.Click += new System.EventHandler(OnClearAllClick);
			this.TabPage.Controls.Add(m_buttonClearAll);
			
			#endregion

			#region label clear empty directories only

			m_labelClearEmpty = new TLabel(Localize.GetText(m_rm, "Label.ClearEmpty.Text"), 10, m_buttonClearAll.Bottom + 30);
			// Hidden here; the Device setter shows it only for a device that falls into its last
			// branch.
			m_labelClearEmpty.Visible = false;
			this.TabPage.Controls.Add(m_labelClearEmpty);

			#endregion

			#region button clear empty directories only

			m_buttonClearEmpty = new TButtonX(m_rm, "ClearEmpty");
			m_buttonClearEmpty.Left = 10;
			m_buttonClearEmpty.Top = m_labelClearEmpty.Bottom + 10;
			m_buttonClearEmpty.Enabled = false;
			m_buttonClearEmpty.Click += new System.EventHandler(OnClearEmptyClick);
			m_buttonClearEmpty.Visible = false;
			this.TabPage.Controls.Add(m_buttonClearEmpty);

			#endregion

			//set positions of controls
			OnResizePage(this, EventArgs.Empty);

			//set eventhandler for resize
			this.TabPage.Resize += new System.EventHandler(OnResizePage);
		}

		public override ElnoRex.Obbera330General.Obbera330General Device
		{
			get
			{
				return m_device;
			}
			set
			{
				m_device = value;

				// Example: outside BA mode, an Obbera330 takes the middle branch and hides the
				// empty-folder controls, while any other device type there takes the last branch
				// and shows them.
				bool showBtnEmpty = false;

				// In BA mode every device type except Obbera330Modular gets the folder wording
				// and never shows the empty-folder button.
				if (m_programType == ProgramType.BA && m_device.DeviceType != ObberaDevices.Obbera330Modular)
				{
					m_labelClearAll.Text = Localize.GetText(m_rm, "Label.ClearMemoryAllFolder.Text");
				}
				else if (m_device.DeviceType == ObberaDevices.Obbera330)
				{
					m_labelClearAll.Text = Localize.GetText(m_rm, "Label.ClearMemoryAllNone.Text");
					showBtnEmpty = false;
				}
				else
				{
					m_labelClearAll.Text = Localize.GetText(m_rm, "Label.ClearMemoryAllCustomer.Text");
					showBtnEmpty = true;
				}

				m_labelClearEmpty.Visible = showBtnEmpty;
				m_buttonClearEmpty.Visible = showBtnEmpty;
			}
		}

		public override bool Connected
		{
			set
			{
				// The visibility of the empty-folder controls is left to the Device setter; this
				// setter only toggles whether that button is enabled, so it can be enabled while
				// hidden.
				m_buttonClearAll.Visible = value;
				m_labelClearAll.Visible = value;
				m_buttonClearAll.Enabled = value;
				m_buttonClearEmpty.Enabled = value;
			}
		}


		//***********************
		// local helper methods
		//***********************

		private void OnResizePage(object sender, System.EventArgs e)
		{
		}

		private void OnClearAllClick(object sender, System.EventArgs e)
		{
			int number;
			
			// This is the same three-way choice as in the Device setter, so the question asked
			// matches the label wording currently shown.
			if (m_programType == ProgramType.BA && m_device.DeviceType != ObberaDevices.Obbera330Modular)
			{
				number = 21018;
			}
			else
			{
				if (m_device.DeviceType == ObberaDevices.Obbera330)
				{
					number = 21014;
				}
				else
				{
					number = 21019;
				}
			}

			// If the user declines, nothing is sent to the device.
			if (!Error.showQuestion(m_rm, number))
			{
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				m_device.DeleteMemory();
				// The cursor is reset both here and in the catch, because an exception from
				// DeleteMemory skips this line.
				Cursor.Current = Cursors.Default;
				
				Error.showInfo(m_rm, 21012);
			}
			catch (System.Exception ex)
			{
				Cursor.Current = Cursors.Default;
				Error.showErrorText(m_rm, 21016, ex.Message);
			}
		}

		private void OnClearEmptyClick(object sender, System.EventArgs e)
		{
			if (!Error.showQuestion(m_rm, 21028))
			{
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// The count returned by the device is passed as text into the info message.
				int hits = m_device.RemoveEmptyFolders();

				Cursor.Current = Cursors.Default;

				Error.showInfoText(m_rm, 21029, hits.ToString());
			}
			catch (System.Exception ex)
			{
				Cursor.Current = Cursors.Default;
				// Both handlers report failures with the same error number, adding the exception
				// message.
				Error.showErrorText(m_rm, 21016, ex.Message);
			}
		}

	} // end class TabPageMemory
}

/*
 * Shows the device's print text lines in a masked entry, lets the user fill them with owner data
 * from the database, and writes them back on Apply. ReadActualData loads the lines when the tab is
 * selected, or when the connection comes up while the tab is selected. The enabled state of the
 * owner button doubles as the marker that the lines are loaded. Field names are the 1-based line
 * numbers as strings, and Apply turns them back into 0-based device indices. Disconnecting clears
 * and hides everything, so the next selection reads again.
 */
using System;
using System.Windows.Forms;
using System.Resources;

using Obbera.UI.Errors;
using Obbera.UI.Controls;
using ElnoRex.Obbera330General;
using Obbera.Base;
using DalmeRex;
using ElnoRex;

namespace Obbera.Modul.Obbera330.TabPages
{
	internal class TabPagePrintText : TabPageConfig
	{
		private ResourceManager m_rm = null;
		#region members

		private DalmeRex.Database m_database = null;
		private ElnoRex.Obbera330General.Obbera330General m_device = null;

		private TButtonX m_buttonOwner = null;
		private TEntryMask m_entryPrint = null;
		/// <summary>
		/// Starts true here; the Connected setter keeps it current, and OnSelectedTabChanged reads
		/// only while it is true.
		/// </summary>
		private bool m_bConnected;

		#endregion

		#region constructor

		public TabPagePrintText(ResourceManager rm, DalmeRex.Database database)
		{
			m_rm = rm;
			m_database = database;
			m_bConnected = true;

			this.Text = Localize.GetText(m_rm, "Tab.PrintText.Text");
		}

		#endregion

		public override void Init()
		{
			#region button owner

			m_buttonOwner = new TButtonX(m_rm, "Owner");
			m_buttonOwner.Enabled = false;
			m_buttonOwner.Click += new System.EventHandler(OnButtonOwnerClicked);
			this.TabPage.Controls.Add(m_buttonOwner);

			#endregion

			#region print entry

			m_entryPrint = new TEntryMask();
			// Stays hidden until ReadActualData finds at least one line.
			m_entryPrint.Hide();
			this.TabPage.Controls.Add(m_entryPrint);

			#endregion

			this.TabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(OnSelectedTabChanged);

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
			}
		}

		public override bool Connected
		{
			set
			{
				m_bConnected = value;
				// Disabling the owner button here also re-arms the read in OnSelectedTabChanged.
				if (!value)
				{
					m_entryPrint.Clear();
					m_entryPrint.Hide();
					m_buttonOwner.Hide();
					m_buttonOwner.Enabled = false;
				}
				else if (this.Selected)
				{
					ReadActualData();
				}
			}
		}


		//***********************
		// local helper methods
		//***********************

		private void OnResizePage(object sender, System.EventArgs e)
		{
			m_entryPrint.Location = new System.Drawing.Point(10, 20);
			// The owner button is kept 10 pixels above the bottom edge; this is recomputed on
			// every resize.
			m_buttonOwner.Location = new System.Drawing.Point(10, this.TabPage.Height - 10 - m_buttonOwner.Height);
		}

		private void ReadActualData()
		{
			try
			{
				int count = m_device.GetPrintTextNumber();
				// On a zero or negative count the error is shown and the entry and owner button
				// keep their current state, which is hidden after a disconnect.
				if(count < 1)
				{
					Error.showError(m_rm, 21001);			// no print text available
					return;
				}
				
				//set actual text

				m_entryPrint.Clear();
				m_entryPrint.Show();

				FieldList fl = new FieldList();

				for (int i = 0; i < count; i++)
				{
					string textLine = Localize.GetText(m_rm, "Label.Line.Text");
					int lineNumber = i + 1;

					fl.AddField(lineNumber.ToString(), m_device.GetPrintText(i));

					if (i < count - 1) // last line is additional line                   
					{
						m_entryPrint.AddLineText(textLine + " " + lineNumber.ToString(), lineNumber.ToString(), 200, 24);
					}
					else
					{
						m_entryPrint.AddLineText(Localize.GetText(m_rm, "Label.Footer.Text"), lineNumber.ToString(), 200, 24);
					}
				}
				// The texts read are no change: the handler is attached after filling, once.
				m_entryPrint.TextChanged -= new System.EventHandler(OnTextChanged);
				m_entryPrint.Fill(fl);
				m_entryPrint.TextChanged += new System.EventHandler(OnTextChanged);

				m_buttonOwner.Show();
				// An enabled owner button marks the lines as loaded, so OnSelectedTabChanged skips
				// reading while it is enabled.
				m_buttonOwner.Enabled = true;

				m_entryPrint.Focus();
			}
			catch (ElnoRex.DeviceException e)
			{
				Error.showErrorText(m_rm, 21002, e.Message);
			}

		}

		private void OnButtonOwnerClicked(object sender, EventArgs e)
		{
			//read owner data from db
			Config config = new Config(m_database);

			FieldList fl = new FieldList();
			// Owner data goes into fields 1 to 4, which are the first four print lines.
			fl.AddField("1", config.OwnerCompany);
			fl.AddField("2", config.OwnerStreet);
			fl.AddField("3", config.OwnerCity);
			fl.AddField("4", config.OwnerHomepage);

			m_entryPrint.Fill(fl);
		}

		public override bool Apply()
		{
			bool valueOK = true;

			// now send data to instrument
			FieldList fl = new FieldList();
			m_entryPrint.Read(fl);
			
			try			
			{
				//send print text to device
				for (int i = 0; i < fl.Count; i++)
				{
					string strLine = fl.GetFieldName(i);
					// Field name "1" becomes device index 0, reversing the numbering used in
					// ReadActualData.
					m_device.SetPrintText(Convert.ToInt32(strLine) - 1, fl.GetField(i));
				}
			}
			catch (ElnoRex.DeviceException e)
			{
				// A device error stops the loop at the failing line; lines sent before it have
				// already been written.
				valueOK = false;
				Error.showErrorText(m_rm, 21003, e.Message);
			}

			return valueOK;
		}

		private void OnTextChanged(object sender, System.EventArgs e)
		{
			OnValuesChanged();
		}

		private void OnSelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
		{
			// Reads once per connection: after a successful read the owner button is enabled, and
			// later selections keep the edited text.
			if (e.Tab == this && m_bConnected && !m_buttonOwner.Enabled)
			{
				ReadActualData();
			}
		}
	} // end class TabPagePrintText
}

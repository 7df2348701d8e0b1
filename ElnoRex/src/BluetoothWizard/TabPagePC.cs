/*
 * A wizard tab that tells the user whether a WIDCOMM Bluetooth transport exists and lets the
 * wizard go on only if it does. Init wires the tab-change and resize handlers; each OnTimer call,
 * while the page is selected and m_wclAPI is active, sets the info box text and icon and reports
 * the state.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.Base.Log;
using Obbera.UI.Controls;

namespace ElnoRex.BluetoothWizard
{
    internal class TabPagePC : TabPageBTWizard
    {
		private TInfoBox m_infoBox;
		private ListView m_listView;
		private ProgressBar m_progressBar;
		private TButtonX m_buttonRefresh;

		private BluetoothInstrument m_bluetoothInstrument;

        public TabPagePC(ResourceManager rm, BluetoothInstrument bluetoothInstrument)
        {
			m_rm = rm;
			m_bluetoothInstrument = bluetoothInstrument;
			Text = Localize.GetText(m_rm, "Tab.PC.Text");
        }
		public override void Init(ListView listView, TInfoBox infoBox, ProgressBar progressBar, TButtonX buttonRefresh)
        {
			m_infoBox = infoBox;
			m_listView = listView;
			m_progressBar = progressBar;
			m_buttonRefresh = buttonRefresh;

			TabControl.SelectedTabChanged += OnSelectedTabChanged;
			TabPage.Resize += OnResizePage;
			OnResizePage(this, EventArgs.Empty);
        }
		private void OnResizePage(object sender, EventArgs e)
		{
			// Uses the same bottom-up layout as the devices page, with 15-pixel gaps between the
			// list, the info box and the progress bar.
			m_listView.Width = TabPage.Width - 24;
			m_infoBox.Width = m_listView.Width;
			m_progressBar.Width = m_infoBox.Width;
			m_progressBar.Top = TabPage.Height - 15 - m_progressBar.Height;
			m_infoBox.Top = m_progressBar.Top - m_infoBox.Height - 15;
			m_listView.Height = m_infoBox.Top - 15 - m_listView.Top;
		}

		public override void OnTimer()
		{
			if (!Selected) return;

			if (m_wclAPI.Active)
			{
				if (m_wclAPI.IsTransportExists(wcl.wclTransport.ttWIDCOMM))
				{
					m_infoBox.Text = Localize.GetText(m_rm, "Info.BluetoothOK.Text");
					m_infoBox.Icon = (Icon)m_rm.GetObject("InfoOK.Icon");
					BTState state = BTState.None;
					// If instrument flags were requested, the next state is Devices; with no flags
					// it stays None.
					if (m_bluetoothInstrument != 0) state = BTState.Devices;
					if (TabControl.SelectedTab == this) OnStateChanged(true, state, 0);
				}
				else
				{
					m_infoBox.Text = Localize.GetText(m_rm, "Info.BluetoothFailed.Text");
					m_infoBox.Icon = (Icon)m_rm.GetObject("InfoError.Icon");
					if (TabControl.SelectedTab == this) OnStateChanged(false, BTState.None, 0);
				}
				// The page is repainted so the new text and icon show on every tick.
				TabPage.Refresh();
			}
		}

		private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			if (e.PreviousSelectedTab == this)
			{
				m_infoBox.Icon = (Icon)m_rm.GetObject("Info.Icon");
			}
			if (e.Tab == this)
			{
				// This page only uses the info box; the list and progress bar are hidden and
				// refresh is disabled.
				m_listView.Hide();
				m_infoBox.Show();
				m_progressBar.Hide();
				m_buttonRefresh.Enabled = false;
			}
		}
    }
}

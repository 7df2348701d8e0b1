/*
 * A wizard form that leads through three tab pages, PC, devices and connection, for one
 * instrument. The pages share a list view, info box, progress bar and search button through the
 * tab control. The pages report through StateChanged, which swaps a disabled red Next button for
 * an active green one, moves to the matching page and closes with OK once connected. DeviceChanged
 * copies the chosen device into every page. A one-second timer forwards ticks to all pages until
 * the form closes, and then each page clears its Bluetooth info. Afterwards callers read
 * BluetoothClient and the last non-zero Address.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using System.Resources;
using Obbera.UI.Controls;
using Obbera.Base;
using Obbera.UI;
using wcl;
using System.Collections.Generic;
using ElnoRex.BluetoothWizard;


namespace ElnoRex
{
    public class BluetoothWizardDialog : Form
    {
        private ResourceManager m_rm;
        private Panel m_panel;
        private ListView m_listViewDevices;
        private TInfoBox m_infoBox;
        private ProgressBar m_progressBar;
        private TButtonX m_buttonRefresh;
        private UltraTabControl m_tabControlBT;
        private TButtonX m_buttonCancel;
        private TButtonEx m_buttonNextGreen;
        private TButtonEx m_buttonNextRed;
        private List<TabPageBTWizard> m_pages;
        private wclAPI m_wclAPI;
        private BluetoothInstrument m_bluetoothInstrument;
        private wcl.wclClient m_client;
        private Timer m_timer;
        private uint m_uiAddress = 0;

        /// <summary>
        /// A null api makes the dialog create its own API object. Otherwise the caller's object is
        /// shared with all pages.
        /// </summary>
        public BluetoothWizardDialog(BluetoothInstrument btInstruemt, wclAPI api)
        {
            m_bluetoothInstrument = btInstruemt;
            m_rm = new ResourceManager("ElnoRex.ElnoRex", GetType().Assembly);
            m_pages = new List<TabPageBTWizard>();
            if (api == null)
            {
                m_wclAPI = new wclAPI();
            }
            else
            {
                m_wclAPI = api;
            }
            // Pairs with ResumeLayout at the end of the constructor, so all sizes and positions
            // set in between are applied in one layout pass.
            this.SuspendLayout();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = Localize.GetText(m_rm, "Header.BluetoothWizard.Text");
            this.Icon = (System.Drawing.Icon)m_rm.GetObject("ObberaIcon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Width = 570;
            this.BackColor = UIDefaults.BackColor;
            this.TopMost = true;

            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(m_panel);

            m_tabControlBT = new UltraTabControl();
            m_tabControlBT.Left = 10;
            m_tabControlBT.Top = 10;
            m_tabControlBT.ViewStyle = ViewStyle.Default;
            m_tabControlBT.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.SingleRowFixed;
            m_tabControlBT.ClientAreaAppearance.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            m_tabControlBT.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            m_panel.Controls.Add(m_tabControlBT);

            // Created before the pages because TabPageConnection receives it. The same instance is
            // exposed through BluetoothClient.
            m_client = new wcl.wclClient();

            // The order fixes the indexes that the rest of the class relies on: 0 is the PC page,
            // 1 Devices, 2 Connection.
            m_pages.Add(new TabPagePC(m_rm, m_bluetoothInstrument));
            m_pages.Add(new TabPageDevices(m_rm, m_bluetoothInstrument));
            m_pages.Add(new TabPageConnection(m_rm, m_bluetoothInstrument, m_client));

            ImageList il = new ImageList();
            il.ImageSize = new System.Drawing.Size(32, 32);
            il.ColorDepth = ColorDepth.Depth24Bit;

            m_listViewDevices = new ListView();
            m_listViewDevices.Left = 10;
            m_listViewDevices.Top = 10;
            m_listViewDevices.Height = 100;
            m_listViewDevices.GridLines = true;
            m_listViewDevices.FullRowSelect = true;
            m_listViewDevices.View = View.LargeIcon;
            m_listViewDevices.MultiSelect = false;
            // Shared controls appear on every tab. That lets each page work with the same list,
            // info box and progress bar that Init hands it.
            m_tabControlBT.SharedControls.Add(m_listViewDevices);

            ColumnHeader chName = new ColumnHeader();
            chName.Text = "Bluetooth Name";
            chName.Width = 150;
            m_listViewDevices.Columns.Add(chName);

            ColumnHeader chAdress = new ColumnHeader();
            chAdress.Text = "Bluetooth Addrese";
            chAdress.Width = 150;
            m_listViewDevices.Columns.Add(chAdress);

            ColumnHeader chPaired = new ColumnHeader();
            chPaired.Text = "gepaart ?";
            chPaired.Width = 100;
            m_listViewDevices.Columns.Add(chPaired);

            ColumnHeader chType = new ColumnHeader();
            chType.Text = "Typ";
            chType.Width = 100;
            m_listViewDevices.Columns.Add(chType);

            m_infoBox = new TInfoBox();
            m_infoBox.Text = string.Empty;
            m_infoBox.Left = 10;
            m_infoBox.Top = m_listViewDevices.Bottom + 15;
            m_infoBox.Height = 80;
            m_tabControlBT.SharedControls.Add(m_infoBox);

            // Searching stays disabled until a page reports a disabled state in OnBTStateChanged.
            m_buttonRefresh = new TButtonX(m_rm, "BTSearch");
            m_buttonRefresh.Left = 10;
            m_buttonRefresh.Enabled = false;
            m_panel.Controls.Add(m_buttonRefresh);

            m_progressBar = new ProgressBar();
            m_progressBar.Left = m_infoBox.Left;
            m_progressBar.Minimum = 0;
            // The progress bar's range is fixed at 0 to 15.
            m_progressBar.Maximum = 15;
            m_progressBar.Height = m_buttonRefresh.Height;
            m_tabControlBT.SharedControls.Add(m_progressBar);

            // Each page gets an empty device, the API, the shared controls and both event handlers
            // before any tab is selected.
            foreach (TabPageBTWizard tabPage in m_pages)
            {
                BTDevice btDevice;
                btDevice.Radio = null;
                btDevice.Device = null;
                m_tabControlBT.Tabs.Add(tabPage);
                tabPage.wclAPI = m_wclAPI;
                tabPage.ActualDevice = btDevice;
                tabPage.Init(m_listViewDevices, m_infoBox, m_progressBar, m_buttonRefresh);
                tabPage.StateChanged += new TabPageBTWizard.BTStateEventHandler(this.OnBTStateChanged);
                tabPage.DeviceChanged += new TabPageBTWizard.BTDeviceEventHandler(this.OnDeviceChanged);
            }
            // Abschliessend sollte der Dialog in Page Devices sein
            m_tabControlBT.Tabs[1].Selected = true;
            // und schließlich auch WIRKLICH angezeigt werden 
            m_tabControlBT.Tabs[0].Selected = true;



            m_buttonCancel = new TButtonX(m_rm, "Cancel");
            m_buttonCancel.Top = 400;
            m_buttonCancel.Click += new EventHandler(this.OnButtonCancel);
            m_panel.Controls.Add(m_buttonCancel);

            // The red Next button is only an indicator: it starts disabled and has no Click
            // handler. The green button below starts hidden and is the only one that calls
            // OnButtonNext.
            m_buttonNextRed = new TButtonEx(m_rm, "NextRed", TButtonEx.Schemes.red);
            m_buttonNextRed.Enabled = false;
            m_buttonNextRed.Top = m_buttonCancel.Top;
            // Layout goes right to left. Next ends at x 550, Cancel sits 15 px to its left and
            // Refresh 15 px left of Cancel. With 100-pixel-wide buttons they start at 450, 335 and
            // 220.
            m_buttonNextRed.Left = 550 - m_buttonNextRed.Width;
            m_buttonCancel.Left = m_buttonNextRed.Left - 15 - m_buttonCancel.Width;
            m_panel.Controls.Add(m_buttonNextRed);

            m_buttonNextGreen = new TButtonEx(m_rm, "NextGreen", TButtonEx.Schemes.green);
            m_buttonNextGreen.Click += new EventHandler(this.OnButtonNext);
            m_buttonNextGreen.Hide();
            m_buttonNextGreen.Left = m_buttonNextRed.Left;
            m_buttonNextGreen.Top = m_buttonNextRed.Top;
            m_panel.Controls.Add(m_buttonNextGreen);

            m_buttonRefresh.Top = m_buttonCancel.Top;
            m_buttonRefresh.Left = m_buttonCancel.Left - 15 - m_buttonRefresh.Width;
            m_buttonRefresh.Click += new EventHandler(this.m_buttonRefresh_Click);

            // The tab control ends 10 px above the buttons. With Cancel at 400 and the tab top at
            // 10, that gives a height of 380.
            m_tabControlBT.Height = m_buttonCancel.Top - 10 - m_tabControlBT.Top;
            m_tabControlBT.Width = m_buttonNextRed.Right - m_tabControlBT.Left;

            // Pressing Escape then acts as the Cancel button.
            this.CancelButton = m_buttonCancel;

            // Die Höhe
            this.Height = m_buttonNextRed.Bottom + (int)(40f * UIDefaults.ScaleFactor);
 
            this.Load += new EventHandler(this.OnFormLoad);
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            // A Windows Forms timer, so each page's OnTimer runs on the UI thread once a second.
            m_timer = new Timer();
            m_timer.Interval = 1000;
            m_timer.Enabled = true;
            m_timer.Tick += new EventHandler(this.OnTimerTick);

            this.ResumeLayout();
        }

        /// <summary>
        /// Switches to the Devices page before forwarding the click, so the search shows on the
        /// page that lists results. Nothing happens unless index 1 really is a TabPageDevices.
        /// </summary>
        private void m_buttonRefresh_Click(object sender, EventArgs e)
        {
            TabPageDevices tabPageDevices = m_pages[1] as TabPageDevices;
            if (tabPageDevices != null)
            {
                m_pages[1].Selected = true;
                m_tabControlBT.Tabs[1].Selected = true;
                tabPageDevices.OnButtonRefresh(sender, e);
            }
        }

        private void OnButtonCancel(object sender, EventArgs e)
        {
            // The timer is stopped before closing, so no tick reaches the pages while the form
            // shuts down.
            m_timer.Enabled = false;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Stopping the timer again here covers closes that don't come from Cancel, such as the
            // OK close on Connected or the title bar.
            m_timer.Enabled = false;
            //Close bluetooth connection
            foreach (TabPageBTWizard page in m_pages)
            {
                page.ClearBTInfo();
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            foreach (TabPageBTWizard page in m_pages)
            {
                page.OnTimer();
            }
        }

        private void OnBTStateChanged(object sender, BTStateEventArgs e)
        {
            // An enabled state shows green Next and then reacts to the state. Connection swaps
            // back to red while the link is being built, and Connected ends the dialog with OK.
            if (e.Enabled)
            {
                m_buttonNextRed.Hide();
                m_buttonNextGreen.Show();
                switch (e.BTState)
                {
                    case BTState.Devices:
                        m_pages[1].Selected = true;
                        break;
                    case BTState.Connection:
                        m_buttonNextGreen.Hide();
                        m_buttonNextRed.Show();
                        m_pages[2].Selected = true;
                        break;
                    case BTState.Connected:
                        // Bluetooth starter Test wurde am Ende ausgeführt. Verbindung ist Aufgebaut und der Dialog wird geschlossen
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                        break;
                }
            }
            else
            {
                // A disabled state blocks Next and enables searching again.
                m_buttonNextGreen.Hide();
                m_buttonNextRed.Show();
                m_buttonRefresh.Enabled = true;
            }
            // Only non-zero addresses are stored, so a later event carrying 0 keeps the last known
            // address.
            if (e.Address != 0)
            {
                m_uiAddress = e.Address;
            }
        }

        private void OnDeviceChanged(object sender, BTDeviceEventArgs e)
        {
            // Every page, including the sender, gets the same BTDevice value.
            foreach (TabPageBTWizard page in m_pages)
            {
                page.ActualDevice = e.BTDevice;
            }
        }

        /// <summary>
        /// Moves to the next visible tab. On the last tab it instead has the Connection page handle
        /// a selection change from the tab before it. With three tabs and tab 2 selected, iTabIndex
        /// is 3, which is not below the count, so the connection page is triggered.
        /// </summary>
        private void OnButtonNext(object sender, EventArgs e)
        {
            int iTabIndex = m_tabControlBT.SelectedTab.Index + 1;
            if (iTabIndex >= m_tabControlBT.Tabs.Count)
            {
                TabPageConnection tabPageConnection = m_tabControlBT.Tabs[m_tabControlBT.Tabs.Count - 1] as TabPageConnection;
                if (tabPageConnection != null)
                {
                    SelectedTabChangedEventArgs selTabChange = new SelectedTabChangedEventArgs(tabPageConnection, m_tabControlBT.Tabs[m_tabControlBT.Tabs.Count - 2]);
                    tabPageConnection.OnSelectedTabChanged(sender, selTabChange);
                }
            }
            else
            {
                for (int index = iTabIndex; index < m_tabControlBT.Tabs.Count; index++)
                {
                    if (m_tabControlBT.Tabs[index].Visible)
                    {
                        m_tabControlBT.Tabs[index].Selected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the nearest visible tab before the current one and does nothing on the first
        /// tab.
        /// </summary>
        private void OnButtonBack(object sender, EventArgs e)
        {
            for (int index = m_tabControlBT.SelectedTab.Index - 1; index >= 0; index--)
            {
                if (m_tabControlBT.Tabs[index].Visible)
                {
                    m_tabControlBT.Tabs[index].Selected = true;
                    break;
                }
            }
        }
        public wcl.wclClient BluetoothClient
        {
            get
            {
                return m_client;
            }
        }
        /// <summary>
        /// Stays 0 until a StateChanged event carries a non-zero address.
        /// </summary>
        public uint Address
        {
            get
            {
                return m_uiAddress;
            }
        }
    }   // public class BluetoothWizardDialog : Form
}        // namespace ElnoRex

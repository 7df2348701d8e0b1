/*
 * Connects the wizard to the Bluetooth device chosen on an earlier tab. When this tab becomes
 * selected it checks ActualDevice, pairs with a fixed PIN if the device is not yet paired, sets up
 * the shared wclClient for the serial port service and calls Connect. The client's OnConnect and
 * OnDisconnect handlers update m_BTState, and ShowConnectionState turns that state into text in
 * the shared info box. StateChanged and DeviceChanged events tell the wizard whether it may
 * continue and which device the list selection points to. Init must run once, after construction
 * and after the tab has a TabControl, before any of the handlers can fire.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Obbera.Base;
using Obbera.Base.Log;
using wcl;
using Infragistics.Win.UltraWinTabControl;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using Base = Obbera.Base;

namespace ElnoRex.BluetoothWizard
{
    /// <summary>
    /// Bluetooth Obbera Tab
    /// </summary>
    internal class TabPageConnection : TabPageBTWizard
    {


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rm">ResourceManager for textes and icons</param>
        /// <param name="bluetoothInstrment">expected Bluetooth instrument</param>
        /// <param name="client">handle the connection</param>
        public TabPageConnection(
            ResourceManager rm,
            BluetoothInstrument bluetoothInstrment,
            wclClient client
            )
            : base()
        {
            m_client = client;
            m_bluetoothInstrument = bluetoothInstrment;
            m_BTState = BTConnectionState.Disconnected;
            m_rm = rm;
            // DateTime.MaxValue marks that no connection attempt is pending; OnSelectedTabChanged
            // sets a real time after Connect and OnConnected resets it.
            m_timeConnectionStarted = DateTime.MaxValue;

            base.Text = Base.Localize.GetText(m_rm, "Tab.Connection.Text");

            //load the connection image
            m_bitmapConnection = (Bitmap)m_rm.GetObject("Image.BluetoothConnection32.Bitmap");
            // The colour of the top left pixel is treated as background and made transparent.
            m_bitmapConnection.MakeTransparent(m_bitmapConnection.GetPixel(0, 0));
        }

        /// <summary>
        /// First time init of this page
        /// </summary>
        /// <param name="listView">Device list</param>
        /// <param name="infoBox">Infobox to use</param>
        /// <param name="progressBar">program bar for device search</param>
        public override void Init(
            ListView listView,
            TInfoBox infoBox,
            ProgressBar progressBar,
            TButtonX buttonRefresh)
        {
            // The returned ImageList is discarded; the call is made for the image index fields it
            // fills, such as m_imageObbera350, which OnSelectedIndexChanged compares against list
            // item ImageIndex values.
            InitDeviceImages();

            m_infoBox = infoBox;
            m_listView = listView;
            m_progressBar = progressBar;
            m_buttonRefresh = buttonRefresh;

            // Handlers are added on every call, so calling Init twice would run each handler twice
            // per event.
            m_client.OnConnect += new wcl.wclConnectEventHandler(OnConnected);
            m_client.OnDisconnect += new EventHandler(OnDisconnected);

            // Needs m_infoBox assigned above; with the constructor's Disconnected state this shows
            // the disconnected text.
            ShowConnectionState();
            TabPage.Resize += new EventHandler(OnResizePage);
            OnResizePage(this, EventArgs.Empty);
            TabControl.SelectedTabChanged += new SelectedTabChangedEventHandler(OnSelectedTabChanged);
            m_listView.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
        }

        /// <summary>
        /// split the infoBox and the device list 
        /// </summary>
        private void OnResizePage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Gets called every second from WizardBT for timeouts
        /// </summary>
        public override void OnTimer()
        {
            if (m_timeConnectionStarted != DateTime.MaxValue)
            {
                // True once more than 30 seconds have passed since Connect was called, e.g.
                // started at 10:00:00 and checked at 10:00:31.
                if (m_timeConnectionStarted.AddSeconds(30) < DateTime.Now)
                {
                    // Timeout
                    // wcl cannot abort a connection while connecting
                }
            }
        }

        /// <summary>
        /// handles the tab is activated/deactivated
        /// </summary>
        public void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            // Leaving the tab only logs; the client connection is left as it is.
            if (e.PreviousSelectedTab == this)
            {
                TextLogger.LogInfo("leaving TabPageConnection");
            }
            if (e.Tab == this)
            {
                m_listView.Show();
                m_infoBox.Show();
                m_progressBar.Hide();
                // Refresh is disabled while this tab is shown; the list is left as the previous
                // tab filled it.
                m_buttonRefresh.Enabled = false;
                TabPage.Refresh();
                // Reports false until OnConnected sees a successful connection.
                OnStateChanged(false, BTState.None, 0);
                m_infoBox.Text = String.Empty;

                // init my own temporary state
                if (ActualDevice.Device == null
                    || ActualDevice.Radio == null)
                {
                    // ActualDevice itself must not be null here; only its Device and Radio are
                    // checked, and no connection is started when either is missing.
                    m_infoBox.Text = Base.Localize.GetText(m_rm, "Info.BTNoObberaSelcted.Text");
                    return;
                }

                // connect to device
                m_BTState = BTConnectionState.Starting;
                ShowConnectionState();

                // pair (will bring up a dialog in 99% of all devices )
                bool radioNeedsPairingBeforeConnect = false;
                // Only the IVT and Microsoft stacks are flagged; for any other stack the user gets
                // info message 16010 before pairing starts.
                switch (ActualDevice.Radio.API)
                {
                    case wclBluetoothAPI.wclIVTBluetooth:
                    case wclBluetoothAPI.wclMsBluetooth:
                        radioNeedsPairingBeforeConnect = true;
                        break;
                }

                // check pairing
                bool bPaired = false;
                // The returned error code is ignored, so a failing GetPaired leaves bPaired false
                // and pairing is attempted.
                ActualDevice.Device.GetPaired(ActualDevice.Radio, ref bPaired);
                if (!bPaired)
                {
                    TextLogger.LogInfo("pairing device");
                    if (!radioNeedsPairingBeforeConnect)
                    {
                        Error.showInfo(m_rm, 16010);
                    }
                    m_BTState = BTConnectionState.Pairing;
                    // A pairing error is only logged; the code still goes on to connect.
                    int iPairError = ActualDevice.Device.Pair(ActualDevice.Radio, "1234");
                    if (iPairError != wclErrors.WCL_E_SUCCESS)
                    {
                        TextLogger.LogInfo("Pairing returned " + wclErrors.wclGetErrorMessage(iPairError));
                    }
                }
                else
                {
                    TextLogger.LogInfo("device was already paired");
                }

                // set bluetooth parameters
                m_client.BluetoothParams.Address = ActualDevice.Device.Address;
                // A radio already set on the shared client is kept; the device's radio is used
                // only when none is set.
                if (m_client.BluetoothParams.Radio == null)
                {
                    TextLogger.LogInfo("Radio is null, using the one from m_btDevice");
                    m_client.BluetoothParams.Radio = ActualDevice.Radio;
                }
                // Targets the Serial Port Profile service of the remote device.
                m_client.BluetoothParams.Service = wclUUIDs.SerialPortServiceClass_UUID;
                m_client.Transport = wclTransport.wclBluetooth;
                m_BTState = BTConnectionState.Starting;
                OnStateChanged(false, BTState.None, 0);
                ShowConnectionState();

                TextLogger.LogInfo("Trying to connect to " 
                    + ActualDevice.Device.Address 
                    + " at radio " 
                    + GetRadioName(m_client.BluetoothParams.Radio));
                // The result is delivered through the OnConnect event to OnConnected; the start
                // time is recorded right after the call.
                m_client.Connect();
                m_timeConnectionStarted = DateTime.Now;
            }
        }

        /// <summary>
        /// Called if a password is required (not called here!)
        /// </summary>
        private void OnPINRequest(object sender, wclPINRequestEventArgs e)
        {
            e.PIN = "1234";
        }

        /// <summary>
        /// handle connection event
        /// </summary>
        private void OnConnected(object sender, wclConnectEventArgs e)
        {

            // Cleared for both success and failure so OnTimer stops checking this attempt.
            m_timeConnectionStarted = DateTime.MaxValue;
            if (e.Error == wclErrors.WCL_E_SUCCESS)
            {
                m_BTState = BTConnectionState.Connected;
                //request more details about the instrument and leave
                BTState btstate = BTState.None;
                // Connected is reported only when an expected instrument was given; otherwise the
                // wizard gets continue with BTState.None.
                if (m_bluetoothInstrument != 0)
                {
                    btstate = BTState.Connected;
                }
                OnStateChanged(true, btstate, 0);
            }
            else
            {
                TextLogger.LogInfo("e="+e.ToString() + " at OnConnected with error=" + e.Error + " which means " + wclErrors.wclGetErrorMessage(e.Error));
                m_BTState = BTConnectionState.Disconnected;
                // A failed connect resets the state and tells the wizard it may not continue.
                OnStateChanged(false, BTState.None, 0);
            }
            ShowConnectionState();
        }

        /// <summary>
        /// Handles disconnection event
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            // A disconnect only updates the info text; no StateChanged event is raised.
            m_BTState = BTConnectionState.Disconnected;
            ShowConnectionState();
        }

        /// <summary>
        /// Show a text about the state of the Bluetooth connection
        /// </summary>
        private void ShowConnectionState()
        {
            // Only the Starting state shows the connection image; the others clear it.
            switch (m_BTState)
            {
                case BTConnectionState.Connected:
                    m_infoBox.Text = Base.Localize.GetText(m_rm, "Info.BTConnected.Text");
                    m_infoBox.Image = null;
                    break;
                case BTConnectionState.Starting:
                    m_infoBox.Text = Base.Localize.GetText(m_rm, "Info.BTStarting.Text");
                    m_infoBox.Image = m_bitmapConnection;
                    break;
                case BTConnectionState.Disconnected:
                    m_infoBox.Text = Base.Localize.GetText(m_rm, "Info.BTDisconnected.Text");
                    m_infoBox.Image = null;
                    break;
                case BTConnectionState.Pairing:
                    m_infoBox.Text = Base.Localize.GetText(m_rm, "Info.BTPairing.Text");
                    m_infoBox.Image = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handle listview events
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Every selection change first withdraws permission to continue; it is granted again
            // only for a matching device below.
            OnStateChanged(false, BTState.None, 0);
            // While a connection is starting, selection changes do not change the device.
            if (m_BTState == BTConnectionState.Starting)
            {
                return;
            }

            if (m_listView.SelectedIndices.Count == 1)
            {
                string name_upper = m_listView.SelectedItems[0].Text.ToUpperInvariant();
                // Matches e.g. "Obbera 308" by prefix, "Device Obbera 320" by the padded word, or
                // any item whose icon is the 350 image regardless of its text.
                if (name_upper.StartsWith("OBBERA")
                        || name_upper.Contains(" OBBERA ")
                        || m_listView.SelectedItems[0].ImageIndex == m_imageObbera350)
                {
                    BTDevice btDevice = (BTDevice)m_listView.SelectedItems[0].Tag;
                    OnDeviceChanged(btDevice);
                    BTState btState = BTState.None;
                    UInt32 uiSerialNumber = 0;
                    if (m_listView.SelectedItems[0].ImageIndex == m_imageObbera350)
                    {
                        // if it doesn't start with "Obbera" the 3 first char must be the serial number
                        string serial = m_listView.SelectedItems[0].Text.Substring(0, 3);
                        // The first three characters of the item text must be digits, e.g. "123
                        // Meter" gives 123; shorter or non-numeric text makes Substring or Parse
                        // throw.
                        uiSerialNumber = UInt32.Parse(serial);

                    }
                    // The state passed here is always None; only the serial number differs for 350
                    // image items.
                    OnStateChanged(true /* continue */,  btState, uiSerialNumber);
                }
            }
            else
            {
                // With no item or several items selected, an empty device is sent, so selecting
                // this tab afterwards shows the no-device message.
                BTDevice btDevice = new BTDevice();
                btDevice.Device = null;
                btDevice.Radio = null;
                OnDeviceChanged(btDevice);
            }
        }

        /// <summary>
        /// clear Bluetoothinformation 
        /// </summary>
        public override void ClearBTInfo()
        {
            // Only drops the API reference; the client, its handlers and m_BTState are not
            // changed.
            if (m_wclAPI != null)
            {
                m_wclAPI = null;
            }
        }


        /// <summary>
        /// The wcl object for handling the connection
        /// </summary>
        private wclClient m_client;

	    /// <summary>
        /// Current connection state 
        /// </summary>
        BTConnectionState m_BTState;

        /// <summary>
        /// info box for text and image
        /// </summary>
        private TInfoBox m_infoBox;

        /// <summary>
        /// Page for searching the device
        /// </summary>
        private ListView m_listView;

        /// <summary>
        /// Progress bar for searching the device
        /// </summary>
        private ProgressBar m_progressBar;
        /// <summary>
        /// Disabled whenever this tab becomes selected.
        /// </summary>
        private TButtonX m_buttonRefresh;

        /// <summary>
        /// Compared with 0 in OnConnected to decide whether Connected is reported.
        /// </summary>
        private BluetoothInstrument m_bluetoothInstrument;

        /// <summary>
        /// Start time of the pending Connect call, or DateTime.MaxValue when none is pending.
        /// </summary>
        private DateTime m_timeConnectionStarted;
        /// <summary>
        /// Loaded once in the constructor and shown only in the Starting state.
        /// </summary>
        private Bitmap m_bitmapConnection;

    }
}

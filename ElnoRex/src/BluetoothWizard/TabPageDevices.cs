/*
 * Runs Bluetooth discovery for one wizard tab, lists the found devices whose names fit the
 * requested instrument flags, and reports the chosen device to the wizard. Entering the tab calls
 * OnButtonRefresh, which resets the list and counters and calls SearchDevices; that caches every
 * local radio and starts discovery on radio 0 through SearchOneRadio. Each completion event lands
 * in OnDiscoveryComplete, which inserts the devices, moves ActualRadioNr across the radios and
 * CurrentLoopCount across passes, and starts the next discovery until both are used up. Each
 * device goes through name, image, pairing and range checks in InsertDeviceToList and is kept once
 * per address. OnSelectedIndexChanged passes a real device to the wizard only after every pass is
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using Obbera.Base.Log;
using Obbera.UI.Controls;

using wcl;

namespace ElnoRex.BluetoothWizard
{
	/// <summary>
	/// Init must run before the page is shown, because every handler below uses the controls and
	/// the discovery object that it stores.
	/// </summary>
	internal class TabPageDevices : TabPageBTWizard
	{		
		#region define
		/// <summary>
		/// Timeout handed to Discovery, and pass limit, for radios whose API is not Widcomm; the
		/// Widcomm pair below holds the same values, so both APIs get a timeout of 10 and a limit
		/// of 6.
		/// </summary>
		private const int BLUETOOTHDISCOVERY_TIMEOUT_MICROSOFT = 10;
		private const int BLUETOOTHDISCOVERY_LOOPCOUNT_MICROSOFT = 6;
		private const int BLUETOOTHDISCOVERY_TIMEOUT_OTHER = 10;
		private const int BLUETOOTHDISCOVERY_LOOPCOUNT_OTHER = 6;
		#endregion

		#region member
		private ListView m_listViewDevices;
		private TInfoBox m_infoBox;
		/// <summary>
		/// Replaced by a new instance in OnButtonRefresh (when active) and in SearchDevices; each
		/// time, OnDiscoveryComplete is detached from the old instance first so its completions are
		/// no longer handled.
		/// </summary>
		private wclBluetoothDiscovery m_wclBluetoothDiscovery;
        /// <summary>
        /// Radios cached by SearchDevices and indexed by ActualRadioNr; ClearCachedRadios creates
        /// the list on first use, and it must exist before IsRadioSearchComplete reads Count.
        /// </summary>
        private List<wclBluetoothRadio> m_wclAvailableBtRadios;
        
        /// <summary>
        /// Counter advanced by OnTimer to drive the progress bar; -1 keeps it idle and 0 starts it.
        /// </summary>
        private int m_iDescoverySeconds;
        /// <summary>
        /// Index of the radio the running discovery uses; equals the radio count once every radio
        /// of the current pass is done.
        /// </summary>
        private int ActualRadioNr { get; set; }
        /// <summary>
        /// Pass limit: passes go on while CurrentLoopCount is not above it.
        /// </summary>
        private int SearchLoopCount { get; set; }
        private int CurrentLoopCount { get; set; }
        
        private ProgressBar m_progressBar;
		private TButtonX m_buttonRefresh;
		private BluetoothInstrument m_bluetoothInstrument;
		/// <summary>
		/// Number of prefix matches made by IsDemandedObberaDevice since the last refresh.
		/// </summary>
		private int m_cDevicesFound;
		private Bitmap m_bitmapSearch;
		private Bitmap m_bitmapNotFound;
		/// <summary>
		/// Timeout handed to Discovery as a byte and, multiplied by SearchLoopCount, the progress
		/// maximum; SearchOneRadio replaces it with a per-API constant.
		/// </summary>
		private int m_iTimeout;
		#endregion

		#region construct
		public TabPageDevices(ResourceManager rm, BluetoothInstrument bluetoothInstrment)  
		{
			m_rm = rm;
			m_bluetoothInstrument = bluetoothInstrment;
			Text = Localize.GetText(m_rm, "Tab.Devices.Text");
			// -1 keeps OnTimer idle until a refresh sets it to 0.
			m_iDescoverySeconds = -1;
			m_cDevicesFound = 0;
			// Only sizes the first progress maximum in OnButtonRefresh: 10 passes times 15 gives
			// 150, which SearchOneRadio replaces before the first discovery starts.
			m_iTimeout = 15;

			m_bitmapSearch = (Bitmap)m_rm.GetObject("Image.BluetoothSearch32.Bitmap");
			// The colour of the top-left pixel becomes transparent, so that background colour does
			// not show in the info box.
			m_bitmapSearch.MakeTransparent(m_bitmapSearch.GetPixel(0, 0));
			m_bitmapNotFound = (Bitmap)m_rm.GetObject("Image.BluetoothNotFound32.Bitmap");
			m_bitmapNotFound.MakeTransparent(m_bitmapNotFound.GetPixel(0, 0));
		}
		#endregion

		#region public
		public override void Init(ListView listView, TInfoBox infoBox, ProgressBar progressBar, TButtonX buttonRefresh)
		{
			m_listViewDevices = listView;
			// The m_image indices used by GetDeviceListViewItem, SetClass and
			// OnSelectedIndexChanged point into this image list.
			m_listViewDevices.LargeImageList = InitDeviceImages();
			
			m_infoBox = infoBox;
			m_progressBar = progressBar;
			m_buttonRefresh = buttonRefresh;

			m_listViewDevices.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
			m_buttonRefresh.Click += new EventHandler(this.OnButtonRefresh);

			// SearchDevices replaces this instance before the first search; it is needed so that
			// OnButtonRefresh can read Active on the first refresh.
			m_wclBluetoothDiscovery = new wclBluetoothDiscovery();
			m_wclBluetoothDiscovery.OnDiscoveryComplete += new wclBluetoothDiscoveryCompleteEventHandler(this.OnDiscoveryComplete);

			TabPage.Resize += OnResizePage;
			// Lays out the controls once for the current size, because Resize only fires on later
			// changes.
			OnResizePage(this, EventArgs.Empty);
			// Each later entry to this tab starts a new search through OnSelectedTabChanged.
			TabControl.SelectedTabChanged += OnSelectedTabChanged;
		}
		
		private void OnResizePage(object sender, EventArgs e)
		{
			// Stacks the controls from the bottom with 15-pixel gaps: on a 300-pixel-high page
			// with a 20-pixel bar and a 50-pixel info box, the bar's top is 265, the info box's
			// top is 200, and a list starting at 10 gets a height of 175.
			m_listViewDevices.Width = TabPage.Width - 24;
			m_infoBox.Width = m_listViewDevices.Width;
			m_progressBar.Width = m_infoBox.Width;
			m_progressBar.Top = TabPage.Height - 15 - m_progressBar.Height;
			m_infoBox.Top = m_progressBar.Top - m_infoBox.Height - 15;
			m_listViewDevices.Height = m_infoBox.Top - 15 - m_listViewDevices.Top;
		}

		public override void OnTimer()
		{
            // Idle while the counter is -1; after a refresh the only reset to -1 is in the first
            // branch of OnDiscoveryComplete.
            if (m_iDescoverySeconds < 0)
                return;
            
            m_iDescoverySeconds++;

            // Past the maximum the counter keeps rising but the bar is no longer set, so Value
            // never exceeds Maximum.
            if (m_iDescoverySeconds > m_progressBar.Maximum)
				return;
			
            m_progressBar.Value = m_iDescoverySeconds;
		}

		private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			if (e.PreviousSelectedTab == this)
			{
				TextLogger.LogInfo("leaving TabPageDevices");
				// Leaving the tab removes the search or not-found image from the info box.
				m_infoBox.Image = null;
			}

			if (e.Tab == this)
			{
				m_listViewDevices.Show();
				m_infoBox.Show();
				// Hidden here and shown again by OnButtonRefresh, which also keeps the button
				// disabled; every entry to the tab therefore clears the list and starts a new
				// search.
				m_progressBar.Hide();
				m_buttonRefresh.Enabled = false;
				OnButtonRefresh(this, EventArgs.Empty);
			}
		}
        #endregion Public
        #region SearchLoop
        /// <summary>
        /// True only once CurrentLoopCount has gone past SearchLoopCount, not when it reaches it:
        /// with a limit of 6, the passes counted 0 through 7 all run, so with one radio that radio
        /// is searched eight times.
        /// </summary>
        private bool IsSearchLoopComplete()
        {
            return SearchLoopCount < CurrentLoopCount;
        }
        /// <summary>
        /// True once ActualRadioNr has moved past the last cached radio, which includes an empty
        /// list.
        /// </summary>
        private bool IsRadioSearchComplete()
        {
            return (ActualRadioNr >= m_wclAvailableBtRadios.Count);
        }
        /// <summary>
        /// Handles the end of one discovery on one radio and starts the next, so a whole search is
        /// a chain of these events. With two radios: radio 0 ends, ActualRadioNr becomes 1 and
        /// radio 1 is searched; radio 1 ends, ActualRadioNr becomes 2, the pass is over,
        /// CurrentLoopCount rises and radio 0 is searched again.
        /// </summary>
        private void OnDiscoveryComplete(object sender, wclBluetoothDiscoveryCompleteEventArgs e)
        {
            TextLogger.LogInfo("Entering OnDiscoveryComplete with " + GetRadioName(e.Radio));

            // This branch only runs for a completion that arrives after the final pass has left
            // ActualRadioNr at the radio count and CurrentLoopCount above the limit; the devices
            // in such an event are not inserted.
            if (IsSearchLoopComplete() && IsRadioSearchComplete())
            {
                // Disposes the cached radios and sets ActualRadioNr to 0; the empty list then
                // counts as complete in the checks below.
                ClearCachedRadios();

                m_iDescoverySeconds = -1;
                m_progressBar.Hide();
                m_buttonRefresh.Enabled = true;

                if (e.Devices == null)
                {
                    m_infoBox.Text = Localize.GetText(m_rm, "Info.BTNoDevice.Text");
                    m_infoBox.Image = m_bitmapNotFound;
                    return;
                }
                if (e.Devices.Count == 0)
                {
                    m_infoBox.Text = Localize.GetText(m_rm, "Info.BTNoDevice.Text");
                    m_infoBox.Image = m_bitmapNotFound;
                    return;
                }
            }
            else
            {
                if (e.Devices != null)
                {
                    wclBluetoothRadio wclAvailbleBTRadio = new wclBluetoothRadio();
                    wclAvailbleBTRadio.Assign(e.Radio);
                    
                    // Each device is assigned into a new object before the checks; repeats from
                    // earlier passes or other radios are dropped by address in AddToListViewOnce.
                    for (uint iDevice = 0; iDevice < e.Devices.Count; ++iDevice)
                    {
                        wclBluetoothDevice Device = new wclBluetoothDevice();
                        Device.Assign(e.Devices[iDevice]);
                        InsertDeviceToList(Device, wclAvailbleBTRadio);
                        TextLogger.LogInfo("After InsertDeviceToList (radio)" + GetRadioName(wclAvailbleBTRadio));
                        TextLogger.LogInfo("After InsertDeviceToList (e.Radio)" + GetRadioName(e.Radio));
                    }
                }
            }

            // ActualRadioNr is advanced before SearchOneRadio. When it reaches the radio count,
            // the next check goes on with the loop logic.
            if (!IsRadioSearchComplete())
                ActualRadioNr +=1;
            // Radios remain in this pass: the button stays disabled and the next radio is
            // searched.
            if (!IsRadioSearchComplete())
            {
                m_buttonRefresh.Enabled = false;
                m_infoBox.Text = Localize.GetText(m_rm, "Info.BTWait.Text");
                m_infoBox.Image = m_bitmapSearch;
                SearchOneRadio(ActualRadioNr);
            }
            else if (!IsSearchLoopComplete())
            {
                // All radios of this pass are done but passes remain, so the next pass starts
                // again at radio 0.
                ActualRadioNr = 0;
                CurrentLoopCount += 1;
                m_buttonRefresh.Enabled = false;
                m_infoBox.Text = Localize.GetText(m_rm, "Info.BTWait.Text");
                m_infoBox.Image = m_bitmapSearch;
                SearchOneRadio(ActualRadioNr);
            }
            else if (m_listViewDevices.Items.Count > 0)
            {
                // The whole search is over and at least one device matched, so the user is asked
                // to pick one.
                m_infoBox.Text = Localize.GetText(m_rm, "Info.BTSelectDevice.Text");
                m_listViewDevices.Focus();
                m_listViewDevices.Items[0].Selected = true;
                // The item is selected since an earlier pass; the selection counts now.
                OnSelectedIndexChanged(this, EventArgs.Empty);
            }
            else
            {
                // The whole search is over and no device passed the name, range and pairing
                // checks.
                m_infoBox.Text = Localize.GetText(m_rm, "Info.BTNoObbera.Text");
                m_infoBox.Image = m_bitmapNotFound;
            }

            // Runs after every pass, so a match found early is already selected while later passes
            // run; that selection change reaches OnSelectedIndexChanged before the search is over
            // and only passes an empty device.
            if (m_listViewDevices.Items.Count > 0)
            {
                m_listViewDevices.Focus();
                m_listViewDevices.Items[0].Selected = true;
            }
        }
        #endregion SearchLoop

        #region Device
        /// <summary>
        /// Builds the list item for one found device and adds it only if its name fits the
        /// requested instruments and, when it is paired, it is in range. The name is the item text,
        /// followed by the address and then the class as sub-items.
        /// </summary>
        private void InsertDeviceToList(wclBluetoothDevice Device, wclBluetoothRadio radio)
        {
            string strDeviceName = GetDeviceName(Device, radio);
            ListViewItem item = GetDeviceListViewItem(strDeviceName);
            item.SubItems.Add(Device.Address);

            if (IsDemandedObberaDevice(item, strDeviceName))
            {
                if (IsPairedAndOrInRange(Device, radio, strDeviceName))
                {
                    TextLogger.LogInfo("TabPageDevices: Adding Device to items : " + strDeviceName);
                    // SetClass runs before AddToListViewOnce, so a duplicate still has its class
                    // read and its image set before it is dropped.
                    SetClass(Device, radio, strDeviceName, item);
                    AddToListViewOnce(Device, item, radio);
                }
                else
                {
                    TextLogger.LogInfo("TabPageDevices: " + strDeviceName + " is not in range");
                }
            }
            else
            {
                TextLogger.LogInfo("TabPageDevices: " + strDeviceName + " is no obbera device/not recognized as " + m_bluetoothInstrument);
            }
        }
        /// <summary>
        /// An unpaired device is always kept, because bInRange starts true and is only tested for
        /// paired devices. A paired device is kept only if IsInRange reports it in range; a
        /// NullReferenceException from that call counts as out of range, and a paired device out of
        /// range is unpaired before false is returned.
        /// </summary>
        private static bool IsPairedAndOrInRange(wclBluetoothDevice Device, wclBluetoothRadio radio, string strDeviceName)
        {
            bool bInRange = true;
            bool bPaired = false;
            Device.GetPaired(radio, ref bPaired);
            if (bPaired)
            {
                TextLogger.LogInfo("TabPageDevices: " + strDeviceName + " is paired");
                try
                {
                    Device.IsInRange(radio, ref bInRange);
                }
                catch (NullReferenceException ex)
                {
                    TextLogger.LogError("TabPageDevices: IsInRange returned " + Format.Exception(ex));
                    bInRange = false;
                }
                if (!bInRange)
                {
                    // If the device is attempted to be connected to
                    // the conenction will not be closed.
                    // Must unpair device to prevent being connected.
                    Device.Unpair(radio);
                }
            }
            return bInRange;
        }
        /// <summary>
        /// Duplicates are matched by address, so a device seen again on another radio or in a later
        /// pass keeps its first entry. Every existing item's Tag must be a BTDevice, which holds
        /// because items only enter the list here.
        /// </summary>
        private void AddToListViewOnce(wclBluetoothDevice Device, ListViewItem item, wclBluetoothRadio radio)
        {
            TextLogger.LogInfo("Entering AddToListViewOnce:" + GetRadioName(radio));

            // This BTDevice, kept in the item's Tag, is what OnSelectedIndexChanged later passes
            // to OnDeviceChanged.
            BTDevice btDevice = new BTDevice();
            btDevice.Device = new wclBluetoothDevice();
            btDevice.Device.Assign(Device);
            TextLogger.LogInfo("AddToListViewOnce (after assigning btDevice.Device):" + GetRadioName(radio));

            btDevice.Radio = new wclBluetoothRadio();
            btDevice.Radio.Assign(radio);
#pragma warning disable 612,618
            TextLogger.LogInfo(string.Format("TabPageDevices: BTDevice {0} from radio {2}, API {1} added", Device.Address, radio.API, GetRadioName(radio)));
#pragma warning restore 612,618
            item.Tag = btDevice;

            bool bAlreadyInList = false;
            foreach (ListViewItem existingItem in m_listViewDevices.Items)
            {
                if (((BTDevice)existingItem.Tag).Device.Address == Device.Address)
                {
                    bAlreadyInList = true;
                    TextLogger.LogInfo("TabPageDevices: device already in list, address: " + Device.Address);
                    break;
                }
            }

            if (!bAlreadyInList)
            {
                m_listViewDevices.Items.Add(item);
            }
        }
        /// <summary>
        /// Reads the class-of-device code through the radio, decodes it, and appends its name as
        /// the third column.
        /// </summary>
        private void SetClass(wclBluetoothDevice Device, wclBluetoothRadio radio, string strDeviceName, ListViewItem item)
        {
            uint iClass = 0;
            Device.GetClassOfDevice(radio, ref iClass);
            wclClassOfDevice devclass = Device.DecodeCOD(iClass);
            TextLogger.LogInfo("TabPageDevices: Device " + strDeviceName + " class " + devclass + " at address " + Device.Address);

            // Only items still at image index 0 get an image by class; a class other than the four
            // listed leaves the image unchanged.
            if (item.ImageIndex == 0)
            {
                switch (devclass)
                {
                    case wclClassOfDevice.wclComputer:
                        item.ImageIndex = m_imageComputer;
                        break;

                    case wclClassOfDevice.wclLaptop:
                        item.ImageIndex = m_imageLaptop;
                        break;

                    case wclClassOfDevice.wclSmartphone:
                        item.ImageIndex = m_imageSmartphone;
                        break;

                    case wclClassOfDevice.wclPhone:
                        item.ImageIndex = m_imageHandy;
                        break;
                }
            }

            item.SubItems.Add(devclass.ToString());
        }
        /// <summary>
        /// Returns the name the radio reports; if the return code is not success, the initial
        /// String.Empty is returned and only the log line marks the failure.
        /// </summary>
        private static string GetDeviceName(wclBluetoothDevice Device, wclBluetoothRadio radio)
        {
            // Try to get cached device name.
            string strDeviceName = String.Empty;
            int iRet = Device.GetName(radio, ref strDeviceName);
            if (iRet == wclErrors.WCL_E_SUCCESS && strDeviceName != String.Empty)
            {
                TextLogger.LogInfo("TabPageDevices: Device found at adress " + Device.Address + ": " + strDeviceName);
            }
            else
            {
                TextLogger.LogInfo("TabPageDevices: Device found at adress " + Device.Address + " did not return a name (return code");
            }
            return strDeviceName;
        }

        /// <summary>
        /// With no instrument flags set, any name containing "OBBERA " is accepted. Otherwise
        /// each requested flag adds its own prefix match. m_cDevicesFound counts every match,
        /// including repeats from later passes.
        /// </summary>
        private bool IsDemandedObberaDevice(ListViewItem item, string strDeviceName)
        {
            bool isObbera = false;
            // Upper-casing lets the prefixes match names in any case; for example, "Obbera 320 x"
            // matches "OBBERA 320".
            string strName = strDeviceName.ToUpperInvariant();
            // With no flags, the match is a plain substring test and m_cDevicesFound is not
            // raised.
            if (m_bluetoothInstrument == 0)
            {
                if (strName.Contains("OBBERA "))
                {
                    isObbera = true;
                }
            }
            else
            {
                // The flag tests are separate ifs, so each requested flag is tried against the
                // name and any single match sets isObbera.
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera330) != 0)
                {
                    if (strName.StartsWith("OBBERA 330"))
                    {
                        TextLogger.LogInfo("obbera 330 with device name " + strName + (m_bluetoothInstrument & BluetoothInstrument.obbera330i));
                        // A "OBBERA 330I" name also starts with "OBBERA 330", so it is
                        // accepted only when the 330i flag is requested.
                        if (!strName.StartsWith("OBBERA 330I"))
                        {
                            isObbera = true;
                            m_cDevicesFound++;
                        }
                        else if ((m_bluetoothInstrument & BluetoothInstrument.obbera330i) != 0)
                        {
                            isObbera = true;
                            m_cDevicesFound++;
                        }
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera320) != 0)
                {
                    if (strName.StartsWith("OBBERA 320"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera324) != 0)
                {
                    if (strName.StartsWith("OBBERA 324"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera335) != 0)
                {
                    if (strName.StartsWith("OBBERA 335"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera340) != 0)
                {
                    if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 340"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera350_2010_CU) != 0)
                {
                    if (strName.StartsWith("OBBERA 350 CU"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera350_2010_MB) != 0)
                {
                    if (strName.StartsWith("OBBERA 350 BOX"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                // Erkennung über den ImageIndex, nicht über den Gerätenamen.
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera350) != 0)
                {
                    if (item.ImageIndex == m_imageObbera350)
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
                // z. B. "Obbera 338".
                if ((m_bluetoothInstrument & BluetoothInstrument.obbera308) != 0)
                {
                    if (strName.StartsWith("OBBERA 308") ||
                        strDeviceName.ToUpperInvariant().StartsWith("OBBERA 338"))
                    {
                        isObbera = true;
                        m_cDevicesFound++;
                    }
                }
            }
            return isObbera;
        }
        /// <summary>
        /// Picks the item's image from the name: a general Obbera image for any name that starts
        /// with OBBERA, then a model image for the prefixes below. The tests run one after another
        /// with no else, so the last match wins; "Obbera 350 Box 7" first gets m_imageObbera and
        /// then m_imageObbera350_2010_MB. Names that start with "OBBERA 330I" get the same image as
        /// "OBBERA 330".
        /// </summary>
        private ListViewItem GetDeviceListViewItem(string strDeviceName)
        {
            ListViewItem item = new ListViewItem();

            item.ImageIndex = m_imageUnknown;
            if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA"))
            {
                item.ImageIndex = m_imageObbera;
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 308") || strDeviceName.ToUpperInvariant().StartsWith("OBBERA 338"))
                {
                    item.ImageIndex = m_imageObbera308;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 327"))
                {
                    item.ImageIndex = m_imageObbera327;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 330"))
                {
                    item.ImageIndex = m_imageObbera330;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 335"))
                {
                    item.ImageIndex = m_imageObbera335;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 340"))
                {
                    item.ImageIndex = m_imageObbera340;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 350 CU"))
                {
                    item.ImageIndex = m_imageObbera350_2010_CU;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 350 BOX"))
                {
                    item.ImageIndex = m_imageObbera350_2010_MB;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 055"))
                {
                    item.ImageIndex = m_imageObbera0554;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 320"))
                {
                    item.ImageIndex = m_imageObbera320;
                }
                if (strDeviceName.ToUpperInvariant().StartsWith("OBBERA 324"))
                {
                    item.ImageIndex = m_imageObbera324;
                }
            }

            // A name such as "042 Unit" (more than four characters, three digits, then whitespace)
            // gets m_imageObbera350 whether or not it starts with OBBERA; the length test also
            // keeps indices 0 to 3 in range. IsDemandedObberaDevice and OnSelectedIndexChanged
            // recognise this model by that image.
            if (strDeviceName.Length > 4
                && Char.IsDigit(strDeviceName, 0)
                && Char.IsDigit(strDeviceName, 1)
                && Char.IsDigit(strDeviceName, 2)
                && Char.IsWhiteSpace(strDeviceName, 3))
            {
                item.ImageIndex = m_imageObbera350;
            }

            item.Name = strDeviceName;
            item.Text = strDeviceName;
            return item;
        }
        #endregion Device

        public void OnButtonRefresh(object sender, EventArgs e)
        {
            // An active discovery is detached before it is disposed, so its completion no longer
            // reaches OnDiscoveryComplete.
            if (m_wclBluetoothDiscovery.Active)
            {
                m_wclBluetoothDiscovery.OnDiscoveryComplete -= new wclBluetoothDiscoveryCompleteEventHandler(OnDiscoveryComplete);
                m_wclBluetoothDiscovery.Dispose();

                m_wclBluetoothDiscovery = new wclBluetoothDiscovery();
                m_wclBluetoothDiscovery.OnDiscoveryComplete += new wclBluetoothDiscoveryCompleteEventHandler(OnDiscoveryComplete);
            }

            m_listViewDevices.Items.Clear();
            m_cDevicesFound = 0;
            // Reports false with BTState.None to the wizard while the list is rebuilt.
            OnStateChanged(false, BTState.None, 0);

            // The maximum of 10 times m_iTimeout only holds until SearchOneRadio sets the per-API
            // limit of 6 and timeout of 10, which makes it 60.
            SearchLoopCount = 10;
            CurrentLoopCount = 0;
            // 0 makes OnTimer start counting.
            m_iDescoverySeconds = 0;
            m_progressBar.Maximum = (SearchLoopCount) * m_iTimeout;
            m_progressBar.Show();
            m_buttonRefresh.Enabled = false;
            m_infoBox.Text = Localize.GetText(m_rm, "Info.BTWait.Text");
            m_infoBox.Image = m_bitmapSearch;

            this.SearchDevices();
        }

        private void SearchDevices()
        {
            // Any earlier discovery is detached and disposed, so events from it stop reaching
            // OnDiscoveryComplete.
            if (m_wclBluetoothDiscovery != null)
            {
                m_wclBluetoothDiscovery.OnDiscoveryComplete -= new wclBluetoothDiscoveryCompleteEventHandler(OnDiscoveryComplete);
                m_wclBluetoothDiscovery.Dispose();
                m_wclBluetoothDiscovery = null;
            }
            m_wclBluetoothDiscovery = new wclBluetoothDiscovery();
            
            // Using EnumRadios() to handle multiple available adapters
            wclBluetoothRadios wclRadios = new wclBluetoothRadios();
            m_wclBluetoothDiscovery.EnumRadios(wclRadios);
            // With no radio, no discovery starts and no completion event follows.
            if (wclRadios.Count == 0)
            {
                m_infoBox.Text = Localize.GetText(m_rm, "Info.BTNoDevice.Text");
                m_infoBox.Image = m_bitmapNotFound;
                return;
            }

            // Disposes the radios of the previous search and sets ActualRadioNr to 0, which the
            // SearchOneRadio call below relies on.
            ClearCachedRadios();
            for (uint iRadioNr = 0; iRadioNr < wclRadios.Count; ++iRadioNr)
            {
                TextLogger.LogInfo("Found radio " + GetRadioName(wclRadios[iRadioNr]));
                m_wclAvailableBtRadios.Add(wclRadios[iRadioNr]);
            }

            // The handler is attached after the radio list is filled and before the first
            // Discovery call.
            m_wclBluetoothDiscovery.OnDiscoveryComplete += new wclBluetoothDiscoveryCompleteEventHandler(OnDiscoveryComplete);

            // Start always with Radio #0
            // In a loop, we will get all radios
            SearchOneRadio(ActualRadioNr);
        }
        private void SearchOneRadio(int iCurrentRadioNr)
        {
            // An index out of range is ignored, so the call does nothing once every radio has been
            // searched.
            if (iCurrentRadioNr >= m_wclAvailableBtRadios.Count)
                return;

            if (m_wclAvailableBtRadios[iCurrentRadioNr].API == wclBluetoothAPI.APIWidcomm)
            {
                m_iTimeout = BLUETOOTHDISCOVERY_TIMEOUT_OTHER;
                SearchLoopCount = BLUETOOTHDISCOVERY_LOOPCOUNT_OTHER;
            }
            else
            {
                m_iTimeout = BLUETOOTHDISCOVERY_TIMEOUT_MICROSOFT;
                SearchLoopCount = BLUETOOTHDISCOVERY_LOOPCOUNT_MICROSOFT;
            }
            // Maximum is only set when it changes; a timeout of 10 and a limit of 6 make it 60.
            if (m_progressBar.Maximum != (SearchLoopCount) * m_iTimeout)
                m_progressBar.Maximum = (SearchLoopCount) * m_iTimeout;

            // The timeout is passed as a byte; the constants used (10) fit.
            m_wclBluetoothDiscovery.Discovery(m_wclAvailableBtRadios[iCurrentRadioNr], (byte)m_iTimeout);
        }
        /// <summary>
        /// Disposes and drops every cached radio, creating the list on first use, and resets
        /// ActualRadioNr so the next search starts at radio 0.
        /// </summary>
        private void ClearCachedRadios()
        {
            if (m_wclAvailableBtRadios != null)
            {
                foreach (wclBluetoothRadio cachedRadio in m_wclAvailableBtRadios)
                {
                    TextLogger.LogInfo("Disposing " + GetRadioName(cachedRadio));
                    cachedRadio.Dispose();
                }
                m_wclAvailableBtRadios.Clear();
            }
            else
            {
                m_wclAvailableBtRadios = new List<wclBluetoothRadio>();
            }
            ActualRadioNr = 0;
        }

        /// <summary>
        /// Resets the wizard state first, then reports the selected device only when exactly one
        /// item is selected and every pass over every radio is done; otherwise an empty BTDevice
        /// with null Device and Radio goes to OnDeviceChanged. A single selected item that neither
        /// contains "OBBERA " in its text nor shows m_imageObbera350 leaves the state reset and
        /// sends no device.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnStateChanged(false, BTState.None, 0);

            if (m_listViewDevices.SelectedIndices.Count == 1 && IsRadioSearchComplete() && IsSearchLoopComplete())
            {
                if (m_listViewDevices.SelectedItems[0].Text.ToUpperInvariant().Contains("OBBERA ") ||
                    m_listViewDevices.SelectedItems[0].ImageIndex == m_imageObbera350)
                {
	                BTDevice btDevice = (BTDevice)m_listViewDevices.SelectedItems[0].Tag;
                    this.OnDeviceChanged(btDevice);

                    BTState btState = BTState.None;
                    // A direct connection state is offered only when exactly one matching device
                    // is listed.
                    if (m_listViewDevices.Items.Count == 1)
                    {
                        // A direct connection is offered only when exactly one device is listed.
                        btState = BTState.Connection;
                    }
                    uint SerialNo = 0;
                    if (m_listViewDevices.SelectedItems[0].ImageIndex == m_imageObbera350)
                    {
                        // For names that got this image from the three-digit rule in
                        // GetDeviceListViewItem, the first three characters are digits; "042 Unit"
                        // gives the serial 42.
                        string strSerialNo = m_listViewDevices.SelectedItems[0].Text.Substring(0, 3);
                        SerialNo = uint.Parse(strSerialNo);
                    }
                    
                    // true, with the serial (0 for other devices), reports a usable selection.
                    OnStateChanged(true, btState, SerialNo);
                    return;
                }
            }
            else
            {
                BTDevice device = new BTDevice();
                device.Device = null;
                device.Radio = null;
                this.OnDeviceChanged(device);
            }
        }
        /// <summary>
        /// Stops and disposes the discovery and every cached radio and drops the m_wclAPI
        /// reference; afterwards m_wclBluetoothDiscovery is null and the radio list is empty but
        /// not null.
        /// </summary>
        public override void ClearBTInfo()
        {
            if (m_wclBluetoothDiscovery != null)
            {
                m_wclBluetoothDiscovery.Terminate();
                m_wclBluetoothDiscovery.Dispose();
                m_wclBluetoothDiscovery = null;
            }

            if (m_wclAvailableBtRadios != null)
            {
                if (m_wclAvailableBtRadios.Count > 0)
                {
                    foreach (wclBluetoothRadio availableBtRadio in m_wclAvailableBtRadios)
                    {
                        availableBtRadio.Dispose();
                    }
                    m_wclAvailableBtRadios.Clear();
                }
            }
            if (m_wclAPI != null)
            {
                m_wclAPI = null;
            }
        }

        public override void Dispose()
        {
            // The Bluetooth objects are released before the base page is disposed.
            this.ClearBTInfo();
            base.Dispose();
        }
    }
}

/*
 * Event data carrying the BTDevice that a wizard page selected. The dialog hands it to every page.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Infragistics.Win.UltraWinTabControl;
using Obbera.UI;
using Obbera.Base;
using wcl;

namespace ElnoRex.BluetoothWizard
{
    internal class BTDeviceEventArgs : EventArgs
    {
        private BTDevice m_btDevice;

        /// <summary>
        /// BTDevice is a value type here, so the fields are set directly. Both stay null, which
        /// means no device has been chosen.
        /// </summary>
        public BTDeviceEventArgs()
        {
            m_btDevice.Device = null;
            m_btDevice.Radio = null;
        }

        public BTDeviceEventArgs(BTDevice btDevice)
        {
            m_btDevice = btDevice;
        }

        public BTDevice BTDevice
        {
            get
            {
                return m_btDevice;
            }
            set
            {
                m_btDevice = value;
            }
        }
    }
}

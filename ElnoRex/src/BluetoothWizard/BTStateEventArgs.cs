using System;

namespace ElnoRex.BluetoothWizard
{
    /// <summary>
    /// Object for storing event lists from Bluetooth Events.
    /// </summary>
    public class BTStateEventArgs : EventArgs
    {
        /// <summary>
        /// initializes a new instance of the BTStateEventArgs class
        /// </summary>
        public BTStateEventArgs()
        {
            // Defaults describe a disabled radio, no state and no device address.
            m_bEnabledState = false;
            m_state = BTState.None;
            m_uiAddress = 0;
        }

        /// <summary>
        /// initializes a new instance of the BTStateEventArgs class
        /// </summary>
        public BTStateEventArgs(bool bEnabled, BTState state, uint uiAddress)
        {
            // Values are stored as given; no range check is made on the address.
            m_bEnabledState = bEnabled;
            m_state = state;
            m_uiAddress = uiAddress;
        }

        /// <summary>
        /// true if Bluetooth radio is enabled on the host PC
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabledState; }
            set { m_bEnabledState = value; }
        }

        /// <summary>
        /// Bluetooth Obbera device state
        /// </summary>
        public BTState BTState
        {
            get { return m_state; }
            set { m_state = value; }
        }

        /// <summary>
        /// Bluetooth serialnumber from instrument
        /// </summary>
        public uint Address
        {
            // The address is a plain uint, so zero is also used by callers to mean no serial
            // number.
            get { return m_uiAddress; }
            set { m_uiAddress = value; }
        }

        private bool m_bEnabledState;
        private BTState m_state;
        private uint m_uiAddress;
    }
}

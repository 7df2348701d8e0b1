namespace Obbera.Bluetooth
{
    using ElnoRex;

    using System;

    /// <summary>
    /// The Bluetooth connection BTManager saves after a successful connect, so that the next
    /// start reconnects to the same instrument without the wizard.
    /// </summary>
    [Serializable]
    public class ConnectInfo
    {
        public ConnectInfo(string address, Guid service, BluetoothInstrument bluetoothInstrument, string radioName)
        {
            BTAddress = address;
            Service = service;
            BTInstrument = bluetoothInstrument;
            RadioName = radioName;
        }

        public string BTAddress { get; set; }

        public Guid Service { get; set; }

        public BluetoothInstrument BTInstrument { get; set; }

        public string RadioName { get; set; }
    }
}

namespace BluetoothINT
{
    /// <summary>
    /// The instruments as the 2010-family drivers name them for the Bluetooth link
    /// (BluetoothINT.Bluetooth.BluetoothInstrument.X); each is the ElnoRex.BluetoothInstrument it means.
    /// </summary>
    public static class Bluetooth
    {
        public static class BluetoothInstrument
        {
            public const ElnoRex.BluetoothInstrument Obbera350 = ElnoRex.BluetoothInstrument.obbera350_2010_CU;
            public const ElnoRex.BluetoothInstrument Obbera310 = ElnoRex.BluetoothInstrument.obbera310;
            public const ElnoRex.BluetoothInstrument Obbera330 = ElnoRex.BluetoothInstrument.obbera330i;
            public const ElnoRex.BluetoothInstrument Obbera320 = ElnoRex.BluetoothInstrument.obbera320;
        }
    }
}

/*
 * An exception that pairs a BluetoothError code with its message text; the text goes to the base
 * class unchanged, and the code stays readable and settable afterwards.
 */
namespace Obbera.Bluetooth
{
    using ElnoRex;

    using System;

    // Exceptionclass for Bluetooth communication
    class BluetoothException : ApplicationException
    {
        public BluetoothException(BluetoothError bluetoothError, String strText)
            : base(strText)
        {
            BluetoothError = bluetoothError;
        }

        public BluetoothError BluetoothError { get; set; }
    }
}

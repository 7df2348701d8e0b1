namespace Obbera.Bluetooth
{
    /// <summary>
    /// Why BTManager could not start; BTManager.exe ends with this value as its exit code.
    /// </summary>
    public enum BluetoothError
    {
        NotEnoughArguments = 1,
        WrongIdentifier,
        DialogClosed,
        CreateNamedPipeFailed,
        ConnectNamedPipeFailed
    }
}

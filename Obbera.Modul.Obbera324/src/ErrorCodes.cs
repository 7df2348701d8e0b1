namespace Obbera.Modul.Obbera324
{
    /// <summary>
    /// Numbered messages of the 324 configuration: the text of each is the resource
    /// "Error.&lt;number&gt;" of Obbera.Modul.Obbera324.ModulObbera324. 29003 (print texts not read)
    /// and 29004 (print texts not written) are used as plain numbers by TabPagePrintText.
    /// </summary>
    public enum ErrorCodes
    {
        SaveConfigure324 = 29001,
        ErrorTransmitData = 29002,
        SaveConfigure324Successfull = 29005,
        DeleteMemory = 29006,
        DeleteMemoryOK = 29007,
        DeleteMemoryFailed = 29008,
        DeleteEmpty = 29009,
        DeleteEmptyOK = 29010,
        SynchronizeTimeFailed = 29011
    }
}

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// What a page's Apply did: wrote its changes to the instrument, failed to (the instrument
    /// refused), or kept them because the box is measuring.
    /// </summary>
    public enum ApplyStatus
    {
        OK,
        Failed,
        MeasurementRunning
    }
}

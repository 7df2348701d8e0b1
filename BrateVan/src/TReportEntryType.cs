namespace BrateVan
{
    /// <summary>
    /// what an entry field of a data entry form accepts
    /// </summary>
    public enum TReportEntryType
    {
        alphanumeric,
        digits,
        numeric,
        time
    }
}

namespace BrateVan
{
    /// <summary>
    /// kind of a template: a data sheet file, an entry form file in the database folder or a
    /// print report in the database. Names the callers use for the same kind share its value.
    /// </summary>
    public enum ReportType
    {
        DataSheet,
        EntryReport,
        DataEntryForm = EntryReport,
        Formular = EntryReport,
        PrintReport,
        Standard = PrintReport,
        Page = PrintReport
    }
}

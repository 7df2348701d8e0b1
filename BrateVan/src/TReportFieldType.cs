namespace BrateVan
{
    /// <summary>
    /// kind of a field in a report template, as the template XML names it in its Type element
    /// </summary>
    public enum TReportFieldType
    {
        staticField,
        dataField,
        graphicsField,
        chartField,
        tableField,
        entryField,
        checkBoxField,
        BoolCheck = checkBoxField,
        button,
        ListSelect
    }
}

namespace BrateVan
{
    /// <summary>
    /// font of a field: the layout font, its own font, a Code 39 barcode or a cross box
    /// </summary>
    public enum TReportFieldFont
    {
        standard,
        special,
        barcode,
        crossbox
    }
}

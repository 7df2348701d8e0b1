namespace BrateVan
{
    /// <summary>
    /// alignment of a field's text; the template stores it as its number
    /// </summary>
    public enum TextDrawAlign
    {
        left = 0,
        center = 1,
        right = 2,
        vertical = 3
    }
}

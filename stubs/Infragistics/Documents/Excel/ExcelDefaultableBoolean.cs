// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public enum ExcelDefaultableBoolean
    {
        Default,
        True,
        False
    }
}

// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat
    {
        Excel97To2003,
        Excel2007
    }
}

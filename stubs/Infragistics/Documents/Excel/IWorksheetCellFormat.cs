// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    // Number format and font of a cell, row or column.
    public class IWorksheetCellFormat
    {
        private readonly IWorkbookFont m_font = new IWorkbookFont();

        public string FormatString { get; set; }

        public IWorkbookFont Font
        {
            get { return m_font; }
        }
    }
}

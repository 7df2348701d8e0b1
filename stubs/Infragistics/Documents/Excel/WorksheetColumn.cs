// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public class WorksheetColumn
    {
        private readonly IWorksheetCellFormat m_cellFormat = new IWorksheetCellFormat();

        // Width in 1/256 of a character, as Excel counts it; 0 keeps the default width.
        public int Width { get; set; }

        public IWorksheetCellFormat CellFormat
        {
            get { return m_cellFormat; }
        }
    }
}

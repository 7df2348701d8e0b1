// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public class WorksheetCell
    {
        private readonly IWorksheetCellFormat m_cellFormat = new IWorksheetCellFormat();

        public object Value { get; set; }

        public IWorksheetCellFormat CellFormat
        {
            get { return m_cellFormat; }
        }
    }
}

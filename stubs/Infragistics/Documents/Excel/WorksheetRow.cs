// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public class WorksheetRow
    {
        private readonly WorksheetCellCollection m_cells = new WorksheetCellCollection();
        private readonly IWorksheetCellFormat m_cellFormat = new IWorksheetCellFormat();

        public WorksheetCellCollection Cells
        {
            get { return m_cells; }
        }

        public IWorksheetCellFormat CellFormat
        {
            get { return m_cellFormat; }
        }
    }
}

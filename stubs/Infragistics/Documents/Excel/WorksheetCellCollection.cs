// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    // The cells of a row, created when first asked for.
    public class WorksheetCellCollection
    {
        private readonly SortedDictionary<int, WorksheetCell> m_cells = new SortedDictionary<int, WorksheetCell>();

        public WorksheetCell this[int index]
        {
            get
            {
                WorksheetCell cell;
                if (!m_cells.TryGetValue(index, out cell))
                {
                    cell = new WorksheetCell();
                    m_cells.Add(index, cell);
                }
                return cell;
            }
        }

        internal IEnumerable<KeyValuePair<int, WorksheetCell>> Items
        {
            get { return m_cells; }
        }
    }
}

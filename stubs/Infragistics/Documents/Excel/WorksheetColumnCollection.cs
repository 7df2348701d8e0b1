// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    public class WorksheetColumnCollection
    {
        private readonly SortedDictionary<int, WorksheetColumn> m_columns = new SortedDictionary<int, WorksheetColumn>();

        /// <summary>
        /// Any index, even a negative one, is accepted here; Infragistics throws for a column index
        /// outside the sheet.
        /// </summary>
        public WorksheetColumn this[int index]
        {
            get
            {
                WorksheetColumn column;
                if (!m_columns.TryGetValue(index, out column))
                {
                    column = new WorksheetColumn();
                    m_columns.Add(index, column);
                }
                return column;
            }
        }

        internal IEnumerable<KeyValuePair<int, WorksheetColumn>> Items
        {
            get { return m_columns; }
        }

        internal WorksheetColumn Find(int index)
        {
            WorksheetColumn column;
            return m_columns.TryGetValue(index, out column) ? column : null;
        }
    }
}

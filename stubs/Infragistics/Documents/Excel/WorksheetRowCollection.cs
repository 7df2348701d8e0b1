// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    public class WorksheetRowCollection
    {
        private readonly SortedDictionary<int, WorksheetRow> m_rows = new SortedDictionary<int, WorksheetRow>();

        /// <summary>
        /// Any index is accepted here; Infragistics throws for a row index outside the sheet.
        /// </summary>
        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!m_rows.TryGetValue(index, out row))
                {
                    row = new WorksheetRow();
                    m_rows.Add(index, row);
                }
                return row;
            }
        }

        internal IEnumerable<KeyValuePair<int, WorksheetRow>> Items
        {
            get { return m_rows; }
        }
    }
}

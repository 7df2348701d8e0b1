// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> m_worksheets = new List<Worksheet>();

        /// <summary>
        /// Any name is added here, even a repeated one; Infragistics rejects duplicate worksheet
        /// names.
        /// </summary>
        public Worksheet Add(string name)
        {
            Worksheet worksheet = new Worksheet(name);
            m_worksheets.Add(worksheet);
            return worksheet;
        }

        public int Count
        {
            get { return m_worksheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return m_worksheets[index]; }
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return m_worksheets.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

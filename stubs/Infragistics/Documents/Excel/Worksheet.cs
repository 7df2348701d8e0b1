// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    public class Worksheet
    {
        private readonly WorksheetRowCollection m_rows = new WorksheetRowCollection();
        private readonly WorksheetColumnCollection m_columns = new WorksheetColumnCollection();

        internal Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public WorksheetRowCollection Rows
        {
            get { return m_rows; }
        }

        public WorksheetColumnCollection Columns
        {
            get { return m_columns; }
        }
    }
}

// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System.Drawing;

namespace Infragistics.Documents.Excel
{
    public class WorkbookColorInfo
    {
        public WorkbookColorInfo(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}

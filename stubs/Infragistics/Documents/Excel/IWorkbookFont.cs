// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
namespace Infragistics.Documents.Excel
{
    // Font of a cell, row or column format; Default leaves the setting to the wider format.
    public class IWorkbookFont
    {
        public ExcelDefaultableBoolean Bold { get; set; }
        public ExcelDefaultableBoolean Italic { get; set; }
        public WorkbookColorInfo ColorInfo { get; set; }
    }
}

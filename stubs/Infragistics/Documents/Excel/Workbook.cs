// Stand-in for the Infragistics Excel document types (not served); writes real workbooks through NPOI.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Formulas and cell formats are not loaded here; a formula cell keeps only its cached result.
    /// Infragistics loads both.
    /// </summary>
    public class Workbook
    {
        private readonly WorksheetCollection m_worksheets = new WorksheetCollection();
        private WorkbookFormat m_format = WorkbookFormat.Excel97To2003;

        public WorksheetCollection Worksheets
        {
            get { return m_worksheets; }
        }

        public WorkbookFormat CurrentFormat
        {
            get { return m_format; }
        }

        public void SetCurrentFormat(WorkbookFormat format)
        {
            m_format = format;
        }

        // Reads a workbook (.xls or .xlsx) with its sheets' cell values (numbers, texts, booleans).
        public static Workbook Load(string fileName)
        {
            Workbook workbook = new Workbook();
            IWorkbook book;
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                book = WorkbookFactory.Create(stream);
            }
            if (book is XSSFWorkbook)
                workbook.m_format = WorkbookFormat.Excel2007;
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                ISheet sheet = book.GetSheetAt(i);
                Worksheet worksheet = workbook.m_worksheets.Add(sheet.SheetName);
                foreach (IRow row in sheet)
                {
                    foreach (ICell cell in row)
                    {
                        CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                        object value = type == CellType.Numeric ? (object)cell.NumericCellValue
                            : type == CellType.Boolean ? (object)cell.BooleanCellValue
                            : type == CellType.String ? cell.StringCellValue : null;
                        worksheet.Rows[row.RowNum].Cells[cell.ColumnIndex].Value = value;
                    }
                }
            }
            return workbook;
        }

        // Writes the workbook in its current format (.xlsx for Excel2007, .xls otherwise).
        public void Save(string fileName, object saveOptions)
        {
            IWorkbook book = m_format == WorkbookFormat.Excel2007 ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            foreach (Worksheet worksheet in m_worksheets)
            {
                ISheet sheet = book.CreateSheet(worksheet.Name);
                foreach (KeyValuePair<int, WorksheetColumn> column in worksheet.Columns.Items)
                {
                    if (column.Value.Width > 0)
                        sheet.SetColumnWidth(column.Key, Math.Min(column.Value.Width, 255 * 256));
                }
                foreach (KeyValuePair<int, WorksheetRow> rowItem in worksheet.Rows.Items)
                {
                    IRow row = sheet.CreateRow(rowItem.Key);
                    foreach (KeyValuePair<int, WorksheetCell> cellItem in rowItem.Value.Cells.Items)
                    {
                        ICell cell = row.CreateCell(cellItem.Key);
                        SetValue(cell, cellItem.Value.Value);
                        IWorksheetCellFormat[] formats = { cellItem.Value.CellFormat, rowItem.Value.CellFormat, worksheet.Columns.Find(cellItem.Key)?.CellFormat };
                        ICellStyle style = GetStyle(book, styles, formats);
                        if (style != null)
                            cell.CellStyle = style;
                    }
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                book.Write(stream);
            }
        }

        private static void SetValue(ICell cell, object value)
        {
            if (value == null)
                return;
            if (value is string)
                cell.SetCellValue((string)value);
            else if (value is DateTime)
                cell.SetCellValue((DateTime)value);
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else if (value is IConvertible && !(value is char))
                cell.SetCellValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
            else
                cell.SetCellValue(value.ToString());
        }

        // The first format (cell, row, column) that sets a property wins.
        private static ICellStyle GetStyle(IWorkbook book, Dictionary<string, ICellStyle> styles, IWorksheetCellFormat[] formats)
        {
            string formatString = null;
            ExcelDefaultableBoolean bold = ExcelDefaultableBoolean.Default, italic = ExcelDefaultableBoolean.Default;
            WorkbookColorInfo color = null;
            foreach (IWorksheetCellFormat format in formats)
            {
                if (format == null)
                    continue;
                formatString = formatString ?? format.FormatString;
                if (bold == ExcelDefaultableBoolean.Default) bold = format.Font.Bold;
                if (italic == ExcelDefaultableBoolean.Default) italic = format.Font.Italic;
                color = color ?? format.Font.ColorInfo;
            }
            if (formatString == null && bold != ExcelDefaultableBoolean.True && italic != ExcelDefaultableBoolean.True && color == null)
                return null;
            string key = formatString + "|" + bold + "|" + italic + "|" + (color == null ? "" : color.Color.ToArgb().ToString());
            ICellStyle style;
            if (styles.TryGetValue(key, out style))
                return style;
            style = book.CreateCellStyle();
            if (formatString != null)
                style.DataFormat = book.CreateDataFormat().GetFormat(formatString);
            IFont font = book.CreateFont();
            font.IsBold = bold == ExcelDefaultableBoolean.True;
            font.IsItalic = italic == ExcelDefaultableBoolean.True;
            if (color != null)
            {
                if (font is XSSFFont)
                    ((XSSFFont)font).SetColor(new XSSFColor(new byte[] { color.Color.R, color.Color.G, color.Color.B }));
                else
                    font.Color = NearestIndexedColor(color.Color);
            }
            style.SetFont(font);
            styles.Add(key, style);
            return style;
        }

        // .xls knows only the palette colours: the nearest of the basic ones.
        private static short NearestIndexedColor(System.Drawing.Color color)
        {
            if (color.R > 128 && color.G < 128 && color.B < 128) return IndexedColors.Red.Index;
            if (color.G > 100 && color.R < 128 && color.B < 128) return IndexedColors.Green.Index;
            if (color.B > 128 && color.R < 128) return IndexedColors.Blue.Index;
            if (color.R > 200 && color.G > 150 && color.B < 100) return IndexedColors.Orange.Index;
            if (color.R < 64 && color.G < 64 && color.B < 64) return IndexedColors.Black.Index;
            return IndexedColors.Grey50Percent.Index;
        }
    }
}

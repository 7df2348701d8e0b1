/*
 * Renders a report layout into a PDF file using PDFsharp. SavePDF walks the layout's pages and
 * draws each field through WriteField and its WriteText, WriteImage and WriteBorder helpers. A
 * table field either fills its own rectangle through WriteTable, or is deferred until the layout
 * has been drawn and then flows over as many extra pages as its rows need. Layout coordinates are
 * in tenths of a millimetre and are converted to points by ToPoint before drawing. SavePDF must
 * run first, because it sets the data field list that WriteField reads; any failure inside it
 * becomes an error message rather than an exception.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Resources;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Obbera.Base;
using DalmeRex;
using Obbera.UI.Errors;

namespace BrateVan.iTextSharpProducer
{
    /// <summary>
    /// writes the pages of a report, filled with data, into a PDF file (through PDFsharp); the
    /// fields are placed as TReport prints them
    /// </summary>
    public class PDFWriter
    {
        /// <summary>
        /// The report supplies the pages, fields, fonts and page size; it is set once and never
        /// replaced.
        /// </summary>
        private TReport m_report;
        /// <summary>
        /// Supplies the error text shown when saving fails.
        /// </summary>
        private ResourceManager m_rm;
        /// <summary>
        /// Set by SavePDF from its first data page and read by WriteField for data fields, so it
        /// holds no value before the first save.
        /// </summary>
        private FieldList m_dataFieldList;

        public PDFWriter ( TReport report )
        {
            m_report = report;
            m_rm = new ResourceManager ( "BrateVan.BrateVan", this.GetType ().Assembly );
            // The resolver is a process-wide PDFsharp setting, so it is installed only when no
            // resolver is present, and one set elsewhere is left in place.
            if ( GlobalFontSettings.FontResolver == null )
                GlobalFontSettings.FontResolver = new DejaVuFontResolver ();
        }

        /// <summary>
        /// font that shows the current language: an East Asian language needs a font with its
        /// characters, other languages keep the font asked for
        /// </summary>
        public static string GetEasternFontName ( string strFontName )
        {
            // Only the UI language is checked, not the report's data. For example, a Japanese UI
            // ("ja") turns any requested font into "Arial Unicode MS", while a German UI ("de")
            // keeps the requested name.
            switch ( CultureInfo.CurrentUICulture.TwoLetterISOLanguageName )
            {
                case "zh":
                case "ja":
                case "ko":
                    return "Arial Unicode MS";
                default:
                    return strFontName;
            }
        }

        /// <summary>
        /// 1/10 mm to points
        /// </summary>
        private static double ToPoint ( int iValue )
        {
            // One inch is 254 tenths of a millimetre and 72 points, so 100 (10 mm) becomes 100 ×
            // 72 / 254 ≈ 28.35 pt.
            return iValue * 72.0 / 254.0;
        }

        private static XFontStyleEx GetFontStyle ( bool bBold, bool bItalics, bool bUnderline, bool bStrikeout )
        {
            // Starts from Regular and ORs in each requested flag; with all four false the style
            // stays Regular.
            XFontStyleEx style = XFontStyleEx.Regular;
            if ( bBold )
                style |= XFontStyleEx.Bold;
            if ( bItalics )
                style |= XFontStyleEx.Italic;
            if ( bUnderline )
                style |= XFontStyleEx.Underline;
            if ( bStrikeout )
                style |= XFontStyleEx.Strikeout;
            return style;
        }

        /// <summary>
        /// writes every page of the layout with the data of dataFieldPages[0] (and the data
        /// table, where the layout has a table field) into strFile
        /// </summary>
        public void SavePDF ( FieldList[] dataFieldPages, DataTable dataTable, string strFile )
        {
            // Only the first data page is used. It is read before the try, so an empty array
            // throws to the caller instead of being reported by the catch below.
            m_dataFieldList = dataFieldPages[ 0 ];
            try
            {
                PdfDocument document = new PdfDocument ();
                document.Info.Title = strFile;
                // A value of -1 means there is no flowing table. When several table fields lack an
                // area, each one overwrites this value, so only the last one seen sets where the
                // table starts.
                double dTableTop = -1;
                XGraphics gfx = null;
                XFont fontDefault = new XFont ( GetEasternFontName ( m_report.FontName ), m_report.FontSize,
                                                GetFontStyle ( m_report.Bold, m_report.Italics, m_report.Underline, m_report.Strikeout ) );
                for ( int iPage = 1; iPage <= m_report.Pages; iPage++ )
                {
                    // Each layout page gets its own graphics object, and the previous one is
                    // disposed before the next page is added.
                    if ( gfx != null )
                        gfx.Dispose ();
                    gfx = XGraphics.FromPdfPage ( AddPage ( document ) );
                    foreach ( TReportField field in m_report.ReportFields )
                    {
                        if ( field.Page != iPage )
                            continue;
                        XRect rect = new XRect ( ToPoint ( field.Rectangle.X ), ToPoint ( field.Rectangle.Y ),
                                                 ToPoint ( field.Rectangle.Width ), ToPoint ( field.Rectangle.Height ) );
                        // A table field with no data table falls through to WriteField, whose
                        // switch has no case for it, so only its background, rounded frame and
                        // borders are drawn.
                        if ( field.Type == TReportFieldType.tableField && dataTable != null )
                        {
                            // A table with its own area starts at row 0 and is cut off at the
                            // field's bottom; rows that do not fit are not written anywhere.
                            if ( field.TableArea != 0 )
                                WriteTable ( gfx, dataTable, rect, 0, m_report.FontSize );
                            else
                                dTableTop = rect.Top;
                        }
                        else
                            WriteField ( gfx, field, rect, fontDefault );
                    }
                }
                // A table without an area follows the layout: from its field on, then on new pages.
                if ( dTableTop >= 0 )
                {
                    int iRow = 0;
                    // The margin is 100 tenths of a millimetre (10 mm ≈ 28.35 pt) and is used on
                    // the left, on the right and at the bottom.
                    double dMargin = ToPoint ( 100 );
                    while ( true )
                    {
                        // The flowing table is drawn on the last page created, whatever page its
                        // field sat on, and it spans the page width between the margins from
                        // dTableTop down to the bottom margin.
                        XRect rect = new XRect ( dMargin, dTableTop, gfx.PageSize.Width - 2 * dMargin, gfx.PageSize.Height - dMargin - dTableTop );
                        iRow = WriteTable ( gfx, dataTable, rect, iRow, m_report.FontSize );
                        // WriteTable returns the next row to write, so the loop ends once that
                        // reaches the row count. Every continuation page repeats the header.
                        if ( iRow >= dataTable.Rows.Count )
                            break;
                        gfx.Dispose ();
                        gfx = XGraphics.FromPdfPage ( AddPage ( document ) );
                        // Continuation pages start the table at the top margin rather than at the
                        // field's original position.
                        dTableTop = dMargin;
                    }
                }
                if ( gfx != null )
                    gfx.Dispose ();
                document.Save ( strFile );
            }
            catch ( Exception exp )
            {
                // The error is shown using message 15018, the file name and the exception text.
                // Nothing is rethrown, so the caller cannot tell that the file may not have been
                // written.
                Error.showErrorText ( m_rm, 15018, strFile + Environment.NewLine + exp.Message );
            }
        }

        private PdfPage AddPage ( PdfDocument document )
        {
            PdfPage page = document.AddPage ();
            // The page size comes from the report in tenths of a millimetre, the same unit as the
            // fields, so every page added here, including table continuation pages, has the
            // layout's size.
            page.Width = XUnit.FromPoint ( ToPoint ( m_report.PageWidth ) );
            page.Height = XUnit.FromPoint ( ToPoint ( m_report.PageHeight ) );
            return page;
        }

        private static XColor ToXColor ( Color color )
        {
            // The conversion goes through the packed ARGB value, so the alpha channel is kept
            // along with the colour.
            return XColor.FromArgb ( color.ToArgb () );
        }

        /// <summary>
        /// draws one field as TReport.PrintPage does: background, content, borders
        /// </summary>
        private void WriteField ( XGraphics gfx, TReportField field, XRect rect, XFont fontDefault )
        {
            XColor color = ToXColor ( field.Color );
            // A white background is skipped. Comparing packed ARGB values means a named
            // Color.White and an equal colour built from numbers both count as white.
            if ( field.BackColor.ToArgb () != Color.White.ToArgb () )
            {
                // For a rounded field the background is only a strip 120 tenths of a millimetre
                // tall (≈ 34 pt) along the top, not the whole rectangle.
                XRect rectBack = field.RoundedRectangle ? new XRect ( rect.X, rect.Y, rect.Width, ToPoint ( 120 ) ) : rect;
                gfx.DrawRectangle ( new XSolidBrush ( ToXColor ( field.BackColor ) ), rectBack );
            }
            if ( field.RoundedRectangle )
            {
                // The frame is 15 tenths of a millimetre thick (≈ 4.25 pt), and its corner ellipse
                // is twice that thickness in both directions.
                double dBorder = ToPoint ( 15 );
                gfx.DrawRoundedRectangle ( new XPen ( color, dBorder ), rect, new XSize ( 2 * dBorder, 2 * dBorder ) );
            }

            // The report's default font is used unless the field asks for its own ("special")
            // font, which also passes through the East Asian substitution.
            XFont font = fontDefault;
            if ( field.FontType == TReportFieldFont.special )
                font = new XFont ( GetEasternFontName ( field.FontName ), field.FontSize,
                                   GetFontStyle ( field.Bold, field.Italics, field.Underline, field.Strikeout ) );
            XBrush brush = new XSolidBrush ( color );
            switch ( field.Type )
            {
                case TReportFieldType.staticField:
                    WriteText ( gfx, field, field.Text, font, brush, rect );
                    break;
                case TReportFieldType.dataField:
                    // The field's Text names the data value to show rather than being the text
                    // itself.
                    string strValue = m_dataFieldList.GetField ( field.Text );
                    if ( field.FontType == TReportFieldFont.crossbox )
                    {
                        // The box is inset by 5 tenths of a millimetre (≈ 1.42 pt) on every side.
                        // Any value other than "" or "0" draws a cross, so "1" and "x" both mark
                        // the box.
                        double d = ToPoint ( 5 );
                        XPen pen = new XPen ( color );
                        gfx.DrawRectangle ( pen, rect.X + d, rect.Y + d, rect.Width - 2 * d, rect.Height - 2 * d );
                        if ( strValue.Length != 0 && strValue != "0" )
                        {
                            gfx.DrawLine ( pen, rect.X + d, rect.Y + d, rect.Right - d, rect.Bottom - d );
                            gfx.DrawLine ( pen, rect.X + d, rect.Bottom - d, rect.Right - d, rect.Y + d );
                        }
                    }
                    else
                        WriteText ( gfx, field, strValue, font, brush, rect );
                    break;
                case TReportFieldType.graphicsField:
                    WriteImage ( gfx, field.Bitmap, rect );
                    break;
                case TReportFieldType.chartField:
                    // The name "LOGO" matches in any letter case and takes the user logo from the
                    // report's database; any other text names a chart of the report.
                    if ( field.Text.ToUpper () == "LOGO" )
                        WriteImage ( gfx, new Logo ( m_report.Database ).UserLogo, rect );
                    else
                        WriteImage ( gfx, m_report.GetRequiredChart ( field.Text ), rect );
                    break;
                case TReportFieldType.entryField:
                    // Entry fields are always drawn in black, whatever colour the field has.
                    WriteText ( gfx, field, m_report.FieldsFormular.GetField ( field.FieldID ), font, XBrushes.Black, rect );
                    break;
                case TReportFieldType.checkBoxField:
                    // Only the exact value "1" draws the cross, and no frame is drawn, so an
                    // unchecked box stays blank.
                    if ( m_report.FieldsFormular.GetField ( field.FieldID ) == "1" )
                    {
                        XPen pen = new XPen ( XColors.Black );
                        double d = ToPoint ( 5 );
                        gfx.DrawLine ( pen, rect.X + d, rect.Y + d, rect.Right - d, rect.Bottom - d );
                        gfx.DrawLine ( pen, rect.X + d, rect.Bottom - d, rect.Right - d, rect.Y + d );
                    }
                    break;
            }
            // Borders are drawn after the content so they lie on top of backgrounds, images and
            // bars.
            WriteBorder ( gfx, color, field.BorderLeft, rect.Left, rect.Top, rect.Left, rect.Bottom );
            WriteBorder ( gfx, color, field.BorderRight, rect.Right, rect.Top, rect.Right, rect.Bottom );
            WriteBorder ( gfx, color, field.BorderTop, rect.Left, rect.Top, rect.Right, rect.Top );
            WriteBorder ( gfx, color, field.BorderBottom, rect.Left, rect.Bottom, rect.Right, rect.Bottom );
        }

        /// <summary>
        /// text of a field in its alignment; a barcode field shows its Code 39 bars
        /// </summary>
        private static void WriteText ( XGraphics gfx, TReportField field, string strText, XFont font, XBrush brush, XRect rect )
        {
            // An empty value draws nothing, not even barcode bars.
            if ( strText.Length == 0 )
                return;
            if ( field.FontType == TReportFieldFont.barcode )
            {
                string strPattern = Barcode.GetPattern ( strText );
                // A 'w' element counts three units and any other character counts one. For
                // example, the pattern "nwn" is 5 units, so in a 100 pt field its elements are 20,
                // 60 and 20 pt wide.
                int iUnits = 0;
                foreach ( char c in strPattern )
                    iUnits += c == 'w' ? 3 : 1;
                double x = rect.X;
                for ( int i = 0; i < strPattern.Length; i++ )
                {
                    double dWidth = ( strPattern[ i ] == 'w' ? 3 : 1 ) * rect.Width / iUnits;
                    // Within every group of ten elements, those at even positions (0, 2, 4, 6, 8)
                    // are filled as bars and the rest are left as gaps.
                    if ( i % 10 % 2 == 0 )
                        gfx.DrawRectangle ( XBrushes.Black, x, rect.Y, dWidth, rect.Height );
                    x += dWidth;
                }
                return;
            }
            // Left alignment, and any alignment not listed below, keeps the top-left anchor.
            XStringFormat format = XStringFormats.TopLeft;
            switch ( field.Alignment )
            {
                case TextDrawAlign.center:
                    format = XStringFormats.TopCenter;
                    break;
                case TextDrawAlign.right:
                    format = XStringFormats.TopRight;
                    break;
                case TextDrawAlign.vertical:
                    // Vertical alignment centres the text vertically and keeps it left-aligned.
                    format = XStringFormats.CenterLeft;
                    break;
            }
            // Lines of a text with line breaks are written one below the other.
            double dLine = font.GetHeight ();
            // CRLF is turned into LF before splitting, so Windows and Unix line breaks both work;
            // a lone CR stays inside its line.
            string[] lines = strText.Replace ( "\r\n", "\n" ).Split ( '\n' );
            for ( int i = 0; i < lines.Length; i++ )
                gfx.DrawString ( lines[ i ], font, brush, new XRect ( rect.X, rect.Y + i * dLine, rect.Width, Math.Max ( dLine, rect.Height - i * dLine ) ), format );
        }

        /// <summary>
        /// image fitted into the field with its aspect kept, anchored top-left
        /// </summary>
        private static void WriteImage ( XGraphics gfx, Bitmap bitmap, XRect rect )
        {
            if ( bitmap == null )
                return;
            // The bitmap is saved as PNG into memory and the stream is rewound so XImage can read
            // it from the start.
            MemoryStream stream = new MemoryStream ();
            bitmap.Save ( stream, ImageFormat.Png );
            stream.Position = 0;
            XImage image = XImage.FromStream ( stream );
            // Dividing by the larger of the two ratios makes the whole image fit. For example,
            // 200×100 in a 100×100 field gives a scale of 2 and a size of 100×50, while 50×50
            // gives 0.5 and is enlarged to 100×100.
            double dScale = Math.Max ( bitmap.Width / rect.Width, bitmap.Height / rect.Height );
            gfx.DrawImage ( image, rect.X, rect.Y, bitmap.Width / dScale, bitmap.Height / dScale );
        }

        private static void WriteBorder ( XGraphics gfx, XColor color, int iType, double x1, double y1, double x2, double y2 )
        {
            // Type 0 draws no line, 2 draws a dotted line, 3 draws a dashed line, and any other
            // non-zero value draws a solid line, always 0.72 pt wide.
            if ( iType == 0 )
                return;
            XPen pen = new XPen ( color, 72.0 / 100 );
            if ( iType == 2 )
                pen.DashStyle = XDashStyle.Dot;
            else if ( iType == 3 )
                pen.DashStyle = XDashStyle.Dash;
            gfx.DrawLine ( pen, x1, y1, x2, y2 );
        }

        /// <summary>
        /// header of column captions and rows from iRow on, as far as the rectangle holds them;
        /// returns the next row to write
        /// </summary>
        private static int WriteTable ( XGraphics gfx, DataTable dataTable, XRect rect, int iRow, int iFontSize )
        {
            // Tables always use Arial at the report's font size, and each row is 1.2 times the
            // font height.
            XFont font = new XFont ( "Arial", iFontSize, XFontStyleEx.Regular );
            double dLine = font.GetHeight () * 1.2;
            int iColumns = dataTable.Columns.Count;
            // With no columns the width is not divided, which avoids a division by zero.
            double dColumn = iColumns > 0 ? rect.Width / iColumns : rect.Width;
            double y = rect.Y;
            for ( int c = 0; c < iColumns; c++ )
                gfx.DrawString ( dataTable.Columns[ c ].Caption, font, XBrushes.Black, new XRect ( rect.X + c * dColumn, y, dColumn, dLine ), XStringFormats.TopLeft );
            y += dLine;
            gfx.DrawLine ( XPens.Black, rect.X, y, rect.Right, y );
            // A row is written only if it fits completely. For example, a 100 pt rectangle with 12
            // pt lines has its header rule at 12 and rows at 12, 24 … 84, which is 7 rows, because
            // 96 + 12 exceeds 100.
            while ( iRow < dataTable.Rows.Count && y + dLine <= rect.Bottom )
            {
                for ( int c = 0; c < iColumns; c++ )
                    gfx.DrawString ( dataTable.Rows[ iRow ][ c ].ToString (), font, XBrushes.Black, new XRect ( rect.X + c * dColumn, y, dColumn, dLine ), XStringFormats.TopLeft );
                y += dLine;
                iRow++;
            }
            // When every row has been written, the returned index equals Rows.Count.
            return iRow;
        }
    }
}

/*
 * Prints and previews a report layout with System.Drawing.Printing. Each public entry point
 * (PrintPreview, PreviewDialog, Print, PrintTemplate) first sets shared fields: the field-data
 * pages, the template flag, the first and last page indexes, the table printer and the table top
 * margin. It then attaches PrintPage to a new PrintDocument, and PrintPage reads those fields on
 * every page callback, advancing m_iFirstPage until it passes m_iLastPage. A table field without a
 * table area hands the rest of the page, and any following pages, to the DataTablePrinter by
 * storing its top in m_fTopMargin. After the last page, PrintPage restores the page range and
 * margin so the next run starts fresh. The other methods load captions for user fields, turn style
 * flags into a FontStyle and draw field borders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using Obbera.UI;
using BrateVan.Printing;
using Obbera.UI.Errors;

namespace BrateVan
{
    public partial class TReport
    {
        #region Print and Preview public methods
        
        /// <summary>
        /// Preview the layout in a PrintPreviewControl 
        /// </summary>
        public void PrintPreview ( PrintPreviewControl previewControl )
        {
            // Clearing the table printer keeps table rows out of the preview, and a negative top
            // margin makes PrintPage draw layout fields instead of continuing a table.
            m_dataTablePrinter = null;
            m_fTopMargin = -1;

            // With no printer installed, an error from the resources is shown and the control
            // keeps the document it already had.
            if ( PrinterSettings.InstalledPrinters.Count == 0 )
            {
                Error.showError ( m_rm, 15004 );
                return;
            }

            // PrintPage always reads element 0, so the preview shows the report's own data field
            // list as its data.
            m_dataFieldPages = new FieldList[ 1 ];
            m_dataFieldPages[ 0 ] = m_dataFieldList;
            m_bPrintTemplate = true;

            // Only the page currently shown in the editor is previewed: first and last index are
            // both the zero-based actual page, so PrintPage stops after one page.
            m_iFirstPage = m_iActualPage - 1;
            m_iLastPage = m_iFirstPage;

            previewControl.AutoZoom = true;
            previewControl.Rows = 1;
            previewControl.Columns = 1;
            previewControl.UseAntiAlias = true;

            PrintDocument printDocument = new PrintDocument ();

            printDocument.DocumentName = String.Empty;
            // Dividing by 2.54 turns layout units into the hundredths of an inch that PaperSize
            // expects; the default width 2100 becomes 826 and the default height 2970 becomes
            // 1169.
            printDocument.DefaultPageSettings.PaperSize = new PaperSize ( "Report",
                                                                                  (int) ( m_iPageWidth / 2.54 ),
                                                                                  (int) ( m_iPageHeight / 2.54 ) );
            printDocument.PrintPage += new PrintPageEventHandler ( PrintPage );

            previewControl.Document = printDocument;
            // The control regenerates its pages from the newly attached document only after
            // invalidation.
            previewControl.InvalidatePreview ();
        }

        /// <summary>
        /// Print the configuration template
        /// </summary>
        public void PrintTemplate ()
        {
            m_dataTablePrinter = null;
            FieldList[] dataFieldPages = new FieldList[ 1 ];
            dataFieldPages[ 0 ] = m_dataFieldList;
            m_bPrintTemplate = true;
            PrintInternal ( dataFieldPages );
        }

        /// <summary>
        /// Show a printdocument preview of the layout
        /// </summary>
        public void PreviewDialog ( FieldList[] dataFieldPages, System.Data.DataTable dataTable)
        {
            m_fTopMargin = -1;
            bool bTable = false;
            m_dataTablePrinter = null;
          
            // Any table field in the layout is enough to build a table printer; when dataTable is
            // null, the table fields print nothing.
            foreach ( TReportField reportField in m_reportFields )
                if ( reportField.Type == TReportFieldType.tableField )
                    bTable = true;
            if ( bTable && dataTable != null )
            {
                // The preview always passes true for the second argument, while Print lets the
                // caller choose it.
                m_dataTablePrinter = new DataTablePrinter ( dataTable, true, false );
                m_dataTablePrinter.Ranges = m_iRanges;
            }

            m_bPrintTemplate = false;

           

            m_fTopMargin = -1;
            m_bNewFieldsFound = false;

            m_dataFieldPages = dataFieldPages;
            m_bColor = true;
            // Color output follows the first valid installed printer that is the default; if none
            // matches, m_bColor stays true. The value reaches charts through TChartEventArgs.
            foreach ( string printerName in PrinterSettings.InstalledPrinters )
            {
                PrinterSettings printerSettings = new PrinterSettings ();
                printerSettings.PrinterName = printerName;
                if ( printerSettings.IsValid && printerSettings.IsDefaultPrinter )
                {
                    m_bColor = printerSettings.SupportsColor;
                    break;
                }
            }
            // Unlike PrintPreview, the dialog covers every page of the layout, from index 0 to
            // m_iPages - 1.
            m_iFirstPage = 0;
            m_iLastPage = m_iPages - 1;

            PrintDocument printDocument = new PrintDocument ();
            printDocument.DocumentName = "obbera easysoft report";
            printDocument.DefaultPageSettings.PaperSize = new PaperSize ( "Report",
                                                                                  (int) ( m_iPageWidth / 2.54 ),
                                                                                  (int) ( m_iPageHeight / 2.54 ) );
            printDocument.PrintPage += new PrintPageEventHandler ( PrintPage );
            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog ();
            printPreviewDialog.Document = printDocument;
            printPreviewDialog.UseAntiAlias = true;
            // The dialog is sized from the maximized window area minus the constant's value of 10
            // pixels on each axis.
            printPreviewDialog.Width = SystemInformation.PrimaryMonitorMaximizedWindowSize.Width - ( TReport.MAX_SYSTEM_SPECIAL_FIELDS );
            printPreviewDialog.Height = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - ( TReport.MAX_SYSTEM_SPECIAL_FIELDS );
            printPreviewDialog.StartPosition = FormStartPosition.CenterParent;
            printPreviewDialog.FormBorderStyle = FormBorderStyle.Sizable;			
            printPreviewDialog.ShowDialog ();
        }
        
        /// <summary>
        /// get localized captions for user defined fields (var0..var9)
        /// </summary>        
        /// <param name="strMeasureType">
        /// can have values containing MeasureData OR Complete -> is used to read correct user defined fields for kind of measurement type
        /// </param>
        public void InitUserDefinedFieldsLocalisations(string strMeasureType)
        {
            // Union drops only pairs that are equal in both key and value, so if a user field and
            // a special field share a key with different captions, ToDictionary throws
            // ArgumentException.
            m_dicUserInputFields = ReadUserInputFields(m_database, strMeasureType).Union(ReadSpecialSiteInputFields(m_database)).ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Reads up to MAX_SYSTEM_SPECIAL_FIELDS captions from the config under the keys
        /// System.Special01 to System.Special10 and returns them under the keys SystemSpecial01 to
        /// SystemSpecial10; a missing or empty caption leaves its key out.
        /// </summary>
        private Dictionary<string, string> ReadSpecialSiteInputFields(Database database)
	    {
		    Dictionary<string, string> result = new Dictionary<string, string>();
		    Config conf = new Config(database);

                for (int i = 0; i < TReport.MAX_SYSTEM_SPECIAL_FIELDS; i++)
                {
                    // PadLeft gives two-digit numbers, so i = 0 gives System.Special01 and i = 9
                    // gives System.Special10.
                    string strConfDbName = "System.Special" + (i + 1).ToString().PadLeft(2, '0');
                    string strCaption = conf.getValue(strConfDbName, string.Empty);

                    if (strCaption != string.Empty)
                        result.Add(strConfDbName.Replace("System.Special", "SystemSpecial"), strCaption);
                }

		    return result;
	    }
        /// <summary>
        /// Parses a '$'-separated config value in groups of four items, where the second item of
        /// each group is the field name (key) and the first is its caption; the third and fourth
        /// items are ignored.
        /// </summary>
        private Dictionary<string, string> ReadUserInputFields(Database database, String strMeasureType)
        {
            string entry = "InputFields." + strMeasureType;
            Config conf = new Config(database);
            string strLocalizedUserFieldDefinition = conf.getValueLongMachine(entry, string.Empty);
           
            string[] purifiedFields;
            // An empty config value gives an empty array and thus an empty dictionary.
            if (strLocalizedUserFieldDefinition !=string.Empty)
                purifiedFields = strLocalizedUserFieldDefinition.Split('$');
            else
                purifiedFields = new String[0];

            Dictionary<string, string> result = new Dictionary<string, string>();

            // Integer division drops a trailing incomplete group: 9 items give two entries and the
            // ninth item is ignored.
            for (int i = 0; i < purifiedFields.Length / 4; i++)
            {
                // A field name that repeats in the config value makes Add throw.
                result.Add(purifiedFields[i * 4 + 1], purifiedFields[i * 4]);
            }
            return result;

        }


        /// <summary>
        /// Build a printdocument and print the layout from a datatable
        /// </summary>
        /// <param name="dataFieldPages">
        /// A <see cref="FieldList[]"/>
        /// </param>
        public void Print ( FieldList[] dataFieldPages, System.Data.DataTable dataTable, bool bOptimizeOneRow )
        {
            // Resetting the margin and table printer first keeps state from an earlier run from
            // leaking into this one.
            m_fTopMargin = -1;
            bool bTable = false;
            m_dataTablePrinter = null;
            foreach ( TReportField reportField in m_reportFields )
                if ( reportField.Type == TReportFieldType.tableField )
                    bTable = true;
            if ( bTable && dataTable!=null )
            {
                // The table printer is created only when the layout has a table field and data is
                // given; otherwise table fields print nothing.
                m_dataTablePrinter = new DataTablePrinter ( dataTable, bOptimizeOneRow, false );
                m_dataTablePrinter.Ranges = m_iRanges;
            }
            m_bPrintTemplate = false;
            // The page range is not set here; PrintInternal takes it from the print dialog.
            PrintInternal ( dataFieldPages);
        }

        /// <summary>
        /// Build a printdocument and print the layout
        /// </summary>
        /// <param name="dataFieldPages">
        /// A <see cref="FieldList[]"/>
        /// </param>
        private void PrintInternal ( FieldList[] dataFieldPages)
        {
            // These resets must happen before PrintPage runs: a negative margin starts with field
            // drawing, and the new-field flag then reports only fields found in this run.
            m_fTopMargin = -1;
            m_bNewFieldsFound = false;
            m_dataFieldPages = dataFieldPages;
            PrintDocument printDocument = new PrintDocument ();
            printDocument.DocumentName = "obbera easysoft";
            int iWidth = (int) ( m_iPageWidth / 2.54 );
            int iHeight = (int) ( m_iPageHeight / 2.54 ); 
            // Paper wider than tall is described as a portrait size with Landscape set; a 2970 by
            // 2100 layout gives iWidth 1169 and iHeight 826, so PaperSize becomes 826 by 1169 with
            // Landscape true.
            if ( iWidth > iHeight )
            {
                printDocument.DefaultPageSettings.Landscape = true;
                printDocument.DefaultPageSettings.PaperSize = new PaperSize ( "Report", iHeight, iWidth );
            }
            else
            {
                printDocument.DefaultPageSettings.Landscape = false;
                printDocument.DefaultPageSettings.PaperSize = new PaperSize ( "Report", iWidth, iHeight );
            }
            DataTablePrinter.UsePointResolution ( printDocument );
            printDocument.PrintPage += new PrintPageEventHandler ( PrintPage );
            PrintDialog printDialog = new PrintDialog ();
            printDialog.Document = printDocument;
            printDialog.AllowSomePages = true;
            printDialog.PrinterSettings.FromPage = 1;
            printDialog.PrinterSettings.ToPage = m_iPages;
            // A cancelled dialog returns before any page range is set and before printing starts.
            if ( printDialog.ShowDialog () != DialogResult.OK )
                return;
            m_bColor = printDialog.PrinterSettings.SupportsColor;
            // The dialog's one-based page numbers are clamped to 1..m_iPages and turned into
            // zero-based indexes; From 7 To 3 with 5 pages becomes iFirst 3, iLast 3, so only page
            // 3 prints.
            if ( printDialog.PrinterSettings.PrintRange == PrintRange.SomePages )
            {
                int iFirst = printDialog.PrinterSettings.FromPage;
                int iLast = printDialog.PrinterSettings.ToPage;
                if ( iFirst < 1 )
                    iFirst = 1;
                if ( iLast > m_iPages )
                    iLast = m_iPages;
                if ( iFirst > iLast )
                    iFirst = iLast;
                m_iFirstPage = iFirst - 1;
                m_iLastPage = iLast - 1;
            }
            else
            {
                m_iFirstPage = 0;
                m_iLastPage = m_iPages - 1;
            }
            // Errors thrown while printing, including ones from PrintPage, are shown as an error
            // from the resources with the exception message instead of propagating.
            try
            {
                printDocument.Print ();
            }
            catch ( Exception exp )
            {
                Error.showErrorText ( m_rm, 15014, exp.Message );
            }
        }
        #endregion

        #region local print routines

        /// <summary>
        /// translate a set of boolean variables to a System.Drawing.FontStyle
        /// </summary>
        public static FontStyle GetFontStyle ( bool bBold,
                                               bool bItalics,
                                               bool bUnderline,
                                               bool bStrikeout )
        {
            FontStyle fontStyle = FontStyle.Regular;
            // bAdditiveStyle only tracks whether a style was set already; since Regular is zero,
            // assigning or ORing the first style gives the same result.
            bool bAdditiveStyle = false;
            if ( bBold )
            {
                fontStyle = FontStyle.Bold;
                bAdditiveStyle = true;
            }
            if ( bItalics )
            {
                if ( bAdditiveStyle )
                    fontStyle |= FontStyle.Italic;
                else
                    fontStyle = FontStyle.Italic;
                bAdditiveStyle = true;
            }
            if ( bUnderline )
            {
                if ( bAdditiveStyle )
                    fontStyle |= FontStyle.Underline;
                else
                    fontStyle = FontStyle.Underline;
                bAdditiveStyle = true;
            }
            if ( bStrikeout )
            {
                if ( bAdditiveStyle )
                    fontStyle |= FontStyle.Strikeout;
                else
                    fontStyle = FontStyle.Strikeout;
                bAdditiveStyle = true;
            }
            return fontStyle;
        }

        /// <summary>
        /// Print a single page
        /// </summary>
        private void PrintPage ( Object sender, PrintPageEventArgs ev )
        {
            Graphics g = ev.Graphics;
            // Every printed page takes its data from the first element of m_dataFieldPages.
            FieldList dataFieldList = m_dataFieldPages[ 0 ];

            // Search for new fields in dataFieldList
            SearchForNewFields ( dataFieldList );
            IntPtr hdc = g.GetHdc ();
            // The physical offset is the device's unprintable margin; subtracting it below places
            // layout coordinates relative to the paper edge instead of the printable area.
            int iHardMarginX = GetDeviceCaps ( hdc, PHYSICALOFFSETX );
            int iHardMarginY = GetDeviceCaps ( hdc, PHYSICALOFFSETY );
            g.ReleaseHdc ( hdc );
            // Pixel units let the code convert layout units with the device DPI: value * Dpi / 254
            // treats 254 layout units as one inch.
            g.PageUnit = GraphicsUnit.Pixel;
            // A non-negative margin means an earlier page ended with a table still printing, so
            // this page is given over to the table from top 0 and the table printer's result
            // decides whether more pages follow.
            if ( m_fTopMargin >= 0 )
            {
                ev.HasMorePages = m_dataTablePrinter.Print ( g, 0 );
            }
            else
            {
                Font fontDefault = null;
                try
                {
                    // The report's default font, used by every field not set to a special font.
                    fontDefault = new Font ( this.m_strFontName,
                                           (float) this.m_iFontSize,
                                           GetFontStyle ( this.m_bBold, this.m_bItalics,
                                                          this.m_bUnderline, this.m_bStrikeout ),
                                           GraphicsUnit.Point );
                }
                catch
                {
                    MessageBox.Show ( "Cannot create font " + this.m_strFontName + " " + this.m_iFontSize.ToString () );
                    // When the default font cannot be created, nothing is drawn and printing stops
                    // after this page.
                    ev.HasMorePages = false;
                }
                if ( fontDefault != null )
                {
                    using ( SolidBrush brushBlack = new SolidBrush ( Color.Black ) )
                    {
                        foreach ( TReportField field in m_reportFields )
                        {
                            // Fields carry one-based page numbers, while m_iFirstPage is the
                            // zero-based index of the page being printed.
                            if ( field.Page == m_iFirstPage + 1 )
                            {
                                // At 600 DPI, a field at X = 254 with a 30-pixel hard margin lands
                                // at 600 - 30 = 570 pixels.
                                RectangleF rect = new RectangleF ((float)(field.Rectangle.X * g.DpiX / 254 - iHardMarginX),
                                                                  (float)(field.Rectangle.Y * g.DpiY / 254 - iHardMarginY),
                                                                  (float)(field.Rectangle.Width * g.DpiX / 254),
                                                                  (float)(field.Rectangle.Height * g.DpiX / 254));
                                // Rounded fields get their background only in a band 120 layout
                                // units high at the top of the field, then a rounded border 15
                                // layout units wide in the field color.
                                if ( field.RoundedRectangle )
                                {
                                    if ( field.BackColor != Color.White )
                                    {
                                        RectangleF rect2 = new RectangleF ((float)(field.Rectangle.X * g.DpiX / 254 - iHardMarginX),
                                                                           (float)(field.Rectangle.Y * g.DpiY / 254 - iHardMarginY),
                                                                           (float)(field.Rectangle.Width * g.DpiX / 254),
                                                                           (float)(120 * g.DpiX / 254));
                                        using ( SolidBrush brushBackground = new SolidBrush ( field.BackColor ) )
                                            g.FillRectangle ( brushBackground, rect2 );
                                    }
                                    float iBorderWidth = 15 * g.DpiX / 254;
                                    RoundedRectangle rounded = new RoundedRectangle ( g );
                                    using ( Pen borderPen = new Pen ( field.Color, iBorderWidth ) )
                                        rounded.DrawRoundRectangle ( borderPen,
                                                               rect.X, rect.Y, rect.Width, rect.Height, iBorderWidth );
                                }
                                else
                                {
                                    // White counts as no background, so nothing is filled.
                                    if ( field.BackColor != Color.White )
                                    {
                                        using ( SolidBrush brushBackground = new SolidBrush ( field.BackColor ) )
                                            g.FillRectangle (brushBackground,rect);
                                    }
                                }

                                // label
                                string strLabel = String.Empty;

                                // The format is used only by the DrawString calls below;
                                // TextDrawing.Write gets the alignment directly.
                                StringFormat stringFormat = new StringFormat ();

                                switch (field.Alignment)
			                    {
				                    case TextDrawAlign.left:
					                    stringFormat.Alignment = StringAlignment.Near;
					              break;
				                    case TextDrawAlign.center:
					                    stringFormat.Alignment = StringAlignment.Center;
					                    break;
				                    case TextDrawAlign.right:
					                    stringFormat.Alignment = StringAlignment.Far;
					                    break;
				                    // Vertical alignment centers the text on the vertical axis and
				                    // keeps it at the near edge horizontally.
				                    case TextDrawAlign.vertical:
					                    stringFormat.Alignment = StringAlignment.Near;
					                    stringFormat.LineAlignment = StringAlignment.Center;
					                    break;
			                    }

                                // fCurrentFontSize follows the font actually chosen, because table
                                // fields pass it to the table printer as its font height.
                                Font fontField = fontDefault;
                                float fCurrentFontSize = m_iFontSize;
                                if ( field.FontType == TReportFieldFont.special )
                                {
                                    try
                                    {
                                        fontField = new Font ( field.FontName,
                                                               (float) field.FontSize,
                                                               GetFontStyle ( field.Bold, field.Italics,
                                                                              field.Underline, field.Strikeout ),
                                                               GraphicsUnit.Point );
                                        fCurrentFontSize = (float) field.FontSize;
                                    }
                                    catch
                                    {
                                        MessageBox.Show ( "Cannot create font " + field.FontName + " " + field.FontSize.ToString () );
                                    }
                                }
                                switch ( field.Type )
                                {
                                    case TReportFieldType.staticField://static text field
                                        strLabel = field.Text;
                                        // Static text in barcode font is drawn as a Code 39
                                        // barcode; other static text goes through
                                        // TextDrawing.Write.
                                        if ( field.FontType == TReportFieldFont.barcode )
                                            Barcode.PrintBarcode39 ( g, rect, strLabel, String.Empty, false, 10 );
                                        else
                                            TextDrawing.Write ( g, strLabel, field.Color, fontField, rect, field.Alignment );
                                        break;
                                    case TReportFieldType.dataField://data field
                                        strLabel = dataFieldList.GetField ( field.Text );
                                        // In template mode the looked-up value is wrapped in angle
                                        // brackets and drawn in blue, so placeholders stand out
                                        // from real output.
                                        if ( m_bPrintTemplate )
                                        {
                                            strLabel = "<" + strLabel + ">";
                                            if ( field.FontType == TReportFieldFont.barcode )
                                                Barcode.PrintBarcode39 ( g, rect, strLabel, String.Empty, false, 10 );
                                            else
                                                g.DrawString ( strLabel, fontField, Brushes.Blue, rect, stringFormat );
                                        }
                                        else
                                        {
                                            switch ( field.FontType )
                                            {
                                                case TReportFieldFont.barcode:
                                                    Barcode.PrintBarcode39 ( g, rect, strLabel, String.Empty, false, 10 );
                                            	    break;
                                                // The crossbox frame is inset 5 layout units from
                                                // each edge, and its two diagonals are drawn
                                                // whenever the value is neither empty nor "0".
                                                case TReportFieldFont.crossbox:                                         
                                                    using ( Pen pen = new Pen ( field.Color ) )
                                                    {
                                                        float x1 = 5 * g.DpiX / 254;
                                                        float y1 = 5 * g.DpiY / 254;
                                                        g.DrawLine ( pen, rect.Left + x1, rect.Top + y1, rect.Left + rect.Width - x1, rect.Top + y1 );
                                                        g.DrawLine ( pen, rect.Left + x1, rect.Top + y1, rect.Left + x1, rect.Top + rect.Height - y1 );
                                                        g.DrawLine ( pen, rect.Left + x1, rect.Top + rect.Height - y1, rect.Left + rect.Width - x1, rect.Top + rect.Height - y1 );
                                                        g.DrawLine ( pen, rect.Left + rect.Width - x1, rect.Top + y1, rect.Left + rect.Width - x1, rect.Top + rect.Height - y1 );
                                                        if ( strLabel.Length != 0 && strLabel != "0" )
                                                        {
                                                            g.DrawLine ( pen, rect.Left + x1, rect.Top + y1, rect.Left + rect.Width - x1, rect.Top + rect.Height - y1 );
                                                            g.DrawLine ( pen, rect.Left + x1, rect.Top + rect.Height - y1, rect.Left + rect.Width - x1, rect.Top + y1 );
                                                        }
                                                    }
                                                    break;
                                                default:
                                                    TextDrawing.Write ( g, strLabel, field.Color, fontField, rect, field.Alignment );
                                                    break;
                                            }
                                        }
                                        break;
                                    case TReportFieldType.graphicsField://graphics field
                                        // The bitmap is scaled by the larger of its width and
                                        // height ratios, so it fits the field with its aspect
                                        // ratio kept and sits at the top-left; a 300x100 bitmap in
                                        // a 150x150 rect uses ratio 2 and draws 150x50.
                                        Bitmap bitmap = field.Bitmap;
                                        if ( bitmap != null )
                                        {
                                            float x = (float) bitmap.Width / rect.Width;
                                            float y = (float) bitmap.Height / rect.Height;
                                            if ( y > x )
                                                x = y;
                                            RectangleF newRect = new RectangleF( rect.X,
                                                                                 rect.Y,
                                                                                 (float) bitmap.Width / x,
                                                                                 (float) bitmap.Height / x );
                                            g.DrawImage ( bitmap, newRect );
                                        }
                                        break;
                                    case TReportFieldType.chartField://if available, a chart
                                        // The text LOGO, in any case, draws the user logo from the
                                        // database and is fitted the same way as a graphics field.
                                        if ( field.Text.ToUpper () == "LOGO" )
                                        {
                                            Logo logo = new Logo ( m_database );
                                            Bitmap bitmapLogo = logo.UserLogo;
                                            float xl = (float) bitmapLogo.Width / rect.Width;
                                            float yl = (float) bitmapLogo.Height / rect.Height;
                                            if ( yl > xl )
                                                xl = yl;
                                            RectangleF newLogo = new RectangleF ( rect.X,
                                                                                  rect.Y,
                                                                                  (float) bitmapLogo.Width / xl,
                                                                                  (float) bitmapLogo.Height / xl );
                                            g.DrawImage ( bitmapLogo, newLogo );
                                        }
                                        else if ( m_bPrintTemplate )
                                        {
                                            Rectangle rectChart = new Rectangle ( (int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height );
                                            g.FillRectangle ( Brushes.LightGray, rectChart );
                                            Bitmap bitmapChart = (Bitmap) m_rm.GetObject ( "ChartBitmap" );
                                            bitmapChart.MakeTransparent ( bitmapChart.GetPixel ( 0, 0 ) );
                                            g.DrawImageUnscaled ( bitmapChart, (int) rect.X, (int) rect.Y );
                                        }
                                        else if ( ChartNeeded != null )
                                        {
                                            // Handlers get the color setting and the field text
                                            // and may leave Chart null, in which case nothing is
                                            // drawn.
                                            TChartEventArgs chartArgs = new TChartEventArgs ( m_bColor, field.Text );
                                            ChartNeeded ( this, chartArgs );
                                            if ( chartArgs.Chart != null )
                                            {
                                                Bitmap bitmapChart = chartArgs.Chart;
                                                float xc = (float) bitmapChart.Width / rect.Width;
                                                float yc = (float) bitmapChart.Height / rect.Height;
                                                // The chart is fitted by its larger ratio and
                                                // centered along the other axis: a 400x200 chart in
                                                // a 200x200 rect gives xc 2 and yc 1, so it draws
                                                // 200x100 and centery = (200 - 100) / 2 = 50.
                                                if ( yc > xc )
                                                {
                                                    float centerx = ((float)bitmapChart.Width / xc - (float) bitmapChart.Width / yc ) / 2;
                                                    RectangleF newChart = new RectangleF( rect.X + centerx,
                                                                                          rect.Y,
                                                                                          (float) bitmapChart.Width / yc,
                                                                                          (float) bitmapChart.Height / yc );
                                                    g.DrawImage ( bitmapChart, newChart );
                                                }
                                                else
                                                {
                                                    float centery = ((float)bitmapChart.Height / yc - (float) bitmapChart.Height / xc ) / 2;
                                                    RectangleF newChart = new RectangleF( rect.X,
                                                                                          rect.Y + centery,
                                                                                          (float) bitmapChart.Width / xc,
                                                                                          (float) bitmapChart.Height / xc );
                                                    g.DrawImage ( bitmapChart, newChart );
                                                }
                                            }
                                        }
                                        break;
                                    case TReportFieldType.tableField://if available, a data table
                                        if ( m_dataTablePrinter != null )
                                        {
                                            m_dataTablePrinter.FontHeight = fCurrentFontSize;

                                            // A non-zero table area prints the table inside this
                                            // field's rectangle at once; zero only records the
                                            // field's top in m_fTopMargin, and the table is
                                            // printed from there after all fields of the page are
                                            // drawn.
                                            if ( field.TableArea != 0)
                                            {
                                                m_dataTablePrinter.TableArea = field.TableArea;
                                                m_dataTablePrinter.TableRange = field.TableRange;
                                                m_dataTablePrinter.TableType = field.TableType;

                                                m_dataTablePrinter.Bounds = rect;
                                                m_dataTablePrinter.Print ( g, 0.0f );
                                            }
                                            else
                                            {
                                                m_dataTablePrinter.TableArea = field.TableArea;
                                                m_dataTablePrinter.TableRange = field.TableRange;
                                                m_dataTablePrinter.TableType = field.TableType;
                                                m_fTopMargin = rect.Top;                                                                          
                                            }
                                        }
                                        break;
                                    case TReportFieldType.entryField://entry field
                                        // In template mode an entry field shows only a dotted line
                                        // along its bottom edge; otherwise the form value for its
                                        // FieldID is drawn in black.
                                        if ( m_bPrintTemplate )
                                            PrintBorder ( g, field.Color, 2, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height );
                                        else
                                        {
                                            strLabel = m_fieldsFormular.GetField ( field.FieldID );
                                            g.DrawString ( strLabel, fontField, brushBlack, rect, stringFormat );
                                        }
                                        break;
                                    case TReportFieldType.checkBoxField:
                                        {
                                            strLabel = m_fieldsFormular.GetField ( field.FieldID );
                                            // The checkbox rect is inset by 5 layout units and
                                            // shrunk by 10 in width and height before the value is
                                            // read; the borders drawn after the switch use this
                                            // smaller rect.
                                            rect = new RectangleF ((float)( ( field.Rectangle.X + 5) * g.DpiX / 254 - iHardMarginX),
                                                                   (float)( ( field.Rectangle.Y + 5) * g.DpiY / 254 - iHardMarginY),
                                                                   (float)( ( field.Rectangle.Width - TReport.MAX_SYSTEM_SPECIAL_FIELDS) * g.DpiX / 254),
                                                                   (float)( ( field.Rectangle.Height - TReport.MAX_SYSTEM_SPECIAL_FIELDS) * g.DpiX / 254));
                                            // Only the value "1" draws the cross; any other value
                                            // leaves the box empty.
                                            if ( strLabel == "1" )
                                            {

                                                using ( Pen pen = new Pen ( Color.Black ) )
                                                {
                                                    pen.Width = g.DpiX / 100;
                                                    g.DrawLine ( pen, rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height );
                                                    g.DrawLine ( pen, rect.Left, rect.Top + rect.Height, rect.Left + rect.Width, rect.Top );
                                                }


                                            }
                                            break;
                                        }
                                }
                                // Borders are drawn last so they sit on top of backgrounds and
                                // content; each side uses its own style code.
                                PrintBorder ( g, field.Color, field.BorderLeft, rect.X, rect.Y, rect.X, rect.Y + rect.Height );
                                PrintBorder ( g, field.Color, field.BorderRight, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height );
                                PrintBorder ( g, field.Color, field.BorderTop, rect.X, rect.Y, rect.X + rect.Width, rect.Y );
                                PrintBorder ( g, field.Color, field.BorderBottom, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height );
                            }
                        }
                    }
                    // Moves to the next page index; until it passes m_iLastPage the document asks
                    // for another page, and only after the last layout page does a pending table
                    // continue at the recorded margin.
                    ++m_iFirstPage;
                    if ( m_iFirstPage <= m_iLastPage )
                        ev.HasMorePages = true;
                    else
                    if ( m_fTopMargin >= 0 )
                        ev.HasMorePages = m_dataTablePrinter.Print ( g, this.m_fTopMargin );
                    else
                        ev.HasMorePages = false;
                    fontDefault.Dispose ();
                }
            }
            // After the final page, margin and page range go back to their defaults so a later run
            // of the same document starts from the first page.
            if ( !ev.HasMorePages )
            {
                m_fTopMargin = -1;
                m_iFirstPage = 0;
                m_iLastPage = m_iPages - 1;
            }
        }

        /// <summary>
        /// if chart is to print a dummy chart is returned
        /// chart can not be returned with arguments
        /// </summary>
        public System.Drawing.Bitmap GetRequiredChart ( string strParameter )
        {
            TChartEventArgs ev = new TChartEventArgs ( true, strParameter );
            if ( ChartNeeded != null )
            {
                ChartNeeded ( this, ev );
                return ev.Chart;
            }
            return null;
        }

        /// <summary>
        /// draw border arround field
        /// </summary>
        private void PrintBorder ( Graphics g,
                                  Color color,
                                  int iType,
                                  float iCol1,
                                  float iLine1,
                                  float iCol2,
                                  float iLine2 )
        {
            if ( iType == 0 )
                return;
            using ( Pen pen = new Pen ( color ) )
            {
                switch ( iType )
                {
                    case 1:
                        pen.DashStyle = DashStyle.Solid;
                        break;
                    case 2:
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    case 3:
                        pen.DashStyle = DashStyle.Dash;
                        break;
                }
                // The width scales with device resolution, so at 600 DPI the line is 6 pixels
                // wide.
                pen.Width = g.DpiX / 100;
                g.DrawLine ( pen, iCol1, iLine1, iCol2, iLine2 );
            }
        }

        /// <summary>
        /// Search for database fields and add unknown fields to the data field list
        /// </summary>
        private void SearchForNewFields ( FieldList fieldList )
        {
            for ( int i = 0; i < fieldList.Count; i++ )
            {
                if ( fieldList.GetField ( i ).Length != 0 )
                {
                    string strName = fieldList.GetFieldName ( i );
                    if ( !m_dataFieldList.IsAvailable ( strName ) )
                    {
                        m_dataFieldList.AddField ( strName, strName );
                        m_bNewFieldsFound = true;
                    }
                }
            }
        }

        #endregion
    }
}

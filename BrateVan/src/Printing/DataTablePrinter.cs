using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;

namespace BrateVan.Printing
{
    /// <summary>
    /// prints the rows of a data table below a top position, one line a row under a header of
    /// the column captions, and goes on on the next page where the page is full
    /// </summary>
    public class DataTablePrinter
    {
        private DataTable m_dataTable;
        private bool m_bOptimizeOneRow;
        private bool m_bNoHeader;
        private Int32[] m_iRanges;
        private float m_fFontHeight;
        private int m_iTableArea;
        private int m_iTableRange;
        private int m_iTableType;
        private RectangleF m_bounds;
        private int m_iNextRow;
        private float m_fYPos;

        /// <summary>
        /// bOptimizeOneRow: a table of one row is printed as one line per column (caption and
        /// value); bNoHeader: no line of column captions
        /// </summary>
        public DataTablePrinter ( DataTable dataTable, bool bOptimizeOneRow, bool bNoHeader )
        {
            m_dataTable = dataTable;
            m_bOptimizeOneRow = bOptimizeOneRow;
            m_bNoHeader = bNoHeader;
            m_fFontHeight = 10;
            m_bounds = RectangleF.Empty;
            m_iNextRow = -1;
        }

        /// <summary>
        /// Mono's printer graphics (Unix) place a text at its coordinates taken as points,
        /// whatever the resolution, while lines follow it: at 72 dpi a pixel is a point, so text
        /// and lines land where the preview has them.
        /// </summary>
        public static void UsePointResolution ( PrintDocument printDocument )
        {
            if ( Environment.OSVersion.Platform == PlatformID.Unix )
                printDocument.DefaultPageSettings.PrinterResolution = new PrinterResolution { Kind = PrinterResolutionKind.Custom, X = 72, Y = 72 };
        }

        /// <summary>
        /// first row of each measurement in the table; TableRange n (from 1) prints the rows of
        /// the n-th measurement only
        /// </summary>
        public Int32[] Ranges
        {
            get { return m_iRanges; }
            set { m_iRanges = value; }
        }

        /// <summary>
        /// font size in points
        /// </summary>
        public float FontHeight
        {
            get { return m_fFontHeight; }
            set { m_fFontHeight = value; }
        }

        /// <summary>
        /// 0: the table flows over the page from the top position on; else it is printed inside Bounds
        /// </summary>
        public int TableArea
        {
            get { return m_iTableArea; }
            set { m_iTableArea = value; }
        }

        public int TableRange
        {
            get { return m_iTableRange; }
            set { m_iTableRange = value; }
        }

        public int TableType
        {
            get { return m_iTableType; }
            set { m_iTableType = value; }
        }

        /// <summary>
        /// rectangle (in the units of the graphics) that holds the table when TableArea is not 0
        /// </summary>
        public RectangleF Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        /// <summary>
        /// position below the last printed line
        /// </summary>
        public float GetYPos ()
        {
            return m_fYPos;
        }

        /// <summary>
        /// first and last (excluded) row to print
        /// </summary>
        private void GetRowRange ( out int iFirst, out int iEnd )
        {
            iFirst = 0;
            iEnd = m_dataTable.Rows.Count;
            if ( m_iRanges != null && m_iTableRange > 0 && m_iTableRange <= m_iRanges.Length )
            {
                iFirst = m_iRanges[ m_iTableRange - 1 ];
                if ( m_iTableRange < m_iRanges.Length )
                    iEnd = Math.Min ( iEnd, m_iRanges[ m_iTableRange ] );
            }
        }

        /// <summary>
        /// prints from fTop on (inside Bounds when TableArea is not 0); true, if rows are left for
        /// the next page
        /// </summary>
        public bool Print ( Graphics g, float fTop )
        {
            int iFirst, iEnd;
            GetRowRange ( out iFirst, out iEnd );
            RectangleF area;
            if ( m_iTableArea != 0 && !m_bounds.IsEmpty )
            {
                area = m_bounds;
                m_iNextRow = iFirst;
            }
            else
            {
                // Without bounds the table uses the page less a margin of 1 cm.
                RectangleF page = g.VisibleClipBounds;
                float fMarginX = g.DpiX / 2.54f;
                float fMarginY = g.DpiY / 2.54f;
                area = new RectangleF ( page.X + fMarginX, Math.Max ( fTop, page.Y + fMarginY ),
                                        page.Width - 2 * fMarginX, page.Bottom - fMarginY - Math.Max ( fTop, page.Y + fMarginY ) );
                if ( m_iNextRow < iFirst )
                    m_iNextRow = iFirst;
            }
            int iColumns = m_dataTable.Columns.Count;
            using ( Font font = new Font ( "Arial", m_fFontHeight, FontStyle.Regular, GraphicsUnit.Point ) )
            {
                // Mono's printer graphics report no page (0 x 0) and print no text into a rectangle
                // once the unit is Pixel: there the columns take the width of their widest text, the
                // texts are placed at points and the rows are not broken into pages.
                bool bNoPage = g.VisibleClipBounds.Width <= 0 && m_iTableArea == 0;
                if ( bNoPage )
                    area = new RectangleF ( area.X, area.Y, iColumns * WidestText ( g, font, iFirst, iEnd ), float.MaxValue );
                float fLine = font.GetHeight ( g ) * 1.2f;
                float y = area.Y;
                if ( m_bOptimizeOneRow && iEnd - iFirst == 1 )
                {
                    float fHalf = area.Width / 2;
                    for ( int c = 0; c < iColumns && y + fLine <= area.Bottom; c++ )
                    {
                        DrawText ( g, m_dataTable.Columns[ c ].Caption, font, new RectangleF ( area.X, y, fHalf, fLine ), bNoPage );
                        DrawText ( g, m_dataTable.Rows[ iFirst ][ c ].ToString (), font, new RectangleF ( area.X + fHalf, y, fHalf, fLine ), bNoPage );
                        y += fLine;
                    }
                    m_fYPos = y;
                    m_iNextRow = -1;
                    return false;
                }
                float fColumn = iColumns > 0 ? area.Width / iColumns : area.Width;
                if ( !m_bNoHeader )
                {
                    for ( int c = 0; c < iColumns; c++ )
                        DrawText ( g, m_dataTable.Columns[ c ].Caption, font, new RectangleF ( area.X + c * fColumn, y, fColumn, fLine ), bNoPage );
                    y += fLine;
                    g.DrawLine ( Pens.Black, area.X, y, area.Right, y );
                }
                while ( m_iNextRow < iEnd && y + fLine <= area.Bottom )
                {
                    DataRow row = m_dataTable.Rows[ m_iNextRow ];
                    for ( int c = 0; c < iColumns; c++ )
                        DrawText ( g, row[ c ].ToString (), font, new RectangleF ( area.X + c * fColumn, y, fColumn, fLine ), bNoPage );
                    y += fLine;
                    m_iNextRow++;
                }
                m_fYPos = y;
            }
            // A table inside bounds prints what fits; a flowing table goes on on the next page.
            if ( m_iTableArea != 0 || m_iNextRow >= iEnd )
            {
                m_iNextRow = -1;
                return false;
            }
            return true;
        }

        private static void DrawText ( Graphics g, string strText, Font font, RectangleF rect, bool bAtPoint )
        {
            if ( bAtPoint )
                g.DrawString ( strText, font, Brushes.Black, rect.X, rect.Y );
            else
                g.DrawString ( strText, font, Brushes.Black, rect );
        }

        /// <summary>
        /// width of the widest caption or value of the rows printed, with a gap of 5 mm
        /// </summary>
        private float WidestText ( Graphics g, Font font, int iFirst, int iEnd )
        {
            float fWidth = 0;
            foreach ( DataColumn column in m_dataTable.Columns )
            {
                fWidth = Math.Max ( fWidth, g.MeasureString ( column.Caption, font ).Width );
                for ( int r = iFirst; r < iEnd; r++ )
                    fWidth = Math.Max ( fWidth, g.MeasureString ( m_dataTable.Rows[ r ][ column ].ToString (), font ).Width );
            }
            return fWidth + g.DpiX / 5.08f;
        }

        /// <summary>
        /// writes the rows into a report page from (fX, fY) on, in points, inside the width fWidth
        /// and the height fHeight; where the rows pass that height they go on on new pages of the
        /// section (from 20 points below the top); returns the page of the last row (GetYPos: below it)
        /// </summary>
        public ISectionPage PrintPDF ( ISection section, ISectionPage page, float fX, float fY, float fWidth, float fHeight )
        {
            int iFirst, iEnd;
            GetRowRange ( out iFirst, out iEnd );
            int iColumns = m_dataTable.Columns.Count;
            float fColumn = iColumns > 0 ? fWidth / iColumns : fWidth;
            float fLine = m_fFontHeight * 1.4f;
            float fBottom = fY + fHeight;
            float y = fY;
            if ( !m_bNoHeader )
            {
                for ( int c = 0; c < iColumns; c++ )
                    AddPDFText ( page, m_dataTable.Columns[ c ].Caption, fX + c * fColumn, y, fColumn, fLine,
                                 Infragistics.Documents.Reports.Graphics.FontStyle.Bold );
                y += fLine;
            }
            for ( int r = iFirst; r < iEnd; r++ )
            {
                if ( y + fLine > fBottom )
                {
                    page = section.AddPage ();
                    y = 20;
                    fBottom = page.Height - 20;
                }
                for ( int c = 0; c < iColumns; c++ )
                    AddPDFText ( page, m_dataTable.Rows[ r ][ c ].ToString (), fX + c * fColumn, y, fColumn, fLine,
                                 Infragistics.Documents.Reports.Graphics.FontStyle.Regular );
                y += fLine;
            }
            m_fYPos = y;
            return page;
        }

        private void AddPDFText ( ISectionPage page, string strText, float fX, float fY, float fWidth, float fHeight,
                                  Infragistics.Documents.Reports.Graphics.FontStyle style )
        {
            IText text = page.AddText ( fX, fY );
            text.Width = new FixedWidth ( fWidth );
            text.Height = new FixedHeight ( fHeight );
            text.Style = new Style ( new Infragistics.Documents.Reports.Graphics.Font (
                BrateVan.iTextSharpProducer.PDFWriter.GetEasternFontName ( "Arial" ), m_fFontHeight, style ),
                Infragistics.Documents.Reports.Graphics.Brushes.Black );
            text.AddContent ( strText );
        }
    }
}

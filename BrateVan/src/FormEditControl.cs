using System;
using System.Drawing;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;

namespace BrateVan
{
    /// <summary>
    /// Shows the actual page of a report filled with the data, at the report's zoom (percent of
    /// the paper's size on screen), scrollable. The page is drawn once and kept until the data,
    /// the page or the zoom change or InvalidateBitmap drops it.
    /// </summary>
    public class FormEditControl : ScrollableControl
    {
        private const int MARGIN = 10;
        private const double SCREEN_DPI = 96.0;

        private readonly Database m_database;
        private FieldList m_fieldsData = new FieldList ();
        private Image m_page;
        private int m_iPageShown;
        private int m_iZoomShown;

        public FormEditControl ( Database database )
        {
            m_database = database;
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = Color.Gray;
        }

        public TReport Report { get; set; }

        public FieldList FieldsData
        {
            get { return m_fieldsData; }
            set
            {
                m_fieldsData = value;
                InvalidateBitmap ();
            }
        }

        public void InvalidateBitmap ()
        {
            m_page = null;
        }

        /// <summary>
        /// Scrolls to the field of the actual page that lies nearest its top-left corner.
        /// </summary>
        public void FindTopLeftField ()
        {
            Point topLeft = Point.Empty;
            int best = int.MaxValue;
            foreach ( TReportField field in Report.ReportFields )
            {
                int distance = field.Rectangle.X + field.Rectangle.Y;
                if ( field.Page == Report.ActualPage && distance < best )
                {
                    best = distance;
                    topLeft = field.Rectangle.Location;
                }
            }
            AutoScrollPosition = new Point ( ToScreen ( topLeft.X ), ToScreen ( topLeft.Y ) );
        }

        // 1/10 mm of the paper (the report's unit) in pixels of the screen at the report's zoom.
        private int ToScreen ( int tenthMillimetres )
        {
            return (int) ( tenthMillimetres / 254.0 * SCREEN_DPI * Report.Zoom / 100 );
        }

        protected override void OnPaint ( PaintEventArgs e )
        {
            base.OnPaint ( e );
            if ( null == Report )
                return;
            if ( null == m_page || m_iPageShown != Report.ActualPage || m_iZoomShown != Report.Zoom )
            {
                m_page = Report.PreviewPage ( m_fieldsData );
                m_iPageShown = Report.ActualPage;
                m_iZoomShown = Report.Zoom;
                AutoScrollMinSize = new Size ( ToScreen ( Report.PageWidth ) + 2 * MARGIN, ToScreen ( Report.PageHeight ) + 2 * MARGIN );
            }
            if ( null == m_page )
                return;
            Rectangle paper = new Rectangle ( AutoScrollPosition.X + MARGIN, AutoScrollPosition.Y + MARGIN, ToScreen ( Report.PageWidth ), ToScreen ( Report.PageHeight ) );
            e.Graphics.FillRectangle ( Brushes.White, paper );
            e.Graphics.DrawImage ( m_page, paper );
        }
    }
}

using System.Drawing;
using System.Drawing.Printing;
using Obbera.Base;

namespace BrateVan
{
    public partial class TReport
    {
        /// <summary>
        /// The actual page filled with the data, drawn as the preview draws it (for a control that
        /// shows the report on screen); null without a printer, since a PrintDocument needs one.
        /// </summary>
        public Image PreviewPage ( FieldList dataFields )
        {
            if ( PrinterSettings.InstalledPrinters.Count == 0 )
                return null;
            m_fTopMargin = -1;
            m_dataTablePrinter = null;
            m_bPrintTemplate = false;
            m_bNewFieldsFound = false;
            m_bColor = true;
            m_dataFieldPages = new FieldList[] { dataFields };
            m_iFirstPage = m_iActualPage - 1;
            m_iLastPage = m_iFirstPage;
            using ( PrintDocument printDocument = new PrintDocument () )
            {
                printDocument.DefaultPageSettings.PaperSize = new PaperSize ( "Report",
                                                                                      (int) ( m_iPageWidth / 2.54 ),
                                                                                      (int) ( m_iPageHeight / 2.54 ) );
                printDocument.PrintPage += new PrintPageEventHandler ( PrintPage );
                PreviewPrintController controller = new PreviewPrintController ();
                printDocument.PrintController = controller;
                printDocument.Print ();
                PreviewPageInfo[] pages = controller.GetPreviewPageInfo ();
                return pages.Length > 0 ? pages[ 0 ].Image : null;
            }
        }
    }
}

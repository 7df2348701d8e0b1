using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Text;

using Obbera.Base;
using DalmeRex;
using BrateVan.Printing;
using Obbera.UI;
using Obbera.UI.Controls;

using Obbera.UI.Errors;

namespace BrateVan
{
    /// <summary>
    /// print and preview a report
    /// </summary>
    public partial class TReport
    {
        /// <summary>
        /// Native GDI query used to read the printer's hard margins, so fields can be shifted back
        /// by the unprintable border of the device.
        /// </summary>
        [DllImport ( "gdi32.dll" )]
        private static extern int GetDeviceCaps ( IntPtr hdc, int capindex );
        /// <summary>
        /// Device capability indices for the physical page offsets in device units; these are the
        /// GDI index values passed to GetDeviceCaps.
        /// </summary>
        private const int PHYSICALOFFSETX = 112;
        private const int PHYSICALOFFSETY = 113;
        /// <summary>
        /// Number of "System.SpecialNN" config entries read for captions. The same constant is also
        /// reused as the default font size of 10 points, a 10 pixel dialog inset and a 10 unit
        /// checkbox shrink, so changing it changes all of those.
        /// </summary>
        public const int MAX_SYSTEM_SPECIAL_FIELDS = 10;

        /// <summary>
        /// Raised while printing a chart field that is not the logo and not in template mode; the
        /// handler fills TChartEventArgs.Chart, and a null chart prints nothing.
        /// </summary>
        public event TChartEventHandler ChartNeeded;

        /// <summary>
        /// resource manager for reading text strings
        /// </summary>
        private ResourceManager m_rm;

        /// <summary>
        /// name of currently opend template
        /// </summary>
        private String m_strTemplate;

        /// <summary>
        /// Source of templates, config values, the logo and the folder that holds XML data sheets
        /// and entry forms.
        /// </summary>
        private Database m_database;

        /// <summary>
        /// list of fields containing data from database
        /// </summary>
        private FieldList m_dataFieldList;

        /// <summary>
        /// list of fields containing entries from data entry forms
        /// </summary>
        private FieldList m_dataEntryFieldList;

        /// <summary>
        /// fields of template
        /// </summary>
        private TReportFields m_reportFields;

        /// <summary>
        /// actual page in layout
        /// </summary>
        private int m_iActualPage;

        /// <summary>
        /// number of pages in layout
        /// </summary>
        private int m_iPages;

        /// <summary>
        /// size of grid in 1/100 mm
        /// </summary>
        private int m_iPageGrid;

        /// <summary>
        /// height of page in 1/100 mm
        /// </summary>
        private int m_iPageHeight;

        /// <summary>
        /// width of page in 1/100 mm
        /// </summary>
        private int m_iPageWidth;

        /// <summary>
        /// zoom sercentage in preview dialog
        /// </summary>
        private int m_iZoom;

        /// <summary>
        /// indicates, if new fields from the database are found
        /// </summary>
        private bool m_bNewFieldsFound;

        /// <summary>
        /// list of all database fields shown in template
        /// array index = page number
        /// </summary>
        private Obbera.Base.FieldList[] m_dataFieldPages;

        /// <summary>
        /// first page to print
        /// </summary>
        private int m_iFirstPage;

        /// <summary>
        /// last page to print
        /// </summary>
        private int m_iLastPage;

        /// <summary>
        /// actual top position for an additional datatable record
        /// </summary>
        private float m_fTopMargin;

        /// <summary>
        /// Indicates, if a configuration or layout is printed to compare the resultar
        /// </summary>
        private bool m_bPrintTemplate;

        /// <summary>
        /// Indicates, if printing color or greyscale is selectetd
        /// </summary>
        private bool m_bColor;

        /// <summary>
        /// Font name of printed fields
        /// </summary>
        private string m_strFontName;

        /// <summary>
        /// Font size of printed fields
        /// </summary>
        private int m_iFontSize;

        /// <summary>
        /// Basic font style
        /// </summary>
        private bool m_bBold;
        private bool m_bUnderline;
        private bool m_bItalics;
        private bool m_bStrikeout;

        /// <summary>
        /// Printer for data table field
        /// </summary>
        private DataTablePrinter m_dataTablePrinter;

        /// <summary>
        /// Dictionary for formular fields
        /// </summary>
        private FieldList m_fieldsFormular;

        /// <summary>
        /// index for start and end indexes of measuremente records in report table
        /// </summary>
        private Int32[] m_iRanges;
  
        //dictionary with captions of user defined fields: key=field name
	    private Dictionary<string,string> m_dicUserInputFields;

        /// <summary>
        /// constructor
        /// </summary>
        public TReport ( Database database )
        {
            // Resource names resolve against the "BrateVan.BrateVan" resources of this assembly;
            // captions, error texts and the chart placeholder bitmap all come from here.
            m_rm = new ResourceManager ( "BrateVan.BrateVan", this.GetType ().Assembly );
            m_strTemplate = String.Empty;
            m_database = database;
            m_dataFieldList = new FieldList ();
            m_dataEntryFieldList = new FieldList ();
            m_fieldsFormular = new FieldList ();
            m_reportFields = new TReportFields ();
            m_iActualPage = 1;
            m_iPages = 1;
            // Default page is 2100 x 2970 in 1/100 mm (A4 portrait), with a 40 unit grid;
            // WriteNewXMLTemplate writes the same values.
            m_iPageWidth = 2100;
            m_iPageHeight = 2970;
            m_iPageGrid = 40;
            m_iZoom = 100;
            // A negative top margin means no data table is continuing onto extra pages; PrintPage
            // relies on -1 as the idle state.
            m_fTopMargin = -1;
            m_iRanges = null;
            m_bNewFieldsFound = false;
            m_bPrintTemplate = false;
            m_strFontName = "Arial";
            // Resolves to 10 points, while new templates write FontSize 9; a template that reads a
            // Page element replaces this default.
            m_iFontSize = TReport.MAX_SYSTEM_SPECIAL_FIELDS; 
            m_bBold = false; 
            m_bItalics = false;
            m_bUnderline = false;
            m_bStrikeout = false;
            m_bColor = false;

        }

        /// <summary>
        /// get the database 
        /// </summary>
        public Database Database
        {
            get { return m_database; }
        }

        /// <summary>
        /// returns a list of all report templates in database
        /// </summary>
        /// <returns>
        /// FieldList
        /// </returns>
        public FieldList AvailableTemplates ()
        {
            // Template list comes from the database, unlike entry forms and data sheets, which are
            // XML files in the database folder.
            DalmeRex.Report reportTemplates = new DalmeRex.Report ( m_database );
            return reportTemplates.AvailableTemplates ();
        }

        /// <summary>
        /// return a list of available DataEntryForms
        /// </summary>
        /// <returns>
        /// FieldList
        /// </returns>
        public FieldList AvailableEntryTemplates ()
        {
            // Lists entry form files in the database folder whose names start with the localized
            // prefix; the display name is the file name without folder and extension.
            FieldList fieldList = new FieldList ();
            DirectoryInfo directory = new DirectoryInfo ( m_database.Directory );

            string strWildChar = Localize.DataEntryFormPrefix + "*.xml";
            FileInfo[] arrayFiles = directory.GetFiles ( strWildChar );

            foreach ( FileInfo file in arrayFiles )
            {
                // Example: "\E001031Boiler.xml" becomes "Boiler". The Remove(0, 8) drops the
                // leading backslash plus an "E" or "D" and six digits, so the prefix must stay
                // exactly seven characters. Replace removes every occurrence of the extension
                // text, not only the trailing one.
                string strDisplayname = file.FullName.Remove ( 0, file.DirectoryName.Length ).Replace ( file.Extension, String.Empty ).Remove ( 0, 8 );

                //exclude the default entry forms if localized entry forms can be found in current language
                if ( strDisplayname.ToLowerInvariant ().EndsWith ( ")" ) )
                {
                    bool bExist = false;
                    foreach ( FileInfo fi in arrayFiles )
                    {
                        // Both paths come from the same listing, so the file itself is skipped
                        // and only other files of the listing are compared.
                        if ( fi.FullName != file.FullName && file.FullName.Contains ( fi.FullName ) )
                        {
                            bExist = true;
                            break;
                        }
                    }
                    if ( bExist == false )
                        fieldList.AddField ( strDisplayname, strDisplayname );
                }
                else
                    fieldList.AddField ( strDisplayname, strDisplayname );
            }

            return fieldList;
        }

        /// <summary>
        /// returns a list of all data sheets
        /// </summary>
        /// <returns>
        /// FieldList
        /// </returns>
        public FieldList AvailableDataSheets ()
        {
            // Data sheets of the current culture are listed first, then culture-neutral ones (LCID
            // 0). A neutral sheet is added only when no localized sheet already has the same
            // display name.
            FieldList fieldList = new FieldList ();
            DirectoryInfo directory = new DirectoryInfo ( m_database.Directory );

            int lcid = Localize.Location.LCID;
            // Example: LCID 1031 gives the pattern "D001031*.xml". The LCID is padded to six
            // digits so the prefix has a fixed width of seven characters.
            string strWildChar = "D" + lcid.ToString ().PadLeft ( 6, '0' ) + "*.xml";
            string strDetail;
            foreach ( FileInfo file in directory.GetFiles ( strWildChar ) )
            {
                strDetail = file.FullName;
                string dir = file.DirectoryName;
                string ext = file.Extension;       
                string strShortName = strDetail.Remove ( 0, dir.Length ).Replace ( ext, String.Empty );
                // Strips the backslash, the "D" and the six digits (eight characters in all),
                // leaving the short sheet name that is used as the resource key.
                strShortName = strShortName.Remove ( 0, 8 );
                strShortName=GetDataSheetName ( strShortName );
                fieldList.AddField(strShortName, strDetail);
            }

            lcid = 0;
            strWildChar = "D" + lcid.ToString ().PadLeft ( 6, '0' ) + "*.xml";
            foreach ( FileInfo file in directory.GetFiles ( strWildChar ) )
            {
                strDetail = file.FullName;
                string dir = file.DirectoryName;
                string ext = file.Extension;
                string strShortName = strDetail.Remove ( 0, dir.Length ).Replace ( ext, String.Empty );
                strShortName = strShortName.Remove ( 0, 8 );
                strShortName = GetDataSheetName ( strShortName );
                // An empty result from GetField means the name is not there yet; this keeps the
                // localized sheet ahead of the neutral one.
                if (fieldList.GetField(strShortName).Length==0)
                   fieldList.AddField ( strShortName, strDetail );
            }

            return fieldList;
        }

        /// <summary>
        /// Returns the localized name of a data sheet
        /// </summary>
        /// <returns>
        /// string
        /// </returns>
        /// <param name="strShortName">
        /// A <see cref="System.String"/>
        /// </param>
        private string GetDataSheetName ( string strShortName )
        {
            // Looks up "DataSheet.<name>" in resources. If there is no entry, the key itself,
            // including the "DataSheet." prefix, is returned as the display name.
            string strResId = "DataSheet." + strShortName;
            String strLocalized = m_rm.GetString ( strResId );
            if ( strLocalized != null )
                strResId = strLocalized;
            return strResId;
        }

        /// <summary>
        /// get or set the list of data fields (available in database )in report 
        /// </summary>
        public FieldList DataFields
        {
            get { return m_dataFieldList; }
            set { m_dataFieldList = value; }
        }

        /// <summary>
        /// get or set the list of data entry fields (available in data scanner )in report 
        /// </summary>
        public FieldList DataEntryFields
        {
            get { return m_dataEntryFieldList; }
            set { m_dataEntryFieldList = value; }
        }

        /// <summary>
        /// get or set the list of formular fields
        /// </summary>
        public FieldList FieldsFormular
        {
            get { return m_fieldsFormular; }
            set { m_fieldsFormular = value; }
        }

        /// <summary>
        /// get or set the fields of the template
        /// </summary>
        public TReportFields ReportFields
        {
            get { return m_reportFields; }
            set { m_reportFields = value; }
        }

        /// <summary>
        /// get or set the current shown page
        /// </summary>
        public int ActualPage
        {
            get { return m_iActualPage; }
            set
            {
                // Values outside 1..Pages are ignored without error, so the current page stays
                // valid.
                if ( value > 0 && value <= m_iPages )
                    m_iActualPage = value;
            }
        }

        /// <summary>
        /// get or set the current number of pages
        /// </summary>
        public int Pages
        {
            get { return m_iPages; }
            set
            {
                // Zero or negative page counts are ignored. Shrinking the count pulls the current
                // page back into range.
                if ( value > 0 )
                {
                    m_iPages = value;
                    if ( m_iActualPage > m_iPages )
                        m_iActualPage = m_iPages;
                }
            }
        }

        /// <summary>
        /// get or set the paper width in 1/100 mm
        /// </summary>
        public int PageWidth
        {
            get { return m_iPageWidth; }
            set
            {
                // Accepts only 1..99999 (1/100 mm, under 1 m); other values are ignored and the
                // old width is kept.
                if ( value > 0 && value < 100000 )
                    m_iPageWidth = value;
            }
        }

        /// <summary>
        /// get or set the paper height in 1/100 mm
        /// </summary>
        public int PageHeight
        {
            get { return m_iPageHeight; }
            set
            {
                if ( value > 0 && value < 100000 )
                    m_iPageHeight = value;
            }
        }

        /// <summary>
        /// get or set the grid size in 1/100 mm
        /// </summary>
        public int PageGrid
        {
            get { return m_iPageGrid; }
            set
            {
                // Grid accepts 1..9999; other values are ignored.
                if ( value > 0 && value < 10000 )
                    m_iPageGrid = value;
            }
        }

        /// <summary>
        /// get or set the preview zoom percentage
        /// </summary>
        public int Zoom
        {
            get { return m_iZoom; }
            set
            {
                // Zoom is clamped, not rejected. Example: 10 becomes 20 and 900 becomes 500.
                if ( value < 20 )
                    m_iZoom = 20;
                else if ( value > 500 )
                    m_iZoom = 500;
                else
                    m_iZoom = value;
            }
        }

        /// <summary>
        /// get or set the font name
        /// </summary>
        public string FontName
        {
            get { return m_strFontName; }
            set { m_strFontName = value; }
        }

        /// <summary>
        /// get or set the actual font size
        /// </summary>
        public int FontSize
        {
            get { return m_iFontSize; }
            set { m_iFontSize = value; }
        }

        /// <summary>
        /// Gets or sets Bold
        /// </summary>
        public bool Bold
        {
            get { return m_bBold; }
            set { m_bBold = value; }
        }

        /// <summary>
        /// Gets or sets Italics
        /// </summary>
        public bool Italics
        {
            get { return m_bItalics; }
            set { m_bItalics = value; }
        }

        /// <summary>
        /// Gets or sets Underline
        /// </summary>
        public bool Underline
        {
            get { return m_bUnderline; }
            set { m_bUnderline = value; }
        }

        /// <summary>
        /// Gets or sets Strikeout
        /// </summary>
        public bool Strikeout
        {
            get { return m_bStrikeout; }
            set { m_bStrikeout = value; }
        }

        /// <summary>
        /// get or set the range of current measurement
        /// </summary>
        public Int32[] Ranges
        {
            get { return m_iRanges; }
            set { m_iRanges = value; }
        }

        /// <summary>
        /// get or set indicator if new fields where found
        /// </summary>
        public bool NewFieldsFound
        {
            get { return m_bNewFieldsFound; }
            set { m_bNewFieldsFound = value; }
        }
    }
}

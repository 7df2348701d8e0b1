/*
 * Loads, creates and saves report layouts written as XML. Print reports are stored per culture in
 * the database, entry forms are culture-prefixed files in the database folder, and data sheets are
 * plain file paths. ReadTemplateFrom streams the XML into the shared m_reportFields,
 * m_dataFieldList and m_dataEntryFieldList and the page settings, and SaveTemplateAs writes those
 * same members back in the element layout the reader expects. When a print report is missing,
 * GenerateNewTemplate builds a skeleton from a per-program list of default data fields, asks for a
 * description through SimpleEntry and inserts it, and the read is then tried again. User captions
 * for VAR and SystemSpecial fields come from m_dicUserInputFields.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Resources;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Obbera.Base;
using DalmeRex;
using Obbera.UI;
using Obbera.UI.Controls;
using BrateVan.Printing;
using Obbera.UI.Errors;


namespace BrateVan
{
    public partial class TReport
    {
        /// <summary>
        /// Reads a template and keeps its own name; it replaces the current fields rather than
        /// appending.
        /// </summary>
        public Boolean ReadTemplate ( String strTemplate, ReportType reportType, ProgramType programType )
        {
            // Source and target are the same name, so a print report that has to be created is
            // created under the name that was asked for. bAppend is false, so the lists and the
            // page offset start fresh.
            return ReadTemplateFrom ( strTemplate, strTemplate, reportType, programType, false );
        }

        /// <summary>
        /// read XML data from several templates and append them
        /// </summary>
        /// <param name="strTemplates">
        /// names of templates
        /// </param>
        public void ReadTemplates ( String[] strTemplates, ReportType reportType, ProgramType programType )
        {
            // All lists are cleared once. Every template after the first is appended with its
            // pages placed after those already loaded.
            m_reportFields.Clear ();
            // With an empty array the lists end up empty, and the page size, font and page count
            // keep whatever the last read left.
            m_dataFieldList.Clear ();
            m_dataEntryFieldList.Clear ();
           
            // Example: templates of 2, 1 and 3 pages are read with page offsets 0, 2 and 3, and
            // m_iPages ends at 6. Each offset is the m_iPages set by the Page element of the
            // template before it.
            for (int i=0;i<strTemplates.Length;i++)
                ReadTemplateFrom ( strTemplates[i], strTemplates[i], reportType, programType, i > 0 );
   
        }
        

        /// <summary>
        /// read XML data from a template
        /// </summary>
        /// <param name="strFromTemplate">
        /// name of template, which will be read
        /// </param>
        /// <param name="strTemplate">
        /// name, which will be assigned
        /// </param>
        /// <returns>
        /// true, if successfull
        /// </returns>
        public bool ReadTemplateFrom ( String strFromTemplate, String strTemplate, ReportType reportType, ProgramType programType, Boolean bAppend )
        {
            // The database template store is only consulted in the PrintReport case.
            DalmeRex.Report reportTemplates = new DalmeRex.Report ( m_database );
            string strTemplateXml = String.Empty;
	        Config conf = new Config(m_database);
            switch ( reportType )
            {
                case ReportType.DataSheet:
                    // A missing data sheet file is not an error: it starts an empty layout under
                    // that name, which is then saved to that path.
                    if (!File.Exists(strTemplate)  )
                    {
                        m_strTemplate = strTemplate;
                        m_reportFields.Clear ();
                        m_dataFieldList.Clear ();
                        m_dataEntryFieldList.Clear ();
                        return true;
                    }
                    try
                    {
                        // The whole file is read into memory before parsing. If opening it fails,
                        // the exception text is shown and false is returned before any list is
                        // touched.
                        StreamReader file = new StreamReader ( strTemplate );
                        strTemplateXml = file.ReadToEnd ();
                        file.Close ();
                    }
                    catch ( Exception exp )
                    {
                        Error.showErrorText ( m_rm, 15000, exp.Message );
                        return false;
                    }
                    break;

                case ReportType.EntryReport:
                    try
                    {
                        // Entry forms are located by strTemplate, the target name; only print
                        // reports are looked up under strFromTemplate. Unlike a data sheet, a
                        // missing entry form file is reported as an error.
                        string strFilename = GetDataEntryFormFileNameLocal ( strTemplate );
                        StreamReader file = new StreamReader ( strFilename );
                        strTemplateXml = file.ReadToEnd ();
                        file.Close ();
                    }
                    catch ( Exception exp )
                    {
                        Error.showErrorText ( m_rm, 15000, exp.Message );
                        return false;
                    }
                    break;
                case ReportType.PrintReport:
                    // Keeps asking the database. When the template is missing, the user may create
                    // a default one, and the loop reads it again. A refusal or a failed creation
                    // returns false.
                    while ( true )
                    {
                        // A name like "MeasureData.3010" splits into two parts; the second selects
                        // the user field captions, and they must be loaded before data fields are
                        // localised below.
                        string[] tokens = strFromTemplate.Split ( '.' );
                        if ( tokens.Length == 2 )
                            InitUserDefinedFieldsLocalisations(tokens[1]);

                        // A non-null result ends the loop and goes on to parsing.
                        strTemplateXml = reportTemplates.GetTemplate ( strFromTemplate );

                        if ( strTemplateXml != null )
                            break;

                        // A null name cannot be created as a new template, so it ends the loop.
                        if ( strTemplate == null )
                            return false;
                        // The question is asked on every pass, so it is shown again whenever a
                        // newly created template still cannot be read under strFromTemplate.
                        if ( !Error.showQuestion ( m_rm, 15002 ) )
                            return false;
                        // The empty description makes GenerateNewTemplate prompt the user for one
                        // before it inserts the template.
                        if ( !GenerateNewTemplate ( strTemplate, String.Empty, programType ) )
                            return false;
                    }
                    break;
            }
            // The name is assigned only after the source text was obtained; SaveTemplate later
            // writes back under this name, which can differ from the name the XML was read from.
            m_strTemplate = strTemplate;
            // The parse below is one pass over the text. The locals hold the values of the Page or
            // Field element currently open until its end tag commits them.
            StringReader readDataSource = new StringReader ( strTemplateXml );
            int iCurrentXPos = 0;
            int iCurrentYPos = 0;
            int iCurrentWidth = 0;
            int iCurrentHeight = 0;
            int iCurrentGrid = 0;
            int iCurrentZoom = 0;
            // A layout with no Pages element counts as one page.
            int iCurrentPages = 1;
            int iCurrentPage = 1;
            string strCurrentString = String.Empty;
            TReportFieldType reportFieldType = TReportFieldType.staticField;
            string strText = String.Empty;
            string strID = String.Empty;
            string strHint = String.Empty;
            string strSetOtherCheckbox = String.Empty;
            Bitmap image = null;
            String strMaskName = String.Empty;
            int iBorderLeft = 0;
            int iBorderRight = 0;
            int iBorderTop = 0;
            int iBorderBottom = 0;
            Boolean bRoundedRectangle = false;
            TReportFieldFont reportFieldFont = TReportFieldFont.standard;
            TReportEntryType reportEntryType = TReportEntryType.alphanumeric;
            TextDrawAlign textDrawAlign = TextDrawAlign.left;
            string strFontName = "Arial";
            int iFontSize = TReport.MAX_SYSTEM_SPECIAL_FIELDS;
            Boolean bBold = false, bItalics = false, bStrikeOut = false, bUnderline = false;
            Color color = Color.Black;
            Color backColor = Color.White;
            bool bRequired = false;
            String strReqCondition = String.Empty;
            // NaN means no limit. SaveTemplateAs leaves out MinValue and MaxValue when they are
            // NaN, so an unset limit survives a save and reload.
            float fMinValue = float.NaN;
            float fMaxValue = float.NaN;
            int iTableArea = 0;
            int iTableRange = 0;
            int iTableType = 0;
            // Copy defaults to true. The writer always emits Copy for entry, checkbox and button
            // fields, so only other field types keep this default.
            bool bCopy = true;
            int iPageOffset = 0;

            // When appending, page numbers in the XML are shifted by the page count already
            // loaded.
            if ( bAppend )
                iPageOffset = m_iPages;
            else
            {
                // A non-appending read replaces the field and entry lists. In that case the page
                // offset stays 0, so page numbers are taken exactly as written.
                m_reportFields.Clear ();
                m_dataFieldList.Clear ();
                m_dataEntryFieldList.Clear ();
            }
            try
            {
                // Values are committed at end tags. For <X>120</X>, the text node stores "120" in
                // strCurrentString, and the closing X converts it into iCurrentXPos.
                XmlTextReader textReader = new XmlTextReader ( readDataSource );
                // No resolver is set, so external DTDs and entities are not fetched.
                textReader.XmlResolver = null;
                while ( textReader.Read () )
                {
                    switch ( textReader.NodeType )
                    {
                        case XmlNodeType.Element:
                            if ( textReader.Name.Equals ( "Field" ) )
                            {
                                // Each Field element starts from defaults, so properties left out
                                // of the XML never carry over from the previous field. The field
                                // font defaults to the layout font that the Page element read
                                // earlier.
                                iCurrentXPos = 0;
                                iCurrentYPos = 0;
                                iCurrentWidth = 0;
                                iCurrentHeight = 0;
                                reportFieldType = TReportFieldType.staticField;
                                reportEntryType = TReportEntryType.alphanumeric;
                                strText = String.Empty;
                                strID = String.Empty;
                                strHint = String.Empty;
                                strSetOtherCheckbox = String.Empty;
                                image = null;
                                strMaskName = String.Empty;
                                iCurrentPage = 1;
                                iBorderLeft = 0;
                                iBorderRight = 0;
                                iBorderTop = 0;
                                iBorderBottom = 0;
                                bRoundedRectangle = false;
                                reportFieldFont = TReportFieldFont.standard;
                                textDrawAlign = TextDrawAlign.left;
                                strFontName = m_strFontName;
                                iFontSize = m_iFontSize;
                                bBold = false;
                                bItalics = false;
                                bStrikeOut = false;
                                bUnderline = false;
                                color = Color.Black;
                                backColor = Color.White;
                                bRequired = false;
                                strReqCondition = String.Empty;
                                fMinValue = float.NaN;
                                fMaxValue = float.NaN;
                                iTableArea = 0;
                                iTableRange = 0;
                                iTableType = 0;
                                bCopy = true;
                            }
                            // A Page start resets the layout values, so a Page without a FontName
                            // falls back to Arial. Width and Height share their locals with Field,
                            // which is why Field resets them again at its own start.
                            if ( textReader.Name.Equals ( "Page" ) )
                            {
                                iCurrentWidth = 0;
                                iCurrentHeight = 0;
                                iCurrentGrid = 0;
                                iCurrentZoom = 0;
                                iCurrentPages = 1;
                                strFontName = "Arial";
                                iFontSize = TReport.MAX_SYSTEM_SPECIAL_FIELDS;
                                bBold = false;
                                bUnderline = false;
                                bItalics = false;
                                bStrikeOut = false;
                            }
                            if ( textReader.Name.Equals ( "Image" ) )
                            {
                                // The Image element holds BinHex data read in 100 byte chunks; a
                                // short chunk means the end. The stream stays open because Bitmap
                                // needs it for its whole life.
                                MemoryStream memoryStream = new MemoryStream ();
                                // ReadBinHex returns the number of decoded bytes. For a 250 byte
                                // image the reads return 100, 100 and 50, and the loop stops after
                                // the third. For exactly 200 bytes a third read returns 0 and
                                // nothing more is written.
                                byte[] arrayBytes = new byte[ 100 ];
                                int iBytesRead = 0;
                                do
                                {
                                    iBytesRead = textReader.ReadBinHex ( arrayBytes, 0, 100 );
                                    memoryStream.Write ( arrayBytes, 0, iBytesRead );
                                }
                                while ( iBytesRead >= 100 );
                                // The bitmap is kept only if the field's Type turns out to be
                                // graphic. The next Field start sets it back to null, so an image
                                // never passes to a later field.
                                image = new Bitmap ( memoryStream );
                            }
                            break;
                        // X, Y, Width, Height, Bold and the other font elements appear both inside
                        // Page and inside Field and fill the same locals. The enclosing end tag
                        // decides whether they become page settings or field properties.
                        case XmlNodeType.EndElement:
                            if ( textReader.Name.Equals ( "Field" ) )
                            {
                                // Field at 1200/920 in template "MeasureData.3010" is always
                                // forced to show SystemCityComplete, whatever text it has stored.
                                if ( iCurrentXPos == 1200 &&
                                     iCurrentYPos == 920 &&
                                     strTemplate == "MeasureData.3010" )
                                    strText = "SystemCityComplete";
                                // Add receives the page number as written in the XML; the append
                                // offset is applied when Page is assigned below.
                                TReportField reportField = m_reportFields.Add ( iCurrentPage, iCurrentXPos, iCurrentYPos, iCurrentWidth, iCurrentHeight );
                                reportField.Type = reportFieldType;
                                reportField.Text = strText;
                                // The fallback to the raw name runs before GetUserText here, so
                                // the caption prefix is never empty. Example: Text "VAR1" with no
                                // resource entry and caption "Serial" gives "VAR1 (Serial)".
                                if ( reportFieldType == TReportFieldType.dataField )
                                {
                                    // Caption comes from resource "Field.<name>.Text", falling
                                    // back to the raw name, and the user-defined caption is
                                    // appended for VAR and SystemSpecial fields.
                                    String strText2 = m_rm.GetString ( "Field." + strText + ".Text" );
                                    if ( strText2 == null )
                                        strText2 = strText;

                                    reportField.LocalizedText = strText2;

                                    if (IsUserTextUsed(strText))
                                        reportField.LocalizedText = GetUserText(strText,strText2);
                                }
                                else if ( reportFieldType == TReportFieldType.graphicsField )
                                    reportField.Bitmap = image;
                                reportField.FieldID = strID;
                                reportField.Hint = strHint;
                                reportField.SetOtherCheckbox = strSetOtherCheckbox;
                                // Example: a field on page 2 of a template appended after a 3-page
                                // layout lands on page 5.
                                reportField.Page = iCurrentPage + iPageOffset;
								reportField.EntryType = reportEntryType;
                                reportField.BorderLeft = iBorderLeft;
                                reportField.BorderRight = iBorderRight;
                                reportField.BorderTop = iBorderTop;
                                reportField.BorderBottom = iBorderBottom;
                                reportField.RoundedRectangle = bRoundedRectangle;
                                reportField.FontType = reportFieldFont;
                                reportField.Alignment = textDrawAlign;
                                reportField.Color = color;
                                reportField.BackColor = backColor;
                                reportField.CheckBoxGroup = strMaskName;
                                reportField.Required = bRequired;
                                reportField.ConditionRequired = strReqCondition;
                                reportField.MinValue = fMinValue;
                                reportField.MaxValue = fMaxValue;
                                reportField.TableArea = iTableArea;
                                reportField.TableRange = iTableRange;
                                reportField.TableType = iTableType;
                                reportField.Copy = bCopy;
                                // Font details are stored only for special fonts, matching the
                                // writer, which emits them only for that font type. Other fields
                                // use the layout font.
                                if ( reportFieldFont == TReportFieldFont.special )
                                {
                                    reportField.FontName = strFontName;
                                    reportField.FontSize = iFontSize;
                                    reportField.Bold = bBold;
                                    reportField.Italics = bItalics;
                                    reportField.Underline = bUnderline;
                                    reportField.Strikeout = bStrikeOut;
                                }
                            }
                            else if ( textReader.Name.Equals ( "X" ) )
                                iCurrentXPos = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Y" ) )
                                iCurrentYPos = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Width" ) )
                                iCurrentWidth = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Height" ) )
                                iCurrentHeight = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Grid" ) )
                                iCurrentGrid = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Zoom" ) )
                                iCurrentZoom = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "BorderLeft" ) )
                                iBorderLeft = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "BorderRight" ) )
                                iBorderRight = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "BorderTop" ) )
                                iBorderTop = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "BorderBottom" ) )
                                iBorderBottom = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "RoundedRectangle" ) )
                                bRoundedRectangle = strCurrentString == "1";
                            else if ( textReader.Name.Equals ( "FontType" ) )
                            {
                                // The writer emits "standard", but only "default" is matched here,
                                // which leaves the reset value standard in both cases.
                                if ( strCurrentString.Equals ( "default" ) )
                                    reportFieldFont = TReportFieldFont.standard;
                                // Each value is compared exactly and case-sensitively; an unknown
                                // value leaves the standard font set at the Field start.
                                if ( strCurrentString.Equals ( "special" ) )
                                    reportFieldFont = TReportFieldFont.special;
                                if ( strCurrentString.Equals ( "barcode" ) )
                                    reportFieldFont = TReportFieldFont.barcode;
                                if ( strCurrentString.Equals ( "crossbox" ) )
                                    reportFieldFont = TReportFieldFont.crossbox;
                            }
                            else if ( textReader.Name.Equals ( "Alignment" ) )
                                textDrawAlign = (TextDrawAlign) Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "FontName" ) )
                                strFontName = strCurrentString;
                            else if ( textReader.Name.Equals ( "FontSize" ) )
                                iFontSize = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "PageNumber" ) )
                                iCurrentPage = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Pages" ) )
                                iCurrentPages = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Page" ) )
                            {
                                // The Page element ends the layout settings. When appending, every
                                // template replaces the size and font, so the last one read wins.
                                m_iPageHeight = iCurrentHeight;
                                m_iPageWidth = iCurrentWidth;
                                m_iPageGrid = iCurrentGrid;
                                m_iZoom = iCurrentZoom;
                                // Example: appending a template whose Page says 2 pages at offset
                                // 3 sets m_iPages to 5, which becomes the offset for any template
                                // after it.
                                m_iPages = iCurrentPages+iPageOffset;
                                m_strFontName = strFontName;
                                m_iFontSize = iFontSize;                                
                                m_bBold = bBold;
                                m_bUnderline = bUnderline;
                                m_bItalics = bItalics;
                                m_bStrikeout = bStrikeOut;
                            }
                            else if ( textReader.Name.Equals ( "Type" ) )
                            {
                                // The strings match the ones SaveTemplateAs writes. An unknown
                                // type leaves the field static, because the Field start reset it
                                // to that.
                                if ( strCurrentString.Equals ( "static" ) )
                                    reportFieldType = TReportFieldType.staticField;
                                if ( strCurrentString.Equals ( "data" ) )
                                    reportFieldType = TReportFieldType.dataField;
                                if ( strCurrentString.Equals ( "graphic" ) )
                                    reportFieldType = TReportFieldType.graphicsField;
                                if ( strCurrentString.Equals ( "chart" ) )
                                    reportFieldType = TReportFieldType.chartField;
                                if ( strCurrentString.Equals ( "table" ) )
                                    reportFieldType = TReportFieldType.tableField;
                                if ( strCurrentString.Equals ( "entry" ) )
                                    reportFieldType = TReportFieldType.entryField;
                                if ( strCurrentString.Equals ( "checkbox" ) )
                                    reportFieldType = TReportFieldType.checkBoxField;
                                if ( strCurrentString.Equals ( "button" ) )
                                    reportFieldType = TReportFieldType.button;
                            }
                            else if ( textReader.Name.Equals ( "Text" ) )
                                strText = strCurrentString;
                            else if ( textReader.Name.Equals ( "ID" ) )
                            {
                                // Text is cleared after use so an empty ID or Hint element that
                                // follows does not take this value.
                                strID = strCurrentString;
                                strCurrentString = String.Empty;

                                // Entry and checkbox IDs are collected only when their Type
                                // element came before the ID, as the writer orders them.
                                if ( reportFieldType == TReportFieldType.entryField ||
                                    reportFieldType == TReportFieldType.checkBoxField )
                                    m_dataEntryFieldList.AddField ( strID, strID ); //extracts the field names to report.DataEntryFields
                            }
                            else if ( textReader.Name.Equals ( "Hint" ) )
                            {
                                // Hint is cleared after use for the same reason as ID above.
                                strHint = strCurrentString;
                                strCurrentString = String.Empty;
                            }
                            else if ( textReader.Name.Equals ( "SetOtherCheckbox" ) )
                            {
                                // Cleared after use like ID and Hint, so a following element with
                                // no text cannot take this value.
                                strSetOtherCheckbox = strCurrentString;
                                strCurrentString = String.Empty;
                            }
                            else if ( textReader.Name.Equals ( "EntryType" ) )
                            {
                                // Values are compared with the enum names, which is the form the
                                // writer produces with ToString. An unknown name keeps
                                // alphanumeric.
                                if ( strCurrentString.Equals ( TReportEntryType.alphanumeric.ToString () ) )
                                    reportEntryType = TReportEntryType.alphanumeric;
                                if ( strCurrentString.Equals ( TReportEntryType.digits.ToString () ) )
                                    reportEntryType = TReportEntryType.digits;
                                if ( strCurrentString.Equals ( TReportEntryType.numeric.ToString () ) )
                                    reportEntryType = TReportEntryType.numeric;
                                if ( strCurrentString.Equals ( TReportEntryType.time.ToString () ) )
                                    reportEntryType = TReportEntryType.time;
                            }
                            else if ( textReader.Name.Equals ( "DataField" ) )
                            {
                                // Save localized description
                                String strText2 = m_rm.GetString ( "Field." + strCurrentString + ".Text" );
                                
                                if (IsUserTextUsed(strCurrentString))                                 
                                    strText2 = GetUserText(strCurrentString,strText2);
                                
                                // GetUserText runs before the null check, so a VAR field with a
                                // caption but no resource text gets an empty-name prefix.
                                if ( strText2 == null )
                                    strText2 = strCurrentString;
                                // DataField elements sit inside DatabaseFields rather than inside
                                // a Field, and build m_dataFieldList in document order. When
                                // appending, each template's list follows the lists already read.
                                m_dataFieldList.AddField ( strCurrentString, strText2 );
                            }
                            else if ( textReader.Name.Equals ( "CheckBoxGroup" ) )
                                strMaskName = strCurrentString;
                            else if ( textReader.Name.Equals ( "Bold" ) )
                            {
                                // Only the exact text "true" sets the flag. The Field start resets
                                // it to false, so a special-font field is bold only when its own
                                // element says so, whatever the layout font is.
                                if ( strCurrentString.Equals ( "true" ) )
                                    bBold = true;
                            }
                            else if ( textReader.Name.Equals ( "Italics" ) )
                            {
                                // Same rule as Bold: the writer leaves the element out when the
                                // value is false, and the reset value covers that case.
                                if ( strCurrentString.Equals ( "true" ) )
                                    bItalics = true;
                            }
                            else if ( textReader.Name.Equals ( "Underline" ) )
                            {
                                if ( strCurrentString.Equals ( "true" ) )
                                    bUnderline = true;
                            }
                            else if ( textReader.Name.Equals ( "Strikeout" ) )
                            {
                                if ( strCurrentString.Equals ( "true" ) )
                                    bStrikeOut = true;
                            }
                            else if ( textReader.Name.Equals ( "Color" ) )
                                color = Color.FromArgb ( Convert.ToInt32 ( strCurrentString ) );
                            else if ( textReader.Name.Equals ( "BackColor" ) )
                                backColor = Color.FromArgb ( Convert.ToInt32 ( strCurrentString ) );
                            else if ( textReader.Name.Equals ( "Required" ) )
                            {
                                // Required is written only when true, so a missing element leaves
                                // the reset value false.
                                if ( strCurrentString.Equals ( "true" ) )
                                    bRequired = true;
                            }
                            else if ( textReader.Name.Equals ( "RequiredCondition" ) )
                                strReqCondition = strCurrentString;
                            else if ( textReader.Name.Equals ( "MinValue" ) )
                                fMinValue = float.Parse ( strCurrentString, NumberFormatInfo.InvariantInfo );
                            else if ( textReader.Name.Equals ( "MaxValue" ) )
                                fMaxValue = float.Parse ( strCurrentString, NumberFormatInfo.InvariantInfo );
                            else if ( textReader.Name.Equals ( "TableArea" ) )
                                iTableArea = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "TableRange" ) )
                                iTableRange = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "TableType" ) )
                                iTableType = Convert.ToInt32 ( strCurrentString );
                            else if ( textReader.Name.Equals ( "Copy" ) )
                                bCopy = strCurrentString.Equals ( "1" );
                            // Elements that match none of the names above, such as the Report root
                            // or DatabaseFields, are passed over without effect.
                            break;
                        case XmlNodeType.Text:
                            // Holds the most recent text node. An element with no text takes the
                            // earlier value.
                            strCurrentString = textReader.Value;
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
                // The readers are closed only on the success path.
                textReader.Close ();
                readDataSource.Close ();
            }
            catch ( Exception exp )
            {
                // Malformed XML, or non-numeric text in a numeric element such as X or Color, ends
                // up here. Fields parsed before the failure stay in the lists, and m_strTemplate
                // already holds the new name.
                Error.showErrorText ( m_rm, 15000, exp.Message );
                return false;
            }
            // Also true when the XML held no Field elements, which leaves the field list empty, as
            // for a freshly generated template.
            return true;
        }

        /// <summary>
        /// generate a new template in database for actual measured system
        /// </summary>
        /// <returns>
        /// true, if successfull
        /// </returns>
        public bool GenerateNewTemplate ( String strTemplate, String strDescription, ProgramType programType )
        {
            // Default data fields depend on the program type; measurement programs with a
            // compliance test get the third-party fields.
            String[] fields = null;
            switch ( programType )
            {
                case ProgramType.KOOL:
                    // Each default-field helper ignores its argument and returns a new array; the
                    // null passed in is only overwritten.
                    fields = GetDefaultFieldsEasyKool ( fields );
                    break;
                case ProgramType.MEASUREMENTS:
                    // The compliance setting is read from the database configuration each time a
                    // template is generated.
                    Config conf = new Config ( m_database );
                    if(conf.HasComplianceTest)
                        fields = GetDefaultFieldsEasyEmissionCompliance ( fields );
                    else
                        fields = GetDefaultFieldsEasyEmission ( fields );
		            break;
                case ProgramType.THERMO:
                // Any program type without its own case gets the heat list.
                default:
                    fields = GetDefaultFieldsEasyHeat ( fields );
                    break;
            }
            // The skeleton contains a Page element and the data field list but no Field elements,
            // so the new report starts with an empty layout.
            String strXmlTemplate = WriteNewXMLTemplate ( fields, "Report" );
            // Asks the user for a description only when none was given. Cancelling or entering
            // nothing aborts before the database insert.
            if ( ( strDescription.Length == 0 ) && ( !GetTemplateNameFromUser ( ref strDescription ) ) )
                return false;
            // When a description was passed in, the template is inserted without prompting.
            // InsertUpdate then stores it under strTemplate for the current culture.
            return InsertTemplateIntoDatabase ( strTemplate, strDescription, strXmlTemplate );
        }

        /// <summary>
        /// get a descriptive template name from user
        /// </summary>
        /// <param name="strDescription">
        /// A <see cref="System.String"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/>
        /// </returns>
        private bool GetTemplateNameFromUser ( ref String strDescription )
        {
            // The prompt label comes from the "DescriptionReport" resource; the text box starts
            // empty.
            SimpleEntry textEntry = new SimpleEntry ();
            textEntry.TextLabel = m_rm.GetString ( "DescriptionReport" );
            // Cancelling the dialog returns false with no message, and the ref argument keeps its
            // value.
            if ( textEntry.ShowDialog () != DialogResult.OK )
                return false;
            // Only a zero-length entry is refused; text made only of spaces is accepted as given.
            if ( textEntry.TextEntry.Length == 0 )
            {
                Error.showError ( m_rm, 15003 );
                return false;
            }
            // The caller's description is replaced only after both checks pass.
            strDescription = textEntry.TextEntry;
            return true;
        }

        /// <summary>
        /// insert a new template into database
        /// </summary>
        /// <param name="strTemplate">
        /// A <see cref="System.String"/>
        /// </param>
        /// <param name="strDescription">
        /// A <see cref="System.String"/>
        /// </param>
        /// <param name="strXmlTemplate">
        /// A <see cref="System.String"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/>
        /// </returns>
        public bool InsertTemplateIntoDatabase ( String strTemplate,
                                                 String strDescription,
                                                 String strXmlTemplate )
        {
            Config config = new Config ( m_database );
            DalmeRex.Report reportTemplates = new DalmeRex.Report ( m_database );
            FieldList fieldList = new FieldList ();
            // Culture is stored as the LCID in decimal without padding. An LCID of 1033 is stored
            // as "1033", while entry form file names pad it to "001033".
            fieldList.AddField ( "TemplateName", strTemplate );
            fieldList.AddField ( "Description", strDescription );
            fieldList.AddField ( "Culture", Localize.Location.LCID.ToString () );
            fieldList.AddField ( "TemplateXML", strXmlTemplate );
            // Stored under the current culture; InsertUpdate replaces a template with the same
            // name.
            if ( reportTemplates.InsertUpdate ( fieldList ) != DatabaseError.none )
            {
                // Every database result other than none gets the same error message;
                // SaveTemplateAs also separates out access denied.
                Error.showError ( m_rm, 15001 );
                return false;
            }
            return true;
        }

        /// <summary>
        /// writes a new report template in xml format
        /// </summary>
        /// <param name="strDefaultFields">
        /// array of initial database fields
        /// </param>
        /// <param name="strType">
        /// type of template ("Report" or "EntryReport")
        /// </param>
        /// <returns>
        /// report template in XML format
        /// </returns>
        private static String WriteNewXMLTemplate ( String[] strDefaultFields, String strType )
        {
            StringWriter stringWriter = new StringWriter ();
            XmlTextWriter textWriter = new XmlTextWriter ( stringWriter );
            // Indented output only changes whitespace; the reader skips it because values are
            // taken from text nodes.
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument ();
            textWriter.WriteStartElement ( strType );
            textWriter.WriteStartElement ( "Page" );
            // The Page values are written in the order the reader accepts; since each one is
            // applied at its own end tag, their order inside Page does not matter.
            textWriter.WriteElementString ( "Height", "2970" );
            textWriter.WriteElementString ( "Width", "2100" );
            textWriter.WriteElementString ( "Grid", "40" );
            textWriter.WriteElementString ( "Zoom", "100" );
            textWriter.WriteElementString ( "FontName", "Arial" );
            // New templates get a default 9 point font, no page count (one page) and one DataField
            // element per default field.
            textWriter.WriteElementString ( "FontSize", "9" );
            textWriter.WriteEndElement ();
            // With an empty array, as for entry forms, no DatabaseFields element is written at
            // all.
            if ( strDefaultFields.Length > 0 )
            {
                textWriter.WriteStartElement ( "DatabaseFields" );
                for ( int i = 0; i < strDefaultFields.Length; i++ )
                    textWriter.WriteElementString ( "DataField", strDefaultFields[ i ] );
                textWriter.WriteEndElement ();
            }
            textWriter.WriteEndElement ();
            textWriter.WriteEndDocument ();
            // Closing the writer flushes everything into the StringWriter before ToString reads
            // it.
            textWriter.Close ();
            return stringWriter.ToString ();
        }

        /// <summary>
        /// create a new report for EASY-HEAT
        /// </summary>
        private static String[] GetDefaultFieldsEasyHeat ( String[] strDefaultFields )
        {
            // Heat reports get owner, customer, boiler, furnace, pipe and measurement fields, then
            // VAR0 to VAR9, which may carry user captions.
            strDefaultFields = new String[]{    "OwnerCompany","OwnerStreet","OwnerCity","OwnerPhone","OwnerFax","OwnerMobile","OwnerEmail","OwnerHomepage",
										        "CustomerCustomerID","CustomerLastName","CustomerTitle","CustomerFirstName","CustomerAddName","CustomerStreet","CustomerCity","CustomerZIPCode","CustomerPostBox","CustomerPBZIPCode","CustomerPBCity","CustomerCountry","CustomerPhone","CustomerPhone2","CustomerMobile","CustomerFax","CustomerEmail","CustomerRemark",
                                                "CustomerNameComplete", "CustomerCityComplete",
                                                "SystemSystemID","SystemCustomerID","SystemOwnerAddress","SystemStreet","SystemCity","SystemCityComplete","SystemZIPCode","SystemContactPerson","SystemPhone","SystemMobile","SystemFax","SystemEMail",
										        "SystemBoilerManufacturer","SystemBoilerType","SystemBoilerPowerText","SystemBoilerYear","SystemBoilerSerialNumber",
										        "SystemFurnaceYear","SystemOperatingPressure","SystemPipeType","SystemPipeLength","SystemPipeWidth","SystemPipeVolume","SystemTelltaleNumber",
										        "SystemInstallDate","SystemMaintenanceInterval","SystemLastMaintenance","SystemNextMaintenance","SystemSelection","SystemFurnaceManufacturer","SystemFurnaceType",
										        "SystemFurnacePowerText","SystemFurnaceSerialNumber","SystemFurnaceOrderNumber","SystemFurnaceFuel","SystemNozzleSize","SystemSprayAngle","SystemOilPressure",
										        "SystemRemark",
                                                "SystemIdentifier", "SystemCrossSectionType", "SystemCrossDimA", "SystemCrossDimB", "SystemPitotFactor", "SystemOffsetFactor", "SystemTempAmbAir", "SystemHumAmbAir", "SystemDewpAmbAir", "SystemAbsPressure",
										        "MeasurementStartTime","MeasurementEndTime","MeasurementInstrument","MeasurementSerialNumber","MeasurementID",
										        "MeasurementCheckPressure",
										        "MeasurementGasType","MeasurementPipelineVolume","MeasurementPipelineType",
										        "MeasurementVisualInspection","MeasurementServiceability",
										        "MeasurementRemark",
										        "MeasurementFuel","MeasurementOilDerivat",
										        "MeasurementSmokeNumber1","MeasurementSmokeNumber2","MeasurementSmokeNumber3","MeasurementSmokeNumberMean",
										        "MeasurementHCT","MeasurementCOLessThan","MeasurementCOLegalRegulation","MeasurementIsolation","MeasurementController","MeasurementCirculationOfAir",
                                                "VAR0","VAR1","VAR2","VAR3","VAR4","VAR5","VAR6","VAR7","VAR8","VAR9"
									        };
            return strDefaultFields;
        }

        /// <summary>
        /// create a new report for EASY-EMISSION
        /// </summary>
        private static String[] GetDefaultFieldsEasyEmission ( String[] strDefaultFields )
        {
            // Emission reports leave out the boiler, furnace and pipe fields and add
            // SystemSpecial01 to SystemSpecial10. Those names are 15 characters long, so
            // IsUserTextUsed accepts them for user captions.
            strDefaultFields = new String[]{    "OwnerCompany","OwnerStreet","OwnerCity","OwnerPhone","OwnerFax","OwnerMobile","OwnerEmail","OwnerHomepage",
										        "CustomerCustomerID","CustomerLastName","CustomerTitle","CustomerFirstName","CustomerAddName","CustomerStreet","CustomerCity","CustomerZIPCode","CustomerPostBox","CustomerPBZIPCode","CustomerPBCity","CustomerCountry","CustomerPhone","CustomerPhone2","CustomerMobile","CustomerFax","CustomerEmail","CustomerRemark",
                                                "CustomerNameComplete", "CustomerCityComplete",
                                                "SystemSystemID","SystemCustomerID","SystemOwnerAddress","SystemStreet","SystemCity","SystemCityComplete","SystemZIPCode","SystemContactPerson","SystemPhone","SystemMobile","SystemFax","SystemEMail",
										        "SystemTelltaleNumber",
										        "SystemRemark",
                                                "SystemIdentifier","SystemCrossSectionType","SystemCrossDimA","SystemCrossDimB","SystemPitotFactor","SystemOffsetFactor","SystemTempAmbAir","SystemHumAmbAir","SystemDewpAmbAir","SystemAbsPressure",
                                                "MeasurementStartTime","MeasurementEndTime","MeasurementInstrument","MeasurementSerialNumber","MeasurementID",
										        "MeasurementRemark",
										        "MeasurementFuel","MeasurementOilDerivat",
										        "MeasurementSmokeNumber1","MeasurementSmokeNumber2","MeasurementSmokeNumber3","MeasurementSmokeNumberMean",
                                                "VAR0","VAR1","VAR2","VAR3","VAR4","VAR5","VAR6","VAR7","VAR8","VAR9",
                                                "SystemSpecial01","SystemSpecial02","SystemSpecial03","SystemSpecial04","SystemSpecial05","SystemSpecial06","SystemSpecial07","SystemSpecial08","SystemSpecial09","SystemSpecial10"                                                                                                                
									        };
            return strDefaultFields;
        }

        /// <summary>
        /// Used instead of the plain emission list when the configuration has a compliance test. It
        /// adds the third-party and compliance fields but has no SystemSpecial fields.
        /// </summary>
        private static String[] GetDefaultFieldsEasyEmissionCompliance ( String[] strDefaultFields )
        {
            strDefaultFields = new String[]{    "OwnerCompany","OwnerStreet","OwnerCity","OwnerPhone","OwnerFax","OwnerMobile","OwnerEmail","OwnerHomepage",
										        "CustomerCustomerID","CustomerLastName","CustomerTitle","CustomerFirstName","CustomerAddName","CustomerStreet","CustomerCity","CustomerZIPCode","CustomerPostBox","CustomerPBZIPCode","CustomerPBCity","CustomerCountry","CustomerPhone","CustomerPhone2","CustomerMobile","CustomerFax","CustomerEmail","CustomerRemark",
                                                "CustomerNameComplete", "CustomerCityComplete",
                                                "CustomerComplThirdPCompanyName","CustomerComplThirdPPerson","CustomerComplThirdPStreet","CustomerComplThirdPCity","CustomerComplThirdPZipcode","CustomerComplThirdPPoBox","CustomerComplThirdPPoZipCode","CustomerComplThirdPPhone","CustomerComplThirdPEmail","CustomerComplThirdPPoCity",
                                                "SystemComplThirdPCompanyName","SystemComplThirdPPerson","SystemComplThirdPStreet","SystemComplThirdPCity","SystemComplThirdPZipcode","SystemComplThirdPPoBox","SystemComplThirdPPoZipCode","SystemComplThirdPPhone","SystemComplThirdPEmail","SystemComplThirdPPoCity","SystemComplThirdPRemark",
                                                "SystemComplDescription","SystemComplSicNaics",
                                                "SystemSystemID","SystemCustomerID","SystemOwnerAddress","SystemStreet","SystemCity","SystemCityComplete","SystemZIPCode","SystemContactPerson","SystemPhone","SystemMobile","SystemFax","SystemEMail",
										        "SystemTelltaleNumber",
										        "SystemRemark",
                                                "SystemIdentifier","SystemCrossSectionType","SystemCrossDimA","SystemCrossDimB","SystemPitotFactor","SystemOffsetFactor","SystemTempAmbAir","SystemHumAmbAir","SystemDewpAmbAir","SystemAbsPressure",
                                                "MeasurementStartTime","MeasurementEndTime","MeasurementInstrument","MeasurementSerialNumber","MeasurementID",
										        "MeasurementRemark",
										        "MeasurementFuel","MeasurementOilDerivat",
										        "MeasurementSmokeNumber1","MeasurementSmokeNumber2","MeasurementSmokeNumber3","MeasurementSmokeNumberMean",
                                                "VAR0","VAR1","VAR2","VAR3","VAR4","VAR5","VAR6","VAR7","VAR8","VAR9"                                                
									        };
            return strDefaultFields;
        }

        /// <summary>
        /// create a new report for EASY-KOOL
        /// </summary>
        private static String[] GetDefaultFieldsEasyKool ( String[] strDefaultFields )
        {
            // Refrigeration reports add refrigerant and pressure test fields and have no VAR or
            // SystemSpecial fields, so no user captions apply to their defaults.
            strDefaultFields = new String[]{    "OwnerCompany","OwnerStreet","OwnerCity","OwnerPhone","OwnerFax","OwnerMobile","OwnerEmail","OwnerHomepage",
										        "SystemSystemID","SystemCustomerID","SystemIdentifier","SystemOwnerAddress","SystemStreet","SystemCity","SystemZIPCode","SystemContactPerson","SystemPhone","SystemMobile","SystemFax","SystemEMail",
										        "SystemBoilerManufacturer","SystemBoilerType","SystemBoilerYear","SystemTelltaleNumber","SystemSelection","SystemRemark",
                                                "SystemRefrigerant","SystemFillUpRefrigerant","SystemFillupOil","SystemMaxPressLow","SystemMaxPressHigh","SystemAltitude",
                                                "SystemCityComplete",
										        "CustomerCustomerID","CustomerTitle","CustomerFirstName","CustomerLastName","CustomerAddName","CustomerStreet","CustomerCity","CustomerZIPCode","CustomerPostBox","CustomerPBZIPCode","CustomerPBCity","CustomerCountry","CustomerPhone","CustomerPhone2","CustomerMobile","CustomerFax","CustomerEmail",
										        "CustomerRemark",
                                                "CustomerNameComplete", "CustomerCityComplete",
										        "MeasurementStartTime","MeasurementEndTime","MeasurementInstrument","MeasurementSerialNumber","MeasurementID","MeasurementCheckPressure","MeasurementGasType",
											        "MeasurementStabilizationTime","MeasurementMeasureTime","MeasurementAbsolutePressure","MeasurementStartMeasurement","MeasurementStopMeasurement","MeasurementPressure1","MeasurementPressure2","MeasurementPressureDiff","MeasurementTolerance","MeasurementRemark",
                                                "MeasurementFuel","MeasurementRefrigerant","MeasurementPressureMode"
									        };
            return strDefaultFields;
        }

        /// <summary>
        /// add an entry report
        /// </summary>
        /// <param name="strTemplateName">
        /// A <see cref="System.String"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/>
        /// </returns>
        public bool GenerateNewEntryTemplate ( String strTemplateName )
        {
            // An entry form skeleton has the EntryReport root, default page settings and no data
            // fields.
            String strTemplateXml = WriteNewXMLTemplate ( new String[ 0 ], "EntryReport" );
            String strFilename = GetDataEntryFormFileNameLocal ( strTemplateName );
            try
            {
                // An existing file with the same name is overwritten.
                StreamWriter sw = new StreamWriter ( strFilename );
                sw.Write ( strTemplateXml );
                sw.Close ();
            }
            catch
            {
                // Any failure returns false without a message, unlike saves through
                // SaveTemplateAs, which report the file name.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: with database folder D, LCID 1033 and name "Service" the result is
        /// D\E001033Service.xml. LCIDs longer than six digits are not padded or cut.
        /// </summary>
        public String GetDataEntryFormFileNameLocal ( string strTemplateName )
        {
            // Entry forms live in the database folder as "E" plus the six-digit LCID plus the name
            // plus ".xml", so each culture has its own file.
            return m_database.Directory +
                   "\\E" +
                   Localize.Location.LCID.ToString ().PadLeft ( 6, '0' ) +
                   strTemplateName +
                   ".xml";
        }

        /// <summary>
        /// write actual template into database
        /// </summary>
        public bool SaveTemplate ( ReportType reportType, String strDescription )
        {
            // Check if all entryfields have a fieldname
            int iCount = m_reportFields.Count;
            // Entry, checkbox and button IDs must be non-empty and start with a letter, followed
            // by letters, digits or '_' only. The first invalid ID stops the save with an error.
            for ( int i = 0; i < iCount; i++ )
            {
                // Only entry, checkbox and button fields carry an ID that must be validated; the
                // other field types are saved without one.
                if ( m_reportFields[ i ].Type == TReportFieldType.entryField || 
                     m_reportFields[ i ].Type == TReportFieldType.checkBoxField || 
                     m_reportFields[ i ].Type == TReportFieldType.button )
                {
                    string strKey = m_reportFields[ i ].FieldID;
                    // Example: "Temp_1" passes, "1Temp" fails the first-letter check, and "Temp-1"
                    // fails at the '-'.
                    if ( strKey.Length == 0 )
                    {
                        Error.showError ( m_rm, 15015 );
                        return false;
                    }
                    // Char.IsLetter accepts any Unicode letter, so non-ASCII letters are allowed
                    // in the first position, and later positions use IsLetterOrDigit.
                    if ( Char.IsLetter ( strKey, 0 ) == false )
                    {
                        Error.showErrorText ( m_rm, 15016, Environment.NewLine + strKey + Environment.NewLine );
                        return false;
                    }
                    for ( int n = 1; n < strKey.Length; ++n )
                    {
                        if ( Char.IsLetterOrDigit (strKey,n) == false && strKey[ n ] != '_' )
                        {
                            Error.showErrorText ( m_rm, 15017, Environment.NewLine + strKey + Environment.NewLine );
                            return false;
                        }
                    }
                }
            }

            switch ( reportType )
            {
                case ReportType.EntryReport:
                case ReportType.DataSheet:
                    // File-based layouts are saved under their current name, and that name is also
                    // passed as the description, which the file branches never use.
                    return SaveTemplateAs ( m_strTemplate, m_strTemplate, reportType );
                case ReportType.PrintReport:
                    // The stored description is fetched only when no description argument was
                    // given.
                    DalmeRex.Report reportTemplates = new DalmeRex.Report(m_database);
                    // Description order: argument, then the stored description, then the second
                    // part of a "type.name" template name. If none is found the save fails.
                    string strDesc = strDescription;
                    if ( strDesc == null )
                        strDesc = reportTemplates.GetDescription(m_strTemplate);
                    if ( strDesc == null )
                    {
                        String[] tokens = m_strTemplate.Split('.');
                        if ( tokens.Length == 2 )
                            strDesc = tokens[1];
                    }
                    if ( strDesc == null )
                        return false;
                    return SaveTemplateAs ( m_strTemplate, strDesc, reportType );
            }
            // Report types without a case here are never saved.
            return false;
        }
        /// <summary>
        /// save actual report template under a new name in database
        /// </summary>
        /// <returns>
        /// true if process was successful
        /// </returns>
        public bool SaveTemplateAs ( String strTemplateName,
                                     String strDescription,
                                     ReportType reportType )
        {
            // A null name or description is refused with a message before any XML is built.
            if ( ( strTemplateName == null ) || ( strDescription == null ) )
            {
                Error.showError ( m_rm, 15005 );
                return false;
            }

            // Open document
            if ( m_strTemplate.Length == 0 )
                return false;
            // An empty current name has already returned false with no message. The whole document
            // is built in memory, so nothing is stored unless the XML was completed.
            StringWriter stringWriter = new StringWriter ();
            XmlTextWriter textWriter = new XmlTextWriter ( stringWriter );
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument ();
            textWriter.WriteStartElement ( "Report" );
            textWriter.WriteStartElement ( "Page" );
            // Element names and their order must match ReadTemplateFrom. Type is written before ID
            // because the reader needs the type to register entry IDs.
            textWriter.WriteElementString ( "Pages", m_iPages.ToString () );
            textWriter.WriteElementString ( "Height", m_iPageHeight.ToString () );
            textWriter.WriteElementString ( "Width", m_iPageWidth.ToString () );
            textWriter.WriteElementString ( "Grid", m_iPageGrid.ToString () );
            textWriter.WriteElementString ( "Zoom", m_iZoom.ToString () );
            textWriter.WriteElementString ( "FontName", m_strFontName );
            textWriter.WriteElementString ( "FontSize", m_iFontSize.ToString () );
            // The layout font flags are written only when true, which matches the reader's check
            // for "true" and its false default.
            if ( m_bBold )
                textWriter.WriteElementString ( "Bold", "true" );
            if ( m_bItalics )
                textWriter.WriteElementString ( "Italics", "true" );
            if ( m_bUnderline )
                textWriter.WriteElementString ( "Underline", "true" );
            if ( m_bStrikeout )
                textWriter.WriteElementString ( "Strikeout", "true" );
            textWriter.WriteEndElement ();
            // DatabaseFields is always written, even when the list is empty, and only the field
            // names are saved; the localised captions are rebuilt on the next read.
            textWriter.WriteStartElement ( "DatabaseFields" );
            for ( int i = 0; i < m_dataFieldList.Count; i++ )
                textWriter.WriteElementString ( "DataField", m_dataFieldList.GetFieldName ( i ) );
            textWriter.WriteEndElement ();
            // Fields are visited through GetNextReportField starting at -1 until it returns null.
            TReportField reportField = m_reportFields.GetNextReportField ( -1 );
            while ( reportField != null )
            {
                textWriter.WriteStartElement ( "Field" );
                textWriter.WriteElementString ( "X", reportField.Rectangle.X.ToString () );
                textWriter.WriteElementString ( "Y", reportField.Rectangle.Y.ToString () );
                textWriter.WriteElementString ( "Width", reportField.Rectangle.Width.ToString () );
                textWriter.WriteElementString ( "Height", reportField.Rectangle.Height.ToString () );
                switch ( reportField.Type )
                {
                    case TReportFieldType.staticField:
                        textWriter.WriteElementString ( "Type", "static" );
                        // Empty static text is left out; on reading, the Field start reset
                        // supplies the empty string again.
                        if ( reportField.Text.Length > 0 )
                            textWriter.WriteElementString ( "Text", reportField.Text );
                        break;
                    case TReportFieldType.dataField:
                        textWriter.WriteElementString ( "Type", "data" );
                        // The raw data field name is saved rather than LocalizedText, so captions
                        // always follow the culture and user captions current at load time.
                        textWriter.WriteElementString ( "Text", reportField.Text );
                        break;
                    case TReportFieldType.graphicsField:
                        textWriter.WriteElementString ( "Type", "graphic" );
                        // A graphic field without a bitmap gets no Image element and reads back
                        // with a null bitmap.
                        Bitmap bitmap = reportField.Bitmap;
                        if ( bitmap != null )
                        {
                            MemoryStream stream = new MemoryStream ();
                            // Images are stored as BMP bytes in BinHex, which the reader decodes
                            // in 100 byte chunks.
                            bitmap.Save ( stream, System.Drawing.Imaging.ImageFormat.Bmp );
                            byte[] arrayBytes = stream.ToArray ();
                            textWriter.WriteStartElement ( "Image" );
                            textWriter.WriteBinHex ( arrayBytes, 0, arrayBytes.Length );
                            textWriter.WriteEndElement ();
                        }
                        break;
                    case TReportFieldType.chartField:
                        // Chart writes Text before Type; the reader treats the two in any order.
                        textWriter.WriteElementString ( "Text", reportField.Text );
                        textWriter.WriteElementString ( "Type", "chart" );
                        break;
                    case TReportFieldType.tableField:
                        textWriter.WriteElementString ( "Type", "table" );
                        // The three table values are written only for table fields. Other types
                        // read back the reset value 0.
                        textWriter.WriteElementString ( "TableArea", reportField.TableArea.ToString () );
                        textWriter.WriteElementString ( "TableRange", reportField.TableRange.ToString () );
                        textWriter.WriteElementString ( "TableType", reportField.TableType.ToString () );
                        break;
                    case TReportFieldType.entryField:
                        textWriter.WriteElementString ( "Type", "entry" );
                        // Required is written only when true, and RequiredCondition only when
                        // non-empty, each matching the reader's defaults.
                        if ( reportField.Required )
                            textWriter.WriteElementString ( "Required", "true" );
                        if ( reportField.ConditionRequired.Length > 0 )
                            textWriter.WriteElementString ( "RequiredCondition", reportField.ConditionRequired );
                        if ( !float.IsNaN ( reportField.MinValue ) )
                            textWriter.WriteElementString ( "MinValue", reportField.MinValue.ToString ( NumberFormatInfo.InvariantInfo ) );
                        if ( !float.IsNaN ( reportField.MaxValue ) )
                            textWriter.WriteElementString ( "MaxValue", reportField.MaxValue.ToString ( NumberFormatInfo.InvariantInfo ) );
                        // Copy is written explicitly as "1" or "0", because the reader's default
                        // is true and a missing element could not express false.
                        textWriter.WriteElementString ( "Copy", reportField.Copy ? "1" : "0" );
                        textWriter.WriteElementString ( "ID", reportField.FieldID );
                        textWriter.WriteElementString ( "Hint", reportField.Hint );
                        textWriter.WriteElementString ( "EntryType", reportField.EntryType.ToString () );
                        break;
                    case TReportFieldType.checkBoxField:
                        textWriter.WriteElementString ( "Type", "checkbox" );
                        // For checkboxes Copy, Type and ID come before the rest, so the reader
                        // adds the ID to the entry field list.
                        textWriter.WriteElementString ( "Copy", reportField.Copy ? "1" : "0" );
                        textWriter.WriteElementString ( "ID", reportField.FieldID );
                        textWriter.WriteElementString ( "Hint", reportField.Hint );
                        textWriter.WriteElementString ( "SetOtherCheckbox", reportField.SetOtherCheckbox );
                        textWriter.WriteElementString ( "EntryType", reportField.EntryType.ToString () );
                        // The group name is written even when empty; the reader stores it in
                        // CheckBoxGroup the same way.
                        textWriter.WriteElementString ( "CheckBoxGroup", reportField.CheckBoxGroup );
                        if ( reportField.Required )
                            textWriter.WriteElementString ( "Required", "true" );
                        if ( reportField.ConditionRequired.Length > 0 )
                            textWriter.WriteElementString ( "RequiredCondition", reportField.ConditionRequired );
                        break;
                    // Buttons save no EntryType, so they read back as alphanumeric.
                    case TReportFieldType.button:
                        textWriter.WriteElementString ( "Type", "button" );
                        textWriter.WriteElementString ( "Copy", reportField.Copy ? "1" : "0" );
                        textWriter.WriteElementString ( "ID", reportField.FieldID );
                        textWriter.WriteElementString ( "Hint", reportField.Hint );
                        break;
                }
                // The absolute page number is saved, with any append offset already included. A
                // later append shifts it again by the offset of that read.
                textWriter.WriteElementString ( "PageNumber", reportField.Page.ToString () );

                // Zero borders are left out because the reader resets every border to 0 at each
                // Field start.
                if ( reportField.BorderLeft != 0 )
                    textWriter.WriteElementString ( "BorderLeft", reportField.BorderLeft.ToString () );
                if ( reportField.BorderRight != 0 )
                    textWriter.WriteElementString ( "BorderRight", reportField.BorderRight.ToString () );
                if ( reportField.BorderTop != 0 )
                    textWriter.WriteElementString ( "BorderTop", reportField.BorderTop.ToString () );
                if ( reportField.BorderBottom != 0 )
                    textWriter.WriteElementString ( "BorderBottom", reportField.BorderBottom.ToString () );
                if ( reportField.RoundedRectangle )
                    textWriter.WriteElementString ( "RoundedRectangle", "1" );
                // FontType is always written, so the font type of each field is stated in the
                // file.
                switch ( reportField.FontType )
                {
                    case TReportFieldFont.standard:
                        textWriter.WriteElementString ( "FontType", "standard" );
                        break;
                    case TReportFieldFont.special:
                        textWriter.WriteElementString ( "FontType", "special" );
                        break;
                    case TReportFieldFont.barcode:
                        textWriter.WriteElementString ( "FontType", "barcode" );
                        break;
                    case TReportFieldFont.crossbox:
                        textWriter.WriteElementString ( "FontType", "crossbox" );
                        break;
                }
                // Left alignment is the reader's default and is left out; the others are written
                // as their integer value, which the reader casts back.
                if ( reportField.Alignment != TextDrawAlign.left )
                    textWriter.WriteElementString ( "Alignment", ((int) reportField.Alignment).ToString () );
                // Font details are written only for special fonts, the only case in which the
                // reader applies them to the field.
                if ( reportField.FontType == TReportFieldFont.special )
                {
                    textWriter.WriteElementString ( "FontName", reportField.FontName );
                    textWriter.WriteElementString ( "FontSize", reportField.FontSize.ToString () );
                    if ( reportField.Bold )
                        textWriter.WriteElementString ( "Bold", "true" );
                    if ( reportField.Italics )
                        textWriter.WriteElementString ( "Italics", "true" );
                    if ( reportField.Underline )
                        textWriter.WriteElementString ( "Underline", "true" );
                    if ( reportField.Strikeout )
                        textWriter.WriteElementString ( "Strikeout", "true" );
                }
                // Colours are written only when they differ from the reader's defaults (black
                // text, white background), as signed ARGB integers.
                if ( reportField.Color.ToArgb () != Color.Black.ToArgb () )
                    textWriter.WriteElementString ( "Color", reportField.Color.ToArgb ().ToString () );
                // Example: a white background has the same ARGB value as Color.White and is left
                // out, while a light grey one is written as a negative integer because the alpha
                // byte is 255.
                if ( reportField.BackColor.ToArgb () != Color.White.ToArgb () )
                    textWriter.WriteElementString ( "BackColor", reportField.BackColor.ToArgb ().ToString () );
                textWriter.WriteEndElement ();
                // The next field is found from the current field's Index, so the saved order is
                // the order GetNextReportField returns.
                reportField = m_reportFields.GetNextReportField ( reportField.Index );
            }
            textWriter.WriteEndElement ();
            textWriter.WriteEndDocument ();
            // Closing the writer flushes the document into the StringWriter; every branch below
            // then uses the finished text.
            textWriter.Close ();
            switch ( reportType )
            {
                case ReportType.EntryReport:
                    //entry report is saved in folder of current database
                    String strFilename = GetDataEntryFormFileNameLocal ( strTemplateName );
                    try
                    {
                        // The entry form is written for the current culture and overwrites any
                        // file with the same name.
                        StreamWriter file = new StreamWriter ( strFilename );
                        file.Write ( stringWriter.ToString () );
                        file.Close ();
                    }
                    catch
                    {
                        Error.showErrorText ( m_rm, 15018, strFilename );
                        return false;
                    }
                    break;
                case ReportType.DataSheet:
                    try
                    {
                        // strTemplateName is a full file path here. The file name is upper-cased,
                        // so the saved name differs in case from the name that was read.
                        FileInfo fileInfo = new FileInfo ( strTemplateName );
                        String strDir = fileInfo.Directory.ToString ();
                        String strName = fileInfo.Name.ToUpper ();

                        // A culture-neutral data sheet (D000000...) is saved as a copy under the
                        // current culture's prefix, so the neutral file stays unchanged.
                        if ( strName.StartsWith ( "D000000" ) )
                        {
                            int lcid = Localize.Location.LCID;
                            // Example: "d000000pump.xml" becomes "D000000PUMP.XML" and, under LCID
                            // 1033, is saved as "D001033PUMP.XML" in the same folder.
                            strName = strName.Replace ( "D000000", "D" + lcid.ToString ().PadLeft ( 6, '0' ) );
                        }

                        try
                        {
                            StreamWriter streamWriter = new StreamWriter ( strDir + "\\" + strName );
                            streamWriter.Write ( stringWriter.ToString () );
                            streamWriter.Close ();
                        }
                        catch
                        {
                            // A failure while writing shows the target path. Failures before that,
                            // such as an unusable path in FileInfo, fall to the outer catch and
                            // return false with no message.
                            Error.showErrorText ( m_rm, 15018, strDir + "\\" + strName );
                            return false;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    break;
                case ReportType.PrintReport:
                    Config config = new Config ( m_database );
                    DalmeRex.Report reportTemplates = new DalmeRex.Report ( m_database );
                    FieldList fieldList = new FieldList ();
                    // The row carries the same four columns as in InsertTemplateIntoDatabase, with
                    // the culture taken at save time.
                    fieldList.AddField ( "TemplateName", strTemplateName );
                    fieldList.AddField ( "Description", strDescription );
                    fieldList.AddField ( "Culture", Localize.Location.LCID.ToString () );
                    fieldList.AddField ( "TemplateXML", stringWriter.ToString () );
                    // InsertUpdate replaces a template with the same name, so saving under an
                    // existing name overwrites it.
                    switch ( reportTemplates.InsertUpdate ( fieldList ) )
                    {
                        case DatabaseError.none:
                            break;
                        // A denied write gets its own message; any other database error shows the
                        // generic save error.
                        case DatabaseError.accessDenied:
                            Error.showError ( m_rm, 15019 );
                            return false;
                        default:
                            Error.showError ( m_rm, 15001 );
                            return false;
                    }
                    break;
            }
            // Only a completed file write or database update reaches here.
            return true;
        }
        
        /// <summary>
        /// A user caption applies only to "VAR" plus one or two characters, or to "SystemSpecial"
        /// plus two, and only when a caption was loaded for that key.
        /// </summary>
        public bool IsUserTextUsed(string strKey)
        {
            bool result=false;
            // A null dictionary, or a key it does not contain, always gives false.
            if (m_dicUserInputFields!=null && m_dicUserInputFields.ContainsKey(strKey))
            {  
                 // Example: "VAR1" (4 characters) and "VAR12" (5) qualify, "VAR123" does not. Only
                 // the length after "VAR" is checked, not whether the characters are digits.
                 bool bDynamicVARField = strKey.StartsWith("VAR") && (strKey.Length == "VARX".Length || strKey.Length == "VARXX".Length);
                 // "SystemSpecial05" has 15 characters and qualifies; "SystemSpecial5" does not.
                 bool bFixedSpecialField = strKey.StartsWith("SystemSpecial") && strKey.Length=="SystemSpecialXX".Length;
                
                 result =  bDynamicVARField || bFixedSpecialField;     
            }         
            return result;
        }

        public string GetUserText(string strKey,string strLocalized)
        {
            // Example: "Variable 1" with caption "Serial" becomes "Variable 1 (Serial)". The key
            // must be in the caption dictionary.
            return strLocalized + " (" + this.m_dicUserInputFields[strKey] + ")";
        }      
    }
}

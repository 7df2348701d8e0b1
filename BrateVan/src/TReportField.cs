using System;
using System.Drawing;

namespace BrateVan
{
    /// <summary>
    /// one field of a report template: its place on a page (in 1/10 mm) and what it shows
    /// </summary>
    public class TReportField
    {
        private int m_iIndex;
        private Rectangle m_rectangle;
        private int m_iPage;
        private TReportFieldType m_Type;
        private string m_strText;
        private string m_strLocalizedText;
        private Bitmap m_Bitmap;
        private string m_strFieldID;
        private string m_strHint;
        private string m_strSetOtherCheckbox;
        private TReportEntryType m_EntryType;
        private int m_iBorderLeft;
        private int m_iBorderRight;
        private int m_iBorderTop;
        private int m_iBorderBottom;
        private bool m_bRoundedRectangle;
        private TReportFieldFont m_FontType;
        private TextDrawAlign m_Alignment;
        private Color m_Color;
        private Color m_BackColor;
        private string m_strCheckBoxGroup;
        private bool m_bRequired;
        private string m_strConditionRequired;
        private float m_fMinValue;
        private float m_fMaxValue;
        private int m_iTableArea;
        private int m_iTableRange;
        private int m_iTableType;
        private bool m_bCopy;
        private string m_strFontName;
        private int m_iFontSize;
        private bool m_bBold;
        private bool m_bItalics;
        private bool m_bUnderline;
        private bool m_bStrikeout;

        public TReportField ( int iIndex, int iPage, Rectangle rectangle )
        {
            m_iIndex = iIndex;
            m_iPage = iPage;
            m_rectangle = rectangle;
            m_Type = TReportFieldType.staticField;
            m_strText = String.Empty;
            m_strLocalizedText = String.Empty;
            m_Bitmap = null;
            m_strFieldID = String.Empty;
            m_strHint = String.Empty;
            m_strSetOtherCheckbox = String.Empty;
            m_EntryType = TReportEntryType.alphanumeric;
            m_iBorderLeft = 0;
            m_iBorderRight = 0;
            m_iBorderTop = 0;
            m_iBorderBottom = 0;
            m_bRoundedRectangle = false;
            m_FontType = TReportFieldFont.standard;
            m_Alignment = TextDrawAlign.left;
            m_Color = Color.Black;
            m_BackColor = Color.White;
            m_strCheckBoxGroup = String.Empty;
            m_bRequired = false;
            m_strConditionRequired = String.Empty;
            m_fMinValue = float.NaN;
            m_fMaxValue = float.NaN;
            m_iTableArea = 0;
            m_iTableRange = 0;
            m_iTableType = 0;
            m_bCopy = true;
            m_strFontName = "Arial";
            m_iFontSize = TReport.MAX_SYSTEM_SPECIAL_FIELDS;
            m_bBold = false;
            m_bItalics = false;
            m_bUnderline = false;
            m_bStrikeout = false;
        }

        /// <summary>
        /// position of the field in its TReportFields
        /// </summary>
        public int Index
        {
            get { return m_iIndex; }
        }

        /// <summary>
        /// position and size in 1/10 mm
        /// </summary>
        public Rectangle Rectangle
        {
            get { return m_rectangle; }
            set { m_rectangle = value; }
        }

        /// <summary>
        /// page number, 1-based
        /// </summary>
        public int Page
        {
            get { return m_iPage; }
            set { m_iPage = value; }
        }

        /// <summary>
        /// kind of field
        /// </summary>
        public TReportFieldType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// static text, data field name or chart name
        /// </summary>
        public string Text
        {
            get { return m_strText; }
            set { m_strText = value; }
        }

        /// <summary>
        /// caption of a data field
        /// </summary>
        public string LocalizedText
        {
            get { return m_strLocalizedText; }
            set { m_strLocalizedText = value; }
        }

        /// <summary>
        /// image of a graphics field
        /// </summary>
        public Bitmap Bitmap
        {
            get { return m_Bitmap; }
            set { m_Bitmap = value; }
        }

        /// <summary>
        /// name of an entry, checkbox or button field
        /// </summary>
        public string FieldID
        {
            get { return m_strFieldID; }
            set { m_strFieldID = value; }
        }

        /// <summary>
        /// hint of an entry field
        /// </summary>
        public string Hint
        {
            get { return m_strHint; }
            set { m_strHint = value; }
        }

        /// <summary>
        /// checkbox set together with this one
        /// </summary>
        public string SetOtherCheckbox
        {
            get { return m_strSetOtherCheckbox; }
            set { m_strSetOtherCheckbox = value; }
        }

        /// <summary>
        /// what an entry field accepts
        /// </summary>
        public TReportEntryType EntryType
        {
            get { return m_EntryType; }
            set { m_EntryType = value; }
        }

        /// <summary>
        /// border type: 0 none, 1 solid, 2 dotted, 3 dashed
        /// </summary>
        public int BorderLeft
        {
            get { return m_iBorderLeft; }
            set { m_iBorderLeft = value; }
        }

        public int BorderRight
        {
            get { return m_iBorderRight; }
            set { m_iBorderRight = value; }
        }

        public int BorderTop
        {
            get { return m_iBorderTop; }
            set { m_iBorderTop = value; }
        }

        public int BorderBottom
        {
            get { return m_iBorderBottom; }
            set { m_iBorderBottom = value; }
        }

        /// <summary>
        /// true, if the field is framed by a rounded rectangle
        /// </summary>
        public bool RoundedRectangle
        {
            get { return m_bRoundedRectangle; }
            set { m_bRoundedRectangle = value; }
        }

        /// <summary>
        /// font of the field
        /// </summary>
        public TReportFieldFont FontType
        {
            get { return m_FontType; }
            set { m_FontType = value; }
        }

        /// <summary>
        /// alignment of the text
        /// </summary>
        public TextDrawAlign Alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        /// <summary>
        /// text and border colour
        /// </summary>
        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// background colour
        /// </summary>
        public Color BackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; }
        }

        /// <summary>
        /// group of a checkbox field
        /// </summary>
        public string CheckBoxGroup
        {
            get { return m_strCheckBoxGroup; }
            set { m_strCheckBoxGroup = value; }
        }

        /// <summary>
        /// true, if an entry is required
        /// </summary>
        public bool Required
        {
            get { return m_bRequired; }
            set { m_bRequired = value; }
        }

        /// <summary>
        /// condition that makes an entry required
        /// </summary>
        public string ConditionRequired
        {
            get { return m_strConditionRequired; }
            set { m_strConditionRequired = value; }
        }

        /// <summary>
        /// smallest allowed entry, NaN for none
        /// </summary>
        public float MinValue
        {
            get { return m_fMinValue; }
            set { m_fMinValue = value; }
        }

        /// <summary>
        /// largest allowed entry, NaN for none
        /// </summary>
        public float MaxValue
        {
            get { return m_fMaxValue; }
            set { m_fMaxValue = value; }
        }

        /// <summary>
        /// area of a table field (0: the table follows the layout pages)
        /// </summary>
        public int TableArea
        {
            get { return m_iTableArea; }
            set { m_iTableArea = value; }
        }

        /// <summary>
        /// range of a table field
        /// </summary>
        public int TableRange
        {
            get { return m_iTableRange; }
            set { m_iTableRange = value; }
        }

        /// <summary>
        /// type of a table field
        /// </summary>
        public int TableType
        {
            get { return m_iTableType; }
            set { m_iTableType = value; }
        }

        /// <summary>
        /// true, if the entry is copied to a new form
        /// </summary>
        public bool Copy
        {
            get { return m_bCopy; }
            set { m_bCopy = value; }
        }

        /// <summary>
        /// name of the field's own font
        /// </summary>
        public string FontName
        {
            get { return m_strFontName; }
            set { m_strFontName = value; }
        }

        /// <summary>
        /// size of the field's own font in points
        /// </summary>
        public int FontSize
        {
            get { return m_iFontSize; }
            set { m_iFontSize = value; }
        }

        public bool Bold
        {
            get { return m_bBold; }
            set { m_bBold = value; }
        }

        public bool Italics
        {
            get { return m_bItalics; }
            set { m_bItalics = value; }
        }

        public bool Underline
        {
            get { return m_bUnderline; }
            set { m_bUnderline = value; }
        }

        public bool Strikeout
        {
            get { return m_bStrikeout; }
            set { m_bStrikeout = value; }
        }
    }
}

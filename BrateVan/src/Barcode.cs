using System;
using System.Drawing;

namespace BrateVan
{
    /// <summary>
    /// draws a Code 39 barcode
    /// </summary>
    public static class Barcode
    {
        /// <summary>
        /// characters of Code 39 and their nine elements (bar, space, bar ...), n narrow, w wide
        /// </summary>
        private const string CODE39_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
        private static readonly string[] CODE39_PATTERNS = new string[]
        {
            "nnnwwnwnn", "wnnwnnnnw", "nnwwnnnnw", "wnwwnnnnn", "nnnwwnnnw", "wnnwwnnnn", "nnwwwnnnn", "nnnwnnwnw", "wnnwnnwnn", "nnwwnnwnn",
            "wnnnnwnnw", "nnwnnwnnw", "wnwnnwnnn", "nnnnwwnnw", "wnnnwwnnn", "nnwnwwnnn", "nnnnnwwnw", "wnnnnwwnn", "nnwnnwwnn", "nnnnwwwnn",
            "wnnnnnnww", "nnwnnnnww", "wnwnnnnwn", "nnnnwnnww", "wnnnwnnwn", "nnwnwnnwn", "nnnnnnwww", "wnnnnnwwn", "nnwnnnwwn", "nnnnwnwwn",
            "wwnnnnnnw", "nwwnnnnnw", "wwwnnnnnn", "nwnnwnnnw", "wwnnwnnnn", "nwwnwnnnn", "nwnnnnwnw", "wwnnnnwnn", "nwwnnnwnn", "nwnnwnwnn",
            "nwnwnwnnn", "nwnwnnnwn", "nwnnnwnwn", "nnnwnwnwn"
        };

        /// <summary>
        /// the elements of the code with start and stop character; characters Code 39 lacks are
        /// left out
        /// </summary>
        public static string GetPattern ( string strCode )
        {
            string strPattern = CODE39_PATTERNS[ CODE39_CHARS.IndexOf ( '*' ) ];
            foreach ( char c in strCode.ToUpperInvariant () )
            {
                int iIndex = CODE39_CHARS.IndexOf ( c );
                if ( iIndex >= 0 && c != '*' )
                    strPattern += "n" + CODE39_PATTERNS[ iIndex ];
            }
            return strPattern + "n" + CODE39_PATTERNS[ CODE39_CHARS.IndexOf ( '*' ) ];
        }

        /// <summary>
        /// draws the code over the width of the rectangle, wide elements three times as wide as
        /// narrow ones; with bShowText the text (or, if empty, the code) is written below the
        /// bars in iFontSize points
        /// </summary>
        public static void PrintBarcode39 ( Graphics g, RectangleF rect, string strCode, string strText, bool bShowText, int iFontSize )
        {
            string strPattern = GetPattern ( strCode );
            int iUnits = 0;
            foreach ( char c in strPattern )
                iUnits += c == 'w' ? 3 : 1;
            float fNarrow = rect.Width / iUnits;
            float fBarHeight = rect.Height;
            Font font = null;
            if ( bShowText )
            {
                font = new Font ( "Arial", iFontSize, FontStyle.Regular, GraphicsUnit.Point );
                fBarHeight = Math.Max ( 0, rect.Height - font.GetHeight ( g ) );
            }
            float x = rect.X;
            for ( int i = 0; i < strPattern.Length; i++ )
            {
                float fWidth = strPattern[ i ] == 'w' ? 3 * fNarrow : fNarrow;
                // Elements at even positions of each character are bars, the others spaces.
                if ( i % 10 % 2 == 0 )
                    g.FillRectangle ( Brushes.Black, x, rect.Y, fWidth, fBarHeight );
                x += fWidth;
            }
            if ( font != null )
            {
                using ( StringFormat stringFormat = new StringFormat () )
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    g.DrawString ( strText.Length > 0 ? strText : strCode, font, Brushes.Black,
                                   new RectangleF ( rect.X, rect.Y + fBarHeight, rect.Width, rect.Height - fBarHeight ), stringFormat );
                }
                font.Dispose ();
            }
        }
    }
}

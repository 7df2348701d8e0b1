using System.Drawing;

namespace BrateVan
{
    /// <summary>
    /// writes the text of a report field into its rectangle
    /// </summary>
    public static class TextDrawing
    {
        /// <summary>
        /// draws the text in the colour and font, aligned in the rectangle; vertical centres the
        /// text between top and bottom
        /// </summary>
        public static void Write ( Graphics g, string strText, Color color, Font font, RectangleF rect, TextDrawAlign alignment )
        {
            using ( StringFormat stringFormat = new StringFormat () )
            using ( SolidBrush brush = new SolidBrush ( color ) )
            {
                switch ( alignment )
                {
                    case TextDrawAlign.center:
                        stringFormat.Alignment = StringAlignment.Center;
                        break;
                    case TextDrawAlign.right:
                        stringFormat.Alignment = StringAlignment.Far;
                        break;
                    case TextDrawAlign.vertical:
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        break;
                    default:
                        stringFormat.Alignment = StringAlignment.Near;
                        break;
                }
                g.DrawString ( strText, font, brush, rect, stringFormat );
            }
        }
    }
}

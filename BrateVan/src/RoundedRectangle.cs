using System.Drawing;
using System.Drawing.Drawing2D;

namespace BrateVan
{
    /// <summary>
    /// draws rectangles with rounded corners on a graphics
    /// </summary>
    public class RoundedRectangle
    {
        private Graphics m_graphics;

        public RoundedRectangle ( Graphics g )
        {
            m_graphics = g;
        }

        /// <summary>
        /// draws the frame of the rectangle; the corners are quarter circles of the radius
        /// </summary>
        public void DrawRoundRectangle ( Pen pen, float x, float y, float width, float height, float radius )
        {
            float fDiameter = 2 * radius;
            if ( fDiameter <= 0 || fDiameter > width || fDiameter > height )
            {
                m_graphics.DrawRectangle ( pen, x, y, width, height );
                return;
            }
            using ( GraphicsPath path = new GraphicsPath () )
            {
                path.AddArc ( x, y, fDiameter, fDiameter, 180, 90 );
                path.AddArc ( x + width - fDiameter, y, fDiameter, fDiameter, 270, 90 );
                path.AddArc ( x + width - fDiameter, y + height - fDiameter, fDiameter, fDiameter, 0, 90 );
                path.AddArc ( x, y + height - fDiameter, fDiameter, fDiameter, 90, 90 );
                path.CloseFigure ();
                m_graphics.DrawPath ( pen, path );
            }
        }
    }
}

// Stand-in for Infragistics.Documents.Reports.Report.Text.Style (not served): font and brush of a text.
using Infragistics.Documents.Reports.Graphics;

namespace Infragistics.Documents.Reports.Report.Text
{
  public class Style
  {
    public Style(Font font, Brush brush)
    {
      Font = font;
      Brush = brush;
    }

    public Font Font { get; private set; }

    public Brush Brush { get; private set; }
  }
}

// Stand-in for Infragistics.Documents.Reports.Graphics.Brush (not served): a solid colour.
namespace Infragistics.Documents.Reports.Graphics
{
  public class Brush
  {
    public Brush(System.Drawing.Color color)
    {
      Color = color;
    }

    public System.Drawing.Color Color { get; private set; }
  }
}

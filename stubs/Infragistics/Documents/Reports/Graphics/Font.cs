// Stand-in for Infragistics.Documents.Reports.Graphics.Font (not served): name, size in points and style of a text.
namespace Infragistics.Documents.Reports.Graphics
{
  public class Font
  {
    public Font(string name, float size, FontStyle style)
    {
      Name = name;
      Size = size;
      Style = style;
    }

    public string Name { get; private set; }

    public float Size { get; private set; }

    public FontStyle Style { get; private set; }
  }
}

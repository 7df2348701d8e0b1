// Stand-in for the text of an Infragistics report page (not served): position, box, style and content.
using System.Text;

namespace Infragistics.Documents.Reports.Report.Text
{
  /// <summary>
  /// Keeps a page text's position, box, style, alignment and content, appended in call order.
  /// </summary>
  public class PageText : IText
  {
    private readonly StringBuilder m_content = new StringBuilder();
    private readonly TextAlignment m_alignment = new TextAlignment();

    public PageText(float x, float y)
    {
      X = x;
      Y = y;
    }

    public float X { get; private set; }

    public float Y { get; private set; }

    public FixedWidth Width { get; set; }

    public FixedHeight Height { get; set; }

    public Style Style { get; set; }

    public TextAlignment Alignment
    {
      get { return m_alignment; }
    }

    public string Content
    {
      get { return m_content.ToString(); }
    }

    public void AddContent(string text)
    {
      m_content.Append(text);
    }
  }
}

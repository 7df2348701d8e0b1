// Stand-in for a page of an Infragistics report section (not served): the texts placed on it.
using System.Collections.Generic;
using Infragistics.Documents.Reports.Report.Text;

namespace Infragistics.Documents.Reports.Report.Section
{
  public class SectionPage : ISectionPage
  {
    private readonly List<PageText> m_texts = new List<PageText>();

    public SectionPage(PageSize size)
    {
      Width = size.Width;
      Height = size.Height;
    }

    public float Width { get; private set; }

    public float Height { get; private set; }

    public IList<PageText> Texts
    {
      get { return m_texts; }
    }

    public IText AddText(float x, float y)
    {
      PageText text = new PageText(x, y);
      m_texts.Add(text);
      return text;
    }
  }
}

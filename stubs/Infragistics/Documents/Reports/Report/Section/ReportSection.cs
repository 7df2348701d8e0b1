// Stand-in for a section of an Infragistics report (not served): its page size, margins and pages.
using System.Collections.Generic;

namespace Infragistics.Documents.Reports.Report.Section
{
  public class ReportSection : ISection
  {
    private readonly List<SectionPage> m_pages = new List<SectionPage>();
    private readonly Margins m_margins = new Margins();

    public ReportSection()
    {
      PageSize = PageSizes.A4;
    }

    public PageSize PageSize { get; set; }

    public Margins PageMargins
    {
      get { return m_margins; }
    }

    public IList<SectionPage> Pages
    {
      get { return m_pages; }
    }

    public ISectionPage AddPage()
    {
      SectionPage page = new SectionPage(PageSize);
      m_pages.Add(page);
      return page;
    }
  }
}

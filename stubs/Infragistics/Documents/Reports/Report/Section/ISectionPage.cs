// Stand-in for Infragistics.Documents.Reports.Report.Section.ISectionPage (not served): a page of a section.
using Infragistics.Documents.Reports.Report.Text;

namespace Infragistics.Documents.Reports.Report.Section
{
  public interface ISectionPage
  {
    float Width { get; }

    float Height { get; }

    IText AddText(float x, float y);
  }
}

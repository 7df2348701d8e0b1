// Stand-in for Infragistics.Documents.Reports.Report.TextAlignment (not served).
namespace Infragistics.Documents.Reports.Report
{
  public class TextAlignment
  {
    public Alignment Horizontal { get; set; }
  }
}

// Stand-in for Infragistics.Documents.Reports.Report.Margins (not served): the margins of a section's pages in
// points (the texts are placed from the page's corner; the margins are kept).
namespace Infragistics.Documents.Reports.Report
{
  public class Margins
  {
    public float All { get; set; }
  }
}

// Stand-in for Infragistics.Documents.Reports.Report.Alignment (not served): horizontal alignment of a text.
namespace Infragistics.Documents.Reports.Report
{
  public enum Alignment
  {
    Left,
    Center,
    Right
  }
}

// Stand-in for Infragistics.Documents.Reports.Report.FileFormat (not served).
namespace Infragistics.Documents.Reports.Report
{
  public enum FileFormat
  {
    PDF
  }
}

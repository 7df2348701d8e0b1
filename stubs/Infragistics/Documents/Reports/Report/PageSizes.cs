// Stand-in for Infragistics.Documents.Reports.Report.PageSizes (not served).
namespace Infragistics.Documents.Reports.Report
{
  public static class PageSizes
  {
    public static readonly PageSize A4 = new PageSize(595.28f, 841.89f);
    public static readonly PageSize Letter = new PageSize(612f, 792f);
  }
}

// Stand-in for Infragistics.Documents.Reports.Report.PageSize (not served): width and height in points.
namespace Infragistics.Documents.Reports.Report
{
  public class PageSize
  {
    public PageSize(float width, float height)
    {
      Width = width;
      Height = height;
    }

    public float Width { get; private set; }

    public float Height { get; private set; }
  }
}

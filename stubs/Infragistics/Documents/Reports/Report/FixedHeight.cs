// Stand-in for Infragistics.Documents.Reports.Report.FixedHeight (not served): a height in points.
namespace Infragistics.Documents.Reports.Report
{
  public class FixedHeight
  {
    public FixedHeight(float value)
    {
      Value = value;
    }

    public float Value { get; private set; }
  }
}

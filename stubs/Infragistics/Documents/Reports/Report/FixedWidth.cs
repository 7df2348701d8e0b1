// Stand-in for Infragistics.Documents.Reports.Report.FixedWidth (not served): a width in points.
namespace Infragistics.Documents.Reports.Report
{
  public class FixedWidth
  {
    public FixedWidth(float value)
    {
      Value = value;
    }

    public float Value { get; private set; }
  }
}

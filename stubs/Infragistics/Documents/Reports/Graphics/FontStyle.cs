// Stand-in for Infragistics.Documents.Reports.Graphics.FontStyle (not served).
namespace Infragistics.Documents.Reports.Graphics
{
  public enum FontStyle
  {
    Regular,
    Bold
  }
}

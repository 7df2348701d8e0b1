// Stand-in for Infragistics.Documents.Reports.Graphics.Brushes (not served).
namespace Infragistics.Documents.Reports.Graphics
{
  public static class Brushes
  {
    public static readonly Brush Black = new Brush(System.Drawing.Color.Black);
  }
}

// Stand-in for Infragistics.Win.Appearance (not served): the look of an area of a control; its
// owner paints with the colours set here (the gradient is kept).
using System.Drawing;

namespace Infragistics.Win
{
  public class Appearance
  {
    public Color BackColor { get; set; }

    public GradientStyle BackGradientStyle { get; set; }

    public Color BackColor2 { get; set; }
  }
}

// Stand-in for Infragistics.Win.Appearance (not served): the colours and gradient a control is
// drawn with; kept for the controls that read them.
using System.Drawing;

namespace Infragistics.Win
{
  public class Appearance
  {
    public GradientStyle BackGradientStyle { get; set; }

    public Color BackColor { get; set; }

    public Color BackColor2 { get; set; }
  }
}

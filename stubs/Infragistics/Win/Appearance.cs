// Stand-in for Infragistics.Win.Appearance (not served): the look of an area of a control; its
// owner paints with the colours set here.
using System.Drawing;

namespace Infragistics.Win
{
  public class Appearance
  {
    public Color BackColor { get; set; }
  }
}

// Stand-in for Infragistics.Win.Misc.UltraDesktopAlertShowWindowInfo (not served): what one alert window shows.
using System.Drawing;

namespace Infragistics.Win.Misc
{
  public class UltraDesktopAlertShowWindowInfo
  {
    public string Caption { get; set; }
    public string Text { get; set; }
    public Image Image { get; set; }
    public bool Pinned { get; set; }
  }
}

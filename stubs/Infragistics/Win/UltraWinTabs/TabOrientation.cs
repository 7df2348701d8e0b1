// Stand-in for Infragistics.Win.UltraWinTabs.TabOrientation (not served): where the tab row
// stands; LeftTop puts it down the left side.
namespace Infragistics.Win.UltraWinTabs
{
  public enum TabOrientation
  {
    Default,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    LeftTop,
    LeftBottom,
    RightTop,
    RightBottom
  }
}

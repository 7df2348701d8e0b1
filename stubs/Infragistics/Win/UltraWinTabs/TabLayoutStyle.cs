// Stand-in for Infragistics.Win.UltraWinTabs.TabLayoutStyle (not served); the WinForms tab control lays its tabs out in one way.
namespace Infragistics.Win.UltraWinTabs
{
  public enum TabLayoutStyle
  {
    SingleRowAutoSize,
    SingleRowCompressed,
    SingleRowFixed,
    SingleRowSizeToFit,
    MultiRowAutoSize,
    MultiRowSizeToFit,
    MultiLine,
    RightAligned
  }
}

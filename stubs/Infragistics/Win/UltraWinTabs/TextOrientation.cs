// Stand-in for Infragistics.Win.UltraWinTabs.TextOrientation (not served): how a tab's text runs.
namespace Infragistics.Win.UltraWinTabs
{
  public enum TextOrientation
  {
    Default,
    Horizontal,
    Vertical
  }
}

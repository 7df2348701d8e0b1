// Stand-in for Infragistics.Win.UltraWinTabControl.ViewStyle (not served); the WinForms tab control draws one style.
namespace Infragistics.Win.UltraWinTabControl
{
  public enum ViewStyle
  {
    Default,
    Standard,
    Office2003,
    Office2007,
    VisualStudio2005
  }
}

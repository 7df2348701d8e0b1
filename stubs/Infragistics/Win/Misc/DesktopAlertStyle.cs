// Stand-in for the Infragistics desktop alert styles (not served); the stand-in alert draws one style.
namespace Infragistics.Win.Misc
{
  public enum DesktopAlertStyle
  {
    Default,
    WindowsLive,
    Office2007
  }
}

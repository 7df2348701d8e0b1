// Stand-in for Infragistics.Win.UltraWinToolbars.FormDisplayStyle (not served); forms keep the system frame.
namespace Infragistics.Win.UltraWinToolbars
{
  public enum FormDisplayStyle
  {
    Default,
    Standard,
    RoundedFormWithSkinnedToolbars,
    RoundedSizable,
    RoundedFixed,
    StandardMdiSupport
  }
}

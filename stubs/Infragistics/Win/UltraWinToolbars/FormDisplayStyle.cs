// Stand-in for Infragistics.Win.UltraWinToolbars.FormDisplayStyle (not served).
namespace Infragistics.Win.UltraWinToolbars
{
  public enum FormDisplayStyle
  {
    Default,
    Standard,
    RoundedSizable,
    RoundedFixed
  }
}

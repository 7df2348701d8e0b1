// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabControlStyle (not served).
namespace Infragistics.Win.UltraWinTabControl
{
  public enum UltraTabControlStyle
  {
    Default,
    Flat,
    VisualStudio2005,
    Wizard
  }
}

// Stand-in for Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler (not served).
namespace Infragistics.Win.UltraWinTabControl
{
  public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);
}

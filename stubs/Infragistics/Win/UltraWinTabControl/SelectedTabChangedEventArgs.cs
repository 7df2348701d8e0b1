// Stand-in for Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs (not served).
using System;

namespace Infragistics.Win.UltraWinTabControl
{
  public class SelectedTabChangedEventArgs : EventArgs
  {
    public SelectedTabChangedEventArgs(UltraTab tab, UltraTab previousSelectedTab)
    {
      Tab = tab;
      PreviousSelectedTab = previousSelectedTab;
    }

    public UltraTab Tab { get; private set; }

    public UltraTab PreviousSelectedTab { get; private set; }
  }
}

// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabPageControl (not served): the WinForms page of one tab.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
  public class UltraTabPageControl : TabPage
  {
    public UltraTabPageControl(UltraTab tab)
    {
      Tab = tab;
      UseVisualStyleBackColor = true;
    }

    public UltraTab Tab { get; private set; }
  }
}

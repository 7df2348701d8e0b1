// Stand-in for Infragistics.Win.Misc.UltraGroupBox (not served): a WinForms group box.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
  public class UltraGroupBox : GroupBox
  {
    public GroupBoxViewStyle ViewStyle { get; set; }
  }
}

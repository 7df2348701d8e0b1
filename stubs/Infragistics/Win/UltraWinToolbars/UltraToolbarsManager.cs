// Stand-in for Infragistics.Win.UltraWinToolbars.UltraToolbarsManager (not served): holds the settings the program
// gives it; the program adds no toolbars, so the form keeps its plain WinForms frame.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
  public class UltraToolbarsManager : Component
  {
    public bool Office2007UICompatibility { get; set; }

    public FormDisplayStyle FormDisplayStyle { get; set; }

    public ContainerControl DockWithinContainer { get; set; }
  }
}

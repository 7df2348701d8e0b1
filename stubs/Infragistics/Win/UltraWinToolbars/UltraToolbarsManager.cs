// Stand-in for Infragistics.Win.UltraWinToolbars.UltraToolbarsManager (not served): it keeps the
// settings and the form it docks into; the program puts no toolbars on it.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
  public class UltraToolbarsManager : System.ComponentModel.Component
  {
    private ContainerControl m_dockWithinContainer;

    public bool Office2007UICompatibility { get; set; }

    public FormDisplayStyle FormDisplayStyle { get; set; }

    // The form (or other container) the toolbars dock into.
    public ContainerControl DockWithinContainer
    {
      get { return m_dockWithinContainer; }
      set { m_dockWithinContainer = value; }
    }
  }
}

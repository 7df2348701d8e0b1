using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A check box that sizes itself to its text.
  /// </summary>
  public class TCheckBox : CheckBox
  {
    public TCheckBox()
    {
      AutoSize = true;
      BackColor = System.Drawing.Color.Transparent;
    }
  }
}

using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A radio button that sizes itself to its text.
  /// </summary>
  public class TRadioButton : RadioButton
  {
    public TRadioButton()
    {
      AutoSize = true;
      BackColor = System.Drawing.Color.Transparent;
    }
  }
}

using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A text box.
  /// </summary>
  public class TTextBox : TextBox
  {
  }
}

using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A label that sizes itself to its text.
  /// </summary>
  public class TLabel : Label
  {
    public TLabel()
    {
      AutoSize = true;
      BackColor = System.Drawing.Color.Transparent;
    }

    public TLabel(string text, int left, int top) : this()
    {
      Text = text;
      Left = left;
      Top = top;
    }
  }
}

using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A framed box with a hint text for the user.
  /// </summary>
  public class TInfoBox : Label
  {
    public TInfoBox()
    {
      BorderStyle = BorderStyle.FixedSingle;
      BackColor = SystemColors.Info;
      ForeColor = SystemColors.InfoText;
      Padding = new Padding(6);
    }

    public TInfoBox(string text, int left, int top, int width, int height) : this()
    {
      Text = text;
      SetBounds(left, top, width, height);
    }
  }
}

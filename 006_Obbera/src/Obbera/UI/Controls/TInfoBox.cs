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

    // An icon in the box (shown as its image at the left).
    public Icon Icon
    {
      get { return m_icon; }
      set
      {
        m_icon = value;
        Image = null == value ? null : value.ToBitmap();
        ImageAlign = ContentAlignment.MiddleLeft;
      }
    }

    private Icon m_icon;

    public TInfoBox(string text, int left, int top, int width, int height) : this()
    {
      Text = text;
      SetBounds(left, top, width, height);
    }
  }
}

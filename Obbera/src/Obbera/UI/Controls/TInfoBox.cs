using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A framed box with a hint text for the user.
  /// </summary>
  public class TInfoBox : Label
  {
    // the box's button (e.g. to configure the instrument); a click on it is the box's Click
    private Button m_button = new Button();

    public TInfoBox()
    {
      BorderStyle = BorderStyle.FixedSingle;
      BackColor = SystemColors.Info;
      ForeColor = SystemColors.InfoText;
      Padding = new Padding(6);
      m_button.AutoSize = true;
      m_button.Visible = false;
      m_button.BackColor = SystemColors.Control;
      m_button.ForeColor = SystemColors.ControlText;
      m_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_button.Click += (sender, e) => OnClick(e);
      Controls.Add(m_button);
      Resize += (sender, e) => m_button.Location = new Point(ClientSize.Width - m_button.Width - 6, ClientSize.Height - m_button.Height - 6);
    }

    public string ButtonText
    {
      get { return m_button.Text; }
      set { m_button.Text = value; }
    }

    public bool ShowButton
    {
      get { return m_button.Visible; }
      set { m_button.Visible = value; }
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

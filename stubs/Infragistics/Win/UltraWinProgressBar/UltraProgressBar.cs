// Stand-in for Infragistics.Win.UltraWinProgressBar.UltraProgressBar (not served): a bar filled from
// Minimum to Value of Maximum, with its text written across it.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
  public class UltraProgressBar : Control
  {
    private int m_maximum = 100;
    private int m_value;
    private readonly Appearance m_fillAppearance = new Appearance();

    public UltraProgressBar()
    {
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
      TextVisible = true;
    }

    public ProgressBarStyle Style { get; set; }

    /// <summary>
    /// Only stored in this stub, so painting never follows the OS theme; in Infragistics this
    /// setting decides whether the bar is drawn with OS themes.
    /// </summary>
    public DefaultableBoolean UseOsThemes { get; set; }

    public bool TextVisible { get; set; }

    public Appearance FillAppearance
    {
      get { return m_fillAppearance; }
    }

    public int Maximum
    {
      get { return m_maximum; }
      set { m_maximum = value; Invalidate(); }
    }

    // A value outside 0..Maximum throws, as the callers expect.
    public int Value
    {
      get { return m_value; }
      set
      {
        if (value < 0 || value > m_maximum)
          throw new System.ArgumentOutOfRangeException("value");
        m_value = value;
        Invalidate();
      }
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
      base.OnTextChanged(e);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle bounds = ClientRectangle;
      e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
      if (m_maximum > 0)
      {
        int width = (int)((long)bounds.Width * m_value / m_maximum);
        using (Brush brush = new SolidBrush(m_fillAppearance.BackColor.IsEmpty ? SystemColors.Highlight : m_fillAppearance.BackColor))
          e.Graphics.FillRectangle(brush, 0, 0, width, bounds.Height);
      }
      e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, bounds.Width - 1, bounds.Height - 1);
      if (TextVisible)
        TextRenderer.DrawText(e.Graphics, Text, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
  }
}

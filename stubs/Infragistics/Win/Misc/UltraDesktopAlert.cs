// Stand-in for Infragistics.Win.Misc.UltraDesktopAlert (not served): shows a small window with a
// caption, a text and an image at the bottom right of the screen; with AutoClose it closes
// itself after AutoCloseDelay ms (unless pinned).
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
  public class UltraDesktopAlert : Component
  {
    private readonly List<Form> m_windows = new List<Form>();

    public UltraDesktopAlert(IContainer container)
    {
      container.Add(this);
    }

    /// <summary>
    /// Style and AnimationStyleShow are stored but never read here; Infragistics draws and animates
    /// the alert window by them.
    /// </summary>
    public DesktopAlertStyle Style { get; set; }
    public AnimationStyle AnimationStyleShow { get; set; }
    public float Opacity { get; set; } = 1f;
    public DefaultableBoolean AutoClose { get; set; }
    public int AutoCloseDelay { get; set; } = 5000;

    public bool HasOpenWindows
    {
      get { return m_windows.Count > 0; }
    }

    public void Show(UltraDesktopAlertShowWindowInfo info)
    {
      Form window = new Form();
      window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      window.ShowInTaskbar = false;
      window.TopMost = true;
      window.Text = info.Caption;
      window.Opacity = Opacity;
      window.StartPosition = FormStartPosition.Manual;
      window.ClientSize = new Size(280, 80);
      Rectangle area = Screen.PrimaryScreen.WorkingArea;
      window.Location = new Point(area.Right - window.Width - 8, area.Bottom - window.Height - 8);
      if (info.Image != null)
        window.Controls.Add(new PictureBox { Image = info.Image, Bounds = new Rectangle(8, 8, 32, 32), SizeMode = PictureBoxSizeMode.Zoom });
      window.Controls.Add(new Label { Text = info.Text, Bounds = new Rectangle(48, 8, 224, 64) });
      window.FormClosed += (s, e) => m_windows.Remove(window);
      if (AutoClose == DefaultableBoolean.True && !info.Pinned)
      {
        Timer timer = new Timer { Interval = AutoCloseDelay };
        timer.Tick += (s, e) => { timer.Dispose(); window.Close(); };
        timer.Start();
      }
      m_windows.Add(window);
      window.Show();
    }
  }
}

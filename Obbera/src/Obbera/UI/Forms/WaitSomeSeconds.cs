/*
 * A small dialog without a control box that counts whole seconds down on a one-second UI timer and
 * closes itself at zero. The timer starts in the constructor, so the count runs from construction,
 * not from showing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Forms
{
  /// <summary>
  /// A small dialog that counts the given seconds down and then closes itself, while the
  /// instrument gets ready.
  /// </summary>
  public class WaitSomeSeconds : Form
  {
    private int m_secondsLeft;
    private Label m_label;
    private Timer m_timer;

    public WaitSomeSeconds(int seconds)
    {
      m_secondsLeft = seconds;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ControlBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(220, 60);
      m_label = new Label();
      m_label.Dock = DockStyle.Fill;
      m_label.TextAlign = ContentAlignment.MiddleCenter;
      Controls.Add(m_label);
      m_timer = new Timer();
      m_timer.Interval = 1000;
      m_timer.Tick += OnTick;
      ShowSeconds();
      m_timer.Start();
    }

    private void OnTick(object sender, EventArgs e)
    {
      m_secondsLeft--;
      // Starting from 3, the label shows 3 s, then 2 s, then 1 s, and the third tick closes the
      // form. A start of 1 or less closes on the first tick.
      if (m_secondsLeft <= 0)
      {
        m_timer.Stop();
        Close();
        return;
      }
      ShowSeconds();
    }

    private void ShowSeconds()
    {
      m_label.Text = m_secondsLeft + " s";
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        m_timer.Dispose();
      base.Dispose(disposing);
    }
  }
}

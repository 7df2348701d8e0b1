using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Forms
{
  /// <summary>
  /// Shown while a module still talks to the instrument and cannot be left: it asks the user to
  /// wait (or to plug the USB cable in again) and closes itself after a second, so the module
  /// looks again.
  /// </summary>
  public class WaitUSBDialog : Form
  {
    private Timer m_timer;

    public WaitUSBDialog()
    {
      ResourceManager rm = new ResourceManager("Obbera.Modul.Instrument.ModulInstrument", GetType().Assembly);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ControlBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(320, 70);
      Label label = new Label();
      label.Dock = DockStyle.Fill;
      label.TextAlign = ContentAlignment.MiddleCenter;
      label.Text = Localize.GetText(rm, "WaitUSB.Text");
      Controls.Add(label);
      m_timer = new Timer();
      m_timer.Interval = 1000;
      m_timer.Tick += (sender, e) => { m_timer.Stop(); Close(); };
      m_timer.Start();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        m_timer.Dispose();
      base.Dispose(disposing);
    }
  }
}

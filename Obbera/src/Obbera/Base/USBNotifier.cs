using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Obbera.Base
{
  /// <summary>
  /// Tells when a device is plugged into or pulled from USB: the devices on the USB bus (as the
  /// system lists them in /sys/bus/usb/devices) are looked at every second; Arrived or Removed is
  /// raised on the UI thread when the set changes. It does not talk to the instruments, so it
  /// never disturbs a module that is reading one.
  /// </summary>
  public class USBNotifier : IDisposable
  {
    private const string USB_DEVICES = "/sys/bus/usb/devices";

    private Timer m_timer;
    private List<string> m_attached;

    public event EventHandler Arrived;
    public event EventHandler Removed;

    public USBNotifier()
    {
      m_attached = Attached();
      m_timer = new Timer();
      m_timer.Interval = 1000;
      m_timer.Tick += OnTick;
      m_timer.Start();
    }

    private static List<string> Attached()
    {
      List<string> attached = new List<string>();
      if (Directory.Exists(USB_DEVICES))
        attached.AddRange(Directory.GetFileSystemEntries(USB_DEVICES));
      return attached;
    }

    private void OnTick(object sender, EventArgs e)
    {
      // an owner that dropped its handlers and the notifier without disposing it: stop looking
      if (Arrived == null && Removed == null)
      {
        Dispose();
        return;
      }
      List<string> attached = Attached();
      bool bArrived = attached.Exists(s => !m_attached.Contains(s));
      bool bRemoved = m_attached.Exists(s => !attached.Contains(s));
      m_attached = attached;
      if (bArrived && Arrived != null)
        Arrived(this, EventArgs.Empty);
      if (bRemoved && Removed != null)
        Removed(this, EventArgs.Empty);
    }

    public void Dispose()
    {
      if (m_timer != null)
      {
        m_timer.Stop();
        m_timer.Dispose();
        m_timer = null;
      }
    }
  }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obbera.Base.Communication;
using Obbera.Communication;

namespace Obbera.Base
{
  /// <summary>
  /// Tells when an instrument is plugged into or pulled from USB. The attached instruments (the
  /// FTDI chips of the first generation, the 2010 family's USB driver) are looked at every
  /// second; Arrived or Removed is raised on the UI thread when the set changes.
  /// </summary>
  public class USBNotifier : IDisposable
  {
    private static readonly int[] s_ftdiProducts = { 2, 13, 16 };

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
      try
      {
        using (FTDIUSB ftdi = new FTDIUSB(false))
        {
          foreach (int iProduct in s_ftdiProducts)
          {
            string[] serials = ftdi.GetSerialNumbers(iProduct, 921600);
            if (serials != null)
              attached.AddRange(serials);
          }
        }
        foreach (Analyzer analyzer in USBDetector.USBAnalyzers())
          attached.Add(analyzer.ProductID + " " + analyzer.SerialNumber);
      }
      catch (DllNotFoundException)
      {
      }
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

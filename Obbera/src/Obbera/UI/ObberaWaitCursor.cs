using System;
using System.Windows.Forms;

namespace Obbera.UI
{
  /// <summary>
  /// Shows the wait cursor until disposed (using-block); with bApplication also on every window
  /// of the program (Application.UseWaitCursor).
  /// </summary>
  public class ObberaWaitCursor : IDisposable
  {
    private readonly Cursor m_previous;
    private readonly bool m_bApplication;

    public ObberaWaitCursor(bool bApplication)
    {
      m_previous = Cursor.Current;
      m_bApplication = bApplication;
      Cursor.Current = Cursors.WaitCursor;
      if (m_bApplication)
        Application.UseWaitCursor = true;
    }

    public void Dispose()
    {
      if (m_bApplication)
        Application.UseWaitCursor = false;
      Cursor.Current = m_previous;
    }
  }
}

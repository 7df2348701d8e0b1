/*
 * Wraps a single OpenFileDialog and exposes only its CheckFileExists, Filter and FileName
 * settings; ShowDialog shows it without an owner window and returns its result.
 */
using System.Windows.Forms;

namespace Obbera.UI.Vista
{
  /// <summary>
  /// The program's dialog for choosing a file to open.
  /// </summary>
  public class VOpenFileDialog
  {
    /// <summary>
    /// One dialog per wrapper, so FileName keeps the last choice between calls.
    /// </summary>
    private readonly OpenFileDialog m_dialog = new OpenFileDialog();

    public bool CheckFileExists
    {
      get { return m_dialog.CheckFileExists; }
      set { m_dialog.CheckFileExists = value; }
    }

    public string Filter
    {
      get { return m_dialog.Filter; }
      set { m_dialog.Filter = value; }
    }

    public string FileName
    {
      get { return m_dialog.FileName; }
      set { m_dialog.FileName = value; }
    }

    public DialogResult ShowDialog()
    {
      return m_dialog.ShowDialog();
    }
  }
}

using System.Windows.Forms;

namespace Obbera.UI
{
  /// <summary>
  /// A plain message box, shown through the same hook as the numbered messages.
  /// </summary>
  public static class TMessageBox
  {
    public static DialogResult Show(string text)
    {
      return Errors.Error.Show(null, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return Errors.Error.Show(null, text, caption, buttons, icon);
    }
  }
}

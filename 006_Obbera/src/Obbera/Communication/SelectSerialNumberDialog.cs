using System.Windows.Forms;

namespace Obbera.Communication
{
  /// <summary> Asks which of several attached instruments (by serial number) to connect to. </summary>
  public class SelectSerialNumberDialog : Form
  {
    private readonly ListBox m_listSerialNumbers = new ListBox();

    public SelectSerialNumberDialog(string[] serialNumbers)
    {
      Text = "Serial number";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new System.Drawing.Size(240, 200);
      m_listSerialNumbers.Items.AddRange(serialNumbers);
      m_listSerialNumbers.SetBounds(10, 10, 220, 140);
      if (serialNumbers.Length > 0)
        m_listSerialNumbers.SelectedIndex = 0;
      Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
      Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      buttonOK.SetBounds(70, 160, 75, 25);
      buttonCancel.SetBounds(155, 160, 75, 25);
      Controls.AddRange(new Control[] { m_listSerialNumbers, buttonOK, buttonCancel });
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
    }

    /// <summary> The index of the chosen serial number; -1 if none is chosen. </summary>
    public int SelectedSerialNumberIndex
    {
      get { return m_listSerialNumbers.SelectedIndex; }
    }
  }
}

using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI.Forms;

namespace Obbera.UI
{
  /// <summary>
  /// Lets the user pick one of the given values (the default chosen at first); the info text
  /// says what to pick, the header is the title. SelectedValue is the choice after OK.
  /// </summary>
  public class SelectFromListDialog : Form
  {
    private ListBox m_list;

    public SelectFromListDialog(string[] values, string strDefault, string strInfo, string strHeader)
    {
      ResourceManager rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);
      Text = strHeader;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      MinimizeBox = false;
      MaximizeBox = false;
      Font = UIDefaults.DialogFont;
      ClientSize = new Size(360, 300);

      Label labelInfo = new Label { Text = strInfo, Location = new Point(10, 10), Size = new Size(340, 40) };
      Controls.Add(labelInfo);
      m_list = new ListBox { Location = new Point(10, 55), Size = new Size(340, 190) };
      m_list.Items.AddRange(values);
      m_list.SelectedItem = strDefault;
      m_list.DoubleClick += new EventHandler(OnOK);
      Controls.Add(m_list);
      AcceptButton = DialogButtons.Add(this, rm, new EventHandler(OnOK));
    }

    public string SelectedValue
    {
      get { return m_list.SelectedItem as string; }
    }

    private void OnOK(object sender, EventArgs e)
    {
      if (m_list.SelectedItem == null)
        return;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}

using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A drop-down list.
  /// </summary>
  public class TComboBox : ComboBox
  {
    public TComboBox()
    {
      DropDownStyle = ComboBoxStyle.DropDownList;
    }
  }
}

using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A box for a whole number between Minimum and Maximum, in the dialog font.
  /// </summary>
  public class TNumericUpDown : NumericUpDown
  {
    public TNumericUpDown()
    {
      Font = UIDefaults.DialogFont;
      DecimalPlaces = 0;
    }
  }
}

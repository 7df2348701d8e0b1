using System.Globalization;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A text box; with Masked set it takes only the keys its mask admits.
  /// </summary>
  public class TTextBox : TextBox
  {
    public enum Mask
    {
      None,
      Number,   // digits
      Float,    // digits, one decimal separator, a leading minus
      String,   // any text
      OneDigitPoint // digits and one decimal separator
    }

    public Mask Masked { get; set; }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
      {
        string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (Masked == Mask.Number)
          e.Handled = true;
        else if (Masked == Mask.Float)
          e.Handled = !((e.KeyChar.ToString() == separator && !Text.Contains(separator)) ||
                        (e.KeyChar == '-' && SelectionStart == 0 && !Text.Contains("-")));
        else if (Masked == Mask.OneDigitPoint)
          e.Handled = !(e.KeyChar.ToString() == separator && !Text.Contains(separator));
      }
      base.OnKeyPress(e);
    }
  }
}

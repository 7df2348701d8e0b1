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
      Decimal,  // digits, one decimal separator
      OneDigitPoint = Decimal
    }

    private string m_strError = string.Empty;
    private ToolTip m_toolTip;

    public Mask Masked { get; set; }

    // Text set by the program is no change of the user's.
    public override string Text
    {
      get { return base.Text; }
      set
      {
        base.Text = value;
        Modified = false;
      }
    }

    // Whether the user changed the text since the program last set it.
    public bool IsDirty()
    {
      return Modified;
    }

    // Why the value was refused (empty: none); shown as the box's tooltip, the box marked.
    public string ErrorString
    {
      get { return m_strError; }
      set
      {
        m_strError = value ?? string.Empty;
        BackColor = m_strError.Length > 0 ? System.Drawing.Color.MistyRose : System.Drawing.SystemColors.Window;
        if (null == m_toolTip)
          m_toolTip = new ToolTip();
        m_toolTip.SetToolTip(this, m_strError);
      }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
      {
        string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (Masked == Mask.Number)
          e.Handled = true;
        else if (Masked == Mask.Float || Masked == Mask.Decimal)
          e.Handled = !((e.KeyChar.ToString() == separator && !Text.Contains(separator)) ||
                        (Masked == Mask.Float && e.KeyChar == '-' && SelectionStart == 0 && !Text.Contains("-")));
      }
      base.OnKeyPress(e);
    }
  }
}

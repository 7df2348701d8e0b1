using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A read-only list of lines "label: value [unit]", the labels in one column and the values in
  /// the next. The list sizes itself to its lines; an empty list has no size.
  /// </summary>
  public class TDisplayList : Panel
  {
    private const int LineSpacing = 4;
    private const int ColumnSpacing = 10;

    public TDisplayList()
    {
      BackColor = Color.Transparent;
      Size = Size.Empty;
    }

    public void AddLine(string label, string value)
    {
      AddLine(label, value, string.Empty);
    }

    public void AddLine(string label, string value, string unit)
    {
      string text = value ?? string.Empty;
      if (!string.IsNullOrEmpty(unit) && text.Length > 0)
        text += " " + unit;
      Controls.Add(new Label { Text = label ?? string.Empty, AutoSize = true, Font = UIDefaults.DialogFont });
      Controls.Add(new Label { Text = text, AutoSize = true, Font = UIDefaults.DialogFont });
      Relayout();
    }

    // Sets the value of the line with that label.
    public void UpdateLine(string label, string value)
    {
      for (int i = 0; i + 1 < Controls.Count; i += 2)
      {
        if (Controls[i].Text == label)
        {
          Controls[i + 1].Text = value ?? string.Empty;
          Relayout();
          return;
        }
      }
    }

    public new void Clear()
    {
      while (Controls.Count > 0)
        Controls[0].Dispose();
      Size = Size.Empty;
    }

    private void Relayout()
    {
      int labelWidth = 0;
      for (int i = 0; i < Controls.Count; i += 2)
        labelWidth = System.Math.Max(labelWidth, Controls[i].PreferredSize.Width);
      int top = 0, width = 0;
      for (int i = 0; i + 1 < Controls.Count; i += 2)
      {
        Control label = Controls[i], value = Controls[i + 1];
        label.Location = new Point(0, top);
        value.Location = new Point(labelWidth + ColumnSpacing, top);
        width = System.Math.Max(width, value.Left + value.PreferredSize.Width);
        top += System.Math.Max(label.PreferredSize.Height, value.PreferredSize.Height) + LineSpacing;
      }
      Size = new Size(width, top);
    }
  }
}

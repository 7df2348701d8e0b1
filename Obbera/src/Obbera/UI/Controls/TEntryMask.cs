/*
 * Builds a form of lines inside a panel that resizes itself to fit. Each line is a label plus one
 * or more named entries. Every AddLine method creates its controls, records them as Entry objects
 * in a new Line, and calls Relayout, which stacks the shown lines and aligns all entries after the
 * widest label. GetValue and SetValue turn each kind of control into one text form, which Fill,
 * Read and Check share: "1"/"0" for check boxes, invariant-culture numbers, short dates, and
 * translation keys. Fill sets entries in every line, hidden or not, while Read and Check only see
 * shown lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A mask of labelled entry lines (text, combo, date, number, check box …), each entry under a
  /// field name. Fill sets the entries from a field list, Read writes them into one, Check tells
  /// whether every mandatory entry is filled and every entry fits its filter. A line with a
  /// visibility group shows (and is read) only while VisibilityGroup is that group. Any edit
  /// raises TextChanged.
  /// </summary>
  public class TEntryMask : Panel
  {
    private const int LineSpacing = 6;
    /// <summary>
    /// Gap in pixels between the label column and the first entry, and between the entries of a
    /// line.
    /// </summary>
    private const int EntrySpacing = 8;

    /// <summary>
    /// One named value of a line. Translate is set only for translation combos, and ReadOnlyLabel
    /// marks a label entry that Fill sets but Read and Check skip.
    /// </summary>
    private class Entry
    {
      public string Name;
      public Control Control;
      public TEntryMaskFilter Filter;
      public bool Mandatory;
      public FieldList Translate;
      public bool ReadOnlyLabel;
    }

    /// <summary>
    /// A label with its entries. An empty Group means the line is always shown.
    /// </summary>
    private class Line
    {
      public string Group;
      public Label Label;
      public List<Entry> Entries = new List<Entry>();
    }

    private readonly List<Line> m_lines = new List<Line>();
    private string m_visibilityGroup = string.Empty;

    public TEntryMask()
    {
      BackColor = Color.Transparent;
      Size = new Size(10, 10);
    }

    // The group whose lines are shown; lines without a group always show.
    public string VisibilityGroup
    {
      get { return m_visibilityGroup; }
      set
      {
        // Null counts as no group, so only lines without a group remain visible. The layout is
        // redone at once.
        m_visibilityGroup = value ?? string.Empty;
        Relayout();
      }
    }

    #region Add lines
    public void AddLineText(string label, string name, int width, int maxLength)
    {
      // The short overload adds an optional line with no filter.
      AddLineText(label, name, width, maxLength, TEntryMaskFilter.FilterNone, false);
    }

    public void AddLineText(string label, string name, int width, int maxLength, TEntryMaskFilter filter, bool mandatory)
    {
      Line line = NewLine(label, string.Empty);
      AddEntry(line, name, CreateTextBox(width, maxLength, filter), filter, mandatory);
      Relayout();
    }

    public void AddLineText2(string label, string name1, int width1, int maxLength1, TEntryMaskFilter filter1, bool mandatory1,
      string name2, int width2, int maxLength2, TEntryMaskFilter filter2, bool mandatory2)
    {
      Line line = NewLine(label, string.Empty);
      AddEntry(line, name1, CreateTextBox(width1, maxLength1, filter1), filter1, mandatory1);
      AddEntry(line, name2, CreateTextBox(width2, maxLength2, filter2), filter2, mandatory2);
      Relayout();
    }

    // A text entry followed by a label whose text is the field labelName (a unit, a limit …).
    public void AddLineTextLabel(string label, string name, int width, int maxLength, TEntryMaskFilter filter, bool mandatory,
      string labelName, int labelWidth)
    {
      Line line = NewLine(label, string.Empty);
      AddEntry(line, name, CreateTextBox(width, maxLength, filter), filter, mandatory);
      // The trailing label is an entry so that Fill can set its text from the field labelName; it
      // is never read back.
      Label labelValue = new Label();
      labelValue.Width = labelWidth;
      labelValue.TextAlign = ContentAlignment.MiddleLeft;
      labelValue.BackColor = Color.Transparent;
      Entry entry = AddEntry(line, labelName, labelValue, TEntryMaskFilter.FilterNone, false);
      entry.ReadOnlyLabel = true;
      Relayout();
    }

    // A text entry followed by a combo of translated values (key: field value, value: text shown).
    public void AddLineTextCombo(string label, string name, int width, int maxLength, TEntryMaskFilter filter, bool mandatory,
      string comboName, int comboWidth, int comboMaxLength, FieldList comboValues)
    {
      Line line = NewLine(label, string.Empty);
      AddEntry(line, name, CreateTextBox(width, maxLength, filter), filter, mandatory);
      AddTranslateCombo(line, comboName, comboWidth, comboValues);
      Relayout();
    }

    public void AddLineMulti(string label, string name, int width, int maxLength, int height)
    {
      Line line = NewLine(label, string.Empty);
      TextBox textBox = CreateTextBox(width, maxLength, TEntryMaskFilter.FilterNone);
      // Multiline is set before Height because a single-line text box keeps a height based on its
      // font.
      textBox.Multiline = true;
      textBox.ScrollBars = ScrollBars.Vertical;
      textBox.Height = height;
      AddEntry(line, name, textBox, TEntryMaskFilter.FilterNone, false);
      Relayout();
    }

    // A combo of the given texts; editable lets the user type a text that is not in the list.
    public void AddLineCombo(string label, string name, int width, int maxLength, IEnumerable values, bool editable)
    {
      Line line = NewLine(label, string.Empty);
      ComboBox combo = new ComboBox();
      combo.Width = width;
      // An editable combo reads back whatever text is typed. A list-only combo reads the chosen
      // item's text, or empty text when nothing is chosen.
      combo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
      if (editable)
        combo.MaxLength = maxLength;
      if (null != values)
      {
        foreach (object value in values)
          combo.Items.Add(Convert.ToString(value));
      }
      // Both events are wired because typing into an editable combo changes its Text without
      // changing the selected index.
      combo.TextChanged += OnEntryChanged;
      combo.SelectedIndexChanged += OnEntryChanged;
      AddEntry(line, name, combo, TEntryMaskFilter.FilterNone, false);
      Relayout();
    }

    // A combo that shows the values of the list and reads as the chosen field's name.
    public void AddLineComboTranslate(string label, string name, int width, int maxLength, FieldList values, string visibilityGroup)
    {
      // Only this overload puts a line into a visibility group.
      Line line = NewLine(label, visibilityGroup);
      AddTranslateCombo(line, name, width, values);
      Relayout();
    }

    public void AddLineComboTranslate(string label, string name, int width, int maxLength, FieldList values, TEntryMaskFilter filter)
    {
      AddLineComboTranslate(label, name, width, maxLength, values, string.Empty);
    }

    public void AddLineNumericUpDown(string label, string name, int width, int minimum, int maximum)
    {
      AddLineNumericUpDown(label, name, width, minimum, maximum, true);
    }

    public void AddLineNumericUpDown(string label, string name, int width, int minimum, int maximum, bool enabled)
    {
      Line line = NewLine(label, string.Empty);
      NumericUpDown numeric = new NumericUpDown();
      numeric.Width = width;
      numeric.Minimum = minimum;
      numeric.Maximum = maximum;
      numeric.Enabled = enabled;
      numeric.ValueChanged += OnEntryChanged;
      AddEntry(line, name, numeric, TEntryMaskFilter.Integer, false);
      Relayout();
    }

    // A date; its check box off means no date (an empty field).
    public void AddLineDate(string label, string name, int width)
    {
      Line line = NewLine(label, string.Empty);
      DateTimePicker picker = new DateTimePicker();
      picker.Width = width;
      picker.Format = DateTimePickerFormat.Short;
      picker.ShowCheckBox = true;
      // A new date starts unchecked, so an unfilled mask reads the date as empty.
      picker.Checked = false;
      picker.ValueChanged += OnEntryChanged;
      AddEntry(line, name, picker, TEntryMaskFilter.FilterNone, false);
      Relayout();
    }

    // A check box ("1" checked, "0" not); while it is checked (disableWhenChecked) or unchecked
    // (else), the entries named in dependent are disabled.
    public void AddLineCheckBox(string label, string name, int width, string[] dependent, bool disableWhenChecked)
    {
      Line line = NewLine(label, string.Empty);
      CheckBox checkBox = new CheckBox();
      checkBox.Width = width;
      checkBox.BackColor = Color.Transparent;
      checkBox.CheckedChanged += OnEntryChanged;
      if (null != dependent && dependent.Length > 0)
      {
        // The dependent entries are looked up by name, ignoring case, on every change of the box,
        // so entries added after this line are found too. Their enabled state is set only when the
        // check changes, not when the line is added. A Fill that changes the box therefore updates
        // them as well.
        checkBox.CheckedChanged += delegate
        {
          foreach (Entry entry in AllEntries())
          {
            if (Array.Exists(dependent, d => string.Equals(d, entry.Name, StringComparison.OrdinalIgnoreCase)))
              entry.Control.Enabled = (checkBox.Checked != disableWhenChecked);
          }
        };
      }
      AddEntry(line, name, checkBox, TEntryMaskFilter.FilterNone, false);
      Relayout();
    }
    #endregion

    #region Fill, Read, Check, Clear
    // Sets every entry whose name the list holds.
    public void Fill(FieldList fields)
    {
      foreach (Entry entry in AllEntries())
      {
        // Entries whose name is not in the list keep their current value.
        if (fields.IsAvailable(entry.Name))
          SetValue(entry, fields.GetField(entry.Name));
      }
    }

    // Writes the entries of the shown lines into the list.
    public void Read(FieldList fields)
    {
      foreach (Line line in m_lines)
      {
        // Hidden lines are skipped, so their fields in the list keep whatever value they already
        // had.
        if (!IsShown(line))
          continue;
        foreach (Entry entry in line.Entries)
        {
          // Label entries only display a value and are never written back.
          if (!entry.ReadOnlyLabel)
            fields.SetField(entry.Name, GetValue(entry));
        }
      }
    }

    // False (and the entry gets the focus) when a shown mandatory entry is empty or an entry does
    // not fit its filter.
    public bool Check()
    {
      foreach (Line line in m_lines)
      {
        if (!IsShown(line))
          continue;
        foreach (Entry entry in line.Entries)
        {
          // Disabled entries, such as those a check box turned off, are neither required nor
          // filtered.
          if (entry.ReadOnlyLabel || !entry.Control.Enabled)
            continue;
          string value = GetValue(entry);
          // Mandatory means non-blank after trimming. A blank optional entry passes every filter,
          // because Fits accepts empty text.
          if ((entry.Mandatory && value.Trim().Length == 0) || !Fits(entry.Filter, value))
          {
            // Only the first failing entry, in line order, gets the focus.
            entry.Control.Focus();
            return false;
          }
        }
      }
      return true;
    }

    public void Clear()
    {
      foreach (Line line in m_lines)
      {
        // Disposes every control and forgets the lines, leaving an empty 10 by 10 mask after
        // Relayout.
        line.Label.Dispose();
        foreach (Entry entry in line.Entries)
          entry.Control.Dispose();
      }
      m_lines.Clear();
      Controls.Clear();
      Relayout();
    }

    internal static bool Fits(TEntryMaskFilter filter, string value)
    {
      if (value.Length == 0)
        return true;
      switch (filter)
      {
        case TEntryMaskFilter.FilterDigit:
          // Only digits are allowed, with spaces around them. After trimming, TrimStart of all
          // digits must leave nothing: " 042 " fits, "4a" does not.
          return value.Trim().Length > 0 && value.Trim().TrimStart('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').Length == 0;
        case TEntryMaskFilter.Integer:
          // a whole number, also as a page fills it with a zero fraction ("62.0")
          decimal l;
          // A comma is read as the decimal point and a leading sign is allowed. "62,0" and "62.0"
          // fit as 62; "62.5" fails because it is not whole.
          return decimal.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Integer | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out l)
            && l == decimal.Truncate(l);
        case TEntryMaskFilter.FilterDigitPoint:
          double d;
          // Any double fits, with comma or point as the separator and an exponent allowed, e.g.
          // "1,5e3" is 1500.
          return double.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        case TEntryMaskFilter.FilterEMail:
          int at = value.IndexOf('@');
          // Checks only for an '@' with text on both sides and no space anywhere: "a@b" fits, but
          // "@b", "a@" and "a @b" do not.
          return at > 0 && at < value.Length - 1 && value.IndexOf(' ') < 0;
        case TEntryMaskFilter.FilterPhoneNumber:
          foreach (char c in value)
          {
            // Digits plus space, +, -, /, parentheses and dot are allowed; any other character,
            // letters included, fails.
            if (!char.IsDigit(c) && " +-/().".IndexOf(c) < 0)
              return false;
          }
          return true;
        case TEntryMaskFilter.Alphanumeric:
          foreach (char c in value)
          {
            // char.IsLetterOrDigit accepts letters of any script but rejects spaces and
            // punctuation.
            if (!char.IsLetterOrDigit(c))
              return false;
          }
          return true;
      }
      // Any other filter, FilterNone included, accepts all text.
      return true;
    }
    #endregion

    #region Entries
    /// <summary>
    /// A combo item pairing the stored key with the shown text; ToString gives the combo its
    /// display text.
    /// </summary>
    private class TranslateItem
    {
      public string Key;
      public string Text;

      public override string ToString()
      {
        return Text;
      }
    }

    private void AddTranslateCombo(Line line, string name, int width, FieldList values)
    {
      ComboBox combo = new ComboBox();
      combo.Width = width;
      combo.DropDownStyle = ComboBoxStyle.DropDownList;
      if (null != values)
      {
        // Items keep the list's order, each keyed by a field name and shown as that field's value.
        for (int i = 0; i < values.Count; i++)
          combo.Items.Add(new TranslateItem { Key = values.GetFieldName(i), Text = values.GetField(i) });
      }
      combo.SelectedIndexChanged += OnEntryChanged;
      Entry entry = AddEntry(line, name, combo, TEntryMaskFilter.FilterNone, false);
      entry.Translate = values;
    }

    private TextBox CreateTextBox(int width, int maxLength, TEntryMaskFilter filter)
    {
      TextBox textBox = new TextBox();
      textBox.Width = width;
      if (maxLength > 0)
        textBox.MaxLength = maxLength;
      textBox.TextChanged += OnEntryChanged;
      if (filter == TEntryMaskFilter.FilterDigit)
        textBox.KeyPress += (sender, e) => e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar);
      return textBox;
    }

    private Line NewLine(string label, string group)
    {
      Line line = new Line();
      line.Group = group ?? string.Empty;
      line.Label = new Label();
      line.Label.Text = label;
      line.Label.AutoSize = true;
      line.Label.BackColor = Color.Transparent;
      // The label joins the panel at once; Relayout sets its position later.
      Controls.Add(line.Label);
      m_lines.Add(line);
      return line;
    }

    private Entry AddEntry(Line line, string name, Control control, TEntryMaskFilter filter, bool mandatory)
    {
      Entry entry = new Entry { Name = name, Control = control, Filter = filter, Mandatory = mandatory };
      line.Entries.Add(entry);
      Controls.Add(control);
      return entry;
    }

    private IEnumerable<Entry> AllEntries()
    {
      foreach (Line line in m_lines)
      {
        foreach (Entry entry in line.Entries)
          yield return entry;
      }
    }

    private bool IsShown(Line line)
    {
      // A line with a group shows only while VisibilityGroup equals that group exactly, case
      // included.
      return line.Group.Length == 0 || line.Group == m_visibilityGroup;
    }

    private static string GetValue(Entry entry)
    {
      Control control = entry.Control;
      // The typed controls are tested first. Only a combo made by AddTranslateCombo has Translate
      // set, so the cast to ComboBox below holds.
      if (control is CheckBox)
        return ((CheckBox)control).Checked ? "1" : "0";
      if (control is NumericUpDown)
        return ((NumericUpDown)control).Value.ToString(CultureInfo.InvariantCulture);
      if (control is DateTimePicker)
      {
        DateTimePicker picker = (DateTimePicker)control;
        // A checked date reads as the short date in Localize.Location, the same culture SetValue
        // parses with.
        return picker.Checked ? picker.Value.ToString("d", Localize.Location) : string.Empty;
      }
      if (null != entry.Translate)
      {
        TranslateItem item = ((ComboBox)control).SelectedItem as TranslateItem;
        return null == item ? string.Empty : item.Key;
      }
      return control.Text;
    }

    private static void SetValue(Entry entry, string value)
    {
      Control control = entry.Control;
      if (control is CheckBox)
      {
        ((CheckBox)control).Checked = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
      }
      else if (control is NumericUpDown)
      {
        NumericUpDown numeric = (NumericUpDown)control;
        decimal number;
        // The value is parsed in invariant culture first, then in Localize.Location, and clamped
        // to the control's range: 150 into 0..100 gives 100. Text that parses in neither culture
        // leaves the value unchanged.
        if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number)
          || decimal.TryParse(value, NumberStyles.Number, Localize.Location, out number))
          numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, number));
      }
      else if (control is DateTimePicker)
      {
        DateTimePicker picker = (DateTimePicker)control;
        DateTime date;
        // Empty or unparsable text unchecks the picker, so it reads back as empty.
        if (DateTime.TryParse(value, Localize.Location, DateTimeStyles.None, out date))
        {
          picker.Value = date;
          picker.Checked = true;
        }
        else
        {
          picker.Checked = false;
        }
      }
      else if (null != entry.Translate)
      {
        ComboBox combo = (ComboBox)control;
        int index = -1;
        for (int i = 0; i < combo.Items.Count; i++)
        {
          // Keys compare exactly, case included. No match leaves the index at -1, which clears the
          // selection.
          if (((TranslateItem)combo.Items[i]).Key == value)
          {
            index = i;
            break;
          }
        }
        combo.SelectedIndex = index;
      }
      else
      {
        control.Text = value;
      }
    }

    private void OnEntryChanged(object sender, EventArgs e)
    {
      // Every entry change is raised as the mask's own TextChanged, so one handler on the mask
      // hears all edits.
      OnTextChanged(EventArgs.Empty);
    }

    // Lines one below the other: labels in the first column, entries after them.
    private void Relayout()
    {
      // All labels count, hidden ones too, so entries keep the same column when the visibility
      // group changes.
      int labelWidth = 0;
      foreach (Line line in m_lines)
        labelWidth = Math.Max(labelWidth, line.Label.PreferredWidth);
      int top = 0;
      int right = 0;
      foreach (Line line in m_lines)
      {
        bool shown = IsShown(line);
        line.Label.Visible = shown;
        int height = line.Label.PreferredHeight;
        int left = labelWidth + EntrySpacing;
        foreach (Entry entry in line.Entries)
        {
          entry.Control.Visible = shown;
          // Entries of hidden lines are still positioned, at the top of the next shown line, but
          // they take no height.
          entry.Control.Location = new Point(left, top);
          left = entry.Control.Right + EntrySpacing;
          height = Math.Max(height, entry.Control.Height);
        }
        if (!shown)
          continue;
        // The label sits 3 pixels below the line's top.
        line.Label.Location = new Point(0, top + 3);
        right = Math.Max(right, left);
        // A line is as tall as the tallest of its label and entries. Example: a 13-pixel label
        // beside a 20-pixel text box moves top down by 20 + 6 = 26.
        top += height + LineSpacing;
      }
      // The mask sizes itself to its content, never smaller than 10 by 10. The width includes the
      // gap left after each line's last entry.
      Size = new Size(Math.Max(right, 10), Math.Max(top, 10));
    }
    #endregion
  }
}

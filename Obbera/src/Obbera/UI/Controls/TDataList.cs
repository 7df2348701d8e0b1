/*
 * Turns the first table of a DataSet into list rows. Each item keeps its DataRow in Tag, so
 * selection and SetSelection can read back all of the row's fields. Fill rebuilds every item
 * whenever the data, the sort column or the sort direction changes: it sorts a copy of the rows
 * with Compare and formats each cell with GetText. ApplyWidths runs after each AddColumn, whenever
 * Preferences is set, and on resize while no preferences are stored. A stored width list is used
 * only when its count matches the number of columns, so all columns should be added before the
 * preferences take effect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A list of database rows: one column per AddColumn, bound to a field of the rows; DataSet
  /// fills it from the first table. A column width below zero is a share of the list's width in
  /// percent, zero hides the column (it is still there, so sub-item indices follow the
  /// AddColumn order). Values of a column with a translation list show the translated text; date
  /// columns show in their TDateFormat. Clicking a header sorts by that column; OrderColumn is
  /// the initial sort. Preferences keeps the widths the user set. Selecting rows raises
  /// selectionEvent with the fields of the focused row; Enter/double click raise viewEvent, Del
  /// deleteEvent, Ins newEvent, F2 changeEvent.
  /// </summary>
  public class TDataList : ListView
  {
    /// <summary>
    /// Settings of one column, kept at the same index as its header in Columns.
    /// </summary>
    private class Column
    {
      public string Field;
      public int Width;
      public TColumnOrder Order;
      public TDateFormat DateFormat;
      public FieldList Translate;
    }

    /// <summary>
    /// Index i here is header Columns[i] and sub-item i of every item.
    /// </summary>
    private readonly List<Column> m_columns = new List<Column>();
    private DataSet m_dataSet;
    private string m_orderColumn = string.Empty;
    private bool m_descending;
    /// <summary>
    /// The width string last set through Preferences. The getter reports the current header widths
    /// instead.
    /// </summary>
    private string m_preferences = string.Empty;

    public event TDataListSelectionEventHandler selectionEvent;
    public event EventHandler viewEvent;
    public event EventHandler newEvent;
    public event EventHandler deleteEvent;
    public event EventHandler changeEvent;

    public TDataList()
    {
      View = View.Details;
      FullRowSelect = true;
      GridLines = true;
      HideSelection = false;
      MultiSelect = false;
      Font = UIDefaults.DialogFont;
    }

    #region Columns

    public void AddColumn(ResourceManager rm, string name, int width, string field, TColumnOrder order)
    {
      AddColumn(rm, name, width, field, order, TDateFormat.Standard, null);
    }

    public void AddColumn(ResourceManager rm, string name, int width, string field, TColumnOrder order, TDateFormat dateFormat)
    {
      AddColumn(rm, name, width, field, order, dateFormat, null);
    }

    public void AddColumn(ResourceManager rm, string name, int width, string field, TColumnOrder order, FieldList translate)
    {
      AddColumn(rm, name, width, field, order, TDateFormat.Standard, translate);
    }

    private void AddColumn(ResourceManager rm, string name, int width, string field, TColumnOrder order, TDateFormat dateFormat, FieldList translate)
    {
      // A hidden column gets width 0, and ApplyWidths keeps it at 0 whatever the preferences say.
      if (order == TColumnOrder.Hidden)
        width = 0;
      m_columns.Add(new Column { Field = field, Width = width, Order = order, DateFormat = dateFormat, Translate = translate });
      // The header starts at width 0. ApplyWidths then sets its width and re-sets the widths of
      // all earlier columns as well.
      Columns.Add(Localize.GetText(rm, "Column." + name + ".Text"), 0);
      ApplyWidths();
    }

    // The field whose column sorts the list.
    public string OrderColumn
    {
      get { return m_orderColumn; }
      set
      {
        // A new sort column always starts ascending, and the list refills at once.
        m_orderColumn = value ?? string.Empty;
        m_descending = false;
        Fill();
      }
    }

    // The column widths the user set, '$'-separated (empty: the widths given to AddColumn).
    public string Preferences
    {
      get
      {
        // Before any column exists, the getter returns the stored string unchanged.
        if (Columns.Count == 0)
          return m_preferences;
        string[] widths = new string[Columns.Count];
        for (int i = 0; i < Columns.Count; i++)
          widths[i] = Columns[i].Width.ToString(CultureInfo.InvariantCulture);
        return string.Join("$", widths);
      }
      set
      {
        m_preferences = value ?? string.Empty;
        ApplyWidths();
      }
    }

    private void ApplyWidths()
    {
      string[] widths = m_preferences.Split('$');
      for (int i = 0; i < m_columns.Count; i++)
      {
        int width = m_columns[i].Width;
        int preferred;
        // A stored width wins only when the column is visible, the stored list has exactly one
        // entry per column, and that entry is a positive integer. Example: "120$0$80" for three
        // columns gives widths 120, the second column's own width, and 80. Otherwise a negative
        // width is a percentage of the client width, at least 20 pixels: −25 on a 400-pixel list
        // gives 100.
        if (width != 0 && widths.Length == m_columns.Count && int.TryParse(widths[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out preferred) && preferred > 0)
          width = preferred;
        else if (width < 0)
          width = Math.Max(20, ClientSize.Width * -width / 100);
        Columns[i].Width = width;
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Percentage widths follow the list's size only while no preferences are stored.
      if (m_preferences.Length == 0)
        ApplyWidths();
    }

    #endregion

    #region Data

    public DataSet DataSet
    {
      get { return m_dataSet; }
      set
      {
        m_dataSet = value;
        Fill();
      }
    }

    private DataTable Table
    {
      // Null when there is no data set or it has no table; Fill then leaves the list empty.
      get { return (null == m_dataSet || m_dataSet.Tables.Count == 0) ? null : m_dataSet.Tables[0]; }
    }

    private void Fill()
    {
      BeginUpdate();
      Items.Clear();
      DataTable table = Table;
      if (null != table)
      {
        // The rows are copied into a list so they can be sorted without touching the table.
        List<DataRow> rows = new List<DataRow>();
        foreach (DataRow row in table.Rows)
          rows.Add(row);
        Column order = m_columns.Find(c => string.Equals(c.Field, m_orderColumn, StringComparison.OrdinalIgnoreCase));
        // Rows are sorted only when the order field names one of this list's columns, that column
        // is sortable, and the table has the field. Otherwise the rows keep the table's order.
        if (null != order && order.Order != TColumnOrder.cNoSort && table.Columns.Contains(order.Field))
        {
          rows.Sort((a, b) => Compare(order, a[order.Field], b[order.Field]));
          // Descending is the ascending order reversed, so empty values, which sort first, end up
          // last.
          if (m_descending)
            rows.Reverse();
        }
        foreach (DataRow row in rows)
        {
          // The first column's text becomes the item's own text and the others become sub-items,
          // matching the header indices. With no columns, each item has empty text.
          ListViewItem item = new ListViewItem(GetText(m_columns.Count > 0 ? m_columns[0] : null, row));
          item.Tag = row;
          for (int i = 1; i < m_columns.Count; i++)
            item.SubItems.Add(GetText(m_columns[i], row));
          Items.Add(item);
        }
      }
      EndUpdate();
    }

    private static int Compare(Column column, object a, object b)
    {
      // Null and DBNull sort before every value and count as equal to each other.
      bool nullA = null == a || a is DBNull, nullB = null == b || b is DBNull;
      if (nullA || nullB)
        return nullA == nullB ? 0 : (nullA ? -1 : 1);
      // Numeric and time columns compare as doubles when both values parse in invariant culture,
      // so "9" comes before "10". If either value fails to parse, the comparison falls through to
      // text.
      if (column.Order == TColumnOrder.cSortNum || column.Order == TColumnOrder.TimeInThousands)
      {
        double x, y;
        if (double.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
          && double.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
          return x.CompareTo(y);
      }
      if (column.Order == TColumnOrder.DateTime)
      {
        DateTime x, y;
        if (TryDate(a, out x) && TryDate(b, out y))
          return x.CompareTo(y);
      }
      // As text, the comparison ignores case in the current culture, so here "10" sorts before
      // "9".
      return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.CurrentCultureIgnoreCase);
    }

    private static bool TryDate(object value, out DateTime date)
    {
      // A DateTime value is used directly. Text is tried in invariant culture first, then in
      // Localize.Location.
      if (value is DateTime)
      {
        date = (DateTime)value;
        return true;
      }
      string text = Convert.ToString(value, CultureInfo.InvariantCulture);
      return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
        || DateTime.TryParse(text, Localize.Location, DateTimeStyles.None, out date);
    }

    private static string GetText(Column column, DataRow row)
    {
      // A column missing from the table, or a DBNull value, gives an empty cell.
      if (null == column || !row.Table.Columns.Contains(column.Field) || row[column.Field] is DBNull)
        return string.Empty;
      object value = row[column.Field];
      string text = Convert.ToString(value, CultureInfo.InvariantCulture);
      DateTime date;
      // A date column's value that parses is shown in Localize.Location: "d" is the short date,
      // "g" the date with hours and minutes, and "G" adds seconds. A value that does not parse
      // falls through to translation and then to the raw text.
      if (column.Order == TColumnOrder.DateTime && TryDate(value, out date))
      {
        switch (column.DateFormat)
        {
          case TDateFormat.WithoutTime:
            return date.ToString("d", Localize.Location);
          case TDateFormat.WithoutSeconds:
            return date.ToString("g", Localize.Location);
          default:
            return date.ToString("G", Localize.Location);
        }
      }
      // The raw text is looked up as a field name in the translation list; a value without an
      // entry shows as it is.
      if (null != column.Translate && column.Translate.IsAvailable(text))
        return column.Translate.GetField(text);
      return text;
    }

    // The fields of a shown row, by the names of the data set's columns; a shown column gives the
    // text the row shows (which its owner may have rewritten, e.g. "yes" for a form).
    private FieldList GetFields(ListViewItem item)
    {
      FieldList fields = new FieldList();
      DataRow row = null == item ? null : item.Tag as DataRow;
      if (null != row)
      {
        // Fields that no list column shows keep the row's raw value, with DBNull turned into empty
        // text.
        foreach (DataColumn column in row.Table.Columns)
          fields.AddField(column.ColumnName, row[column] is DBNull ? string.Empty : Convert.ToString(row[column], CultureInfo.InvariantCulture));
        // List columns beyond the item's sub-items add nothing.
        for (int i = 0; i < m_columns.Count && i < item.SubItems.Count; i++)
          fields.AddField(m_columns[i].Field, item.SubItems[i].Text);
      }
      return fields;
    }

    // Selects (and shows) the first row whose field holds the value.
    public void SetSelection(string field, string value)
    {
      foreach (ListViewItem item in Items)
      {
        // Shown columns compare against their displayed text, so a translated column has to be
        // searched by its shown text.
        if (GetFields(item).GetField(field) == value)
        {
          item.Selected = true;
          item.Focused = true;
          item.EnsureVisible();
          return;
        }
      }
    }

    #endregion

    #region Events

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      // The focused item is reported when it is selected, otherwise the first selected item. With
      // nothing selected, the handlers get an empty field list.
      ListViewItem item = SelectedItems.Count == 0 ? null : (null != FocusedItem && FocusedItem.Selected ? FocusedItem : SelectedItems[0]);
      if (null != selectionEvent)
        selectionEvent(this, new TDataListSelectionEventArgs(GetFields(item)));
    }

    protected override void OnColumnClick(ColumnClickEventArgs e)
    {
      base.OnColumnClick(e);
      // e.Column indexes m_columns directly, which works because every header was added through
      // AddColumn.
      Column column = m_columns[e.Column];
      if (column.Order == TColumnOrder.cNoSort || column.Order == TColumnOrder.Hidden)
        return;
      // Clicking the current sort column flips its direction, while clicking another column sorts
      // by it ascending. Example: clicking A sorts ascending, clicking A again sorts descending,
      // and a third click sorts ascending again.
      bool descending = string.Equals(column.Field, m_orderColumn, StringComparison.OrdinalIgnoreCase) && !m_descending;
      m_orderColumn = column.Field;
      m_descending = descending;
      Fill();
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      // Like Enter, a double click raises viewEvent only while a row is selected.
      if (null != viewEvent && SelectedItems.Count > 0)
        viewEvent(this, EventArgs.Empty);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      EventHandler handler = null;
      switch (e.KeyCode)
      {
        case Keys.Enter: handler = SelectedItems.Count > 0 ? viewEvent : null; break;
        case Keys.Delete: handler = SelectedItems.Count > 0 ? deleteEvent : null; break;
        // Insert raises newEvent even with nothing selected; the other keys need a selected row.
        case Keys.Insert: handler = newEvent; break;
        case Keys.F2: handler = SelectedItems.Count > 0 ? changeEvent : null; break;
      }
      if (null != handler)
      {
        handler(this, EventArgs.Empty);
        // Handled is set only when a handler ran, so every other key keeps its normal effect.
        e.Handled = true;
      }
    }

    #endregion
  }
}

/*
 * Keeps records of controls, each tied to a column, a row and a dock style, and hosts them as
 * child controls of the list view over the matching cells. PlaceControls recomputes every position
 * and runs after each add, each resize, each column-width change and each paint message. A record
 * whose row or column does not exist yet is hidden, not removed, and the control shows again once
 * that cell exists. Each cell holds at most one control, because adding a control first removes
 * the one already in that cell.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A details list view that can hold a control (e.g. a combo box) in a cell: the control is
  /// placed over the cell of its column and row and follows it when the list scrolls or resizes.
  /// </summary>
  public class ListViewEx : ListView
  {
    private class EmbeddedControl
    {
      public Control Control;
      public int Column;
      public int Row;
      public DockStyle Dock;
    }

    private readonly List<EmbeddedControl> m_embeddedControls = new List<EmbeddedControl>();

    public ListViewEx()
    {
      View = View.Details;
    }

    public void AddEmbeddedControl(Control control, int column, int row, DockStyle dock)
    {
      RemoveEmbeddedControl(GetEmbeddedControl(column, row));
      m_embeddedControls.Add(new EmbeddedControl { Control = control, Column = column, Row = row, Dock = dock });
      Controls.Add(control);
      PlaceControls();
    }

    public Control GetEmbeddedControl(int column, int row)
    {
      EmbeddedControl embedded = m_embeddedControls.Find(c => c.Column == column && c.Row == row);
      return null == embedded ? null : embedded.Control;
    }

    public void RemoveEmbeddedControl(Control control)
    {
      if (null == control)
        return;
      // RemoveAll drops every record of this control, even if it was placed in more than one cell.
      m_embeddedControls.RemoveAll(c => c.Control == control);
      Controls.Remove(control);
    }

    private void PlaceControls()
    {
      foreach (EmbeddedControl embedded in m_embeddedControls)
      {
        if (embedded.Row >= Items.Count || embedded.Column >= Columns.Count)
        {
          embedded.Control.Visible = false;
          continue;
        }
        // The cell's left edge is the item's left edge plus the widths of all columns before it.
        // Example: columns 100 and 80 pixels wide put column 2 at the item's left edge + 180.
        Rectangle bounds = Items[embedded.Row].Bounds;
        int left = bounds.Left;
        for (int i = 0; i < embedded.Column; i++)
          left += Columns[i].Width;
        Rectangle cell = new Rectangle(left, bounds.Top, Columns[embedded.Column].Width, bounds.Height);
        if (embedded.Dock != DockStyle.Fill)
          cell.Size = new Size(System.Math.Min(cell.Width, embedded.Control.Width), System.Math.Min(cell.Height, embedded.Control.Height));
        embedded.Control.Bounds = cell;
        embedded.Control.Visible = true;
      }
    }

    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize(e);
      PlaceControls();
    }

    protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
    {
      base.OnColumnWidthChanged(e);
      PlaceControls();
    }

    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      // WM_PAINT: the rows may have scrolled.
      if (m.Msg == 0x000F)
        PlaceControls();
    }
  }
}

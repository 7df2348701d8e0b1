/*
 * A modal search over all customer systems. The constructor loads every system joined to its
 * customer once into m_systems, and each change of the search text rebuilds the shown list from
 * that table without querying the database again. Picking a row stores its SystemID and enables
 * OK. OK, the list's view event or Enter close the dialog with DialogResult.OK, but only while a
 * SystemID is stored, and every new filter clears it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DalmeRex;
using ElnoRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.UI.Forms
{
  /// <summary>
  /// Finds a location (a customer's heating system) in the database: the user types part of a
  /// customer name, customer or system ID, identifier, street or city, picks a row and confirms
  /// with OK; SelectedSystemID is then that system's key (empty otherwise).
  /// </summary>
  public class SearchLocationDialog : Form
  {
    private readonly ResourceManager m_rm;
    private readonly DataTable m_systems;
    private readonly TextBox m_textSearch;
    private readonly TDataList m_dataList;
    private readonly TButtonX m_buttonOK;
    private string m_strSelectedSystemID = string.Empty;

    public SearchLocationDialog(Database database, ProgramType programType, bool bMultiSelect, SearchLocationType searchType, bool bNewAllowed)
    {
      m_rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);
      // Loaded once; all later filtering works only on this in-memory table, so systems added
      // while the dialog is open do not appear.
      m_systems = database.FillDataSet("SELECT System.SystemID, System.SystemIDShown, System.Identifier, Customer.CustomerIDShown, Customer.LastName, Customer.FirstName, System.Street, System.City "
        + "FROM Customer, System WHERE Customer.CustomerID = System.CustomerID").Tables[0];

      Text = Localize.GetText(m_rm, "SearchLocation.Title");
      FormBorderStyle = FormBorderStyle.Sizable;
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      MinimizeBox = false;
      Font = UIDefaults.DialogFont;
      ClientSize = new Size(640, 400);

      Label labelSearch = new Label { Text = Localize.GetText(m_rm, "SearchLocation.Search"), AutoSize = true, Location = new Point(10, 14) };
      Controls.Add(labelSearch);
      m_textSearch = new TextBox { Location = new Point(labelSearch.Right + 10, 10), Width = 250 };
      m_textSearch.TextChanged += new EventHandler(OnSearchTextChanged);
      Controls.Add(m_textSearch);

      m_dataList = new TDataList();
      m_dataList.MultiSelect = bMultiSelect;
      m_dataList.SetBounds(10, 40, ClientSize.Width - 20, ClientSize.Height - 90);
      m_dataList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_dataList.AddColumn(m_rm, "SystemIDShown", -15, "SystemIDShown", TColumnOrder.cSortNum);
      m_dataList.AddColumn(m_rm, "Identifier", -20, "Identifier", TColumnOrder.String);
      m_dataList.AddColumn(m_rm, "CustomerIDShown", -15, "CustomerIDShown", TColumnOrder.cSortNum);
      m_dataList.AddColumn(m_rm, "LastName", -20, "LastName", TColumnOrder.String);
      m_dataList.AddColumn(m_rm, "Street", -15, "Street", TColumnOrder.String);
      m_dataList.AddColumn(m_rm, "City", -14, "City", TColumnOrder.String);
      m_dataList.OrderColumn = "SystemIDShown";
      m_dataList.selectionEvent += new TDataListSelectionEventHandler(OnSelectionChanged);
      m_dataList.viewEvent += new EventHandler(OnOK);
      Controls.Add(m_dataList);

      m_buttonOK = DialogButtons.Add(this, m_rm, new EventHandler(OnOK));
      m_buttonOK.Enabled = false;
      AcceptButton = m_buttonOK;

      // Must come last, because Filter uses both the list and the OK button; with the empty search
      // text it shows every system.
      Filter();
    }

    // The key (SystemID) of the chosen system.
    public string SelectedSystemID
    {
      get { return m_strSelectedSystemID; }
    }

    private void Filter()
    {
      string search = m_textSearch.Text.Trim();
      // Clone copies the columns but no rows, so the filtered table keeps the schema, including
      // the hidden SystemID that the selection handler reads.
      DataTable table = m_systems.Clone();
      foreach (DataRow row in m_systems.Rows)
      {
        bool match = search.Length == 0;
        // Column 0, SystemID, is skipped, so only the other columns are searched, FirstName
        // included although it is not displayed. For example "berg" matches a last name or city
        // containing it in any letter case, and an empty search matches every row.
        for (int i = 1; !match && i < m_systems.Columns.Count; i++)
          match = Convert.ToString(row[i]).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0;
        if (match)
          table.ImportRow(row);
      }
      DataSet dataSet = new DataSet();
      dataSet.Tables.Add(table);
      m_dataList.DataSet = dataSet;
      // A refill drops the earlier choice, so OK stays disabled until a row of the new list is
      // picked.
      m_strSelectedSystemID = string.Empty;
      m_buttonOK.Enabled = false;
    }

    private void OnSearchTextChanged(object sender, EventArgs e)
    {
      Filter();
    }

    private void OnSelectionChanged(object sender, TDataListSelectionEventArgs e)
    {
      m_strSelectedSystemID = e.FieldList.GetField("SystemID");
      m_buttonOK.Enabled = m_strSelectedSystemID.Length > 0;
    }

    private void OnOK(object sender, EventArgs e)
    {
      // The list's view event also lands here, possibly with nothing chosen; returning leaves the
      // dialog open.
      if (m_strSelectedSystemID.Length == 0)
        return;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}

/*
 * Hosts the program's modules. The constructor points the text log at the database directory and
 * lays out the tree, header, panel and status strip. It then creates every module class by
 * reflection, keeps those that ShowModul admits, sorts them by index and wires their events.
 * Opening a module first deactivates the current one and then hands the cleared panel to the new
 * one; a refusal stops the switch or the closing of the window. Customer, system and measurement
 * changes are stored, passed to every module, and followed by a refresh of the greying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Base.Log;
using Obbera.UI.Errors;

namespace Obbera
{
  /// <summary>
  /// The main window: lists the modules the edition and rights admit, by category, and shows the
  /// chosen one in its panel. It serves every event a module raises.
  /// </summary>
  public class MainWindow : Form
  {
    private readonly Database m_database;
    private readonly ProgramType m_programType;
    private readonly UserRights m_userRights;
    private readonly List<Interface> m_moduls = new List<Interface>();
    private Interface m_actualModul;

    private readonly TreeView m_treeModuls;
    private readonly Label m_labelHeader;
    private readonly Panel m_modulPanel;
    private readonly ToolStripStatusLabel m_statusText;
    private readonly ToolStripProgressBar m_progressBar;

    private string m_actualCustomerID = string.Empty;
    private string m_actualCustomerName = string.Empty;
    private string m_actualSystemID = string.Empty;
    private string m_actualMeasurementID = string.Empty;
    private string m_actualTaskID = string.Empty;

    public MainWindow(Database database, ProgramType programType, UserRights userRights)
    {
      m_database = database;
      m_programType = programType;
      m_userRights = userRights;
      // Every log entry of the run, whether from the database or from a module, is appended to
      // this file next to the database.
      TextLogger.LogFile = Path.Combine(database.Directory, "Obbera.log");
      m_database.LogMessage += OnLogMessage;

      Text = Application.ProductName;
      Width = 1024;
      Height = 768;

      m_treeModuls = new TreeView { Dock = DockStyle.Left, Width = 220, HideSelection = false };
      // A module shown greyed (IsEnabled false, e.g. no customer chosen yet) is not opened.
      m_treeModuls.NodeMouseClick += (sender, e) => { if (e.Node.Tag is Interface && ((Interface)e.Node.Tag).IsEnabled()) Open((Interface)e.Node.Tag); };
      m_labelHeader = new Label { Dock = DockStyle.Top, Height = 32, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
      m_modulPanel = new Panel { Dock = DockStyle.Fill };
      StatusStrip statusStrip = new StatusStrip();
      m_statusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
      m_progressBar = new ToolStripProgressBar { Visible = false };
      statusStrip.Items.Add(m_statusText);
      statusStrip.Items.Add(m_progressBar);

      // Docking is laid out from the last added control backwards: the status strip takes the
      // bottom, the tree the left, and the header the top of what remains. The panel, added first,
      // fills the rest.
      Controls.Add(m_modulPanel);
      Controls.Add(m_labelHeader);
      Controls.Add(m_treeModuls);
      Controls.Add(statusStrip);

      CreateModuls();
    }

    public IList<Interface> Moduls
    {
      // Callers get a read-only view; the list itself changes only in CreateModuls.
      get { return m_moduls.AsReadOnly(); }
    }

    public Interface ActualModul
    {
      get { return m_actualModul; }
    }

    public Panel ModulPanel
    {
      get { return m_modulPanel; }
    }

    public string ModulHeader
    {
      get { return m_labelHeader.Text; }
    }

    public string ActualCustomerID
    {
      get { return m_actualCustomerID; }
    }

    public string ActualSystemID
    {
      get { return m_actualSystemID; }
    }

    public string ActualMeasurementID
    {
      get { return m_actualMeasurementID; }
    }

    // One instance of every module class of the program; those the edition and rights admit stay.
    private void CreateModuls()
    {
      // One Config serves all ShowModul calls of this start.
      Config config = new Config(m_database);
      foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
      {
        // Only concrete classes that derive from Interface and have a public parameterless
        // constructor are kept, since Activator.CreateInstance below calls that constructor.
        if (type.IsAbstract || !typeof(Interface).IsAssignableFrom(type) || null == type.GetConstructor(Type.EmptyTypes))
          continue;
        Interface modul = (Interface)Activator.CreateInstance(type);
        if (modul.ShowModul(m_programType, m_userRights, config))
          m_moduls.Add(modul);
      }
      // The sort fixes the order of the info list, the tree and the AllAvailableModuls calls;
      // modules with equal indices end in no defined order.
      m_moduls.Sort((a, b) => a.GetIndex().CompareTo(b.GetIndex()));

      // Built after all admissions and the sort, so every module receives the same complete list
      // in index order.
      ArrayList modulInfos = new ArrayList();
      foreach (Interface modul in m_moduls)
        modulInfos.Add(new ModulInfo(modul.GetIndex(), modul.GetCategory(), modul.GetName(), modul.GetBitmap()));

      foreach (Interface modul in m_moduls)
      {
        modul.AllAvailableModuls(modulInfos);
        modul.ModulHeader += (sender, header) => m_labelHeader.Text = header;
        modul.LinkModul += OnLinkModul;
        modul.Progress += OnProgress;
        modul.StatusText += (sender, e) => m_statusText.Text = e.StatusText;
        modul.LogMessage += OnLogMessage;
        modul.CustomerChanged += OnCustomerChanged;
        modul.SystemChanged += OnSystemChanged;
        modul.MeasurementChanged += OnMeasurementChanged;
        modul.TaskChanged += (sender, id) => m_actualTaskID = id;
        // A state change of any module rebuilds the whole tree, which also rereads names, bitmaps
        // and enabled states.
        modul.ModulStateChanged += (sender, activated) => FillModulTree();
      }
      FillModulTree();
    }

    private void FillModulTree()
    {
      m_treeModuls.BeginUpdate();
      m_treeModuls.Nodes.Clear();
      ImageList images = new ImageList { ImageSize = new Size(16, 16) };
      foreach (Interface modul in m_moduls)
      {
        string category = modul.GetCategory();
        // Category nodes are keyed by the category text, so modules of the same category share one
        // node, created at the first of them in index order.
        TreeNode categoryNode = m_treeModuls.Nodes[category] ?? m_treeModuls.Nodes.Add(category, category);
        Bitmap bitmap = modul.GetSmallBitmap();
        if (null != bitmap)
          images.Images.Add(modul.GetIndex().ToString(), bitmap);
        // The index text is the node key and also the image key for the normal and the selected
        // state; a module without a small bitmap adds no image under its key.
        TreeNode node = categoryNode.Nodes.Add(modul.GetIndex().ToString(), modul.GetName(), modul.GetIndex().ToString(), modul.GetIndex().ToString());
        node.Tag = modul;
        node.ToolTipText = modul.GetNameHelp();
      }
      // Greying relies on the nodes and their Tag set above.
      ShowEnabled();
      m_treeModuls.ImageList = images;
      m_treeModuls.ExpandAll();
      m_treeModuls.EndUpdate();
    }

    // Each module's node greyed while the module is not enabled; again after each change of the
    // actual customer, system or measurement.
    private void ShowEnabled()
    {
      foreach (TreeNode categoryNode in m_treeModuls.Nodes)
        foreach (TreeNode node in categoryNode.Nodes)
          node.ForeColor = ((Interface)node.Tag).IsEnabled() ? SystemColors.WindowText : SystemColors.GrayText;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The start page comes first; then this start is counted for this machine.
      Open((int)ModulIndex.InitialPage);
      Config config = new Config(m_database);
      int usageCount;
      // A missing or unreadable value counts as zero, so the first start stores 1; a stored "41"
      // becomes "42".
      int.TryParse(config.getValueMachine("UsageCount", "0"), out usageCount);
      config.setValueMachine("UsageCount", (usageCount + 1).ToString());
    }

    // Opens the module with that index; says so when the program has none.
    public bool Open(int modulIndex)
    {
      // Searches only the admitted modules, so an index that ShowModul excluded ends in the
      // message below.
      Interface modul = m_moduls.Find(m => m.GetIndex() == modulIndex);
      if (null == modul)
      {
        Error.Show(this, "The module " + modulIndex + " is not available in this program.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }
      return Open(modul);
    }

    private bool Open(Interface modul)
    {
      // A module that refuses Deactivate stays shown and the call returns false, with nothing else
      // changed.
      if (null != m_actualModul)
      {
        if (!m_actualModul.Deactivate())
          return false;
      }
      // Drops the controls left by the previous module before the new one fills the panel.
      m_modulPanel.Controls.Clear();
      // Set before Activate, so a module that raises its own header during Activate overrides the
      // name.
      m_labelHeader.Text = modul.GetName();
      m_actualModul = modul;
      modul.Activate(m_modulPanel, m_database);
      return true;
    }

    private void OnLinkModul(object sender, int modulIndex)
    {
      // Opened once the raising module has returned, so it is not replaced in mid-call.
      if (IsHandleCreated)
        BeginInvoke((Action)(() => Open(modulIndex)));
      else
        Open(modulIndex);
    }

    private void OnProgress(object sender, int actual, int maximum, bool visible)
    {
      // Example: maximum 0 hides the bar and leaves its range untouched; maximum 100 shows 100 for
      // actual 150 and 0 for actual -5.
      m_progressBar.Visible = visible && maximum > 0;
      if (maximum > 0)
      {
        // Maximum is set before Value, so the clamped value always lies inside the bar's current
        // range.
        m_progressBar.Maximum = maximum;
        m_progressBar.Value = Math.Max(0, Math.Min(actual, maximum));
      }
    }

    private void OnLogMessage(object sender, LogEventArgs e)
    {
      TextLogger.Write(e);
    }

    /// <summary>
    /// The raising module and inactive modules are told too; the refresh afterwards lets greying
    /// follow IsEnabled values that depend on the customer.
    /// </summary>
    private void OnCustomerChanged(object sender, string customerID, string customerName)
    {
      m_actualCustomerID = customerID;
      m_actualCustomerName = customerName;
      foreach (Interface modul in m_moduls)
        modul.SetActualCustomer(customerID, customerName);
      ShowEnabled();
    }

    private void OnSystemChanged(object sender, string systemID)
    {
      m_actualSystemID = systemID;
      foreach (Interface modul in m_moduls)
        modul.SetActualSystem(systemID);
      ShowEnabled();
    }

    private void OnMeasurementChanged(object sender, string measurementID)
    {
      m_actualMeasurementID = measurementID;
      foreach (Interface modul in m_moduls)
        modul.SetActualMeasurement(measurementID);
      ShowEnabled();
    }

    /// <summary>
    /// Closing asks the active module to deactivate, and the window stays open if it refuses.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      if (null != m_actualModul && !m_actualModul.Deactivate())
        e.Cancel = true;
      base.OnFormClosing(e);
    }
  }
}

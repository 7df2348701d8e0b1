// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabControl (not served): a WinForms TabControl whose pages are
// the visible UltraTabs; shared controls move onto whichever page is selected.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabControl
{
  public class UltraTabControl : TabControl
  {
    private readonly UltraTabsCollection m_tabs;
    private readonly List<Control> m_sharedControls = new List<Control>();
    private UltraTab m_previousTab;
    private readonly Appearance m_clientAreaAppearance = new Appearance();

    public event SelectedTabChangedEventHandler SelectedTabChanged;

    public UltraTabControl()
    {
      m_tabs = new UltraTabsCollection(this);
    }

    public ViewStyle ViewStyle { get; set; }

    public TabLayoutStyle TabLayoutStyle { get; set; }

    public UltraTabControlStyle Style { get; set; }

    public int InterTabSpacing { get; set; }

    public DefaultableBoolean UseOsThemes { get; set; }

    // The colour of the pages' client area (applied to the pages when set).
    public Appearance ClientAreaAppearance
    {
      get { return m_clientAreaAppearance; }
    }

    // Where the tab row stands, how its texts run and the size of a page: kept; the WinForms
    // control keeps its row on top.
    public TabOrientation TabOrientation { get; set; }

    public TextOrientation TextOrientation { get; set; }

    public System.Drawing.Size TabPageSize { get; set; }

    public UltraTabsCollection Tabs
    {
      get { return m_tabs; }
    }

    // Controls shown on every page.
    public IList<Control> SharedControls
    {
      get { return new SharedControlList(this); }
    }

    public new UltraTab SelectedTab
    {
      get
      {
        // Mono's TabControl keeps its selected index when Dispose takes its pages away, and then
        // throws; a disposed control has no selected tab.
        UltraTabPageControl page = (IsDisposed ? null : base.SelectedTab) as UltraTabPageControl;
        return null == page ? null : page.Tab;
      }
      set
      {
        if (null != value && value.Visible)
          base.SelectedTab = value.TabPage;
      }
    }

    // Puts the pages of the visible tabs into the control, in the order of the tabs.
    internal void UpdatePages()
    {
      UltraTab selected = SelectedTab;
      List<TabPage> pages = new List<TabPage>();
      foreach (UltraTab tab in m_tabs)
      {
        if (tab.Visible)
          pages.Add(tab.TabPage);
      }
      bool same = pages.Count == TabPages.Count;
      for (int i = 0; same && i < pages.Count; i++)
        same = TabPages[i] == pages[i];
      if (same)
        return;
      // Mono's tab control reads its old selected index while a page holding the active control
      // is taken out, so the control itself becomes the active one first.
      ContainerControl container = GetContainerControl() as ContainerControl;
      if (null != container && null != container.ActiveControl && Contains(container.ActiveControl))
        container.ActiveControl = this;
      TabPages.Clear();
      TabPages.AddRange(pages.ToArray());
      if (null != selected && selected.Visible)
        base.SelectedTab = selected.TabPage;
      MoveSharedControls();
    }

    private void MoveSharedControls()
    {
      TabPage page = base.SelectedTab;
      if (null == page)
        return;
      if (!m_clientAreaAppearance.BackColor.IsEmpty)
        page.BackColor = m_clientAreaAppearance.BackColor;
      foreach (Control control in m_sharedControls)
        page.Controls.Add(control);
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      MoveSharedControls();
      UltraTab tab = SelectedTab;
      if (null != SelectedTabChanged)
        SelectedTabChanged(this, new SelectedTabChangedEventArgs(tab, m_previousTab));
      m_previousTab = tab;
    }

    private class SharedControlList : List<Control>, IList<Control>
    {
      private readonly UltraTabControl m_owner;

      public SharedControlList(UltraTabControl owner) : base(owner.m_sharedControls)
      {
        m_owner = owner;
      }

      public new void Add(Control control)
      {
        m_owner.m_sharedControls.Add(control);
        m_owner.MoveSharedControls();
      }
    }
  }
}

// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTab (not served): one tab of an UltraTabControl with its
// page (a WinForms TabPage); a hidden tab's page is taken out of the control until it is shown again.
namespace Infragistics.Win.UltraWinTabControl
{
  public class UltraTab
  {
    private readonly UltraTabPageControl m_tabPage;
    private bool m_visible = true;

    public UltraTab()
    {
      m_tabPage = new UltraTabPageControl(this);
    }

    public UltraTab(string key, string text) : this()
    {
      Key = key;
      Text = text;
    }

    public string Key { get; set; }

    public Appearance Appearance { get; } = new Appearance();

    public string Text
    {
      get { return m_tabPage.Text; }
      set { m_tabPage.Text = value; }
    }

    public UltraTabPageControl TabPage
    {
      get { return m_tabPage; }
    }

    public UltraTabControl TabControl { get; internal set; }

    public int Index
    {
      get { return null == TabControl ? -1 : TabControl.Tabs.IndexOf(this); }
    }

    public bool Visible
    {
      get { return m_visible; }
      set
      {
        m_visible = value;
        if (null != TabControl)
          TabControl.UpdatePages();
      }
    }

    // Whether the tab shows in its control's tab row (a WinForms tab control shows all its tabs).
    public bool IsInView
    {
      get { return m_visible && null != TabControl; }
    }

    public virtual void Dispose()
    {
      m_tabPage.Dispose();
    }

    public bool Selected
    {
      get { return null != TabControl && TabControl.SelectedTab == this; }
      set
      {
        if (value && null != TabControl)
          TabControl.SelectedTab = this;
      }
    }
  }
}

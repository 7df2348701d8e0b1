// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabsCollection (not served): the tabs of an UltraTabControl in order.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinTabControl
{
  public class UltraTabsCollection : IEnumerable
  {
    private readonly UltraTabControl m_owner;
    private readonly List<UltraTab> m_tabs = new List<UltraTab>();

    internal UltraTabsCollection(UltraTabControl owner)
    {
      m_owner = owner;
    }

    public int Count
    {
      get { return m_tabs.Count; }
    }

    public UltraTab this[int index]
    {
      get { return m_tabs[index]; }
    }

    public UltraTab Add(UltraTab tab)
    {
      tab.TabControl = m_owner;
      m_tabs.Add(tab);
      m_owner.UpdatePages();
      return tab;
    }

    public UltraTab Add(string key, string text)
    {
      return Add(new UltraTab(key, text));
    }

    public int IndexOf(UltraTab tab)
    {
      return m_tabs.IndexOf(tab);
    }

    public void Clear()
    {
      m_tabs.Clear();
      m_owner.UpdatePages();
    }

    public IEnumerator GetEnumerator()
    {
      return m_tabs.GetEnumerator();
    }
  }
}

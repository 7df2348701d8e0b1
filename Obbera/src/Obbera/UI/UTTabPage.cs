using System.Drawing;
using System.Resources;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;

namespace Obbera.UI
{
  /// <summary>
  /// Adds a page to a tab control: the tab's text is the resource text of its key; an image key
  /// names the tab's image in the same resources (none when empty).
  /// </summary>
  public static class UTTabPage
  {
    public static UltraTabPageControl AddPage(ResourceManager rm, UltraTabControl tabControl, string textKey, string imageKey)
    {
      UltraTab tab = new UltraTab();
      tab.Text = Localize.GetText(rm, textKey);
      if (!string.IsNullOrEmpty(imageKey))
      {
        Image image = rm.GetObject(imageKey) as Image;
        if (null != image)
        {
          if (null == tabControl.ImageList)
            tabControl.ImageList = new System.Windows.Forms.ImageList();
          tabControl.ImageList.Images.Add(imageKey, image);
          tab.TabPage.ImageKey = imageKey;
        }
      }
      tabControl.Tabs.Add(tab);
      return tab.TabPage;
    }
  }
}

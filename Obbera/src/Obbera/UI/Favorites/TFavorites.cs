/*
 * A panel that stacks one flat button per favourite, each showing a bitmap left of its
 * description, and turns a button click into an ItemClicked event carrying the module index kept
 * in the button's Tag. The nested ItemCollection works directly on the panel's child controls, so
 * Count, indexing and layout all assume every child was added through Add.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Favorites
{
  /// <summary>
  /// The start page's list of favourites: one 60-pixel row a favourite, its module's bitmap and
  /// its description; clicking a row raises ItemClicked with the favourite's module index.
  /// </summary>
  public class TFavorites : Panel
  {
    public const int ROW_HEIGHT = 60;

    public class ItemCollection
    {
      private readonly TFavorites m_owner;

      internal ItemCollection(TFavorites owner)
      {
        m_owner = owner;
      }

      public int Count
      {
        get { return m_owner.Controls.Count; }
      }

      public Button this[int index]
      {
        get { return (Button)m_owner.Controls[index]; }
      }

      public void Add(Bitmap bitmap, string description, int modulIndex)
      {
        Button button = new Button();
        button.Image = bitmap;
        button.ImageAlign = ContentAlignment.MiddleLeft;
        button.TextAlign = ContentAlignment.MiddleLeft;
        button.TextImageRelation = TextImageRelation.ImageBeforeText;
        button.FlatStyle = FlatStyle.Flat;
        button.Text = description;
        button.Tag = modulIndex;
        button.Left = 2;
        // Rows are placed by how many exist: the first at 2, the third at 2 + 2 × 60 = 122. The
        // height of 56 leaves a 4-pixel gap, and the width stays at least 100 even in a narrow
        // panel.
        button.Top = 2 + Count * ROW_HEIGHT;
        button.Height = ROW_HEIGHT - 4;
        button.Width = Math.Max(100, m_owner.Width - 4);
        button.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        button.Click += m_owner.OnItemClick;
        m_owner.Controls.Add(button);
      }

      public void Clear()
      {
        m_owner.Controls.Clear();
      }
    }

    private readonly ItemCollection m_items;

    public TFavorites()
    {
      m_items = new ItemCollection(this);
    }

    public ItemCollection Items
    {
      get { return m_items; }
    }

    public event TFavoritesClickedEventHandler ItemClicked;

    private void OnItemClick(object sender, EventArgs e)
    {
      // The Tag is unboxed to int, so only buttons made by Add may reach this handler.
      if (null != ItemClicked)
        ItemClicked(this, new TFavoritesClickedEventArgs((int)((Control)sender).Tag));
    }
  }
}

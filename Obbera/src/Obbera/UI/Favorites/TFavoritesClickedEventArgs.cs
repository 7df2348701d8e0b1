using System;

namespace Obbera.UI.Favorites
{
  public class TFavoritesClickedEventArgs : EventArgs
  {
    public TFavoritesClickedEventArgs(int index)
    {
      Index = index;
    }

    // The module index the clicked favourite stands for.
    public int Index { get; private set; }
  }
}

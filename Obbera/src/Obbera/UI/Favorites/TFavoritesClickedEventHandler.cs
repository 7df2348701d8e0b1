/*
 * Signature of TFavorites.ItemClicked, whose arguments are built from the clicked row's module
 * index.
 */
namespace Obbera.UI.Favorites
{
  public delegate void TFavoritesClickedEventHandler(object sender, TFavoritesClickedEventArgs e);
}

/*
 * Handler signature for selectionEvent, which carries the focused row's fields.
 */
namespace Obbera.UI.Controls
{
  public delegate void TDataListSelectionEventHandler(object sender, TDataListSelectionEventArgs e);
}

namespace Obbera.UI.Controls
{
  /// <summary>
  /// How a TDataList column sorts when its header is clicked. The parts use several names for
  /// the same order; those share a value.
  /// </summary>
  public enum TColumnOrder
  {
    String = 0,
    ASCENDING = String,
    Other = 1,
    cNoSort = 2,
    NONE = cNoSort,
    cSortNum = 3,
    DateTime = 4,
    TimeInThousands = 5,
    Hidden = 6
  }
}

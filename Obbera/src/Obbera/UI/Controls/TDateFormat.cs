namespace Obbera.UI.Controls
{
  /// <summary>
  /// How a TDataList date column shows its values.
  /// </summary>
  public enum TDateFormat
  {
    Standard,
    WithoutSeconds,
    WithoutTime
  }
}

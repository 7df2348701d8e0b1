namespace Obbera.UI.Controls
{
  /// <summary>
  /// What an entry of a TEntryMask accepts. Names that several versions spell differently
  /// share one value.
  /// </summary>
  public enum TEntryMaskFilter
  {
    FilterNone = 0,
    NONE = FilterNone,
    FilterString = FilterNone,
    FilterDigit,
    Integer,
    FilterDigitPoint,
    FilterEMail,
    FilterPhoneNumber,
    Alphanumeric
  }
}

namespace ElnoRex.Obbera330General
{
  /// <summary>
  /// The declaration order fixes the numbers, and the first member is the default used in
  /// Obbera330General.
  /// </summary>
  public enum Obbera330Family
  {
    obbera330_2004,
    obbera330_2010,

    // Names that other parts use; those that mean a member above share its value.
    CLASSIC = obbera330_2004,
    Obbera330 = obbera330_2004,
    Undefined = 2
  }
}

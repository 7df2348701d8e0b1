namespace ElnoRex.Obbera330General
{
  /// <summary>
  /// Values 0, 2 and 3 match USB, Bluetooth and Serial in Obbera330Connection. Value 1 is left
  /// out because that is IrDA there, so keep the numbers aligned.
  /// </summary>
  public enum Obbera320Connection
  {
    USB = 0,
    Bluetooth = 2,
    Serial = 3,

    // Names that other parts use; those that mean a member above share its value.
    CRADLE = 4
  }
}

namespace ElnoRex.Obbera330General
{
  /// <summary>
  /// Implicit values 0 to 3. Reordering the members changes the numbers.
  /// </summary>
  public enum Obbera330Connection
  {
    USB,
    IrDA,
    Bluetooth,
    Serial,

    // Names that other parts use; those that mean a member above share its value.
    BLUETOOTHEMULATION = 4,
    BT300 = 5,
    CRADLE = 6
  }
}

namespace ElnoRex.Obbera330General
{
  /// <summary>
  /// Members shared by the 330 variants, implemented by Obbera330General.
  /// </summary>
  public interface IObbera330
  {
    UserView[] UserView { get; set; }

    uint[] GetRelatedIdents(uint iIdent);

    string Password { get; set; }

    void ClearBluetoothConnectionCache();
  }
}

namespace Obbera
{
  /// <summary>
  /// Indexes under which modules name themselves in another version of the code; each is the
  /// ModulIndex value that links and favourites use for the same module.
  /// </summary>
  public enum UIIndex
  {
    Configure_324 = (int)ModulIndex.instrument324Configure
  }
}

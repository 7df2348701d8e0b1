namespace Obbera.Modul.Service
{
  /// <summary>
  /// What a configuration page's Apply did: stored its values, refused an invalid one (the page
  /// has said why), or stored a value that takes effect at the next start.
  /// </summary>
  internal enum ApplyResult
  {
    OK,
    Failed,
    RestartRequired
  }
}

using System;

namespace Obbera.Base
{
  /// <summary>
  /// What the user may do; Obbera.exe.config's UserRights names one or more (comma separated).
  /// </summary>
  [Flags]
  public enum UserRights
  {
    None = 0,
    ShowData = 0x0001,
    Data = 0x0002,
    READ = 0x0004,
    ReadInstruments = 0x0008,
    Installer = 0x0010,
    CanIndirectlyGetMinMax = 0x0020,
    OBBERA_350_ONLINE = 0x0040
  }
}

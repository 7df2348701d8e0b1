using Microsoft.Win32;

namespace Obbera.Base
{
  /// <summary>
  /// The program's settings key in the user's registry, one per edition (under Mono: its
  /// registry emulation in the user's folder).
  /// </summary>
  public static class RegistryAccessor
  {
    public static RegistryKey GetRegistryKey(ProgramType programType)
    {
      return Registry.CurrentUser.CreateSubKey(@"Software\Obbera\" + programType.ToString());
    }
  }
}

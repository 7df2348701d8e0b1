using System;
using Microsoft.Win32;

namespace Obbera.Base
{
  /// <summary>
  /// Excel as installed on this computer.
  /// </summary>
  public static class ExcelExporter
  {
    // The main version of the installed Excel (8 = 97 … 12 = 2007 …), from the registry; 0 when
    // none is registered.
    public static int GetExcelVersionFromRegistry()
    {
      try
      {
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer"))
        {
          string curVer = null == key ? null : key.GetValue(string.Empty) as string;
          int version;
          if (null != curVer && int.TryParse(curVer.Substring(curVer.LastIndexOf('.') + 1), out version))
            return version;
        }
      }
      catch (Exception)
      {
      }
      return 0;
    }
  }
}

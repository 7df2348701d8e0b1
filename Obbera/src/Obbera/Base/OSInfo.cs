using System;

namespace Obbera.Base
{
  /// <summary>
  /// The version of the running operating system, as the texts "5" and "01" of Windows XP 5.1.
  /// </summary>
  public class OSInfo
  {
    private readonly Version m_version = Environment.OSVersion.Version;

    public string MajorVersion
    {
      get { return m_version.Major.ToString(); }
    }

    public string MinorVersion
    {
      get { return m_version.Minor.ToString("00"); }
    }
  }
}

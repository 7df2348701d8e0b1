namespace Obbera.Base
{
  /// <summary> How detailed a log message is (the number a driver hands to OnLogMessage). </summary>
  public static class MessageLevel
  {
    public const int Normal = 0;
    public const int Detailed = 1;
  }
}

namespace Obbera.Base.Log
{
  /// <summary>
  /// Kind of a log message. The parts spell the same level in several ways; those share a value.
  /// </summary>
  public enum LogType
  {
    Error = 0,
    ERROR = Error,
    ERR = Error,
    LogError = Error,
    Warning = 1,
    WARNING = Warning,
    CHECK_REQUIRED = Warning,
    Standard = 2,
    Information = Standard,
    Info = Standard,
    INFO = Standard,
    Message = Standard,
    Log = Standard,
    Coarse = Standard,
    LogMedium = 3,
    Detail = LogMedium,
    Protocol = LogMedium,
    DEVICECOMM = LogMedium,
    Sport = LogMedium,
    Fine = LogMedium,
    Debug = 4,
    DEBUG = Debug,
    Verbose = Debug,
    Trace = Debug
  }
}

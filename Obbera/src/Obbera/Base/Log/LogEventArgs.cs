using System;

namespace Obbera.Base.Log
{
  /// <summary>
  /// One log message: its kind, number and text, stamped with the time it was made.
  /// </summary>
  public class LogEventArgs : EventArgs
  {
    public LogEventArgs(LogType logType, int number, string text)
    {
      LogType = logType;
      Number = number;
      Text = text;
      DateTime = DateTime.Now;
    }

    public LogType LogType { get; private set; }
    public int Number { get; private set; }
    public string Text { get; private set; }
    public DateTime DateTime { get; private set; }
  }
}

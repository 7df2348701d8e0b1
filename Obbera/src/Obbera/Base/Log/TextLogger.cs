/*
 * Appends one formatted line per log entry to the file named by LogFile, and does nothing while
 * LogFile is null or empty. A static lock keeps writers in this process from interleaving their
 * appends.
 */
using System;
using System.IO;

namespace Obbera.Base.Log
{
  /// <summary>
  /// Appends lines to the program's log file (LogFile; set by the main window).
  /// </summary>
  public static class TextLogger
  {
    static readonly object s_lock = new object();

    public static string LogFile { get; set; }

    public static void Write(LogEventArgs e)
    {
      if (string.IsNullOrEmpty(LogFile))
        return;
      lock (s_lock)
      {
        // The line holds the entry time, the numeric log type in brackets, the entry number and
        // the text, then a newline.
        File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}: {3}{4}", e.DateTime, (int)e.LogType, e.Number, e.Text, Environment.NewLine));
      }
    }

    public static void LogInfo(string text)
    {
      Write(new LogEventArgs(LogType.Information, 0, text));
    }

    public static void LogError(string text)
    {
      Write(new LogEventArgs(LogType.Error, 0, text));
    }
  }
}

/*
 * Declares the handler type for log entries raised by modules and by the database.
 */
namespace Obbera.Base.Log
{
  public delegate void LogEvent(object sender, LogEventArgs e);
}

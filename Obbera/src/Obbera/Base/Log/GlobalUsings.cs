// The parts write Log.LogType, Log.LogEventArgs … with only "using Obbera.Base;": Log names the
// namespace Obbera.Base.Log in every file.
global using Log = Obbera.Base.Log;

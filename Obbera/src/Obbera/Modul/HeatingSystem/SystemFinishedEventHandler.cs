/*
 * Declares the handler signature for events that carry SystemFinishedEventArgs.
 */
namespace Obbera.Modul.HeatingSystem
{
	internal delegate void SystemFinishedEventHandler(object sender, SystemFinishedEventArgs e);
}

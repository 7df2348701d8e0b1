// The Infragistics namespace TabPageAutoUpdate (Obbera.Modul.Service) and LoadDevice
// (Obbera.Modul.Instrument) name in a using line; they use nothing from it. An empty namespace is
// seen only inside its own assembly, so it is declared here.
namespace Infragistics.Win.UltraWinGrid
{
}

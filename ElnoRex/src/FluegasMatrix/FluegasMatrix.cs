/*
 * Declares two internal int enums: a flue-gas display choice (O2_CO 0, CO2_CO 1) and connection
 * states numbered 0 to 3.
 */
using ElnoRex;
using ElnoRex.BluetoothWizard;
using ElnoRex.UnitConversion;

namespace ElnoRex.FluegasMatrix
{
    internal enum FluegasDisplayMode : int
    {
        O2_CO = 0,
        CO2_CO
    }
}

namespace ElnoRex.BluetoothWizard
{
    internal enum BTConnectionState : int
    {
        Disconnected,
        Starting,
        Pairing,
        Connected
    }
}

namespace Obbera.Bluetooth
{
    using ElnoRex;
    using Obbera.Base.Log;

    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The start of BTManager.exe (started by ElnoRex.BtManagerProcess with
    /// "4712 &lt;instrument&gt; &quot;&lt;connection file&gt;&quot;"): runs the hidden BTManager
    /// form until the link ends; a start that fails ends with its BluetoothError as exit code.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            if (ElnoRex.Bluetooth.LoggingEnabled)
                TextLogger.LogFile = Path.Combine(Path.GetTempPath(), ElnoRex.Bluetooth.FILENAME_LOGFILE);
            try
            {
                Application.Run(new BTManager());
            }
            catch (BluetoothException ex)
            {
                TextLogger.LogError("BTManager ends: " + ex.Message);
                return (int)ex.BluetoothError;
            }
            return 0;
        }
    }
}

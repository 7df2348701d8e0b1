using System;

namespace ElnoRex
{
    /// <summary>
    /// Allows requesting the "Retry 5 times on startup" feature of the Bluetooth
    /// manager. 
    /// </summary>
    /// <remarks>
    /// This class uses a global environment variable to allow inheriting the 
    /// setting in child processes.
    /// </remarks>
    public static class BtManagerReconnect
    {
        /// <summary>
        /// The value is stored in this process's environment, so only child processes started
        /// afterwards inherit it.
        /// </summary>
        public static bool UseMoreRetriesOnStartup
        {
            get
            {
                return Environment.GetEnvironmentVariable("OBBERA_BTMANAGER_RESTART") == "1";
            }
            set
            {
                // Setting false never clears the variable. Once set, it stays on for the life of
                // the process.
                if (value) 
                {
                    Environment.SetEnvironmentVariable("OBBERA_BTMANAGER_RESTART", "1");
                }
            }
        }
    }
}

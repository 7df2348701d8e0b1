/*
 * Reads and sets which measuring programme is active on the connected box, each through one driver
 * call made while holding the lock on the shared Device object from Settings.
 */
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The measuring programme of the connected box: which one is active (OBBERA350SPI_Get/
    /// SetActiveMeasProg).
    /// </summary>
    internal class MeasProg
    {
        private readonly Settings m_settings;

        public MeasProg(Settings settings)
        {
            m_settings = settings;
        }

        /// <summary> The active programme's id as the instrument reports it. </summary>
        public byte GetActiveMeasProgIdFromDevice()
        {
            // Starts as the inactive id, since the driver fills it by reference.
            byte byMeasProg = Constants350.INACTIVE_MEASPROG_ID;
            lock (m_settings.Device)
            {
                int hr = DriverObbera350_2010.OBBERA350SPI_GetActiveMeasProg(m_settings.DeviceID, ref byMeasProg);
                Helper2010.HandleError(hr, "GetActiveMeasProg", m_settings.Device);
            }
            // Logged after the lock is released and only once HandleError has returned.
            m_settings.Device.OnLogMessage(LogType.Protocol, 0, "active measuring programme " + byMeasProg);
            return byMeasProg;
        }

        public byte Active
        {
            // Nothing is cached, so every read queries the instrument again.
            get { return GetActiveMeasProgIdFromDevice(); }
            set
            {
                lock (m_settings.Device)
                {
                    // The value is sent as given, without a range check here.
                    int hr = DriverObbera350_2010.OBBERA350SPI_SetActiveMeasProg(m_settings.DeviceID, value);
                    Helper2010.HandleError(hr, "SetActiveMeasProg", m_settings.Device);
                }
            }
        }
    }
}

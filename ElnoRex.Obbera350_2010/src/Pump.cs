/*
 * Drives the device's main pump and reads pump-related values through the driver. Each operation
 * locks m_settings.Device, calls the driver, passes the return code to HandleError and writes a
 * debug log line. Start and Stop bracket a run. Start switches the measurement type to leakage
 * test, resets the dilution factor to 1 and marks the action started before switching the pump on.
 * Stop switches the pump off and then marks the action stopped.
 */
using System;
using System.Globalization;
using Obbera.Base;

namespace ElnoRex.Obbera350_2010
{
    class Pump
    {
        Settings m_settings;
        IDilutive m_dilution;

        public Pump(Settings settings, IDilutive dilution)
        {
            m_settings = settings;
            m_dilution = dilution;
        }

        public virtual void Start()
        {
            // The measurement type, action and pump command are set under one lock, so other code
            // that locks the same device object cannot interleave its driver calls with these.
            lock (m_settings.Device)
            {
                m_settings.CheckConnection();
                m_settings.SetMeasType(E_MEAS_TYPE.MEAS_LEAKAGETEST);

                this.m_dilution.CurrentFactor = 1;

                m_settings.Action = E_MEAS_ACTION.MEAS_START;
                int iError = DriverObbera350_2010.OBBERA350SPI_SetPumpControl(m_settings.DeviceID, E_PUMPCONTROL.MAIN, E_PUMPONOFF.ON, 0);
                Helper2010.HandleError(iError, "SetPumpControl", m_settings.Device);
                m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.DEBUG, 0, "SetPumpControl=ON");
            }
        }

        public virtual void Stop()
        {
            lock (m_settings.Device)
            {
                m_settings.CheckConnection();
                int iError = DriverObbera350_2010.OBBERA350SPI_SetPumpControl(m_settings.DeviceID, E_PUMPCONTROL.MAIN, E_PUMPONOFF.OFF, 0);
                Helper2010.HandleError(iError, "SetPumpControl", m_settings.Device);
                m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.DEBUG, 0, "SetPumpControl=OFF");
                m_settings.Action = E_MEAS_ACTION.MEAS_STOP;
            }
        }

        public virtual float GetPumpFlow()
        {
            lock (m_settings.Device)
            {
                float fFlow = float.NaN;

                TVIEWVALUE viewValue = new TVIEWVALUE();
                int iError;

                // The raw value is returned without exponent or dilution applied; only the log
                // line is formatted, using the current culture, error code, exponent and gas
                // dilution factor.
                iError = DriverObbera350_2010.OBBERA350SPI_GetPumpFlow(m_settings.DeviceID, ref viewValue);
                fFlow = viewValue.tMeasValue.Value.fValue;

                Helper2010.HandleError(iError, "GetPumpFlow", m_settings.Device);
                string strLog = m_settings.Device.ConvertValueToString(
                            viewValue.tMeasValue.Value.fValue,
                            (int)viewValue.tMeasValue.Value.dwError,
                            (int)viewValue.tMeasValue.byExp,
                            viewValue.GetDilutionFactorGasOnly(),
                            NumberFormatInfo.CurrentInfo);
                m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.DEBUG, 0, "GetPumpFlow=" + strLog);

                return fFlow;
            }
        }

        public virtual float GetLeakageTestThreshold()
        {
            lock (m_settings.Device)
            {
                // Starts at 0 and is overwritten by the driver through ref.
                float fThreshold = 0f;
                int iError = DriverObbera350_2010.OBBERA350SPI_GetLeakageTestThreshold(
                           m_settings.DeviceID,
                           ref fThreshold);

                Helper2010.HandleError(iError, "GetLeakageTestThreshold", m_settings.Device);
                m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.DEBUG, 0, "GetLeakageTestThreshold=" + fThreshold);
                return fThreshold;
            }
        }

        public virtual bool IsRunning
        {
            get
            {
                lock (m_settings.Device)
                {
                    bool bIsRunning = false;
                    TPUMPINFO pumpInfo = new TPUMPINFO();
                    int iError = DriverObbera350_2010.OBBERA350SPI_GetPumpInfo(m_settings.DeviceID, ref pumpInfo);
                    // Only a bMainPump of exactly 1 counts as running; the flag is read before
                    // HandleError sees the return code.
                    bIsRunning = pumpInfo.bMainPump == 1;

                    Helper2010.HandleError(iError, "GetPumpInfo", m_settings.Device);
                    m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.DEBUG, 0, "GetPumpInfo=" + bIsRunning);
                    return bIsRunning;
                }
            }
        }
    }
}

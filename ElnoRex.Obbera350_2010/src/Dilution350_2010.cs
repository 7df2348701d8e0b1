/*
 * Exposes a device's dilution factor through the IDilutive interface by calling the native
 * OBBERA350SPI driver functions. Each device-touching member checks the connection first and
 * throws HardwareError unless the settings report a box with measurement. Driver calls run while
 * holding a lock on the shared device object, and each result code goes through
 * Helper2010.HandleError, which throws on negative codes. The setter validates against the factor
 * list read live from the device, so one write costs several driver round trips.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Obbera.Base;
using Obbera.Base.Log;

using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    internal class Dilution350_2010 : IDilutive
    {
        private Settings m_settings;

        public Dilution350_2010(Settings settings)
        {
            Demand.That(settings, "settings").IsNotNull();

            m_settings = settings;
        }

        #region IDilutive Members

        public int CurrentFactor
        {
            get
            {
                m_settings.CheckConnection();

                if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
                { m_settings.Device.ThrowError(DeviceError.HardwareError); }

                /*lock the device while performing a set of commands*/
                byte byFactor = (byte)0;
                int callResult;
                lock (m_settings.Device)
                {
                    // The driver fills byFactor through the ref parameter; it is returned only
                    // after HandleError has accepted the result code.
                    callResult = DriverObbera350_2010.OBBERA350SPI_GetDilutionFactor(
                        m_settings.DeviceID,
                        ref byFactor);

                    Helper2010.HandleError(callResult, "SetDilutionFactor", m_settings.Device);
                    m_settings.Device.OnLogMessage(LogType.Info, 0, "DilutionFactor is " + byFactor);
                }
                return (int)byFactor;
            }
            set
            {
                // This reads AvailableFactors, which queries the device, so a value outside the
                // device's list is rejected before anything is written.
                Demand.That(value, "value for CurrentFactor").IsOneOf(this.AvailableFactors);

                m_settings.CheckConnection();
                if (m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
                {
                    // Reading CurrentFactor queries the device again; the write is skipped when
                    // the device already has the requested factor.
                    if (this.CurrentFactor != value)
                    {
                        /*lock the device while performing a set of commands*/
                        lock (m_settings.Device)
                        {
                            /*first some basic sanity checks*/
                            Demand.That(value, "value for DilutionFactor").IsPositive();
                            // AvailableFactors locks the same device object again here; Monitor
                            // locks are reentrant for the owning thread, so this does not block.
                            Demand.That(value, "value for DilutionFactor").IsOneOf(this.AvailableFactors);

                            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Setting DilutionFactor=" + value);

                            int res = DriverObbera350_2010.OBBERA350SPI_SetDilutionFactor(m_settings.DeviceID, (byte)value);
                            Helper2010.HandleError(res, "SetDilutionFactor", m_settings.Device);
                        }
                    }
                }
                else
                { m_settings.Device.ThrowError(DeviceError.HardwareError); }
            }
        }

        public int[] AvailableFactors
        {
            get
            {
                m_settings.CheckConnection();
                if (m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
                {
                    lock (m_settings.Device)
                    {
                        // {1} is returned when the device reports zero factors or leaves the count
                        // at its 0xFF start value.
                        int[] retval = new int[]{1};

                        // set Timeout 
                        DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);

                        byte numFactors = 0xFF;
                        int execCode = DriverObbera350_2010.OBBERA350SPI_GetNumDilutionFactors(m_settings.DeviceID, ref numFactors);
                        Helper2010.HandleError(execCode, "GetNumDilutionFactors", m_settings.Device);

                        if (numFactors > 0 && numFactors < 0xFF)
                        {
                            // Four bytes per factor are allocated but only the first numFactors
                            // bytes are read, one factor per byte: with 3 factors, 12 bytes are
                            // allocated and bytes {1, 2, 0x80} become {1, 2, 128}.
                            uint dwBufferSize = 4 * (uint)numFactors;
                            System.IntPtr pBuffer = Marshal.AllocHGlobal((int)dwBufferSize);
                            execCode = DriverObbera350_2010.OBBERA350SPI_GetDilutionFactorList(m_settings.DeviceID, pBuffer, dwBufferSize);

                            byte[] buffer = new byte[numFactors];
                            Marshal.Copy(pBuffer, buffer, 0, numFactors);
                            retval = new int[numFactors];
                            for (int i = 0; i < numFactors; ++i)
                            { retval[i] = buffer[i]; }
                            // The result check follows the copy and receives pBuffer, so on a
                            // negative code HandleError frees the buffer before throwing and the
                            // FreeHGlobal below is not reached.
                            Helper2010.HandleError(execCode, "GetDilutionFactorList", m_settings.Device, pBuffer);
                            Marshal.FreeHGlobal(pBuffer);
                        }

                        // reset timeout
                        DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);

                        return retval;
                    }
                }
                else
                {
                    m_settings.Device.ThrowError(DeviceError.HardwareError);
                    // Required because every path must return a value; callers see null only if
                    // ThrowError returns.
                    return null;
                }
            }
        }

        public int Auto
        {
            get { return 0x0040; }
        }

        public int OverAll
        {
            get { return 0x0080; }
        }

        public bool OnlyHasDilutionOverAll
        {
            get
            {
                // True only for exactly two factors with OverAll (128) second, e.g. {1, 128}; {1,
                // 2, 128} gives false. Each AvailableFactors access queries the device, so this
                // makes two queries.
                return this.AvailableFactors.Length == 2 && this.AvailableFactors[1] == OverAll;
            }
        }

        #endregion
    }
}

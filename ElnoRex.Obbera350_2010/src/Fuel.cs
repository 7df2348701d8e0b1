/*
 * Gives access to the fuels of the selected box through the native driver: it reads the list of
 * fuel ids, looks up each fuel's text and data, and writes back fuels that were changed. The id
 * list is cached until Reset, but the active fuel, texts and fuel data are read from the device on
 * every call. Every native call runs under a lock on the settings' device, and its result is
 * passed to Helper2010.HandleError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The fuels of the selected box: the list the instrument holds for its application, the
    /// active one and each fuel's data and text (cached until Reset).
    /// </summary>
    internal class Fuel
    {
        /// <summary>
        /// This is the capacity of the native id buffer; if the device reports more fuels, only the
        /// first 64 are kept.
        /// </summary>
        private const int MAX_FUELS = 64;
        private readonly Settings m_settings;
        /// <summary>
        /// The value is null until the first read and again after Reset, which the device class
        /// calls when it resets its caches.
        /// </summary>
        private ushort[] m_fuelIds;

        public Fuel(Settings settings)
        {
            m_settings = settings;
        }

        public void Reset()
        {
            m_fuelIds = null;
        }

        private ushort[] GetFuelIds()
        {
            if (m_fuelIds == null)
            {
                lock (m_settings.Device)
                {
                    uint uCount = 0;
                    // The buffer holds 64 two-byte ids, 128 bytes in all.
                    IntPtr ptr = Marshal.AllocHGlobal(MAX_FUELS * sizeof(ushort));
                    int hr = DriverObbera350_2010.OBBERA350SPI_GetFuelList(m_settings.DeviceID, m_settings.GetCurrentApplication(), ref uCount, ptr, MAX_FUELS);
                    Helper2010.HandleError(hr, "GetFuelList", m_settings.Device, ptr);
                    // The count is clamped to the buffer size; for example, a reported count of 70
                    // copies only 64 ids.
                    short[] ids = new short[Math.Min(uCount, MAX_FUELS)];
                    // The ids are copied into a short array and converted to ushort afterwards,
                    // keeping the bit pattern, so a short of -1 becomes 65535.
                    Marshal.Copy(ptr, ids, 0, ids.Length);
                    Marshal.FreeHGlobal(ptr);
                    m_fuelIds = Array.ConvertAll(ids, id => (ushort)id);
                }
            }
            return m_fuelIds;
        }

        public ushort GetCurrentFuelId()
        {
            ushort wFuelID = 0;
            lock (m_settings.Device)
            {
                // The active fuel is read fresh on every call and is not part of the cache.
                int hr = DriverObbera350_2010.OBBERA350SPI_GetActiveFuelID(m_settings.DeviceID, ref wFuelID);
                Helper2010.HandleError(hr, "GetActiveFuelID", m_settings.Device);
            }
            return wFuelID;
        }

        public bool IsFuelAvailable(ushort wFuelId)
        {
            // The check uses the cached list, so a fuel added on the device is not seen until
            // Reset.
            return Array.IndexOf(GetFuelIds(), wFuelId) >= 0;
        }

        /// <summary> The text of a fuel: the instrument's own for a user fuel, else the converter's. </summary>
        public string TranslateFuel(ushort wFuelId, bool isMaritime)
        {
            uint uLength = 0;
            // The extra character leaves room for the string terminator.
            StringBuilder sbText = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);
            lock (m_settings.Device)
            {
                // The device's own text is used only if the call succeeds and returns something;
                // after the lock is released, an empty text or a failed call falls back to the
                // built-in name for the id.
                if (DriverObbera350_2010.OBBERA350SPI_GetFuelText(m_settings.DeviceID, wFuelId, ref uLength, sbText, (uint)Constants350.MAX_NAME_LENGTH + 1) >= 0 && sbText.Length > 0)
                    return sbText.ToString();
            }
            return IdToString.GetFuel(m_settings.DeviceType, wFuelId, isMaritime);
        }

        public string GetCurrentFuelName(bool isMaritime)
        {
            return TranslateFuel(GetCurrentFuelId(), isMaritime);
        }

        public string[] GetFuelNames()
        {
            // Each fuel costs one native text call, and the names are always the non-maritime
            // texts.
            return Array.ConvertAll(GetFuelIds(), id => TranslateFuel(id, false));
        }

        /// <summary> The id of the fuel with that text; 0 if the instrument has none. </summary>
        public int GetNumber(string strFuel)
        {
            foreach (ushort id in GetFuelIds())
            {
                // Texts are compared ignoring case and are rebuilt on every call. The first id
                // whose non-maritime text matches is returned.
                if (string.Equals(TranslateFuel(id, false), strFuel, StringComparison.InvariantCultureIgnoreCase))
                    return id;
            }
            return 0;
        }

        public bool IsOil
        {
            // Passing 0 as the active id only affects IsActive, which is not read here.
            get { return GetFuelDetails(0, GetCurrentFuelId()).FuelType == (int)FuelType.Oil; }
        }

        /// <summary> The data of fuel wFuelID (IsActive if it is wActFuelID). </summary>
        public FuelData350_2010 GetFuelDetails(ushort wActFuelID, ushort wFuelID)
        {
            TFUELFIX tFuel = new TFUELFIX();
            lock (m_settings.Device)
            {
                int hr = DriverObbera350_2010.OBBERA350SPI_GetAppFuelData(m_settings.DeviceID, wFuelID, ref tFuel);
                Helper2010.HandleError(hr, "GetAppFuelData", m_settings.Device);
            }
            FuelData350_2010 fuelData = new FuelData350_2010();
            fuelData.ID = wFuelID;
            fuelData.Name = TranslateFuel(wFuelID, false);
            fuelData.UserFuel = tFuel.byUserFuel != 0;
            fuelData.FuelType = tFuel.byFuelType;
            fuelData.O2Bezug = tFuel.fO2Ref;
            fuelData.CO2Max = tFuel.fCO2Max;
            fuelData.O2BezugDef = tFuel.fO2RefDef;
            fuelData.CO2MaxDef = tFuel.fCO2MaxDef;
            // If the device gives no coefficients, 16 zeros are used, and the name array below
            // follows whatever length results.
            fuelData.Coeff = tFuel.fCoeff ?? new float[16];
            // the instrument reports the coefficients without names
            fuelData.CoeffName = new string[fuelData.Coeff.Length];
            for (int i = 0; i < fuelData.CoeffName.Length; i++)
                fuelData.CoeffName[i] = string.Empty;
            fuelData.LossCoeffType = (TLossCoeffType)tFuel.byLossCoeffType;
            fuelData.IsParticleFuel = tFuel.byParticle != 0;
            fuelData.IsActive = wActFuelID == wFuelID;
            return fuelData;
        }

        /// <summary> The fuels of the instrument; setting writes back those marked Changed. </summary>
        public FuelData350_2010[] FuelList
        {
            get
            {
                // The active id is read once, so every entry in the list is compared against the
                // same active fuel.
                ushort wActive = GetCurrentFuelId();
                return Array.ConvertAll(GetFuelIds(), id => GetFuelDetails(wActive, id));
            }
            set
            {
                foreach (FuelData350_2010 fuelData in value)
                {
                    // Entries not marked Changed are skipped, so they are neither written nor
                    // logged.
                    if (!fuelData.Changed)
                        continue;
                    TFUELFIX tFuel = new TFUELFIX();
                    tFuel.wFuelID = fuelData.ID;
                    tFuel.byFuelType = (byte)fuelData.FuelType;
                    tFuel.byUserFuel = (byte)(fuelData.UserFuel ? 1 : 0);
                    tFuel.byLossCoeffType = (byte)fuelData.LossCoeffType;
                    tFuel.byParticle = (byte)(fuelData.IsParticleFuel ? 1 : 0);
                    tFuel.fO2Ref = fuelData.O2Bezug;
                    tFuel.fCO2Max = fuelData.CO2Max;
                    tFuel.fO2RefDef = fuelData.O2BezugDef;
                    tFuel.fCO2MaxDef = fuelData.CO2MaxDef;
                    // The native structure always carries 16 coefficients. Fewer are padded with
                    // zeros and more are cut off; for example, 10 values leave the last 6 at zero,
                    // and 20 values send only the first 16.
                    tFuel.fCoeff = new float[16];
                    if (fuelData.Coeff != null)
                        Array.Copy(fuelData.Coeff, tFuel.fCoeff, Math.Min(16, fuelData.Coeff.Length));
                    lock (m_settings.Device)
                    {
                        int hr = DriverObbera350_2010.OBBERA350SPI_SetAppFuelData(m_settings.DeviceID, tFuel);
                        Helper2010.HandleError(hr, "SetAppFuelData", m_settings.Device);
                    }
                    // The log line is written only after HandleError has returned for that fuel.
                    m_settings.Device.OnLogMessage(LogType.Info, 0, "fuel " + fuelData.ID + " written");
                }
            }
        }
    }
}

/*
 * Specializes the 330 device model for the obbera 300: it fixes the name, device type, order
 * number and location limit, and swaps in Storage300_2018 plus a dilution object built from the
 * same settings. The calibration interface is served by forwarding to the Sensor object and the
 * base online methods. GetSensorData merges sensor-module error states into the sensor list before
 * returning it. Time synchronization and particle measurement are turned into no-ops.
 */
using System;
using System.Windows.Forms;

using ElnoRex.Obbera330General;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Device Version T300 (based on 350_2010)
    /// </summary>
    public class Obbera300_2018 : Obbera330_2010, ICalibratable
    {
        /// <summary>
        /// Assigned only in ConstructStorage, so ICalibratable.Dilution returns null until that
        /// override has run.
        /// </summary>
        private IDilutive m_dilution;


        public Obbera300_2018(Obbera330Connection connection330,
                             bool bLogCommunication,
                             int iSerialNumber)
            : base(connection330, bLogCommunication, iSerialNumber)
        {
        }

        /// <summary>
        /// Creates the dilution helper as a side effect of building storage, so both are built from
        /// the same settings object.
        /// </summary>
        internal override Storage ConstructStorage(Settings m_settings, Configuration m_configuration)
        {
            this.m_dilution = new Dilution350_2010(m_settings);
            return new Storage300_2018(m_settings, m_configuration);
        }

        public override string Name
        {
            get
            {
                return "obbera 300";
            }
        }

        public override DeviceType DeviceType
        {
            get
            {
                return ElnoRex.DeviceType.Obbera300_2018;
            }
        }

        /// <summary>
        /// The global O2 reference value is used only when HasUsFuel reports a US fuel.
        /// </summary>
        public override bool UsesGlobalO2RefValue
        {
            get
            {
                return this.HasUsFuel();
            }
        }

        public override string OrderNumber
        {
            get
            {
                return "0633 3002";
            }
        }

        public override void SetUseParticleMeasurement(bool bIsParticleUsed)
        {
            // t300 hat keinen Partikelsensor
        }

        // wird nur von der CrossMgmt benutzt
        public virtual void UpdateLocationId(LocationDescr loc, string strLocationNew)
        {
            // The `as` casts yield null when m_storage is not a Storage300_2018 or loc is not a
            // LocationDescr2010; a null storage makes the next call throw NullReferenceException.
            Storage300_2018 storage = this.m_storage as Storage300_2018;
            storage.UpdateMeasplaceId(loc as LocationDescr2010, strLocationNew);
        }

        // wird nur von der CrossMgmt benutzt
        public virtual void UpdateFolderId(LocationDescr loc, string strFolderNew)
        {
            // Same cast pattern as UpdateLocationId, with the same null outcomes for the wrong
            // storage or location type.
            Storage300_2018 storage = this.m_storage as Storage300_2018;
            storage.UpdateFolderId(loc as LocationDescr2010, strFolderNew);
        }

        public string PhoneAppVersion
        {
            get { return m_settings.PhoneAppVersion; }
        }

        public string PhoneAndroidVersion
        {
            get { return m_settings.PhoneAndroidVersion; }
        }

        public string PhoneSerialNumber
        {
            get { return m_settings.PhoneSerialNumber; }
        }

        /// <summary>
        /// Caps the number of locations at 1500 for this device.
        /// </summary>
        public override int MaxAllowedLocations 
        { 
            get { return 1500; } 
        }

        /// <summary>
        /// Overridden with an empty body, so a sync request leaves the device clock as it is.
        /// </summary>
        public override void SynchronizeTime()
        {
        }

        public bool IsOnlineStopPossible
        {
            get
            {
                // An online stop is refused only while the status box reads Zeroing; every other
                // status allows it.
                return Settings.GetStatusBoxFrom(this.m_settings.Status) != StatusBox.Zeroing;
            }
        }


        /// <summary>
        /// Tells if the device supports comments on measplaces.
        /// This needs a lot of time, so it shouldn't be called too often.
        /// </summary>
        public virtual bool SupportsCommentsOnMeasPlaces
        {
            get { return this.m_storage.SupportsCommentsOnMeasplaces; }
        }

        #region Helper functions
        /// <summary>
        /// Returns true for exactly the nine listed measurement types and false for all others,
        /// including values not named in the switch.
        /// </summary>
        internal static bool IsMeasProg(E_MEAS_TYPE measType)
        {
            bool bIsMeasProg = false;
            switch (measType)
            {
                case E_MEAS_TYPE.MEAS_FLUEGAS:
                case E_MEAS_TYPE.MEAS_DELTAP:
                case E_MEAS_TYPE.MEAS_DRAUGHT:
                case E_MEAS_TYPE.MEAS_CO_AMB:
                case E_MEAS_TYPE.MEAS_DELTA_T:
                case E_MEAS_TYPE.MEAS_2_DELTAP:
                case E_MEAS_TYPE.MEAS_3_DELTAP:
                case E_MEAS_TYPE.MEAS_4_DELTAP:
                case E_MEAS_TYPE.MEAS_5_DELTAP:
                    {
                        bIsMeasProg = true;
                        break;
                    }
            }
            return bIsMeasProg;
        }
        #endregion



        #region ICalibratable Members

        /// <summary>
        /// Always reports 1, and the setter discards any assigned value.
        /// </summary>
        int ICalibratable.CanID
        {
            get { return 1; }
            set { }
        }

        SensorRecalValue ICalibratable.GetSensorRecalValue(CellTypes cellType, bool dilutionFlag, Einheit unitSensor)
        {
            return this.Sensor.GetSensorRecalValue(cellType, dilutionFlag, unitSensor);
        }

        IDilutive ICalibratable.Dilution
        {
            get { return m_dilution; }
        }

        /// <summary>
        /// Calls the base online methods directly, so this interface path skips any further
        /// override of StartOnline or StopOnline.
        /// </summary>
        void ICalibratable.StartOnline()
        {
            base.StartOnline();
        }

        void ICalibratable.StopOnline()
        {
            base.StopOnline();
        }

        bool ICalibratable.IsOnlineReady()
        {
            return base.IsOnlineReady();
        }

        Sensor350_2010[] ICalibratable.GetSensorData()
        {
            Sensor350_2010[] sensorData = this.Sensor.GetSensorData();
            // Reads the error states of module 15 once, then matches them against every sensor
            // below.
            ErrorState[] errorData = Error.GetErrorState(15 /* Sensormodul */);

            foreach (Sensor350_2010 aSensor in sensorData)
            {
                foreach (ErrorState e in errorData)
                {
                    // An error is attached only when its slot number is set and equals the
                    // sensor's Number; for example, an error with slot 2 goes to the sensor
                    // numbered 2, and an error with no slot goes to none.
                    if (e.SensorSlotNumber == aSensor.Number && e.SensorSlotNumber.HasValue)
                    {
                        aSensor.Errors.Add(e);
                    }
                }
            }

            return sensorData;
        }

        void ICalibratable.DoCrossAdjustement(int iPosition, int nCoeffIndex, float fValue)
        {
            this.Sensor.DoCrossAdjustement(iPosition, nCoeffIndex, fValue);
        }

        /// <summary>
        /// Reads and writes go straight to the base Password, so both paths share one value.
        /// </summary>
        string ICalibratable.Password
        {
            get { return base.Password; }
            set { base.Password = value; }
        }

        void ICalibratable.SetSensorRecalData(CellTypes cellType, float fSoll, float fIst, byte byMode)
        {
            this.Sensor.SetSensorRecalData(cellType, fSoll, fIst, byMode);
        }

        bool ICalibratable.IsCO2IRDirty()
        {
            return this.Sensor.IsCO2IRDirty();
        }

        #endregion
    }
}

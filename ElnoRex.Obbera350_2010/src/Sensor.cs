/*
 * Wraps the instrument's sensor functions exposed by DriverObbera350_2010: reading and writing the
 * O2 reference and NO2 addition, reading recalibration values and history, writing recalibration
 * data, listing connected cells with their cross gases, cut-off levels and filter info, and
 * running a cross adjustment by writing sensor module registers. All state comes from the shared
 * Settings object, which supplies the device ID and type, the connection check, error reporting
 * and logging. Most members lock on m_settings.Device so only one driver conversation runs at a
 * time. Driver return codes are mostly passed to Helper2010.HandleError right after each call, and
 * slow calls raise the driver timeout and set it back to 0 afterwards. Cut-off and filter
 * operations rebuild the full sensor list through GetSensorData to find a sensor by its slot
 * number.
 */
using System;
using Obbera.Base;
using Obbera.Base.Log;
using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Controlling Class for access to Sensors
    /// </summary>
    internal class Sensor
    {
        /// <summary>
        /// Memory area selector for sensor register writes; SetSensData shifts it left by
        /// BIT_POS_MEMORY_AREA and ORs in the register address.
        /// </summary>
        private const uint REQUEST_INTERNAL_MEM = 2;
        /// <summary>
        /// Number of float slots in the extern values register; SetExternVals writes all of them,
        /// 10 × 4 = 40 bytes, which stays under BLOCKSIZE_SENS.
        /// </summary>
        private const int GS_MAX_EXTERNVALUES = 10;

        /// <summary>
        /// Register addresses used by DoCrossAdjustement, written in the order extern values,
        /// align-init, align-set, align-save.
        /// </summary>
        private const uint GSREG_EXTERNVALUES = 0x3100; // extern Values            [float]
        private const uint GSREG_ALIGNINIT = 0x5000; // Begin Cross Adjustment   [u8]
        private const uint GSREG_ALIGNSET = 0x5100; // SetNorm                  [stuct]
        private const uint GSREG_ALIGNSAVE = 0x5200; // Verify & EEwrite         [struct]

        // iType
        /// <summary>
        /// no align
        /// </summary>
        private const byte GSALIGNTYPE_NONE = 0;
        /// <summary>
        /// external Align
        /// </summary>
        private const byte GSALIGNTYPE_EALIGN = 1;
        /// <summary>
        /// gas specific Align
        /// </summary>
        private const byte GSALIGNTYPE_GALIGN = 2;
        /// <summary>
        /// gas specific Alinx Recalibration
        /// </summary>
        private const byte GSALIGNTYPE_GRECAL = 3;
        /// <summary>
        /// factory Alignment Recalibration
        /// </summary>
        private const byte GSALIGNTYPE_CRECAL = 4;
        /// <summary>
        /// mark last valid TAlignType
        /// </summary>
        private const byte GSALIGNTYPE_LAST = 4;

        /// <summary>
        /// Largest payload in bytes that SetSensData accepts for one memory write; larger sizes are
        /// rejected before the driver call.
        /// </summary>
        private const uint BLOCKSIZE_SENS = 48;
        private const int BIT_POS_MEMORY_AREA = 22;
        /// <summary>
        /// Operation code passed as the first argument to SetSensorMemoryContent by SetSensData.
        /// </summary>
        private const byte MEM_WRITE = 1;

        /// <summary>
        /// Shared per-device context; its Device object is also the lock object that serialises the
        /// driver calls in this class.
        /// </summary>
        private Settings m_settings;

        /// <summary>
        /// Keeps the settings reference; no device access happens until a member is used.
        /// </summary>
        public Sensor(Settings settings)
        {
            this.m_settings = settings;
        }

        /// <summary>
        /// O2 reference value, taken from the fValue field of the measurement value structure the
        /// device returns.
        /// </summary>
        internal float O2Reference
        {
            get
            {
                lock (m_settings.Device) // only one thing at a time with device
                {
                    m_settings.CheckConnection();
                    TMEASVALUE value = new TMEASVALUE();
                    int err = DriverObbera350_2010.OBBERA350SPI_GetO2Ref(m_settings.DeviceID, ref value);
                    Helper2010.HandleError(err, "GetO2Ref", m_settings.Device);
                    return value.Value.fValue;
                }
            }

            set
            {
                // Accepted range is above 0 up to 25 inclusive; for example 21 passes, while 0 and
                // 25.1 are reported as ParameterInvalid before the device is touched.
                if (value <= 0.0f || value > 25.0f)
                {
                    m_settings.Device.ThrowError(DeviceError.ParameterInvalid); 
                }
                lock (m_settings.Device) // only one thing at a time with device
                {
                    m_settings.CheckConnection();
                    TMEASVALUE o2ref = new TMEASVALUE();
                    // The current structure is read first so that only fValue changes and the
                    // other fields returned by the device are sent back as they were.
                    int err = DriverObbera350_2010.OBBERA350SPI_GetO2Ref(m_settings.DeviceID, ref o2ref);
                    Helper2010.HandleError(err, "GetO2Ref", m_settings.Device);
                    o2ref.Value.fValue = value;
                    err = DriverObbera350_2010.OBBERA350SPI_SetO2Ref(m_settings.DeviceID, o2ref);
                    Helper2010.HandleError(err, "SetO2Ref", m_settings.Device);
                }
            }
        }

        /// <summary>
        /// NO2 addition value, read and written through the device's measurement value structure in
        /// the same way as O2Reference.
        /// </summary>
        internal float NO2Add
        {
            get
            {
                lock (m_settings.Device) // only one thing at a time with device
                {
                    m_settings.CheckConnection(); 
                    TMEASVALUE no2Add = new TMEASVALUE();

                    int err = DriverObbera350_2010.OBBERA350SPI_GetNO2Addition(m_settings.DeviceID, ref no2Add);
                    Helper2010.HandleError(err, "GetNO2Addition", m_settings.Device);
                    return no2Add.Value.fValue;
                }
            }

            set
            {
                // Range is 0 to 99 inclusive, so unlike the O2 reference a value of 0 is allowed.
                if (value < 0.0f || value > 99.0f)
                {
                    m_settings.Device.ThrowError(DeviceError.ParameterInvalid); 
                }
                lock (m_settings.Device) // only one thing at a time with device
                {
                    m_settings.CheckConnection();
                    TMEASVALUE no2Add = new TMEASVALUE();
                    // Same read-modify-write as the O2 reference: fetch the whole structure,
                    // replace fValue, send it back.
                    int err = DriverObbera350_2010.OBBERA350SPI_GetNO2Addition(m_settings.DeviceID, ref no2Add);
                    Helper2010.HandleError(err, "GetNO2Addition", m_settings.Device);
                    no2Add.Value.fValue = value;
                    err = DriverObbera350_2010.OBBERA350SPI_SetNO2Addition(m_settings.DeviceID, no2Add);
                    Helper2010.HandleError(err, "SetNO2Addition", m_settings.Device);
                }
            }
        }

        /// <summary>
        /// Reads the device's recalibration output value for one cell and pairs it with the live
        /// view value of the same channel. Connection and measurement-capable device type are
        /// checked before the lock is taken. The dilution flag is sent as 1 or 0. The unit the
        /// device reports must equal unitSensor, otherwise ParameterInvalid is reported, so the
        /// caller must know the cell's unit in advance.
        /// </summary>
        internal SensorRecalValue GetSensorRecalValue(CellTypes cellType, bool dilutionFlag, Einheit unitSensor)
        {
            SensorRecalValue sensorRecalValue = new SensorRecalValue();

            m_settings.CheckConnection(); 
            if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
            {
                m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
            }

            lock (m_settings.Device) // only one thing at a time with device
            {
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "in GetSensorRecalValue " + cellType);
                TOUTCHANNEL outchannel = new TOUTCHANNEL();
                int err = DriverObbera350_2010.OBBERA350SPI_GetSensorRecalValue(m_settings.DeviceID, (byte)(dilutionFlag ? 1 : 0), (uint)cellType, ref outchannel);
                Helper2010.HandleError(err, "GetSensorRecalValue", m_settings.Device);
                if (outchannel.MeasValue.wUnit != (ushort)unitSensor)
                {
                    m_settings.Device.ThrowError(DeviceError.ParameterInvalid);
                }

                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "" + outchannel.MeasValue.Value.fValue + " " + outchannel.MeasValue.wUnit.ToString() + " " + outchannel.MeasValue.byExp + " " + outchannel.ChannelInfo.byCon);
                sensorRecalValue.fOutChannel = outchannel.MeasValue.Value.fValue;
                // Looks up the live reading whose channel ident and unit match the recalibration
                // channel; see GetViewValue for the not-found case.
                sensorRecalValue.fViewValue = this.GetViewValue(outchannel.ChannelInfo.dwIdent, unitSensor);
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "OutChannel:" + sensorRecalValue.fOutChannel + " fViewValue:" + sensorRecalValue.fViewValue);
                return sensorRecalValue;
            }
        }

        /// <summary>
        /// Scans the current values from Settings for a channel with the given ident and unit; if
        /// several match, the last one wins. -1 marks not found, so no match, and also a matching
        /// reading of exactly -1, is logged with the ident's name and reported as ParameterInvalid.
        /// </summary>
        private float GetViewValue(uint dwIdent, Einheit unitSensor)
        {
            float fViewValue = -1f;
            foreach (TVIEWVALUE tViewValue in this.m_settings.GetCurrentValues())
            {
                TVIEWVALUE tViewValueLocal = tViewValue;
                if (tViewValueLocal.tChannelInfo.dwIdent == dwIdent && tViewValueLocal.tMeasValue.wUnit == (ushort)unitSensor)
                {
                    fViewValue = tViewValueLocal.tMeasValue.Value.fValue;
                }
            }
            if (fViewValue == -1f)
            {
                m_settings.Device.OnLogMessage(LogType.Error, 0, "view ident for " + IdToString.GetIdent(DeviceType.OBBERA350_2010, dwIdent, false));
                m_settings.Device.ThrowError(DeviceError.ParameterInvalid);
            }
            return fViewValue;
        }

        /// <summary>
        /// Sends one recalibration record for a cell: mode, cell ID, today's date, target (fSoll)
        /// and actual (fIst) values. The driver timeout is raised to 10000 for this call and set
        /// back to 0 directly after it, before the return code is looked at.
        /// </summary>
        internal void SetSensorRecalData(CellTypes cellType, float fSoll, float fIst, byte byMode)
        {
            m_settings.CheckConnection(); 
            if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
            {
                m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
            }

            lock (m_settings.Device) // only one thing at a time with device
            {
                // increase use Timeout for time critical call
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 10000);

                TSENSORRECALDATA tSensorRecalData = new TSENSORRECALDATA();
                tSensorRecalData.byCalMode = (E_RECAL)(sbyte)byMode;
                // wAdditional Data is filled by dll
                tSensorRecalData.dwCellID = (uint)cellType;

                // DateTime.Today gives the local date only; its year, month and day are copied
                // into the calibration record.
                DateTime dtDate = DateTime.Today;
                tSensorRecalData.tCalData.fCalibrDate.wYear = (ushort)dtDate.Year;
                tSensorRecalData.tCalData.fCalibrDate.byMonth =(byte)dtDate.Month;
                tSensorRecalData.tCalData.fCalibrDate.byDay = (byte)dtDate.Day;
                    
                tSensorRecalData.tCalData.fCalibrSoll = fSoll;
                tSensorRecalData.tCalData.fCalibrIst = fIst;

                int err = DriverObbera350_2010.OBBERA350SPI_SetSensorRecalData(m_settings.DeviceID, tSensorRecalData);

                // Restored before the result is checked, so an error report below happens with the
                // timeout already back at 0.
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);

                // Only modes 0 and 1 have their return code checked; for byMode 2 and above a
                // driver error is not reported and the method returns normally.
                if (byMode < 2)
                {
                    Helper2010.HandleError(err, "SetSensorRecalData", m_settings.Device);
                }
            }
        }

        /// <summary>
        /// Returns true when the dirty-bit mask read from the device has the
        /// DIRTY_REASON_AIR_ANGULAR_DISTORTION bit set; other bits in the mask do not affect the
        /// result.
        /// </summary>
        internal bool IsCO2IRDirty()
        {
            m_settings.CheckConnection(); 
            if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
            {
                m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
            }

            lock (m_settings.Device) // only one thing at a time with device
            {
                uint dwDirtyBits = 0;
                int err = DriverObbera350_2010.OBBERA350SPI_GetDirtyBits(m_settings.DeviceID, ref dwDirtyBits);
                Helper2010.HandleError(err, "GetDirtyBits", m_settings.Device);

                if ((dwDirtyBits & (uint)E_DIRTY_REASON.DIRTY_REASON_AIR_ANGULAR_DISTORTION) != 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds one Sensor350_2010 per connected cell by querying the driver cell by cell: cell
        /// data by index, cut-off levels by cell type, then filter info. The timeout is 10000 for
        /// the count, 5000 before each cell data read and 8000 before each filter read, and is
        /// reset to 0 after the loop. FindSensor and IsNO2AdditionUsefull call this, so each of
        /// them pays for a full rescan of all cells.
        /// </summary>
        internal virtual Sensor350_2010[] GetSensorData()
        {
            Sensor350_2010[] sensors = null;

            if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
            {
                m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
            }

            lock (m_settings.Device) // only one thing at a time with device
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 10000);
                m_settings.CheckConnection(); 

                byte nummerApplications = 0;
                // The count arrives as a byte, so at most 255 cells; a count of 0 returns an empty
                // array.
                int err = DriverObbera350_2010.OBBERA350SPI_GetNumConnectedCells(m_settings.DeviceID, ref nummerApplications);

                Helper2010.HandleError(err, "GetNumConnectedCells", m_settings.Device);

                sensors = new Sensor350_2010[nummerApplications];
                for (int i = 0; i < nummerApplications; i++)
                {
                    TCELLDATA tCellData = new TCELLDATA();
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
                    // Cells are addressed here by zero-based index, but the sensor's Number is the
                    // device slot number, which is what FindSensor matches against.
                    err = DriverObbera350_2010.OBBERA350SPI_GetSensorDatabyIndex(m_settings.DeviceID, (byte)i, ref tCellData);
                    Helper2010.HandleError(err, "GetSensorDatabyIndex", m_settings.Device);
                    Sensor350_2010 sensor = new Sensor350_2010();

                    sensor.SerialNumber = (int)tCellData.dwSerialNr;
                    sensor.CellType = (CellTypes)(int)tCellData.dwCellType;
                    sensor.Number = tCellData.bySlotNr;
                    sensor.Precision = tCellData.byExp;
                    sensor.Unit = (Einheit)tCellData.wUnit;
                    // The name comes from the raw cell type code, not from the mapped SensorType.
                    sensor.Name = IdToString.GetSensor(tCellData.dwCellType);
                    sensor.CrossGasses = new System.Collections.Generic.List<SensorType2010>();
                    m_settings.Device.OnLogMessage(LogType.Info, 0, "Sensor " + sensor.Name + " " + sensor.CellType);
                    // Derives SensorType from the cell type's group bits; it must run before the
                    // cut-off decision below, which tests SensorType.
                    sensor = SetSensorType(ref sensor);
                    // Cross gases are keyed on the exact CellTypes value, not its group, so a cell
                    // type not listed here gets an empty list even if its group has listed
                    // members.
                    switch (sensor.CellType)
                    {
                        case CellTypes.NO:
                        case CellTypes.NO_2:
                            sensor.CrossGasses.Add(SensorType2010.NO2); 
                            break;
                        case CellTypes.NO2:
                            sensor.CrossGasses.Add(SensorType2010.H2S);
                            break;
                        case CellTypes.SO2_Legacy:
                        case CellTypes.SO2:
                        case CellTypes.SO2_2:
                        case CellTypes.SO2Low:
                        case CellTypes.SO2Low_2:
                            sensor.CrossGasses.Add(SensorType2010.NO2);
                            sensor.CrossGasses.Add(SensorType2010.CO);
                            break;
                        case CellTypes.CxHy:
                            sensor.CrossGasses.Add(SensorType2010.CO);
                            break;
                        case CellTypes.H2S:
                            sensor.CrossGasses.Add(SensorType2010.CO);
                            sensor.CrossGasses.Add(SensorType2010.SO2);
                            sensor.CrossGasses.Add(SensorType2010.NO);
                            sensor.CrossGasses.Add(SensorType2010.NO2);
                            break;
                        case CellTypes.NOLow:
                            sensor.CrossGasses.Add(SensorType2010.NO2);
                            break;
                        default:
                            break;
                    }

                    TCUTOFFLEVELS tLevel = new TCUTOFFLEVELS();
                    // Cut-off levels are requested with the raw cell type code from the cell data.
                    err = DriverObbera350_2010.OBBERA350SPI_GetSensorCutoffLevel(m_settings.DeviceID, tCellData.dwCellType, ref tLevel);
                    Helper2010.HandleError(err, "GetSensorCutoffLevel", m_settings.Device);

                    sensor.ActualValue = tLevel.fAct;
                    sensor.MaxValue = tLevel.fMax;
                    // Together with fMax this fixes the range SetCutOff accepts: 0 to fMax
                    // inclusive.
                    sensor.MinValue = 0;

                    // CO2 and O2 sensors are marked as having no cut-off level, and SetCutOff
                    // reports ParameterInvalid for them.
                    if (sensor.SensorType == SensorType2010.CO2 || sensor.SensorType == SensorType2010.O2)
                    {
                        sensor.HasCutOffLevel = false;
                    }
                    else
                    {
                        sensor.HasCutOffLevel = true;
                    }

                    

                    // Replaced below by the resettable flag the driver returns.
                    sensor.HasFilterTimeToBeReset = true;

                    sensor.FilterLifeTime = 0;
                    sensor.FilterRemaining = 0;
                    byte sensorFilterResettable = 0;
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 8000);
                    // Filter info is requested by CellType cast back to uint, and the lifetime and
                    // remaining values are written straight into the sensor's fields.
                    err = DriverObbera350_2010.OBBERA350SPI_GetSensorFilterInfo(m_settings.DeviceID, (uint)sensor.CellType, ref sensor.FilterLifeTime, ref sensor.FilterRemaining, ref sensorFilterResettable);
                    Helper2010.HandleError(err, "GetSensorFilterInfo", m_settings.Device);
                    // Only a flag value of exactly 1 counts as resettable; any other value gives
                    // false, which makes ResetFilter refuse this sensor.
                    sensor.HasFilterTimeToBeReset = (sensorFilterResettable == 1);

                    sensors[i] = sensor;
                    // Errors starts as an empty list; nothing in this class adds to it.
                    sensors[i].Errors = new System.Collections.Generic.List<ErrorState>();
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);

                return sensors;
            }
        }

        /// <summary>
        /// Maps the group bits of CellType (CellType &amp; GroupMask) to a SensorType2010 value.
        /// Each group is tested on its own and a later match would overwrite an earlier one; if no
        /// group matches, SensorType keeps the value it had. The sensor is taken by ref and also
        /// returned, and GetSensorData assigns the return value back.
        /// </summary>
        private static Sensor350_2010 SetSensorType(ref Sensor350_2010 sensor)
        {
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupO2)
                sensor.SensorType = SensorType2010.O2;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupCO)
                sensor.SensorType = SensorType2010.CO;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupCOH2)
                sensor.SensorType = SensorType2010.COH2;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupCOLow)
                sensor.SensorType = SensorType2010.COLow;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNO)
                sensor.SensorType = SensorType2010.NO;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNOLow)
                sensor.SensorType = SensorType2010.NOLow;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNO2)
                sensor.SensorType = SensorType2010.NO2;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupSO2)
                sensor.SensorType = SensorType2010.SO2;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupSO2Low)
                sensor.SensorType = SensorType2010.SO2Low;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupCO2)
                sensor.SensorType = SensorType2010.CO2;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupCxHy)
                sensor.SensorType = SensorType2010.CxHy;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupH2S)
                sensor.SensorType = SensorType2010.H2S;
            if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNOx)
                sensor.SensorType = SensorType2010.NOx;

            return sensor;
        }

        /// <summary>
        /// Returns true only for the four listed device types when the connected cells include an
        /// NO or NOLow cell and no NO2 or NOx cell. Example: NO plus O2 gives true, NO plus NO2
        /// gives false, and a single NOx cell gives false because it sets both flags. Any exception
        /// while reading sensor data is caught and the decision uses whatever flags were set before
        /// it.
        /// </summary>
        internal bool IsNO2AdditionUsefull()
        {
            bool isUsefull = false;
            if (m_settings.DeviceType == DeviceType.OBBERA350_2010
                || m_settings.DeviceType == DeviceType.OBBERA316NO_2
                || m_settings.DeviceType == DeviceType.OBBERA300
                || m_settings.DeviceType == DeviceType.OBBERA335NO)
            {
                bool hasNitricOxideCell = false;
                bool hasNitrousOxygen = false;
                try
                {
                    foreach (Sensor350_2010 sensor in this.GetSensorData())
                    {
                        if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNO2)
                        {
                            hasNitrousOxygen = true;
                        }
                        // An NOx cell counts both as a nitric oxide cell and as an NO2 cell.
                        if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNOx)
                        {
                            hasNitricOxideCell = true;
                            hasNitrousOxygen = true;

                        }
                        if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNO)
                        {
                            hasNitricOxideCell = true;
                        }
                        if ((sensor.CellType & CellTypes.GroupMask) == CellTypes.GroupNOLow)
                        {
                            hasNitricOxideCell = true;
                        }
                    }
                }
                catch
                {
                }
                if (hasNitricOxideCell)
                {
                    if (hasNitrousOxygen)
                    {
                        isUsefull = false;
                    }
                    else
                    {
                        isUsefull = true;
                    }
                }
                else
                {
                    isUsefull = false;
                }
            }

            return isUsefull;
        }

        /// <summary>
        /// Reads the recalibration history of one cell. An unmanaged buffer for 64 TCALIBRATIONDATA
        /// records is allocated, the driver fills it and reports in wCount how many it wrote, and
        /// each record is then copied out by pointer arithmetic. Device types without measurement
        /// get UnsupportedFunction and an empty result object.
        /// </summary>
        internal SensorCalData350 GetCalibrationData(CellTypes cellType)
        {
            SensorCalData350 sensorCalData = new SensorCalData350();
            lock (m_settings.Device) // only one thing at a time with device
            {
                if (this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
                {
                    m_settings.CheckConnection(); 
                    ushort wCount = 0;
                    // Buffer capacity in records, passed to the driver as the upper bound.
                    uint dwMaxCount = 64;
                    IntPtr calibrationDataPtr = new IntPtr();
                    calibrationDataPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)(dwMaxCount * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TCALIBRATIONDATA))));
                    int err = DriverObbera350_2010.OBBERA350SPI_GetSensorRecalDatalist(this.m_settings.DeviceID, (uint)cellType, ref wCount, calibrationDataPtr, dwMaxCount);
                    // The buffer pointer is handed to HandleError together with the return code.
                    Helper2010.HandleError(err, "GetSensorRecalDatalist", this.m_settings.Device, calibrationDataPtr);

                    sensorCalData.CountRecal = wCount;

                    // Only the first wCount records are read back from the buffer.
                    sensorCalData.Calibrations = new CalData350[wCount];
                    for (int i = 0; i < wCount; i++)
                    {

                        // Record i starts at the base address plus i times the marshalled record
                        // size; if that size were 20 bytes, record 2 would start 40 bytes in.
                        IntPtr lineptr = new IntPtr(calibrationDataPtr.ToInt64() + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TCALIBRATIONDATA)));

                        TCALIBRATIONDATA pMgebuf = (TCALIBRATIONDATA)System.Runtime.InteropServices.Marshal.PtrToStructure(lineptr, typeof(TCALIBRATIONDATA));
                        sensorCalData.Calibrations[i] = new CalData350();
                        try
                        {
                            // The date fields come straight from the device; an impossible date
                            // such as month 0 makes the DateTime constructor throw, and the catch
                            // substitutes a fixed fallback date.
                            sensorCalData.Calibrations[i].Date = new DateTime(pMgebuf.fCalibrDate.wYear, pMgebuf.fCalibrDate.byMonth, pMgebuf.fCalibrDate.byDay);
                        }
                        catch
                        {
                            sensorCalData.Calibrations[i].Date = new DateTime(2010, 1, 1);
                        }
                        sensorCalData.Calibrations[i].Ist = pMgebuf.fCalibrIst;
                        sensorCalData.Calibrations[i].Soll = pMgebuf.fCalibrSoll;
                        // Actual over target in percent: Ist 95 and Soll 100 give 95. This is
                        // float division, so a Soll of 0 yields infinity or NaN rather than an
                        // exception.
                        sensorCalData.Calibrations[i].NachKalfaktor = 100 * pMgebuf.fCalibrIst / pMgebuf.fCalibrSoll;
                    }
                    // Freed after all records are copied; the managed structures above hold
                    // copies, not pointers into the buffer.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(calibrationDataPtr);
                }
                else
                {
                    this.m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
                }
            }

            return sensorCalData;
        }

        /// <summary>
        /// Sets a new cut-off level for the sensor in slot iSensor. The slot must be non-negative,
        /// the value must lie between the sensor's MinValue (0) and MaxValue (the device's fMax),
        /// and the sensor must have a cut-off level. Example: with fMax 500, a value of 450 is
        /// written, while 600 fails the upper-bound Demand.
        /// </summary>
        internal void SetCutOff(int iSensor, float fNewValue)
        {
            Demand.That(iSensor, "iSensor").IsGreaterThanOrEqualTo(0); 
            this.m_settings.CheckConnection();

            lock (m_settings.Device) // only one thing at a time with device
            {
                // FindSensor runs a full GetSensorData scan that takes the same lock again; C#
                // locks are reentrant, so this does not block the current thread.
                Sensor350_2010 sensor = FindSensor(iSensor);

                Demand.That(fNewValue, "fNewValue").IsLessThanOrEqualTo(sensor.MaxValue);
                Demand.That(fNewValue, "fNewValue").IsGreaterThanOrEqualTo(sensor.MinValue);

                if (sensor.HasCutOffLevel)
                {
                    // The level is written by cell type; the slot number only serves to find which
                    // cell type to address.
                    int err = DriverObbera350_2010.OBBERA350SPI_SetSensorCutoffLevel(this.m_settings.DeviceID, (uint)sensor.CellType, fNewValue);
                    Helper2010.HandleError(err, "SetSensorCutoffLevel", this.m_settings.Device);
                }
                else
                {
                    this.m_settings.Device.ThrowError(DeviceError.ParameterInvalid, "sensor of type " + sensor.CellType + " has no cut-off level");
                }
            }
        }

        /// <summary>
        /// Finds the sensor whose slot Number equals iSensor in a fresh GetSensorData result, and
        /// the first match wins. A placeholder with Number -1 stands for not found, and that case
        /// is reported as InternalError "sensor not found".
        /// </summary>
        private Sensor350_2010 FindSensor(int iSensor)
        {
            m_settings.CheckConnection(); 
            lock (m_settings.Device) // only one thing at a time with device
            {
                Sensor350_2010 sensor = new Sensor350_2010();
                sensor.Number = -1;

                Sensor350_2010[] sensors = this.GetSensorData();
                if (sensors == null)
                {
                    this.m_settings.Device.ThrowError(DeviceError.InternalError, "wrong device type");
                }
                foreach (Sensor350_2010 s in sensors)
                {
                    if (s.Number == iSensor)
                    {
                        sensor = s;
                        break;
                    }
                }
                if (sensor.Number == -1)
                {
                    this.m_settings.Device.ThrowError(DeviceError.InternalError, "sensor not found");
                }
                return sensor;
            }
        }

        /// <summary>
        /// Resets the filter usage counter of the sensor in slot iSensor, only when GetSensorData
        /// reported its filter as resettable; otherwise the Demand fails before any driver call.
        /// </summary>
        internal void ResetFilter(int iSensor)
        {
            this.m_settings.CheckConnection();

            lock (m_settings.Device) // only one thing at a time with device
            {
                Sensor350_2010 sensor = this.FindSensor(iSensor);

                /* set filter reset request */
                Demand.That(sensor.HasFilterTimeToBeReset, "filter can be reset").IsTrue();
                // The reset goes through SetSensorPPMHour with the cell type; the name given to
                // HandleError differs from the driver function name.
                int err = DriverObbera350_2010.OBBERA350SPI_SetSensorPPMHour(this.m_settings.DeviceID, (uint)sensor.CellType);
                Helper2010.HandleError(err, "SetSensorFilterInfoReset", this.m_settings.Device);
            }
        }

        /// <summary>
        /// Writes the align-init register of module iPosition with align type GSALIGNTYPE_CRECAL.
        /// The structure is marshalled into a temporary unmanaged buffer, written through
        /// SetSensData, followed by an error-state log, and the buffer is then freed. It is called
        /// from DoCrossAdjustement after the device has been put in calibration state and the
        /// extern values have been written.
        /// </summary>
        private void StartCrossAdjustment(int iPosition)
        {
            GSREG_ALIGNINIT_REG pAlignInit = new GSREG_ALIGNINIT_REG();

            /* set align type */
            pAlignInit.byType = GSALIGNTYPE_CRECAL;
            m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNINIT_REG byType:           " + pAlignInit.byType);

            // Buffer size equals the marshalled size of the structure; SetSensData rejects
            // anything over 48 bytes.
            IntPtr lpBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(pAlignInit));
            System.Runtime.InteropServices.Marshal.StructureToPtr(pAlignInit, lpBuffer, false);

            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sizeof(AlignInit) " + System.Runtime.InteropServices.Marshal.SizeOf(pAlignInit));
            this.SetSensData((byte)iPosition, REQUEST_INTERNAL_MEM, GSREG_ALIGNINIT, lpBuffer, (uint)System.Runtime.InteropServices.Marshal.SizeOf(pAlignInit));
            this.LogErrorState();

            System.Runtime.InteropServices.Marshal.FreeHGlobal(lpBuffer);
        }


        /// <summary>
        /// Runs one cross adjustment on module iPosition (0 to 5) for coefficient nCoeffIndex (0 to
        /// 4). The sequence is: switch to calibration state, write the extern values with fValue in
        /// slot nCoeffIndex, write align-init, write align-set, save the adjustment, then return to
        /// measure state, with a 1 second pause after most steps. The argument checks run before
        /// the lock is taken.
        /// </summary>
        internal void DoCrossAdjustement(int iPosition, int nCoeffIndex, float fValue)
        {
            this.m_settings.CheckConnection(); 
            this.LogErrorState();
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "DoCrossAdjustment: Position " + iPosition + " CoeffIndex " + nCoeffIndex + " Value  " + fValue);
            if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
            {
                this.m_settings.Device.ThrowError(DeviceError.UnsupportedFunction);
            }
            // Valid coefficient index is 0 to 4, even though the extern values block has 10 slots.
            if (nCoeffIndex < 0 || nCoeffIndex >= 5)
            {
                this.m_settings.Device.ThrowError(DeviceError.ParameterInvalid);
            }
            // Valid positions are 0 to 5; the position is used as the module number in every
            // register write below.
            if (iPosition < 0 || iPosition >= 6)
            {
                this.m_settings.Device.ThrowError(DeviceError.ParameterInvalid);
            }

            lock (m_settings.Device) // only one thing at a time with device
            {
                // Puts the device in calibration state before the registers are written;
                // SetModusMeasure at the end switches it back.
                this.SetModusGasabgl();
                System.Threading.Thread.Sleep(1000);

                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "SetExternVals ");
                this.SetExternVals(nCoeffIndex, iPosition, fValue);
                System.Threading.Thread.Sleep(1000);

                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "StartCrossAdjustment ");
                this.StartCrossAdjustment(iPosition);
                System.Threading.Thread.Sleep(1000);

                GSREG_ALIGNSET_REG pAlignData = new GSREG_ALIGNSET_REG();
                // Channel 0 and the coefficient index select which coefficient the align-set
                // applies to.
                pAlignData.byChan = 0;
                pAlignData.byIndex = (byte)nCoeffIndex;
                // Both target values are sent as 0; fValue reaches the sensor through the extern
                // values.
                pAlignData.fRawTgtVal = 0;
                pAlignData.fNormTgtVal = 0;

                this.m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSET_REG byChan:      " + pAlignData.byChan);
                this.m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSET_REG byIndex:     " + pAlignData.byIndex);
                this.m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSET_REG fRawTgtVal:  " + pAlignData.fRawTgtVal);
                this.m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSET_REG fNormTgtVal: " + pAlignData.fNormTgtVal);
                IntPtr lpBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(pAlignData));
                System.Runtime.InteropServices.Marshal.StructureToPtr(pAlignData, lpBuffer, false);

                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "SetSensData ");
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sizeof(AlignSet) " + System.Runtime.InteropServices.Marshal.SizeOf(pAlignData));
                // Written to the same module as the extern values and align-init.
                this.SetSensData((byte)iPosition, REQUEST_INTERNAL_MEM, GSREG_ALIGNSET, lpBuffer, (uint)System.Runtime.InteropServices.Marshal.SizeOf(pAlignData));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(lpBuffer);

                System.Threading.Thread.Sleep(1000);
                this.LogErrorState();

                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "SaveCrossAdjustment ");
                // The save record is sent with serial number 0.
                this.SaveCrossAdjustment(iPosition, 0);
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "SetModusMeasure ");
                this.SetModusMeasure();
                System.Threading.Thread.Sleep(1000);
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "DoCrossAdjustment finished");
            }
        }

        /// <summary>
        /// Makes sure measurement 1 is selected, changing it only if the device reports a different
        /// one, then sets the measurement state to calibration.
        /// </summary>
        private void SetModusGasabgl()
        {
            byte meas = 0;
            int err = DriverObbera350_2010.OBBERA350SPI_GetCurrentMeasurement(this.m_settings.DeviceID, ref meas);
            Helper2010.HandleError(err, "GetCurrentMeasurement", this.m_settings.Device);
            if (meas != 1)
            {
                err = DriverObbera350_2010.OBBERA350SPI_SetCurrentMeasurement(this.m_settings.DeviceID, 1);
                Helper2010.HandleError(err, "SetCurrentMeasurement", this.m_settings.Device);
            }
            err = DriverObbera350_2010.OBBERA350SPI_SetActMeasState(this.m_settings.DeviceID, E_MEAS_STATES.MEAS_STATE_CALIBRATION);
            Helper2010.HandleError(err, "SetActMeasState", this.m_settings.Device);
        }
        /// <summary>
        /// Selects measurement 1 the same way as SetModusGasabgl, then sets the measurement state
        /// back to measure.
        /// </summary>
        private void SetModusMeasure()
        {
            byte meas = 0;
            int err = DriverObbera350_2010.OBBERA350SPI_GetCurrentMeasurement(this.m_settings.DeviceID, ref meas);
            Helper2010.HandleError(err, "GetCurrentMeasurement", this.m_settings.Device);
            if (meas != 1)
            {
                err = DriverObbera350_2010.OBBERA350SPI_SetCurrentMeasurement(this.m_settings.DeviceID, 1);
                Helper2010.HandleError(err, "SetCurrentMeasurement", this.m_settings.Device);
            }
            err = DriverObbera350_2010.OBBERA350SPI_SetActMeasState(this.m_settings.DeviceID, E_MEAS_STATES.MEAS_STATE_MEASURE);
            Helper2010.HandleError(err, "SetActMeasState", this.m_settings.Device);
        }

        /// <summary>
        /// Builds the 10-float extern values block with fValue at nCoeffIndex and 0 everywhere
        /// else; index 2 with 3.5 gives 0, 0, 3.5, 0, 0, 0, 0, 0, 0, 0. All 40 bytes are written to
        /// the extern values register of module iPosition.
        /// </summary>
        private void SetExternVals(int nCoeffIndex, int iPosition, float fValue)
        {
            float[] externVals = new float[GS_MAX_EXTERNVALUES];
            for (int i = 0; i < externVals.Length; i++)
            {
                if (i == nCoeffIndex)
                {
                    externVals[i] = fValue;
                }
                else
                {
                    externVals[i] = 0;
                }
            }
            // Marshal.Copy moves the floats into the unmanaged buffer in order, so slot i lands at
            // byte offset 4 × i.
            IntPtr lpBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(float) * GS_MAX_EXTERNVALUES);
            System.Runtime.InteropServices.Marshal.Copy(externVals, 0, lpBuffer, GS_MAX_EXTERNVALUES);

            this.SetSensData((byte)iPosition, REQUEST_INTERNAL_MEM, GSREG_EXTERNVALUES, lpBuffer, (uint)(sizeof(float) * GS_MAX_EXTERNVALUES));
            this.LogErrorState();
            System.Runtime.InteropServices.Marshal.FreeHGlobal(lpBuffer);
        }

        /// <summary>
        /// Fills the align-save record with class 1, the current local date, device ID 350, the
        /// given serial number, flow 1 and pressure 0, and writes it to module iPosition.
        /// </summary>
        private void SaveCrossAdjustment(int iPosition, uint dwSerialNumber)
        {
            GSREG_ALIGNSAVE_REG pAlignSave = new GSREG_ALIGNSAVE_REG();
            pAlignSave.byClass = 1;
            DateTime time = DateTime.Now;
            pAlignSave.wYear = (UInt16)time.Year;
            pAlignSave.byMonth = (byte)time.Month;
            pAlignSave.byDay = (byte)time.Day;
            pAlignSave.dwDeviceID = 350;
            pAlignSave.dwDeviceSN = dwSerialNumber;
            pAlignSave.fFlow = 1;
            pAlignSave.fPressure = 0;

            m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSAVE_REG byClass:         " + pAlignSave.byClass);
            m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSAVE_REG dwDeviceID:      " + pAlignSave.dwDeviceID);
            m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSAVE_REG dwDeviceSN:      " + pAlignSave.dwDeviceSN);
            m_settings.Device.OnLogMessage(LogType.Debug, MessageLevel.Detailed, "GSREG_ALIGNSAVE_REG fFlow:           " + pAlignSave.fFlow);

            IntPtr lpBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(pAlignSave));
            System.Runtime.InteropServices.Marshal.StructureToPtr(pAlignSave, lpBuffer, false);

            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sizeof(AlignSave) " + System.Runtime.InteropServices.Marshal.SizeOf(pAlignSave));
            this.SetSensData((byte)iPosition, REQUEST_INTERNAL_MEM, GSREG_ALIGNSAVE, lpBuffer, (uint)System.Runtime.InteropServices.Marshal.SizeOf(pAlignSave));
            this.LogErrorState();
            System.Runtime.InteropServices.Marshal.FreeHGlobal(lpBuffer);
        }

        /// <summary>
        /// Writes up to BLOCKSIZE_SENS bytes from an unmanaged buffer into a sensor module's
        /// memory. The final address combines memory area and register address; the driver timeout
        /// is 5000 for the write and goes back to 0 before the return code is checked. The caller
        /// owns ptrData and frees it after this returns.
        /// </summary>
        private void SetSensData(byte byModulNr, uint dwMemArea, uint dwAdresse, IntPtr ptrData, uint dwSize)
        {
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData ModulNr " + byModulNr);
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData MemArea " + dwMemArea);
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData Adresse " + dwAdresse);
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData Size    " + dwSize);
            // Sizes above 48 bytes are reported as ParameterInvalid; exactly 48 is allowed.
            if (dwSize > BLOCKSIZE_SENS)
            {
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData invalid value");
                m_settings.Device.ThrowError(DeviceError.ParameterInvalid);
            }

            // The memory area goes into bits 22 and up: area 2 with register 0x5000 gives (2 <<
            // 22) | 0x5000 = 0x800000 | 0x5000 = 0x805000. Register addresses must stay below 1 <<
            // 22 or they would overlap the area bits.
            uint dwAddress = (dwMemArea << BIT_POS_MEMORY_AREA) | dwAdresse;
            DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 5000);
            // dwSize is passed twice, as the byte count to write and as the buffer size.
            int err = DriverObbera350_2010.OBBERA350SPI_SetSensorMemoryContent(this.m_settings.DeviceID, MEM_WRITE, byModulNr, dwAddress, dwSize, ptrData, dwSize);
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData SetSensorMemoryContent: return code " + err);
            DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0);
            Helper2010.HandleError(err, "SetSensorMemoryContent", this.m_settings.Device);
            this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "Sensor::SetSensData finished");
        }

        /// <summary>
        /// Logs each error state; "no error" is written only when the list is null or empty.
        /// </summary>
        private void LogErrorState()
        {
            bool errorLogged = false;
            // Called after register writes, so the device's error list at each step shows up in
            // the debug log.
            ErrorState[] errors = this.m_settings.Device.GetErrorState();
            if (errors != null)
            {
                for (int i = 0; i < errors.Length; i++)
                {
                    this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "ErrorState " + errors[i].Number);
                    errorLogged = true;
                }
            }
            if (!errorLogged)
            {
                this.m_settings.Device.OnLogMessage(LogType.Debug, 0, "no error");
            }
        }

        /// <summary>
        /// Reads or writes the device's negative-values switch as a byte: on read 0 means false and
        /// any other value true; on write true sends 1 and false sends 0.
        /// </summary>
        public bool GetSensorNegativeValues
        {
            get
            {
                byte ucNegativeValues = 0;
                DriverObbera350_2010.OBBERA350SPI_GetSensorNegativeValues(m_settings.DeviceID, ref ucNegativeValues);
                return (ucNegativeValues == 0) ? false : true;
            }
            set
            {
                byte ucNegativeValues = 0;
                if (value == true) ucNegativeValues = 1;
                DriverObbera350_2010.OBBERA350SPI_SetSensorNegativeValues(m_settings.DeviceID, ucNegativeValues);
            }
        
        }
    }
}

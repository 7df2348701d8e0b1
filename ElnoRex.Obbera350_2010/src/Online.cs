/*
 * Runs live (online) measurement across the boxes in m_settings.Messboxes. Most public calls lock
 * m_settings.Device, walk the boxes and select each one by writing its CanID (and usually its
 * DeviceType) into the shared Settings before querying it. Calling ReadOnlineConfiguration before
 * ReadOnlineValues matters. It records a fuel flag per CanID that ReadOnlineValues restores, and
 * both methods emit each box's channels followed by the calculated channels in the same order, so
 * labels and values line up by index. Start switches boxes to a suitable mode and starts them, and
 * IsOnlineReady is polled until every box measures while zeroing progress is tracked.
 * GetActualMeasurement merges cached and current values into named records.
 */
using System;
using System.Windows.Forms;
using NValidate.Framework;
using Obbera.Base;
using Obbera.Base.Log;
using ElnoRex.Obbera330General;
using System.Collections.Generic;
using ElnoRex.Obbera350_2010;

namespace ElnoRex.Obbera350_2010
{
    class Online
    {
        /// <summary>
        /// The shared settings object that every method writes CanID and DeviceType into, so that
        /// later calls address the chosen box.
        /// </summary>
        protected Settings m_settings;
        private Configuration m_configuration;
        /// <summary>
        /// The number subtracted from each value's exponent in ReadOnlineValues.
        /// </summary>
        private int m_iAdditionalOnlineDigits;
        private bool m_bOnlineActive;
        /// <summary>
        /// When true, ReadOnlineValues formats values even while a box's byMeasState is not 2,
        /// instead of emitting "-".
        /// </summary>
        private bool m_bOnlineValuesFreshAir;
        private bool m_bIsMaritime;
        private bool m_bHasFuel;
        /// <summary>
        /// Holds the fuel flag captured for each box in ReadOnlineConfiguration and restored in
        /// ReadOnlineValues, so a box gets a fuel column in both lists or in neither.
        /// </summary>
        private Dictionary<int, bool> m_hasFuelByCanID = new Dictionary<int, bool>();
        /// <summary>
        /// Holds the durations of recent value reads in milliseconds. The list is cleared per
        /// configuration read, capped at 20 entries and handed to ComputeConnectionQuality.
        /// </summary>
        private List<double> _onlineReadingTimes;

        public int AdditionalOnlineDigits 
        { 
            get {return m_iAdditionalOnlineDigits;}
            set
            {
                // A negative value is reported as ValueOutOfRange through the device before it is
                // assigned.
                if (value < 0) m_settings.Device.ThrowError(DeviceError.ValueOutOfRange);                
                m_iAdditionalOnlineDigits = value;
            }
        }

        public Online(Settings settings, Configuration configuration)
        {
            m_settings = settings;
            IsActive = false;
            // Zero passes the setter's range check, so the constructor never reaches the device
            // error path.
            AdditionalOnlineDigits = 0;
            m_bOnlineValuesFreshAir = false;
            _onlineReadingTimes = new List<double>();
            m_configuration = configuration;
        }        

        /// <summary>
        /// Computes the minimum online cycle from the number of boxes. The count includes every
        /// box, not only boxes with measurement. One box gives 1. With the CAN case XL connection,
        /// 2 boxes give 1, 3–4 give 2, 5–8 give 3 and 9 or more give 5. Without it the result is 5
        /// × (n − 1), so 4 boxes give 15.
        /// </summary>
        public int GetMinOnlineCycle()
        {
            int iMinInterval = 1;
            int iTestoboxes = m_settings.Messboxes.Count;
            if (iTestoboxes > 1)
            {
                if (m_settings.IsConnectedViaCanCaseXL)
                {
                    if (iTestoboxes < 9)              
                    {
                        if (iTestoboxes < 5)
                        {
                            if (iTestoboxes < 3)
                                iMinInterval = 1;
                            else
                                iMinInterval = 2;
                        }
                        else
                            iMinInterval = 3;
                    }
                    else
                        iMinInterval = 5;
                }
                else
                    iMinInterval = 5 * (iTestoboxes - 1);
            }
            return iMinInterval;
        }
        
        /// <summary>
        /// Builds one label per current value of each measuring box, in the form unit, space, ident
        /// and CAN suffix, followed by that box's calculated channels. As a side effect it may
        /// switch a box to flue gas mode and it resets the read-time history.
        /// </summary>
        public virtual string[] ReadOnlineConfiguration()
        {
            m_settings.Device.OnLogMessage(LogType.Fine, 0, "Entering ReadOnlineConfiguration");
            m_settings.CheckConnection();
            // Clears the history so that connection quality is computed only from reads made after
            // this configuration.
            _onlineReadingTimes.Clear();
            // Refreshes the maritime flag, which changes the ident names produced here and in
            // GetActualMeasurement.
            m_bIsMaritime = m_configuration.IsMaritime;
            List<string> channelList = new List<string>();
            lock(m_settings.Device)
            {
                // The check uses the DeviceType left from earlier calls, before the loop
                // overwrites it per box.
                if (m_settings.DeviceType == DeviceType.obbera330i1) ThrowIfAveragingIsEnabled();
                foreach (Messbox messbox in m_settings.Messboxes.Values) 
                {
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                    {
                        // Selects the box. The calls below act on whichever CanID and DeviceType
                        // are set at the time.
                        m_settings.CanID = messbox.CanID;
                        m_settings.DeviceType = messbox.DeviceType;
                        SetOnlineMeasType();
                        // Stores the flag computed by SetOnlineMeasType under this box's CanID for
                        // ReadOnlineValues.
                        m_hasFuelByCanID[messbox.CanID] = m_bHasFuel;
                        TVIEWVALUE[] currentValue = m_settings.GetCurrentValues();
                        foreach (TVIEWVALUE value in currentValue)
                        {
                            TVIEWVALUE tViewValue = value;
                            string strUnit = IdToString.GetUnit(m_settings.DeviceType, tViewValue.tMeasValue.wUnit);
                            string strChannel = IdToString.GetIdent(m_settings.DeviceType, tViewValue.tChannelInfo.dwIdent, m_bIsMaritime);
                            channelList.Add(strUnit + " " + strChannel + m_settings.GetCurrentCanSuffix());
                        }
                        // Calculated labels come after the box's own channels, which matches the
                        // position where AddCalculatedOnlineValues appends the values.
                        AddCalculatedChannelsToOnlineConfiguration(channelList);
                    }
                }
                m_settings.Device.OnLogMessage(LogType.Fine, 0, "Leaving  " + channelList.Count + "ReadOnlineConfiguration");
                return channelList.ToArray();
            }
        }

        /// <summary>
        /// Raises AveragingIsNotSupported when the box's measurement program state is active and
        /// the current measurement type is one that Obbera300_2018.IsMeasProg accepts.
        /// </summary>
        private void ThrowIfAveragingIsEnabled()
        {
            // A device type other than obbera330i1 raises a device error.
            if (m_settings.DeviceType != DeviceType.obbera330i1) m_settings.Device.ThrowError(DeviceError.OperationNotSupported);
            E_MEASPROG_STATE state = (E_MEASPROG_STATE)m_settings.Status.byMeasProgState;
            if (state == E_MEASPROG_STATE.PROGSTATE_ACTIVE && Obbera300_2018.IsMeasProg(m_settings.GetCurrentMeasType())) 
                m_settings.Device.ThrowError(DeviceError.AveragingIsNotSupported); 
        }

        /// <summary>
        /// Sets the fuel flag from the measurement type current on entry. Only after that does it
        /// switch to flue gas mode when that type cannot run online.
        /// </summary>
        protected virtual void SetOnlineMeasType()
        {
            m_bHasFuel = new MeasTypeTranslator().HasFuel(m_settings.GetCurrentMeasType());
            if (IsWrongMeasurementTypeForOnlineMeasurement()) m_settings.MeasMode = MeasMode.Fluegas;
        }

        /// <summary>
        /// Adds the dilution factor label for obbera350 and the fuel label when a fuel applies.
        /// AddCalculatedOnlineValues must add the matching values in the same order.
        /// </summary>
        protected virtual void AddCalculatedChannelsToOnlineConfiguration(List<string> channelList)
        {
            // The CAN suffix keeps labels distinct when several boxes produce the same calculated
            // channel.
            if (m_settings.DeviceType == DeviceType.obbera350) channelList.Add(m_settings.Device.GetChannelIdent("DilutionFactor") + m_settings.GetCurrentCanSuffix());
            if (m_bHasFuel) channelList.Add(m_settings.Device.GetChannelIdent("Fuel") + m_settings.GetCurrentCanSuffix());
        }
        
        /// <summary>
        /// Maps each current value of each measuring box to an integer from its ident and unit, in
        /// the same order as the box's values in ReadOnlineConfiguration. Unlike that method, it
        /// adds no entries for calculated channels.
        /// </summary>
        public int[] ReadOnlineNormIDs()
        {
            m_settings.CheckConnection();
            m_bIsMaritime = m_configuration.IsMaritime;
            List<int> normIdList = new List<int>();
            lock(m_settings.Device)
            {
                foreach (Messbox messbox in m_settings.Messboxes.Values) 
                {
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                    {
                        m_settings.CanID = messbox.CanID;
                        m_settings.DeviceType = messbox.DeviceType;
                        TVIEWVALUE[] currentValue = m_settings.GetCurrentValues();
                        foreach (TVIEWVALUE value in currentValue)
                        {
                            TVIEWVALUE tViewValue = value;
                            // Zero is kept for any ident or unit that has no case below. For
                            // example, ident 258 with unit 2 gives 1002, but ident 258 with unit 5
                            // gives 0.
                            int iResult = 0;
                            uint dwIdent = tViewValue.tChannelInfo.dwIdent;
                            int wUnit = tViewValue.tMeasValue.wUnit;
                            switch (dwIdent)
                            {
                                case 258:
                                    if (wUnit == 1) iResult = 1001;
                                    if (wUnit == 2) iResult = 1002;
                                    break;
                                case 257:
                                    if (wUnit == 1) iResult = 1101;
                                    if (wUnit == 2) iResult = 1102;
                                    break;
                                case 16777476:
                                    if (wUnit == 1) iResult = 1201;
                                    if (wUnit == 2) iResult = 1202;
                                    break;
                                case 263:
                                    if (wUnit == 1) iResult = 1301;
                                    if (wUnit == 2) iResult = 1302;
                                    break;
                                case 769:
                                    if (wUnit == 23) iResult = 4010;
                                    if (wUnit == 24) iResult = 4011;
                                    if (wUnit == 25) iResult = 4012;
                                    break;
                                case 1281:
                                    if (wUnit == 73) iResult = 4999;
                                    break;
                                case 2305:
                                    if (wUnit == 130) iResult = 2003;
                                    break;
                                case 2310:
                                    if (wUnit == 130) iResult = 2103;
                                    if (wUnit == 131) iResult = 2104;
                                    break;
                                case 2306:
                                    if (wUnit == 130) iResult = 2303;
                                    if (wUnit == 131) iResult = 2304;
                                    break;
                                case 2311:
                                    if (wUnit == 130) iResult = 2403;
                                    if (wUnit == 131) iResult = 2404;
                                    break;
                                case 2318:
                                    if (wUnit == 130) iResult = 2503;
                                    if (wUnit == 131) iResult = 2504;
                                    break;
                                case 2313:
                                    if (wUnit == 130) iResult = 2603;
                                    if (wUnit == 131) iResult = 2604;
                                    break;
                                case 2307:
                                    if (wUnit == 130) iResult = 2703;
                                    if (wUnit == 131) iResult = 2704;
                                    break;
                                // These idents map to one result whatever the unit is.
                                case 2326:
                                    iResult = 5020;
                                    break;
                                case 2316:
                                    iResult = 5121;
                                    break;
                                case 2330:
                                    if (wUnit == 130) iResult = 3503;
                                    break;
                                case 2329:
                                    if (wUnit == 130) iResult = 3803;
                                    if (wUnit == 131) iResult = 3804;
                                    break;
                                case 2823:
                                    iResult = 5221;
                                    break;
                                case 2817:
                                    iResult = 5321;
                                     break;
                                case 2819:
                                     iResult = 5421;
                                     break;
                                case 2818:
                                     iResult = 5521;
                                     break;
                                case 2824:
                                     iResult = 5621;
                                     break;
                                case 2317:
                                     if (wUnit == 130) iResult = 3603;
                                     if (wUnit == 131) iResult = 3604;
                                     break;
                            }
                            // Exactly one entry is added per value, including zeros, so positions
                            // stay aligned with the box's values.
                            normIdList.Add(iResult);
                        }
                    }
                }                
                return normIdList.ToArray();
            }
        }

        /// <summary>
        /// For each measuring box other than obbera330i1, this reads every measurement cache slot
        /// through the driver and then adds the box's current values. Each value is converted by
        /// AddActualValuesToList, which replaces an earlier entry with the same name, unit and ZIV
        /// name. A later value therefore replaces an earlier one with the same key.
        /// </summary>
        public ActualMeasurementValue[] GetActualMeasurement()
        {
            List<ActualMeasurementValue> actualValue = new List<ActualMeasurementValue>();           
            lock (m_settings.Device)
            {
                foreach (Messbox messbox in m_settings.Messboxes.Values)
                {
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType))
                    {
                        m_settings.CanID = messbox.CanID;
                        m_settings.DeviceType = messbox.DeviceType;
                        // The obbera330i1 has no measurement cache read here; only its current
                        // values are taken.
                        if (m_settings.DeviceType != DeviceType.obbera330i1)
                        {
                            byte byCounter = 0;
                            // Gets the number of cache slots. A count of zero skips the cache
                            // loop, and only current values are added.
                            int iError = DriverObbera350_2010.OBBERA350SPI_GetMeasCacheCounter(m_settings.DeviceID, ref byCounter);
                            Helper2010.HandleError(iError, "GetMeasCacheCounter", m_settings.Device);

                            for (byte byCacheIndex = 0; byCacheIndex < byCounter; byCacheIndex++)
                            {
                                byte byNoOfValues = 0;
                                // Gets how many values the slot holds, which sizes both the
                                // managed array and the unmanaged buffer.
                                iError = DriverObbera350_2010.OBBERA350SPI_GetMeasCacheNumberOfValues(m_settings.DeviceID, byCacheIndex, ref byNoOfValues);
                                Helper2010.HandleError(iError, "GetMeasCacheNumberOfValues", m_settings.Device);

                                TVIEWVALUE[] tValues = new TVIEWVALUE[byNoOfValues];
                                TMEASCACHE_VALUES tCacheValues = new TMEASCACHE_VALUES();
                                
                                // Allocates count × struct size bytes in unmanaged memory. Three
                                // values take three times the size of TVIEWVALUE.
                                IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(byNoOfValues * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TVIEWVALUE)));                
                                iError = DriverObbera350_2010.OBBERA350SPI_GetMeasCacheValues(m_settings.DeviceID, byCacheIndex, ref tCacheValues, pData, byNoOfValues);
                                Helper2010.HandleError(iError, "GetMeasCacheValues", m_settings.Device, pData);


                                for (int valueIndex = 0; valueIndex < byNoOfValues; valueIndex++)
                                {
                                    // Element i lies at base + i × struct size, so index 2 starts
                                    // two struct sizes past pData.
                                    IntPtr ptr = new IntPtr(pData.ToInt64() + (valueIndex * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TVIEWVALUE))));
                                    tValues[valueIndex] = (TVIEWVALUE)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(TVIEWVALUE));
                                }
                                
                                // The buffer is released only after every struct has been copied
                                // into tValues.
                                System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
                                // Cached values are labelled with the measurement type stored with
                                // their slot, not with the box's current type.
                                AddActualValuesToList(ref actualValue, tValues, (E_MEAS_TYPE)tCacheValues.byMeasType);
                            }
                        }                       
                        // Current values are added last, so they replace cached entries that share
                        // a key.
                        AddActualValuesToList(ref actualValue, m_settings.GetCurrentValues(), m_settings.GetCurrentMeasType());
                    }
                }
                return actualValue.ToArray();
            }
        }

        /// <summary>
        /// Converts each value to an ActualMeasurementValue and keeps at most one entry per name,
        /// unit and ZIV name. A new entry removes the earlier match and is appended at the end.
        /// </summary>
        private void AddActualValuesToList(ref List<ActualMeasurementValue> actualValue, TVIEWVALUE[] tValues, E_MEAS_TYPE eMeasType)
        {
            foreach (TVIEWVALUE value in tValues)
            {
                TVIEWVALUE tViewValue = value;
                // Under a draught measurement, values with ident 257 are left out.
                if(eMeasType == E_MEAS_TYPE.MEAS_DRAUGHT && tViewValue.tChannelInfo.dwIdent == 257u)                
                    continue;


                ActualMeasurementValue data = new ActualMeasurementValue();
                // This string is passed by ref with strUnit. Whatever GetIdentNameZIV2013 leaves
                // in the two strings becomes data.Average and data.UnitZIV.
                string strAVGNone = "AVG_NONE";

                string strUnit = ZIV.GetUnitNameZIV2013(tViewValue.tMeasValue.wUnit);                            
                string strChannel = ZIV.GetIdentNameZIV2013(tViewValue.tChannelInfo.dwIdent, ref strUnit, ref strAVGNone, eMeasType);

                data.Name = IdToString.GetIdent(m_settings.DeviceType, tViewValue.tChannelInfo.dwIdent, m_bIsMaritime);      
                // A value whose ident has no name is dropped entirely.
                if (data.Name.Length == 0) continue;

                data.NameZIV = strChannel;
                data.Unit = IdToString.GetUnit(m_settings.DeviceType, tViewValue.tMeasValue.wUnit);
                data.UnitZIV =  strUnit;
                // This ident is treated as two-state. It is formatted with exponent 0, and a
                // result starting with "2" is stored as "0" and one starting with "3" as "1". Any
                // other result drops the value.
                if (tViewValue.tChannelInfo.dwIdent == 2147818242u)
                {
                    string strResult = m_settings.Device.ConvertValueToString(tViewValue.tMeasValue.Value.fValue, (int)tViewValue.tMeasValue.Value.dwError, 0, tViewValue.GetDilutionFactorGasOnly(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    if (strResult.StartsWith("2"))
                    {
                        data.ValueAsString = "0";
                        data.Error = "ERR_NONE";
                    }
                    else if (strResult.StartsWith("3"))
                    {
                        data.ValueAsString = "1";
                        data.Error = "ERR_NONE";
                    }
                    else
                        continue;
                } 
                else
                {
                    // The formatting uses invariant culture, unlike ReadOnlineValues, so the
                    // stored strings do not depend on the machine's locale.
                    string strValue = m_settings.Device.ConvertValueToString(tViewValue.tMeasValue.Value.fValue, (int)tViewValue.tMeasValue.Value.dwError, (int)tViewValue.tMeasValue.byExp, tViewValue.GetDilutionFactorGasOnly(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    // A "-" from the converter is stored as "0" flagged ERR_NOT_VALID.
                    if (strValue.Equals("-"))
                    {
                        data.ValueAsString = "0";
                        data.Error = "ERR_NOT_VALID";
                    }
                    else
                    {
                        data.ValueAsString = strValue;
                        data.Error = "ERR_NONE";
                    }
                }
                data.Average = strAVGNone;
                // Each add first removes a prior match, so at most one match can exist and
                // stopping at the first is enough.
                for(int i = 0; i < actualValue.Count; i++)
                {
                    if (actualValue[i].Name.Equals(data.Name) && actualValue[i].Unit.Equals(data.Unit) && actualValue[i].NameZIV.Equals(data.NameZIV))
                    {
                        actualValue.RemoveAt(i);
                        break;
                    }
                }
                actualValue.Add(data);
            }
        }

        /// <summary>
        /// Puts the device in slave mode and emits one string per current value of each measuring
        /// box, followed by the calculated values. This follows the label layout of
        /// ReadOnlineConfiguration, and each read is timed for the connection quality estimate.
        /// </summary>
        public string[] ReadOnlineValues()
        {
            m_settings.Device.OnLogMessage(LogType.Sport, 0, "Entering ReadOnlineValues");
            m_settings.CheckConnection();
            lock(m_settings.Device)
            {
                m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);                
                List<string> channelList = new List<string>(0);
                foreach (Messbox messbox in m_settings.Messboxes.Values) 
                {
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                    {
                        m_settings.CanID = messbox.CanID;
                        // Restores this box's fuel flag. If the CanID was never configured,
                        // TryGetValue sets the flag to false.
                        m_hasFuelByCanID.TryGetValue(messbox.CanID, out m_bHasFuel);
                        DateTime startReadingTimes = DateTime.Now;
                        TVIEWVALUE[] currentValueset = m_settings.GetCurrentValues();
                        // Only the GetCurrentValues call is timed.
                        StoreTimeConsumedForReadingTheValues(startReadingTimes);
                        MEAS_STATUS status = m_settings.Status;
                        // Stays "x1" unless some value reports a dilution factor whose magnitude
                        // is not 1. The last such value wins, so a factor of -5 gives "x5".
                        string strDilutionFactor = "x1";
                        foreach (TVIEWVALUE value in currentValueset)
                        {
                            TVIEWVALUE tValue = value;
                            // A placeholder is still added for every value, which keeps the count
                            // aligned with the labels.
                            if (status.byMeasState != 2 && !m_bOnlineValuesFreshAir)
                                channelList.Add("-");
                            else
                            {
                                if(Math.Abs(tValue.GetDilutionFactorGasOnly()) != 1.0f) strDilutionFactor = "x" + Math.Abs(tValue.GetDilutionFactorGasOnly());
                                // The exponent is lowered by the additional digits, so byExp 2
                                // with one extra digit gives 1. The result can be negative.
                                int iExp = tValue.tMeasValue.byExp - m_iAdditionalOnlineDigits;
                                // Idents that carry float values go through the converter with the
                                // current culture. The others are formatted by NoFloat.
                                if(NoFloat.ContainsFloatValues(tValue.tChannelInfo.dwIdent))
                                    channelList.Add(m_settings.Device.ConvertValueToString(tValue.tMeasValue.Value.fValue, (int)tValue.tMeasValue.Value.dwError, iExp, tValue.GetDilutionFactorGasOnly(), System.Globalization.NumberFormatInfo.CurrentInfo));
                                else
                                    channelList.Add(new NoFloat(tValue, m_settings.DeviceType).ToString());                                    
                            }
                        }
                        // Calculated values are appended even when the box's values were
                        // placeholders, so each box always contributes the same number of entries
                        // as in its labels.
                        AddCalculatedOnlineValues(channelList, strDilutionFactor);
                    }
                }
                m_settings.Device.OnLogMessage(LogType.Sport, 0, "Leaving " + channelList.Count + "ReadOnlineValues");
                return channelList.ToArray();
            }
        }        

        /// <summary>
        /// Must append in the same order as AddCalculatedChannelsToOnlineConfiguration: the
        /// dilution factor for obbera350, then the fuel name when the box uses fuel.
        /// </summary>
        protected virtual void AddCalculatedOnlineValues(List<string> channelList, string strDilutionFactor)
        {
            if (m_settings.DeviceType == DeviceType.obbera350) channelList.Add(strDilutionFactor);
            if (m_bHasFuel)  channelList.Add(m_settings.Fuel.GetCurrentFuelName(m_bIsMaritime));
        }

        /// <summary>
        /// Keeps at most 20 entries. Above that it removes the larger of the first two, so index 0
        /// holds the smallest of the oldest readings. For [30, 10, …] it removes 30, and for [10,
        /// 30, …] it also removes 30.
        /// </summary>
        private void StoreTimeConsumedForReadingTheValues(DateTime start)
        {
            TimeSpan duration = DateTime.Now - start;
            _onlineReadingTimes.Add(duration.TotalMilliseconds);
            if (_onlineReadingTimes.Count > 20)
            {
                if (_onlineReadingTimes[0] < _onlineReadingTimes[1])
                    _onlineReadingTimes.RemoveAt(1);
                else
                    _onlineReadingTimes.RemoveAt(0);
            }
            m_settings.ComputeConnectionQuality(_onlineReadingTimes);
        }

        /// <summary>
        /// Set true by Start and false by Stop.
        /// </summary>
        public bool IsActive
        {
            get {return m_bOnlineActive;}
            set {m_bOnlineActive = value;}
        }
        
        public bool HasOnlineOptions()
        {
            return true;
        } 
        
        public Panel CreateOnlineOptionsPanel()
        {
            return (Panel)Helper2010.NotImplementedYet(m_settings.Device);
        } 
        
        /// <summary>
        /// Returns true once no box is zeroing or idle. A fresh-air box counts as ready but does not
        /// override an earlier box that is not ready. A box that is neither
        /// measuring nor in fresh air is given a start command.
        /// </summary>
        public virtual bool IsOnlineReady()
        {
            DateTime start = DateTime.Now;
            m_settings.Device.OnLogMessage(LogType.Coarse, 0, "entering IsOnlineReady at " + start);
            bool bResult = true;            
            m_settings.CheckConnection();
            // A box that is zeroing adds one percentage to this list when its maximum is positive.
            List<float> passedPercentages = new List<float>(m_settings.Messboxes.Count);
            lock(m_settings.Device)
            {
                foreach (Messbox messbox in m_settings.Messboxes.Values)
                {
                    // Slave mode is set on each pass, before the box is selected.
                    m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                    {
                        m_settings.CanID = messbox.CanID;
                        MEAS_STATUS status = m_settings.Status;                        
                        StatusBox statusBox = Settings.GetStatusBoxFrom(status);
                        if (statusBox == StatusBox.Zeroing)
                        {
                            bResult = false;
                            m_settings.Device.OnLogMessage(LogType.Coarse, 0, "passed: " + status.dwCurrentValue);
                            // The maximum minus the current value, as a percentage of the maximum.
                            // For example, a maximum of 60 with a current of 15 gives 75. The
                            // guard skips boxes whose maximum is 0, which avoids a division by
                            // zero.
                            if (status.dwMaxValue > 0)
                                passedPercentages.Add((((status.dwMaxValue - status.dwCurrentValue) * 100) / status.dwMaxValue));
                        }
                        else if (statusBox != StatusBox.Measuring && statusBox != StatusBox.FreshAir)
                        {
                            bResult = false;
                            // An idle or otherwise not-ready box is given a start command here, so
                            // repeated polling starts such boxes.
                            m_settings.Action = E_MEAS_ACTION.MEAS_START;
                        }
                    } 
                    m_settings.Device.OnLogMessage(LogType.Coarse, 0, "Is online ready after box " + messbox.CanID + "=" + bResult);
                }
                SetMinimumProgress(passedPercentages);
                m_settings.Device.OnLogMessage(LogType.Coarse, 0, "leaving IsOnlineReady from " + start + " and returning " + bResult);
                return bResult;
            }
        }

        /// <summary>
        /// Takes the lowest percentage among zeroing boxes. PercentZeroingPassed only rises during
        /// a run: with [75, 40] and a previous 50 it stays 50. An empty list leaves it unchanged.
        /// </summary>
        private void SetMinimumProgress(List<float> passedPercentages)
        {
            if (passedPercentages.Count > 0)
            {
                float minProgress = passedPercentages[0];
                foreach (float passedPercentage in passedPercentages)
                {
                    float p = (float)passedPercentage;
                    minProgress = Math.Min(minProgress, p);
                }
                PercentZeroingPassed = Math.Max(minProgress, PercentZeroingPassed);
                m_settings.Device.OnLogMessage(LogType.Coarse, 0, "Setting progress to " + PercentZeroingPassed);
            }
        }

        /// <summary>
        /// Prepares and starts each measuring box, then holds for at least one second before
        /// marking online active and resetting zeroing progress to 1.
        /// </summary>
        public virtual void Start()
        {
            DateTime start = DateTime.Now;
            m_settings.Device.OnLogMessage(LogType.Fine, 0, "entering StartOnline");
            m_settings.CheckConnection();
            lock(m_settings.Device)
            {
                foreach (Messbox messbox in m_settings.Messboxes.Values) 
                {
                    if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                    {
                        m_settings.CanID = messbox.CanID;
                        m_settings.DeviceType = messbox.DeviceType;
                        if (IsWrongMeasurementTypeForOnlineMeasurement())
                        {
                            // A box that is not idle is cancelled and given 50 ms before its mode
                            // is changed to flue gas.
                            if (m_settings.GetStatusBox(m_settings.CanID) != StatusBox.Idle)
                            {
                                m_settings.Action = E_MEAS_ACTION.MEAS_CANCEL;
                                System.Threading.Thread.Sleep(50);
                            }
                            m_settings.MeasMode = MeasMode.Fluegas;
                        }
                        ConfirmProbeChangedMessageIfNeeded();
                        // The instance is discarded, so only its constructor runs here.
                        new MeasProg(m_settings);
                        m_settings.Action = E_MEAS_ACTION.MEAS_START;
                    }
                }
                TimeSpan timePassed = DateTime.Now - start;
                // If the loop took less than a second, a full extra second is waited. A loop of
                // 0.3 s makes Start last about 1.3 s.
                if (timePassed.TotalSeconds < 1)
                    System.Threading.Thread.Sleep(1000);
                IsActive = true;
                PercentZeroingPassed = 1.0f;
                m_settings.Device.OnLogMessage(LogType.Fine, 0, "leaving StartOnline");
            }
        }

        /// <summary>
        /// On obbera330i1 only, fetches new log entries (passing 15) and confirms each one whose
        /// category is 24 and section is 15.
        /// </summary>
        private void ConfirmProbeChangedMessageIfNeeded()
        {
            if (m_settings.DeviceType == DeviceType.obbera330i1)
            {
                ErrorLogEntry errorLog = new ErrorLogEntry(m_settings);
                foreach (LOGENTRYSET entrySet in errorLog.GetNewLogEntries(15))
                {
                    LOGENTRYSET logEntry = entrySet;
                    if (logEntry.logEntry.byCategory == 24 &&
                        logEntry.logEntry.bySection == 15)
                    {
                        errorLog.ConfirmOneLogEntry(logEntry.logEntry);
                    }  
                }                
            }  
        }

        /// <summary>
        /// Returns true when the current measurement type cannot run online. For types not listed
        /// it is true unless the type is among the available online types. The obbera324 is never
        /// blocked.
        /// </summary>
        protected virtual bool IsWrongMeasurementTypeForOnlineMeasurement()
        {
            bool bResult = true;
            switch (m_settings.DeviceType)
            {
                case DeviceType.obbera300_first_generation:
                case DeviceType.obbera300:
                {
                   // For these types the check depends only on the mode: anything other than flue
                   // gas is wrong.
                   bResult = (m_settings.MeasMode != MeasMode.Fluegas);
                    break;                 
                }
                case DeviceType.obbera324:
                {
                    bResult = false;
                    break;                 
                }
                default:
                {
                    // Searches the available online types linearly for the box's current
                    // measurement type.
                    E_MEAS_TYPE currentMeasType = m_settings.GetCurrentMeasType();                    
                    foreach(MeasType measType in Obbera350_2010.GetAvailableOnlineMeasTypes())
                    {
                        if (measType.eMeasType == currentMeasType)
                        {
                            bResult = false;
                            break;
                        }
                    }
                        break;
                    
                }
            }
            return bResult;
        }

        /// <summary>
        /// Sends a stop command to each measuring box and then clears IsActive.
        /// </summary>
        public virtual void Stop()
        {
            m_settings.CheckConnection();
            foreach (Messbox messbox in m_settings.Messboxes.Values) 
            {
                if (m_settings.IsBoxWithMeasurement(messbox.DeviceType)) 
                {
                    m_settings.CanID = messbox.CanID;
                    m_settings.DeviceType = messbox.DeviceType;
                    m_settings.Action = E_MEAS_ACTION.MEAS_STOP;
                }
            }
            IsActive = false;
        }

        /// <summary>
        /// Affects only obbera350 boxes and cancels any running measurement first. Phase 0 starts
        /// the measurement, phase 1 forces rinsing, and any other value only cancels.
        /// </summary>
        internal void SetOnlinePhase(int iPhase)
        {
            foreach (Messbox messbox in m_settings.Messboxes.Values)
            {
                if (messbox.DeviceType == DeviceType.obbera350)
                {
                    m_settings.CanID = messbox.CanID;
                    // A cancel is sent only to a box that is not idle. Every phase other than 0
                    // and 1 leaves it at that.
                    if (m_settings.GetStatusBox(m_settings.CanID) != StatusBox.Idle)
                        m_settings.Action = E_MEAS_ACTION.MEAS_CANCEL;
                    switch (iPhase)
                    {
                        case 0:
                            m_settings.Action = E_MEAS_ACTION.MEAS_START;
                            break;
                        case 1:
                            m_settings.Action = E_MEAS_ACTION.MEAS_RINSE_FORCE;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Read by ReadOnlineValues to emit values while a box is not in measuring state 2.
        /// </summary>
        public bool OnlineValuesFreshAir
        {
            get { return m_bOnlineValuesFreshAir; }
            set { m_bOnlineValuesFreshAir = value; }
        }  

        /// <summary>
        /// Reset to 1 by Start and raised by SetMinimumProgress as zeroing advances.
        /// </summary>
        public float PercentZeroingPassed { get; internal set; }
    }
}

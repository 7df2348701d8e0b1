/*
 * Builds the column layout of one stored protocol from the device's channel descriptors and
 * answers per-row questions about it. The constructor fetches the raw TMEMCHAN array through the
 * driver and registers each usable channel with the XmlProtocol. It keeps a ProtocolChannel per
 * column, keyed by device column index, and collects mean values for an optional mean value row.
 * Time and dilution info columns are not added as channels; only their device positions are kept.
 * Later row readers use those positions to pull timestamps out of raw row buffers and to refresh
 * per-channel dilution flags with UpdateDilutionBools before reading GetAreDiluted.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using Obbera.Base;

namespace ElnoRex.Obbera350_2010
{
    class Channels
    {
        public int Count { get { return channels.Count; } }

        /// <summary>
        /// Keyed by the channel's column index in the device data, not by output order; the output
        /// position is kept in each ProtocolChannel.iIndex, so keys can have gaps where skipped
        /// columns were.
        /// </summary>
        Dictionary<int, ProtocolChannel> channels = new Dictionary<int, ProtocolChannel>();
        /// <summary>
        /// Non-float channels with this ident are not added as columns; their positions are
        /// recorded as the timestamp or end time column instead.
        /// </summary>
        const uint IDENT_TIME = 265216;
        private Settings m_settings;
        /// <summary>
        /// Device column of the timestamp channel; stays 0 if the protocol has none, so timestamp
        /// reads then use column 0.
        /// </summary>
        private int m_iPositionTimeChannelInDevice;
        private int m_iDilutionInfoChannelPos;
        /// <summary>
        /// Device column of the end time channel; like the timestamp position it stays 0 when no
        /// such channel is found.
        /// </summary>
        private int m_iPositionEndTimeChannel;
        /// <summary>
        /// One flag per entry of channels, allocated once the channel set is final; all false until
        /// UpdateDilutionBools runs.
        /// </summary>
        private bool[] m_bAreDiluted;

        public bool ContainsColumn(int iColumnFromDevice)
        {
            return channels.ContainsKey(iColumnFromDevice);
        }

        public ProtocolChannel GetChannel(int iColumnFromDevice)
        {
            if (ContainsColumn(iColumnFromDevice))
                return channels[iColumnFromDevice];
            throw new KeyNotFoundException("does not contain device column " + iColumnFromDevice);
        }

        public Channels(TMEMPROT protHeader, FILEPOSINFOEXTRA fpe, ref XmlProtocol xmlProtocol, Settings settings, bool isMaritime)
        {
            m_settings = settings;
            // Stays -1 when the device reports no DILUTION_INFO channel; the extra dilution
            // column is then not added.
            m_iDilutionInfoChannelPos = -1;
            // Filled in the same order channels are added, one entry per channel, so the array
            // passed to AddValuesMean lines up with the column order.
            List<string> strMeanValues = new List<string>();
            // The mean value row is written only for a complete main test, and its header is
            // registered before any channel column is added.
            bool addMeanValueRow = IsCompleteMeanValueMeasurement(protHeader);
            if (addMeanValueRow)
                xmlProtocol.AddChannelsMeanValue();
            // With zero channels the driver is not asked for descriptors and Count stays 0; since
            // no dilution info position is found, no dilution column is added either.
            if (protHeader.byNumChannels > 0)
            {
                ReadAndAddChannels(protHeader, fpe, ref xmlProtocol, ref strMeanValues, isMaritime);
            }
            // Needs both a device and measurement type that call for it and a DILUTION_INFO column
            // found while reading; the column is appended after all read channels.
            if (IsDilutionFactorColumnNeeded(protHeader) && m_iDilutionInfoChannelPos >= 0)
            {
                xmlProtocol.AddChannel(m_settings.Device.GetChannelIdent("DilutionFactor"), "", 1);

                ProtocolChannel dilutionChannel = ProtocolChannel.CreateDilutionChannel();
                // Appended last, so its output index equals the number of channels read before it.
                dilutionChannel.iIndex = channels.Count;
                // Shares the dilution info channel's key; that column is never added as a read
                // channel.
                channels.Add(m_iDilutionInfoChannelPos, dilutionChannel);
                // Keeps strMeanValues the same length as channels.
                strMeanValues.Add("-");
            }
            // Sized only now, after the dilution column, so there is exactly one flag per channel.
            m_bAreDiluted = new bool[Count];
            // Every flag passed here is still false, because UpdateDilutionBools has not run yet.
            if (addMeanValueRow)
                xmlProtocol.AddValuesMean(Helper2010.DateTimeFromFileTime(protHeader.StartTime), Helper2010.DateTimeFromFileTime(protHeader.EndTime), 0, strMeanValues.ToArray(), GetAreDiluted());
        }

        public static bool IsCompleteMeanValueMeasurement(TMEMPROT protHeader)
        {
            // True only for a main test whose header reports exactly 3 values; for example
            // dwNumVal 2 or 4 gives false and no mean value row.
            return (E_MEAS_TYPE)protHeader.bySubProtType == E_MEAS_TYPE.MEAS_PROG_MAINTEST && protHeader.dwNumVal == 3;
        }

        /// <summary>
        /// Returns true only for DT_350 and DT_360, and only for measurement types outside the
        /// listed set; every other device type gets false whatever the measurement type.
        /// </summary>
        private bool IsDilutionFactorColumnNeeded(TMEMPROT protHeader)
        {
            bool dilutionFactorColumnNeeded = false;
            DeviceType dt = m_settings.DeviceType;
            if (dt == DeviceType.DT_350 || dt == DeviceType.DT_360)
            {
                switch ((E_MEAS_TYPE)protHeader.bySubProtType)
                {
                    case E_MEAS_TYPE.MEAS_PROG_LOADTEST:
                    case E_MEAS_TYPE.MEAS_PROG_LEAKVOLUME:
                    case E_MEAS_TYPE.MEAS_PROG_TIGHTNESS:
                    case E_MEAS_TYPE.MEAS_PROG_LEAKCALCULATION:
                    case E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_PRESS:
                    case E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_LEAKVOLUME:
                    case E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_TIGHTNESS:
                    case E_MEAS_TYPE.MEAS_PROG_WATER_AIR_TIGHTNESS:
                    case E_MEAS_TYPE.MEAS_PROG_WATER_AIR_LOAD:
                    case E_MEAS_TYPE.MEAS_PROG_WATER_WATER_LOAD:
                    case E_MEAS_TYPE.MEAS_PROG_WASTEWATER:
                    case E_MEAS_TYPE.MEAS_PROG_REGULATOR:
                    case E_MEAS_TYPE.MEAS_PROG_COMB_LOADTEST:
                    case E_MEAS_TYPE.MEAS_GAS_FLOW:
                    case E_MEAS_TYPE.MEAS_OIL_FLOW:
                    case E_MEAS_TYPE.MEAS_SMOKE_NR:
                    case E_MEAS_TYPE.MEAS_HCT:
                    case E_MEAS_TYPE.MEAS_E_DRAUGHT:
                    case E_MEAS_TYPE.MEAS_E_DP:
                    case E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS:
                    case E_MEAS_TYPE.MEAS_HZG_CHK_SURFACE:
                    case E_MEAS_TYPE.MEAS_HZG_CHK_VENTILATION:
                    case E_MEAS_TYPE.MEAS_HZG_CHK_VENTILATION_INPU:
                    case E_MEAS_TYPE.MEAS_HOTSPOT_BIMSCHV:
                    case E_MEAS_TYPE.MEAS_PARTICLE_DRAUGHT:
                    case E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE_GAS:
                    case E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE_AIR:
                    case E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE:
                    case E_MEAS_TYPE.MEAS_PIPE_VOLUME:
                    case E_MEAS_TYPE.MEAS_FEKO_SMOKE_NR:
                    case E_MEAS_TYPE.MEAS_3_DELTAP:
                    case E_MEAS_TYPE.MEAS_4_DELTAP:
                    case E_MEAS_TYPE.MEAS_5_DELTAP:
                        break;
                    default:
                        dilutionFactorColumnNeeded = true;
                        break;
                }
            }
            return dilutionFactorColumnNeeded;
        }

        private void ReadAndAddChannels(TMEMPROT protHeader, FILEPOSINFOEXTRA fpe, ref XmlProtocol xmlProtocol, ref List<string> strMeanValues, bool isMaritime)
        {
            // The returned unmanaged buffer holds byNumChannels TMEMCHAN records back to back and
            // is freed at the end of this method.
            IntPtr ptrProtChannels = TryGetProtocolChannels(fpe, protHeader.byNumChannels);
            for (int iChan = 0; iChan < protHeader.byNumChannels; iChan++)
            {
                // Record iChan starts at iChan times the marshalled TMEMCHAN size, so the third
                // record (iChan 2) starts at 2 * size bytes.
                IntPtr tmpPtr = new IntPtr(ptrProtChannels.ToInt64() + iChan * Marshal.SizeOf(typeof(TMEMCHAN)));
                TMEMCHAN tMemChan = (TMEMCHAN)Marshal.PtrToStructure(tmpPtr, typeof(TMEMCHAN));
                ProtocolChannel channel = new ProtocolChannel(tMemChan);
                E_CHAN_FLAGS flag = (E_CHAN_FLAGS)tMemChan.byFlags;

                // A channel without float values is skipped unless its ident is one of the allowed
                // ones; both checks run, so IsAllowedNoFloatChannel also logs a message for time
                // columns.
                if (NoFloat.ContainsFloatValues(tMemChan.dwIdent) == false && IsAllowedNoFloatChannel(tMemChan.dwIdent) == false)
                {
                    if (tMemChan.dwIdent == IDENT_TIME)
                    {
                        // Any flag other than TIME_STAMP_CHANNEL on a time ident is taken as the
                        // end time column.
                        if (flag == E_CHAN_FLAGS.TIME_STAMP_CHANNEL)
                            m_iPositionTimeChannelInDevice = iChan;
                        else //stop time
                            m_iPositionEndTimeChannel = iChan;
                    }
                    else
                    {
                        m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.INFO, 0, "ignoring no float channel " + tMemChan.dwIdent + " (" + IdToString.GetIdent(m_settings.DeviceType, tMemChan.dwIdent, false) + ")");
                    }
                    continue;
                }

                // Invisible and dilution info columns are never added as channels; the dilution
                // info position is kept so its value can be read from each row.
                switch (flag)
                {
                    case E_CHAN_FLAGS.INVISIBLE:
                        continue;
                    case E_CHAN_FLAGS.DILUTION_INFO:
                        m_iDilutionInfoChannelPos = iChan;
                        continue;
                }

                string unit = IdToString.GetUnit(m_settings.DeviceType, tMemChan.wUnit);
                string strIdent = IdToString.GetIdent(m_settings.DeviceType, tMemChan.dwIdent, isMaritime);
                string unit2010 = string.Empty;
                // ident2010 and unit2010 are passed by ref, so GetIdentNameZIV2013 can change them
                // before they are used in the ZIV AddChannel call.
                string ident2010 = ZIV.GetUnitNameZIV2013(tMemChan.wUnit);
                string ident2013 = ZIV.GetIdentNameZIV2013(tMemChan.dwIdent, ref ident2010, ref unit2010, (E_MEAS_TYPE)(int)protHeader.bySubProtType);
                m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.INFO, 0, "adding channel 0x" + tMemChan.dwIdent.ToString("X") + " (" + IdToString.GetIdent(m_settings.DeviceType, tMemChan.dwIdent, false) + ")");
                // Channels whose ident resolves to an empty name are logged as added but get no
                // column, no ProtocolChannel and no mean value.
                if (strIdent.Length > 0)
                {
                    if (m_settings.NeedsZIVOutput)
                        xmlProtocol.AddChannel(strIdent, ident2013, unit, ident2010, tMemChan.byExp, ZIV.ConvertIdent2010to2004(tMemChan.dwIdent), unit2010, tMemChan.fMeanVal);
                    else
                        xmlProtocol.AddChannel(strIdent, unit, tMemChan.byExp);

                    // The output index is the count so far, so indices run 0, 1, 2 in the order
                    // columns are added to xmlProtocol.
                    channel.iIndex = channels.Count;
                    channel.Unit = unit;
                    channels.Add(iChan, channel);

                    // Allowed non-float channels get this placeholder instead of a formatted mean
                    // value.
                    string strVal = "-";
                    if (channel.bIsFloat)
                        strVal = (m_settings.Device.ConvertValueToString(tMemChan.fMeanVal, 0, channel.byExponent, NumberFormatInfo.InvariantInfo));
                    strMeanValues.Add(strVal);

                    AddSomeChannelsToXmlProtocolHeader((E_MEAS_TYPE)protHeader.bySubProtType, tMemChan, strIdent, ref xmlProtocol);
                }
            }

            // Freed only after the loop, because every record is read straight from this buffer.
            Marshal.FreeHGlobal(ptrProtChannels);
        }

        /// <summary>
        /// Copies a few channels into protocol header settings depending on measurement type: five
        /// gas channels for the France heating check, a leakage rate for DT_330 in the U_LPM unit,
        /// and the pressure channels for the gas pipe measurement types.
        /// </summary>
        private void AddSomeChannelsToXmlProtocolHeader(E_MEAS_TYPE protType, TMEMCHAN channel, string strChannel, ref XmlProtocol xmlProtocol)
        {
            switch ((Ident350_2010)channel.dwIdent)
            {
                case Ident350_2010.AT:
                    if (protType == E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE)
                        xmlProtocol.SetSettingChannel(strChannel, "AT", ValuePositionForSettings.NORMAL);
                    break;
                case Ident350_2010.CO:
                    if (protType == E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE)
                        xmlProtocol.SetSettingChannel(strChannel, "CO", ValuePositionForSettings.NORMAL);
                    break;
                case Ident350_2010.NOx:
                    if (protType == E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE)
                        xmlProtocol.SetSettingChannel(strChannel, "NOX", ValuePositionForSettings.NORMAL);
                    break;
                case Ident350_2010.O2:
                    if (protType == E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE)
                        xmlProtocol.SetSettingChannel(strChannel, "O2meas", ValuePositionForSettings.NORMAL);
                    break;
                case Ident350_2010.CO2:
                    if (protType == E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE)
                        xmlProtocol.SetSettingChannel(strChannel, "CO2meas", ValuePositionForSettings.NORMAL);
                    break;
                case Ident350_2010.Leakage:
                    if (m_settings.DeviceType == DeviceType.DT_330 && channel.wUnit == (int)E_UNIT.U_LPM)
                    {
                        // The mean value is written with one decimal in invariant culture; for
                        // example 0.46 gives "0.5".
                        xmlProtocol.AddSetting("LeakageRate", channel.fMeanVal.ToString("F1", NumberFormatInfo.InvariantInfo));
                    }
                    break;
                case Ident350_2010.PRESSURE1_TARGET:
                    if (IsObbera330GasPipeMeasurement(protType))
                    {
                        xmlProtocol.SetSettingChannel(strChannel, "Pressure1", ValuePositionForSettings.MEAN_VALUE);
                    }
                    break;
                case Ident350_2010.PActual:
                    if (IsObbera330GasPipeMeasurement(protType))
                    {
                        xmlProtocol.SetSettingChannel(strChannel, "Pressure2", ValuePositionForSettings.MEAN_VALUE);
                    }
                    break;
                case Ident350_2010.DeltaP3:
                    if (IsObbera330GasPipeMeasurement(protType))
                    {
                        xmlProtocol.SetSettingChannel(strChannel, "PressureDiff", ValuePositionForSettings.MEAN_VALUE);
                        xmlProtocol.AddSetting("PressureUnit", IdToString.GetUnit(m_settings.DeviceType, channel.wUnit));
                        // Precision is 10 to the power of the channel exponent; for example byExp
                        // -2 gives 0.01 and byExp 0 gives 1.
                        double result = Math.Pow(10, channel.byExp);
                        xmlProtocol.AddSetting("PressurePrecision", result.ToString(NumberFormatInfo.InvariantInfo));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the measurement type decides; pretest, main test and leakage rate count, and the
        /// device type is not checked here.
        /// </summary>
        private bool IsObbera330GasPipeMeasurement(E_MEAS_TYPE protType)
        {
            switch (protType)
            {
                case E_MEAS_TYPE.MEAS_PROG_PRETEST:
                case E_MEAS_TYPE.MEAS_PROG_MAINTEST:
                case E_MEAS_TYPE.MEAS_PROG_LEAKAGE_RATE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allocates a buffer for iNumAllChannels records and asks the driver to fill it; a
        /// negative return is an error. With an analog box a failure is retried up to twice, each
        /// retry after an IsAlive call, and only the last result reaches HandleError. The caller
        /// owns the returned buffer and must release it with FreeHGlobal.
        /// </summary>
        private IntPtr TryGetProtocolChannels(FILEPOSINFOEXTRA fpe, int iNumAllChannels)
        {
            int ptrChannelsSize = iNumAllChannels * Marshal.SizeOf(typeof(TMEMCHAN));
            IntPtr ptrProtChannels = Marshal.AllocHGlobal(ptrChannelsSize);

            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
            int iError = DriverObbera350_2010.OBBERA350SPI_GetProtocolChans(
                                     m_settings.DeviceID,
                                     fpe.stFilePosInfo,
                                     ptrProtChannels,
                                     (uint)ptrChannelsSize);

            if (m_settings.HasAnalogBox)
            {
                if (iError < 0)
                {
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
                    m_settings.Device.IsAlive();
                    iError = DriverObbera350_2010.OBBERA350SPI_GetProtocolChans(
                                     m_settings.DeviceID,
                                     fpe.stFilePosInfo,
                                     ptrProtChannels,
                                     (uint)ptrChannelsSize);
                    if (iError < 0)
                    {
                        m_settings.Device.IsAlive();
                        iError = DriverObbera350_2010.OBBERA350SPI_GetProtocolChans(
                                         m_settings.DeviceID,
                                         fpe.stFilePosInfo,
                                         ptrProtChannels,
                                         (uint)ptrChannelsSize);
                    }
                }
            }

            Helper2010.HandleError(iError, "GetProtocolChans", m_settings.Device);
            return ptrProtChannels;
        }

        /// <summary>
        /// Row buffers hold one 4-byte cell per device column; the cell in the time column is read
        /// as an int, not a float.
        /// </summary>
        public DateTime GetTimeStampValue(int iSizePerRow, IntPtr ptrHandleVal, int iRow)
        {
            return GetTimeValue(iSizePerRow, ptrHandleVal, iRow, m_iPositionTimeChannelInDevice);
        }

        public DateTime GetEndTimeValue(int iSizePerRow, IntPtr ptrHandleVal, int iRow)
        {
            return GetTimeValue(iSizePerRow, ptrHandleVal, iRow, m_iPositionEndTimeChannel);
        }

        private DateTime GetTimeValue(int iSizePerRow, IntPtr ptrHandleVal, int iRow, int iPositionOfTimeChannel)
        {
            int[] dateTime = new int[1];
            // Byte offset is row times row size plus column times sizeof(float); for example row 2
            // with 40-byte rows and column 3 gives 80 + 12 = 92.
            IntPtr ptrDate = new IntPtr(ptrHandleVal.ToInt64() + iRow * iSizePerRow + iPositionOfTimeChannel * Marshal.SizeOf(typeof(float)));
            Marshal.Copy(ptrDate, dateTime, 0, 1);
            DateTime result;
            // A zero cell gives the base date without conversion; the error is logged only for row
            // 0, so it shows once per read pass instead of once per row.
            if (dateTime[0] != 0)
                result = DateConverter.From1980(dateTime[0]);
            else
            {
                result = DateConverter.FROM_1980_BASE;
                if (iRow == 0)
                    m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.ERROR, 0, "empty date field received, date will probably be empty as well");
            }
            return result;
        }

        /// <summary>
        /// The dilution info position is also the key of the synthetic dilution channel; when none
        /// was found it is -1, so no valid column matches.
        /// </summary>
        public bool IsDilutionFactorColumn(int iCol)
        {
            return m_iDilutionInfoChannelPos == iCol;
        }

        /// <summary>
        /// floats is one row indexed by device column. Does nothing when the protocol has no
        /// dilution info column, which leaves every flag false. Otherwise each channel's flag is
        /// set in the order channels.Values enumerates them.
        /// </summary>
        public void UpdateDilutionBools(float[] floats)
        {
            if (m_iDilutionInfoChannelPos < 0)
                return;
            float fDilutionFactor = floats[m_iDilutionInfoChannelPos];
            int iPos = 0;
            foreach (ProtocolChannel channel in channels.Values)
            {
                m_bAreDiluted[iPos] = channel.IsValueDiluted(fDilutionFactor);
                iPos ++;
            }
        }

        /// <summary>
        /// Requires a dilution info column. The sign is dropped and the value rounded to a whole
        /// number, so -5 gives "x5" and 2.6 gives "x3".
        /// </summary>
        public string GetDilutionFactor(float[] floats)
        {
            float fDilutionFactor = floats[m_iDilutionInfoChannelPos];
            return ("x" + Math.Abs(fDilutionFactor).ToString("F0"));
        }

        /// <summary>
        /// Returns the array itself, so later UpdateDilutionBools calls change what earlier callers
        /// hold.
        /// </summary>
        public bool[] GetAreDiluted()
        {
            return m_bAreDiluted;
        }

        /// <summary>
        /// Only Status, FiringRate, OilDerivative and AirNoCheck may be kept without float values;
        /// any other ident is logged and rejected.
        /// </summary>
        public bool IsAllowedNoFloatChannel(uint dwIdent)
        {
            bool bIsAllowed = false;
            Ident350_2010 ident = (Ident350_2010)dwIdent;
            switch (ident)
            {
                case Ident350_2010.Status:
                case Ident350_2010.FiringRate:
                case Ident350_2010.OilDerivative:
                case Ident350_2010.AirNoCheck:
                    bIsAllowed = true;
                    break;
                default:
                    m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.INFO, 0, "Ident " + dwIdent + " (0x" + dwIdent.ToString("X") + ", " + IdToString.GetIdent(m_settings.Device.DeviceType, dwIdent, false) + ",)  is not allowed");
                    break;
            }
            return bIsAllowed;
        }
    }
}

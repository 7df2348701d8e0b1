/*
 * Static helpers shared by the driver wrappers: converting native date structures to DateTime and
 * back, turning negative driver result codes into logged device errors, reading method names from
 * the call stack, and small value checks. HandleError is the central piece: it builds a message
 * naming the failed command, the calling method and the code, logs it, frees an optional native
 * buffer and raises the device error. The version check reduces firmware strings such as "V3.1R01"
 * to major and minor numbers and compares them with a required minimum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.Base.Log;

using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    class Helper2010
    {
        public static DateTime DateTimeFromTDate(TDATE td)
        {
            // Only the date is kept, so the result is at midnight; the DateTime constructor throws
            // for out-of-range fields such as month 0.
            return new DateTime(td.wYear, td.byMonth, td.byDay);
        }

        public static DateTime DateTimeFromFileTime(FILETIME ft)
        {
            // The low half is cast to uint before adding so it is not sign-extended: a low word of
            // -1 adds 4294967295 instead of subtracting 1. The sum is the 64-bit FILETIME tick
            // count from 1601 that DateConverter.From1601 converts.
            long l = (((long)ft.dwHighDateTime) << 32)
                          + (uint)ft.dwLowDateTime;
            return DateConverter.From1601(l);
        }

        public static FILETIME FileTimeFromDateTime(DateTime dt)
        {
            FILETIME filetime;
            filetime.dwHighDateTime = 0;
            filetime.dwLowDateTime = 0;

            // Element 0 of the returned pair becomes the high word and element 1 the low word; the
            // int casts keep each uint's bit pattern.
            uint[] time = DateConverter.From1601(dt);
            filetime.dwHighDateTime = (int)time[0];
            filetime.dwLowDateTime = (int)time[1];

            return filetime;
        }

        /// <summary>
        /// throws a device exception in case of an error.
        /// </summary>
        /// <param name="iRes">received from method call</param>
        /// <param name="strCommand">name of called method</param>
        /// <param name="device">calling device object</param>
        public static void HandleError(int iRes, string strCommand, Device device)
        {
            HandleError(iRes, strCommand, device, System.IntPtr.Zero);
        }

        /// <summary>
        /// throws a device exception in case of an error.
        /// </summary>
        /// <param name="iRes">received from method call</param>
        /// <param name="strCommand">name of called method</param>
        /// <param name="device">calling device object</param>
        /// <param name="ptrHandle">handle to memory (will be freed in case of an error</param>
        public static void HandleError(int iRes, string strCommand, Device device, System.IntPtr ptrHandle)
        {
            // Zero and positive codes count as success and return without logging.
            if (iRes < 0)
            {
                // GetCallingMethodName() looks 3 frames up, past itself, its overload and this
                // method, so it names whoever called this four-argument overload; through the
                // three-argument overload that frame is HandleError itself.
                string strErr = strCommand + " called in " + GetCallingMethodName() + "() returned execution code " + iRes;
                // Every code keeps UndefinedDeviceDriverError except E_OUTOFMEMORY, which maps to
                // DeviceHasInsufficientMemory; the other cases only change the message text.
                DeviceError deviceError = DeviceError.UndefinedDeviceDriverError;
                switch (iRes)
                {
                    case -1024:    // ANALOG_FAIL
                        strErr += " ( ANALOG_FAIL)) ";
                        break;
                    // These HRESULT values have the top bit set, so as int they are negative and
                    // need unchecked casts to serve as case constants.
                    case unchecked((int)0x80004005):    // RESULT_E_FAIL
                        strErr += " (E_FAIL)) ";
                        break;
                    case unchecked((int)0x80070057):    // RESULT_E_INVALIDARG
                        strErr += " (E_INVALIDARG)) ";
                        break;
                    case unchecked((int)0x80004004):    // RESULT_E_ABORT
                        strErr += " (E_ABORT)) ";
                        break;
                    case unchecked((int)0x80070005):    // RESULT_E_ACCESSDENIED
                        strErr += " (E_ACCESSDENIED)) ";
                        break;
                    case unchecked((int)0x8007000E):    // RESULT_E_OUTOFMEMORY
                        strErr += " (E_OUTOFMEMORY)) ";
                        deviceError = DeviceError.DeviceHasInsufficientMemory;
                        break;
                    case unchecked((int)0x80004003):    // RESULT_E_POINTER
                        strErr += " (E_POINTER)) ";
                        break;
                    case unchecked((int)0x80070006):    // RESULT_E_HANDLE
                        strErr += " (E_HANDLE)) ";
                        break;
                    case unchecked((int)0x80004001):    // RESULT_E_NOTIMPL
                        strErr += " (E_NOTIMPL)) ";
                        break;
                    case unchecked((int)0x8000FFFF):    // RESULT_E_UNEXPECTED
                        strErr += " (E_UNEXPECTED)) ";
                        break;
                    case unchecked((int)0x80030070):    // RESULT_STG_E_MEDIUMFULL
                        strErr += " (STG_E_MEDIUMFULL)) ";
                        break;
                    case unchecked((int)0x8003001E):    // RESULT_STG_E_READFAULT
                        strErr += " (STG_E_READFAULT)) ";
                        break;
                    case unchecked((int)0x8000000A):
                        strErr += " (STG_E_READFAULT)) ";
                        break;


                    case -1:    // EXEC_WRITE_DEVICE_FAILED
                        strErr += " writing data to device failed ";
                        break;
                    case -2:    // EXEC_READ_DEVICE_FAILED
                        strErr += " reading data from device failed ";
                        break;
                    case -3:    // EXEC_COMMAND_FAILED
                        strErr += " command execution failed  ";
                        break;
                    case -4:    // EXEC_DATA_MISSING
                        strErr += " command execution failed (no or not enough data returned) ";
                        break;

                    // USB specific error codes
                    case -101:
                        strErr += " ( RESULTEMUSB_INVALID_PARAM)) ";
                        break;
                    case -102:
                        strErr += " ( RESULTEMSUB_CONNECT_FAILED)) ";
                        break;
                    case -103:
                        strErr += " (RESULTEMUSB_WRITE_FAILED )) ";
                        break;


                    // COM port specific error codes
                    case -201:
                        strErr += " ( TESTORS232_OPENPORT)) ";
                        break;
                    case -202:
                        strErr += " ( TESTORS232_INVALIDHANDLE)) ";
                        break;
                    case -203:
                        strErr += " ( TESTORS232_INVALIDANSWER)) ";
                        break;
                    case -204:
                        strErr += " ( TESTORS232_INVALIDFRAME)) ";
                        break;
                    case -205:
                        strErr += " ( TESTORS232_SMALLRECEIVEBUFFER)) ";
                        break;
                    case -206:
                        strErr += " ( TESTORS232_WRITE_FAILED)) ";
                        break;
                    case -207:
                        strErr += " ( TESTORS232_READ_FAILED)) ";
                        break;
                    case -208:
                        strErr += " ( TESTORS232_RESET_BUFFER)) ";
                        break;

                    // Unlisted negative codes still throw, with UndefinedDeviceDriverError.
                    default:
                        strErr += " unknown return code";
                        break;
                }
                device.OnLogMessage(LogType.Error, 0, strErr);

                // Ownership of ptrHandle passes here only on failure; a failing FreeHGlobal is
                // logged at Debug level and swallowed so the device error is still raised.
                if (System.IntPtr.Zero != ptrHandle)
                {
                    try
                    {
                        Marshal.FreeHGlobal(ptrHandle);
                    }
                    catch
                    {
                        device.OnLogMessage(LogType.Debug, 0, "freeing global memory failed");
                    }
                }

                device.ThrowError(deviceError, strErr);
            }
        }

        public static object NotImplementedYet(Device device)
        {
            // Frame 1 is the method that called this one; its name is shown and logged.
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);
            MethodBase method = sf.GetMethod();
            // MessageBox.Show blocks until dismissed, so the exception follows only afterwards;
            // this method never returns normally.
            MessageBox.Show("method not implemented: " + method.Name);
            device.OnLogMessage(LogType.Error, 0, "method not implemented: " + method.Name);
            throw new NotImplementedException();
        }

        public static ushort MakeWord(byte byLow, byte byHigh)
        {
            // Low byte first: 0x34, 0x12 gives 0x1234.
            return (ushort)((byLow) | ((byHigh) << 8));
        }

        public static bool IsValidCanId(int iCanId)
        {
            // Inclusive range: 0 and negative IDs fail, MAX_CAN_ID itself passes.
            return (iCanId >= 1 && iCanId <= Constants350.MAX_CAN_ID) ? true : false;
        }

        public static string GetCallingMethodName()
        {
            return GetCallingMethodName(3);
        }

        public static string GetCallingMethodName(int iFramesToGoUp)
        {
            StackTrace st = new StackTrace();
            // GetFrame returns null when the index is beyond the deepest frame, making the next
            // line throw; property getters appear under get_ names.
            StackFrame sf = st.GetFrame(iFramesToGoUp);
            MethodBase method = sf.GetMethod();
            return method.Name;
        }

        public static bool IsEmptyValue(TVIEWVALUE tv)
        {
            // A view value is empty only if its measurement is empty and its channel ident is also
            // zero.
            return IsEmptyMeasValue(tv.tMeasValue)
                && 0 == tv.tChannelInfo.dwIdent;
        }

        public static bool IsEmptyMeasValue(TMEASVALUE tv)
        {
            // Exact float comparison: -0.0f counts as zero, NaN never does.
            return (0 == tv.wUnit
                && 0.0f == tv.Value.fValue);
        }

        /// <summary>
        /// check if a version string (e.g. V3.1) is greater than or equal to given major/minor version
        /// </summary>
        public static bool IsFirmwareVersionEqualOrGreaterThan(
            int iMajorNeeded,
            int iMinorNeeded,
            string strFirmwareVersion)
        {
            Demand.That(strFirmwareVersion, "strFirmwareVersion").IsNotNull();

            // remove anything before the first number (e.g. "V" or "Version")
            while (strFirmwareVersion.Length > 1
                && !char.IsDigit(strFirmwareVersion[0]))
            {
                // Example: "V3.1R01" loses the leading "V" and becomes "3.1R01"; it already ends
                // in a digit, so the next loop leaves it. Both loops stop at one character, so "V"
                // stays "V" and later fails to parse.
                strFirmwareVersion = strFirmwareVersion.Remove(0, 1);
            }

            // remove anything after the last number (e.g. "R01")
            while (strFirmwareVersion.Length > 1
                && !char.IsDigit(strFirmwareVersion[strFirmwareVersion.Length-1]))
            {
                strFirmwareVersion = strFirmwareVersion.Remove(strFirmwareVersion.Length - 1);
            }

            // get major and minor from remaining firmware version
            bool bFound = false;
            int iVersion = 0;
            // "3.1R01" splits into ["3", "1R01"]; an empty input yields [""], which fails to parse
            // and gives false.
            string[] words = strFirmwareVersion.Split(new String[] { "." }, StringSplitOptions.None);
            // NumberStyles.None accepts only digits, so a sign, spaces or a major too large for
            // int make TryParse fail and the result false.
            if (words.Length >= 1
                && int.TryParse(words[0], NumberStyles.None, CultureInfo.InvariantCulture, out iVersion))
            {
                // A greater major passes whatever the minor: "Version 4" passes a 3.9 check.
                if (iVersion > iMajorNeeded)
                {
                    bFound = true;
                }
                else if (iVersion == iMajorNeeded)
                {
                    int minor = 0;
                    // Only the leading digits of the minor part are parsed.
                    string strMinor = words.Length > 1 ? words[1] : string.Empty;
                    int iMinorDigits = 0;
                    // Counts leading digits: "R1" gives 0, so an empty substring is parsed and the
                    // check fails.
                    while (iMinorDigits < strMinor.Length && char.IsDigit(strMinor[iMinorDigits]))
                    {
                        iMinorDigits++;
                    }
                    // With an equal major version, a missing or unparsable minor part gives false.
                    // Continuing the example, "1R01" yields 1, so "V3.1R01" passes a 3.1
                    // check.
                    if (words.Length > 1
                        && int.TryParse(strMinor.Substring(0, iMinorDigits), NumberStyles.None, CultureInfo.InvariantCulture, out minor))
                    {
                        // Parts after the minor are ignored: "3.10.2" compares minor 10.
                        bFound = (minor >= iMinorNeeded);
                    }
                }
            }

            return bFound;
        }
    }
}

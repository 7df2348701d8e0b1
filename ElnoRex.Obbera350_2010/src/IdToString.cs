/*
 * Turns numeric codes from instruments into localized display text: measurement types, units,
 * sensors, view identifiers, fuels, countries, languages, associates and log entries. For each
 * kind of text, the public methods switch on DeviceType and pick one of three sources: the
 * IDTOSTRCONVERTER.dll exports declared here, the same-named methods on IdToString330 or
 * IdToString324, or a ResourceManager over the assembly's embedded resources. Each lookup fills a
 * StringBuilder of MAX_BUFFER_SIZE characters and produces a return code and a reported size.
 * EvaluateTranslationResult then turns these into the final string, using a prefix-plus-id
 * fallback on failure. The culture string comes from GetCulture on every native call, and the
 * ResourceManager is created once and cached in a static field.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using Obbera.Base;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Holds only static members, so callers use it as a stateless lookup facade. Its only shared
    /// state is the cached ResourceManager and the public associate prefix.
    /// </summary>
    class IdToString
    {
        /// <summary>
        /// Public and not readonly, so any code can change it. The new value then becomes the
        /// fallback prefix for both GetAssociate and GetAssociatePrint.
        /// </summary>
        public static string ASSOCIATE_DEFAULT_TEXT = "Assoc_";
        /// <summary>
        /// Starts out null and is filled on first use by GetResourceManager. All resource-based
        /// lookups for the co2 device then share the same instance.
        /// </summary>
        private static System.Resources.ResourceManager res; 

        /// <summary>
        /// Used both as the initial StringBuilder capacity and as the buffer size passed to every
        /// native call. EvaluateTranslationResult also compares the reported size against it to
        /// decide whether to append the truncation marker.
        /// </summary>
        private const int MAX_BUFFER_SIZE = 200;
        /// <summary>
        /// Appended to the device type's name in the NotImplementedException that every device
        /// switch throws from its default branch.
        /// </summary>
        private const string NOT_SUPPORTED_DEVICE = " is currently not supported by IdToStringConverter";


        /// <summary>
        /// Every native import uses Unicode strings and the Cdecl convention. The shared shape is:
        /// culture string, then the code or log record to translate, then a StringBuilder for the
        /// text, then a ref size reported back, and last the buffer length. The callers treat a
        /// negative int result as failure.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetFuelString(string strCulture,
                                                    uint dwCode,
                                                    StringBuilder strTranslated,
                                                    ref uint dwSizeResult,
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUnitsString(string strCulture,
                                                    uint dwCode,
                                                    StringBuilder strTranslated,
                                                    ref uint dwSizeResult,
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] 
        private static extern int GetSensString(string strCulture, 
                                                    uint dwCode, 
                                                    StringBuilder strTranslated, 
                                                    ref uint dwSizeResult, 
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetViewString(string strCulture,
                                                   uint dwCode,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetMeasErrorHeader1(string strCulture,
                                                    uint dwCode,
                                                    StringBuilder strTranslated,
                                                    ref uint dwSizeResult,
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetServErrorHeader1(string strCulture,
                                                    uint dwCode,
                                                    StringBuilder strTranslated,
                                                    ref uint dwSizeResult,
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetMeasTypeStringLng(string strCulture,
                                                   uint dwCode,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);


        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetMeasTypeString(string strCulture,
                                                   uint dwCode,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        /// <summary>
        /// Unlike the code-based imports, this one and the next two take a LOGENTRY record instead
        /// of a numeric code. The three LOGENTRYSET imports that follow take a whole entry set the
        /// same way.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetErrorHeader1(string strCulture,
                                                   LOGENTRY tLogEntry,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetErrorHeader2(string strCulture,
                                                   LOGENTRY tLogEntry,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetErrorBody(string strCulture,
                                                   LOGENTRY tLogEntry,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);


        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLogEntrySetHeader1(string strCulture,
                                                   LOGENTRYSET tLogEntrySet,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLogEntrySetHeader2(string strCulture,
                                                   LOGENTRYSET tLogEntrySet,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLogEntrySetBody(string strCulture,
                                                   LOGENTRYSET tLogEntrySet,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] 
        private static extern int GetAssocString(string strCulture,
                                                   uint dwCode,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetAssocPrintString(string strCulture,
                                                   uint dwCode,
                                                   StringBuilder strTranslated,
                                                   ref uint dwSizeResult,
                                                   uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] 
        private static extern int GetCtryStringLng(string strCulture,
                                                    uint dwCode,
                                                    StringBuilder strTranslated,
                                                    ref uint dwSizeResult,
                                                    uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetCtryString(string strCulture,
                                                  uint dwCode,
                                                  StringBuilder strTranslated,
                                                  ref uint dwSizeResult,
                                                  uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLangString(string strCulture,
                                                      uint dwCode,
                                                      StringBuilder strTranslated,
                                                      ref uint dwSizeResult,
                                                      uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLangStringService(string strCulture,
                                                      uint dwCode,
                                                      StringBuilder strTranslated,
                                                      ref uint dwSizeResult,
                                                      uint dwBuffSize);


       #region public static methods

        /// <summary>
        /// Tries up to three converters in turn: this class's own export first, then IdToString330,
        /// then IdToString324. Each later one is used only when the previous call reported a needed
        /// size of exactly 1. All calls share one builder and one size variable, so the returned
        /// text, return code and size always come from the last call made. The flag chooses between
        /// the long and short export families.
        /// </summary>
        public static string GetMeasType(bool bUseLongVersion, E_MEAS_TYPE emeas)
        {
            // Casting the enum to byte keeps only its low 8 bits before widening to UInt32. That
            // truncated value is sent to the converters and also appears in the "MeasType_"
            // fallback text.
            UInt32 uMeasType = (byte)(emeas);

            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);
            Console.WriteLine("IdToString: Meastype#" + uMeasType);
            UInt32 uNeededSize = 0;
            int iReturnCode;
            if (bUseLongVersion)
            {
                iReturnCode = GetMeasTypeStringLng(GetCulture(), 
                                                uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                // The size variable is passed by ref, so after the call it holds what the
                // converter reported. A value of 1 is the only condition that sends the lookup on
                // to IdToString330, and later to IdToString324.
                if (uNeededSize == (UInt32)1)
                {
                    iReturnCode = IdToString330.GetMeasTypeStringLng(GetCulture(),
                                                uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    if (uNeededSize == (UInt32)1)
                    {
                        iReturnCode = IdToString324.GetMeasTypeStringLng(GetCulture(),
                                                uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                }
               
            }
            else
            {
                iReturnCode = GetMeasTypeString(GetCulture(), 
                                                uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                if (uNeededSize == (UInt32)1)
                {
                    iReturnCode = IdToString330.GetMeasTypeString(GetCulture(),
                                                 uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    if (uNeededSize == (UInt32)1)
                    {
                        iReturnCode = IdToString324.GetMeasTypeString(GetCulture(),
                                                 uMeasType, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                }
            }

            // The logged code is the one from the last converter actually tried, not necessarily
            // the first.
            Console.WriteLine("IdToString: res=" + iReturnCode);

            // On failure the result looks like "MeasType_" followed by the decimal code, for
            // example "MeasType_17".
            return EvaluateTranslationResult(strTrans.ToString(), uMeasType, iReturnCode, uNeededSize, "MeasType_");

        }

        /// <summary>
        /// Picks the unit source by device type. Unsupported devices throw instead of returning
        /// fallback text.
        /// </summary>
        public static string GetUnit(DeviceType deviceType, UInt32 uID)
        {
            // The id 99 short-circuits before any converter or resource lookup, so callers get an
            // empty string rather than text or a "Unit_99" fallback.
            if (uID == 99)
            {
                return string.Empty;
            }

            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode;
            string strId;

            // LeakageMeter, oxygen and ruler use this class's own export. Explorer and EngineGas
            // use IdToString330, EngineGas750 uses IdToString324, and co2 reads from the embedded
            // resources.
            switch (deviceType)
            {
                case DeviceType.LeakageMeter:
                    // fall-through: use unit ressource strings
                case DeviceType.oxygen:
                case DeviceType.ruler:
                    iReturnCode = GetUnitsString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetUnitsString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.co2:
                    // The id is formatted as at least two uppercase hex digits. For example, 5
                    // gives "Units.0x05" and 255 gives "Units.0xFF", while 256 gives "Units.0x100"
                    // because X2 pads but never truncates.
                    strId = "Units.0x" + uID.ToString("X2");
                    // The resource path never sets uNeededSize, so it stays 0 and the truncation
                    // marker cannot be added for co2 units.
                    iReturnCode = GetResManString(strId, ref strTrans);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetUnitsString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }
            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Unit_");
        }

        /// <summary>
        /// Goes straight to this class's own export for every caller, with no device switch and no
        /// fallback to another converter. Failure yields "Sensor_" plus the decimal id.
        /// </summary>
        public static string GetSensor(UInt32 uID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode;

            iReturnCode = GetSensString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Sensor_");
        }

        /// <summary>
        /// The maritime flag matters only for ruler, oxygen and LeakageMeter. The other device
        /// types ignore it.
        /// </summary>
        public static string GetIdent(DeviceType deviceType, UInt32 uID, bool isMaritime = false)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);
            UInt32 uNeededSize = 0;
            int iReturnCode = 0;
            string strId;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // Here the id is padded to eight hex digits, so 42 becomes
                    // "ViewIdent.0x0000002A". Unit resources use two digits instead, so the two
                    // key formats are not interchangeable.
                    strId = "ViewIdent.0x" + uID.ToString("X8");
                    iReturnCode = GetResManString(strId, ref strTrans);
                    break;
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetViewString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.ruler:
                    // fall-through: same res eg.
                case DeviceType.oxygen:
                // fall-through: same res eg.
                case DeviceType.LeakageMeter:
                    // In maritime mode, the fixed culture string "maritime-gb" replaces the one
                    // from GetCulture, so the UI language setting is bypassed for this lookup.
                    if (isMaritime)
                    {
                        iReturnCode = GetViewString("maritime-gb", uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                    else
                    {
                        iReturnCode = GetViewString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetViewString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            // Failure yields "Ident_" plus the decimal id. For co2 a missing resource key gives
            // the same kind of fallback.
            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Ident_");

        }

        /// <summary>
        /// Adapts a ResourceManager lookup to the native convention: 0 means found, and -1 makes
        /// EvaluateTranslationResult use the fallback text. On success the caller's builder
        /// reference is replaced with a new builder holding the full resource string, which may be
        /// longer than MAX_BUFFER_SIZE. On a miss the builder is left untouched, which is why
        /// callers still pass their empty builder to EvaluateTranslationResult.
        /// </summary>
        private static int GetResManString(string strId, ref StringBuilder strTranslation)
        {
            // GetString without an explicit culture uses the current UI culture of the thread, not
            // the value from GetCulture.
            string strResult = GetResourceManager().GetString(strId);
            if (strResult != null)
            {
                strTranslation = new StringBuilder(strResult);
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates the ResourceManager on first call and returns the cached instance afterwards.
        /// The base name passed must match the embedded resource name in this assembly, or every
        /// co2 lookup will come back as not found.
        /// </summary>
        private static ResourceManager GetResourceManager()
        {
            if (res == null)
            {
                res = new ResourceManager("ElnoRex.Obbera350_2010.InstrumentObbera350_2010", typeof(IdToString).Assembly);
            }
            return res;
        }


        /// <summary>
        /// Sources match the other lookups, with one difference: ruler has no case here. Fuel
        /// requests for a ruler therefore throw NotImplementedException, although units and idents
        /// for a ruler succeed.
        /// </summary>
        public static string GetFuel(DeviceType deviceType, UInt32 uID, bool isMaritime = false)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode = 0;
            string strId;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // Unlike units and idents, the fuel resource key uses the plain decimal id. So
                    // id 7 is looked up as "Fuel.7", not in hex.
                    strId = "Fuel." + uID;
                    iReturnCode = GetResManString(strId, ref strTrans);
                    break;
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetFuelString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetFuelString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.LeakageMeter:
                    // Same maritime override as in GetIdent: only oxygen and LeakageMeter reach
                    // this branch, and only they can use the "maritime-gb" culture.
                    if (isMaritime)
                    {
                        iReturnCode = GetFuelString("maritime-gb", uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                    else
                    {
                        iReturnCode = GetFuelString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    }
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Fuel_");

        }

        /// <summary>
        /// Has no resource path. co2 shares IdToString330 with Explorer and EngineGas here, while
        /// oxygen, ruler and LeakageMeter use this class's own long-form country export.
        /// </summary>
        public static string GetCountryLong(DeviceType deviceType, UInt32 uID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // fall-through: same res eg.
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetCtryStringLng(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetCtryStringLng(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.ruler:
                case DeviceType.LeakageMeter:
                    iReturnCode = GetCtryStringLng(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            // Both country methods use the same "Country_" fallback prefix, so a failed long and a
            // failed short lookup produce identical text.
            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Country_");

        }

        /// <summary>
        /// Mirrors GetCountryLong with the same device routing, but calls the short-form country
        /// exports.
        /// </summary>
        public static string GetCountryShort(DeviceType deviceType, UInt32 uID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // fall-through: same res eg.
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetCtryString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetCtryString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.ruler:
                case DeviceType.LeakageMeter:
                    iReturnCode = GetCtryString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Country_");

        }

        /// <summary>
        /// Routes the same way as the country lookups, with co2 going to IdToString330. This
        /// class's own GetLangString is used only for oxygen, ruler and LeakageMeter.
        /// </summary>
        public static string GetLanguageShort(DeviceType deviceType, UInt32 uID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // fall-through: same res eg.
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetLangString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetLangString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.ruler:
                case DeviceType.LeakageMeter:
                    iReturnCode = GetLangString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, "Language_");

        }

        /// <summary>
        /// Takes a signed byte as input. What reaches the converters and the fallback text is the
        /// UInt32 from TwosCompliment, not the raw sbyte.
        /// </summary>
        public static string GetAssociate(DeviceType deviceType, sbyte byID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            // The fallback text is built from this converted value, so a failed lookup shows the
            // converted number after ASSOCIATE_DEFAULT_TEXT rather than the signed one.
            UInt32 uID = byID.TwosCompliment();
            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // fall-through: same res eg.
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetAssocString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetAssocString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.ruler:
                    // fall-through: same res eg.
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.LeakageMeter:
                    iReturnCode = GetAssocString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, ASSOCIATE_DEFAULT_TEXT);
        }

        /// <summary>
        /// Same routing and id conversion as GetAssociate, but calls the print-specific exports. It
        /// shares the same fallback prefix field.
        /// </summary>
        public static string GetAssociatePrint(DeviceType deviceType, sbyte byID)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            UInt32 uID = byID.TwosCompliment();
            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            switch (deviceType)
            {
                case DeviceType.co2:
                    // fall-through: same res eg.
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    iReturnCode = IdToString330.GetAssocPrintString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.EngineGas750:
                    iReturnCode = IdToString324.GetAssocPrintString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                case DeviceType.ruler:
                    // fall-through: same res eg.
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.LeakageMeter:
                    iReturnCode = GetAssocPrintString(GetCulture(), uID, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return EvaluateTranslationResult(strTrans.ToString(), uID, iReturnCode, uNeededSize, ASSOCIATE_DEFAULT_TEXT);
        }

        /// <summary>
        /// Builds a "header: body" text for a log entry set. The body is always fetched first, and
        /// a header is asked for only when the body translated successfully; a header that fails is
        /// dropped and the body alone is returned. oxygen and LeakageMeter return the body alone
        /// without asking for a header. For co2 the resource keys are built from the entry's
        /// category and section instead of calling any converter.
        /// </summary>
        public static string GetLogEntryText(DeviceType deviceType, LOGENTRYSET entrySet)
        {
            StringBuilder strTrans = new StringBuilder(MAX_BUFFER_SIZE);

            string translation = "Err_01";

            UInt32 uNeededSize = 0;
            int iReturnCode = 0;

            // This number is used only inside the "Err_" and "Head_" fallback texts. The
            // converters themselves receive the whole entry set.
            UInt32 uCombinedErrorNumber = entrySet.logEntry.CombinedErrorNumber();

            switch (deviceType)
            {
                case DeviceType.Explorer:
                    // fall-through: same res eg.
                case DeviceType.EngineGas:
                    {
                        iReturnCode = IdToString330.GetLogEntrySetBody(GetCulture(), entrySet, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                        translation = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Err_");
                        // Success is detected by looking for the fallback prefix in the text. So a
                        // body whose real translation happens to contain "Err_" is treated as
                        // failed, and no header is added.
                        if (!translation.Contains("Err_"))
                        {
                            // header text exists & is different from body text
                            iReturnCode = IdToString330.GetLogEntrySetHeader1(GetCulture(), entrySet, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                            string strHeader = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Head_");
                            if (!strHeader.Contains("Head_"))
                            {
                                // Combined form: if the header is "Pump" and the body is "Flow too
                                // low", the caller gets "Pump: Flow too low".
                                translation = strHeader + ": " + translation;
                            }
                        }
                    }
                    break;
                case DeviceType.EngineGas750:
                    {
                        iReturnCode = IdToString324.GetLogEntrySetBody(GetCulture(), entrySet, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                        translation = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Err_");
                        if (!translation.Contains("Err_"))
                        {
                            // header text exists & is different from body text
                            iReturnCode = IdToString324.GetLogEntrySetHeader1(GetCulture(), entrySet, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                            string strHeader = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Head_");
                            if (!strHeader.Contains("Head_"))
                            {
                                translation = strHeader + ": " + translation;
                            }
                        }
                    }
                    break;
                case DeviceType.oxygen:
                    // fall-through: same res eg.
                case DeviceType.LeakageMeter:
                    {
                        // No header call is made for oxygen and LeakageMeter, so their log text is
                        // the body translation or the "Err_" fallback alone.
                        iReturnCode = GetLogEntrySetBody(GetCulture(), entrySet, strTrans, ref uNeededSize, MAX_BUFFER_SIZE);
                        translation = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Err_");
                        break;
                    }
                case DeviceType.co2:
                    {
                        string baseOfStringId = "LogEvent";
                        string section = entrySet.logEntry.bySection.ToString();
                        string strCell = string.Empty;

                        // Only the low three bits of the category select the group, so categories
                        // 9 and 1 map to the same LogGroup. If the masked value matches none of
                        // the cases, the key base stays plain "LogEvent".
                        switch ((LogGroup)(entrySet.logEntry.byCategory & 7))
                        {
                            case LogGroup.MEAS:
                                // Only a MEAS entry whose section is 43 and whose additional-data
                                // id is non-zero takes the sensor path. Any other MEAS entry uses
                                // the "LogEventMeas" keys with the entry's own section number.
                                if (entrySet.logEntry.bySection == 43 && entrySet.byAddDataID != 0)
                                {
                                    baseOfStringId += "Sensor";
                                    // Replaces the section with the low byte of the error index.
                                    // For example, an index of 786 (0x0312) gives 786 % 256 = 18,
                                    // so the keys become "LogEventSensorDescription.18" and
                                    // "LogEventSensorHeader.18".
                                    section = (entrySet.wErrorIndex % 256).ToString();      // lower 8 bit of Index
                                    // The sensor type is cast to the CellTypes enum only to get a
                                    // name for display. If the value has no matching member,
                                    // ToString yields the number as text, and that number is what
                                    // appears in the header.
                                    CellTypes cell = (CellTypes)(Int32)entrySet.dwSensType;
                                    strCell = cell.ToString();
                                    // Split always returns at least one element, so taking element
                                    // zero is safe. A name without an underscore is kept whole,
                                    // while one like "Name_C2" is cut to "Name".
                                    string[] toRemove = strCell.Split('_');
                                    strCell = toRemove[0];      // remove "_C1, _C2"
                                }
                                else
                                {
                                    baseOfStringId += "Meas";
                                }
                                break;
                            case LogGroup.ADJUST:
                                baseOfStringId += "Adjust";
                                break;
                            case LogGroup.SERVICE:
                                baseOfStringId += "Service";
                                break;
                            case LogGroup.CONFIG:
                                baseOfStringId += "Config";
                                break;
                            case LogGroup.COMM:
                                baseOfStringId += "Comm";
                                break;
                            case LogGroup.SYSTEM:
                                baseOfStringId += "System";
                                break;
                            case LogGroup.ENVIRONMENT:
                                baseOfStringId += "Environment";
                                break;
                            case LogGroup.UI:
                                baseOfStringId += "Ui";
                                break;
                        }
                        // body => baseOfStringId + "Description." + section
                        string bodyStringId = baseOfStringId + "Description." + section;
                        // Resource keys have the form base + "Description." + section, for example
                        // "LogEventConfigDescription.5". uNeededSize stays 0 on this path, so
                        // EvaluateTranslationResult never adds the truncation marker.
                        iReturnCode = IdToString.GetResManString(bodyStringId, ref strTrans);
                        translation = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Err_");
                        // The header key is the body key with "Header" in place of "Description",
                        // so both entries must exist in the resources for the combined form to
                        // appear.
                        if (!translation.Contains("Err_"))
                        {
                            // Normally, header text exists (also when "operational status" was returned)
                            string headStringId = baseOfStringId + "Header." + section;
                            iReturnCode = IdToString.GetResManString(headStringId, ref strTrans);
                            string strHeader = EvaluateTranslationResult(strTrans.ToString(), uCombinedErrorNumber, iReturnCode, uNeededSize, "Head_");
                            if (!strHeader.Contains("Head_"))
                            {
                                // strCell is non-empty only on the sensor path. For example,
                                // header "Sensor", cell "Name" and body "Drift" give "Sensor Name:
                                // Drift".
                                if (strCell != string.Empty)
                                {
                                    translation = strHeader + " " + strCell + ": " + translation;
                                }
                                else
                                {
                                    translation = strHeader + ": " + translation;
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException("Device " + deviceType + NOT_SUPPORTED_DEVICE);
            }

            return translation;
        }

        #endregion


        #region private static methods
        /// <summary>
        /// Applies the same post-processing to every lookup. A negative return code replaces the
        /// text with the type prefix plus the decimal id, for example "Unit_12". The truncation
        /// check runs after that, so even fallback text can get the marker. Finally every literal
        /// backslash-hyphen pair is removed, turning "ab\-c" into "abc".
        /// </summary>
        private static string EvaluateTranslationResult(string strTranslation, UInt32 uID, int iReturnCode, UInt32 iSizeOfResult, string strType)
        {
            string res = strTranslation;
            // Only the sign of the return code is checked. Zero or any positive code keeps
            // whatever is in the builder, even when it is empty.
            if (iReturnCode < 0)
            {
                res = strType + uID.ToString();
            }

            // The size is what the converter reported. A value above the 200-character buffer
            // means the text was cut off, so " ..." is appended to show the truncation.
            if (iSizeOfResult > MAX_BUFFER_SIZE)
            {
                Console.WriteLine("IdToString: result was too long");
                res += " ...";
            }

            // remove special symbols
            return res.Replace("\\-", "");
        }

        /// <summary>
        /// Called again for every native lookup, so a language change takes effect on the next
        /// call, and each call writes a log line. The language value is passed through as text,
        /// except for "fr-CH".
        /// </summary>
        private static string GetCulture()
        {
            string strObberaLanguageType = Obbera.Base.Localize.Language.ToString();
            Console.WriteLine("Culture code: " + strObberaLanguageType);

            // Swiss French is the only culture that gets rewritten: it is passed to the converters
            // as plain "fr". Every other language string is passed unchanged.
            if ("fr-CH" == strObberaLanguageType)
            {
                strObberaLanguageType = "fr";                      
            }
            return strObberaLanguageType;
           
        }

        #endregion

    }
}

/*
 * Declares entry points into the native converter DLL named in the attributes, which turn numeric
 * codes, log entries and log entry sets into text for a given culture string. Every function uses
 * the same calling pattern. The caller passes the culture, the item to translate, a StringBuilder
 * for the native code to fill, a size result by reference and the buffer size, and gets back an
 * int. All declarations use the C calling convention and Unicode marshalling, so strings cross as
 * UTF-16. If the DLL cannot be found, a DllNotFoundException is raised at the first call, not when
 * the class loads.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Imports of the string conversion functions of IDTOSTRCONVERTER_t324.dll.
    /// </summary>
    class IdToString324
    {
        /// <summary>
        /// The StringBuilder is marshalled as a writable buffer that the native code writes into,
        /// and the native side only learns its size from dwBuffSize, so the builder's capacity must
        /// be at least dwBuffSize. dwSizeResult is passed by ref so the native side can report a
        /// size back. The int result is handed to the caller unchanged.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetFuelString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetUnitsString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetSensString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetViewString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasErrorHeader1(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetServErrorHeader1(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        /// <summary>
        /// GetMeasTypeStringLng and GetMeasTypeString are separate exports with identical
        /// signatures, so which one runs depends only on the method the caller names.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasTypeStringLng(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasTypeString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);

        /// <summary>
        /// The three error text functions take a LOGENTRY instead of a numeric code, and share the
        /// culture, buffer and size arguments with the code-based functions above.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorHeader1(string strCulture, LOGENTRY tLogEntry, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorHeader2(string strCulture, LOGENTRY tLogEntry, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorBody(string strCulture, LOGENTRY tLogEntry, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        /// <summary>
        /// The three set functions mirror the LOGENTRY ones but take a LOGENTRYSET as the item to
        /// translate.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetHeader1(string strCulture, LOGENTRYSET tLogEntrySet, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetHeader2(string strCulture, LOGENTRYSET tLogEntrySet, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetBody(string strCulture, LOGENTRYSET tLogEntrySet, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);

        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetAssocString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetAssocPrintString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        /// <summary>
        /// GetCtryStringLng and GetCtryString both take a country code, so a caller that needs both
        /// texts makes two calls.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetCtryStringLng(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetCtryString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        /// <summary>
        /// GetLangString and GetLangStringService take the same arguments, and nothing here selects
        /// between them.
        /// </summary>
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLangString(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
        [DllImport("IDTOSTRCONVERTER_t324.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLangStringService(string strCulture, uint dwCode, StringBuilder strTranslated, ref uint dwSizeResult, uint dwBuffSize);
    }
}

using System;
using System.Text;
using System.Runtime.InteropServices;


namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// This class includes the methods of IDTOSTRCONVERTER-DLL of t330
    /// </summary>
    internal class IdToString330
    {
        #region Methods

        //**************GetFuelString******************************
        /// <summary>
        /// Get the fuel string
        /// ruft den Fueltyp string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Fuel code to be translated</param>
        /// <param name="strTranslated">Translated fuel string</param>
        /// <param name="dwSizeResult">Size of translated fuel string</param>
        /// <param name="dwBuffSize">Size of string buffer fuel</param>
        /// <returns>
        /// 0 if ok
        /// 1 if buffer size too small or pointer is zero 
        /// 2 fuel code is unknown 
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetFuelString(
                    string strCulture,
                    uint dwCode,
                    System.Text.StringBuilder strTranslated, 
                    ref uint dwSizeResult,
                    uint dwBuffSize);


        //**************GetUnitsString******************************
        /// <summary>
        /// Get the units string
        /// ruft der Einheiten string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Unit code to be translated</param>
        /// <param name="strTranslated">Translated units string</param>
        /// <param name="dwSizeResult">Size of translated units string</param>
        /// <param name="dwBuffSize">size of the string buffer</param>
        /// <returns>
        /// 0 if ok
        /// 1 if buffer size too small or pointer is zero
        /// 2 unit string not found 
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetUnitsString(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);

        //**************GetSensString******************************
        /// <summary>
        /// Get the senor string
        /// ruft der Sensor string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">(=TriggerValues)</param>
        /// <param name="strTranslated">Translated sensor string</param>
        /// <param name="dwSizeResult">Size of translated sensorstring</param>
        /// <param name="dwBuffSize">Size of string buffer sensor</param>
        /// <returns>
        /// 0 if ok
        /// 1 if buffer size too small or pointer is zero
        /// 3 if trigger value is unknown 
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetSensString(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);



        //**************GetViewString******************************
        /// <summary>
        /// Get the view string
        /// ruft der View string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">View key</param>
        /// <param name="strTranslated">Translated view string</param>
        /// <param name="dwSizeResult">Size of translated view string</param>
        /// <param name="dwBuffSize">Size of string buffer view</param>
        /// <returns>
        /// 0 if ok
        /// 1 if buffer size too small or pointer is zero
        /// 4 if view string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetViewString(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);

        //**************GetMeasErrorHeader1******************************
        /// <summary>
        /// Get the display text of the measure error header
        /// ruft der Anzeigetext von Mssfehler-Headers
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code des Fehlers</param>
        /// <param name="strTranslated">Translated error string</param>
        /// <param name="dwSizeResult">Size of translated error string</param>
        /// <param name="dwBuffSize">Size of string buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasErrorHeader1(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);


        //**************GetServErrorHeader1******************************
        /// <summary>
        /// Get the display text of the service error header
        /// ruft der Anzeigetext von Serv Headers
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code des Fehlers</param>
        /// <param name="strTranslated">Translated error string</param>
        /// <param name="dwSizeResult">Size of translated error string</param>
        /// <param name="dwBuffSize">Size of string buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetServErrorHeader1(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);


        //**************GetMeasTypeStringLng******************************
        /// <summary>
        /// Get the display text of the measure type string
        /// ruft der Anzeigetext des Messart string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the measure type</param>
        /// <param name="strTranslated">Translated measure type string</param>
        /// <param name="dwSizeResult">size of the translated measure type</param>
        /// <param name="dwBuffSize">size of the buffer string</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Unit NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasTypeStringLng(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);


        //**************GetMeasTypeString******************************
        /// <summary>
        /// Get the display text of the measure type string
        /// ruft der Anzeigetext des Messart string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the measure type</param>
        /// <param name="strTranslated">Translated measure type string</param>
        /// <param name="dwSizeResult">size of the translated measure type</param>
        /// <param name="dwBuffSize">size of the buffer string</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Unit NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetMeasTypeString(
                                         string strCulture,
                                         uint dwCode,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);




        //**************GetErrorHeader1******************************
        /// <summary>
        /// Get the display text of the error header part one
        /// ruft der Anzeigetext von Error-Header Teil 1
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntry">Logentry that contains the error parts</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Size of the string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>    
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorHeader1(
                                        string strCulture,
                                        LOGENTRY tLogEntry,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);

        //**************GetErrorHeader2******************************
        /// <summary>
        /// Get the display text of the error header part two
        /// ruft der Anzeigetext von Error-Header Teil 2
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntry">Logentry that contains the error parts</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Size of the string </param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorHeader2(
                                         string strCulture,
                                         LOGENTRY tLogEntry,
                                         System.Text.StringBuilder strTranslated,
                                         ref uint dwSizeResult,
                                         uint dwBuffSize);


        //**************GetErrorBody******************************
        /// <summary>
        /// Get the body of the error 
        /// ruft Error-Body (der ErrorInhalt)
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntry">Logentry that contains the error parts</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Unit not found //FEHLER NIE VERWENDET
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetErrorBody(
                                        string strCulture,
                                        LOGENTRY tLogEntry,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);

        //**************GetLogEntrySetHeader1******************************
        /// <summary>
        /// Get the display text of loggerentryset of the header part one
        /// ruft der Anzeigetext von Loggerentryset  (neuer MeasureError) Teil 1
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntrySet">Pointer On LOGENTRYSET-Struct</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetHeader1(
                                        string strCulture,
                                        LOGENTRYSET tLogEntrySet,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);

        //**************GetLogEntrySetHeader2******************************
        /// <summary>
        /// Get the display text of loggerentryset of the header part two
        /// ruft der Anzeigetext von Loggerentryset  (neuer MeasureError) Teil 2
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntrySet">Pointer On LOGENTRYSET-Struct</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetHeader2(
                                        string strCulture,
                                        LOGENTRYSET tLogEntrySet,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        //**************GetLogEntrySetBody******************************
        /// <summary>
        /// Get the body of the logger entry set
        /// ruft Loggerentryset  (neuer MeasureError) Body (der ErrorInhalt)
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="tLogEntrySet">Pointer On LOGENTRYSET-Struct</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Unit not found //FEHLER NIE VERWENDET
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLogEntrySetBody(
                                        string strCulture,
                                        LOGENTRYSET tLogEntrySet,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        //**************GetAssocString******************************
        /// <summary>
        /// Get the display text of the assoc text
        /// ruft der Anzeigetext des Assoz-text
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">AssozCode</param>
        /// <param name="strTranslated">Translated unit string</param>
        /// <param name="dwSizeResult">Length of the translated assoc string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>      
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
	    [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
	    internal static extern int GetAssocString(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        //**************GetAssocPrintString******************************
        /// <summary>
        /// Get the display text of the assoc print text
        /// ruft der Anzeigetext des Assoz-Textes fuer den Print assozdrucker
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">AssozCode==(Mode*10000)+Flags</param>
        /// <param name="strTranslated">Translated unit string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>       
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 5 if error string part is unknown
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetAssocPrintString(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        //**************GetCtryStringLng******************************
        /// <summary>
        /// Get the Country string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the country in hex</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>       
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Code NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetCtryStringLng(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);

        //**************GetCtryString******************************
        /// <summary>
        /// Get the Country string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the country in hex</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>       
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Code NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetCtryString(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        //**************GetLangString******************************
        /// <summary>
        /// Get the Language string
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the Language in hex</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>       
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Code NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLangString(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);

        //**************GetLangStringService******************************
        /// <summary>
        /// Get the Language string serv
        /// </summary>
        /// <param name="strCulture">Culture string </param>
        /// <param name="dwCode">Code of the Language in hex</param>
        /// <param name="strTranslated">Translated string</param>
        /// <param name="dwSizeResult">Length of the translated string</param>
        /// <param name="dwBuffSize">Size of the buffer</param>
        /// <returns>       
        /// 0 wenn alles ok ist
        /// 1 if buffer size too small or pointer is zero
        /// 2 Code NICHT gefunden
        /// </returns>
        [DllImport("IDTOSTRCONVERTER_t330.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern int GetLangStringService(
                                        string strCulture,
                                        uint dwCode,
                                        System.Text.StringBuilder strTranslated,
                                        ref uint dwSizeResult,
                                        uint dwBuffSize);


        #endregion
    }

}

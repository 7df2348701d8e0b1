using Obbera.Base;
using System;


using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

using System.Xml.Serialization;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Thin P/Invoke wrapper over the analyser's native driver libraries. Nearly every member is a
    /// static extern declaration that returns the driver's int status code. The only instance state
    /// is the log callback plumbing, so each instance registers its own callback with the native
    /// log hook when it is constructed.
    /// </summary>
    class DriverObbera350_2010
    {
        /// <summary>
        /// Raised whenever the native driver signals that a log line is ready. The handler receives
        /// no arguments, so subscribers have to pull the text themselves through
        /// OBBERA350SPI_GetLogLine.
        /// </summary>
        public event Log350EventHandler Log350Event
        {
            add
            {
                // The add accessor is a lock-free compare-and-swap loop. Delegates are immutable,
                // so the combined delegate is built from a snapshot and published only if the
                // field still holds that snapshot. If another thread changed the field in between,
                // the loop retries with the newer value, and no subscription is lost.
                Log350EventHandler eh = this.log350EventHandlers;
                Log350EventHandler eh2;
                do
                {
                    eh2 = eh;
                    // Delegate.Combine with a null snapshot simply returns the new handler, so the
                    // first subscription needs no special case.
                    Log350EventHandler value2 = (Log350EventHandler)Delegate.Combine(eh2, value);
                    // CompareExchange returns the value that was in the field before the call. The
                    // loop ends only when that value equals the snapshot, which proves this
                    // thread's write took effect.
                    eh = Interlocked.CompareExchange<Log350EventHandler>(ref this.log350EventHandlers, value2, eh2);
                }
                while (eh != eh2);
            }
            remove
            {
                // The remove accessor uses the same retry loop. Removing a handler that was never
                // added leaves the list unchanged, and the exchange still succeeds.
                Log350EventHandler eh = this.log350EventHandlers;
                Log350EventHandler eh2;
                do
                {
                    eh2 = eh;
                    // Delegate.Remove returns null when the last handler is removed, which clears
                    // the field. The null check in Handler relies on this.
                    Log350EventHandler value2 = (Log350EventHandler)Delegate.Remove(eh2, value);
                    eh = Interlocked.CompareExchange<Log350EventHandler>(ref this.log350EventHandlers, value2, eh2);
                }
                while (eh != eh2);
            }
        }

        /// <summary>
        /// The signature must match the native callback exactly: no parameters and no return value.
        /// The driver calls it from native code, so changing this signature breaks the marshalled
        /// function pointer.
        /// </summary>
        public delegate void Log350EventHandler();
        /// <summary>
        /// Backing store for the public event. It is written only through the compare-and-swap
        /// loops in the accessors.
        /// </summary>
        private Log350EventHandler log350EventHandlers;
        /// <summary>
        /// Holds the delegate that was handed to native code. Without this field the garbage
        /// collector could reclaim the delegate while the driver still holds its function pointer,
        /// and the next log notification would call freed memory. It has to live at least as long
        /// as the registration does.
        /// </summary>
        private Log350EventHandler eventHandler;

        /// <summary>
        /// CharSet.Unicode makes every string and StringBuilder parameter in this class marshal as
        /// UTF-16. All "uMaxChars" lengths therefore count wide characters, not bytes. The
        /// date/time structure is passed by ref so the driver can fill it in place.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDateTime(uint uDeviceID, ref TDATETIME dt);

        /// <summary>
        /// The setter takes the structure by value. The driver only reads it, so nothing flows back
        /// to the caller.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetDateTime(uint uDeviceID, TDATETIME dt);

        /// <summary>
        /// The language and country identifiers are 16-bit values. Passing a wider managed type
        /// would change the native stack layout.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLanguage(uint uDeviceID, ref UInt16 usLanguageID);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetLanguage(uint uDeviceID, UInt16 usLanguageID);

        /// <summary>
        /// Read together with OBBERA350SPI_GetPossibleCountries to find which identifiers the
        /// device accepts before calling the setter.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCountry(uint uDeviceID, ref UInt16 usCountryID);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCountry(uint uDeviceID, UInt16 usCountryID);

        /// <summary>
        /// The firmware version comes back packed in a single 16-bit value.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFirmwareVersion(uint uDeviceID, ref UInt16 usVersion);

        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFirmwareDate(uint uDeviceID, ref TDATE date);

        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLastServiceDate(uint uDeviceID, ref TDATE date);

        /// <summary>
        /// Returns a 32-bit production code. It is read-only, and this class has no setter for it.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetOptionProduction(uint uDeviceID, ref uint dwProductionCode);

        /// <summary>
        /// Returns a 32-bit bitmask. Each bit is an independent flag, so compare it with masks
        /// rather than for equality.
        /// </summary>
        [DllImport("obbera3XXE.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDirtyBits(uint uDeviceID, ref uint dwDirtyBits);

        /// <summary>
        /// wCountryList is an unmanaged buffer that the caller allocates. uMaxLengthOut is its size
        /// in bytes, and dwCountries receives how many entries the driver wrote. The caller owns
        /// and frees the buffer.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPossibleCountries(uint uDeviceID, ref uint dwCountries, IntPtr wCountryList, uint uMaxLengthOut);

        /// <summary>
        /// wMeasurementIDIn selects the list to read. The driver reports the list actually returned
        /// in wMeasurementIDOut, and the number of entries it wrote in wNumOfViews. The buffer
        /// behind tViewParam must hold at least wMaxNumOfViews entries, and uMaxLengthOut gives its
        /// size in bytes.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetViewList(uint uDeviceID, UInt16 wMeasurementIDIn, ref UInt16 wMeasurementIDOut, ref Byte bIsPossibleToSav, ref UInt16 wNumOfViews, ref UInt16 wMaxNumOfViews, IntPtr tViewParam, uint uMaxLengthOut);

        /// <summary>
        /// This mirrors GetViewList. wNumOfViews and wMaxNumOfViews describe how many entries
        /// tViewParam holds, and uMaxLengthIn is the byte size of that caller-owned buffer.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetViewList(uint uDeviceID, UInt16 wMeasurementID, Byte bChangeable, UInt16 wNumOfViews, UInt16 wMaxNumOfViews, IntPtr tViewParam, uint uMaxLengthIn);

        /// <summary>
        /// Call OBBERA350SPI_GetNumPossibleViewIdents first to size the buffer. It receives
        /// 32-bit identifiers, so the byte size is the count times 4.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPossibleViewIdents(uint uDeviceID, UInt16 wMeasurementID, IntPtr dwViewIdents, uint uMaxLengthOut);

        /// <summary>
        /// The count comes back as a single byte, so it is at most 255 entries.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumPossibleViewIdents(uint uDeviceID, UInt16 wMeasurementID, ref Byte wCountViewIdents);

        /// <summary>
        /// Size this buffer from OBBERA350SPI_GetNumRelationshipIdents. Each entry is a 32-bit
        /// view identifier.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetViewIdentRelationshipList(uint uDeviceID, UInt32 dwViewIdent, IntPtr dwRelatedViewIdents, uint uMaxLengthOut);

        /// <summary>
        /// Unlike the view identifier count, this count is 16-bit. Allocating from a byte-sized
        /// assumption would truncate the list.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumRelationshipIdents(uint uDeviceID, UInt32 dwViewIdent, ref UInt16 bCountViewIdents);

        /// <summary>
        /// The unit count is one byte. Use it to size the buffer passed to
        /// OBBERA350SPI_GetPossibleViewUnits.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumPossibleUnitsOfIdent(uint uDeviceID, UInt32 dwIdent, ref Byte bCountUnits);

        /// <summary>
        /// Fills a caller-owned buffer of 16-bit unit identifiers. uMaxLengthOut is in bytes, so
        /// three units need at least 6 bytes.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPossibleViewUnits(uint uDeviceID, UInt32 dwIdent, IntPtr wUnitList, uint uMaxLengthOut);

        /// <summary>
        /// Reads the stored fuel data for wActFuelID into a fixed-layout structure. Its managed
        /// definition must match the native layout byte for byte.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAppFuelData(uint uDeviceID, UInt16 wActFuelID, ref TFUELFIX tFuel);

        /// <summary>
        /// The fuel structure is passed by value. The fuel it applies to is taken from inside the
        /// structure, not from a separate parameter.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAppFuelData(uint uDeviceID, TFUELFIX tFuel);

        /// <summary>
        /// Returns the default coefficients for a fuel. This is useful for restoring a fuel after
        /// OBBERA350SPI_SetAppFuelData changed it.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDefaultFuelCoeffs(uint uDeviceID, UInt16 wFuelID, ref TFUELFIX tFuel);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetActiveFuelID(uint uDeviceID, ref UInt16 wFuelID);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetActiveFuelID(uint uDeviceID, UInt16 wFuelID);

        /// <summary>
        /// The fuel count is a byte here, while OBBERA350SPI_GetFuelList reports it as a 32-bit
        /// value. Both depend on the same application selector.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumAppFuels(uint uDeviceID, E_APPLICATION bApplication, ref Byte bCountFuels);

        /// <summary>
        /// wListFuelIDs is a caller-allocated buffer of 16-bit fuel identifiers. uMaxLengthOut is
        /// its size in bytes, so 10 fuels need 20 bytes.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFuelList(uint uDeviceID, E_APPLICATION bApplication, ref uint wCountFuels, IntPtr wListFuelIDs, uint uMaxLengthOut);

        /// <summary>
        /// The text is returned through a raw unmanaged buffer rather than a StringBuilder. The
        /// caller must decode it as UTF-16 up to the terminating zero, and uMaxLengthOut is the
        /// buffer size.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetUserFuelText(uint uDeviceID, UInt16 wFuelID, E_APPLICATION bApplication, IntPtr szFuelText, uint uMaxLengthOut);

        /// <summary>
        /// szFuelText points to unmanaged UTF-16 text owned by the caller. It must stay allocated
        /// until the call returns.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetUserFuelText(uint uDeviceID, UInt16 wFuelID, E_APPLICATION bApplication, IntPtr szFuelText, uint uMaxLengthIn);

        /// <summary>
        /// Operating hours come back as a 32-bit float, so fractions of an hour are kept.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetOperatingHoursPump(uint uDeviceID, ref float fOperatingHours);

        /// <summary>
        /// bRemoveOperation selects what kind of removal to apply to the folder given by
        /// dwFolderID.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetRemoveFolder(uint uDeviceID, E_REMOVEOPERATION bRemoveOperation, uint dwFolderID);

        /// <summary>
        /// A measuring site is addressed by the pair of folder and site identifiers. Passing the
        /// wrong folder addresses a different site or none at all.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetRemoveMeasplace(uint uDeviceID, E_REMOVEOPERATION bRemoveOperation, uint dwFolderID, uint dwMeasplaceID);

        /// <summary>
        /// tChangeList is a caller-owned buffer, and uMaxLengthOut is its byte size.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetChangeList(uint uDeviceID, IntPtr tChangeList, uint uMaxLengthOut);

        /// <summary>
        /// Reads one folder by identifier into a structure whose layout must match the native
        /// definition.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFolder(uint uDeviceID, uint dwFolder, ref FOLDERINFO tFolderInfo);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFolder(uint uDeviceID, FOLDERINFO tFolderInfo);

        /// <summary>
        /// Despite the "Get" prefix this call creates a folder. It returns the identifier the
        /// device assigned to the new folder in dwFolderID.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCreateFolder(uint uDeviceID, FOLDERINFO tFolderInfo, ref uint dwFolderID);

        /// <summary>
        /// Returns only the identifier of the active folder. Read its details with
        /// OBBERA350SPI_GetFolder.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetActiveFolder(uint uDeviceID, ref uint dwFolderID);

        /// <summary>
        /// A measuring site is read by folder and site identifier together.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasPlace(uint uDeviceID, uint dwFolderID, uint dwMeasPlaceID, ref MEASPLACEINFO tMeasPlaceInfo);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasPlace(uint uDeviceID, MEASPLACEINFO tMeasPlaceInfo);

        /// <summary>
        /// Creates a measuring site and returns its new identifier. The folder it belongs to is
        /// taken from inside the structure.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCreateMeasPlace(uint uDeviceID, MEASPLACEINFO tMeasPlaceInfo, ref uint dwMeasPlaceID);

        /// <summary>
        /// Identifies the protocol to delete by its file position structure, not by a plain
        /// identifier.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetRemoveProtocol(uint uDeviceID, FILEPOSINFO tFilePosInfo);

        /// <summary>
        /// The address is returned into a StringBuilder. Its capacity must be at least uMaxChars
        /// wide characters, or the driver may write past the managed buffer. dwLength receives the
        /// actual length.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBluetoothAddress(uint uDeviceID, ref uint dwLength, StringBuilder szBDAddress, uint uMaxChars);

        /// <summary>
        /// wSizeOfText is the text length, while uMaxLengthIn is the size of the unmanaged buffer
        /// behind szText. Keep the two consistent.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPrintText(uint uDeviceID, Byte bPrinterType, UInt16 wSizeOfText, IntPtr szText, uint uMaxLengthIn);

        /// <summary>
        /// Battery information is read into a fixed-layout structure.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAccuInfo(uint uDeviceID, ref TACCUINFO tAccuInfo);

        /// <summary>
        /// The dilution factor is one byte. Valid values come from
        /// OBBERA350SPI_GetDilutionFactorList.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDilutionFactor(uint uDeviceID, ref Byte bDilutionFactor);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetDilutionFactor(uint uDeviceID, Byte bDilutionFactor);

        /// <summary>
        /// Use this count to size the buffer for OBBERA350SPI_GetDilutionFactorList. Each entry
        /// is one byte, so the count is also the byte size.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumDilutionFactors(uint uDeviceID, ref Byte bCountFactors);

        /// <summary>
        /// Fills a caller-owned byte buffer with the dilution factors the device allows.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDilutionFactorList(uint uDeviceID, IntPtr bPossibleDilutionFactors, uint uMaxLengthOut);

        /// <summary>
        /// The box selector is a single byte, both here and in the setter.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetVorKatBox(uint uDeviceID, ref Byte bBox);

        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetVorKatBox(uint uDeviceID, Byte bBox);

        /// <summary>
        /// gets the nachkatbox
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNachKatBox(uint uDeviceID, ref Byte bBox);


        /// <summary>
        /// Setzt die Nachkatbox
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetNachKatBox(uint uDeviceID, Byte bBox);


        /// <summary>
        /// sets the lastfuel text for the chose application - the text must be zero terminated
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFuelText(uint uDeviceID, UInt16 wFuelID, uint dwLengthText, IntPtr szFuelID, uint uMaxLengthIn);

        /// <summary>
        /// gets the fueltext for the chose application - the text is zero terminated
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFuelText(uint uDeviceID, UInt16 wFuelID, ref uint dwStringLength, StringBuilder szFuelText, uint uMaxChars);

        /// <summary>
        /// Reads pump status into a fixed-layout structure passed by ref.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPumpInfo(uint uDeviceID, ref TPUMPINFO tPumpInfo);

        /// <summary>
        /// Returns the device name as a zero-terminated string.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN]     Length of string received.
        /// <paramref name="dwLength"/> == NULL: Query string length only
        /// <paramref name="dwLength"/> != NULL: Retrieve string, variable must hold string length. Copy string with terminating 0 character.</param>
        /// <param name="szName"> [OUT]    Pointer to a buffer where to place a zero-terminated string.</param>
        /// <param name="uMaxChars">[IN]     Length in wide characters of buffer.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDeviceName(uint uDeviceID, ref uint dwLength, StringBuilder szName, uint uMaxChars);

        /// <summary>
        /// Sets the device name. The name is a zero-terminated string.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN]      Length of string. Must not include terminating 0 character.</param>
        /// <param name="szName">[IN]       Pointer to a zero-terminated string.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetDeviceName(uint uDeviceID, uint dwLength, string szName);

        /// <summary>
        /// Returns the password as a zero-terminated string.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength"> [IN]     Length of string received.
        /// <paramref name="dwLength"/> == NULL: Query string length only
        /// <paramref name="dwLength"/> != NULL: Retrieve string, variable must hold string length. Copy string with terminating 0 character.</param>
        /// <param name="szPassword"> [OUT]   Pointer to a buffer where to place a zero-terminated string.</param>
        /// <param name="uMaxChars">[IN]     Maximum number of wide characters the pointer can hold.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPassword(uint uDeviceID, ref uint dwLength, StringBuilder szPassword, uint uMaxChars);

        /// <summary>
        /// Sets the password. The password is a zero-terminated string.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN]      Length of string. Must not include terminating 0 character.</param>
        /// <param name="szPassword">[IN]  Length of string. Must not include terminating 0 character.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPassword(uint uDeviceID, uint dwLength, string szPassword);

        /// <summary>
        /// Returns the header protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfoAdd">[IN]   Structure tFilePosInfoAdd.</param>
        /// <param name="tMemProt">[OUT]  Structure tMemProt.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadProtHeader(uint uDeviceID, FILEPOSINFOADD tFilePosInfoAdd, ref TMEMPROT tMemProt);

        /// <summary>
        /// Returns the measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="WhichFile">[IN]  
        /// #define D330_LOAD_PKTS       1
        /// #define D330_LOAD_ROOTPKTS   3
        /// </param>
        /// <param name="tMeasPlaceInfo">[OUT]   Structure tMeasPlaceInfo.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadMeasplace(uint uDeviceID, E_LOADFILE WhichFile, uint dwFolderID, ref MEASPLACEINFO tMeasPlaceInfo);

        /// <summary>
        /// Returns folder information.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="WhichFile">[IN]  
        /// #define D330_LOAD_PKTS       1
        /// #define D330_LOAD_ROOTPKTS   3
        /// </param>
        /// <param name="tFolderInfo">[OUT]   Structure tFolderInfo.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadFolder(uint uDeviceID, E_LOADFILE WhichFile, ref FOLDERINFO tFolderInfo);

        /// <summary>
        /// Sets the CAN-ID.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCanID">[IN] New CAN-ID.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCanID(uint uDeviceID, Byte byCanID);

        /// <summary>
        /// Reads the CAN-ID.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCanID">[OUT] Current CAN-ID.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCanID(uint uDeviceID, ref Byte byCanID);

        /// <summary>
        /// Returns Obbera 350 element information.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFileposInfo">[OUT] Structure tFileposInfo.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetActiveElements(uint uDeviceID, ref FILEPOSINFO tFileposInfo);

        /// <summary>
        /// Returns the number of Obbera 350 sensors mounted in the unit.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCountCells">[OUT] Number of sensors.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumConnectedCells(uint uDeviceID, ref Byte byCountCells);

        /// <summary>
        /// Gets information of all connected Obbera 350 sensors.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byIndex">[IN] Internal sensor index.</param>
        /// <param name="tCellData">[OUT] Sensor information.</param>
        /// <returns>An error code if device is not connected or internal error occur.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorDatabyIndex(uint uDeviceID, Byte byIndex, ref TCELLDATA tCellData);

        /// <summary>
        /// Returns information of calibrated spans for a particular sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="wCalibs">[OUT] Number of calibrated spans.</param>
        /// <param name="tCalibrationData">[IN/OUT] Buffer receiving calibration information. The data are returned as an array of structures of type TCALIB_DATA. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOut"/> at least the number of bytes retrieven by calling <see cref="OBBERA350SPI_GetSensorDatabyIndex"/> and adding the item count times sizeof(TCALIB_DATA). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOut">[IN] Length of buffer</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorRecalDatalist(uint uDeviceID, UInt32 dwCellID, ref UInt16 wCalibs, IntPtr tCalibrationData, uint uMaxLengthOut);

        /// <summary>
        /// Returns the span values for a sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byDilution">[IN] Internal dilution stage 
        /// #define D330_DILUTION_005     // 0..5 %
        /// #define D330_DILUTION_010     // 5..10 %
        /// #define D330_DILUTION_020     // 10..20 %
        /// #define D330_DILUTION_050     // 20..50 %
        /// #define D330_DILUTION_100     // 40..100 %
        /// #define D330_DILUTION_200     // max 200 %
        /// #define D330_DILUTION_AUTO    // automatic
        /// </param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="tOutChannel">[OUT] span values as a double array of 8 elements</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorRecalValue(uint uDeviceID, Byte byDilution, UInt32 dwCellID, ref TOUTCHANNEL tOutChannel);

        /// <summary>
        /// Writes new span values for one or all measuring ranges of a sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tSensorCalData">[IN] Structure of span values that are to be written.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSensorRecalData(uint uDeviceID, TSENSORRECALDATA tSensorCalData);

        /// <summary>
        /// Returns the cutoff level of the sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="tCutoffLevels">[OUT] Returned structure of type TCUTOFFLEVELS.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorCutoffLevel(uint uDeviceID, UInt32 dwCellID, ref TCUTOFFLEVELS tCutoffLevels);

        /// <summary>
        /// Sets a new cutoff level for the sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="fCutoffLevel">[IN] New cutoff level in % of measuring range.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSensorCutoffLevel(uint uDeviceID, UInt32 dwCellID, float fCutoffLevel);

        /// <summary>
        /// Returns operating hours of the sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="dwPpmHors">[OUT] Operating hours.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorPPMHour(uint uDeviceID, UInt32 dwCellID, ref UInt32 dwPpmHors);

        /// <summary>
        /// Returns information of sensor filter.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        /// <param name="fFIlterLifeTime">[OUT] Sensor filter lifetime.</param>
        /// <param name="fFilterRemaining">[OUT] Sensor filter remaining.</param>
        /// <param name="byResetAllowed">[OUT] Sensor filter reset allowed.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorFilterInfo(uint uDeviceID, UInt32 dwCellID, ref float fFIlterLifeTime, ref float fFilterRemaining, ref Byte byResetAllowed);

        /// <summary>
        /// Returns current measuring program state. Refer to the measuring program demo on how to manage measuring programs!
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="eMeasProgState">[OUT] Measuring program state (see D330_MEASPROG_STATE).</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCurrentMeasProgState(uint uDeviceID, ref E_MEASPROG_STATE eMeasProgState);

        /// <summary>
        /// Starts a measuring program.<br/>
        /// NOTE! When <see cref="OBBERA350SPI_SetStartMeasProg"/> is called at first, the measuring program always is 0 (manual measuring)! In this case set the measuring program with <see cref="OBBERA350SPI_SetActiveMeasProg"/> first and then call <see cref="OBBERA350SPI_SetStartMeasProg"/>!
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetStartMeasProg(uint uDeviceID);

        /// <summary>
        /// Stops a measuring program.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetStopMeasProg(uint uDeviceID);

        /// <summary>
        /// Returns current measuring program number. Refer to the measuring program demo on how to manage measuring programs.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byMeasProg">[OUT] Measuring program number.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetActiveMeasProg(uint uDeviceID, ref Byte byMeasProg);

        /// <summary>
        /// Sets current measuring program number. Refer to the measuring program demo on how to manage measuring programs.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byMeasProg">[IN] Measuring program number 
        /// #define D330_MEASPROGNO_USER     0   // User defined measuring programs                                                      
        /// #define D330_MEASPROGNO_EMISSION 1   // Release measurement                                                            
        /// #define D330_MEASPROGNO_MAXIMUM  2   // Program pre-programmed Maximum                                              
        /// #define D330_MEASPROGNO_AHWT     3   // Heating surface device test
        /// </param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetActiveMeasProg(uint uDeviceID, Byte byMeasProg);

        /// <summary>
        /// Returns current measuring settings for the chosen measuring program. Refer to the measuring program demo on how to manage measuring programs!
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byMeasProg">[IN] Measuring program number.</param>
        /// <param name="tMeasProgSettings">[OUT] Settings of measuring program.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasProgSettings(uint uDeviceID, Byte byMeasProg, ref TMEASPROGSETTINGS tMeasProgSettings);

        /// <summary>
        /// Sets measuring settings for a particular measuring program. Refer to the measuring program demo on how to manage measuring programs.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasProgSettings">[IN] tMeasProgSettings Settings to set.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasProgSettings(uint uDeviceID, TMEASPROGSETTINGS tMeasProgSettings);

        /// <summary>
        /// Sets actual measurement state.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="eState">[IN] Measuring state (see D330_MEAS_STATES).</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetActMeasState(uint uDeviceID, E_MEAS_STATES eState);

        /// <summary>
        /// The function reads or writes into a  sensor’s EEPROM.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byRW">[IN] Read or write? 0=read, 1=write</param>
        /// <param name="byMem">[IN] #define D330_STATISTIC 0x00 //sensor memory with statistic informationen</param>
        /// <param name="dwAddress">[IN] Memory address</param>
        /// <param name="dwCount">[IN] Count of bytes to read/write 1= only need dummy value for buffer</param>
        /// <param name="byData">[IN/OUT] Byte pointer to data buffer</param>
        /// <param name="uMaxLengthIn">[IN] Length of buffer</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSensorMemoryContent(uint uDeviceID, Byte byRW, Byte byMem, UInt32 dwAddress, UInt32 dwCount, IntPtr byData, uint uMaxLengthIn);

        /// <summary>
        /// Reads a sensor’s EEPROM.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMemReadWrite">[IN]Structure with parameters. About the memory os the sensors, ask obbera.</param>
        /// <param name="dwNumBytesRead">[OUT] Number of bytes read.</param>
        /// <param name="bySensorData">[IN/OUT] Pointer to sensor data.</param>
        /// <param name="uMaxLengthOut">[IN] Length of buffer.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorMemoryContent(uint uDeviceID, TMEMREADWRITE tMemReadWrite, ref uint dwNumBytesRead, IntPtr bySensorData, uint uMaxLengthOut);

        /// <summary>
        /// Switches on/off the measuring pump with predetermined settings, controlls the zeroing valve or activates a zero point adjustment.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="eControl">[IN]  Pump control. 
        /// ... NOTE: Only <see cref="E_PUMPCONTROL.D330_PUMP"/> and <see cref="E_PUMPCONTROL.D330_OWN_CONTROL"/> are allowed!
        /// </param>
        /// <param name="eOnOff">[IN] Pump operation state.</param>
        /// <param name="byOptData">[IN] undefined</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPumpControl(uint uDeviceID, E_PUMPCONTROL eControl, E_PUMPONOFF eOnOff, Byte byOptData);

        /// <summary>
        /// Returns current measuring place number and folder identifier in which this place was saved.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwMeasplaceID">[OUT] Measuring place identifier.</param>
        /// <param name="dwFolderID">[OUT] Folder identifier.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetActiveMeasplace(uint uDeviceID, ref uint dwMeasplaceID, ref uint dwFolderID);

        /// <summary>
        /// Sets current measuring place number and folder identifier in which this place was placed.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwFolderID">[IN] Folder identifier.</param>
        /// <param name="dwMeasPlaceID">[IN] Measuring place identifier.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetActiveMeasplace(uint uDeviceID, uint dwFolderID, uint dwMeasPlaceID);

        /// <summary>
        /// Returns the base unit of a particular measured variable.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>...</param>
        /// <param name="dwViewIdent">[IN] Measured variable as returned by <see cref="OBBERA350SPI_GetViewIdentRelationshipList"/>.
        /// Note that for measured variables from third party sensors these values can only be determined by experiment or from looking at Obbera 350 client applications.
        /// </param>
        /// <param name="wActualUnit">[OUT] Base unit in which this variable is measured.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhysvalBaseunitsInfo(uint uDeviceID, UInt32 dwViewIdent, ref UInt16 wActualUnit);

        /// <summary>
        /// Returns flow through the measuring pump.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="fFlow">[OUT] Flow with both base unit and measuring value.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPumpFlow(uint uDeviceID, ref TVIEWVALUE fFlow);

        /// <summary>
        /// Writes new measured variable values to the list of measured variable values.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwViewIdent">[IN] Measured variable as returned by <see cref="OBBERA350SPI_GetViewIdentRelationshipList"/>.
        /// Note that for measured variables from third party sensors these values can only be determined by experiment or from looking at the Obbera 350 client.
        /// </param>
        /// <param name="tMeasValue">[IN] Measured variable value.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetViewIdentValue(uint uDeviceID, UInt32 dwViewIdent, TMEASVALUE tMeasValue);

        /// <summary>
        /// Retrieves the baudrate of the CAN bus.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tCANBusLength">[OUT] Length of CAN cable in use.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCANBaudrate(uint uDeviceID, ref E_CAN_BUSLENGTH tCANBusLength);

        /// <summary>
        /// Sets the baudrate of the CAN bus.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tCanBusLength">[IN]Desired length of CAN cable.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCANBaudrate(uint uDeviceID, E_CAN_BUSLENGTH tCanBusLength);

        /// <summary>
        /// Sets the CAN-ID.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCanID">[IN] CAN-ID.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCANID(uint uDeviceID, Byte byCanID);

        /// <summary>
        /// Checks if the unit is identical with the unit calibrated at Obbera.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bIndentical">[OUT] <see cref="TRUE"/> if the device is identical to the device originally calibrated at obbera.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAnaMem(uint uDeviceID, ref byte bIndentical);

        /// <summary>
        /// Confirms the unit calibrated at Obbera.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>..</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAnaMem(uint uDeviceID);

        /// <summary>
        /// Retrieves static or dynamic text to print.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bPrintText">[IN] Text to print.</param>
        /// <param name="dwLength">[IN/OUT] Length of string received
        /// <paramref name="dwLength"/> == NULL: Query string length only
        /// <paramref name="dwLength"/> != NULL: Retrieve string, variable must hold string length.<br/>
        /// Copy string with terminating 0 character.</param>
        /// <param name="szText">[OUT]  Pointer to a buffer where to place a zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Maximum number of destination array element (wide characters with terminating 0 character).</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadPrintText(uint uDeviceID, E_PRINTTEXT bPrintText, ref uint dwLength, StringBuilder szText, uint uMaxChars);

        /// <summary>
        /// Sends static or dynamic text to print.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bPrintText">[IN] Text to print.</param>
        /// <param name="dwLength">[IN] Length of string. Must not include terminating 0 character.</param>
        /// <param name="szText">[IN] Zero-terminated text to print</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetLoadPrintText(uint uDeviceID, E_PRINTTEXT bPrintText, uint dwLength, string szText);

        /// <summary>
        /// Retrieves a byte array of measuring programs.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bCountPgms">[OUT] Number of measuring programs.</param>
        /// <param name="byMeasprogIDs">[OUT] Pointer to an array of measuring program numbers.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination array.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasprogIDList(uint uDeviceID, ref byte bCountPgms, IntPtr byMeasprogIDs, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves header information of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolHeader(uint uDeviceID, FILEPOSINFO tFilePosInfo, ref TMEMPROT tTMemProt);

        /// <summary>
        /// Retrieves extra measuring informations of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfoExtra">[IN] Positioning structure with extra data.</param>
        /// <param name="tMeasExtras">[OUT] Extra data of a protocol.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination structure.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolExtras(uint uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, IntPtr tMeasExtras, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves header information of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfo">[IN] Positioning structure.</param>
        /// <param name="dwNumOfIDs">[OUT] Number of Extra Data IDs.</param>
        /// <param name="dwIDArray">[OUT] Extra data ID with size and name</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination array.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolExtraIDList(uint uDeviceID, FILEPOSINFO tFilePosInfo, ref uint dwNumOfIDs, IntPtr dwIDArray, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves all predefined channels of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfo">[IN] File positioning structure.</param>
        /// <param name="tMemChannels">[OUT] Pointer to a structure with predefined channels.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination structure.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolChans(uint uDeviceID, FILEPOSINFO tFilePosInfo, IntPtr tMemChannels, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves all measured values of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfo">[IN] File positioning structure.</param>
        /// <param name="fData">[OUT] Pointer to an array with measured values.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination array.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolMeasVals(uint uDeviceID, FILEPOSINFO tFilePosInfo, IntPtr fData, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves number of stored boxes.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bCount">[OUT] Number of stored boxes.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumStoredBoxes(uint uDeviceID, ref Byte bCount);

        /// <summary>
        /// Retrieves the list of serial numbers of stored boxes.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwListBoxes">[OUT] Array of serial numbers of stored boxes.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination structure.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetStoredBoxesList(uint uDeviceID, IntPtr dwListBoxes, uint uMaxLengthOut);

        /// <summary>
        /// Retrieves the serial number of the stored box currently being used.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwSelectBoxSN">[OUT] Serial number of the selected stored box.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSelectedStoredBox(uint uDeviceID, ref uint dwSelectBoxSN);

        /// <summary>
        /// Activates a stored box.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwStoredBoxSN">[IN] Serial number of stored box.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSelectedStoredBox(uint uDeviceID, uint dwStoredBoxSN);

        /// <summary>
        /// Returns the device type of hardware version.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="eDeviceType">[OUT] Device type
        /// #define D330_DEVTYPE_9904               1
        /// #define D330_DEVTYPE_9905               2
        /// #define D330_DEVTYPE_9906               3
        /// #define D330_DEVTYPE_9907               4
        /// #define D330_DEVTYPE_9908               5
        /// #define D330_DEVTYPE_350XL              6
        /// #define D330_DEVTYPE_330I               7
        /// #define D330_DEVTYPE_300                8
        /// #define D330_DEVTYPE_350PDREGATRON      9     PD-Regatron (D330I) - showed as P2000 in firmware!!
        /// #define D330_DEVTYPE_350PDTAMBETAS     10     PD-System (D330I/D330XL) - showed as TP4 in firmware!!
        /// #define D330_DEVTYPE_350SRM            11     1422 / 1436 (D330I/D330XL)
        /// #define D330_DEVTYPE_350X1             12     DP / P1 / P3 (D330/D330XL)
        /// </param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDeviceType(uint uDeviceID, ref E_DEVICETYPES eDeviceType);

        /// <summary>
        /// Resets operating hours of the sensor.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwCellID">[IN] Cell identifier as returned by <see cref="OBBERA350SPI_GetSensorDatabyIndex"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSensorPPMHour(uint uDeviceID, UInt32 dwCellID);

        /// <summary>
        /// Returns device options.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwOptions">[OUT] Code of device options
        /// #define D330_OPT_BLUETOOTH             //Bluetooth option
        /// #define D330_OPT_ADDITION09            //additional board for 9904, 9905, 9906
        /// #define D330_OPT_PC_SOFTWARE           //prepared for data exchange
        /// #define D330_OPT_FIRSTPROD_SERIAL      // first produced serial number                    > 0 with batch 1 device
        /// </param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDeviceOptions(uint uDeviceID, ref UInt32 dwOptions);

        /// <summary>
        /// Both flags are single bytes used as booleans, where zero means off. bPermanent is meant
        /// to keep the setting beyond the current session, as its name suggests.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetUSB_MSD(uint uDeviceID, Byte bActivateMSD, Byte bPermanent);

        /// <summary>
        /// The valve flag is a byte used as a boolean: zero is closed, non-zero is set.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetValveFreshAir(uint uDeviceID, Byte bSet);

        /// <summary>
        /// Reads back the same byte flag that the setter writes.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetValveFreshAir(uint uDeviceID, ref Byte bSet);

        /// <summary>
        /// Returns the QA version packed in 16 bits. It is paired with OBBERA350SPI_GetQADate.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetQAVersion(uint uDeviceID, ref UInt16 wVersion);

        /// <summary>
        /// Reads the QA date into the same date structure that the other date getters use.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetQADate(uint uDeviceID, ref TDATE tDate);

        /// <summary>
        /// Sets the identifier for the next measurement box to assign.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byBoxId">[IN] Box Id number 1..32 of stored boxes or 0..11 of offered boxes.</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAssignedMeasBox(uint uDeviceID, Byte byBoxId);

        /// <summary>
        /// Gets analog channel configuration.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byChannelNr">[IN] Analog box channel (1..4)</param>
        /// <param name="byAnaChan">[OUT] #define ALG_mA                     0
        /// #define ALG_V                      1
        /// #define ALG_MEAS_VIEW_1            2
        /// #define ALG_MEAS_VIEW_2            3
        /// #define ALG_MEAS_VIEW_3            4
        /// #define ALG_CALC_VIEW_1            5
        /// #define ALG_CALC_VIEW_2            6
        /// #define ALG_EXTRA_VIEW_1           7
        /// #define ALG_EXTRA_VIEW_2           8
        /// #define ALG_KTYPE                  9
        /// #define ALG_PT100                  10
        /// #define ALG_ORIFICE_VIEW_1         11
        /// #define ALG_ORIFICE_VIEW_2         12
        /// #define ALG_PITOT_VIEW_1           13
        /// </param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAnalogChannel(uint uDeviceID, Byte byChannelNr, ref ANALOGBOX_CHANNEL byAnaChan);

        /// <summary>
        /// Sets analog channel configuration.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byAnaChan">[IN] Analog channel configuration</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAnalogChannel(uint uDeviceID, ANALOGBOX_CHANNEL byAnaChan);

        /// <summary>
        /// Sets limit values for analog output.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byChannelNr">[IN] Analog box channel (1..4)</param>
        /// <param name="fOutMin">[IN] Minimal range of value</param>
        /// <param name="fOutMax">[IN] Maximal range of value</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAnalogScale(uint uDeviceID, Byte byChannelNr, float fOutMin, float fOutMax);

        /// <summary>
        /// Gets limit values for analog output.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byChannelNr">[IN] Analog box channel (1..4)</param>
        /// <param name="fOutMin">[OUT] Minimal range of value</param>
        /// <param name="fOutMax">[OUT] Maximal range of value</param>
        /// <returns>An error code if device is not connected or internal error occurs.</returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAnalogScale(uint uDeviceID, Byte byChannelNr, ref float fOutMin, ref float fOutMax);

        /// <summary>
        /// Gets the volume flow of the leakage test
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="fFlow">[OUT] Volume flow [mL/min]</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLeakageTestThreshold(uint uDeviceID, ref float fFlow);

        /// <summary>
        /// Gets engine parameters for current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlacePos">[IN] Gets parameter for act. measurement place or for given storage position.</param>
        /// <param name="tMeasPlaceExtrasEngine">[OUT] Extras structure for engine.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceEngineExtras(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref DP_MEASPLACE_EXTRAS_ENGINE tMeasPlaceExtrasEngine);

        /// <summary>
        /// Sets engine parameters for current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlaceExtrasEngine">[IN] Extras structure for engine.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceEngineExtras(uint uDeviceID, DP_MEASPLACE_EXTRAS_ENGINE tMeasPlaceExtrasEngine);

        /// <summary>
        /// Gets burner parameters for current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlacePos">[IN] Gets parameter for act. measurement place or for given storage position.</param>
        /// <param name="tMeasplaceExtrasBurner">[OUT] Extras structure for burner.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceBurnerExtras(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref DP_MEASPLACE_EXTRAS_BURNER tMeasplaceExtrasBurner);

        /// <summary>
        /// Sets burner parameters for current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasplaceExtrasBurner">[IN] Extras structure for burner.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceBurnerExtras(uint uDeviceID, DP_MEASPLACE_EXTRAS_BURNER tMeasplaceExtrasBurner);

        /// <summary>
        /// Gets list of possible languages of specified area-country.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wCountryID">[IN] Country's id</param>
        /// <param name="dwNumLanguages">[OUT] Counter for languages</param>
        /// <param name="wLanguageList"> [OUT] Pointer to an array of language ids, see tdefines.h</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination array.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPossibleLanguages(uint uDeviceID, UInt16 wCountryID, ref uint dwNumLanguages, IntPtr wLanguageList, uint uMaxLengthOut);

        /// <summary>
        /// Returns the PDO for an analog channel.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byChannel">[IN] Analog channel id.</param>
        /// <param name="wPDO">[OUT] PDO of the analog channel.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAnalogPDO(uint uDeviceID, byte byChannel, ref UInt16 wPDO);

        /// <summary>
        /// Set the PDO of an analog channel.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byChannel">[IN] Analog channel id.</param>
        /// <param name="wPDO">[IN] PDO of the analog channel</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAnalogPDO(uint uDeviceID, byte byChannel, UInt16 wPDO);

        /// <summary>
        /// Returns the uncertainty of the last inspection of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="fQAUncertainty">[OUT] Uncertainty of the last QA in Pa.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetQAUncertainty(uint uDeviceID, ref float fQAUncertainty);

        /// <summary>
        /// Returns the date of the last inspection of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tQALastInspection">[OUT] Last QA date.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetQALastInspection(uint uDeviceID, ref TDATE tQALastInspection);

        /// <summary>
        /// Returns the smoke pump number used in last measurement.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szSmokePumpNr">[OUT] Smoke pump number as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSmokePumpNumber(uint uDeviceID, ref uint dwLength, StringBuilder szSmokePumpNr, uint uMaxChars);

        /// <summary>
        /// Sets the actual smoke pump number.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN] Length of string</param>
        /// <param name="szSmokePumpNr">[IN] Smoke pump number as zero-terminated string.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSmokePumpNumber(uint uDeviceID, uint dwLength, string szSmokePumpNr);

        /// <summary>
        /// Returns status of the date/time lock.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bDateTimeLock">[OUT] <see cref="TRUE"/> - date/time lock is on.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDateTimeLock(uint uDeviceID, ref Byte bDateTimeLock);

        /// <summary>
        /// Sets status of the date/time lock.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bDateTimeLock">[OUT] date/time lock status.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetDateTimeLock(uint uDeviceID, Byte bDateTimeLock);

        /// <summary>
        /// Sets actual measuring program to user "go on", the device keeps the calculated values.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasProgUserGoOn(uint uDeviceID);

        /// <summary>
        /// Gets the number of stored measuring cache counter.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCounter">[OUT] Number of found caches.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasCacheCounter(uint uDeviceID, ref Byte byCounter);

        /// <summary>
        /// Gets the number of measured values of the specified cache.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byID">[IN] ID value of the stored cache.</param>
        /// <param name="byCounter">[OUT] Number of found measured values.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasCacheNumberOfValues(uint uDeviceID, Byte byID, ref Byte byCounter);

        /// <summary>
        /// Gets the measured values of the specified cache.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byID">[IN] ID value of the stored cache.</param>
        /// <param name="tMeasCachevalue">[OUT] Measured cache values.</param>
        /// <param name="vecViewValues">[IN/OUT] Buffer receiving the cached value/unit pairs. The data are returned as an array of structures of type MEASCACHE_VALUES. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOutSpec"/> at least the number of bytes retrieven by calling <see cref="OBBERA350SPI_GetMeasCacheNumberOfValues"/> and adding the item count times sizeof(TVIEWVALUE). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOutSpec">[IN] Size of buffer in bytes</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasCacheValues(uint uDeviceID, Byte byID, ref TMEASCACHE_VALUES tMeasCachevalue, IntPtr vecViewValues, uint uMaxLengthOutSpec);

        /// <summary>
        /// Returns the version of the bluetooth module.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byBTVersion">[OUT] Version of the bluetooth module.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBluetoothVersion(uint uDeviceID, ref Byte byBTVersion);

        /// <summary>
        /// Sets given before- and after-catalyst extras for a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasExtras">[IN] Obbera measurement extras data for common use with obbera 330i / 350XL / 300 of instrument OBBERA3XXE.DLL.</param>
        /// <param name="tProtoextraBeforeAfterCat">[IN] Before- and after-catalyst extras structure.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetBeforeAfterCatExtras(uint uDeviceID, TMEASEXTRAS tMeasExtras, TPROTOEXTRA_BEFOREAFTERCAT tProtoextraBeforeAfterCat);

        /// <summary>
        /// Gets the number of entries in the protocol change list.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwNumEntries">[OUT] Number of entries in protocol change list.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetChangeListNumEntries(uint uDeviceID, ref uint dwNumEntries);

        /// <summary>
        /// Returns all measured values of a protocol.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasValsRead">[IN]  protocol position information structure.</param>
        /// <param name="pfValues">[IN/OUT] Array of protocol values. The data are returned as an array of structures of type TMEASCACHE_VALUES. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOut"/> at least the number of bytes retrieven from hessian.vecmeasvals and adding the item count times sizeof(TVIEWVALUE). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination array.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolMeasValsSpecial(uint uDeviceID, TMEASVALSREAD tMeasValsRead, IntPtr pfValues, uint uMaxLengthOut);

        /// <summary>
        /// Sets an entry in the log book of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wLogMsgCode">[IN] Log message code.</param>
        /// <param name="byConfirmType">[IN] Type of confirmation 
        /// #define D330_GET_SUBSTITUTE_IPN      1
        /// #define D330_GET_CONFIRMATION_IPN    2
        /// </param>
        /// <param name="byDummy">[IN] This may not be set to zero, see sample code.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetLogEntry(uint uDeviceID, UInt16 wLogMsgCode, Byte byConfirmType, Byte byDummy);

        /// <summary>
        /// Gets a pointer to a structure containing information about the default measure place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlaceInfo">[OUT] Structure tMeasPlaceInfo.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDefaultMeasPlace(uint uDeviceID, ref MEASPLACEINFO tMeasPlaceInfo);

        /// <summary>
        /// Enables / disables the Bluetooth module of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bBluetoothActive">[IN] Value for setting Bluetooth module. <see cref="TRUE"/>=Bluetooth module is started, <see cref="FALSE"/>=Bluetooth module is stopped</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetBluetoothActive(uint uDeviceID, Byte bBluetoothActive);

        /// <summary>
        /// Returns the status of the Bluetooth module. First call to <see cref="OBBERA350SPI_GetBluetoothActive"/> will return <see cref="FALSE"/> and send a Bluetooth start command inside the device driver. Next calls will return <see cref="TRUE"/> if Bluetooth module is up and running. Duration between first and second call is about 10 seconds.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bBluetoothActive">[OUT] Value for Bluetooth module status. <see cref="TRUE"/>=Bluetooth module is started, <see cref="FALSE"/>=Bluetooth module is stopped.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBluetoothActive(uint uDeviceID, ref Byte bBluetoothActive);

        /// <summary>
        /// Sets the new value for the cached measured variable.<br/>
        /// NOTE THIS FUNCTION ACCEPTS THE NEW VALUE UNCHECKED!
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tViewValue">[IN] New measured value. The measuring unit depends on the device configuration and may have to be converted from the one the measured value was displayed in!</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetViewValue(uint uDeviceID, TVIEWVALUE tViewValue);

        /// <summary>
        /// Returns the temperature value of the temperature probe.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tProbeTemperature">[OUT] Temperature value in °C or °F</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProbeTemperature(uint uDeviceID, ref TVIEWVALUE tProbeTemperature);

        /// <summary>
        /// Returns information about an additonal board of a Obbera300 device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bBoxConnected">[OUT] bBoxConnected = <see cref="TRUE"/> if the additional board connected, <see cref="FALSE"/> if not.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBoxConnected(uint uDeviceID, ref Byte bBoxConnected);

        /// <summary>
        /// Returns fuel parameters for each element.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tParticleData">[OUT] Structure with parameters for the determination of particulate matter.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetParticleDataFuel(uint uDeviceID, ref TPARTICLEDATA tParticleData);

        /// <summary>
        /// Sets country- and language id.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wAreaCountryID">[IN] Country id</param>
        /// <param name="wLanguageID">[IN] Language id</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCountryLanguage(uint uDeviceID, UInt16 wAreaCountryID, UInt16 wLanguageID);

        /// <summary>
        /// Restarts the CAN bus.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCanID">[IN] CAN id (D330_QUERY_CAN_STATUS=1)</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetRestartCAN(uint uDeviceID, Byte byCanID);

        /// <summary>
        /// Retrieves reference value for CO2/O2, O2<sub>max</sub>, or O2ref commonly used in Netherlands or France for measurements on 330i
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byO2RefValue">[OUT] O2<sub>ref</sub> value formatted like T3XXV_MEASUREVALUE</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFuelCoeffO2Ref330(uint uDeviceID, ref TMEASVALUE byO2RefValue);

        /// <summary>
        /// Sets reference value for CO2/O2, O2<sub>max</sub>, or O2ref commonly used in Netherlands or France for measurements on Obbera 330i
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byO2RefValue">[IN] O2Ref value formatted like T3XXV_MEASUREVALUE</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFuelCoeffO2Ref330(uint uDeviceID, TMEASVALUE byO2RefValue);

        /// <summary>
        /// Retrieves reference value for CO2/O2, O2<sub>max</sub>, or O2ref commonly used in France for other than 330i measurements.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byO2RefValue">[OUT] O2Ref value formatted like T3XXV_MEASUREVALUE</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFuelCoeffO2Ref(uint uDeviceID, ref TMEASVALUE byO2RefValue);

        /// <summary>
        /// Sets reference value for CO2/O2, O2<sub>max</sub>, or O2ref commonly used in France for other than Obbera 330i measurements.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byO2RefValue">[IN] O2<sub>ref</sub> value formatted like T3XXV_MEASUREVALUE</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFuelCoeffO2Ref(uint uDeviceID, TMEASVALUE byO2RefValue);

        /// <summary>
        /// Sets fuel parameters for each element.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tParticleData">[IN] Structure with parameters for the determination of particulate matter.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetParticleDataFuel(uint uDeviceID, TPARTICLEDATA tParticleData);

        /// <summary>
        /// Retrieves engine/measuring program measures and temperatures.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfoExtra">[IN] Pointer to a structure containing extended positioning specification for the protocol.</param>
        /// <param name="tMeasExtras">[OUT] Pointer to a structure containing additional measurement data.</param>
        /// <param name="uMaxLengthOut">[IN] Length of destination structure.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolExtrasHuge(uint uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, IntPtr tMeasExtras, uint uMaxLengthOut);

        /// <summary>
        /// Get configured fuel from current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlacePos">[IN] Gets parameter for act. measurement place or for given storage position.</param>
        /// <param name="tMeasplaceExtrasEquipment">Structure</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceEquipmentExtras(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref DP_MEASPLACE_EXTRAS_EQUIPMENT tMeasplaceExtrasEquipment);

        /// <summary>
        /// Set configured fuel for current measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasplaceExtrasEquipment">Structure</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceEquipmentExtras(uint uDeviceID, DP_MEASPLACE_EXTRAS_EQUIPMENT tMeasplaceExtrasEquipment);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bSensorNegativeValuesOnOff">[IN] Show negative values setting</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSensorNegativeValues(uint uDeviceID, ref Byte bSensorNegativeValuesOnOff);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bSensorNegativeValuesOnOff">[IN] Show negative values setting</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSensorNegativeValues(uint uDeviceID, Byte bSensorNegativeValuesOnOff);

        /// <summary>
        /// Returns test gas parameters for each fuel id.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wFuelID">[IN] Unique measuring quantity id for fuel</param>
        /// <param name="tFuel">[OUT] Structure with user-defined fuel settings for one specific application.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetAppTestgasData(uint uDeviceID, UInt16 wFuelID, ref TFUEL tFuel);

        /// <summary>
        /// Sets test gas parameters for each fuel id.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFuel">[IN] Structure with user-defined fuel settings for one specific application.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAppTestgasData(uint uDeviceID, TFUEL tFuel);

        /// <summary>
        /// Returns test gas parameter of the given test gas id.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wFuelID">[IN] Unique measuring quantity id for fuel</param>
        /// <param name="tFuel">[OUT] Structure with default test gas parameters.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDefaultTestgasParam(uint uDeviceID, UInt16 wFuelID, ref TFUEL tFuel);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bAction">[IN] 
        /// #define D330_ACTION_NONE                0
        /// #define D330_ACTION_SHUTDOWN            1
        /// #define D330_ACTION_PREPTEST			8
        /// #define D330_ACTION_GOTOTESTSCREEN		16
        /// #define D330_ACTION_ZEROINGAGAIN		32
        /// #define D330_ACTION_KEEPOPENINGVALVE	64
        /// #define D330_ACTION_PURGEOPENINGVALVE	128         
        /// </param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSetAction(uint uDeviceID, Byte bAction, Byte byActionType);

        /// <summary>
        /// Retrieves value of NO2 add flag.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bNOxFlag">[OUT] Value of NO2 add flag.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNOxFlag(uint uDeviceID, ref Byte bNOxFlag);

        /// <summary>
        /// Retrieves current main control app.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byCtrlMaiApp">[OUT] 
        /// #define D330_APP_330                   0
        /// #define D330_APP_P1P3                  1
        /// #define D330_APP_DP                    2
        /// </param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCtrlApp(uint uDeviceID, ref Byte byCtrlMaiApp);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlacePos">[OUT] Gets value for act. measurement place or for given storage position.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceFrenchExtras(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref DP_MEASPLACE_EXTRAS_FRENCH tMeasplaceExtrasEquipment);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceFrenchExtras(uint uDeviceID, DP_MEASPLACE_EXTRAS_FRENCH tMeasplaceExtrasFrench);

        /// <summary>
        /// Sets actual measuring program to user "restart", the device restart calculation.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasProgRestart(uint uDeviceID);

        /// <summary>
        /// Sets actual measuring program to state reset, the device moves to start measuring page.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasProgResetState(uint uDeviceID);

        /// <summary>
        /// Sets actual measuring program to state device prepared, the device starts pump control.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasProgDevicePrepared(uint uDeviceID);

        /// <summary>
        /// Returns the serial number of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[OUT] Length of string</param>
        /// <param name="szDevIdentNumber">[OUT] Serial number of the device.</param>
        /// <param name="uMaxChars">[IN] Maximum length of the buffer</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDeviceIdentNumber(uint uDeviceID, ref uint dwLength, StringBuilder szDevIdentNumber, uint uMaxChars);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bForceUpdate">[IN] Force update</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetForceMeasValueUpdate(uint uDeviceID, Byte bForceUpdate);

        /// <summary>
        /// Retrieves engine/measuring program measures and temperatures.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFilePosInfoExtra">[IN] Pointer to a structure containing extended positioning specification for the protocol.</param>
        /// <param name="wLength">[OUT] Number of bytes the structure contains.</param>
        /// <param name="vecExtraData">[IN/OUT] Buffer receiving TEXTRARECORD items. The data are returned as an array of structures of type TMEASCACHE_VALUES. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOut"/> at least the number of bytes retrieven by <see cref="OBBERA350SPI_GetProtocolExtras_1"/> and adding the item count times sizeof(TVIEWVALUE). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOut">[IN] The length of the destination buffer in bytes. I.e. the bytes allocated in pExtraData.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolExtras_1(uint uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, ref UInt16 wLength, IntPtr vecExtraData, uint uMaxLengthOut);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bForceUpdate">[IN] Force update</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetForceVtMeasValueUpdate(uint uDeviceID, Byte bForceUpdate);

        /// <summary>
        /// Retrieves list of protocol id with time stamp.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwFromPos">[IN] From protocol position (0 = first, 1 = second, etc.).</param>
        /// <param name="dwToPos">[IN] To protocol position (0 = first, 1 = second, etc.).</param>
        /// <param name="tProtIdList">[IN] Optional pointer to structure <c>TPROTIDLIST</c>. Pass NULL to query 
        /// the structure's size.</param>
        /// <param name="vecProtIdTime">[IN/OUT] Buffer receiving the number of items as specified in tProtIdList structure. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOutSpec"/> at least the number of items in tProtIdList multiplied by sizeof(TPROTID_TIME). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOutSpec">[IN] Length of destination buffer vecProtIdTime in bytes.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtIdList(uint uDeviceID, UInt32 dwFromPos, UInt32 dwToPos, ref TPROTIDLIST tProtIdList, IntPtr vecProtIdTime, uint uMaxLengthOutSpec);

        /// <summary>
        /// Retrieves number of entries in protocol id list.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwNumProtId">[OUT] Number of entries in protocol id list.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumProtIdList(uint uDeviceID, ref uint dwNumProtId);

        /// <summary>
        /// Retrieves the sync status.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwSyncID">[IN] Id of the sync function.</param>
        /// <param name="bySyncStatus">[OUT] Sync status.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para>If the value 255 is returned in bySyncStatus. the desired function was not performed yet.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSyncStatus(uint uDeviceID, UInt32 dwSyncID, ref Byte bySyncStatus);

        /// <summary>
        /// Sets the sync status to done.<br/>
        /// This function must be called after a data sync task was done!
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwSyncID">[IN] Id of the sync function.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSyncDone(uint uDeviceID, UInt32 dwSyncID);

        /// <summary>
        /// Gets the full change list.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="ChangeList">[IN/OUT] Number of item details in vecElements. On output, this value has a special meaning:
        /// <para><see cref="CHANGELISTELEMENT_1.bMessageSize"/> == <see cref="CHANGELISTELEMENT_1.CHANGELIST_OK"/>: Operation OK.</para>
        /// <para><see cref="CHANGELISTELEMENT_1.bMessageSize"/> == 255: Data change list empty.</para>
        /// <para><see cref="CHANGELISTELEMENT_1.bMessageSize"/> == 254: More elements than allowed. All old entries in the list have to be removed before reading out the data.</para>
        /// </param>
        /// <param name="vecElements">[IN/OUT] On input the number of items specified by ChangeList.bMessageSize must be available in memory. On output this buffer is filled with all items. Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOutSpec"/> the number of bytes of the <see cref="CHANGELISTELEMENT_1"/> structure multiplied by the number given in ChangeList.bMessageSize. Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOutSpec">[IN] Length of destination buffer vecElements in bytes.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure, or ChangeList.bMessageSize is not 0.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetChangeList_1(uint uDeviceID, ref CHANGELISTELEMENT_1 ChangeList, IntPtr vecElements, uint uMaxLengthOutSpec);

        /// <summary>
        /// Removes protocols from protocol list with id list.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="vecRemoveProtId">[IN] Number of items passed in vecRemoveProtId and the list of items.</param>
        /// <param name="uMaxLengthIn">[IN] Length of source array in bytes.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure, or ChangeList.bMessageSize is not 0.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetRemoveProtocolList(uint uDeviceID, IntPtr vecRemoveProtId, uint uMaxLengthIn);

        /// <summary>
        /// Retrieves value of "Smoke NO2 without correction", "qA with QZ" and "qA without QZ" without unit.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tTestCalcValues_qANet">[IN] Structure with test calculation data.</param>
        /// <param name="fValue_qANet">[OUT] Value of calculation.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_READVALUES"/>: Problem to read out CAN values.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetTestCalculation_qANet(uint uDeviceID, TTESTCALC_QANET tTestCalcValues_qANet, ref float fValue_qANet);

        /// <summary>
        /// Retrieves current value of "qANet with QZ" in original unit in case of measured value. In case of automatic calculation ($) "---" is returned.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bNOxFlag">[OUT] Value of current value of "qANet with QZ".
        /// <para><see cref="FLAG_ON"/>: measured value.</para>
        /// <para><see cref="FLAG_OFF"/>: $ (automatic calculation).</para>
        /// </param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNOxFlag_1(uint uDeviceID, ref byte bNOxFlag);

        /// <summary>
        /// Sets the maximum date of the last gaspath check.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tLastGasPathCheck">[IN] Current date on device.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetLastGasPathCheck(uint uDeviceID, TDATE tLastGasPathCheck);

        /// <summary>
        /// Retrieves the date of the last gaspath check.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tLastGasPathCheck">[OUT] Current date on device.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLastGasPathCheck(uint uDeviceID, ref TDATE tLastGasPathCheck);

        /// <summary>
        /// Reads the CO bypass sensor change flag.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bCellChanged">[OUT] CO bypass sensor chage flag.
        /// <para><see cref="FLAG_ON"/>: Sensor has been changed.</para>
        /// <para><see cref="FLAG_OFF"/>: Sensor has not been changed.</para>
        /// </param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCellChanged(uint uDeviceID, ref byte bCellChanged);

        /// <summary>
        /// Gets the list of measured values and units to be displayed on the measurement and evaluation screens of Obbera350 devices. 
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="wMeasurementIDIn">[IN] Id of the requested measuring program. The valid id's are:<br/>
        /// <see cref="D330_MEASPROGNO_USER"/>     // User defined measuring programs<br/>
        /// <see cref="D330_MEASPROGNO_EMISSION"/> // Release measurement<br/>
        /// <see cref="D330_MEASPROGNO_MAXIMUM"/>  // Program pre-programmed Maximum<br/>
        /// <see cref="D330_MEASPROGNO_AHWT"/>     // Heating surface device test<br/>
        /// NOTE: If this parameter is 0, this does not mean "user defined", but rather the way the structure returned is interpreted by SoftWin:<br/>
        /// If 0, the measured values are organized as an array that can be displayed sequentially on the left pane of SoftWin, while if another value is passed as input to this function, the measured values returned are interpreted as a fixed structure of left and right pane columns, plus zoom screen tabs. Thus, of the current firmware versions, anly the <see cref="D330_MEASPROGNO_USER"/> list is unordered, while the others return page-organized items. This allows SoftWin to correctly display all those values.
        /// </param>
        /// <param name="tViewListApp">[OUT] Returned structure of type <see cref="TVIEW_LIST_APP_1"/> with properties of this list.</param>
        /// <param name="vecViewParams">[OUT] Buffer receiving the pointed to values (measured values numbers and unit ids). Since there is no dynamically sized parameter type to express the item count, you have to allocate for <paramref name="uMaxLengthOutSpec"/> at least the number of items in <see cref="TVIEW_LIST_APP_1.wNumOfViews"/> multiplied by sizeof(TVIEW_PARAMETERS). Note that in C# the sizeof() operator can only be used in unsafe code blocks.</param>
        /// <param name="uMaxLengthOutSpec">[IN] Length of destination buffer vecViewParams in bytes.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetViewList_1(uint uDeviceID, UInt16 wMeasurementIDIn, ref TVIEW_LIST_APP_1 tViewListApp, IntPtr vecViewParams, uint uMaxLengthOutSpec);

        /// <summary>
        /// Sets the list of measured values and units to be displayed on the measurement and evaluation screens of Obbera350 devices.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tViewListApp">[IN] View list input <see cref="TVIEW_LIST_APP_1"/>.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// <para><see cref="ERR_DLL_PAR_INVALID"/>: Parameter invalid.<br/>
        /// <see cref="TVIEW_LIST_APP_1.dwMeasurementID"/> has invalid parameter value.<br/>
        /// <see cref="TVIEW_LIST_APP_1.wMaxNumOfViews"/> is not equal <see cref="TVIEW_LIST_APP_1.wNumOfViews"/>.<br/>
        /// <see cref="TVIEW_LIST_APP_1.wMaxNumOfViews"/> is equal 0.<br/>
        /// <see cref="TVIEW_LIST_APP_1.dwUnitIdent"/> has an invalid unit value for measurement value button.<br/>
        /// </para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetViewList_1(uint uDeviceID, TVIEW_LIST_APP_1 tViewListApp);

        /// <summary>
        /// Sets test calculation.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byTestOnOff">[IN] On / off flag of test calculation.</param>
        /// <param name="byTestDataSet">[IN] Number of data sets for test calculation.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// <para><see cref="ERR_DLL_PAR_INVALID"/>: Parameter invalid.<br/>
        /// </para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetTestCalculation(uint uDeviceID, byte byTestOnOff, byte byTestDataSet);

        /// <summary>
        /// Retrieves the bluetooth module info.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tBluetoothModuleInfo">[OUT] Returned structure of type <see cref="BLUETOOTHMODULINFO"/>.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBluetoothModuleInfo(uint uDeviceID, ref BLUETOOTHMODULINFO tBluetoothModuleInfo);

        /// <summary>
        /// Sets the min last service date on the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tLastInspection">[IN] Last inspection date.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMinLastInspDate(uint uDeviceID, TDATE tLastInspection);

        /// <summary>
        /// Gets the min last service date on the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tLastInspection">[OUT] Last inspection date.</param>
        /// <returns>On success, this function returns <see cref="NOERR"/>. On failure, it returns an error message identifier, to be passed over to <c>OBBERA350SPI_GetErrorText</c> as required. Common error codes are:
        /// <para><see cref="ERR_DLL_DEVICENOTOPENED"/>: A valid device identifier has not been passed.</para>
        /// <para><see cref="ERR_DLL_USBCONNECTION_OPEN"/> or <see cref="ERR_DLL_USBCONNECTION_TRANSFER"/>: Unable to access the device.</para>
        /// <para><see cref="ERR_DLL_PAR_MEM_ALLOC"/>: The buffer length or the maximum count is smaller than the specified structure.</para>
        /// </returns>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMinLastInspDate(uint uDeviceID, ref TDATE tLastInspection);

        /// <summary>
        /// Returns the inspektor number of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szMINInspNr">[OUT] Inspektor number of the device as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetInspektorNumber(uint uDeviceID, ref uint dwLength, StringBuilder szMINInspNr, uint uMaxChars);

        /// <summary>
        /// Sets the actual inspektor number.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szInspNr">[IN] Inspektor number of the device as zero-terminated string.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetInspektorNumber(uint uDeviceID, uint dwLength, string szInspNr);

        /// <summary>
        /// Returns the device identification number of the device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szDevIdentNr">[OUT] Device identification number of the device as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDevIdentNumber(uint uDeviceID, ref uint dwLength, StringBuilder szDevIdentNr, uint uMaxChars);

        /// <summary>
        /// Returns the serial number of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[OUT] Serial number of the smartphone/tablet as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhoneSerialNumber(uint uDeviceID, ref uint dwLength, StringBuilder szString, uint uMaxChars);

        /// <summary>
        /// Sets the serial number of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[IN] Serial number of the smartphone/tablet as zero-terminated string.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPhoneSerialNumber(uint uDeviceID, uint dwLength, string szString);

        /// <summary>
        /// Returns the Android version of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[OUT] Android version of the smartphone/tablet as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhoneAndroidVersion(uint uDeviceID, ref uint dwLength, StringBuilder szString, uint uMaxChars);

        /// <summary>
        /// Sets the Android version of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[IN] Android version of the smartphone/tablet as zero-terminated string.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPhoneAndroidVersion(uint uDeviceID, uint dwLength, string szString);

        /// <summary>
        /// Returns the apps version of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[OUT] Apps version of the smartphone/tablet as zero-terminated string.</param>
        /// <param name="uMaxChars">[IN] Length of buffer in wchar_t</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhoneAppVersion(uint uDeviceID, ref uint dwLength, StringBuilder szString, uint uMaxChars);

        /// <summary>
        /// Sets the apps version of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwLength">[IN/OUT] Length of string</param>
        /// <param name="szString">[IN] Apps version of the smartphone/tablet as zero-terminated string.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPhoneAppVersion(uint uDeviceID, uint dwLength, string szString);

        /// <summary>
        /// Returns the battery level of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byBatLevel">[OUT] Battery level of the smartphone/tablet in %.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhoneBatteryLevel(uint uDeviceID, ref byte byBatLevel);

        /// <summary>
        /// Sets the battery level of the smartphone/tablet.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byBatLevel">[IN] Battery level of the smartphone/tablet in %.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPhoneBatteryLevel(uint uDeviceID, byte byBatLevel);

        /// <summary>
        /// Returns the system battery status of device and smartphone/tablet in a CO2 bag measurement.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="byBatLevel">[OUT] Battery level of device/ smartphone/tablet in %.</param>
        /// <param name="byChargingState">[OUT] Charging state of smartphone/tablet.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSystemBatteryStatus(uint uDeviceID, ref byte byBatLevel, ref byte byChargingState);

        /// <summary>
        /// Returns folder information.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwFolder">[IN] Folder identifier.</param>
        /// <param name="tFolderInfo2s">[OUT] Structure tFolderInfo2s.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFolder2s(uint uDeviceID, uint dwFolder, ref FOLDERINFO2S tFolderInfo2s);

        /// <summary>
        /// Changes given folder.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFolderInfo">[IN] Structure tFolderInfo2s.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFolder2s(uint uDeviceID, FOLDERINFO2S tFolderInfo);

        /// <summary>
        /// Returns folder information of stored protocols.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="WhichFile">[IN]  Number of folder levels for stored protocols.
        /// #define D330_LOAD_PKTS       1
        /// #define D330_LOAD_ROOTPKTS   3
        /// </param>
        /// <param name="tFolderInfo2s">[OUT] Structure tFolderInfo2s.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadFolder2s(uint uDeviceID, E_LOADFILE WhichFile, ref FOLDERINFO2S tFolderInfo2s);

        /// <summary>
        /// Creates new folders.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tFolderInfo2s">[IN] Structure tFolderInfo2s.</param>
        /// <param name="dwFolderID">[OUT] Folder identifier of created folder.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCreateFolder2s(uint uDeviceID, FOLDERINFO2S tFolderInfo2s, ref uint dwFolderID);

        /// <summary>
        /// Returns measuring place information.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwFolderID">[IN] Folder identifier</param>
        /// <param name="dwMeasPlaceID">[IN] Measuring place identifier</param>
        /// <param name="tMeasPlaceInfo2s">[OUT] Structure tMeasPlaceInfo2s.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasPlace2s(uint uDeviceID, uint dwFolderID, uint dwMeasPlaceID, ref MEASPLACEINFO2S tMeasPlaceInfo2s);

        /// <summary>
        /// Changes current measuring place information.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlaceInfo2s">[IN] Structure tMeasPlaceInfo2s.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasPlace2s(uint uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s);

        /// <summary>
        /// Creates new measuring place.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlaceInfo2s">[IN] Structure tMeasPlaceInfo2s.</param>
        /// <param name="dwMeasPlaceID">[OUT] Identifier of created measure place.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCreateMeasPlace2s(uint uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s, ref uint dwMeasPlaceID);

        /// <summary>
        /// Gets information about default measuring place of chosen application.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="tMeasPlaceInfo2s">[OUT] Structure <see cref="MEASPLACEINFO2S"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDefaultMeasPlace2s(uint uDeviceID, ref MEASPLACEINFO2S tMeasPlaceInfo2s);

        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="WhichFile">[IN]  Number of folder levels for stored protocols.
        /// #define D330_LOAD_PKTS       1
        /// #define D330_LOAD_ROOTPKTS   3
        /// </param>
        /// <param name="dwFolderID">[IN] Folder identifier</param>
        /// <param name="tMeasPlaceInfo2s">[OUT] Structure <see cref="MEASPLACEINFO2S"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLoadMeasplace2s(uint uDeviceID, E_LOADFILE WhichFile, uint dwFolderID, ref MEASPLACEINFO2S tMeasPlaceInfo2s);

        /// <summary>
        /// Sends one firmware block. The block number and data travel inside the structure, so
        /// blocks have to be sent in the order the device expects.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFirmwareFile(uint uDeviceID, FIRMWARE_FILE tFirmwareFile);

        /// <summary>
        /// Reads back the firmware block given by dwBlockNumber into the same structure type that
        /// the setter sends.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetFirmwareFile(uint uDeviceID, uint dwBlockNumber, ref FIRMWARE_FILE tFirmwareFile);

        /// <summary>
        /// Gets the prepare device information flag.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bPrepareZeroing">[OUT] Flag preparing device:
        /// <para><see cref="FLAG_ON"/> = Data was recorded during 'Prepare device' stage.</para>
        /// <para><see cref="FLAG_OFF"/> = Normal measurement.</para>
        /// </param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPrepareDeviceZeroingInfoFlag(uint uDeviceID, ref Byte bPrepareZeroing);

        /// <summary>
        /// The mode is a single byte whose values are defined by the driver.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetActivateStandbyMode(uint uDeviceID, Byte byMode);

        /// <summary>
        /// Reads comment and position extras either for the active site or for a stored position,
        /// depending on the MEASPLACEPOS contents.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceCommentExtras(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref TMEASPLACEEXTRA_COMMENTANDPOS tMeasplaceExtrasCommentAndPos);

        /// <summary>
        /// Writes the comment extras. The target comes from the structure itself.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceCommentExtras(uint uDeviceID, TMEASPLACEEXTRA_COMMENTANDPOS tMeasplaceExtrasCommentAndPos);

        /// <summary>
        /// Reads the ready status of the measuring device.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="bReadyStatus">[OUT] Ready status. Possible values:
        /// <para><see cref="ReadyStatus.QA_QUIT_MEAS_PROG"/>: quit measurement program by doing QA.</para>
        /// <para><see cref="ReadyStatus.UPDATE_FIRMWARE"/>: update firmware.</para>
        /// <para><see cref="ReadyStatus.ZEROING_SENSOR"/>: zeroing sensors.</para>
        /// <para><see cref="ReadyStatus.READY_FOR_MEASUREMENT"/>: ready for measurement.</para>
        /// </param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetReadyStatus(uint uDeviceID, ref Byte bReadyStatus);

        /// <summary>
        /// A separate getter for the older device families. The settings layout differs from
        /// TMEASPROGSETTINGS, so the two structures are not interchangeable.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasProgSettings330i300(uint uDeviceID, Byte byMeasProg, ref TMEASPROGSETTINGS330i300 tMeasProgSettings);

        /// <summary>
        /// The sync-done flag is a byte used as a boolean.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetPhoneDataSyncDone(uint uDeviceID, ref Byte bSyncDone);

        /// <summary>
        /// The argument is named as a dummy. The call itself marks the sync as done.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetPhoneDataSyncDone(uint uDeviceID, Byte byDummy);

        /// <summary>
        /// Retrieves the actual operating hours or total operating hours of control unit pump.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="eControl">[IN] Flag defining if pump operation hours have to be read (transition reset control). Possible values:
        /// <para><see cref="E_PUMPCONTROL.D330_PUMP"/> = Total operating hours of control unit pump.</para>
        /// <para><see cref="E_PUMPCONTROL.D330_OWN_CONTROL"/> = Actual operating hours of control unit pump.</para>
        /// </param>
        /// <param name="fOperatingHours">[OUT] Operating hours of control unit pump</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetTotalOperatingHoursPump(uint uDeviceID, E_PUMPCONTROL eControl, ref float fOperatingHours);

        /// <summary>
        /// Sets all viewlist values to default values.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetAllUserViewsInListToDefault(uint uDeviceID);

        /// <summary>
        /// The enable flag is a byte used as a boolean, where zero disables.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetEnableVtEqualsAtMode(uint uDeviceID, Byte bEnable);

        /// <summary>
        /// Gets the warning and error limit of memory for storing protocols.<br/>
        /// If protocols exceed the warning limit, a warning message will be displayed with request to 
        /// save or delete protocols from device. If the error limit is exceeded, held in this configuration
        /// diagnostical parameters will be automatically saved on the device and an error message will be displayed.
        /// </summary>
        /// <param name="uDeviceID">[IN] Device identifier, obtained through <see cref="OBBERA350SPI_Open"/> or <see cref="TESTORS232_Open"/>.</param>
        /// <param name="dwWarningLimit">[OUT] Warning limit.</param>
        /// <param name="dwErrorLimit">[OUT] Error limit</param>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetProtocolMemoryLimits(uint uDeviceID, ref uint dwWarningLimit, ref uint dwErrorLimit);

        /// <summary>
        /// bStart is a byte flag. Non-zero starts archiving.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetProcessProtocolAutoArchiving(uint uDeviceID, Byte bStart);

        /// <summary>
        /// This is the newer variant of the equipment extras getter. It uses a different structure
        /// from OBBERA350SPI_GetMeasplaceEquipmentExtras, so the two must not be mixed.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasplaceEquipmentExtrasNew(uint uDeviceID, MEASPLACEPOS tMeasPlacePos, ref DP_MEASPLACE_EXTRAS_EQUIP_NEW tMeasplaceExtrasEquipment);

        /// <summary>
        /// This setter pairs with OBBERA350SPI_GetMeasplaceEquipmentExtrasNew and takes the same
        /// newer structure.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasplaceEquipmentExtrasNew(uint uDeviceID, DP_MEASPLACE_EXTRAS_EQUIP_NEW tMeasplaceExtrasEquipment);

        /// <summary>
        /// Sends a firmware block to the Bluetooth gateway, using the same block structure as
        /// OBBERA350SPI_SetFirmwareFile.
        /// </summary>
        [DllImport("obbera3XXE.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetFirmwareBtGateway(uint uDeviceID, FIRMWARE_FILE tFirmwareFile);




        /// <summary>
        /// From here on the entry points load from a second native library, obbera3XXT.dll, while
        /// those above come from obbera3XXE.dll. Both libraries must be resolvable at run time,
        /// and each function exists only in the library named on it.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSerialNumberBox(uint uDeviceID, ref uint dwSerialNumber);

        /// <summary>
        /// The selected box is a byte index. It pairs with OBBERA350SPI_GetBoxListCount and
        /// OBBERA350SPI_GetBoxList.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSelectedBox(uint uDeviceID, ref Byte bBox);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetSelectedBox(uint uDeviceID, Byte bBox);

        /// <summary>
        /// The count is a byte. Use it to size the buffer for OBBERA350SPI_GetBoxList.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBoxListCount(uint uDeviceID, ref Byte bCount);

        /// <summary>
        /// The application selector is read as an enum. Its underlying type must match the native
        /// size, because it is passed by ref.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetApplication(uint uDeviceID, ref E_APPLICATION bApplication);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetApplication(uint uDeviceID, E_APPLICATION bApplication);

        /// <summary>
        /// Reads a value structure rather than a bare number, so the unit and flags travel with the
        /// value.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNO2Addition(uint uDeviceID, ref TMEASVALUE measValue);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetNO2Addition(uint uDeviceID, TMEASVALUE measValue);

        /// <summary>
        /// This O2 reference comes from the 3XXT library. The fuel-coefficient O2 reference calls
        /// above are separate entry points in the 3XXE library.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetO2Ref(uint uDeviceID, ref TMEASVALUE measValue);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetO2Ref(uint uDeviceID, TMEASVALUE measValue);

        /// <summary>
        /// The current measurement type is a single byte.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCurrentMeasurement(uint uDeviceID, ref Byte bActualMesssType);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetCurrentMeasurement(uint uDeviceID, Byte bActualMesssType);

        /// <summary>
        /// The device mode is an enum passed by ref. Its size must match what the driver writes.
        /// </summary>
        [DllImport("obbera3XXT.dll ", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetDeviceMode(uint uDeviceID, ref E_DEVICE_MODE eDeviceMode);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetDeviceMode(uint uDeviceID, E_DEVICE_MODE eDeviceMode);

        /// <summary>
        /// Returns how many values match the filter. Use it to size vecViewValues for
        /// OBBERA350SPI_GetCurrentViewValues with the same filter, or the count and the list may
        /// disagree.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetNumberOfCurrentViewValues(uint uDeviceID, E_FILTER bFilter, ref UInt16 wCountMeasureValues);

        /// <summary>
        /// bCountBoxes receives how many entries were written. tDeviceType is a caller-owned buffer
        /// of uMaxLengthOut bytes.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetBoxList(uint uDeviceID, ref Byte bCountBoxes, IntPtr tDeviceType, uint uMaxLengthOut);

        /// <summary>
        /// tViewValueList is the header and vecViewValues is the caller-owned array of entries.
        /// uMaxLengthOutSpec is the array size in bytes, and it should be sized from
        /// OBBERA350SPI_GetNumberOfCurrentViewValues.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetCurrentViewValues(uint uDeviceID, E_FILTER bFilter, ref TVIEWVALUELIST tViewValueList, IntPtr vecViewValues, uint uMaxLengthOutSpec);

        /// <summary>
        /// The additional probe and pressure status getters share one status structure with the
        /// general getter and setter.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasAddProbeStatus(uint uDeviceID, ref MEAS_STATUS tMeasStatus);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasPressureStatus(uint uDeviceID, ref MEAS_STATUS tMeasStatus);

        /// <summary>
        /// Writes the whole status structure by value. Read it first and change only the needed
        /// fields, to avoid overwriting other state.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetMeasStatus(uint uDeviceID, MEAS_STATUS tMeasStatus);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetMeasStatus(uint uDeviceID, ref MEAS_STATUS tMeasStatus);

        /// <summary>
        /// byState is a driver-defined byte, and it drives the device's shutdown.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetShutdown(uint uDeviceID, Byte byState);

        /// <summary>
        /// byFilter selects the entries and byNumEntries receives how many were written. The count
        /// is a byte, so at most 255 entries come back per call.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLogEntries(uint uDeviceID, Byte byFilter, ref Byte byNumEntries, IntPtr tLogEntrySet, uint uMaxLengthOut);

        /// <summary>
        /// Returns the controller state as an enum. OBBERA350SPI_GetSystemState returns a raw
        /// byte instead.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSystemStatus(uint uDeviceID, ref E_SYSCTRL_STATES bSysStatus);

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSystemState(uint uDeviceID, ref Byte bySystemState);



        /*
         * 
         *                                          ObberaEmUSB
         * 
         */

        [DllImport("obberaEmUSB.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTOEMUSB_GetNumberOfDevices(ushort usVendorID, ref uint puDevices);

        /// <summary>
        /// uDeviceNumber is an index from zero up to the count from TESTOEMUSB_GetNumberOfDevices
        /// minus one. The StringBuilder capacity must be at least dwMaxLength characters.
        /// </summary>
        [DllImport("obberaEmUSB.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTOEMUSB_GetSerialNumber(uint uDeviceNumber, StringBuilder szSerialNumber, uint dwMaxLength);

        /// <summary>
        /// Opens a USB device by the serial number read with TESTOEMUSB_GetSerialNumber. The device
        /// identifier returned in puDeviceID is what every uDeviceID parameter in this class
        /// expects.
        /// </summary>
        [DllImport("obberaEmUSB.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTOEMUSB_OpenBySerialNumber(string strSerialNumber, ref uint puDeviceID);





        /*
         * 
         *                                          OBBERA350SPI
         * 
         */

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_Close(uint uDeviceID);

        /// <summary>
        /// This is the device's numeric serial number, not the USB serial string used to open it.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetSerialNumber(uint uDeviceID, ref uint uSerialNumber);

        /// <summary>
        /// bDeleteFile is a 32-bit boolean, where non-zero means the driver deletes its log file
        /// before starting. Log lines then arrive through the callback registered in the
        /// constructor.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_StartLogging(uint bDeleteFile);

        /// <summary>
        /// Returns a 16-bit identifier for the connected device type.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetIdent(uint uDeviceID, ref UInt16 usObberaID);




        /*
         * 
         *                                          TESTORS232
         * 
         */



        [DllImport("obberaRS232.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTORS232_Open(uint uPort, ref uint phDevice, uint uBaudrate, uint bOverlapped);

        /// <summary>
        /// Closes the handle from TESTORS232_Open. USB and Bluetooth connections are closed with
        /// OBBERA350SPI_Close instead.
        /// </summary>
        [DllImport("obberaRS232.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTORS232_Close(uint hDevice);

        /// <summary>
        /// Wraps an already-open pipe handle, passed as a 32-bit value, into a device identifier
        /// for Bluetooth connections.
        /// </summary>
        [DllImport("obberaRS232.dll", CharSet = CharSet.Unicode)]
        public static extern int TESTORS232_OpenBluetoothFromPipe(uint uHandlePipe, ref uint phDevice);

        /// <summary>
        /// Sets the timeout the driver applies to a device.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_SetTimeout(uint uDeviceID, uint dwTimeout);

        /*
         * 
         *                                          obbera350 spi log
         * 
         */

        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        private static extern bool OBBERA350SPI_SetLogCallback(Log350EventHandler e);

        /// <summary>
        /// Copies the pending log line into sbLogLine. dwMaxLength must not exceed the
        /// StringBuilder's capacity, or native code writes past the managed buffer.
        /// </summary>
        [DllImport("obbera3XXT.dll", CharSet = CharSet.Unicode)]
        public static extern int OBBERA350SPI_GetLogLine(StringBuilder sbLogLine, uint dwMaxLength);

        /// <summary>
        /// Reusable buffer of 256 characters for reading log lines. Any length passed alongside it
        /// must stay at or below 256.
        /// </summary>
        StringBuilder strBuilder;



        /// <summary>
        /// The native log hook is process-wide. Constructing another instance re-registers the
        /// callback, and the newest registration wins.
        /// </summary>
        public DriverObbera350_2010()
        {
            // The delegate is stored in a field before it is handed to native code, so that it
            // stays reachable as long as this instance does.
            eventHandler = new Log350EventHandler(Handler);
            // The result is ignored, so a failed registration only means no log events are raised.
            OBBERA350SPI_SetLogCallback(eventHandler);
            strBuilder = new StringBuilder(256);
        }

        /// <summary>
        /// The native driver calls this method, possibly on a thread other than the UI thread.
        /// Subscribers must marshal any UI work themselves.
        /// </summary>
        private void Handler()
        {
            // With no subscribers the notification is dropped, and the log line stays in the
            // driver until it is read.
            if (this.log350EventHandlers != null)
            {
                this.log350EventHandlers();
            }
        }
    }
}

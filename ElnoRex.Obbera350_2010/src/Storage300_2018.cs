/*
 * Reads and writes folders and measplaces through the driver's extended "2s" calls, and keeps the
 * extended records in two dictionaries keyed by number. Loading fills the caches: TryGetLoadFolder
 * and TryGetMeasPlaceInfo store each record they fetch. GetLocationDescrFromMeasPlace then lays
 * the cached contact, name, French and comment fields over the base description. The rename
 * methods need those cached entries. Writes and creates put the new record back into the caches,
 * and Reset clears both caches and the cached comment-support answer.
 */
using System;
using System.Collections.Generic;
using Obbera.Base.Log;
using System.Diagnostics;
using ElnoRex;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    class Storage300_2018 : Storage
    {
        /// <summary>
        /// Sentinel number: CreateFolder sends it as the folder number and caches only returned ids
        /// below it. PrepareAndCreateMeasPlace rejects any measplace number at or above it.
        /// </summary>
        private const uint InvalidNumber = 0xFFFFFFFE;
        /// <summary>
        /// Written into dwMemId of every comment record that SetComment sends.
        /// </summary>
        private const uint MeasplaceCommentMemId = 45;
        /// <summary>
        /// SetComment cuts longer comments to this many characters before sending them.
        /// </summary>
        private const int MaxMeasplaceCommentLength = 160;

        /// <summary>
        /// Extended folder records keyed by folder number. They are filled by TryGetLoadFolder,
        /// SetFolder and CreateFolder, and read by GetLocationDescrFromMeasPlace and
        /// UpdateFolderId.
        /// </summary>
        private Dictionary<uint, FOLDERINFO2S> m_folders;
        /// <summary>
        /// Extended measplace records keyed by the pair (folder number, measplace number), as built
        /// by GetTuple.
        /// </summary>
        private Dictionary<Tuple<uint, uint>, MEASPLACEINFO2S> m_measplaces;
        /// <summary>
        /// Null means not yet worked out. SupportsCommentsOnMeasplaces fills it on first use, and
        /// Reset sets it back to null.
        /// </summary>
        private bool? m_bDeviceSupportsComments = null;

        #region File management
        public Storage300_2018(Settings settings, Configuration configuration)
            : base(settings, configuration)
        {
            m_folders = new Dictionary<uint, FOLDERINFO2S>();
            m_measplaces = new Dictionary<Tuple<uint, uint>, MEASPLACEINFO2S>();
        }

        /// <summary>
        /// Asks the driver for the first or last measplace of the given folder and stores the full
        /// extended record under its (folder, measplace) key. Only the base part is returned, so
        /// later lookups by GetLocationDescrFromMeasPlace depend on this caching step.
        /// </summary>
        protected override MEASPLACEINFO TryGetMeasPlaceInfo(FOLDERINFO folderInfo, E_LOADFILE firstOrLast)
        {
            MEASPLACEINFO2S mplInfo = new MEASPLACEINFO2S();

            int iRet = DriverObbera350_2010.OBBERA350SPI_GetLoadMeasplace2s(m_settings.DeviceID, firstOrLast, folderInfo.dwFolderNr, ref mplInfo);
            Helper2010.HandleError(iRet, "GetLoadMeasplace2s", m_settings.Device);
            var mpl = mplInfo.stMeasPlaceInfo;
            var tpl = GetTuple(mpl);
            AddOrUpdate(m_measplaces, tpl, mplInfo);
            return mplInfo.stMeasPlaceInfo;
        }

        /// <summary>
        /// Fetches the first or next folder and caches the extended record by folder number. A
        /// folder seen again in a later pass replaces its earlier entry.
        /// </summary>
        protected override FOLDERINFO TryGetLoadFolder(E_LOADFILE firstOrNext)
        {
            FOLDERINFO2S folderInfo = new FOLDERINFO2S();
            int iRet = DriverObbera350_2010.OBBERA350SPI_GetLoadFolder2s(m_settings.DeviceID, firstOrNext, ref folderInfo);
            Helper2010.HandleError(iRet, "GetLoadFolder2s", m_settings.Device);

            AddOrUpdate(m_folders, folderInfo.folderInfo.dwFolderNr, folderInfo);

            return folderInfo.folderInfo;
        }

        /// <summary>
        /// Starts from the base description, then overwrites fields from whatever extended records
        /// were cached during loading. Folders or measplaces that are not in the caches keep the
        /// base values.
        /// </summary>
        protected override LocationDescr2010 GetLocationDescrFromMeasPlace(FOLDERINFO folderInfo, MEASPLACEINFO measPlaceInfo)
        {
            LocationDescr2010 result = base.GetLocationDescrFromMeasPlace(folderInfo, measPlaceInfo);

            if (m_measplaces.ContainsKey(GetTuple(measPlaceInfo)))
            {
                var cachedMeasPlace = m_measplaces[GetTuple(measPlaceInfo)];
                Storage.AddMeasPlaceExtrasFrenchToLocationDescr(result, cachedMeasPlace.stFrenchMeasPlaceDataExtras);

                // if not migrated firmware location may contain garbage at the end!
                result.strLocationName = cachedMeasPlace.ecName;

                // The comment is read from the device only when the firmware check passes and bit
                // 0 of dwExtraDataFlags is set. Otherwise strLocationComment keeps the base value.
                if( this.SupportsCommentsOnMeasplaces && ((cachedMeasPlace.dwExtraDataFlags & 0x00000001) == 0x00000001) )
                    result.strLocationComment = GetComment(result);
            }

            if (m_folders.ContainsKey(folderInfo.dwFolderNr))
            {
                var cachedFolder = m_folders[folderInfo.dwFolderNr];
                // if not migrated firmware folder may contain garbage at the end!
                result.strName = cachedFolder.folderInfo.ecContactName;
                result.strPhoneNumber = cachedFolder.ecPhoneNumber;
                result.strEmailAddress = cachedFolder.ecEmail;
                result.strCountry = cachedFolder.ecCountry;
                result.strGivenName = cachedFolder.ecCustomerFirstName;
                result.strCustomerOrCompanyName = cachedFolder.ecCustomerLastName;
            }

            // An empty folder name or "----" counts as unnamed: a new folder, which gets a placeholder
            // built from its number, for example folder 7 becomes "%NEW$_ (7)".
            if (string.IsNullOrEmpty(folderInfo.ecFolderName) || folderInfo.ecFolderName == "----")
            {
                result.strFolder = "%NEW$_ (" + folderInfo.dwFolderNr + ")";
                result.FolderIsNew = true;
            }

            // Same placeholder rule for the measplace, with both numbers: folder 7, measplace 3
            // becomes "%NEW$_ (7, 3)".
            if (string.IsNullOrEmpty(measPlaceInfo.stMeasPlaceHeader.ecName) || measPlaceInfo.stMeasPlaceHeader.ecName == "----")
            {
                result.strLocation = "%NEW$_ (" + measPlaceInfo.stMeasPlaceHeader.dwFolderNr
                                    + ", " + measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr + ")";
                result.LocationIsNew = true;
            }

            return result;
        }

        /// <summary>
        /// Renames a cached folder and writes the whole extended record back to the device. The
        /// count check only catches an empty cache. A folder number that is not cached makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public void UpdateFolderId(LocationDescr2010 locForPath, string strNewFolderId)
        {
            if (m_folders == null || m_folders.Count == 0)
                m_settings.Device.ThrowError(DeviceError.InternalError, "no cached folders, retrieve them before");

            var cachedFolder = m_folders[locForPath.Folder.dwFolderNr];
            cachedFolder.folderInfo.ecFolderName = strNewFolderId;
            m_folders[locForPath.Folder.dwFolderNr] = cachedFolder; // update Folder Structure in cache

            // Sets a driver timeout of 5000 before the write. ChangeOneLocation sets it back to 0
            // afterwards, but this method does not.
            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
            int iRet = DriverObbera350_2010.OBBERA350SPI_SetFolder2s(m_settings.DeviceID, cachedFolder);
            Helper2010.HandleError(iRet, "SetFolder2S", m_settings.Device);
        }

        /// <summary>
        /// Renames a cached measplace and writes it back. The key takes the folder from
        /// locForPath.Folder and the measplace number from the measplace header, so both must match
        /// an entry made during loading or creation.
        /// </summary>
        public void UpdateMeasplaceId(LocationDescr2010 locForPath, string strNewMeasPlaceId)
        {
            if (m_measplaces == null || m_measplaces.Count == 0)
                m_settings.Device.ThrowError(DeviceError.InternalError, "no cached measplaces, retrieve them before");

            var tpl = new Tuple<uint, uint>(locForPath.Folder.dwFolderNr, locForPath.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr);
            MEASPLACEINFO2S mpi = m_measplaces[tpl];
            mpi.stMeasPlaceInfo.stMeasPlaceHeader.ecName = strNewMeasPlaceId;
            m_measplaces[tpl] = mpi;

            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
            int iRet = DriverObbera350_2010.OBBERA350SPI_SetMeasPlace2s(m_settings.DeviceID, mpi);
            Helper2010.HandleError(iRet, "SetMeasPlace2s", m_settings.Device);
        }

        /// <summary>
        /// Copies the source's folder data and measplace data onto the destination's numbers.
        /// Holding the lock on the device object keeps other code that locks the same object from
        /// running driver calls in between. The folder is written first, then the measplace, and
        /// then the timeout is set back to 0.
        /// </summary>
        protected override void ChangeOneLocation(LocationDescr locationSource, LocationDescr2010 locationDestination)
        {
            Demand.That(locationSource, "locationSource").IsNotNull();
            Demand.That(locationDestination, "locationDestination").IsNotNull();
            Demand.That(locationSource.strFolder, "locationSource.strFolder").IsNotNullOrEmpty();
            Demand.That(locationDestination.strFolder, "locationDestination.strFolder").IsNotNullOrEmpty();
            Demand.That(locationSource.strLocation, "locationSource.strLocation").IsNotNullOrEmpty();
            Demand.That(locationDestination.strLocation, "locationDestination.strLocation").IsNotNullOrEmpty();

            lock (m_settings.Device)
            {
                // The folder number comes from the destination's Folder. The measplace call below
                // takes its folder number from the measplace header instead.
                SetFolder(locationDestination.Folder.dwFolderNr, locationSource);

                SetMeasPlace(locationSource, locationDestination.MeasPlace.stMeasPlaceHeader.dwFolderNr,
                            locationDestination.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr);

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
            }
        }

        /// <summary>
        /// Builds the extended record, writes it, sends the comment only if one is present, and
        /// then stores the record with the indexer. The indexer replaces any entry already cached
        /// for that pair.
        /// </summary>
        private void SetMeasPlace(LocationDescr locationSource, uint dwFolder, uint dwMeasPlace)
        {
            var newMpl = CreateMeasPlaceInfoSlipped(locationSource, dwFolder, dwMeasPlace);

            int iRet = DriverObbera350_2010.OBBERA350SPI_SetMeasPlace2s(m_settings.DeviceID, newMpl);
            Helper2010.HandleError(iRet, "SetMeasPlace2S", m_settings.Device);

            if (!string.IsNullOrEmpty(locationSource.strLocationComment))
                SetComment(locationSource, dwFolder, dwMeasPlace);

            m_measplaces[new Tuple<uint, uint>(dwFolder, dwMeasPlace)] = newMpl;
        }

        /// <summary>
        /// Builds the comment record for the given folder and measplace numbers. A 200-character
        /// comment is sent as its first 160 characters.
        /// </summary>
        private void SetComment(LocationDescr location, uint dwFolder, uint dwMeasPlace)
        {
            Demand.That(location.strLocationComment, "location.strLocationComment").IsNotNull();

            var mplcmt = new TMEASPLACEEXTRA_COMMENTANDPOS();

            mplcmt.dwFolderNr = dwFolder;
            mplcmt.dwMeasPlaceNr = dwMeasPlace;
            mplcmt.tMeasplaceExtraComment = new TMEASPLACEEXTRA_COMMENT(); ;
            mplcmt.tMeasplaceExtraComment.ecComment = location.strLocationComment;
            mplcmt.tMeasplaceExtraComment.tMeasExtra = new TMEASEXTRAS();
            mplcmt.tMeasplaceExtraComment.tMeasExtra.dwMemId = MeasplaceCommentMemId;

            if (mplcmt.tMeasplaceExtraComment.ecComment.Length > MaxMeasplaceCommentLength)
                mplcmt.tMeasplaceExtraComment.ecComment = mplcmt.tMeasplaceExtraComment.ecComment.Substring(0, MaxMeasplaceCommentLength);

            int iRet = DriverObbera350_2010.OBBERA350SPI_SetMeasplaceCommentExtras(m_settings.DeviceID, mplcmt);
            Helper2010.HandleError(iRet, "SetMeasplaceCommentExtras", m_settings.Device);
        }

        /// <summary>
        /// Asks the device for the comment at the folder and measplace numbers taken from the
        /// description's measplace header.
        /// </summary>
        private string GetComment(LocationDescr2010 location)
        {
            var mplpos = new MEASPLACEPOS();
            mplpos.dwFolderNr = location.MeasPlace.stMeasPlaceHeader.dwFolderNr;
            mplpos.dwMeasPlaceNr = location.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr;

            TMEASPLACEEXTRA_COMMENTANDPOS mplCmtPost = new TMEASPLACEEXTRA_COMMENTANDPOS();
            int iRet = DriverObbera350_2010.OBBERA350SPI_GetMeasplaceCommentExtras(m_settings.DeviceID, mplpos, ref mplCmtPost);
            Helper2010.HandleError(iRet, "GetMeasplaceCommentExtras", m_settings.Device);

            return mplCmtPost.tMeasplaceExtraComment.ecComment;
        }

        /// <summary>
        /// Combines the base measplace built from the source with the given numbers, the source's
        /// location name and its French extras. The folder and measplace numbers are set after
        /// conversion, so they replace whatever the conversion produced.
        /// </summary>
        private MEASPLACEINFO2S CreateMeasPlaceInfoSlipped(LocationDescr locationSource, uint dwFolder, uint dwMeasPlace)
        {
            var newMpl = new MEASPLACEINFO2S();
            newMpl.stMeasPlaceInfo = GetMeasPlaceFromLocation(locationSource);
            newMpl.stMeasPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr = dwMeasPlace;
            newMpl.stMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr = dwFolder;

            newMpl.ecName = locationSource.strLocationName;
            newMpl.stFrenchMeasPlaceDataExtras = Storage.GetFrenchMeasPlaceExtrasFromLocation(locationSource, newMpl.stMeasPlaceInfo).stFrenchMeasPlaceDataExtras;
            return newMpl;
        }

        /// <summary>
        /// Writes the source's folder data under folder number uFldId. The cache is updated before
        /// the driver's return code is handled, so the cache holds the new record whatever
        /// HandleError then does.
        /// </summary>
        protected override void SetFolder(uint uFldId, LocationDescr locationSource)
        {
            FOLDERINFO fldInfo = GetFolderFromLocation(locationSource);
            fldInfo.dwFolderNr = uFldId;

            var newFld = CreateFolderInfoSlipped(locationSource, fldInfo);

            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
            int iRet = DriverObbera350_2010.OBBERA350SPI_SetFolder2s(m_settings.DeviceID, newFld);

            m_folders[newFld.folderInfo.dwFolderNr] = newFld;

            Helper2010.HandleError(iRet, "SetFolder2S", m_settings.Device);
        }

        /// <summary>
        /// Base folder fields come from fldInfo as passed in. Only the customer, email, phone and
        /// country fields are copied from the description.
        /// </summary>
        private static FOLDERINFO2S CreateFolderInfoSlipped(LocationDescr locationSource, FOLDERINFO fldInfo)
        {
            var newFld = new FOLDERINFO2S();
            newFld.folderInfo = fldInfo;
            newFld.ecCustomerLastName = locationSource.strCustomerOrCompanyName;
            newFld.ecEmail = locationSource.strEmailAddress;
            newFld.ecPhoneNumber = locationSource.strPhoneNumber;
            newFld.ecCountry = locationSource.strCountry;
            newFld.ecCustomerFirstName = locationSource.strGivenName;
            return newFld;
        }

        /// <summary>
        /// Creates a folder with the sentinel number, and the driver writes the new id into uFldId.
        /// The driver's return code is not handled here but handed back to the caller. Only an id
        /// below the sentinel is cached, and Add throws ArgumentException if that id is already
        /// cached.
        /// </summary>
        protected override int CreateFolder(string strFolderName, ref uint uFldId, LocationDescr loc)
        {
            var fldInfo = CreateFolderInfoSlipped(loc, GetFolderFromLocation(loc));
            fldInfo.folderInfo.dwFolderNr = InvalidNumber;
            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Creating folder " + strFolderName);
            int iRet = DriverObbera350_2010.OBBERA350SPI_GetCreateFolder2s(m_settings.DeviceID, fldInfo, ref uFldId);
            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Created folder #" + uFldId);

            if (uFldId < InvalidNumber)
            {
                fldInfo.folderInfo.dwFolderNr = uFldId;
                m_folders.Add(uFldId, fldInfo); // cache it, need to flush somewhere to get a device update
            }
            return iRet;
        }

        protected override uint PrepareAndCreateMeasPlace(E_APPLICATION app, uint uFldId, LocationDescr loc)
        {
            // Passes 0 as the measplace number because the device chooses it. The real number is
            // filled in below once the device returns it.
            var md = CreateMeasPlaceInfoSlipped(loc, uFldId, 0/*Doesn't matter here*/);
            md.stMeasPlaceInfo.stMeasPlaceHeader.eApplication = app;
            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Creating measplace " + loc.strLocation);

            SetStorageTimeOut();
            uint new_dwMeasPlaceNr = 0;
            int iRet = DriverObbera350_2010.OBBERA350SPI_GetCreateMeasPlace2s(m_settings.DeviceID, md, ref new_dwMeasPlaceNr);
            Helper2010.HandleError(iRet, "GetCreateMeasPlace2s", m_settings.Device);

            if (new_dwMeasPlaceNr >= InvalidNumber)
            {
                // this SHOULD NOT appear, per spec it is regarded as an success even if no measplace number was returned...
                m_settings.Device.ThrowError(DeviceError.InternalError, "create measplace2s returned " + new_dwMeasPlaceNr.ToString("X") + " as new measplace number");
            }

            m_settings.Device.OnLogMessage(LogType.Debug, 0, "Created measplace #" + new_dwMeasPlaceNr);

            // The comment is sent only after a valid number is known, because SetComment addresses
            // the measplace by folder and measplace number.
            if (!string.IsNullOrEmpty(loc.strLocationComment))
                SetComment(loc, uFldId, new_dwMeasPlaceNr);

            // to 'cache' it, has do flush somewhere to get device update
            md.stMeasPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr = new_dwMeasPlaceNr;
            md.stMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr = uFldId;
            m_measplaces.Add(new Tuple<uint, uint>(uFldId, new_dwMeasPlaceNr), md);

            return new_dwMeasPlaceNr;
        }

        /// <summary>
        /// Fetches the default measplace once and keeps only its base part in the base-class
        /// fields. Later calls reuse it until m_defaultMeasPlaceCacheIsGood is cleared.
        /// </summary>
        protected override MEASPLACEINFO GetDefaultMeasPlace()
        {
            if (!m_defaultMeasPlaceCacheIsGood)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                MEASPLACEINFO2S info = new MEASPLACEINFO2S();
                int iRet = DriverObbera350_2010.OBBERA350SPI_GetDefaultMeasPlace2s(m_settings.DeviceID, ref info);
                Helper2010.HandleError(iRet, "GetDefaultMeasPlace2s", m_settings.Device);
                m_defaultMeasPlace = info.stMeasPlaceInfo;
                m_defaultMeasPlaceCacheIsGood = true;
            }
            return m_defaultMeasPlace;
        }
        #endregion

        /// <summary>
        /// Clears both caches and the comment-support answer, so the next query checks the firmware
        /// version again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_folders.Clear();
            m_measplaces.Clear();
            m_bDeviceSupportsComments = null;
        }

        /// <summary>
        /// Key used by both caches for measplaces: (folder number, measplace number) from the
        /// header.
        /// </summary>
        private static Tuple<uint, uint> GetTuple(MEASPLACEINFO mplInfo)
        {
            return Tuple.Create<uint, uint>(mplInfo.stMeasPlaceHeader.dwFolderNr, mplInfo.stMeasPlaceHeader.dwMeasPlaceNr);
        }

        /// <summary>
        /// Inserts or replaces, so a repeated load pass over the same folder or measplace does not
        /// throw as Dictionary.Add would.
        /// </summary>
        private void AddOrUpdate<K, V>(Dictionary<K, V> dic, K key, V data)
        {
            if (dic.ContainsKey(key))
                dic[key] = data;
            else
                dic.Add(key, data);
        }

        #region Properties

        protected override void VerifyFolderAndLocationName(LocationDescr locationSource)
        {
            // NO check, only for PC Import feature needed
        }

        /// <summary>
        /// Worked out once per Reset. The comment-support flag is true only when the device's phone
        /// app version is at least 8.10. The device must be an Obbera300_2018, or the cast throws
        /// InvalidCastException. The flag is set to false first, so if the cast or the version
        /// check throws, later calls return false without retrying.
        /// </summary>
        public override bool SupportsCommentsOnMeasplaces
        {
            get
            {
                if (!m_bDeviceSupportsComments.HasValue)
                {
                    m_bDeviceSupportsComments = false;
                    string strPhoneVersion = ((Obbera300_2018)m_settings.Device).PhoneAppVersion; 
                    m_bDeviceSupportsComments = Helper2010.IsFirmwareVersionEqualOrGreaterThan(8, 10, strPhoneVersion);
                }

                // Comparing with true turns the nullable flag into a plain bool.
                return m_bDeviceSupportsComments == true;
            }
        }
        #endregion
    }
}

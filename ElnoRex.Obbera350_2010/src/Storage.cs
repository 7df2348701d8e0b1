/*
 * Reads and changes the storage of a connected measuring device through the native driver:
 * folders, measplaces (exposed as locations) and the protocols recorded under them. Most public
 * members first point m_settings.CanID at a box and take lock(m_settings.Device). They then set a
 * driver timeout and walk the driver's enumerations, which end when a number of uint.MaxValue
 * comes back, and set the timeout back to 0 afterwards. Locations are cached per CAN id in
 * m_locations, where an empty list means the box still has to be read, and protocol headers are
 * cached lazily in m_protocols; writes and deletions either patch these caches or drop them, and
 * Reset clears everything. On the 355 device type each stored box must be selected by serial
 * number before its storage is read, so that serial travels in the protocol ID and as a prefix of
 * folder names. Driver return codes are passed to Helper2010.HandleError, and with an analog box
 * several reads are repeated after an IsAlive call.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Obbera.Base;
using ElnoRex.Obbera350_2010;
using NValidate.Framework;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
	/// <summary>
	/// Calls here change shared state in m_settings as a side effect, above all CanID and the
	/// driver timeout, so callers should not expect these to be as before. Device access is
	/// serialized with lock(m_settings.Device); C# locks are re-entrant on the same thread, so
	/// locking methods can call each other, as GetProtocols does with GetProtocolHeaders.
	/// </summary>
	internal class Storage
	{
        private const sbyte byPrecisionTempAndPressure = -2;
        private const sbyte byPrecisionLength = -2;
        private const byte m_byActualOrGiven = 0; //0=actual unknown; 1=actual lower, 2 = actual higher, 3=actual match given

        public IEnumerable<IList<LocationDescr2010>> locsOnAllBoxes { get; set; }

        protected Settings m_settings;
        /// <summary>
        /// Copy of the device's default measplace, used by GetMeasPlaceFromLocation as a template
        /// for units and exponents; it holds no device data until GetDefaultMeasPlace has fetched
        /// it and set the flag below.
        /// </summary>
        protected MEASPLACEINFO m_defaultMeasPlace;
        /// <summary>
        /// Cleared by Reset, which makes the next GetDefaultMeasPlace call fetch the default
        /// measplace from the device again.
        /// </summary>
        protected bool m_defaultMeasPlaceCacheIsGood;
        /// <summary>
        /// Protocol headers of all boxes, loaded lazily by the Protocols property; null means not
        /// loaded, and deleting locations, Wipe and Reset set it back to null so the next access
        /// reads the device again.
        /// </summary>
        private Protocols m_protocols;
        /// <summary>
        /// Location cache keyed by CAN id. An empty list counts as "not loaded": GetLocations and
        /// FillCachedLocations reread any box whose list is empty, so clearing a list forces a
        /// fresh read, while a list holding only some entries would be taken as complete.
        /// </summary>
        private IDictionary<int, IList<LocationDescr2010>> m_locations;

        private Configuration m_configuration;
        /// <summary>
        /// Gates the longer counter-number format on the 324 type: only when this is true and the
        /// firmware is at least 1.20 are the New equipment-extras calls and the 16-character limit
        /// used; otherwise the old record and 12 characters apply.
        /// </summary>
        private bool T324_WITH_LONGER_COUNTERS_AVAILABLE = true; 

        internal Storage(Settings settings, Configuration configuration)
        {
            m_settings = settings;

            m_protocols = null; //will be filled on demand
            m_locations = new Dictionary<int, IList<LocationDescr2010>>();

            m_defaultMeasPlace = new MEASPLACEINFO();
            m_defaultMeasPlaceCacheIsGood = false;

            m_configuration = configuration;
        }

        /// <summary>
        /// Folder number of the last folder whose name matched during FindLocation, or
        /// uint.MaxValue when no folder name matched; FindLocation uses it to report either a
        /// missing folder or a missing measplace.
        /// </summary>
        public uint LastFolderIdFound
        {
            get;
            private set;
        }

        #region Protocols

        /// <summary>
        /// Builds the full protocol list by visiting every box in m_settings.Messboxes, pointing
        /// CanID at each and collecting the headers of all its locations. On the 355 type the
        /// stored boxes are listed and selected one after another before reading; device types in
        /// neither branch, such as the 805 type, add nothing. A timeout of 5000 is held for the
        /// whole walk and set back to 0 at the end.
        /// </summary>
        private Protocols GetProtocols()
        {
            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "entering getProtocols");
            m_settings.CheckConnection();

            Protocols protocols = new Protocols(m_settings.Device);

            // The whole multi-box walk runs under one lock, so other code that locks on the device
            // cannot change CanID or the selected stored box between the steps.
            lock (m_settings.Device)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);

                foreach (Messbox box in m_settings.Messboxes.Values)
                {
                    // The driver calls that follow address the box whose CAN id is set here, so
                    // this assignment must come before any read for that box.
                    m_settings.CanID = box.CanID;

                    if ((m_settings.DeviceType == E_DEVICE_TYPE.OBBERA350_2010) ||
                        (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA330_2010) ||
                        (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA320_2010) ||
                        (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA324_2010) ||
                        (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA301_2010)) //old bug in firmware: doesn't recognize 301 as being usable (allows set active measplace though)
                    {
                        AddAllProtocolsFromOneBox(protocols);
                    }
                    else if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA355_2010)
                    {
                        // Each stored box must be selected with SetStoredBox before its folders
                        // are walked; GetProtocolHeaders then records the selected serial with
                        // every header.
                        uint[] uiStoredBoxSerials = GetStoredBoxSerials();
                        foreach (var uiStoredBoxSerial in uiStoredBoxSerials)
                        {
                            SetStoredBox(uiStoredBoxSerial);
                            AddAllProtocolsFromOneBox(protocols);
                        }
                    }
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                return protocols;
            }
        }

        /// <summary>
        /// Returns the serial numbers of the boxes stored in a 355 device, or an empty array when
        /// the count is 0. It asks for the count first and then reads that many 32-bit values from
        /// an unmanaged buffer: with 3 boxes the buffer is 3 × 4 = 12 bytes and the serials are
        /// read at offsets 0, 4 and 8.
        /// </summary>
        private uint[] GetStoredBoxSerials()
        {
            // Only the 355 type has stored boxes; other types are reported through ThrowError as
            // not possible on the device.
            if (m_settings.DeviceType != E_DEVICE_TYPE.OBBERA355_2010)
                m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE);

            uint[] uiStoredSerialNumbers = new uint[] { };
            byte byStoreBoxesCount = 0;

            int r = DriverObbera350_2010.OBBERA350SPI_GetNumStoredBoxes(m_settings.DeviceID, ref byStoreBoxesCount);
            Helper2010.HandleError(r, "GetNumStoredBoxes", m_settings.Device);

            if (byStoreBoxesCount > 0)
            {
                // The count is a byte, so the buffer never exceeds 255 × 4 = 1020 bytes.
                uint nBytes = (uint)(byStoreBoxesCount * Marshal.SizeOf(typeof(uint)));
                IntPtr pBuf = Marshal.AllocHGlobal((int)nBytes);
                uiStoredSerialNumbers = new uint[byStoreBoxesCount];

                r = DriverObbera350_2010.OBBERA350SPI_GetStoredBoxesList(m_settings.DeviceID, pBuf, nBytes);
                Helper2010.HandleError(r, "GetStoredBoxesList", m_settings.Device, pBuf);

                for (int i = 0; i < byStoreBoxesCount; ++i)
                    uiStoredSerialNumbers[i] = (uint)Marshal.ReadInt32(pBuf, i * Marshal.SizeOf(typeof(uint)));

                Marshal.FreeHGlobal(pBuf);
            }

            return uiStoredSerialNumbers;
        }

        /// <summary>
        /// Reads every location of the box now addressed by CanID (on the 355 type, of the stored
        /// box now selected) and appends the protocol headers found under each location to the
        /// shared list.
        /// </summary>
        private void AddAllProtocolsFromOneBox(Protocols protocols)
        {
            IList<LocationDescr2010> locations = ReadAllLocationsFromOneBox();
            foreach (LocationDescr2010 location in locations)
            {
                IList<Protocol> boxProtocols = GetProtocolHeaders(location);
                foreach (Protocol protocol in boxProtocols)
                    protocols.Add(protocol);
            }
        }

        /// <summary>
        /// Enumerates the protocol headers stored under one location. The first request uses
        /// E_LOADFILE.FIRST with the location's folder and measplace numbers; each later request
        /// sends type 1 together with the protocol number just returned, and the walk ends when the
        /// driver answers with dwProtNr equal to uint.MaxValue. Each header becomes a Protocol
        /// whose ID holds the file position, plus the stored-box serial on the 355 type, which
        /// ReadProtocol and RemoveProtocol need later.
        /// </summary>
        internal IList<Protocol> GetProtocolHeaders(LocationDescr2010 location)
        {
            lock (m_settings.Device)
            {
                IList<Protocol> DsProtokolle = new List<Protocol>();

                try
                {
                    E_LOADFILE firstOrNext = E_LOADFILE.FIRST;
                    FILEPOSINFOADD filePosInfoAdd = new FILEPOSINFOADD()
                                                        {
                                                            stFilePosInfo =
                                                                {
                                                                    dwFolderNr = location.Folder.dwFolderNr,
                                                                    dwMeasPlaceNr = location.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr
                                                                },
                                                            byType = (byte)firstOrNext
                                                        };

                    TMEMPROT protocol = TryGetTMemProt(filePosInfoAdd);

                    // uint.MaxValue as protocol number ends the list; a location without protocols
                    // returns it on the first call and gives an empty result.
                    while (protocol.stFilePosInfo.dwProtNr != uint.MaxValue)    // Allways check DriverTypes coment for expected return value
                    {
                        // From here on the request type is 1 instead of FIRST, and dwProtNr set
                        // below carries the position of the header just read into the next
                        // request.
                        filePosInfoAdd.byType = 1;

                        Protocol prot = new Protocol(location, Helper2010.DateTimeFromFileTime(protocol.StartTime), Helper2010.DateTimeFromFileTime(protocol.EndTime));

                        filePosInfoAdd.stFilePosInfo.dwProtNr = protocol.stFilePosInfo.dwProtNr;
                        ProtPosInfo selectableProtocolInfoAdd = new ProtPosInfo();
                        // FilePos takes the folder, measplace and protocol numbers of this header;
                        // this is the position ReadProtocol later hands back to the driver.
                        selectableProtocolInfoAdd.FilePos = filePosInfoAdd.stFilePosInfo;
                        if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA355_2010)
                        {
                            // On the 355 type the serial of the currently selected stored box is
                            // kept with the position, so GetProtPosInfo can select that box again
                            // before the protocol is read or removed.
                            int r = DriverObbera350_2010.OBBERA350SPI_GetSelectedStoredBox(m_settings.DeviceID, ref selectableProtocolInfoAdd.uSerialNumberStoredBox);
                            Helper2010.HandleError(r, "GetSelectedStoredBox", m_settings.Device);
                        }

                        // Type, measurement type, system type and the location's pressure and
                        // altitude values are attached to each header, so they are available
                        // without reading the protocol body.
                        prot.Type = GetProtocolSubType(protocol);
                        prot.MeasurementTypeId = ZIV.GetMeasurmentTypeZIV2013(protocol.bySubProtType);
                        prot.SystemType = location.MeasPlace.stMeasParams.bySystemType;
                        prot.PressureBarometric = ZIV.GetZIV2013MeasValue(location.MeasPlace.stMeasParams.tPressureBarom);
                        prot.Altitude = ZIV.GetZIV2013MeasValue(location.MeasPlace.stMeasParams.tAltitude);
                        prot.PressureAbsolute = ZIV.GetZIV2013MeasValue(location.MeasPlace.stMeasParams.tPressureAbs);

                        prot.ID = selectableProtocolInfoAdd;
                        prot.CanID = m_settings.CanID;

                        DsProtokolle.Add(prot);

                        protocol = TryGetTMemProt(filePosInfoAdd);
                        m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
                    }
                    m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "done with protocols. found " + DsProtokolle.Count);
                }
                catch
                {
                    throw;
                }

                return DsProtokolle;
            }
        }

        /// <summary>
        /// Fetches one header through the enumerating GetLoadProtHeader call under the 45000
        /// storage timeout. With an analog box a negative result leads to IsAlive and one repeated
        /// call; the code of the last call goes to HandleError, and the timeout is then set back to
        /// 0.
        /// </summary>
        private TMEMPROT TryGetTMemProt(FILEPOSINFOADD filePosInfoAdd)
        {
            TMEMPROT Protocol = new TMEMPROT();
            SetStorageTimeOut();
            int r = DriverObbera350_2010.OBBERA350SPI_GetLoadProtHeader(m_settings.DeviceID, filePosInfoAdd, ref Protocol);

            if (m_settings.HasAnalogBox && r < 0)
            {
                m_settings.Device.OnLogMessage(LogType.ERR, 0, "load prot header failed with first attempt. retrying");
                m_settings.Device.IsAlive();
                r = DriverObbera350_2010.OBBERA350SPI_GetLoadProtHeader(m_settings.DeviceID, filePosInfoAdd, ref Protocol);
                if (r < 0)
                {
                    m_settings.Device.OnLogMessage(LogType.ERR, 0, "load prot header failed with second attempt. retrying");
                    m_settings.Device.IsAlive();
                }
            }

            Helper2010.HandleError(r, "GetLoadProtHeader", m_settings.Device);
            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);

            return Protocol;
        }
        
        /// <summary>
        /// Maps the header's sub-protocol type to a global measurement type id. The default comes
        /// from MeasTypeTranslator on E_MEAS_TYPE, and three groups of cases refine it from extra
        /// data: the liquid-gas and regulator programs use wMeasType of the T324 extra record,
        /// particle measurements on a 330 below firmware 2.11 use the stored particle view value,
        /// and the France heating check uses the type of the fuel named by fuelID.
        /// </summary>
        private int GetProtocolSubType(TMEMPROT protocol)
        {
            int subprotocoltype = 0;
            ExtraData extraData = new ExtraData(m_settings);
            var measType = (E_MEAS_TYPE)protocol.bySubProtType;
            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "SubProttype " + measType);

            MeasTypeTranslator mtt = new MeasTypeTranslator();
            // This generic id is the result for every type the switch below does not handle, and
            // stays the result when a case cannot refine it.
            subprotocoltype = mtt.GetGlobalMeasTypeId(measType);
            switch (measType)
            {
                case E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_PRESS:
                case E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_TIGHTNESS:
                case E_MEAS_TYPE.MEAS_PROG_REGULATOR:
                    {
                        // The T324 record is read under the extra id
                        // FLUEGAS_SMOKE_PUMP_NUMBER1_OR_T324, one id with two meanings; for these
                        // program types the T324 layout is assumed.
                        TPROTOEXTRA_T324 extraU324 = extraData.GetMarshalled<TPROTOEXTRA_T324>(E_MEMEXTRAID.FLUEGAS_SMOKE_PUMP_NUMBER1_OR_T324, protocol);
                        var v = (E_MEASPROG_PRINT_ID)extraU324.wMeasType;
                        subprotocoltype = mtt.GetGlobalMeasTypeId(v);
                        break;
                    }
                case E_MEAS_TYPE.MEAS_PROG_PARTICLE:
                    //MEAS_PROG_PARTICLE doesn't display correctly on 331 older than 2.11.00
                    if (m_settings.Device.DeviceType == DeviceType.Obbera330_2010 &&
                        !((Obbera330_2010)m_settings.Device).IsFirmwareVersionEqualToOrGreaterThan(2, 11))
                    {
                        // The particle value comes from the stored user view of the PARTICLE extra
                        // id and is classified through NoFloat for the current device type.
                        TVIEWVALUE particle = extraData.GetUserView((uint)E_MEMEXTRAID.PARTICLE, protocol);
                        subprotocoltype = mtt.GetGlobalMeasTypeId(new NoFloat(particle, m_settings.DeviceType));
                    }
                    break;

                case E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE:
                    Fuel fuel = new Fuel(m_settings);
                    try
                    {
                        // Fuel table 0 is queried with the header's fuelID; the fuel type found
                        // there decides the global id.
                        FuelData350_2010 fuelUsedData = fuel.GetFuelDetails(0, protocol.fuelID);
                        subprotocoltype = mtt.GetGlobalMeasTypeId((FuelType)fuelUsedData.FuelType);
                    }
                    catch (DeviceException) { }
                    break;
            }

            return subprotocoltype;
        }

        #endregion
        #region Locations

        /// <summary>
        ///     Read all locations from the storage.
        /// </summary>
        private IList<LocationDescr2010> ReadAllLocationsFromOneBox()
        {
            // The 805 type is rejected here; FillCachedLocations skips such boxes and
            // GetMeasPlaces returns an empty list for them.
            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA805_2010)
                m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE);

            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Reading all measplaces from device #" + m_settings.CanID);
            var locations = new List<LocationDescr2010>();
            //-------------------------- Loop through all folders ------------------

            m_settings.CheckConnection();
            lock (m_settings.Device)
            {
                // The active measplace is read once per box, before the folder walk, and each
                // measplace found is compared against it.
                var iCurrentMP = m_settings.GetActiveMeasPlace();
                foreach (FOLDERINFO folder in GetAllFolders())
                {
                    IList<LocationDescr2010> tmpLocations = GetMeasPlaces(folder, iCurrentMP);
                    m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "done with measure places. found " + tmpLocations.Count + " in folder " + folder.dwFolderNr);

                    foreach (var tmpLocation in tmpLocations)
                        locations.Add(tmpLocation);
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
            }

            return locations;
        }

        /// <summary>
        /// Lists the folders of the addressed box by calling TryGetLoadFolder with FIRST and then
        /// NEXT until a folder number of uint.MaxValue ends the list. The 45000 storage timeout is
        /// set again before each fetch. A box without folders gives an empty list.
        /// </summary>
        private IList<FOLDERINFO> GetAllFolders()
        {
            IList<FOLDERINFO> resultList = new List<FOLDERINFO>();
            SetStorageTimeOut();
            for (FOLDERINFO folderInfo = TryGetLoadFolder(E_LOADFILE.FIRST); folderInfo.dwFolderNr != uint.MaxValue;
                 folderInfo = TryGetLoadFolder(E_LOADFILE.NEXT))
            {
                resultList.Add(folderInfo);
                SetStorageTimeOut();
            }
            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "done with folders");

            return resultList;
        }

        /// <summary>
        /// Reads one folder entry. With an analog box a negative result is retried up to twice,
        /// each retry preceded by IsAlive, so up to three calls are made and only the last result
        /// reaches HandleError. Virtual, so derived storages can replace the driver access.
        /// </summary>
        protected virtual FOLDERINFO TryGetLoadFolder(E_LOADFILE firstOrNext)
        {
            FOLDERINFO folderInfo = new FOLDERINFO();
            int r = DriverObbera350_2010.OBBERA350SPI_GetLoadFolder(m_settings.DeviceID, firstOrNext, ref folderInfo);

            if (m_settings.HasAnalogBox && r < 0)
            {
                m_settings.Device.IsAlive();
                r = DriverObbera350_2010.OBBERA350SPI_GetLoadFolder(m_settings.DeviceID, firstOrNext, ref folderInfo);
                if (r < 0)
                {
                    m_settings.Device.IsAlive();
                    r = DriverObbera350_2010.OBBERA350SPI_GetLoadFolder(m_settings.DeviceID, firstOrNext, ref folderInfo);
                }
            }

            Helper2010.HandleError(r, "GetLoadFolder", m_settings.Device);
            return folderInfo;
        }

        /// <summary>
        /// Lists the measplaces of one folder in the same FIRST/NEXT manner, ending at measplace
        /// number uint.MaxValue, and turns each into a LocationDescr2010. An entry is marked active
        /// only when both its folder number and its measplace number equal those of
        /// activeMeasPlace; on the 805 type the list stays empty.
        /// </summary>
        private IList<LocationDescr2010> GetMeasPlaces(FOLDERINFO folderInfo, FILEPOSINFO activeMeasPlace)
        {
            lock (m_settings.Device)
            {
                IList<LocationDescr2010> locations = new List<LocationDescr2010>();

                //just return empty list if FreeLi
                if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA805_2010)
                {
                    return locations;
                }

                // Slave mode and the 45000 storage timeout are set before the enumeration starts,
                // and the same lock is held for the whole folder.
                m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
                SetStorageTimeOut();
                m_settings.Device.OnLogMessage(LogType.INFO, 0,
                                               "current folder is " + folderInfo.ecFolderName + " with ID=" +
                                               folderInfo.dwFolderNr);
                MEASPLACEINFO measPlaceInfo;
                //-------------------------- Loop through all measplaces of this folder -------------------------

                for (measPlaceInfo = TryGetMeasPlaceInfo(folderInfo, E_LOADFILE.FIRST);
                     measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr != uint.MaxValue;
                     measPlaceInfo = TryGetMeasPlaceInfo(folderInfo, E_LOADFILE.NEXT)) // get first one
                {
                    m_settings.Device.OnLogMessage(LogType.INFO, 0,
                                                   "current measplace is " +
                                                   measPlaceInfo.stMeasPlaceHeader.ecName + " with ID=" +
                                                   measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr);

                    LocationDescr2010 location = GetLocationDescrFromMeasPlace(folderInfo, measPlaceInfo);
                    if (activeMeasPlace.dwMeasPlaceNr == measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr &&
                        activeMeasPlace.dwFolderNr == measPlaceInfo.stMeasPlaceHeader.dwFolderNr)
                    {
                        location.IsActiveMeasurePlace = true;
                        m_settings.Device.OnLogMessage(LogType.INFO, 0,
                                                       activeMeasPlace.dwFolderNr + "/" + activeMeasPlace.dwMeasPlaceNr +
                                                       " is active measplace");
                    }

                    locations.Add(location);
                }

                return locations;
            }
        }

        /// <summary>
        /// Reads one measplace entry of the given folder. As with folders, an analog box gets up to
        /// three calls, each repeat preceded by a logged error and IsAlive, and only the last
        /// result goes to HandleError.
        /// </summary>
        protected virtual MEASPLACEINFO TryGetMeasPlaceInfo(FOLDERINFO folderInfo, E_LOADFILE firstOrLast)
        {
            MEASPLACEINFO measplaceInfo = new MEASPLACEINFO();
            int r = DriverObbera350_2010.OBBERA350SPI_GetLoadMeasplace(m_settings.DeviceID, firstOrLast, folderInfo.dwFolderNr,
                                                          ref measplaceInfo);
            if (m_settings.HasAnalogBox && r < 0)
            {
                m_settings.Device.OnLogMessage(LogType.ERR, 0, "load measplace failed with first attempt. retrying");
                m_settings.Device.IsAlive();

                r = DriverObbera350_2010.OBBERA350SPI_GetLoadMeasplace(m_settings.DeviceID, firstOrLast,
                                                                          folderInfo.dwFolderNr, ref measplaceInfo);

                if (r < 0)
                {
                    m_settings.Device.OnLogMessage(LogType.ERR, 0, "load measplace failed with second attempt. retrying");
                    m_settings.Device.IsAlive();
                    r = DriverObbera350_2010.OBBERA350SPI_GetLoadMeasplace(m_settings.DeviceID, firstOrLast,
                                                                              folderInfo.dwFolderNr, ref measplaceInfo);
                }
            }

            Helper2010.HandleError(r, "GetLoadMeasplace", m_settings.Device);
            return measplaceInfo;
        }

        #endregion
        #region Location

        /// <summary>
        /// Reads the headers of all boxes on first access and serves the cached list until
        /// m_protocols is set back to null; RemoveProtocol keeps a loaded list up to date by
        /// removing single entries.
        /// </summary>
        public Protocols Protocols
        {
            get
            {
                if (m_protocols == null)
                {
                    m_protocols = GetProtocols();
                }
                return m_protocols;
            }
        }

        /// <summary>
        /// Fills the per-box location cache where needed and returns the cached locations of all
        /// boxes, concatenated box by box into one array.
        /// </summary>
        public LocationDescr[] GetAllLocations()
        {
            m_settings.Device.OnLogMessage(LogType.INFO, 0,
                "Locations cache contains locations from " + m_locations.Count + " boxes");

            //no empty cache --> fill it
            FillCachedLocations();

            //convert to array
            return CachedLocationsToArray();
        }

        /// <summary>
        /// Reads the locations of every box whose cache list is missing or empty; boxes that
        /// already have entries are not read again, and 805 boxes are skipped. On the 355 type each
        /// stored box is selected and its locations are appended with the stored-box serial in
        /// front of the folder name, e.g. folder ROOF on stored box 1234 becomes 1234\ROOF.
        /// </summary>
        private void FillCachedLocations()
        {
            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Starting to fill CachedLocations");

            lock (m_settings.Device)
            {
                m_settings.CheckConnection();
                foreach (Messbox messbox in m_settings.Messboxes.Values)
                {
                    if (messbox.DeviceType == E_DEVICE_TYPE.OBBERA805_2010)
                        continue;

                    //entry for this can id needed
                    if (!m_locations.ContainsKey(messbox.CanID))
                        m_locations.Add(messbox.CanID, new List<LocationDescr2010>());

                    // Only empty lists are read; a box whose list already has entries keeps them
                    // even if the device storage changed since they were read.
                    if (m_locations[messbox.CanID].Count == 0)
                    {
                        m_settings.CanID = messbox.CanID;
                        if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA355_2010)
                        {
                            uint[] uiStoredBoxSerials = GetStoredBoxSerials();
                            foreach (var uiStoredBoxSerial in uiStoredBoxSerials)
                            {
                                SetStoredBox(uiStoredBoxSerial);
                                foreach (LocationDescr2010 locFromStored in ReadAllLocationsFromOneBox())
                                {
                                    // This prefix yields the serial\folder\location paths that
                                    // RemoveAndSetStoredBoxSerialNumber splits when deleting on
                                    // the 355 type.
                                    locFromStored.strFolder = uiStoredBoxSerial + "\\" + locFromStored.strFolder;
                                    m_locations[messbox.CanID].Add(locFromStored);
                                }
                            }
                        }
                        else
                            m_locations[messbox.CanID] = ReadAllLocationsFromOneBox();
                    }
                }
            }
        }

        /// <summary>
        /// Flattens all per-box lists into one array. The elements are the cached objects
        /// themselves, so changes a caller makes to them also change the cache.
        /// </summary>
        private LocationDescr[] CachedLocationsToArray()
        {
            List<LocationDescr2010> result = new List<LocationDescr2010>();
            foreach (IList<LocationDescr2010> locationDescrs in m_locations.Values)
                foreach (var d in locationDescrs)
                    result.Add(d);
            return result.ToArray();
        }

        /// <summary>
        /// Selects a stored box on the 355 type, rejecting other types through ThrowError, then
        /// sleeps 200 ms before the next driver call can follow.
        /// </summary>
        private void SetStoredBox(uint uStoredBoxSerial)
        {
            if (m_settings.DeviceType != E_DEVICE_TYPE.OBBERA355_2010)
                m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE);

            int r = DriverObbera350_2010.OBBERA350SPI_SetSelectedStoredBox(m_settings.DeviceID, uStoredBoxSerial);
            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Set selected stored box to " + uStoredBoxSerial);
            Helper2010.HandleError(r, "SetSelectedStoredBox", m_settings.Device);
            System.Threading.Thread.Sleep(200);
        }

        /// <summary>
        /// Changes a location or moves a location to its new position when locationSource.strFolder differs from the source location
        /// </summary>
        public void ChangeLocation(LocationDescr locationSource)
        {
            Demand.That(locationSource, "location").IsNotNull();

            m_settings.CanID = locationSource.CanID;
            // FindLocation upper-cases the names on locationSource and returns the cached entry
            // with the same folder and location name, so the change always targets an existing
            // measplace; an unknown name is reported through ThrowError.
            LocationDescr2010 locToChange = FindLocation(locationSource); //find destination

            // The active flag is carried over so that the replacement cache entry built in
            // UpdateChangedLocationInCache keeps the state the device reported.
            locationSource.IsActiveMeasurePlace = locToChange.IsActiveMeasurePlace;

            ChangeOneLocation(locationSource, locToChange);

            //update cache for this box
            UpdateChangedLocationInCache(locationSource, locToChange);
        }

        /// <summary>
        /// Replaces the cached entry of the changed location, at the same list index, with a new
        /// LocationDescr2010 built from the source data but keeping the old folder and measplace
        /// numbers. If this box has no cache entry at all, the whole cache is reset instead, so the
        /// next read reloads everything.
        /// </summary>
        private void UpdateChangedLocationInCache(LocationDescr locationSource, LocationDescr2010 locToChange)
        {
            if (m_locations.ContainsKey(m_settings.CanID))
            {
                int index = m_locations[m_settings.CanID].IndexOf(locToChange);
                m_locations[m_settings.CanID][index] = new LocationDescr2010(locationSource,
                                                                             locToChange.Folder.dwFolderNr,
                                                                             locToChange.MeasPlace.stMeasPlaceHeader.
                                                                                 dwMeasPlaceNr);
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// Looks a location up by folder and location name in the cached list of the current CAN
        /// id, reading the box first if that list is empty. Both names are compared in upper case,
        /// and locationSource itself is changed: its strFolder and strLocation are replaced by
        /// their upper-case forms. With no match, LastFolderIdFound tells the two failures apart:
        /// if folder A exists but holds no place P, it keeps A's number and "measplace not found"
        /// is reported.
        /// </summary>
        public LocationDescr2010 FindLocation(LocationDescr locationSource)
        {
            Demand.That(locationSource, "location").IsNotNull();
            Demand.That(locationSource.strLocation, "strLocation").IsNotNullOrEmpty();
            Demand.That(locationSource.strFolder, "strFolder").IsNotNullOrEmpty();

            locationSource.strFolder = locationSource.strFolder.ToUpperInvariant();
            locationSource.strLocation = locationSource.strLocation.ToUpperInvariant();
            // The name check runs on the upper-cased strings, so a name is judged in the form in
            // which it is compared and stored.
            VerifyFolderAndLocationName(locationSource);

            LocationDescr2010 result = null;

            LastFolderIdFound = uint.MaxValue;
            m_settings.CheckConnection();
            lock (m_settings.Device)
            {
                m_settings.CheckConnection();
                IList<LocationDescr2010> locations = GetLocations(m_settings.CanID);

                foreach (LocationDescr2010 location in locations)
                {
                    // The first location with matching folder and name wins; LastFolderIdFound is
                    // updated for every location in a matching folder, even when the location name
                    // differs.
                    if (location.strFolder.ToUpperInvariant() == locationSource.strFolder)
                    {
                        LastFolderIdFound = location.Folder.dwFolderNr;
                        if (location.strLocation.ToUpperInvariant() == locationSource.strLocation)
                        {
                            result = location;
                            break;
                        }
                    }
                }

                if (result == null)
                {
                    if (LastFolderIdFound == uint.MaxValue)
                        m_settings.Device.ThrowError(DeviceError.ELNOREX_LOCATION_NOT_FOUND, "folder not found: " + locationSource.strFolder);
                    else
                        m_settings.Device.ThrowError(DeviceError.ELNOREX_LOCATION_NOT_FOUND, "measplace not found: " + locationSource.strLocation);
                }

                m_settings.Device.OnLogMessage(LogType.INFO, 0, "found location " + locationSource.strFolder + "/" + locationSource.strLocation + " in measplace " + result.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr + " at folder " + result.Folder.dwFolderNr);
                return result;
            }
        }

        /// <summary>
        /// Both names must pass CharsetChecker.IsValidCode93 with false as second argument,
        /// otherwise Demand fails; LoadLocations turns any such failure into FILENAME_NOT_VALID.
        /// Virtual, so derived storages can apply their own name rules.
        /// </summary>
        protected virtual void VerifyFolderAndLocationName(LocationDescr locationSource)
        {
            Demand.That(CharsetChecker.IsValidCode93(locationSource.strFolder, false), "strFolder: " + locationSource.strFolder).IsTrue();
            Demand.That(CharsetChecker.IsValidCode93(locationSource.strLocation, false), "strLocation: " + locationSource.strLocation).IsTrue();
        }

        /// <summary>
        /// Writes the source's folder fields and measplace data over an existing folder and
        /// measplace on the device. The folder is written first under a 5000 timeout with the
        /// destination's folder number. The measplace is then rebuilt from the source, given the
        /// destination's folder and measplace numbers, and followed by the equipment and French
        /// extras for that position. The timeout is set back to 0 at the end.
        /// </summary>
        protected virtual void ChangeOneLocation(LocationDescr locationSource, LocationDescr2010 locationDestination)
        {
            Demand.That(locationSource, "locationSource").IsNotNull();
            Demand.That(locationDestination, "locationDestination").IsNotNull();
            Demand.That(locationSource.strFolder, "locationSource.strFolder").IsNotNullOrEmpty();
            Demand.That(locationDestination.strFolder, "locationDestination.strFolder").IsNotNullOrEmpty();
            Demand.That(locationSource.strLocation, "locationSource.strLocation").IsNotNullOrEmpty();
            Demand.That(locationDestination.strLocation, "locationDestination.strLocation").IsNotNullOrEmpty();

            // The folder record is built from the source's name and address fields but keeps the
            // destination's number, so SetFolder overwrites the existing folder rather than
            // addressing a new one.
            FOLDERINFO folderForChangeLocation = GetFolderFromLocation(locationSource);
            folderForChangeLocation.dwFolderNr = locationDestination.Folder.dwFolderNr;

            lock (m_settings.Device)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
                int r = DriverObbera350_2010.OBBERA350SPI_SetFolder(m_settings.DeviceID, folderForChangeLocation);
                Helper2010.HandleError(r, "SetFolder", m_settings.Device);

                // GetMeasPlaceFromLocation leaves the position fields at their defaults, so both
                // numbers are copied from the destination here; SetEquipmentExtraData then writes
                // its extras to the same position.
                MEASPLACEINFO measPlaceForChangeLocation = GetMeasPlaceFromLocation(locationSource);
                measPlaceForChangeLocation.stMeasPlaceHeader.dwFolderNr = locationDestination.MeasPlace.stMeasPlaceHeader.
                    dwFolderNr;
                measPlaceForChangeLocation.stMeasPlaceHeader.dwMeasPlaceNr =
                    locationDestination.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr;

                r = DriverObbera350_2010.OBBERA350SPI_SetMeasPlace(m_settings.DeviceID, measPlaceForChangeLocation);
                Helper2010.HandleError(r, "SetMeasPlace", m_settings.Device);

                SetEquipmentExtraData(locationSource, measPlaceForChangeLocation);

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
            }
        }

        /// <summary>
        /// Writes the extra records that belong to a measplace after its base data: the counter
        /// number on the 324 type, then the French extras. measPlace must already carry its final
        /// folder and measplace numbers, since both writes address the measplace through them.
        /// </summary>
        private void SetEquipmentExtraData(LocationDescr locationSource,
                                          MEASPLACEINFO measPlace)
        {
            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA324_2010)
                SetEquipmentExtraDataT324(locationSource, measPlace);

            // try setting the MP extras (french) on Obbera330pkg2 2.5.XX only. If the device doesn't accept the extras, something is wrong and we'll report
            SetMeasPlaceExtrasFrench(locationSource, measPlace);
        }

        /// <summary>
        /// Writes the French extras only for a 330 with firmware 2.5 or later whose country version
        /// is France; for every other device this does nothing. Reading in
        /// GetLocationDescrFromMeasPlace fetches these extras on any 330 from 2.5 on, without the
        /// country check.
        /// </summary>
        private void SetMeasPlaceExtrasFrench(LocationDescr locationSource, MEASPLACEINFO measPlace)
        {
            if ((m_settings.DeviceType == E_DEVICE_TYPE.OBBERA330_2010))
            {
                bool isFW25orBigger = ((Obbera330_2010)m_settings.Device).IsFirmwareVersionEqualToOrGreaterThan(2, 5);
                if (isFW25orBigger && m_settings.Device.CountryVersion == CountryVersion.France)
                {
                    m_settings.CheckConnection();
                    lock (m_settings.Device)
                    {
                        Thread.Sleep(50);
                        DP_MEASPLACE_EXTRAS_FRENCH frenchMPE = GetFrenchMeasPlaceExtrasFromLocation(locationSource, measPlace);
                        int r = DriverObbera350_2010.OBBERA350SPI_SetMeasplaceFrenchExtras(m_settings.DeviceID,
                                                                                                     frenchMPE);
                        Helper2010.HandleError(r, "SetMeasplaceFrenchExtras", m_settings.Device);
                    }
                }
            }
        }

        /// <summary>
        /// Stores locationSource.TelltaleNumber as the counter number of the measplace. The limit
        /// is 12 characters, or 16 when the longer-counter flag is on and firmware is at least
        /// 1.20; longer input is cut and the shortened value is written back into locationSource,
        /// so a 20-character number becomes its first 16 or 12 characters. The current extras are
        /// read first and only the counter number is replaced, so name and extra measurement value
        /// on the device stay as they are.
        /// </summary>
        private void SetEquipmentExtraDataT324(LocationDescr locationSource, MEASPLACEINFO measPlace)
        {
            //set counter to max 12 chars: obbera 324 firmware cannot handle more
            int maxLength = 12;
            if (T324_WITH_LONGER_COUNTERS_AVAILABLE && Helper2010.IsFirmwareVersionEqualOrGreaterThan(1, 20, m_settings.FirmwareVersion))
                maxLength = 16;

            if (locationSource.TelltaleNumber.Length > maxLength)
                locationSource.TelltaleNumber = locationSource.TelltaleNumber.Substring(0, maxLength);

            m_settings.CheckConnection();
            lock (m_settings.Device)
            {
                Thread.Sleep(50);
                DP_MEASPLACE_EXTRAS_EQUIP_NEW equipmentData = GetEquipmentExtraData(measPlace);

                equipmentData.stEquipmentDataExtras.ecCounterNr = locationSource.TelltaleNumber;
                
				if (T324_WITH_LONGER_COUNTERS_AVAILABLE && Helper2010.IsFirmwareVersionEqualOrGreaterThan(1, 20, m_settings.FirmwareVersion))
				{
                	int r = DriverObbera350_2010.OBBERA350SPI_SetMeasplaceEquipmentExtrasNew(m_settings.DeviceID,
                                                                                              equipmentData);
                	Helper2010.HandleError(r, "SetMeasplaceEquipmentExtrasNew", m_settings.Device);
            	}
            	else
            	{
                	// Older firmware gets the old record layout, filled field by field from the
                	// new layout read above.
                	DP_MEASPLACE_EXTRAS_EQUIPMENT equipmentDataOLD = new DP_MEASPLACE_EXTRAS_EQUIPMENT();
                	equipmentDataOLD.dwFolderNr = equipmentData.dwFolderNr;
                	equipmentDataOLD.dwMeasPlaceNr = equipmentData.dwMeasPlaceNr;
                	equipmentDataOLD.stEquipmentDataExtras.ecCounterNr =
                    	equipmentData.stEquipmentDataExtras.ecCounterNr;
                	equipmentDataOLD.stEquipmentDataExtras.ecName = equipmentData.stEquipmentDataExtras.ecName;
                	equipmentDataOLD.stEquipmentDataExtras.tMeasExtra = equipmentData.stEquipmentDataExtras.tMeasExtra;


                	int r = DriverObbera350_2010.OBBERA350SPI_SetMeasplaceEquipmentExtras(m_settings.DeviceID, equipmentDataOLD);
                	Helper2010.HandleError(r, "SetMeasplaceEquipmentExtras", m_settings.Device);
                }
            }
        }

        /// <summary>
        /// Converts the French fields of a location into the driver record for the measplace at
        /// measPlace's folder and measplace numbers. Strings are copied as they are, the power
        /// string is parsed to a float, and each date is split into day, month and year.
        /// </summary>
        protected static DP_MEASPLACE_EXTRAS_FRENCH GetFrenchMeasPlaceExtrasFromLocation(
            LocationDescr locationSource, MEASPLACEINFO measPlace)
        {
            //make new DP_MEASPLACE_EXTRAS_FRENCH 
            DP_MEASPLACE_EXTRAS_FRENCH result = new DP_MEASPLACE_EXTRAS_FRENCH();
            //set folder and measplace
            result.dwFolderNr = measPlace.stMeasPlaceHeader.dwFolderNr;
            result.dwMeasPlaceNr = measPlace.stMeasPlaceHeader.dwMeasPlaceNr;

            //set  strings, enums and ints
            result.stFrenchMeasPlaceDataExtras.ecBoilerBrand = locationSource.BoilerBrand;
            result.stFrenchMeasPlaceDataExtras.ecBoilerModel = locationSource.BoilerModel;
            result.stFrenchMeasPlaceDataExtras.ecBurnerBrand = locationSource.BurnerBrand;
            result.stFrenchMeasPlaceDataExtras.ecBurnerModel = locationSource.BurnerModel;
            result.stFrenchMeasPlaceDataExtras.ecSerialNumber = locationSource.BoilerSerialNo;
            result.stFrenchMeasPlaceDataExtras.ecInjectorType = locationSource.InjectorType;
            // The (byte) casts keep only the low 8 bits in an unchecked context, so a value above
            // 255 would arrive changed, e.g. 300 as 44.
            result.stFrenchMeasPlaceDataExtras.byBoilerType = (byte)locationSource.BoilerType;
            result.stFrenchMeasPlaceDataExtras.bySmokeOutletType = (byte)locationSource.SmokeOutletType;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData1 = (byte)locationSource.AdditionalData1;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData2 = (byte)locationSource.AdditionalData2;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData3 = (byte)locationSource.AdditionalData3;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData4 = (byte)locationSource.AdditionalData4;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData5 = (byte)locationSource.AdditionalData5;
            result.stFrenchMeasPlaceDataExtras.byAdditionalData6 = (byte)locationSource.AdditionalData6;

            //set float (boiler power)
            float parsedFloat = 0;
            // BoilerPower is parsed with the current culture, so "24,5" means 24.5 only where the
            // comma is the decimal separator; an empty or unparsable string leaves fPower at 0,
            // since TryParse sets its output to 0 on failure.
            Single.TryParse(locationSource.BoilerPower, System.Globalization.NumberStyles.Float,
                            System.Globalization.NumberFormatInfo.CurrentInfo, out parsedFloat);
            result.stFrenchMeasPlaceDataExtras.fPower = parsedFloat;

            //set dates by parsing the CLR DateTime objects to TDATE
            TDATE tDateTemp;
            // A default DateTime is sent as day 1, month 1, year 1; the reverse conversion in
            // AddMeasPlaceExtrasFrenchToLocationDescr accepts such a date as valid.
            tDateTemp = new TDATE();
            tDateTemp.byDay = (byte)locationSource.StartUpBoiler.Day;
            tDateTemp.byMonth = (byte)locationSource.StartUpBoiler.Month;
            tDateTemp.wYear = (ushort)locationSource.StartUpBoiler.Year;
            result.stFrenchMeasPlaceDataExtras.tStartUpBoiler = tDateTemp;

            tDateTemp = new TDATE();
            tDateTemp.byDay = (byte)locationSource.StartUpBurner.Day;
            tDateTemp.byMonth = (byte)locationSource.StartUpBurner.Month;
            tDateTemp.wYear = (ushort)locationSource.StartUpBurner.Year;
            result.stFrenchMeasPlaceDataExtras.tStartUpBurner = tDateTemp;

            tDateTemp = new TDATE();
            tDateTemp.byDay = (byte)locationSource.LastService.Day;
            tDateTemp.byMonth = (byte)locationSource.LastService.Month;
            tDateTemp.wYear = (ushort)locationSource.LastService.Year;
            result.stFrenchMeasPlaceDataExtras.tLastService = tDateTemp;

            tDateTemp = new TDATE();
            tDateTemp.byDay = (byte)locationSource.LastChimneyVisit.Day;
            tDateTemp.byMonth = (byte)locationSource.LastChimneyVisit.Month;
            tDateTemp.wYear = (ushort)locationSource.LastChimneyVisit.Year;
            result.stFrenchMeasPlaceDataExtras.tLastChimneyVisit = tDateTemp;

            return result;
        }

        /// <summary>
        /// Uploads a batch of locations to one box. Every entry needs non-empty names, is
        /// upper-cased in place, must pass the name check and must carry the same CAN id as entry
        /// 0. Locations are then grouped by folder: a missing folder is created from the first
        /// location of its group, an existing one is overwritten with that location's folder
        /// fields, and a measplace is created for every location of the group.
        /// </summary>
        public void LoadLocations(LocationDescr[] locations)
        {
            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Starting to upload " + locations.Length + " locations");

            Demand.That(locations, "locations").IsNotNullOrEmpty();

            int iSamePNr = -1; //set to can-id of first and check agains this for all others

            for (int iC = 0; iC < locations.Length; iC++)
            {
                Demand.That(locations[iC].strFolder, "name of folder #" + iC).IsNotNullOrEmpty();
                Demand.That(locations[iC].strLocation, "name of location #" + iC).IsNotNullOrEmpty();

                locations[iC].strFolder = locations[iC].strFolder.ToUpperInvariant();
                locations[iC].strLocation = locations[iC].strLocation.ToUpperInvariant();

                // Format check + private encoding to make search work
                try
                {
                    VerifyFolderAndLocationName(locations[iC]);
                }
                catch
                {
                    // Any failure of the name check, whatever its exception type, is reported as
                    // FILENAME_NOT_VALID.
                    m_settings.Device.ThrowError(DeviceError.FILENAME_NOT_VALID);
                }

                if (iC == 0)
                    iSamePNr = locations[iC].CanID; // save CANNr for box we write to
                else
                    Demand.That(locations[iC].CanID, "can ID of location #" + iC + " does not differ from #0").IsEqualTo(iSamePNr); // all has to be written to same box
            }

            m_settings.CheckConnection(); // check if PC is connected with Instrument
            m_settings.CanID = iSamePNr;
            // Only boxes that IsBoxWithMeasurement accepts for the current device type can receive
            // locations; CanID must be set first, as on the line above.
            if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
                m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE);

            IDictionary<string, IList<LocationDescr>> foldersToSetup = SortLocationsByFolder(locations);

            lock (m_settings.Device)
            {
                // The current application is read once and stamped into every measplace created by
                // this call.
                E_APPLICATION eApp = m_settings.GetCurrentApplication();

                m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);

                // The cache is extended only when this box already has a non-empty list. An empty
                // or missing list is left alone because an empty list makes GetLocations and
                // FillCachedLocations reread the whole box; adding only the new entries would make
                // a partial list look complete.
                bool bDoNotUpdateCache = (!m_locations.ContainsKey(iSamePNr) || (m_locations[iSamePNr].Count == 0));

                foreach (string strFolder in foldersToSetup.Keys)
                {
                    // GetFolderID answers from the cache when this box's list has entries and
                    // otherwise from the device; uint.MaxValue means no folder of that name was
                    // found.
                    uint uFldId = GetFolderID(strFolder);
                    if (uFldId == uint.MaxValue)
                    {
                        SetStorageTimeOut();

                        // The folder is created from the first location of its group; the other
                        // locations of the group only contribute their measplaces.
                        int iRet = CreateFolder(strFolder, ref uFldId, foldersToSetup[strFolder][0]);

                        Thread.Sleep(50);
                        // Creation reported success but the returned number is 0xFFFFFFFE or
                        // 0xFFFFFFFF, so the folder is looked up again by name; with the cache
                        // emptied, GetFolderID reads the folder list from the device. If the name
                        // is still not found, int.MinValue goes to HandleError as the result.
                        if ((iRet >= 0) && uFldId >= 0xFFFffffe)
                        {
                            // The cached list for iSamePNr is emptied if present, and new entries
                            // are no longer added, so a later read loads the full list.
                            if (m_locations.ContainsKey(iSamePNr))
                                m_locations[iSamePNr].Clear();
                            bDoNotUpdateCache = true;
                            uFldId = GetFolderID(strFolder);
                            if (uFldId == uint.MaxValue)
                                iRet = int.MinValue;
                        }

                        Helper2010.HandleError(iRet, "GetCreateFolder", m_settings.Device);
                    }
                    else
                    {
                        m_settings.Device.OnLogMessage(LogType.INFO, 0, "Folder " + strFolder + " already existed");
                        LocationDescr tmp = foldersToSetup[strFolder][0];
                        // The existing folder's contact and address fields are overwritten with
                        // those of the first location of its group.
                        SetFolder(uFldId, tmp);
                    }

                    // Locations of a group are created in array order, each in slave mode, with a
                    // 50 ms pause after each one.
                    foreach (LocationDescr loc in foldersToSetup[strFolder])
                    {
                        m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);

                        uint newmpId = PrepareAndCreateMeasPlace(eApp, uFldId, loc);
                        if (!bDoNotUpdateCache)
                        {
                            // The new cache entry takes the folder number used above and the
                            // measplace number returned by the device.
                            LocationDescr2010 wrappedLoc = new LocationDescr2010(loc, uFldId, newmpId);
                            m_locations[iSamePNr].Add(wrappedLoc);
                        }

                        Thread.Sleep(50);
                    }

                    // The timeout is set back to 0 after each folder group; the next group's
                    // creation steps set the 45000 storage timeout again.
                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                }
            }
        }

        /// <summary>
        /// Asks the driver to create a folder from the location's name and address fields, sending
        /// 0xfffffffe as the folder number, and returns the raw driver code; the new number comes
        /// back through uFldId, and the caller checks both. Virtual, so derived storages can
        /// replace the creation.
        /// </summary>
        protected virtual int CreateFolder(string strFolderName, ref uint uFldId, LocationDescr loc)
        {
            FOLDERINFO folderToCreate = GetFolderFromLocation(loc);
            folderToCreate.dwFolderNr = 0xfffffffe;

            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Creating folder " + strFolderName);
            int r = DriverObbera350_2010.OBBERA350SPI_GetCreateFolder(m_settings.DeviceID, folderToCreate, ref uFldId);
            return r;
        }

        /// <summary>
        /// Builds the measplace from loc, stamps it with the given application and target folder,
        /// creates it under the 45000 storage timeout and returns the new number. That number is
        /// written into newmp before SetEquipmentExtraData, so the extras go to the measplace just
        /// created.
        /// </summary>
        protected virtual uint PrepareAndCreateMeasPlace(E_APPLICATION app, uint uFldId, LocationDescr loc)
        {
            uint newmpId = 0;
            MEASPLACEINFO newmp = GetMeasPlaceFromLocation(loc);
            newmp.stMeasPlaceHeader.eApplication = app;
            newmp.stMeasPlaceHeader.dwFolderNr = uFldId;

            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Creating measplace " + loc.strLocation);
            SetStorageTimeOut();
            newmpId = CreateMeasPlace(newmp);

            newmp.stMeasPlaceHeader.dwMeasPlaceNr = newmpId;

            SetEquipmentExtraData(loc, newmp);

            return newmpId;
        }

        /// <summary>
        /// Overwrites folder uFldId with loc's name and address fields under a 5000 timeout; the
        /// timeout is not reset here, LoadLocations does that after the group.
        /// </summary>
        protected virtual void SetFolder(uint uFldId, LocationDescr loc)
        {
            FOLDERINFO locFolderInfo = GetFolderFromLocation(loc);
            locFolderInfo.dwFolderNr = uFldId;
            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
            int r = DriverObbera350_2010.OBBERA350SPI_SetFolder(m_settings.DeviceID, locFolderInfo);
            Helper2010.HandleError(r, "SetFolder", m_settings.Device);
        }

        /// <summary>
        ///     Assumes lock, mode setting and exception handling by the caller
        /// </summary>
        internal uint CreateMeasPlace(MEASPLACEINFO measPlace)
        {
            // 0 is only a starting value that the driver replaces. Even with a success code, a
            // returned number of 0xFFFFFFFF or 0xFFFFFFFE is reported as a failed creation, with
            // the number shown in hexadecimal.
            uint newMeasPlaceNr = 0;
            int r = DriverObbera350_2010.OBBERA350SPI_GetCreateMeasPlace(m_settings.DeviceID, measPlace, ref newMeasPlaceNr);
            Helper2010.HandleError(r, "GetCreateMeasPlace", m_settings.Device);

            if (newMeasPlaceNr == uint.MaxValue || newMeasPlaceNr == 0xfffffffe)
            {
                m_settings.Device.ThrowError(DeviceError.OBBERA_CEATION_FAILED, "create measplace returned " + newMeasPlaceNr.ToString("X") + " as new measplace number");
            }

            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Created measplace #" + newMeasPlaceNr);
            return newMeasPlaceNr;
        }

        /// <summary>
        /// Sets the driver timeout used for storage walks and writes to 45 × 1000 = 45000; callers
        /// set it back to 0 when they are done.
        /// </summary>
        protected void SetStorageTimeOut()
        {
            uint secs = 45;

            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, secs * 1000);
        }

        /// <summary>
        /// Copies folder name, contact name and address from a location into a FOLDERINFO; the
        /// folder number stays at its default and each caller sets it.
        /// </summary>
        protected FOLDERINFO GetFolderFromLocation(LocationDescr location)
        {
            var result = new FOLDERINFO();
            result.ecFolderName = location.strFolder;
            result.ecContactName = location.strName;
            result.ecCity = location.strCity;
            result.ecZIPCode = location.strZIP;
            result.ecStreet = location.strRoad;
            return result;
        }

        /// <summary>
        /// Converts a location into the driver's MEASPLACEINFO, the reverse of
        /// GetLocationDescrFromMeasPlace: lengths in meters, temperatures in degrees Celsius and
        /// pressure in hectopascals become device values through UnitConverter3502010, with the
        /// device's default measplace as template for unit and exponent. Values the location does
        /// not supply are sent as NaN, and the folder and measplace numbers stay at their defaults
        /// for the caller to fill in.
        /// </summary>
        protected MEASPLACEINFO GetMeasPlaceFromLocation(LocationDescr location)
        {
            Demand.That(location, "location").IsNotNull();
            MEASPLACEINFO result = new MEASPLACEINFO();

            // Fuel can be entered as string (fuel name) or number (fuelID)/
            // As number, it has to be parsable and NOT just fuel number in list
            if (location.Fuel != null && !location.Fuel.Equals(string.Empty))
            {
                // With no fuel given, fuelID keeps its default. Otherwise the 324 type always gets
                // 104, while other types take the string as a number when it parses ("12" gives
                // 12) and else look the name up in m_settings.Fuel; a result of 0 becomes 0xFFFF,
                // and the ushort cast keeps only the low 16 bits of larger numbers.
                if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA324_2010)
                    result.stMeasParams.fuelID = 104; //hardcoded for 324 legacy instruction
                else
                {
                    int iFuelNr;
                    if (int.TryParse(location.Fuel, out iFuelNr))
                        result.stMeasParams.fuelID = (ushort)iFuelNr;
                    else
                        result.stMeasParams.fuelID = (ushort)m_settings.Fuel.GetNumber(location.Fuel);

                    if (result.stMeasParams.fuelID == 0)
                        result.stMeasParams.fuelID = 0x0ffff; // default value if not found
                }
            }

            // The application is copied only when the runtime type is exactly LocationDescr2010,
            // so subclasses are left out; PrepareAndCreateMeasPlace overwrites it for new
            // measplaces anyway.
            if (location.GetType() == typeof(LocationDescr2010))
                result.stMeasPlaceHeader.eApplication = ((LocationDescr2010)location).MeasPlace.stMeasPlaceHeader.eApplication;

            result.stMeasPlaceHeader.ecName = location.strLocation;
            var converter = new UnitConverter3502010(m_settings);

            result.stDimensions.byTubeType = (byte)location.CrossSectionType;

            // Cross-section type 3 stores an area in tVal1, type 2 stores two lengths in tVal1 and
            // tVal2, and any other type stores a single length in tVal1.
            if (location.CrossSectionType == 3) // square
            {
                // For an area, the template's unit is replaced by the base area unit the driver
                // reports, so the area is converted into that unit.
                TMEASVALUE valToGuess = GetDefaultMeasPlace().stDimensions.tVal2;
                DriverObbera350_2010.OBBERA350SPI_GetPhysvalBaseunitsInfo(m_settings.DeviceID,
                                                                        SystemUnitType.SI_TYPE_AREA,
                                                                        ref valToGuess.wUnit);
                result.stDimensions.tVal1 = converter.GetCustomArea(location.CrossDimA, valToGuess);
            }
            else
            {
                result.stDimensions.tVal1 = converter.GetCustomLength(location.CrossDimA,
                                                                      GetDefaultMeasPlace().stDimensions.tVal1);
                if (location.CrossSectionType == 2) // rectangular
                    result.stDimensions.tVal2 = converter.GetCustomLength(location.CrossDimB,
                                                                          GetDefaultMeasPlace().stDimensions.tVal1);
            }

            // An offset factor of 0 or less means "not set" and is stored as NaN;
            // GetLocationDescrFromMeasPlace maps NaN back to -1, so -1 survives a round trip while
            // 0 comes back as -1.
            if (location.OffsetFactor > 0)
                result.stMeasParams.fKFactor = location.OffsetFactor;
            else
                result.stMeasParams.fKFactor = float.NaN;

            // use rhombus values as default
            result.stMeasParams.tPitotTubeFactor.Value.fValue = location.PitotFactor;
            result.stMeasParams.tPitotTubeFactor.byExp = GetDefaultMeasPlace().stMeasParams.tPitotTubeFactor.byExp;
            result.stMeasParams.tPitotTubeFactor.wUnit = 99; // coefficient, system independent
            result.stMeasParams.tVLTemp = converter.GetCustomTemperature(location.TempAmbAir,
                                                                         GetDefaultMeasPlace().stMeasParams.tVLTemp);
            result.stMeasParams.tVLHumidity.Value.fValue = location.HumAmbAir;
            result.stMeasParams.tVLHumidity.wUnit = 4; //humidity measurement unit
            result.stMeasParams.tVLHumidity.byExp = GetDefaultMeasPlace().stMeasParams.tVLHumidity.byExp;
            result.stMeasParams.tVLDewPoint = converter.GetCustomTemperature(location.DewpAmbAir,
                                                                             GetDefaultMeasPlace().stMeasParams.
                                                                                 tVLDewPoint);
            result.stMeasParams.tPressureAbs = converter.GetCustomPressure(location.AbsPressure,
                                                                           GetDefaultMeasPlace().stMeasParams.
                                                                               tPressureAbs);
            float emptyFloat = float.NaN; // empty

            // use default values && NaN where necessary
            result.stMeasParams.tPressureBarom.wUnit = result.stMeasParams.tPressureAbs.wUnit;
            result.stMeasParams.tPressureBarom.Value.fValue = emptyFloat;
            result.stMeasParams.tPressureDiff.wUnit = result.stMeasParams.tPressureAbs.wUnit;
            result.stMeasParams.tPressureDiff.Value.fValue = emptyFloat;
            result.stMeasParams.tAltitude = converter.GetCustomLength(emptyFloat,
                                                                      GetDefaultMeasPlace().stMeasParams.tAltitude);

            return result;
        }

        /// <summary>
        /// Fetches the device's default measplace once, with timeout 0, and returns the stored copy
        /// afterwards until Reset clears m_defaultMeasPlaceCacheIsGood.
        /// </summary>
        protected virtual MEASPLACEINFO GetDefaultMeasPlace()
        {
            if (!m_defaultMeasPlaceCacheIsGood)
            {
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                DriverObbera350_2010.OBBERA350SPI_GetDefaultMeasPlace(m_settings.DeviceID, ref m_defaultMeasPlace);
                m_defaultMeasPlaceCacheIsGood = true;
            }

            return m_defaultMeasPlace;
        }

        /// <summary>
        /// Builds a LocationDescr2010 from driver folder and measplace records: dimensions in
        /// meters or square meters, temperatures in degrees Celsius, pressure in hectopascals, with
        /// the raw records kept in Folder and MeasPlace and the current CAN id attached. A 330 from
        /// firmware 2.5 on also has its French extras read, and the 324 type its counter number,
        /// each with one more driver call per measplace.
        /// </summary>
        protected virtual LocationDescr2010 GetLocationDescrFromMeasPlace(FOLDERINFO folderInfo,
                                                                  MEASPLACEINFO measPlaceInfo)
        {
            LocationDescr2010 result = new LocationDescr2010();
            result.Folder = folderInfo;
            result.MeasPlace = measPlaceInfo;
            result.CanID = m_settings.CanID;

            result.strFolder = folderInfo.ecFolderName;
            result.strLocation = measPlaceInfo.stMeasPlaceHeader.ecName;
            result.strName = folderInfo.ecContactName;
            result.strRoad = folderInfo.ecStreet;
            result.strZIP = folderInfo.ecZIPCode;
            result.strCity = folderInfo.ecCity;
            result.CrossSectionType = measPlaceInfo.stDimensions.byTubeType;
            var converter = new UnitConverter3502010(m_settings);

            // Type 3 holds an area in tVal1 and no second dimension; type 2 holds two lengths; any
            // other type holds one length and gets CrossDimB 0.
            if (result.CrossSectionType == 3) // square
            {
                result.CrossDimA = converter.GetSquareMeterValue(measPlaceInfo.stDimensions.tVal1);
                result.CrossDimB = 0;
            }
            else
            {
                result.CrossDimA = converter.GetMeterValue(measPlaceInfo.stDimensions.tVal1);
                if (result.CrossSectionType == 2) // rectangular
                    result.CrossDimB = converter.GetMeterValue(measPlaceInfo.stDimensions.tVal2);
                else
                    result.CrossDimB = 0;
            }

            result.OffsetFactor = measPlaceInfo.stMeasParams.fKFactor;
            if (float.IsNaN(result.OffsetFactor))
                result.OffsetFactor = -1;

            result.PitotFactor = measPlaceInfo.stMeasParams.tPitotTubeFactor.Value.fValue;
            result.TempAmbAir = converter.GetCelsiusValue(measPlaceInfo.stMeasParams.tVLTemp);
            result.DewpAmbAir = converter.GetCelsiusValue(measPlaceInfo.stMeasParams.tVLDewPoint);
            result.HumAmbAir = measPlaceInfo.stMeasParams.tVLHumidity.Value.fValue;
            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA324_2010)
                //hardcoded result = 920mbar to avoid legacy firmware cartesian difference calculation oddities regarding pressure unit for absolut pressure of -1 * 1000mbar
                result.AbsPressure = 920; 
            else
                result.AbsPressure = converter.GetHectoPascalValue(measPlaceInfo.stMeasParams.tPressureAbs);

            result.Altitude = converter.GetMeterValue(measPlaceInfo.stMeasParams.tAltitude);

            // Both the raw fuel id and its translated name are kept, so a fuel that has no name
            // can still be identified by number.
            result.usFuelId = measPlaceInfo.stMeasParams.fuelID;
            //fuel id is an enum: a zero (unset id) will return an empty string or throw an exception if it was an invalid id
            result.Fuel = m_settings.Fuel.TranslateFuel(measPlaceInfo.stMeasParams.fuelID, false);

            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA330_2010)
            {
                bool isFW25orBigger = ((Obbera330_2010)m_settings.Device).IsFirmwareVersionEqualToOrGreaterThan(2, 5);
                if (isFW25orBigger)
                {
                    MEASPLACEPOS measPlacePosToGet = new MEASPLACEPOS();
                    measPlacePosToGet.dwFolderNr = measPlaceInfo.stMeasPlaceHeader.dwFolderNr;
                    measPlacePosToGet.dwMeasPlaceNr = measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr;
                    DP_MEASPLACE_EXTRAS_FRENCH frenchMeasPlaceExtras = new DP_MEASPLACE_EXTRAS_FRENCH();
                    int r = DriverObbera350_2010.OBBERA350SPI_GetMeasplaceFrenchExtras(m_settings.DeviceID,
                                                                                                 measPlacePosToGet,
                                                                                                 ref frenchMeasPlaceExtras);
                    Helper2010.HandleError(r, "GetMeasplaceFrenchExtras", m_settings.Device);

                    AddMeasPlaceExtrasFrenchToLocationDescr(result,
                                                            frenchMeasPlaceExtras.stFrenchMeasPlaceDataExtras);
                }
            }

            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA324_2010)
            {
                DP_MEASPLACE_EXTRAS_EQUIP_NEW equipmentData = GetEquipmentExtraData(measPlaceInfo);
                result.TelltaleNumber = equipmentData.stEquipmentDataExtras.ecCounterNr;
                m_settings.Device.OnLogMessage(LogType.INFO, 0, "retrieved telltale number " + equipmentData.stEquipmentDataExtras.ecCounterNr);
            }

            return result;
        }

        /// <summary>
        /// Copies the French extras record into a location. BoilerPower is set only for a positive
        /// power, formatted with one decimal in the current culture, so 24.5 becomes "24.5" or
        /// "24,5"; otherwise the location's existing value stays.
        /// </summary>
        protected static void AddMeasPlaceExtrasFrenchToLocationDescr(LocationDescr2010 locDesc, TPROTOEXTRA_FRENCH_MPL stFrenchMeasPlaceDataExtras)
        {
            //injector type
            locDesc.InjectorType = stFrenchMeasPlaceDataExtras.ecInjectorType;
            locDesc.BoilerType = (BoilerType)stFrenchMeasPlaceDataExtras.byBoilerType;
            locDesc.SmokeOutletType = (SmokeOutletType)stFrenchMeasPlaceDataExtras.bySmokeOutletType;
            //float fPower
            if (stFrenchMeasPlaceDataExtras.fPower > 0)
                //a value of zero ignored is a good indicator for an invalid float value read from the device
                locDesc.BoilerPower = stFrenchMeasPlaceDataExtras.fPower.ToString("F1", System.Globalization.NumberFormatInfo.CurrentInfo);

            locDesc.AdditionalData1 = stFrenchMeasPlaceDataExtras.byAdditionalData1;
            locDesc.AdditionalData2 = stFrenchMeasPlaceDataExtras.byAdditionalData2;
            locDesc.AdditionalData3 = stFrenchMeasPlaceDataExtras.byAdditionalData3;
            locDesc.AdditionalData4 = stFrenchMeasPlaceDataExtras.byAdditionalData4;
            locDesc.AdditionalData5 = stFrenchMeasPlaceDataExtras.byAdditionalData5;
            locDesc.AdditionalData6 = stFrenchMeasPlaceDataExtras.byAdditionalData6;

            locDesc.BoilerBrand = stFrenchMeasPlaceDataExtras.ecBoilerBrand;
            locDesc.BoilerModel = stFrenchMeasPlaceDataExtras.ecBoilerModel;
            locDesc.BurnerBrand = stFrenchMeasPlaceDataExtras.ecBurnerBrand;
            locDesc.BurnerModel = stFrenchMeasPlaceDataExtras.ecBurnerModel;
            locDesc.BoilerSerialNo = stFrenchMeasPlaceDataExtras.ecSerialNumber;

            //dates: driver interface is supposed to return 0 for day AND month AND 2156 for year if the dates aren't valid
            //create proper c# dates here and add to the location or get exceptions
            try
            {
                // new DateTime throws for impossible dates such as day 0 or month 0; each date is
                // converted on its own, and a failure leaves that property unchanged while the
                // other dates are still set.
                TDATE tdate = stFrenchMeasPlaceDataExtras.tStartUpBoiler;
                locDesc.StartUpBoiler = new DateTime(tdate.wYear, tdate.byMonth, tdate.byDay);
            }
            catch { }

            try
            {
                TDATE tdate = stFrenchMeasPlaceDataExtras.tStartUpBurner;
                locDesc.StartUpBurner = new DateTime(tdate.wYear, tdate.byMonth, tdate.byDay);
            }
            catch { }

            try
            {
                TDATE tdate = stFrenchMeasPlaceDataExtras.tLastService;
                locDesc.LastService = new DateTime(tdate.wYear, tdate.byMonth, tdate.byDay);
            }
            catch { }

            try
            {
                TDATE tdate = stFrenchMeasPlaceDataExtras.tLastChimneyVisit;
                locDesc.LastChimneyVisit = new DateTime(tdate.wYear, tdate.byMonth, tdate.byDay);
            }
            catch { }
        }

        /// <summary>
        /// Reads the equipment extras at measPlaceInfo's folder and measplace numbers: in the new
        /// layout when the longer-counter flag is on and firmware is at least 1.20, otherwise in
        /// the old layout copied field by field into the new one. Callers therefore always work
        /// with the new layout.
        /// </summary>
        private DP_MEASPLACE_EXTRAS_EQUIP_NEW GetEquipmentExtraData(MEASPLACEINFO measPlaceInfo)
        {
            MEASPLACEPOS measPlacePosToGet = new MEASPLACEPOS();
            measPlacePosToGet.dwFolderNr = measPlaceInfo.stMeasPlaceHeader.dwFolderNr;
            measPlacePosToGet.dwMeasPlaceNr = measPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr;

            DP_MEASPLACE_EXTRAS_EQUIP_NEW equipmentData = new DP_MEASPLACE_EXTRAS_EQUIP_NEW();

            if (T324_WITH_LONGER_COUNTERS_AVAILABLE && Helper2010.IsFirmwareVersionEqualOrGreaterThan(1, 20, m_settings.FirmwareVersion))
            {
                int r = DriverObbera350_2010.OBBERA350SPI_GetMeasplaceEquipmentExtrasNew(m_settings.DeviceID,
                                                                    measPlacePosToGet,
                                                                    ref equipmentData);
                Helper2010.HandleError(r, "GetMeasplaceEquipmentExtrasNew", m_settings.Device);
            }

            else
            {
                DP_MEASPLACE_EXTRAS_EQUIPMENT equipmentDataOLD = new DP_MEASPLACE_EXTRAS_EQUIPMENT();
                int r = DriverObbera350_2010.OBBERA350SPI_GetMeasplaceEquipmentExtras(m_settings.DeviceID, measPlacePosToGet,
                                                                    ref equipmentDataOLD);
                Helper2010.HandleError(r, "GetMeasplaceEquipmentExtras", m_settings.Device);

                equipmentData.dwFolderNr = equipmentDataOLD.dwFolderNr;
                equipmentData.dwMeasPlaceNr = equipmentDataOLD.dwMeasPlaceNr;
                equipmentData.stEquipmentDataExtras.ecCounterNr = equipmentDataOLD.stEquipmentDataExtras.ecCounterNr;
                equipmentData.stEquipmentDataExtras.ecName = equipmentDataOLD.stEquipmentDataExtras.ecName;
                equipmentData.stEquipmentDataExtras.tMeasExtra = equipmentDataOLD.stEquipmentDataExtras.tMeasExtra;
               
            }
            return equipmentData;
        }



        #endregion
        #region Protocol

        /// <summary>
        /// Groups locations by exact folder string, which the caller has already upper-cased,
        /// keeping array order within each group; e.g. [A/1, B/1, A/2] gives A with [A/1, A/2] and
        /// B with [B/1].
        /// </summary>
        private IDictionary<string, IList<LocationDescr>> SortLocationsByFolder(LocationDescr[] locations)
        {
            IDictionary<string, IList<LocationDescr>> result = new Dictionary<string, IList<LocationDescr>>(0);
            for (int i = 0; i < locations.Length; i++)
            {
                if (!result.Keys.Contains(locations[i].strFolder))
                    result.Add(locations[i].strFolder, new List<LocationDescr>());

                result[locations[i].strFolder].Add(locations[i]);
            }

            return result;
        }

        /// <summary>
        /// Downloads protocol data from Obbera-Device.
        /// </summary>
        public string ReadProtocol(Protocol protocol)
        {
            Demand.That(protocol, "procotol").IsNotNull();
            m_settings.CheckConnection();

            lock (m_settings.Device)
            {
                // 8000 covers the header and extra-data reads; each data slice below sets its own
                // larger timeout, and 0 is restored before returning.
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 8000);

                m_settings.CanID = protocol.CanID; //setup access for correct box

                // GetProtPosInfo needs the ID created by GetProtocolHeaders and selects the stored
                // box when the protocol came from one, so it must run before any read by position.
                ProtPosInfo selectableProtocolInfo = GetProtPosInfo(protocol);
                FILEPOSINFOEXTRA fpe = new FILEPOSINFOEXTRA();
                fpe.stFilePosInfo = selectableProtocolInfo.FilePos;

                // This overload reads the header directly by position through GetProtocolHeader
                // rather than through the FIRST/NEXT enumeration.
                TMEMPROT protocolHeader = TryGetTMemProt(fpe);

                ExtraData extraData = new ExtraData(m_settings);
                extraData.ExtractAll(fpe, protocolHeader);

                Dictionary<string, string> extraValues = extraData.ToDictionary(protocol, protocolHeader, GetSerialNumberForProtocol(selectableProtocolInfo), m_configuration.IsMaritime);

                DateTime startTime = Helper2010.DateTimeFromFileTime(protocolHeader.StartTime);
                DateTime endTime = Helper2010.DateTimeFromFileTime(protocolHeader.EndTime);
                // Equal start and end times mark a spot measurement: its rows are all stamped with
                // the start time instead of a timestamp from each row.
                bool spotMeasurement = (startTime == endTime);
                bool completeMeanValueMeasurement = Channels.IsCompleteMeanValueMeasurement(protocolHeader);

                m_settings.Device.OnLogMessage(LogType.DEBUG, 0,
                                               "reading protocol of " + startTime);

                // Only a 330 below firmware 1.7 lacks a timestamp per row; such protocols are read
                // in one call with the old function.
                bool hasTimestampPerRow = (m_settings.DeviceType != E_DEVICE_TYPE.OBBERA330_2010) ||
                    ((Obbera330_2010)m_settings.Device).IsFirmwareVersionEqualToOrGreaterThan(1, 7);


                byte numberOfChannels = protocolHeader.byNumChannels;
                uint numberOfReadings = protocolHeader.dwNumVal;
                XmlProtocol result = new XmlProtocol(GetDeviceName(protocolHeader), startTime, endTime,
                                                         extraValues);

                // A protocol with no channels or no rows has no value table; whatever it holds
                // comes from the extra data's additional values.
                if (numberOfChannels > 0 && numberOfReadings > 0)
                {
                    // Channels is built from the header and the position and gets result by
                    // reference; the loop below relies on it for column mapping, dilution handling
                    // and timestamps.
                    Channels channels = new Channels(protocolHeader, fpe, ref result, m_settings, m_configuration.IsMaritime);

                    if (numberOfReadings > 0)
                    {
                        int rowWidth = numberOfChannels * Marshal.SizeOf(typeof(float));
                        long measurementsToRead = numberOfReadings;
                        // Rows are read in slices of PROTOCOL_SLICE_SIZE; the recalculation at the
                        // end of the loop makes the last slice absorb a remainder smaller than one
                        // slice.
                        uint sliceSize = (uint)Math.Min(measurementsToRead, Constants350.PROTOCOL_SLICE_SIZE);
                        
                        //for old firmware: read all
                        if (!hasTimestampPerRow)
                            sliceSize = numberOfReadings;

                        while (sliceSize > 0)
                        {
                            // Buffer bytes are rows × channels × 4, e.g. 100 rows of 6 channels
                            // take 2400 bytes; the buffer is zero-filled before the read.
                            int bufferSize = (int)sliceSize * numberOfChannels * Marshal.SizeOf(typeof(float));

                            IntPtr buf = Marshal.AllocHGlobal(bufferSize);
                            for (int j = 0; j < bufferSize; j++)
                                Marshal.WriteByte(buf, j, 0);

                            // The timeout grows with the slice: 100 rows give 100 × 100 + 2000 =
                            // 12000, and the call below raises the margin to 4000.
                            DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID,
                                                                            (uint)(sliceSize * 100 + 2000));

                            m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);

                            if (!hasTimestampPerRow) // for old firmware call old function
                            {
                                int r = DriverObbera350_2010.OBBERA350SPI_GetProtocolMeasVals(m_settings.DeviceID, fpe.stFilePosInfo, buf, (uint)bufferSize);
                                Helper2010.HandleError(r, "GetProtocolMeasVals", m_settings.Device);
                            }
                            else
                            {
                                TMEASVALSREAD proRead = new TMEASVALSREAD();
                                proRead.dwStepSize = 1;
                                proRead.dwNumMeasurements = sliceSize;
                                // dwOffset is the number of rows already read, e.g. 100 after the
                                // first 100-row slice of a 250-row protocol.
                                proRead.dwOffset = (uint)(numberOfReadings - measurementsToRead);
                                proRead.tFilePosInfo = fpe.stFilePosInfo;
                                m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Reading " + proRead.dwNumMeasurements + " lines of " + numberOfReadings + " starting at " + proRead.dwOffset);

                                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, (uint)(sliceSize * 100 + 4000));
                                // The size is given as bufferSize / 4, the count of 4-byte values,
                                // while the old function above receives the size in bytes.
                                int r = DriverObbera350_2010.OBBERA350SPI_GetProtocolMeasValsSpecial(m_settings.DeviceID, proRead,
                                                                                        buf, ((uint)bufferSize) / 4);
                                //retry twice on ethernet box (can be very slow..)
                                if (m_settings.HasAnalogBox && r < 0)
                                {
                                    m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "failed, re-trying");
                                    m_settings.Device.IsAlive();
                                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, (uint)(sliceSize * 100 + 4000));
                                    r = DriverObbera350_2010.OBBERA350SPI_GetProtocolMeasValsSpecial(m_settings.DeviceID, proRead,
                                                                                        buf, ((uint)bufferSize) / 4);
                                    if (r < 0)
                                    {
                                        m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "failed, re-trying again");
                                        m_settings.Device.IsAlive();
                                        DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, (uint)(sliceSize * 100 + 4000));
                                        r = DriverObbera350_2010.OBBERA350SPI_GetProtocolMeasValsSpecial(m_settings.DeviceID, proRead,
                                                                                        buf, ((uint)bufferSize) / 4);
                                    }
                                }
                                Helper2010.HandleError(r, "GetProtocolMeasValsSpecial", m_settings.Device);

                                m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
                                m_settings.CanID = protocol.CanID; //after this operation it seemed to reset but protocolHeader may come from a different instrument!
                            }

                            for (int i = 0; i < sliceSize; i++)
                            {
                                // Rows lie rowWidth = channels × 4 bytes apart. The same bytes are
                                // copied twice, as floats and as 32-bit integers, so
                                // ConvertValueToString can use both the float value and its raw
                                // bit pattern.
                                IntPtr rowPtr = new IntPtr(buf.ToInt64() + (i * rowWidth));
                                float[] floatValues = new float[numberOfChannels];
                                int[] rawValues = new int[numberOfChannels];
                                Marshal.Copy(rowPtr, floatValues, 0, numberOfChannels);
                                Marshal.Copy(rowPtr, rawValues, 0, numberOfChannels);

                                string[] strRow = new string[channels.Count];
                                // Dilution state is updated from the whole row before any column
                                // is formatted, so dilution columns and GetAreDiluted reflect this
                                // row.
                                channels.UpdateDilutionBools(floatValues);

                                for (int j = 0; j < numberOfChannels; j++)
                                {
                                    string strVN;
                                    // Columns that Channels does not contain are skipped; a
                                    // value's output position is the channel's iIndex, not the raw
                                    // column number.
                                    if (channels.ContainsColumn(j))
                                    {
                                        if (channels.IsDilutionFactorColumn(j))
                                        {
                                            strVN = channels.GetDilutionFactor(floatValues);
                                        }
                                        else
                                        {
                                            ProtocolChannel channelEasy = channels.GetChannel(j);
                                            // Float channels are formatted with the invariant
                                            // culture and also collected through AddValue; other
                                            // channels are formatted by NoFloat.
                                            if (channelEasy.bIsFloat)
                                            {
                                                strVN = m_settings.Device.ConvertValueToString(floatValues[j],
                                                                                               rawValues[j],
                                                                                               channelEasy.byExponent,
                                                                                               CultureInfo.InvariantCulture.NumberFormat);
                                                // all logged floats have to be checked against border values by the user, or it will fail

                                                channelEasy.AddValue(floatValues[j]);
                                            }
                                            else
                                                strVN = GetNoFloatValue(floatValues, j, channelEasy);
                                        }
                                        strRow[channels.GetChannel(j).iIndex] = strVN;
                                    }
                                }

                                if (spotMeasurement)
                                {
                                    m_settings.Device.OnLogMessage(LogType.INFO, 0, "spot measurement with start == end");
                                    result.AddValues(startTime, strRow, channels.GetAreDiluted());
                                }
                                else
                                {
                                    // Rows of non-spot measurements take their timestamp from the
                                    // row itself; for complete mean-value measurements the row's
                                    // end time, start time and its 1-based position within the
                                    // current slice go to AddValuesMean.
                                    DateTime timeStamp = channels.GetTimeStampValue(rowWidth, buf, i);
                                    if (!completeMeanValueMeasurement)
                                        result.AddValues(timeStamp, strRow, channels.GetAreDiluted());
                                    else
                                    {
                                        DateTime endTimeStamp = channels.GetEndTimeValue(rowWidth, buf, i);
                                        result.AddValuesMean(endTimeStamp, timeStamp, i + 1, strRow, channels.GetAreDiluted());
                                    }
                                }
                            }

                            Marshal.FreeHGlobal(buf);
                            // Progress is the share of rows read so far in percent, e.g. 100 of
                            // 250 rows gives 40.
                            measurementsToRead -= sliceSize;
                            var percentRead = (((float)(numberOfReadings - measurementsToRead)) / (numberOfReadings) * 100);
                            ProgressEventArgs pea = new ProgressEventArgs((int)percentRead);
                            m_settings.Device.OnProgress(this, pea);

                            sliceSize = (uint)Math.Min(measurementsToRead, Constants350.PROTOCOL_SLICE_SIZE);
                            // Trace with slice size 100 and 250 rows: the second slice is min(150,
                            // 100) = 100, but since 150 − 100 = 50 < 100 it becomes 150, and the
                            // next pass computes 0 and ends the loop. With fewer rows than one
                            // slice, e.g. 40, a single slice of 40 is read; on old firmware the
                            // one slice covers all rows, so the loop also ends after it.
                            if (measurementsToRead - sliceSize < Constants350.PROTOCOL_SLICE_SIZE)
                                sliceSize = (uint)measurementsToRead;
                        }
                    }
                }
                else if(extraData.HasAdditionalValues)
                {
                    //online/offline (?), "Stoppuhr",...
                    extraData.AddAdditionalValues(result);
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);

                return result.FinalizeString();
            }
        }

        /// <summary>
        /// Appends a fixed suffix to the device name for the particle and particle test measurement
        /// types; all other types keep the name unchanged.
        /// </summary>
        private string GetDeviceName(TMEMPROT protHeader)
        {
            string result = m_settings.Device.Name;
            switch ((E_MEAS_TYPE)protHeader.bySubProtType)
            {
                case E_MEAS_TYPE.MEAS_PROG_PARTICLE:
                case E_MEAS_TYPE.MEAS_PROG_PARTICLE_TEST:
                    result += " + obbera 380";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Converts a double number to a string without heading/trailing zeroes or periods but with included digits after the decimal point.
        /// The string represents the converted double number.
        /// </summary>
        private string GetNoFloatValue(float[] floats, int iCol, ProtocolChannel channelEasy)
        {
            // The channel's exponent and identifier are packed with the raw float into a
            // TVIEWVALUE, so NoFloat can format the value for the current device type.
            TMEASVALUE tMeasVal = new TMEASVALUE();
            tMeasVal.byExp = channelEasy.byExponent;
            tMeasVal.Value.fValue = floats[iCol];

            TVIEWVALUE resultView = new TVIEWVALUE();
            resultView.tMeasValue = tMeasVal;
            resultView.tChannelInfo.dwIdent = (uint)channelEasy.dwIdent;
            var result = new NoFloat(resultView, m_settings.DeviceType);
            return result.ToString();
        }

        /// <summary>
        /// Reads a protocol header directly by file position, without setting the storage timeout
        /// as the enumerating overload does. With an analog box a negative result leads to IsAlive
        /// and one repeated call; the last code goes to HandleError, and the channel and row counts
        /// are logged.
        /// </summary>
        internal TMEMPROT TryGetTMemProt(FILEPOSINFOEXTRA fpe)
        {
            TMEMPROT prot = new TMEMPROT();
            int r = DriverObbera350_2010.OBBERA350SPI_GetProtocolHeader(m_settings.DeviceID, fpe.stFilePosInfo,
                                                           ref prot);

            if (m_settings.HasAnalogBox && r < 0)
            {
                m_settings.Device.OnLogMessage(LogType.ERR, 0, "get prot header failed with first attempt. retrying");
                m_settings.Device.IsAlive();
                r = DriverObbera350_2010.OBBERA350SPI_GetProtocolHeader(m_settings.DeviceID, fpe.stFilePosInfo,
                                                           ref prot);
                if (r < 0)
                {
                    m_settings.Device.OnLogMessage(LogType.ERR, 0, "get prot header failed with second attempt. retrying");
                    m_settings.Device.IsAlive();
                }                                             
            }

            Helper2010.HandleError(r, "GetProtocolData", m_settings.Device);
            m_settings.Device.OnLogMessage(LogType.INFO, 0, "Channels " + prot.byNumChannels + ",Rows " + (int)prot.dwNumVal);
            return prot;
        }

        /// <summary>
        /// Chooses the serial number written into the protocol's extra values: by default the
        /// device serial; on the 350 type the actual serial followed by the CAN id, e.g. "X (3)";
        /// for a protocol from a stored box, that box's formatted serial, with its CAN id in
        /// parentheses when GetCanIdFromSerialNumber returns a positive id.
        /// </summary>
        private string GetSerialNumberForProtocol(ProtPosInfo protPos)
        {
            string strSerialNo = m_settings.Device.SerialNumber;
            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA350_2010) // is alwaysActual
            {
                Obbera350_2010 t350 = (Obbera350_2010)m_settings.Device;
                strSerialNo = t350.ActualSerialNumber + " (" + m_settings.CanID + ")";
            }

            if (protPos.IsFromStoredBox)
            {
                strSerialNo = m_settings.Device.FormatSerialNumber(protPos.uSerialNumberStoredBox);
                int iCanIdFromProt = m_settings.GetCanIdFromSerialNumber(strSerialNo);
                if (iCanIdFromProt > 0)
                {
                    strSerialNo = strSerialNo + " (" + iCanIdFromProt + ")";
                }
            }

            return strSerialNo;
        }

        /// <summary>
        /// Recovers the file position that GetProtocolHeaders stored in protocol.ID and, for
        /// protocols from a stored box, selects that box on the device. An ID of another type
        /// raises InvalidCastException, which is logged and reported as an internal error.
        /// </summary>
        private ProtPosInfo GetProtPosInfo(Protocol protocol)
        {
            ProtPosInfo selectableProtocolInfo = new ProtPosInfo();

            try
            {
                selectableProtocolInfo = (ProtPosInfo)protocol.ID;
                if (selectableProtocolInfo.IsFromStoredBox)
                {
                        int r = DriverObbera350_2010.OBBERA350SPI_SetSelectedStoredBox(m_settings.DeviceID,
                                                                        selectableProtocolInfo.uSerialNumberStoredBox);
                        Helper2010.HandleError(r, "SetSelectedStoredBox", m_settings.Device);
                }

            }
            catch (InvalidCastException)
            {
                m_settings.Device.OnLogMessage(LogType.ERR, 0,
                                               "this protocol header was not read via this.Protocols");
                m_settings.Device.ThrowError(DeviceError.ELNOREX_INTERNAL_ERROR);
            }

            return selectableProtocolInfo;
        }

        /// <summary>
        ///     gets the folder id by looking for the folder name in the storage.
        ///     #returns 0xffffffff if not found (searching is done on CachedLocations if possible)
        /// </summary>
        public uint GetFolderID(string strFolderName)
        {
            uint result = uint.MaxValue;

            //need to update cache?
            if ((m_locations.ContainsKey(m_settings.CanID)) && (m_locations[m_settings.CanID].Count > 0))
            {
                // Cached folder names and the search name are both compared in upper case.
                foreach (LocationDescr2010 s in m_locations[m_settings.CanID])
                    if (s.strFolder.ToUpperInvariant() == strFolderName.ToUpperInvariant())
                    {
                        result = s.Folder.dwFolderNr;
                        break;
                    }
            }
            else
            {
                // With no cached entries for this box, the folders are read from the device and
                // each stored name is compared, as it is, with the upper-cased search name.
                foreach (FOLDERINFO folder in GetAllFolders())
                {
                    if (folder.ecFolderName == strFolderName.ToUpperInvariant())
                    {
                        result = folder.dwFolderNr;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes measplaces given as backslash-separated paths; every path must be non-empty and
        /// contain a backslash, and the array is sorted with the invariant comparer first. On the
        /// 355 type each path selects its stored box and is deleted on its own, with an active
        /// position of all uint.MaxValue; other types delete all paths in one pass against the
        /// device's real active measplace.
        /// </summary>
        public void RemoveLocations(string[] strLocsToKill)
        {
            Demand.That(strLocsToKill, "strLocsToKill").IsNotNullOrEmpty();
            for (int i = 0; i < strLocsToKill.Length; i++)
            {
                Demand.That(strLocsToKill[i], "strLocsToKill[" + i + "]").IsNotNullOrEmpty();
                // Each path needs a backslash between folder and location; on the 355 type a
                // further one follows the stored-box serial.
                Demand.That(strLocsToKill[i], "strLocsToKill[" + i + "]").Contains(@"\");
            }

            lock (m_settings.Device)
            {
                m_settings.CheckConnection();
                // sort locs to kill in acsending order so it will delete correctly
                Array.Sort(strLocsToKill, Comparer.DefaultInvariant);

                if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA355_2010)
                {
                    FILEPOSINFO activeMeasPlace;
                    activeMeasPlace.dwFolderNr = uint.MaxValue;
                    activeMeasPlace.dwMeasPlaceNr = uint.MaxValue;
                    activeMeasPlace.dwProtNr = uint.MaxValue;
                    foreach (string strLocToKill in strLocsToKill)
                    {
                        RemoveAndSetStoredBoxSerialNumber(strLocToKill);

                        RemoveLocationsOnOneBox(new string[] { strLocToKill }, activeMeasPlace);
                    }
                }
                else
                {
                    RemoveLocationsOnOneBox(strLocsToKill, m_settings.GetActiveMeasPlace());
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
            }
        }

        /// <summary>
        /// Compares each cached location's folder\location path, ignoring case, with the paths to
        /// delete, removes each match on the device and records its cache index. The indices are
        /// removed afterwards in reverse order so the earlier ones stay valid: with indices 2 and
        /// 5, entry 5 goes first, then 2.
        /// </summary>
        private void RemoveLocationsOnOneBox(string[] strLocsToKill, FILEPOSINFO activeMeasPlace)
        {
            // allLocs is the cached list itself, and changing a list during foreach throws
            // InvalidOperationException, so removals are collected and applied after the loop.
            IList<LocationDescr2010> allLocs = GetLocations(m_settings.CanID);

            var indicesToRemove = new List<int>();

            foreach (LocationDescr2010 loc in allLocs)
            {
                string strCurrentPath = loc.strFolder + @"\" + loc.strLocation;
                for (int i = 0; i < strLocsToKill.Length; i++)
                {
                    var strCurrentPathToDelete = strLocsToKill[i];

                    if (strCurrentPathToDelete.Equals(strCurrentPath,
                                          StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_settings.Device.OnLogMessage(LogType.INFO, 0, "trying to delete " + strCurrentPathToDelete);

                        //error if locToKill is currently active
                        //not on 355
                        if (m_settings.DeviceType != E_DEVICE_TYPE.OBBERA355_2010)
                        {
                            // The active check is skipped on the 355 type; elsewhere deleting the
                            // active measplace is refused before any driver call.
                            if (loc.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr == activeMeasPlace.dwMeasPlaceNr &&
                                loc.Folder.dwFolderNr == activeMeasPlace.dwFolderNr)
                            {
                                m_settings.Device.ThrowError(DeviceError.ELNOREX_LOCATION_IS_ACTIVE, "tried to delete the active measplace");
                            }
                        }

                        m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
                        SetStorageTimeOut();

                        //finally removal
                        int r = DriverObbera350_2010.OBBERA350SPI_SetRemoveMeasplace(m_settings.DeviceID,
                                                                                         E_REMOVEOPERATION.
                                                                                             REMOVE_SINGLE,
                                                                                         loc.Folder.dwFolderNr,
                                                                                         loc.MeasPlace.
                                                                                             stMeasPlaceHeader.
                                                                                             dwMeasPlaceNr);
                        Helper2010.HandleError(r, "SetRemoveMeasPlace", m_settings.Device);

                        MarkDeletedLocationInCache(strCurrentPathToDelete, ref indicesToRemove);


                        Thread.Sleep(100);
                    }
                }
            }
            //now remove them from from cache but in the correct order
            indicesToRemove.Reverse();
            foreach (int i in indicesToRemove)
                m_locations[m_settings.CanID].RemoveAt(i);
        }

        /// <summary>
        /// Drops the protocol cache, since its headers may belong to the deleted measplace, and
        /// records the index of the first cached entry whose strDeleteName equals the path,
        /// ignoring case. Nothing is recorded when the box has no cache entry or no name matches.
        /// </summary>
        private void MarkDeletedLocationInCache(string strPathToDelete, ref List<int> locsToRemoveFromCache)
        {
            //remove all protocols
            m_protocols = null;
            //remove from cache
            if (m_locations.ContainsKey(m_settings.CanID))
            {
                for (int i = 0; i < m_locations[m_settings.CanID].Count; i++)
                {
                    LocationDescr2010 loc = m_locations[m_settings.CanID][i];
                    if (loc.strDeleteName.Equals(strPathToDelete,
                                                                StringComparison.InvariantCultureIgnoreCase))
                    {
                        locsToRemoveFromCache.Add(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached list for a CAN id, creating the entry and reading the box when it is
        /// missing or empty. The read goes to the box addressed by m_settings.CanID, so callers
        /// pass the id they have already set there.
        /// </summary>
        private IList<LocationDescr2010> GetLocations(int iCanId)
        {
            if (!m_locations.Keys.Contains(iCanId))
                m_locations.Add(iCanId, new List<LocationDescr2010>());

            if (m_locations[iCanId].Count == 0)
                m_locations[iCanId] = ReadAllLocationsFromOneBox();

            return m_locations[iCanId];
        }

        /// <summary>
        /// On the 355 type, splits a path of the form serial\folder\location, selects the stored
        /// box with that serial and returns folder\location; "1234\ROOF\P1" selects box 1234 and
        /// gives "ROOF\P1". A path without exactly three parts or with a non-numeric first part is
        /// reported as not possible on the device, and other types get the path back unchanged.
        /// </summary>
        private string RemoveAndSetStoredBoxSerialNumber(string strPathToDelete)
        {
            if (m_settings.DeviceType == E_DEVICE_TYPE.OBBERA355_2010)
            {
                string[] strPathParts = strPathToDelete.Split(new char[] { '\\' });
                if (strPathParts.Length != 3)
                    m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE, "path didn't contain two backslashes");
                else
                {
                    uint uiStoredBoxSerialNo = 0;
                    if (!uint.TryParse(strPathParts[0], out uiStoredBoxSerialNo))
                        m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE, "serial number doesn't exist");
                    else
                    {
                        SetStoredBox(uiStoredBoxSerialNo);
                        strPathToDelete = strPathParts[1] + @"\" + strPathParts[2];
                    }
                }
            }

            return strPathToDelete;
        }

        /// <summary>
        /// Deletes one protocol on its box. The ID must be a ProtPosInfo, the protocol's position
        /// must differ from the active position in at least one of its three numbers, and for a
        /// stored-box protocol the box is selected first. The deletion runs under a 10000 timeout,
        /// a loaded protocol cache drops just this entry, and on the 805 type nothing happens.
        /// </summary>
        public void RemoveProtocol(Protocol p)
        {
            Demand.That(p, "p").IsNotNull();
            Demand.That(p.ID.GetType(), "type of ID").IsEqualTo(typeof(ProtPosInfo));

            m_settings.CanID = p.CanID;

            if (m_settings.DeviceType != E_DEVICE_TYPE.OBBERA805_2010)
            {
                ProtPosInfo selectableProtocolInfo = GetProtPosInfo(p);
                FILEPOSINFO filePosInfo = selectableProtocolInfo.FilePos;
                FILEPOSINFO activeMeasPlace = m_settings.GetActiveMeasPlace();

                Demand.That(filePosInfo, "p.ID").IsNotEqualTo(activeMeasPlace);
                if (activeMeasPlace.dwFolderNr == filePosInfo.dwFolderNr
                    && activeMeasPlace.dwMeasPlaceNr == filePosInfo.dwMeasPlaceNr
                    && activeMeasPlace.dwProtNr == filePosInfo.dwProtNr)
                {
                    m_settings.Device.ThrowError(DeviceError.ELNOREX_LOCATION_IS_ACTIVE);
                }

                m_settings.CheckConnection();

                lock (m_settings.Device)
                {
                    //Obbera330: need to select storedbox first
                    if (selectableProtocolInfo.IsFromStoredBox)
                    {
                        int r = DriverObbera350_2010.OBBERA350SPI_SetSelectedStoredBox(m_settings.DeviceID,
                                                                        selectableProtocolInfo.uSerialNumberStoredBox);
                        Helper2010.HandleError(r, "SetSelectedStoredBox", m_settings.Device);
                    }

                    DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 10000);
                    m_settings.Device.OnLogMessage(LogType.INFO, 0, "trying to delete protocol#" + filePosInfo.dwProtNr + " from measplace #" + filePosInfo.dwMeasPlaceNr + " at folder#" + filePosInfo.dwFolderNr + " on can id " + p.CanID);
                    int val = DriverObbera350_2010.OBBERA350SPI_SetRemoveProtocol(m_settings.DeviceID, filePosInfo);
                    Helper2010.HandleError(val, "SetRemoveProtocol", m_settings.Device);

                    // cache
                    if (m_protocols != null)
                        m_protocols.Remove(p);
                }

                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
            }
        }

        #endregion
        #region Authentication

        /// <summary>
        /// Getting reads the active measplace straight from the device. Setting requires a
        /// measurement box and an idle device, finds the location by name through FindLocation and
        /// activates it, then clears this box's cached locations so the next read picks up the new
        /// IsActiveMeasurePlace flags.
        /// </summary>
        internal LocationDescr ActiveLocation
        {
            get { return GetActiveLocation(); }
            set
            {
                m_settings.Device.OnLogMessage(LogType.INFO, 0, "Trying to activate measplace " + value.strFolder + "/" + value.strLocation + " on box " + value.CanID);
                Demand.That(value, "location").IsNotNull();
                if (!m_settings.IsBoxWithMeasurement(m_settings.DeviceType))
                    m_settings.Device.ThrowError(DeviceError.OBBERA_NOT_POSSIBLE_ON_DEVICE);

                lock (m_settings.Device)
                {
                    m_settings.CanID = value.CanID;
                    m_settings.CheckConnection();
                    m_settings.CheckIfIdle();
                    var location = FindLocation(value);
                    SetStorageTimeOut();
                   
                    int r = DriverObbera350_2010.OBBERA350SPI_SetActiveMeasplace(m_settings.DeviceID,
                                                                     location.MeasPlace.stMeasPlaceHeader.dwFolderNr,
                                                                     location.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr
                                                                     );
                    Helper2010.HandleError(r, "SetActiveMeasplace", m_settings.Device);
                    m_settings.Device.OnLogMessage(LogType.INFO, 0, "Set active measplace to " + location.MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr);

                    // clear own cache
                    m_locations[value.CanID].Clear();
                }
            }
        }

        /// <summary>
        /// Reads the folder and measplace at the device's active position directly with GetFolder
        /// and GetMeasPlace, bypassing the cache, and converts them with
        /// GetLocationDescrFromMeasPlace.
        /// </summary>
        internal LocationDescr2010 GetActiveLocation()
        {
            FILEPOSINFO filePosInfo = m_settings.GetActiveMeasPlace();
            FOLDERINFO folderInfo = new FOLDERINFO();
            int r = DriverObbera350_2010.OBBERA350SPI_GetFolder(m_settings.DeviceID, filePosInfo.dwFolderNr,
                                                   ref folderInfo);
            Helper2010.HandleError(r, "GetFolder", m_settings.Device);

            MEASPLACEINFO measPlaceInfo = new MEASPLACEINFO();
            r = DriverObbera350_2010.OBBERA350SPI_GetMeasPlace(m_settings.DeviceID, filePosInfo.dwFolderNr, filePosInfo.dwMeasPlaceNr,
                                                  ref measPlaceInfo);
            Helper2010.HandleError(r, "GetMeasPlace", m_settings.Device);

            LocationDescr2010 finalResult = GetLocationDescrFromMeasPlace(folderInfo, measPlaceInfo);

            return finalResult;
        }

        #endregion
        #region Additional API

        /// <summary>
        /// Removes all folders of the addressed box with one REMOVE_ALL call under a timeout of
        /// 3000 × 100 = 300000, drops this box's location cache and the protocol cache, waits 500
        /// ms and restores timeout 0. Here, unlike the other timeout calls in this class, both
        /// SetTimeout results are passed to HandleError.
        /// </summary>
        internal void Wipe()
        {
            m_settings.CheckConnection();
            lock (m_settings.Device)
            {
                int r;

                m_settings.Device.OnLogMessage(LogType.INFO, 0, "wiping storage");

                r = DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, /* 5 minutes */3000 * 100);
                Helper2010.HandleError(r, "SetTimeout", m_settings.Device);
                r = DriverObbera350_2010.OBBERA350SPI_SetRemoveFolder(m_settings.DeviceID, E_REMOVEOPERATION.REMOVE_ALL, 1);
                Helper2010.HandleError(r, "SetRemoveFolderALL", m_settings.Device);

                // This box's location cache and the record cache are dropped.
                m_locations.Remove(m_settings.CanID);
                m_protocols = null;

                Thread.Sleep(500);

                r = DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                Helper2010.HandleError(r, "SetTimeout", m_settings.Device);
            }
        }

        /// <summary>
        /// Clears all cached state, namely the locations of every box, the protocol list and the
        /// default-measplace copy, so the next access reads from the device again. Virtual, so
        /// derived storages can override it.
        /// </summary>
        public virtual void Reset()
        {
            m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "resetting whole storage cache (protocols and locations) ");
            m_locations.Clear();
            m_protocols = null;
            m_defaultMeasPlaceCacheIsGood = false;
        }

        /// <summary>
        /// Sends one SetUSB_MSD call with the arguments 1 and 0 under the device lock after
        /// checking the connection; the result goes to HandleError.
        /// </summary>
        public void EnableMSD()
        {
            lock (m_settings.Device)
            {
                m_settings.CheckConnection();

                int r = DriverObbera350_2010.OBBERA350SPI_SetUSB_MSD(m_settings.DeviceID, 1, 0);
                Helper2010.HandleError(r, "SetUSB_MSD1", m_settings.Device);
            }
        }

        /// <summary>
        /// Walks the folders of the addressed box, removes each folder in which GetMeasPlaces finds
        /// no measplace and returns how many were removed, 0 when none is empty. The position
        /// passed to GetMeasPlaces only affects IsActiveMeasurePlace, which is not used here.
        /// </summary>
        public int RemoveEmptyFolders()
        {
            int iEmptyFolderCount = 0;

            FILEPOSINFO fpDummy = new FILEPOSINFO();
            foreach (FOLDERINFO fi in GetAllFolders())
            {
                if (GetMeasPlaces(fi, fpDummy).Count == 0)
                {
                    int r = DriverObbera350_2010.OBBERA350SPI_SetRemoveFolder(m_settings.DeviceID, E_REMOVEOPERATION.REMOVE_SINGLE, fi.dwFolderNr);
                    Helper2010.HandleError(r, "SetRemoveFolder", m_settings.Device);
                    ++iEmptyFolderCount;
                }
            }

            return iEmptyFolderCount;
        }

        /// <summary>
        /// Always false for this storage; virtual, so a derived storage can report true.
        /// </summary>
        public virtual bool SupportsCommentsOnMeasplaces
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}

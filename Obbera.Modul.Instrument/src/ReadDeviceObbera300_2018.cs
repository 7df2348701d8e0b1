/*
 * Reads measurement protocols from the Obbera 300 (2018) over Bluetooth emulation. It reuses the
 * 330 read page and changes how folders and locations on the device map to customer and system
 * records. In EasyHeat, folders and locations flagged as new get a database ID that is written
 * back to the device and cached by name, so every location of one new folder in a read shares a
 * single customer ID. StoreInitialProtocolPath records the folder and location each protocol had
 * on the device. The Get…FromDevice methods and UpdateSystemAndCustomerFromDevice look these up,
 * so an edit to one row can be copied to rows that shared its original folder or location.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using Obbera.UI.Errors;

namespace Obbera.Modul.Instrument
{
    using Customer = DalmeRex.Customer;
    using HeatingSystem = DalmeRex.HeatingSystem;

    public class ReadDeviceObbera300_2018 : ReadDeviceObbera330
    {
        /// <summary>
        /// Maps the device ID as text to the folder and location first read for that protocol.
        /// Lookups use the indexer, so every key read must have been stored first, or a
        /// KeyNotFoundException follows.
        /// </summary>
        private Dictionary<string, FolderAndLocation> m_originalNamesOnDevice;
        /// <summary>
        /// Cleared when the factory returns null, after which OpenDevice returns null until
        /// Activate sets it again; unlike the 330 base, no connection setting rearms it.
        /// </summary>
        private bool _bBTRetry;
        /// <summary>
        /// Maps a folder name on the device to the customer ID assigned during this connection;
        /// OpenDevice replaces the dictionary, so IDs are reused only within one opened device.
        /// </summary>
        private Dictionary<string, string> m_createdFolderIds;
        /// <summary>
        /// Like m_createdFolderIds, but maps a location name on the device to the system ID
        /// assigned to it.
        /// </summary>
        private Dictionary<string, string> m_createdLocationIds;

        #region Construction & Destruction
        public ReadDeviceObbera300_2018()
        {
            this.Device = (int)DeviceSurface.OBBERA300_2018;
            m_originalNamesOnDevice = new Dictionary<string, FolderAndLocation>();
        }
        #endregion

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            m_programType = programType;
            return config.IsObbera300_2018 && ((userRights & UserRights.READ) == UserRights.READ);
        }

        protected override string GetHeader()
        {
            return Localize.GetText(m_rm, "ReadDevice300");
        }

        public override int Activate(Panel panel, Database database)
        {
            _bBTRetry = true;
            return base.Activate(panel, database);
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera300_2018");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameReadDevice");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.instrument300_2018Read;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera300_2018ReadBitmap");
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, EventArgs e)
        {
            OnLinkModul(ModulIndex.instrument300_2018Configure);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }


        #region ReadDevice
        protected override Device OpenDevice()
        {
            Config config = new Config(m_database);

            // The connection is fixed; the Obbera330.Connection setting read by the base is not
            // consulted here.
            var connection = Obbera330Connection.BLUETOOTHEMULATION;

            if (_bBTRetry)
            {
                Obbera330 = ElnoRex.Obbera330Factory.FactoryObbera330.CreateInstance(m_programType, connection, config.LogCommunication, 0);
                if (Obbera330 == null)
                    _bBTRetry = false;

                // Fresh caches are made on every attempt, even when the factory returned null.
                m_createdFolderIds = new Dictionary<string, string>();
                m_createdLocationIds = new Dictionary<string, string>();

                return Obbera330;
            }
            return null;
        }

        protected override void GetCustomerDataFromLocation(LocationDescr loc, ref FieldList fieldsCustomer)
        {
            var customer = new Customer(m_database);
            Config config = new Config(m_database);

            if (m_programType == ProgramType.EasyHeat)
            {
                SetCustomerIDShown_easyheat(loc, ref fieldsCustomer, customer);
            }
            else
            {
                // Outside EasyHeat, the company name on the device is shown as the customer ID
                // unchanged.
                fieldsCustomer.SetField("CustomerIDShown", loc.strCustomerOrCompanyName);
            }

            // Wenn FB70 oder FB60B ohne Kundendaten angeschlossen wird, müssen für die KV-Zugehörigkeit 
            // die Felder im Kundendatensatz gefüllt sein, damit er hier verfügbar ist
            if (!string.IsNullOrEmpty(loc.strCustomerOrCompanyName))
                fieldsCustomer.AddField("LastName", loc.strCustomerOrCompanyName);
            else
                fieldsCustomer.AddField("LastName", "-");
            fieldsCustomer.AddField("FirstName", loc.strGivenName);
            fieldsCustomer.AddField("Street", loc.strRoad);
            fieldsCustomer.AddField("ZIPCode", loc.strZIP);
            fieldsCustomer.AddField("City", loc.strCity);
            fieldsCustomer.AddField("Country", loc.strCountry);
            fieldsCustomer.AddField("EMail", loc.strEmailAddress);

            fieldsCustomer.AddField("AddName", loc.strName);

            fieldsCustomer.AddField("Phone", loc.strPhoneNumber);
        }

        private void SetCustomerIDShown_easyheat(LocationDescr loc, ref FieldList fieldsCustomer, Customer customer)
        {
            // Only folders the device marks as new get a database ID; for existing folders,
            // strFolder already holds the ID and is shown directly.
            if (loc.FolderIsNew)
            {
                string idFolderName = loc.strFolder;
                string id = string.Empty;
                // A second location in the same new folder reuses the ID cached by the first, so
                // both end up on one customer.
                if (m_createdFolderIds.ContainsKey(idFolderName))
                {
                    id = m_createdFolderIds[idFolderName];
                }
                else
                {
                    id = customer.GetNextCustomerID();
                }
                // The device is updated before the cache and loc change. If UpdateFolderId throws
                // a DeviceException, the error is shown, the ID is not cached and loc stays new,
                // but the field below still receives that ID.
                try
                {
                    Obbera300_2018 obbera3000_2018 = m_device as Obbera300_2018;
                    obbera3000_2018.UpdateFolderId(loc, id);

                    if (!m_createdFolderIds.ContainsKey(idFolderName))
                        m_createdFolderIds.Add(idFolderName, id);

                    // From here on loc carries the ID instead of the folder name, and no longer
                    // counts as a new folder.
                    loc.strFolder = id;
                    loc.FolderIsNew = false;
                }
                catch (DeviceException exDev)
                {
                    Error.showErrorText(m_rm, 17003, exDev.Message);
                }
                fieldsCustomer.SetField("CustomerIDShown", id);
            }
            else
            {
                fieldsCustomer.SetField("CustomerIDShown", loc.strFolder);
            }
        }

        protected override void GetLocationDataIntoFieldList(ref FieldList fieldsSystem, LocationDescr loc)
        {
            // The 330-family fields come first, so the settings below overwrite any SystemIDShown
            // or Identifier they may have set.
            GetLocationDataIntoFieldList330Family(ref fieldsSystem, loc);
            // Unlike the base, the shared attestation fields are added here without checking the
            // attestation setting.
            GetLocationDataForAttestationShared(ref fieldsSystem, loc);
            // SystemID is emptied; only SystemIDShown is chosen below.
            fieldsSystem.SetField("SystemID", string.Empty);
            HeatingSystem system = new HeatingSystem(m_database);

            Config config = new Config(m_database);
            if (m_programType == ProgramType.EasyHeat)
            {
                SetSystemIDShown_easyheat(ref fieldsSystem, loc, system);
            }
            else
            {
                SetSystemIDShown_easyEmission(ref fieldsSystem, loc, system);
                fieldsSystem.SetField("PitotFactor", "1");
            }

            fieldsSystem.SetField("Identifier", loc.strLocationName);
            // This is a direct cast, so it needs the opened device to be an Obbera300_2018.
            if(((Obbera300_2018)base.Obbera330).SupportsCommentsOnMeasPlaces)
                fieldsSystem.SetField("Remark", loc.strLocationComment);
        }

        private void SetSystemIDShown_easyEmission(ref FieldList fieldsSystem, LocationDescr loc, HeatingSystem system)
        {
            Customer cust = new Customer(m_database);
            // Resolves the company name shown on the device back to a customer ID; an empty result
            // means no customer has that shown ID.
            string idForCustNameOnInstrument = cust.GetCustomerIDFromShowID(loc.strCustomerOrCompanyName);
            string systemIDShown = "-";
            if (idForCustNameOnInstrument != string.Empty)
            {
                systemIDShown = system.GetSystemIDShownIdentifierCustomerID(loc.strLocationName, idForCustNameOnInstrument);
            }
            // "-" is both the start value and the answer meaning no match, so a missing customer
            // or a missing system both lead to a new system ID. For example, an unknown company
            // "CompanyA" gives an empty ID, the value stays "-", and GetNextSystemID is used.
            if (systemIDShown == "-")
            {
                systemIDShown = system.GetNextSystemID();
            }

            fieldsSystem.SetField("SystemIDShown", systemIDShown);
        }

        private void SetSystemIDShown_easyheat(ref FieldList fieldsSystem, LocationDescr loc, HeatingSystem system)
        {
            // Mirrors the folder handling: only new locations get an ID, which is cached by
            // location name and written to the device before loc is updated.
            if (loc.LocationIsNew)
            {
                string locName = loc.strLocation;
                string locID = string.Empty;
                if (m_createdLocationIds.ContainsKey(locName))
                {
                    locID = m_createdLocationIds[locName];
                }
                else
                {
                    locID = system.GetNextSystemID();
                }
                try
                {
                    Obbera300_2018 obbera3000_2018 = m_device as Obbera300_2018;
                    // If this throws a DeviceException, the ID is neither cached nor stored in
                    // loc, yet it still becomes SystemIDShown below.
                    obbera3000_2018.UpdateLocationId(loc, locID);

                    if (!m_createdLocationIds.ContainsKey(locName))
                        m_createdLocationIds.Add(locName, locID);

                    loc.strLocation = locID;
                    loc.LocationIsNew = false;
                }
                catch (DeviceException exDev)
                {
                    Error.showErrorText(m_rm, 17003, exDev.Message);
                }

                fieldsSystem.SetField("SystemIDShown", locID);
            }
            else
            {
                fieldsSystem.SetField("SystemIDShown", loc.strLocation);
            }
        }

        /// <summary>
        /// After one row receives new IDs, copies them to every row that had the same original
        /// folder (customer column) or the same original location (system column). Folder and
        /// location are compared separately. Example: with rows A (F1, L1), B (F1, L2) and C (F2,
        /// L1), changing A gives B the new customer ID, C the new system ID, and A itself both.
        /// </summary>
        protected override void UpdateSystemAndCustomerFromDevice(DataRow dataRow, string strNewCustomerId, string strNewSystemId)
        {
            // Original location name do not always match the current DataRow

            string strOrderID = dataRow["OrderID"] as string;

            string strOrgCustName = m_originalNamesOnDevice[strOrderID].Folder;
            string strOrgHidName = m_originalNamesOnDevice[strOrderID].Location;

            // Nothing is copied when both new IDs equal what the device originally had.
            if (strOrgCustName != strNewCustomerId || strOrgHidName != strNewSystemId)
            {
                // Change all other protocol rows of folder (respectively system) that was changed
                for (int i = 0; i < m_dataSet.Tables[0].Rows.Count; i++)
                {
                    // "-1" marks a row whose DeviceID could not be read; such rows are skipped.
                    string strOtherDeviceID = "-1";
                    try
                    {
                        strOtherDeviceID = m_dataSet.Tables[0].Rows[i]["DeviceID"] as string;
                    }
                    catch (Exception ex)
                    {
                        OnLogMessage(Log.LogType.LogError, 2, "UpdateSystemAndCustomerFromDevice encountered problem " + Format.Exception(ex));
                    }
                    if (strOtherDeviceID != "-1")
                    {
                        // The folder is looked up by the row's DeviceID and the location below by
                        // its OrderID, so both must be keys stored by StoreInitialProtocolPath.
                        var otherProto = m_originalNamesOnDevice[strOtherDeviceID];
                        string strOrgCustNameOfOtherRow = otherProto.Folder;

                        if (strOrgCustNameOfOtherRow == strOrgCustName)
                            m_dataSet.Tables[0].Rows[i][(int)Column.CustomerIDShownDevice] = strNewCustomerId;

                        string strOrgLocationOfOtherRow = m_originalNamesOnDevice[m_dataSet.Tables[0].Rows[i]["OrderID"] as string].Location;

                        if (strOrgLocationOfOtherRow == strOrgHidName)
                            m_dataSet.Tables[0].Rows[i][(int)Column.SystemIDDevice] = strNewSystemId;
                    }
                }
            }
        }

        /// <summary>
        /// Always retitles the two ID columns, without the 330 version's device-type check and
        /// without touching the Plant column.
        /// </summary>
        protected override void SetObbera330_2010Columns()
        {
            this.m_dataListProts.Columns[(int)Column.CustomerIDShownDevice].Text = Localize.GetText(m_rm, "Column.CustomerIDShownDevice.Text");
            this.m_dataListProts.Columns[(int)Column.SystemIDDevice].Text = Localize.GetText(m_rm, "Column.SystemIDDevice.Text");
        }

        /// <summary>
        /// Removed before Add because Dictionary.Add throws on an existing key; a repeated device
        /// ID keeps the newest path.
        /// </summary>
        protected override void StoreInitialProtocolPath(int iDeviceID, string strFolder, string strLocation)
        {
            string key = iDeviceID.ToString();
            if (m_originalNamesOnDevice.ContainsKey(key))
                m_originalNamesOnDevice.Remove(key);
            m_originalNamesOnDevice.Add(key, new FolderAndLocation { Folder = strFolder, Location = strLocation });
        }

        /// <summary>
        /// Returns the folder as first read from the device, not the possibly edited value in the
        /// row.
        /// </summary>
        protected override string GetFolderFromDevice(DataRow dataRow)
        {
            string strOrderID = dataRow["OrderID"] as string;
            return m_originalNamesOnDevice[strOrderID].Folder;
        }

        /// <summary>
        /// Returns the location as first read from the device, for the same reason as
        /// GetFolderFromDevice.
        /// </summary>
        protected override string GetSystemIDFromDevice(DataRow dataRow)
        {
            string strOrderID = dataRow["OrderID"] as string;
            return m_originalNamesOnDevice[strOrderID].Location;
        }

        /// <summary>
        /// Accepts exactly the device type that the 330 base rejects, so each page accepts only its
        /// own instruments.
        /// </summary>
        public override bool IsConnectionAllowed()
        {
            return m_device.DeviceType == DeviceType.DEVICE_300_2018;
        }

        /// <summary>
        /// With both names present, the path is built from the device texts, e.g. "CompanyA" and
        /// "Cellar" give "CompanyA/Cellar". If either is missing, the base decides.
        /// </summary>
        protected override string GetDisplayPathForUpdateQuestion(LocationDescr loc)
        {
            string path = string.Empty;

            if (!string.IsNullOrEmpty(loc.strCustomerOrCompanyName) && !string.IsNullOrEmpty(loc.strLocationName))
                path = loc.strCustomerOrCompanyName + "/" + loc.strLocationName;
            else
                path = base.GetDisplayPathForUpdateQuestion(loc);

            return path;
        }

        /// <summary>
        /// Never classic, so the base reports location data for update and an owner address of "1".
        /// </summary>
        protected override bool IsClassicAndOldObbera330()
        {
            return false;
        }

        /// <summary>
        /// Only EasyEmission reads fixed sub-items of the protocol list, 8 for the location ID here
        /// and 6 for the folder ID below; other program types use the base lookup.
        /// </summary>
        protected override string GetLocationIdFromDatalist(int i)
        {
            if (m_programType == ProgramType.EasyEmission)
                return m_dataListProts.Items[i].SubItems[8].Text; // LOCATION_ID
            else
                return base.GetLocationIdFromDatalist(i);
        }

        protected override string GetFolderIdFromDatalist(int i)
        {
            if (m_programType == ProgramType.EasyEmission)
                return m_dataListProts.Items[i].SubItems[6].Text; // FOLDER_ID
            else
                return base.GetFolderIdFromDatalist(i);
        }
        #endregion
    }
}

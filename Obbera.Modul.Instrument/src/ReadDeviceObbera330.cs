/*
 * Provides the read page for the Obbera 330 family and serves as the base for the 320 and 300
 * (2018) pages. ShowModul stores the program type used by the category, connection checks and
 * field mapping. Activate rearms the retry flag and forwards that type. OpenDevice reads the
 * configured connection, creates the device through the 330 factory, and keeps both in Obbera330
 * and m_connection for later checks. The location mappers copy a device location into system
 * fields, adding attestation fields by configuration and the generic mapping only for the classic
 * old 330.
 */
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using ElnoRex.Obbera330Factory;
using Obbera.UI.Errors;

namespace Obbera.Modul.Instrument
{
    public class ReadDeviceObbera330 : ReadDevice
    {
        #region Member variables
        /// <summary>
        /// Shared with subclasses for localized texts and bitmaps.
        /// </summary>
        protected ResourceManager m_rm;
        protected ProgramType m_programType;
        private Obbera330General m_obbera330;
        private Obbera330Connection m_connection;
        /// <summary>
        /// Lets OpenDevice call the factory; cleared by a null result and set again by Activate or
        /// by any connection other than the cradle.
        /// </summary>
        private bool m_bBTRetry;
        #endregion

        #region Construction & Destruction
        public ReadDeviceObbera330()
        {
            m_rm = new ResourceManager("Obbera.Modul.Instrument.ModulInstrument", GetType().Assembly);

            this.Device = (int)DeviceSurface.OBBERA330;
        }
        #endregion

        #region Modul interface
        protected Obbera330General Obbera330 { get => m_obbera330; set => m_obbera330 = value; }

        /// <summary>
        /// Subclasses override this without calling ShowModulParent, so each applies its own rights
        /// and program checks.
        /// </summary>
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            return ShowModulParent(programType, userRights, config) && config.IsObbera330;
        }

        protected bool ShowModulParent(ProgramType programType, UserRights userRights, Config config)
        {
            if ((userRights & UserRights.READ) != UserRights.READ)
                return false;

            // Stored only after the rights check passes, so a refused user leaves the earlier
            // program type in place.
            m_programType = programType;

            if (m_programType == ProgramType.EasyRegAssistant)
                return false;

            return true;
        }

        public override string GetCategory()
        {
            string strCategory = string.Empty;
            switch (m_programType)
            {
                // Pro uses the 335 category text, and every other program type the 330 one.
                case ProgramType.Pro:
                    strCategory = Localize.GetText(m_rm, "CategoryObbera335");
                    break;

                default:
                    strCategory = Localize.GetText(m_rm, "CategoryObbera330");
                    break;
            }
            return strCategory;
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameReadDevice");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.Easyheat_ReadObbera330;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera330ReadBitmap");
        }

        public override int Activate(Panel panel, Database database)
        {
            this.m_bBTRetry = true;
            // Forwarded before base.Activate so the base works with the type recorded by
            // ShowModul.
            this.ProgramType = m_programType;
            return base.Activate(panel, database);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }
        #endregion

        #region ReadDevice
        protected override Device OpenDevice()
        {
            Config config = new Config(m_database);

            // Kept in m_connection because IsActivatingMSDSupportedByDevice checks it later.
            m_connection = (Obbera330Connection)Convert.ToInt32(config.getValue("Obbera330.Connection", "0"));
            if (m_connection != Obbera330Connection.CRADLE)
                m_bBTRetry = true;

            // With a cradle, one null result from the factory stops further tries, and this
            // returns null until Activate.
            if (m_bBTRetry)
            {
                Obbera330 = FactoryObbera330.CreateInstance(m_programType, m_connection, config.LogCommunication, 0);
                if (Obbera330 == null)
                    m_bBTRetry = false;
                return Obbera330;
            }
            else
                return null;
        }

        protected override bool HasLocationDataForUpdate()
        {
            // False only for the classic old 330; before a device exists, IsClassicAndOldObbera330
            // is false, so this returns true.
            return !IsClassicAndOldObbera330();
        }

        protected override void GetLocationDataIntoFieldList(ref FieldList fieldsSystem, LocationDescr loc)
        {

            // Only the classic "obbera 330" gets the generic base mapping. All instruments then
            // get the absolute pressure and the 330-family fields on top.
            if (IsClassicAndOldObbera330())
            {
                base.GetLocationDataIntoFieldList(ref fieldsSystem, loc);
            }
            // Math.Round uses banker's rounding by default, so 1012.5 becomes "1012" and 1013.5
            // becomes "1014".
            fieldsSystem.SetField("AbsPressure", Math.Round(loc.AbsPressure, 0).ToString());
            GetLocationDataIntoFieldList330Family(ref fieldsSystem, loc);
            // The 330-family mapper as written here checks the same setting for the
            // attestation-only fields, so with that mapper both groups appear together or not at
            // all.
            if (new Config(m_database).HasAttestationDEntretien(m_programType))
                GetLocationDataForAttestationShared(ref fieldsSystem, loc);
        }

        protected virtual void GetLocationDataIntoFieldList330Family(ref FieldList fieldsSystem, LocationDescr loc)
        {
            // An empty or null fuel leaves FurnaceFuel unset.
            if (!string.IsNullOrEmpty(loc.Fuel))
                fieldsSystem.SetField("FurnaceFuel", loc.Fuel);

            if (new Config(m_database).HasAttestationDEntretien(m_programType))
                GetLocationDataAttestationOnly(ref fieldsSystem, loc);
        }

        protected void GetLocationDataAttestationOnly(ref FieldList fieldsSystem, LocationDescr loc)
        {
            fieldsSystem.AddField("InjectorType", loc.InjectorType);

            // Stored as the enum's numeric value, not its name.
            uint uiTemp = (uint)loc.SmokeOutletType;
            fieldsSystem.AddField("SmokeOutletType", uiTemp.ToString());

            fieldsSystem.AddField("AdditionalData1", loc.AdditionalData1.ToString());
            fieldsSystem.AddField("AdditionalData2", loc.AdditionalData2.ToString());
            fieldsSystem.AddField("AdditionalData3", loc.AdditionalData3.ToString());
            fieldsSystem.AddField("AdditionalData4", loc.AdditionalData4.ToString());
            fieldsSystem.AddField("AdditionalData5", loc.AdditionalData5.ToString());
            fieldsSystem.AddField("AdditionalData6", loc.AdditionalData6.ToString());

            // Year 1 is the year of an unset DateTime, so dates never filled are skipped; the
            // others are written in the current culture's general format.
            if (loc.LastService.Year > 1)
                fieldsSystem.AddField("LastService", loc.LastService.ToString("G", System.Globalization.DateTimeFormatInfo.CurrentInfo));
            if(loc.LastChimneyVisit.Year > 1)
                fieldsSystem.AddField("LastChimneyVisit", loc.LastChimneyVisit.ToString("G", System.Globalization.DateTimeFormatInfo.CurrentInfo));
            if(loc.StartUpBurner.Year > 1)
                fieldsSystem.AddField("StartUpBurner", loc.StartUpBurner.ToString("G", System.Globalization.DateTimeFormatInfo.CurrentInfo));
            fieldsSystem.AddField("FurnaceManufacturer", loc.BurnerBrand);
            fieldsSystem.AddField("FurnaceType", loc.BurnerModel);
            // Skipped only when the telltale number is an empty string.
            if(loc.TelltaleNumber != string.Empty)
                fieldsSystem.AddField("TelltaleNumber", loc.TelltaleNumber);
        }

        protected void GetLocationDataForAttestationShared(ref FieldList fieldsSystem, LocationDescr loc)
        {
            fieldsSystem.AddField("BoilerManufacturer", loc.BoilerBrand);
            fieldsSystem.AddField("BoilerType", loc.BoilerModel);

            if (loc.StartUpBoiler.Year > 1)
                fieldsSystem.AddField("StartUpBoiler", loc.StartUpBoiler.ToString("G", System.Globalization.DateTimeFormatInfo.CurrentInfo));

            // Invalid and unknown boiler types are left out; any other type is stored as its
            // number.
            if (loc.BoilerType != BoilerType.BOILER_TYPE_INVALID && loc.BoilerType != BoilerType.BOILER_TYPE_UNKNOWN)
            {
                uint uiTemp = (uint)loc.BoilerType;
                fieldsSystem.AddField("BoilerTypeInt", uiTemp.ToString());
            }

            // A plain string test: "0" and "" are skipped, while "24" is added.
            if (loc.BoilerPower != "0" && loc.BoilerPower != "")
                fieldsSystem.AddField("BoilerPowerText", loc.BoilerPower);

            // The kW unit name is added even when no power text was added.
            fieldsSystem.AddField("BoilerPowerUnit", Unit.GetUnitName(Einheit.EINHEIT_KW));

            fieldsSystem.SetFieldIfNotNull("BoilerSerialNumber", loc.BoilerSerialNo);
        }

        protected virtual bool IsClassicAndOldObbera330()
        { 
            // Needs a created device, so before OpenDevice or after a failed open this is false;
            // otherwise both the name prefix and the CLASSIC family must match.
            return m_obbera330 != null && m_obbera330.Name.StartsWith("obbera 330") && m_obbera330.Obbera330Family == Obbera330Family.CLASSIC;
        }

        public override bool IsConnectionAllowed()
        {
            // The starting answer rejects only the 300 (2018) type.
            bool bConnAllowed = m_device.DeviceType != DeviceType.DEVICE_300_2018;
            // This reads Obbera330.Name without a null check, so it expects OpenDevice to have
            // created a device.
            string strDevName = Obbera330.Name;

            // The 335 and 340 override that starting answer and are allowed only in Pro. For
            // example, an "obbera 335" in EasyHeat is refused, while an "obbera 330" there is
            // allowed.
            if (strDevName == "obbera 335" || strDevName == "obbera 340")
            {
                bConnAllowed = (strDevName == "obbera 335" || strDevName == "obbera 340") && m_programType == ProgramType.Pro;
            }
            return bConnAllowed;
        }

        /// <summary>
        /// Needs a device, the Bluetooth emulation connection stored by OpenDevice, and a device
        /// type other than DEVICE_330.
        /// </summary>
        protected override bool IsActivatingMSDSupportedByDevice => (Obbera330 != null && m_connection == Obbera330Connection.BLUETOOTHEMULATION &&
            Obbera330.DeviceType != DeviceType.DEVICE_330);


        public override bool SetDeviceToNullAfterExceptionOccured => true;

        protected override void SetObbera330_2010Columns()
        {
            // Any exception here, such as when no device is open yet, is swallowed and the headers
            // stay as they were.
            try
            {
                // Only the 2010 variants of the 330 and 335 get the Plant and SystemIDDevice
                // headers retitled.
                if (this.m_device.DeviceType == DeviceType.DEVICE_330_2010 || this.m_device.DeviceType == DeviceType.DEVICE_335_2010)
                {
                    OnLogMessage(Log.LogType.LogMedium, 100, "Connected to obbera 330 2010: changing column headers");
                    this.m_dataListProts.Columns[(int)Column.Plant].Text = Localize.GetText(m_rm, "Column.Plant.Text");
                    this.m_dataListProts.Columns[(int)Column.SystemIDDevice].Text = Localize.GetText(m_rm, "Column.SystemIDDevice.Text");
                }
            }
            catch { }
        }

        public override void SetDeviceForUnitTest(Device dev)
        {
            base.SetDeviceForUnitTest(dev);
            // Copies the injected device into Obbera330 so IsClassicAndOldObbera330 and
            // IsConnectionAllowed see it; a device not derived from Obbera330General gives null.
            Obbera330 = dev as Obbera330General;
        }

        /// <summary>
        /// Both parameters are ignored: the answer is "0" for the classic old 330 and "1"
        /// otherwise.
        /// </summary>
        protected override string GetOwnerAddressValue(DeviceType deviceType, ProgramType m_programType)
        {
            if (IsClassicAndOldObbera330())
                return "0";
            else
                return "1";
        }

        #endregion
    }
}

/*
 * Provides the read page for the Obbera 324, built directly on the general ReadDevice rather than
 * the 330 family. It is shown only in EasyHeat to users with read rights. Activate hands the
 * program type recorded by ShowModul to the base. OpenDevice creates a new Obbera324 on every call
 * from the configured 324 connection, with no retry flag. Location data is reduced to the telltale
 * number, and MSD activation depends on the configured connection type.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera350_2010;
using ElnoRex.Obbera330Factory;

namespace Obbera.Modul.Instrument
{
    public class ReadDeviceObbera324 : ReadDevice
    {
        #region Member variables
        /// <summary>
        /// Its own resource manager, separate from the 330 family, loading the same resource set.
        /// </summary>
        private ResourceManager m_rm;
        /// <summary>
        /// Set by ShowModul only after the rights and program checks pass; otherwise it keeps its
        /// earlier value.
        /// </summary>
        private ProgramType m_programType;
        #endregion

        #region Construction & Destruction
        public ReadDeviceObbera324()
        {
            m_rm = new ResourceManager("Obbera.Modul.Instrument.ModulInstrument", GetType().Assembly);

            this.Device = (int)DeviceSurface.OBBERA324;
        }
        #endregion

        #region ReadDevice
        protected override Device OpenDevice()
        {
            Config config = new Config(m_database);
            // Reset on each open, so Device always names the 324 when a device is created.
            Device = (int)DeviceSurface.OBBERA324;

            return new ElnoRex.Obbera350_2010.Obbera324(config.Connection324, config.LogCommunication, 0);
        }

        protected override string GetHeader()
        {
            return Localize.GetText(m_rm, "ReadDevice324");
        }
        #endregion

        #region Modul interface
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            if ((userRights & UserRights.READ) != UserRights.READ)
                return false;

            if (programType != ProgramType.EasyHeat)
                return false;

            m_programType = programType;

            return config.IsObbera324;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera324");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameReadDevice");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.instrument324Read;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera324ReadBitmap");
        }

        public override int Activate(Panel panel, Database database)
        {
            // Hands the program type stored by ShowModul to the base before activation.
            ProgramType = m_programType;
            return base.Activate(panel, database);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, EventArgs e)
        {
            OnLinkModul(ModulIndex.instrument324Configure);
        }

        protected override bool IsActivatingMSDSupportedByDevice
        {
            get
            {
                // Read from the database again on each access, so a changed connection setting
                // counts without reactivation.
                Config config = new Config(m_database);

                return config.Connection324.Type == Obbera350ConnectionType.CONNECTION_OBBERA350_USB_BLUETOOTH;
            }
        }

        protected override void GetLocationDataIntoFieldList(ref FieldList fieldsSystem, LocationDescr loc)
        {
            // Replaces the base mapping entirely: only the telltale number is copied into the
            // system fields.
            fieldsSystem.AddField("TelltaleNumber", loc.TelltaleNumber);
        }

        protected override bool HasLocationDataForUpdate()
        {
            return true;
        }

        #endregion
    }
}

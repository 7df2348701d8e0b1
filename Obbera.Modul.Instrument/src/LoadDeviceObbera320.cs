/*
 * Provides the device-load page for the Obbera 320 by specializing the 330 load page. It is
 * offered only in EasyHeat to users with read rights, and its configure button links to the 320
 * configuration page. Activate keeps the database and rearms the retry flag. OpenDevice then reads
 * the configured 320 connection from that database and asks the 320 factory for a device. On a
 * cradle connection it gives up after one failed attempt until the next Activate.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using ElnoRex.Obbera330Factory;

namespace Obbera.Modul.Instrument
{
    public class LoadDeviceObbera320 : LoadDeviceObbera330
    {
        /// <summary>
        /// Kept from Activate because OpenDevice builds its Config from it, so Activate must run
        /// before OpenDevice.
        /// </summary>
        private Database _database;
        /// <summary>
        /// Allows OpenDevice to call the factory. It is cleared when the factory returns null and
        /// set again by Activate or by any connection other than the cradle.
        /// </summary>
        private bool m_bBTRetry;
        #region Construction & Destruction
        public LoadDeviceObbera320()
        {
            this.Device = (int)DeviceSurface.OBBERA320;
        }
        #endregion

        #region Modul interface
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            m_programType = programType;

            return programType == ProgramType.EasyHeat && config.IsObbera320 && ((userRights & UserRights.READ) == UserRights.READ);
        }
        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera320");
        }
        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameLoadDevice");
        }
        protected override string GetHeader()
        {
            return Localize.GetText(m_rm, "LoadDevice320");
        }
        public override int GetIndex()
        {
            return (int)ModulIndex.instrument320Load;
        }
        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera320LoadBitmap");
        }
        protected override void OnButtonConfigureInstrumentClicked(object sender, EventArgs e)
        {
            OnLinkModul(ModulIndex.instrument320Configure);
        }
        public override int Activate(Panel panel, Database database)
        {
            // Stored before base.Activate runs, in case the base opens the device during
            // activation and reaches OpenDevice.
            _database = database;
            m_bBTRetry = true;
            return base.Activate(panel, database);
        }
        #endregion

        #region FirmwareLoad
        protected override Device OpenDevice()
        {
            Config config = new Config(_database);
            // The setting is stored as a number, default "0", and cast straight to the enum; a
            // non-numeric stored value makes Convert.ToInt32 throw.
            Obbera320Connection conn = (Obbera320Connection)Convert.ToInt32(config.getValue("Obbera320.Connection", "0"));
            if (conn != Obbera320Connection.CRADLE)
                m_bBTRetry = true;

            // With a cradle, one null result stops further factory calls, and this returns null
            // until Activate sets the flag again.
            if (m_bBTRetry)
            {
                Obbera330 = FactoryObbera320.CreateInstance(m_programType, conn, config.LogCommunication, 0);
                if (Obbera330 == null)
                    m_bBTRetry = false;
                return Obbera330;
            }
            else
                return null;
        }
        #endregion

        public override bool Deactivate()
        {
            return base.Deactivate();
        }
    }
}

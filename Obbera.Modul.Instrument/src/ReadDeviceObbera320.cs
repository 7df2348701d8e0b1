/*
 * Provides the read page for the Obbera 320 by building on the 330 read page. It is offered only
 * in EasyHeat to users with read rights, with its own category, header, icon, index and configure
 * link. OpenDevice reads the configured 320 connection and asks the 320 factory for a device. A
 * cradle connection gets one attempt per Activate, while other connections try every time.
 * Classic-330 handling is switched off.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera330Factory;
using Obbera.Modul.Instrument;

namespace Obbera.Modul.Instrument
{
    public class ReadDeviceObbera320 : ReadDeviceObbera330
    {
        #region Member variables
        /// <summary>
        /// Separate from the base's private retry flag; Activate sets it and a null factory result
        /// clears it.
        /// </summary>
        private bool _bBTRetry;
        #endregion
        #region Construction & Destruction
        /// <summary>
        /// Leaves Device as the 330 constructor set it, DeviceSurface.OBBERA330.
        /// </summary>
        public ReadDeviceObbera320()
        {
        }
        #endregion

        #region Modul interface
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            m_programType = programType;

            return programType == ProgramType.EasyHeat && config.IsObbera320 && ((userRights & UserRights.READ) == UserRights.READ);
        }

        public override int Activate(Panel panel, Database database)
        {
            _bBTRetry = true;
            return base.Activate(panel, database);
        }

        public override string GetCategory()
        {
            string strCategory = string.Empty;
            // Only EasyHeat has a category text; any other program type yields an empty string,
            // which fits ShowModul hiding the page outside EasyHeat.
            switch (m_programType)
            {
                case ProgramType.EasyHeat:
                    strCategory = Localize.GetText(m_rm, "CategoryObbera320");
                    break;
            }
            return strCategory;
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameReadDevice");
        }

        protected override string GetHeader()
        {
            return Localize.GetText(m_rm, "ReadDevice320");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.instrument320Read;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera320ReadBitmap");
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, EventArgs e)
        {
            OnLinkModul(ModulIndex.instrument320Configure);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }
        #endregion

        #region ReadDevice
        /// <summary>
        /// Does not call the base version, so the base's m_connection is not set from here and
        /// IsActivatingMSDSupportedByDevice reads whatever that field already holds.
        /// </summary>
        protected override Device OpenDevice()
        {
            Config config = new Config(m_database);
            Obbera320Connection conn = (Obbera320Connection)Convert.ToInt32(config.getValue("Obbera320.Connection", "0"));

            // Connections other than the cradle always try the factory; for the cradle, one null
            // result stops further tries until Activate.
            if (conn != Obbera320Connection.CRADLE)
                _bBTRetry = true;

            if (_bBTRetry)
            {
                Obbera330 = ElnoRex.Obbera330Factory.FactoryObbera320.CreateInstance(m_programType, conn, config.LogCommunication, 0);
                if (Obbera330 == null)
                    _bBTRetry = false;
                return Obbera330;
            }
            else
                return null;
        }

        /// <summary>
        /// Returning false makes the inherited code report location data for update and use owner
        /// address "1".
        /// </summary>
        protected override bool IsClassicAndOldObbera330()
        {
            return false;
        }
        #endregion
    }
}

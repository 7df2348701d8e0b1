/*MODUL 3181*/
namespace Obbera.Modul.Instrument
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    using Infragistics.Win.UltraWinGrid;

    using Obbera.Base;
    using DalmeRex;
    using ElnoRex;
    using ElnoRex.Obbera350_2010;

    /// <summary>
    /// Load-device module for the 324: it shows only in the Basic program for users with instrument
    /// read rights, and it opens its device from the database configuration.
    /// </summary>
    public class LoadDeviceObbera324 : LoadDevice
    {
        private ResourceManager m_rm = null;
        /// <summary>
        /// Set only by a ShowModul call that passes both checks; Activate hands it on to the base
        /// ProgramType.
        /// </summary>
        private ProgramType     m_programType;
        private Database        m_database = null;
        /// <summary>
        /// Null until OpenDevice runs; IsActivateButtonVisible and SetActiveLocation dereference
        /// it, so both depend on a device having been opened.
        /// </summary>
        private Obbera324        m_324;

        public LoadDeviceObbera324()
        {
            this.m_rm = new ResourceManager("Obbera.Modul.Instrument.ModulInstrument", GetType().Assembly);

            Device = InstrumentIndex.Obbera324;
        }

        protected override string GetHeader()
        {
            return Localize.GetText(m_rm, "LoadDevice324");
        }

        protected override ElnoRex.Device OpenDevice()
        {
            // Builds the configuration from the database stored by Activate, so OpenDevice relies
            // on Activate having run first.
            Config dbConfig = new Config(m_database);

            // Additional log-communication parameter.
            m_324 = new Obbera324(dbConfig.Connection324, dbConfig.LogCommunication, 0);

            return m_324;
        }

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            // A caller without ReadInstruments is rejected before the program type is recorded.
            if ((userRights & UserRights.ReadInstruments) == 0)
                return false;

            if (programType != ProgramType.Basic)
                return false;

            m_programType = programType;

            // Rights and program type decide visibility only together with the configuration flag;
            // for example, Basic with read rights but IsObbera324 false still hides the module.
            return config.IsObbera324;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera324");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameLoadDevice");
        }

        public override int GetIndex()
        {
            return (int)InstrumentIndex.Obbera324Load;
        }

        public override Bitmap GetBitmap()
        {
            return ((Bitmap)m_rm.GetObject("Obbera324LoadBitmap"));
        }

        public override int Activate(Panel panel, Database database)
        {
            m_database = database;

            ProgramType = m_programType;

            return base.Activate(panel, database);
        }

        public override bool Deactivate()
        {
            return base.Deactivate();
        }

        protected override void OnButtonConfigureInstrumentClicked(object sender, System.EventArgs e)
        {
            this.OnLinkModul(ModulIndex.ConfigureObbera324);
        }

        protected override bool IsActivateButtonVisible
        {
            // The activate button is offered only while the device reports no measurement in
            // progress.
            get { return !this.m_324.IsPerformingAnyMeasurements();}
        }

        protected override void SetActiveLocation(LocationDescr location)
        {
            this.m_324.ActiveLocation = location;
        }

        protected override bool IsActivationPossibleOnThisBox(int iCanId)
        {
            return true;
        }
    }
}

/*
 * Builds a tabbed configuration screen inside the panel handed to Activate and drives it from a
 * timer. Each tick either tries to connect (any state but Active) or pings the instrument with
 * IsAlive, and a failed ping closes it and marks every page disconnected. SetState sets the
 * polling interval and the info text, and the end of each tick shows either the info box or the
 * tabs and Ready. Any page edit enables Ready, and both Ready and leaving with unsaved changes run
 * SaveDataToDevice, which applies every page. Subclasses change the virtual hooks for the accepted
 * device type, the connection, print texts, time setting and the header.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330Factory;
using ElnoRex.Obbera330General;
using Obbera.Modul.Obbera330.TabPages;

namespace Obbera.Modul.Obbera330
{
    /// <summary>
    /// Configuration of an instrument of the 330 family: connects to it when activated (and keeps
    /// polling it), shows its pages and applies them on Ready.
    /// </summary>
    public abstract class ConfigureObbera330 : Interface
    {
        /// <summary>
        /// Looked up in the assembly of the runtime type, so a subclass in another assembly needs
        /// these resources itself.
        /// </summary>
        protected ResourceManager m_rm;
        /// <summary>
        /// Set only by ShowModulParent, so that call must come before Activate or the pages and
        /// CreateDevice get the enum's default value.
        /// </summary>
        protected ProgramType m_programType;
        /// <summary>
        /// Null whenever no instrument is open; set by Connect and cleared by CloseDevice.
        /// </summary>
        protected Obbera330General m_device;

        private Database m_database;
        private Panel m_modulPanel;
        /// <summary>
        /// Decides what a tick does next, which controls are shown and how often the timer fires.
        /// </summary>
        private State m_state;
        private Timer m_timer;
        /// <summary>
        /// Set for the length of a tick, so a tick that arrives while another is still running
        /// returns at once.
        /// </summary>
        private bool m_bIsInTimer;
        private TInfoBox m_infoBox;
        private TButtonX m_buttonSave;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl m_tabControl;
        /// <summary>
        /// The order here is both the order of the tabs and the order in which pages are applied.
        /// </summary>
        private Collection<TabPageConfig> m_tabPages;

        public ConfigureObbera330()
        {
            m_rm = new ResourceManager("Obbera.Modul.Obbera330.ModulObbera330", this.GetType().Assembly);
            m_state = State.Off;
        }

        #region module

        /// <summary>
        /// Only users with the Installer right see the module; for them the program type is kept
        /// for creating the device and the pages.
        /// </summary>
        protected bool ShowModulParent(ProgramType programType, UserRights userRights, Config config)
        {
            if ((userRights & UserRights.Installer) == 0)
                return false;
            m_programType = programType;
            return true;
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameConfigure330380");
        }
        #endregion

        #region what the instruments differ in

        /// <summary>
        /// Handed to the instrument on every successful connection.
        /// </summary>
        public virtual bool UsesParticleMeasurement
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the instrument that answered is one this module configures.
        /// </summary>
        protected virtual bool IsConnectionAllowed()
        {
            // Reads DeviceType, which is known only after m_device.Connect has run.
            return m_device.DeviceType == DeviceType.Obbera330 || m_device.DeviceType == DeviceType.Obbera330_2010;
        }

        protected virtual Obbera330General CreateDevice(Config config)
        {
            // The configuration (013) stores the connection's name, older settings its number.
            Obbera330Connection communication = (Obbera330Connection)Enum.Parse(typeof(Obbera330Connection), config.getValue("Obbera330.Connection", "0"), true);
            // Where a subclass has neither Bluetooth nor IrDA, either stored choice falls back to
            // USB; for example a stored "Bluetooth" then opens USB.
            if (!HasBluetoothAndIrDA() && (communication == Obbera330Connection.Bluetooth || communication == Obbera330Connection.IrDA))
                communication = Obbera330Connection.USB;
            return FactoryObbera330.CreateInstance(m_programType, communication, config.LogCommunication, 0);
        }

        protected virtual bool DeviceHasPrintTexts()
        {
            return true;
        }

        /// <summary>
        /// Whether the instrument's clock is set to the PC's on connection (Config.SynchronizeTime).
        /// </summary>
        protected virtual bool UserIsAllowedToChangeTime()
        {
            return true;
        }

        protected virtual bool HasBluetoothAndIrDA()
        {
            return true;
        }

        protected virtual string GetHeaderLine()
        {
            return Localize.GetText(m_rm, "HeaderConfigure330380");
        }

        #endregion

        /// <summary>
        /// Builds the controls and pages, starts polling and runs the first tick at once, so the
        /// search starts now and not 5000 ms later.
        /// </summary>
        public override int Activate(Panel panel, Database database)
        {
            m_database = database;
            m_modulPanel = panel;
            panel.SuspendLayout();

            m_tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            // Stays hidden until the state is Active; each tick sets its visibility.
            m_tabControl.Hide();
            m_tabControl.InterTabSpacing = 0;
            m_tabControl.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2007;
            m_tabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.MultiLine;
            m_modulPanel.Controls.Add(m_tabControl);

            m_buttonSave = new TButtonX(m_rm, "Ready");
            m_buttonSave.Click += new EventHandler(OnApplyClicked);
            m_modulPanel.Controls.Add(m_buttonSave);

            m_infoBox = new TInfoBox();
            m_infoBox.Height = 50;
            m_infoBox.Text = Localize.GetText(m_rm, "State.SearchingDevice");
            m_modulPanel.Controls.Add(m_infoBox);

            m_tabPages = new Collection<TabPageConfig>();
            m_tabPages.Add(new TabPageSensor(m_rm, m_database, m_programType));
            m_tabPages.Add(new TabPageMemory(m_rm, m_database, m_programType));
            m_tabPages.Add(new TabPageCalibration(m_rm, m_database, m_programType));
            // Only instruments with print texts get that page, so the number of tabs can differ
            // between subclasses.
            if (DeviceHasPrintTexts())
                m_tabPages.Add(new TabPagePrintText(m_rm, m_database));
            m_tabPages.Add(new TabPageTest(m_rm, m_database));
            foreach (TabPageConfig tabPage in m_tabPages)
            {
                m_tabControl.Tabs.Add(tabPage);
                tabPage.Init();
                // Any edit on a page enables Ready, which is how unsaved changes are tracked.
                tabPage.ValuesChanged += new EventHandler(OnValuesChanged);
            }
            // Tabs[0] always exists, because the sensor page is always added first.
            m_tabControl.Tabs[0].Selected = true;

            m_state = State.Off;
            m_timer = new Timer();
            m_timer.Interval = 5000;
            m_timer.Tick += new EventHandler(OnTimerTick);
            m_timer.Enabled = true;
            m_bIsInTimer = false;
            // The timer must already exist here, because a tick returns at once while m_timer is
            // null.
            OnTimerTick(this, EventArgs.Empty);
            OnResize(this, EventArgs.Empty);
            m_modulPanel.Resize += new EventHandler(OnResize);

            panel.ResumeLayout();
            // Ready starts disabled whatever the pages' Init or the first tick did to it.
            m_buttonSave.Enabled = false;
            OnModulHeader(GetHeaderLine());
            return 0;
        }

        public override bool Deactivate()
        {
            // Ready is enabled only while there are unsaved changes.
            if (m_buttonSave.Enabled)
            {
                // Yes saves and stays in the module when saving fails; Cancel or closing the
                // dialog also stays.
                switch (Error.showYesNoCancel(m_rm, 21030))
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        if (!SaveDataToDevice())
                            return false;
                        break;
                    default:
                        return false;
                }
            }
            // Removing a new delegate works because delegates are equal when their target and
            // method are.
            m_modulPanel.Resize -= new EventHandler(OnResize);
            // The timer is stopped and cleared before the device closes, so no tick reconnects
            // during teardown.
            m_timer.Enabled = false;
            m_timer.Dispose();
            m_timer = null;
            CloseDevice();

            m_modulPanel.Controls.Clear();
            m_tabControl.Dispose();
            m_tabControl = null;
            return true;
        }

        /// <summary>
        /// Example: a panel of 800 by 600 with a button 30 high puts the button at top 560 and
        /// makes the tab control 766 wide and 540 high; the info box lies over it and only one of
        /// the two is visible.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            m_infoBox.Left = 5;
            m_infoBox.Top = 10;
            m_infoBox.Width = m_modulPanel.Width - 16;
            m_buttonSave.Left = 10;
            m_buttonSave.Top = m_modulPanel.Height - m_buttonSave.Height - 10;
            m_tabControl.Left = 10;
            m_tabControl.Top = 10;
            m_tabControl.Width = m_modulPanel.Width - m_tabControl.Left - 24;
            m_tabControl.Height = m_buttonSave.Top - m_tabControl.Top - 10;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (m_bIsInTimer || m_timer == null)
                return;
            m_bIsInTimer = true;

            // Any state but Active, including PowerDown and Charging, makes the tick try a full
            // connect again.
            if (m_state != State.Active)
                Connect();
            else
            {
                try
                {
                    // Any exception, not only DeviceException, counts as a lost instrument.
                    m_device.IsAlive();
                }
                catch (Exception)
                {
                    CloseDevice();
                    foreach (TabPageConfig tabPage in m_tabPages)
                        tabPage.Connected = false;
                    SetState(State.Off);
                }
            }

            m_infoBox.Visible = m_state != State.Active;
            m_tabControl.Visible = m_state == State.Active;
            m_buttonSave.Visible = m_state == State.Active;
            m_bIsInTimer = false;
        }

        /// <summary>
        /// Opens the instrument that answers on the configured connection and hands it to the pages.
        /// </summary>
        private void Connect()
        {
            // The configuration is read again on every attempt, so a changed connection setting is
            // used at the next try.
            Config config = new Config(m_database);
            try
            {
                m_device = CreateDevice(config);
                if (m_device == null)
                {
                    SetState(State.Off);
                    return;
                }
                // Subscribed before Connect, so the connection's own messages are logged.
                m_device.LogMessage += new Base.Log.LogEvent(OnLogMessage);
                m_device.Connect();
                if (!IsConnectionAllowed())
                {
                    CloseDevice();
                    SetState(State.NotSupported);
                    return;
                }
                m_device.SetUseParticleMeasurement(UsesParticleMeasurement);
                // Only when the subclass allows it and the configuration asks for it.
                if (UserIsAllowedToChangeTime() && config.SynchronizeTime)
                    m_device.SynchronizeTime();
                SetState(State.Active);
                // Pages get the device only after the state is Active.
                foreach (TabPageConfig tabPage in m_tabPages)
                {
                    tabPage.Device = m_device;
                    tabPage.Connected = true;
                }
                // Values the pages read from the instrument are no changes.
                m_buttonSave.Enabled = false;
            }
            catch (DeviceException ex)
            {
                // Only DeviceException is caught here; the device is closed in every case so the
                // next tick starts from nothing.
                CloseDevice();
                switch (ex.DeviceError)
                {
                    case DeviceError.NoPCCommandsAllowed:
                        SetState(State.PowerDown);
                        break;
                    case DeviceError.DeviceBusy:
                        SetState(State.Charging);
                        break;
                    default:
                        SetState(State.Off);
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing when no device is open, so it can be called twice; Disconnect errors are
        /// dropped so that Dispose always runs.
        /// </summary>
        private void CloseDevice()
        {
            if (m_device == null)
                return;
            try
            {
                m_device.Disconnect();
            }
            catch (DeviceException)
            {
            }
            m_device.Dispose();
            m_device = null;
        }

        private void SetState(State state)
        {
            m_state = state;
            // An absent or unsupported instrument is polled every 5000 ms; Active, PowerDown and
            // Charging every 1000 ms, so a busy instrument is picked up quickly.
            m_timer.Interval = state == State.Off || state == State.NotSupported ? 5000 : 1000;
            // Active sets no text because the info box is hidden then.
            switch (state)
            {
                case State.Off:
                    m_infoBox.Text = Localize.GetText(m_rm, "State.NotConnected");
                    break;
                case State.NotSupported:
                    m_infoBox.Text = Localize.GetText(m_rm, "State.NotSupported");
                    break;
                case State.PowerDown:
                    m_infoBox.Text = Localize.GetText(m_rm, "State.NoPCCommands");
                    break;
                case State.Charging:
                    m_infoBox.Text = Localize.GetText(m_rm, "State.Charging");
                    break;
            }
        }

        private void OnValuesChanged(object sender, EventArgs e)
        {
            m_buttonSave.Enabled = true;
        }

        private void OnApplyClicked(object sender, EventArgs e)
        {
            // The success message appears only when every page applied; failures report for
            // themselves.
            if (SaveDataToDevice())
                Error.showInfo(m_rm, 21031);
        }

        /// <summary>
        /// Applies every page; the first that fails is selected and the user told.
        /// </summary>
        private bool SaveDataToDevice()
        {
            // Every page is applied even after one fails, but only the first failing page is
            // selected, and Ready stays enabled so the user can retry.
            TabPageConfig failed = null;
            foreach (TabPageConfig tabPage in m_tabPages)
            {
                if (!tabPage.Apply() && failed == null)
                    failed = tabPage;
            }
            if (failed != null)
            {
                failed.Selected = true;
                Error.showInfo(m_rm, 21032);
                return false;
            }
            m_buttonSave.Enabled = false;
            return true;
        }
    }
}

/*
 * Hosts a device configuration module inside a panel supplied by the host. Activate builds a
 * hidden tab control, an info box and a save button, creates the Obbera324 device object and four
 * TabPageConfig pages that share it, then starts a timer. Each tick either tries to connect,
 * retrying after 1 or 5 seconds depending on the device error, or, once connected, pings the
 * device and lets every page refresh itself. Pages raise ValuesChanged to enable the save button,
 * and SaveDataToDevice calls Apply on every page. Deactivate asks about unsaved edits, then stops
 * the timer, disposes the device and tab control and clears the panel, so it must follow Activate.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.ObjectModel;
using Obbera.Base;
using DalmeRex;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using ElnoRex.Obbera350_2010;
using Obbera.Modul.Obbera324.TabPagesConfig;

namespace Obbera.Modul.Obbera324
{
    using Obbera324 = ElnoRex.Obbera350_2010.Obbera324;

    public class Configure324 : Interface
    {
        /// <summary>
        /// Set in Activate and reused on every timer tick to build a fresh Config.
        /// </summary>
        private Database m_database;

        private ResourceManager m_rm;
        private ProgramType m_programType;

        private Panel m_modulPanel;
        private Obbera324 m_obbera324;
        /// <summary>
        /// True between a successful Connect and the first failed IsAlive; it decides which branch
        /// a timer tick takes and which controls are visible.
        /// </summary>
        private bool m_bConnected;
        private Timer m_timer;
        /// <summary>
        /// Re-entry guard, so a tick that starts while an earlier one is still running returns at
        /// once.
        /// </summary>
        private bool m_bIsInTimer;

        private TInfoBox m_infoBox;

        private TButtonX m_buttonSave;

        private Infragistics.Win.UltraWinTabControl.UltraTabControl m_tabControl;

        /// <summary>
        /// Pages in tab order; every connect, disconnect, tick and save is fanned out over this
        /// collection.
        /// </summary>
        private Collection<TabPageConfig> m_tabPages;

        public Configure324()
        {
            m_rm = new ResourceManager("Obbera.Modul.Obbera324.ModulObbera324", this.GetType().Assembly);

            m_bConnected = false;
        }

        /// <summary>
        /// Shows the module only when the user has the Installer bit, the program type is Analysis
        /// and the config enables Obbera324. m_programType is stored only after the first two
        /// checks pass.
        /// </summary>
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            if ((userRights & UserRights.Installer) == 0)
                return false;
            if (programType != ProgramType.Analysis)
                return false;
            m_programType = programType;
            if (!config.IsObbera324)
                return false;
            return true;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "CategoryObbera324");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "NameConfigure324");
        }

        public override int GetIndex()
        {
            return (int)UIIndex.Configure_324;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera324Configure32");
        }

        public override int Activate(Panel panel, Database database)
        {
            m_database = database;
            Config config = new Config(m_database);

            panel.SuspendLayout();

            m_modulPanel = panel;
            m_obbera324 = new Obbera324(config.Connection324, config.LogCommunication, 0);
            m_obbera324.LogMessage += new Base.Log.LogEvent(OnLogMessage);
            // Cleared because a new device object starts unconnected; the first timer tick
            // performs the connect.
            m_bConnected = false;
            // Tabs
            m_tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            // Stays hidden until a tick succeeds in connecting; OnTimerTick switches it and the
            // info box between visible and hidden.
            m_tabControl.Hide();
            m_tabControl.InterTabSpacing = 0;
            m_tabControl.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2007;
            m_tabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.MultiLine;
            m_modulPanel.Controls.Add(m_tabControl);
            // Buttons etc.
            m_buttonSave = new TButtonX(m_rm, "Ready");
            m_buttonSave.Click += new EventHandler(OnApplyClicked);
            m_modulPanel.Controls.Add(m_buttonSave);
            m_infoBox = new TInfoBox();
            m_infoBox.Left = 5;
            m_infoBox.Top = 10;
            m_infoBox.Width = m_modulPanel.Width - 16;
            m_infoBox.Height = 50;
            m_infoBox.Text = Localize.GetText(m_rm, "State.SearchingDevice");
            m_modulPanel.Controls.Add(m_infoBox);
            m_infoBox.Show();
            // TabPages
            m_tabPages = new Collection<TabPageConfig>();
            m_tabPages.Add(new TabPageDevice(m_rm, m_database));

            m_tabPages.Add(new TabPageClock(m_rm, m_database));

            m_tabPages.Add(new TabPagePrintText(m_rm, m_database));

            m_tabPages.Add(new TabPageMemory(m_rm, m_database));

            // Each page gets the shared device through Init, and its log and change events are
            // routed to this module. Selecting every page in turn and then tab 0 leaves the first
            // page selected.
            foreach(TabPageConfig tabPageConfig in m_tabPages)
            {
                m_tabControl.Tabs.Add(tabPageConfig);
                tabPageConfig.Init(m_obbera324);
                tabPageConfig.LogMessage += new Base.Log.LogEvent(OnLogMessage);
                tabPageConfig.ValuesChanged += new EventHandler(OnValuesChanged);
                tabPageConfig.Selected = true;
            }
            m_tabControl.Tabs[0].Selected = true;

            m_timer = new Timer();
            m_timer.Interval = 5000;
            m_timer.Tick += new EventHandler(OnTimerTick);
            m_timer.Enabled = true;
            m_bIsInTimer = false;
            // Runs one tick at once, so the first connect attempt doesn't wait for the 5 second
            // interval.
            OnTimerTick(this, EventArgs.Empty);
            OnResize(this, null);
            m_modulPanel.Resize += new EventHandler(OnResize);

            panel.ResumeLayout();
            // The button stays disabled until a page reports a change. It is also hidden here, but
            // a successful tick shows it again.
            m_buttonSave.Enabled = false;
            m_buttonSave.Hide();
            OnModulHeader(Localize.GetText(m_rm, "NameConfigure324"));
            return 0;
        }

        public override bool Deactivate()
        {
            // An enabled save button means unsaved edits. Yes saves first and keeps the module
            // active if saving fails; Cancel or any other result also keeps it active by returning
            // false.
            if (m_buttonSave.Enabled)
            {
                switch (Error.showYesNoCancel(m_rm, (int)ErrorCodes.SaveConfigure324))
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        if (!SaveDataToDevice())
                        {
                            Error.showInfo(m_rm, (int)ErrorCodes.ErrorTransmitData);
                            return false;
                        }
                        break;
                    case DialogResult.Cancel:
                    default:
                        return false;
                }
            }
            // The timer is stopped and disposed before the device, so no tick can reach a disposed
            // device object.
            m_modulPanel.Resize -= new EventHandler(OnResize);
            m_timer.Enabled = false;
            m_timer.Dispose();
            m_timer = null;
            m_obbera324.LogMessage -= new Base.Log.LogEvent(OnLogMessage);
            m_obbera324.Dispose();
            m_bConnected = false;

            Form form = (Form)m_modulPanel.TopLevelControl;
            form.AcceptButton = null;

            m_tabControl.Tabs.Clear();
            m_tabControl.Dispose();
            m_tabControl = null;
            m_modulPanel.Controls.Clear();
            return true;
        }

        /// <summary>
        /// The tab control fills the space above the save button. Example: a 600x400 panel and a 30
        /// px button give button top 360, tab width 600-10-24 = 566 and tab height 360-10-10 = 340.
        /// The null check covers calls after Deactivate has released the tab control.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            m_infoBox.Left = 5;
            m_infoBox.Top = 10;
            m_infoBox.Width = m_modulPanel.Width - 16;
            m_buttonSave.Left = 10;
            m_buttonSave.Top = m_modulPanel.Height - m_buttonSave.Height - 10;
            if (m_tabControl != null)
            {
                m_tabControl.Left = 10;
                m_tabControl.Top = 10;
                m_tabControl.Width = m_modulPanel.Width - m_tabControl.Left - 24;
                m_tabControl.Height = m_buttonSave.Top - m_tabControl.Top - 10;
            }
        }

        public void OnTimerTick(object sender, EventArgs e)
        {
            if (m_bIsInTimer == true)
                return;
            m_bIsInTimer = true;

            Config config = new Config(m_database);

            if (m_bConnected == false)
            {
                m_infoBox.Text = "connecting";
                try
                {
                    m_obbera324.Connect();

                    m_bConnected = true;
                    foreach(TabPageConfig tabPageConfig in m_tabPages)
                        tabPageConfig.Connected = m_bConnected;
                    // Once connected, the device is polled every second.
                    m_timer.Interval = 1000;
                    // Disabled after the pages receive Connected, because loading stored values
                    // (the clock page's checkbox) can raise ValuesChanged and would otherwise mark
                    // the data as edited.
                    m_buttonSave.Enabled = false;
                }
                catch (ElnoRex.DeviceException ex)
                {
                    // Charging or PC-commands-blocked states retry after 1 second; any other
                    // device error retries after 5 seconds. Exceptions other than DeviceException
                    // are not caught here.
                    switch (ex.DeviceError)
                    {
                        case ElnoRex.DeviceError.NoPCCommandsAllowed:
                            m_infoBox.Text = Localize.GetText(m_rm, "State.NoPCCommands");
                            m_timer.Interval = 1000;
                            break;
                        case ElnoRex.DeviceError.DeviceBusy:
                            m_infoBox.Text = Localize.GetText(m_rm, "State.Charging");
                            m_timer.Interval = 1000;
                            break;
                        default:
                            m_timer.Interval = 5000;
                            m_infoBox.Text = Localize.GetText(m_rm, "State.NotConnected");
                            break;
                    }
                }
            }
            else
            {
                // Check connection
                try
                {
                    // Any exception from IsAlive or from a page's tick counts as a lost
                    // connection.
                    m_obbera324.IsAlive();
                    foreach(TabPageConfig tabPageConfig in m_tabPages)
                        tabPageConfig.OnTimerTick();
                }
                catch
                {
                    m_bConnected = false;
                    // EnableSelect is cleared on every page while the pages are told they are
                    // disconnected, and set again afterwards.
                    foreach (TabPageConfig tabPageConfig in m_tabPages)
                        tabPageConfig.EnableSelect = false;
                    foreach(TabPageConfig tabPageConfig in m_tabPages)
                        tabPageConfig.Connected = false;
                    foreach (TabPageConfig tabPageConfig in m_tabPages)
                        tabPageConfig.EnableSelect = true;
                    m_timer.Interval = 5000;
                    m_infoBox.Text = Localize.GetText(m_rm, "State.NotConnected");
                }
            }

            // Exactly one of the two views is shown: the info box while disconnected, the tabs and
            // save button while connected.
            m_infoBox.Visible = !m_bConnected;
            m_tabControl.Visible = m_bConnected;
            m_buttonSave.Visible = m_bConnected;

            m_bIsInTimer = false;
        }

        private void OnValuesChanged(object sender, EventArgs e)
        {
            m_buttonSave.Enabled = true;
        }

        private void OnApplyClicked(object sender, EventArgs e)
        {
            // Only success is reported here; a failing Apply leaves the button enabled.
            if (SaveDataToDevice() == true)
            {
                Error.showInfo(m_rm, (int)ErrorCodes.SaveConfigure324Successfull);
            }
        }

        private bool SaveDataToDevice()
        {
            bool bSuccess = true;

            // &= makes every page's Apply run even after an earlier one fails. Example: results
            // true, false, true, true give false, and the button stays enabled for another try.
            foreach(TabPageConfig tabPageConfig in m_tabPages)
                bSuccess &= tabPageConfig.Apply();

            if (bSuccess == true)
            {
                m_buttonSave.Enabled = false;
            }
            return bSuccess;
        }

        public override Bitmap GetSmallBitmap()
        {
            return (Bitmap)m_rm.GetObject("ConfigureDevice16");
        }
    }
}

/*
 * Shows five configuration pages for one box of a 350 (2010) and buttons to apply them, pick the
 * box, its partner boxes and its dilution. Activate uses a device set through Device or makes one
 * from the configured connection, connects at once and then polls every 2000 ms. Connect records
 * the result in m_bConnected, picks a box with SelectMessbox, which fills the pages, and
 * ShowConnection shows and enables the controls to match. The timer, the tab change and Ready
 * share m_bBusy, so a poll never runs between a page's reads or writes. Deactivate asks about
 * changes of a connected instrument, then stops the timer, clears the panel and drops the device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using Obbera.Base.Log;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera350_2010;
using Obbera.Modul.Obbera350_2010.TabPages2010;

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// Configures a 350 (2010): the pages of one box of the instrument (display, diagnostics,
    /// print texts, smoke number, sensors), the box to configure, its partner boxes and its
    /// dilution. The info box stands while the instrument does not answer; the timer looks for
    /// it again.
    /// </summary>
    public class ConfigureObbera350_2010 : Interface
    {
        private ResourceManager m_rm;
        private Database m_database;
        private Panel m_modulPanel;
        /// <summary>
        /// Null after Deactivate, so the next Activate builds a new one unless Device is set first.
        /// </summary>
        private ElnoRex.Obbera350_2010.Obbera350_2010 m_device;
        /// <summary>
        /// Made once in the constructor and started and stopped on each activation, so the same
        /// timer serves every activation.
        /// </summary>
        private Timer m_timer;
        /// <summary>
        /// Result of the last Connect or IsAlive; the pages, the buttons and the dirty check all
        /// follow it.
        /// </summary>
        private bool m_bConnected;
        /// <summary>
        /// Set by a tick, a tab change and Ready; a tick returns while it is set and a tab change
        /// then skips reading.
        /// </summary>
        private bool m_bBusy;
        /// <summary>
        /// Kept across reconnects so an earlier choice is reused; cleared when the instrument stops
        /// answering, so the next connection chooses again.
        /// </summary>
        private Messbox m_messbox;

        private TInfoBox m_infoBox;
        private UltraTabControl m_tabControl;
        private List<TabPageConfig2010> m_tabPages;
        private TButtonX m_buttonApply;
        private TButtonX m_buttonBox;
        private TButtonX m_buttonPartner;
        private TButtonX m_buttonDilution;

        public ConfigureObbera350_2010()
        {
            m_rm = new ResourceManager("Obbera.Modul.Obbera350_2010.ModulObbera350_2010", GetType().Assembly);
            // Filled in Activate and cleared in Deactivate, so pages never pile up over
            // activations.
            m_tabPages = new List<TabPageConfig2010>();
            m_timer = new Timer();
            m_timer.Interval = 2000;
            m_timer.Tick += new EventHandler(OnTimerTick);
        }

        #region Interface

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
        {
            // Shown only for the 350 program with the 2010 setting in the configuration.
            return programType == ProgramType.Obbera_350 && config.IsObbera350_2010;
        }

        public override string GetCategory()
        {
            return Localize.GetText(m_rm, "Category.Text");
        }

        public override string GetName()
        {
            return Localize.GetText(m_rm, "Modul.ConfigureObbera350_2010.Text");
        }

        public override int GetIndex()
        {
            return (int)ModulIndex.Easyheat_ConfigureObbera350_2010;
        }

        public override Bitmap GetBitmap()
        {
            return (Bitmap)m_rm.GetObject("Obbera350Bitmap");
        }

        /// <summary>
        /// The instrument; made from the configured connection on activation when none is set.
        /// </summary>
        public ElnoRex.Obbera350_2010.Obbera350_2010 Device
        {
            get { return m_device; }
            set { m_device = value; }
        }

        /// <summary>
        /// Looks for the instrument while the module is active.
        /// </summary>
        public Timer Timer
        {
            get { return m_timer; }
        }

        public override int Activate(Panel panel, Database database)
        {
            m_database = database;
            m_modulPanel = panel;
            OnModulHeader(GetName());
            if (m_device == null)
            {
                m_device = new ElnoRex.Obbera350_2010.Obbera350_2010(new Config(database).Connection350, false);
            }
            // Subscribed on every Activate and removed again in Deactivate, so messages are not
            // logged twice.
            m_device.LogMessage += new LogEvent(OnLogMessage);

            panel.SuspendLayout();
            m_infoBox = new TInfoBox(Localize.GetText(m_rm, "Infobox.NoInstrument.Text"), 10, 10, 400, 60);
            m_infoBox.Name = "InfoBox";
            panel.Controls.Add(m_infoBox);

            m_tabControl = new UltraTabControl();
            m_tabControl.Name = "TabControlDevice";
            // Hidden until ShowConnection finds the instrument connected.
            m_tabControl.Visible = false;
            m_tabPages.Add(new TabPageDisplay2010(m_rm, database));
            m_tabPages.Add(new TabPageDiagnostics2010(m_rm, database));
            m_tabPages.Add(new TabPagePrintText(m_rm, database));
            m_tabPages.Add(new TabPageSmokeNumber2010(m_rm, database));
            m_tabPages.Add(new TabPageSensorData2010(m_rm, database));
            foreach (TabPageConfig2010 page in m_tabPages)
            {
                m_tabControl.Tabs.Add(page);
                page.Init();
                // The device is handed over before any connection; FillPages hands it over again
                // with the box.
                page.Device = m_device;
            }
            // Subscribed after the tabs are added, so no Fill runs while the tabs are being added.
            m_tabControl.SelectedTabChanged += new SelectedTabChangedEventHandler(OnSelectedTabChanged);
            panel.Controls.Add(m_tabControl);

            m_buttonApply = new TButtonX(m_rm, "Ready");
            m_buttonApply.Click += new EventHandler(OnApplyButtonClick);
            m_buttonBox = new TButtonX(m_rm, "SelectBox");
            m_buttonBox.Click += new EventHandler(OnBoxButtonClick);
            m_buttonPartner = new TButtonX(m_rm, "PartnerBox");
            m_buttonPartner.Click += new EventHandler(OnPartnerButtonClick);
            m_buttonDilution = new TButtonX(m_rm, "Dilution");
            m_buttonDilution.Click += new EventHandler(OnDilutionButtonClick);
            // All buttons start disabled; ShowConnection enables them once connected.
            foreach (TButtonX button in new TButtonX[] { m_buttonApply, m_buttonBox, m_buttonPartner, m_buttonDilution })
            {
                button.Enabled = false;
                panel.Controls.Add(button);
            }

            OnResize(this, EventArgs.Empty);
            panel.Resize += new EventHandler(OnResize);
            panel.ResumeLayout();

            // Tries at once instead of waiting 2000 ms for the first tick.
            Connect();
            m_timer.Start();
            return 0;
        }

        public override bool Deactivate()
        {
            bool bIsDirty = false;
            foreach (TabPageConfig2010 page in m_tabPages)
            {
                // Changes count only while connected: dirty pages of an instrument that stopped
                // answering are dropped without asking.
                bIsDirty |= m_bConnected && page.IsDirty;
            }
            if (bIsDirty)
            {
                // Yes stays in the module when applying fails; Cancel or closing the dialog always
                // stays.
                switch (Error.showYesNoCancel(m_rm, 28160))
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        if (!ApplyPages())
                            return false;
                        break;
                    default:
                        return false;
                }
            }
            // Stopped first so no tick touches the device during teardown.
            m_timer.Stop();
            m_modulPanel.Resize -= new EventHandler(OnResize);
            m_modulPanel.Controls.Clear();
            m_tabPages.Clear();
            m_device.LogMessage -= new LogEvent(OnLogMessage);
            m_device.Disconnect();
            // A tick still pending then returns, because it skips while m_device is null.
            m_device = null;
            m_bConnected = false;
            m_messbox = null;
            return true;
        }

        #endregion

        #region connection

        /// <summary>
        /// Connects to the instrument, chooses the box to configure and shows its pages; without
        /// an answer the info box stays.
        /// </summary>
        private void Connect()
        {
            try
            {
                // Connect alone is not enough: IsAlive must also answer, and any DeviceException
                // from either is logged and counts as not connected.
                m_device.Connect();
                m_device.IsAlive();
                m_bConnected = m_device.Connected;
            }
            catch (DeviceException exc)
            {
                OnLogMessage(Log.LogType.Message, 0, Format.Exception(exc));
                m_bConnected = false;
            }
            if (m_bConnected)
            {
                // false asks the user only when a choice is needed, so a reconnect keeps the
                // earlier box.
                SelectMessbox(false);
            }
            // Runs whether or not the instrument answered, so the screen always matches
            // m_bConnected.
            ShowConnection();
        }

        /// <summary>
        /// Chooses the box to configure: the only pollutant box, or the one chosen in the box
        /// selector where there are more (always, when asked by the user); the first box where
        /// there is none.
        /// </summary>
        private void SelectMessbox(bool bAsk)
        {
            Messboxes boxes = m_device.Messboxes;
            // Only boxes of type Messbox350 count as measuring boxes for the choice.
            List<Messbox> measureBoxes = new List<Messbox>();
            foreach (Messbox box in boxes.Values)
            {
                if (box.DeviceType == DeviceType.Messbox350)
                    measureBoxes.Add(box);
            }
            Messbox messbox = m_messbox;
            // Example: two measuring boxes and none chosen opens the selector; Cancel leaves
            // messbox null, and the first box of any type is then taken below.
            if (measureBoxes.Count > 1 && (bAsk || messbox == null))
            {
                TargetMessboxSelector selector = new TargetMessboxSelector(m_rm, boxes);
                if (selector.ShowDialog() == DialogResult.OK)
                    messbox = boxes[selector.SelectedCanId];
            }
            else if (measureBoxes.Count == 1)
            {
                messbox = measureBoxes[0];
            }
            // Without measuring boxes an earlier choice is kept; with none at all the first listed
            // box is taken.
            if (messbox == null && boxes.Values.Count > 0)
            {
                messbox = boxes.Values[0];
            }
            m_messbox = messbox;
            if (m_messbox != null)
            {
                // The device is pointed at the chosen box before the pages read, and the header
                // shows it, for example "Name - Box (5)".
                m_device.CanID = m_messbox.CanID;
                OnModulHeader(GetName() + " - " + m_messbox.DeviceName + " (" + m_messbox.CanID + ")");
            }
            // Pages are refilled even when no box was found, so they never show a former box.
            FillPages();
        }

        /// <summary>
        /// Hands the pages the box and the connection and lets them read it; the chosen page reads
        /// last.
        /// </summary>
        private void FillPages()
        {
            foreach (TabPageConfig2010 page in m_tabPages)
            {
                page.Device = m_device;
                page.Messbox = m_messbox;
                page.Connected = m_bConnected;
                // Cleared before Fill, so values read from the box do not count as changes.
                page.IsDirty = false;
                page.Fill();
            }
            // The selected page reads twice: once in the loop and once more here.
            TabPageConfig2010 selected = m_tabControl.SelectedTab as TabPageConfig2010;
            if (selected != null)
                selected.Fill();
        }

        private void ShowConnection()
        {
            m_infoBox.Visible = !m_bConnected;
            m_tabControl.Visible = m_bConnected;
            m_buttonApply.Enabled = m_bConnected;
            m_buttonBox.Enabled = m_bConnected;
            // Partner and dilution need a chosen box as well as a connection.
            m_buttonPartner.Enabled = m_bConnected && m_messbox != null;
            m_buttonDilution.Enabled = m_bConnected && m_messbox != null;
        }

        /// <summary>
        /// Looks for the instrument: connects where it did not answer, shows the info box where it
        /// no longer answers.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // After Deactivate the device is null, so a late tick does nothing.
            if (m_bBusy || m_device == null)
                return;
            m_bBusy = true;
            try
            {
                if (!m_bConnected)
                {
                    Connect();
                }
                else
                {
                    try
                    {
                        m_device.IsAlive();
                    }
                    catch (DeviceException)
                    {
                        // The box is forgotten and the pages refilled as disconnected, so the next
                        // connection chooses a box again.
                        m_bConnected = false;
                        m_messbox = null;
                        FillPages();
                        ShowConnection();
                    }
                }
            }
            finally
            {
                m_bBusy = false;
            }
        }

        #endregion

        #region pages and buttons

        private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            TabPageConfig2010 page = e.Tab as TabPageConfig2010;
            // While Ready is applying, selecting a failed page does not read it again, so the
            // user's unsaved values stay on it.
            if (page != null && !m_bBusy)
            {
                m_bBusy = true;
                try
                {
                    page.Fill();
                }
                finally
                {
                    m_bBusy = false;
                }
            }
        }

        private void OnApplyButtonClick(object sender, EventArgs e)
        {
            m_bBusy = true;
            try
            {
                // The result is not needed; ApplyPages tells the user itself.
                ApplyPages();
            }
            finally
            {
                m_bBusy = false;
            }
        }

        /// <summary>
        /// Writes the changes of every page; a box that measures gets none, a failure stops at
        /// its page.
        /// </summary>
        private bool ApplyPages()
        {
            try
            {
                // The whole instrument is checked before any page is written, so nothing is
                // written during a measurement.
                if (m_device.IsPerformingAnyMeasurements())
                {
                    Error.showInfo(m_rm, 28161);
                    return false;
                }
            }
            catch (DeviceException)
            {
                // The instrument did not answer the measurement check.
                Error.showError(m_rm, 28009);
                return false;
            }
            // Pages are written in tab order; the first Failed or MeasurementRunning stops,
            // earlier pages keep what they wrote and later pages are not written.
            foreach (TabPageConfig2010 page in m_tabPages)
            {
                switch (page.Apply())
                {
                    case ApplyStatus.Failed:
                        m_tabControl.SelectedTab = page;
                        Error.showError(m_rm, 28162);
                        return false;
                    case ApplyStatus.MeasurementRunning:
                        m_tabControl.SelectedTab = page;
                        Error.showInfo(m_rm, 28161);
                        return false;
                }
            }
            return true;
        }

        private void OnBoxButtonClick(object sender, EventArgs e)
        {
            // true always opens the selector when there is more than one measuring box.
            SelectMessbox(true);
            ShowConnection();
        }

        /// <summary>
        /// Chooses the partner boxes before and after the catalytic converter and stores them on
        /// the chosen box.
        /// </summary>
        private void OnPartnerButtonClick(object sender, EventArgs e)
        {
            // Needs a chosen box; the button is enabled only when there is one.
            SelectPartnerboxDialog dialog = new SelectPartnerboxDialog(m_rm, m_device, (byte)m_messbox.CanID);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_device.SetPartnerBoxes(dialog.CanIdBefore, dialog.CanIdAfter);
            }
        }

        /// <summary>
        /// Sets the dilution factor of the chosen box.
        /// </summary>
        private void OnDilutionButtonClick(object sender, EventArgs e)
        {
            // CanID is set to the chosen box again before the device's Dilution is read for the
            // dialog.
            m_device.CanID = m_messbox.CanID;
            DilutionDialog2010 dialog = new DilutionDialog2010(m_rm, m_device.Dilution);
            dialog.CanId = m_messbox.CanID;
            dialog.t350 = m_device;
            dialog.ShowDialog();
        }

        private void OnResize(object sender, EventArgs e)
        {
            int iLeft = 10;
            // Buttons sit side by side along the bottom, 15 apart; with widths of 100 their lefts
            // are 10, 125, 240 and 355.
            foreach (TButtonX button in new TButtonX[] { m_buttonApply, m_buttonBox, m_buttonPartner, m_buttonDilution })
            {
                button.Left = iLeft;
                button.Top = m_modulPanel.Height - button.Height - 10;
                iLeft = button.Right + 15;
            }
            // Never narrower than 200, even on a very narrow panel.
            m_infoBox.Width = Math.Max(200, m_modulPanel.Width - 20);
            m_tabControl.Left = 10;
            m_tabControl.Top = 10;
            m_tabControl.Width = m_modulPanel.Width - 20;
            // Never lower than 100, even when the panel is shorter than the buttons need.
            m_tabControl.Height = Math.Max(100, m_buttonApply.Top - m_tabControl.Top - 10);
        }

        #endregion
    }
}

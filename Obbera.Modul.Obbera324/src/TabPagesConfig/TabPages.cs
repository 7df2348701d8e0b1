/*
 * Defines the tab pages of the configuration module and their shared base. TabPageConfig supplies
 * do-nothing defaults for connection changes, timer ticks and Apply, plus helpers that raise
 * LogMessage and ValuesChanged. The owning module calls Init once with the shared device, sets
 * Connected on each connect or disconnect, calls OnTimerTick on each tick while connected and
 * calls Apply when saving. TabPageMemory offers two device memory operations behind a
 * confirmation, TabPageClock shows the device time and a stored synchronize setting, and
 * TabPageDevice lists device data that it reads when the connection comes up.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using Obbera.Base;
using DalmeRex;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using ElnoRex.Obbera350_2010;
using ElnoRex;
using Infragistics.Win.UltraWinTabControl;

namespace Obbera.Modul.Obbera324.TabPagesConfig
{
    using Obbera324 = ElnoRex.Obbera350_2010.Obbera324;

    public abstract class TabPageConfig : UltraTab
    {
        public bool EnableSelect = true;

        public abstract void Init(Obbera324 obbera324);

        public virtual event Base.Log.LogEvent LogMessage;

        protected Obbera324 Device
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only; the base ignores the value, and derived pages use it to show, hide or reload
        /// their controls.
        /// </summary>
        public virtual bool Connected
        {
            set {}
        }

        public virtual void OnTimerTick()
        {}

        public virtual event EventHandler ValuesChanged;
        /// <summary>
        /// The null check lets pages call this before the owner has subscribed.
        /// </summary>
        protected virtual void OnValuesChanged()
        {
            if(ValuesChanged != null)
                ValuesChanged(this, EventArgs.Empty);
        }

        public virtual bool Apply()
        {
            return true;
        }
        /// <summary>
        /// Wraps the values in new event args with this page as sender.
        /// </summary>
        protected virtual void OnLogMessage(Base.Log.LogType logType, int iNumber, string strText)
        {
            if(LogMessage != null)
                LogMessage(this, new Base.Log.LogEventArgs(logType, iNumber, strText));
        }
        /// <summary>
        /// Forwards event args unchanged, keeping the original sender.
        /// </summary>
        protected virtual void OnLogMessage(object sender, Base.Log.LogEventArgs e)
        {
            if(LogMessage != null)
                LogMessage(sender, e);
        }
    }

    class TabPageMemory : TabPageConfig
    {
        private ResourceManager m_rm;
        private Database m_database;

        private TButtonX m_buttonClearAll;
        private TButtonX m_buttonClearEmpty;
        private TLabel m_labelClearEmpty;

        private Obbera324 m_device;

        public TabPageMemory(ResourceManager rm, Database database)
        {
            m_rm = rm;
            m_database = database;
            Text = Localize.GetText(m_rm, "Tab.Memory.Text");
        }

        /// <summary>
        /// Builds the controls stacked vertically: the first label at y = 20, each button 10 px
        /// below its label and the second label 30 px below the first button. The buttons start
        /// disabled until Connected is set to true.
        /// </summary>
        public override void Init(Obbera324 obbera324)
        {
            m_device = obbera324;
            // Alle Speicher löschen
            TLabel labelClearMemoryAllCustomer = new TLabel(Localize.GetText(m_rm, "Label.ClearMemoryAllCustomer.Text"), 10, 20);
            TabPage.Controls.Add(labelClearMemoryAllCustomer);
            m_buttonClearAll = new TButtonX(m_rm, "ClearMemory");
            m_buttonClearAll.Left = 10;
            m_buttonClearAll.Top = labelClearMemoryAllCustomer.Bottom + 10;
            m_buttonClearAll.Enabled = false;
            m_buttonClearAll.Click += new EventHandler(OnClearClickAll);
            TabPage.Controls.Add(m_buttonClearAll);
            // Leere Ordner löschen
            m_labelClearEmpty = new TLabel(Localize.GetText(m_rm, "Label.ClearEmpty.Text"), 10, m_buttonClearAll.Bottom + 30);
            TabPage.Controls.Add(m_labelClearEmpty);
            m_buttonClearEmpty = new TButtonX(m_rm, "ClearEmpty");
            m_buttonClearEmpty.Left = 10;
            m_buttonClearEmpty.Top = m_labelClearEmpty.Bottom + 10;
            m_buttonClearEmpty.Enabled = false;
            m_buttonClearEmpty.Click += new EventHandler(OnClearEmptyClick);
            TabPage.Controls.Add(m_buttonClearEmpty);

            // Applies the disconnected state at once, so the tab starts hidden.
            Connected = false;
            OnResizePage(this, EventArgs.Empty);
            TabPage.Resize += new EventHandler(OnResizePage);
        }

        public override bool Connected
        {
            set
            {
                // The whole tab is hidden while disconnected, not just its buttons.
                Visible = value;
                m_buttonClearEmpty.Enabled = value;
                m_buttonClearAll.Enabled = value;
            }
        }

        private void OnResizePage(object sender, EventArgs e)
        {
        }

        void OnClearClickAll(object sender, EventArgs e)
        {
            // Nothing reaches the device unless the user confirms.
            if (Error.showQuestion(m_rm, (int)ErrorCodes.DeleteMemory) == false)
                return;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Messwerte löschen 
                m_device.DeleteMemory();
                // The cursor is reset on both paths before the message box is shown.
                Cursor.Current = Cursors.Default;
                Error.showInfo(m_rm, (int)ErrorCodes.DeleteMemoryOK);
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Error.showErrorText(m_rm, (int)ErrorCodes.DeleteMemoryFailed, ex.Message);
            }
        }

        private void OnClearEmptyClick(object sender, EventArgs e)
        {
            if (Error.showQuestion(m_rm, (int)ErrorCodes.DeleteEmpty) == false)
                return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The returned count of removed folders is shown in the success message.
                int iCount = m_device.RemoveEmptyFolders();
                Cursor.Current = Cursors.Default;
                Error.showInfoText(m_rm, (int)ErrorCodes.DeleteEmptyOK, iCount.ToString());
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Error.showErrorText(m_rm, (int)ErrorCodes.DeleteMemoryFailed, ex.Message);
            }
        }
    }

    internal class TabPageClock : TabPageConfig
    {
        private ResourceManager m_rm;
        private Database m_database;

        private Obbera324 m_obbera324;
        private Label m_labelDateTimeText;
        private Label m_labelDateTimeValue;
        private TButtonX m_buttonSynchronize;
        private Label m_labelChangeText;
        private TCheckBox m_checkSynchronize;
        private bool m_bConnected;

        public TabPageClock(ResourceManager rm, Database database)
        {
            m_rm = rm;
            m_database = database;
            Text = Localize.GetText(m_rm, "Tab.Clock.Text");
        }

        public override void Init(Obbera324 obbera324)
        {
            m_obbera324 = obbera324;
            m_labelDateTimeText = new TLabel(Localize.GetText(m_rm, "Label.DateTime.Text"), 10, 10);
            TabPage.Controls.Add(m_labelDateTimeText);

            m_labelChangeText = new TLabel(Localize.GetText(m_rm, "Check.Synchronize.Text"), 10, m_labelDateTimeText.Bottom + 2);
            TabPage.Controls.Add(m_labelChangeText);

            // The value column starts 15 px to the right of the wider of the two labels. Example:
            // label right edges 120 and 140 give a left edge of 155.
            int iLeft = m_labelDateTimeText.Right;
            if(m_labelChangeText.Right > iLeft)
                iLeft = m_labelChangeText.Right;
            iLeft += 15;

            m_labelDateTimeValue = new TLabel(string.Empty, iLeft, 10);
            TabPage.Controls.Add(m_labelDateTimeValue);

            m_checkSynchronize = new TCheckBox();
            m_checkSynchronize.AutoSize = true;
            m_checkSynchronize.Left = iLeft;
            m_checkSynchronize.Top = m_labelDateTimeText.Bottom;
            m_checkSynchronize.CheckedChanged += new EventHandler(OnChangeClick);
            TabPage.Controls.Add(m_checkSynchronize);
            m_buttonSynchronize = new TButtonX(m_rm, "Synchronize");
            m_buttonSynchronize.Click += new EventHandler(OnSynchronizeClick);
            TabPage.Controls.Add(m_buttonSynchronize);
            // Erstmal alles ausblenden
            Connected = false;
            OnResizePage(this, EventArgs.Empty);
            TabPage.Resize += new EventHandler(OnResizePage);
        }

        public override bool Connected
        {
            set
            {
                // Disconnecting only clears the time text. Connecting loads the checkbox from the
                // config and reads the device time; any failure there is swallowed and leaves the
                // earlier values in place.
                m_bConnected = value;
                Visible = value;
                m_buttonSynchronize.Enabled = value;
                if (value == false)
                {
                    m_labelDateTimeValue.Text = string.Empty;
                    return;
                }
                try
                {
                    Config Config = new Config(m_database);
                    m_checkSynchronize.Checked = Config.SynchronizeTime;
                    m_labelDateTimeValue.Text = m_obbera324.DateTime.ToString("G");
                }
                catch
                {
                }
            }
        }

        private void OnResizePage(object sender, EventArgs e)
        {
            // Keeps the synchronize button 10 px above the bottom edge of the page.
            m_buttonSynchronize.Location = new Point(10, TabPage.Height - 10 - m_buttonSynchronize.Height);
        }

        public override void OnTimerTick()
        {
            // The device clock is read only while connected and while this tab is selected; a
            // failed read puts the exception message in place of the time.
            if (m_bConnected == true && Selected == true)
            {
                try
                {
                    m_labelDateTimeValue.Text = m_obbera324.DateTime.ToString("G");
                }
                catch (Exception ex)
                {
                    m_labelDateTimeValue.Text = ex.Message;
                }
            }
        }

        void OnSynchronizeClick(object sender, EventArgs e)
        {
            try
            {
                m_obbera324.SynchronizeTime();
            }
            catch (Exception ex)
            {
                Error.showErrorText(m_rm, (int)ErrorCodes.SynchronizeTimeFailed, ex.Message);
            }
        }

        private void OnChangeClick(object sender, EventArgs e)
        {
            OnValuesChanged();
        }

        /// <summary>
        /// Assigns the checkbox state to the config's SynchronizeTime and always reports success.
        /// </summary>
        public override bool Apply()
        {
            Config config = new Config(m_database);
            config.SynchronizeTime = m_checkSynchronize.Checked;
            return true;
        }
    }

    class TabPageDevice : TabPageConfig
    {
        private ResourceManager m_rm;
        private Database m_database;

        private Obbera324 m_obbera324;
        private TDisplayList m_listDevice;
        private bool m_bConnected;

        public TabPageDevice(ResourceManager rm, Database database)
        {
            m_rm = rm;
            m_database = database;
            Text = Localize.GetText(m_rm, "Tab.Device.Text");
        }

        public override void Init(Obbera324 obbera324)
        {
            m_obbera324 = obbera324;
            TabPage.AutoScroll = true;
            m_listDevice = new TDisplayList();
            m_listDevice.Location = new Point(10, 10);
            TabPage.Controls.Add(m_listDevice);

            Connected = false;
            OnResizePage(this, EventArgs.Empty);
            TabPage.Resize += new EventHandler(OnResizePage);
        }

        private void OnResizePage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disconnecting leaves a single unknown line. Connecting rebuilds the list in a fixed
        /// order; a failure after the first lines is swallowed and leaves the lines added so far.
        /// </summary>
        public override bool Connected
        {
            set
            {
                m_bConnected = value;
                Visible = m_bConnected;
                if (value == false)
                {
                    m_listDevice.Clear();
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.Unknown.Text"), " ");
                    return;
                }
                try
                {
                    m_listDevice.Clear();
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.DeviceType.Text"), m_obbera324.Name);
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.SerialNumber.Text"), m_obbera324.SerialNumber);
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.CountryVersion.Text"), m_obbera324.Country.strShortName);
                    // A DeviceException while reading the battery is shown as a no-battery line,
                    // and the remaining lines are still added.
                    try
                    {
                        m_listDevice.AddLine(Localize.GetText(m_rm, "Label.AccuCapacity.Text"), m_obbera324.BatteryCapacity.ToString() + " %");
                    }
                    catch (DeviceException)
                    {
                        m_listDevice.AddLine(Localize.GetText(m_rm, "Label.Accu.Text"), Localize.GetText(m_rm, "Label.NoAccu.Text"));
                    }
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.FirmwareVersion.Text"), m_obbera324.FirmwareVersion);
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.FirmwareDate.Text"), m_obbera324.FirmwareDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo));
                    float fOperatingHours = m_obbera324.OperatingHours;
                    // NaN, negative or implausibly large values (above 1e9 hours) are shown as
                    // "?".
                    if (float.IsNaN(fOperatingHours) || fOperatingHours < 0.0f || fOperatingHours > 1000000000.0f)
                    {
                        m_listDevice.AddLine(Localize.GetText(m_rm, "Label.OperatingHours.Text"), "?");
                    }
                    else
                    {
                        // Splits fractional hours into whole hours and truncated minutes. Example:
                        // 12.75 gives 12 and 45, shown as "12:45" with the culture's time
                        // separator and the unit name that the device returns for hours.
                        int iHours = (int)fOperatingHours;
                        int iMinutes = (int)(60.0f * (fOperatingHours - iHours));
                        m_listDevice.AddLine(Localize.GetText(m_rm, "Label.OperatingHours.Text"), iHours.ToString() + System.Globalization.DateTimeFormatInfo.CurrentInfo.TimeSeparator + iMinutes.ToString().PadLeft(2, '0') + " " + m_obbera324.GetUnitName(Einheit.Hours.ToString()));
                    }
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.LastServiceDate.Text"), m_obbera324.LastServiceDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo));
                    m_listDevice.AddLine(Localize.GetText(m_rm, "Label.DateTime.Text"), m_obbera324.DateTime.ToString("G"));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Refreshes only the date-time line, found by its label text, and only while connected and
        /// selected; read errors are ignored.
        /// </summary>
        public override void OnTimerTick()
        {
            if (m_bConnected == true && Selected == true)
            {
                try
                {
                    DateTime dateTime = m_obbera324.DateTime;
                    m_listDevice.UpdateLine(Localize.GetText(m_rm, "Label.DateTime.Text"), dateTime.ToString("G"));
                }
                catch
                {
                }
            }
        }
    }
}

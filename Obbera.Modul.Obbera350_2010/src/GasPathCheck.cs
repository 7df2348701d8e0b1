using System;
using Infragistics.Win.UltraWinToolbars;
using Obbera.Base;
using Obbera.UI;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ElnoRex;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// Gas Path Check dialog.
    /// </summary>
    class GasPathCheck : Form
    {
        /// <summary>
        /// Wartezeit in Sekunden, bevor das Messergebnis gezeigt wird.
        /// </summary>
        private const int ROUNDS_TO_WAIT = 5;

        /// <summary>
        /// ResourceManager
        /// </summary>
        private ResourceManager m_rm;

        /// <summary>
        /// OK Button
        /// </summary>
        private Obbera.UI.Controls.TButtonX m_okButton;

        /// <summary>
        /// The used Obbera 350 device.
        /// </summary>
        private ElnoRex.Obbera350_2010.Obbera350_2010 m_device;

        /// <summary>
        /// Ampel für die <i>Gas Path Check Results</i>
        /// </summary>
        private PictureBox m_pictureTrafficLight;

        /// <summary>
        ///  Anzeige des Leckagetest-Schwellwerts
        /// </summary>
        private Obbera.UI.Controls.TLabel m_labelPumpFlow;

        /// <summary>
        ///  Anzeige des Textes, ob der Test OK ist
        /// </summary>
        private Obbera.UI.Controls.TLabel m_labelResult;

        /// <summary>
        /// Schwellwert für die Pumpleistung.
        /// </summary>
        private float? m_fThreshold;

        /// <summary>
        /// Rote Ampel
        /// </summary>
        private Bitmap m_lightRed;

        /// <summary>
        /// Grüne Ampel
        /// </summary>
        private Bitmap m_lightGreen;

        /// <summary>
        /// String für den OK-Text abgelegt, um Updatezeit zu sparen.
        /// </summary>
        private string m_strResultOK;

        /// <summary>
        /// String für den Fail-Text abgelegt, um Updatezeit zu sparen.
        /// </summary>
        private string m_strResultFail;

        /// <summary>
        /// Timer zum updaten.
        /// </summary>
        private Timer m_timer;

        /// <summary>
        /// Verhindert ständiges Updaten.
        /// </summary>
        private bool m_bIsUpdating;

        /// <summary>
        /// Wartet, bis alles Updaten abgeschlossen ist
        /// und wird dann auf <see langword="true"/> gestellt.
        /// </summary>
        private bool m_bIsClosing;

        /// <summary>
        /// Anzahl der Sekunden, die seit dem Öffnen des Dialogs vergangen sind.
        /// </summary>
        int iRounds;

        /// <summary>
        /// Initialisert den Dialog.
        /// </summary>
        /// <param name="rm">ResourceManager</param>
        /// <param name="t350">Das aktuell verwendete Messgerät (bereitgestellt von der Modulare).</param>
        public GasPathCheck(ResourceManager rm, ElnoRex.Obbera350_2010.Obbera350_2010 t350)
        {
            int iTipTopOffset = 50;
            int iTipLeftOffset = 50;
            m_rm = rm;
            m_device = t350;

            this.SuspendLayout();
            UltraToolbarsManager m_toolbarManager = new UltraToolbarsManager();
            m_toolbarManager.Office2007UICompatibility = true;
            m_toolbarManager.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
            m_toolbarManager.DockWithinContainer = this;

            DialogResult = DialogResult.Cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = Localize.GetText(rm, "GasCheck.Title");
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.BackColor = UIDefaults.BackColor;
            this.Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
            this.Location = new System.Drawing.Point(0, 0);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Size = new Size(300, 250 + iTipTopOffset);

            Obbera.UI.Controls.TLabel infoMessage = new Obbera.UI.Controls.TLabel(Localize.GetText(m_rm, "Label.AttachCap.Text"),
                                        iTipLeftOffset, iTipTopOffset);
            this.Controls.Add(infoMessage);
            infoMessage.Left = (this.Width - infoMessage.Width) / 2;

            // Label fuer Pumpenleistungsdaten

            m_labelPumpFlow = new Obbera.UI.Controls.TLabel("", iTipLeftOffset, infoMessage.Bottom + 10);
            this.Controls.Add(m_labelPumpFlow);

            // Ampelbild laden
            m_lightRed = (Bitmap)(rm.GetObject("TrafficLightRed"));
            // The colour of the top-left pixel is treated as the background and made transparent.
            m_lightRed.MakeTransparent(m_lightRed.GetPixel(0,0));
            m_lightGreen = (Bitmap)(rm.GetObject("TrafficLightGreen"));
            m_lightGreen.MakeTransparent(m_lightGreen.GetPixel(0,0));

            m_pictureTrafficLight = new PictureBox();
            m_pictureTrafficLight.Width = 48;
            m_pictureTrafficLight.Top = m_labelPumpFlow.Bottom + 10;
            this.Controls.Add(m_pictureTrafficLight);

            // Ergebnisstring vorbereiten

            m_strResultFail = Localize.GetText(m_rm, "Label.GasCheckFail.Text");
            m_strResultOK = Localize.GetText(m_rm, "Label.GasCheckOK.Text");
            m_labelResult = new Obbera.UI.Controls.TLabel("", iTipLeftOffset, m_pictureTrafficLight.Bottom + 10);
            m_labelResult.Left = (this.Width - m_labelResult.Width) / 2;

            this.Controls.Add(m_labelResult);

            // OK-Button

            m_okButton = new Obbera.UI.Controls.TButtonX(rm, "OK");
            m_okButton.TabIndex = 1;
            m_okButton.Top = m_labelResult.Bottom + 10;
            m_okButton.Left = (this.Width - m_okButton.Width) / 2;
            m_okButton.Enabled = false;
            m_okButton.Click += new EventHandler(OnOKButtonClick);
            Controls.Add(m_okButton);

            m_timer = new Timer();
            m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(OnTimerTick);

            this.AcceptButton = m_okButton;

            // Without a connection the dialog closes at once and the timer never starts.
            if (m_device.Connected)
            {
                // The pump is only started when it is not already running.
                if (!m_device.IsPumpRunning)
                {
                    m_device.StartPump();
                }
                m_timer.Start();
            }
            else
            {
                this.Shown += delegate { Close(); };
            }

            // This is reset here, so the dialog does not start out marked as closing.
            m_bIsClosing = false;

            this.ResumeLayout();
        }

        // Timer wird bei OK und beim klick auf das X aus der Window-Leiste ausgeloest
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            OnOKButtonClick(sender, e);
        }

        /// <summary>
        /// Zeigt die Ergebnisse an.
        /// </summary>
        /// <param name="sender">Der Timer.</param>
        /// <param name="e">Nicht benutzt.</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateValues();
        }

        /// <summary>
        /// Aktualisiert die Anzeige.
        /// </summary>
        private void UpdateValues()
        {
            // Skips a tick while an update is running or the dialog is closing, so device reads
            // never overlap with teardown.
            if ((!m_bIsUpdating) && (!m_bIsClosing))
            {
                m_bIsUpdating = true;
                iRounds++;

                
                // The threshold is fetched from the device once and reused on later ticks.
                if (m_fThreshold == null)
                {
                    m_fThreshold = m_device.GetLeakageTestThreshold();
                }

                float currentFlow = m_device.GetPumpFlow();

                string flowString = currentFlow.ToString("F2") + " l/min";
                m_labelPumpFlow.Text = Localize.GetText(m_rm, "Label.PumpFlow.Text").Replace("#", flowString);

                // Red for NaN flow, for flow at or above the threshold, and for the first ticks.
                // With ROUNDS_TO_WAIT 5 and a 1000 ms interval, green can first show on the fifth
                // tick, about 5 seconds in.
                if ((currentFlow >= m_fThreshold) || (float.IsNaN(currentFlow)) || (iRounds < ROUNDS_TO_WAIT))
                {
                    m_pictureTrafficLight.Image = m_lightRed;
                    m_labelResult.Text = m_strResultFail;
                }
                else
                {
                    m_pictureTrafficLight.Image = m_lightGreen;
                    m_labelResult.Text = m_strResultOK;
                    // The pump stops on the first pass, but ticks continue and later readings can
                    // still turn the light red.
                    m_device.StopPump();
                }

                // Labels are centered again each tick because their width changes with the text.
                m_labelPumpFlow.Left = (this.Width - m_labelPumpFlow.Width) / 2;
                m_pictureTrafficLight.Left = (this.Width - m_pictureTrafficLight.Width) / 2;
                m_labelResult.Left = (this.Width - m_labelResult.Width) / 2;

                // OK becomes available after the first reading, even while the result is still
                // red.
                m_okButton.Enabled = true;      // Button aktivieren, nachdem Messwerte da

                m_bIsUpdating = false;
            }
        }

        /// <summary>
        /// Schließt den Dialog.
        /// </summary>
        /// <param name="sender">Das Senderobjekt.</param>
        /// <param name="e">Die Eventargs.</param>
        private void OnOKButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// ZUsätzlich zum normalen Closing-Event wird gewartet, bis der Display-Update abgeschlossen ist.
        /// </summary>
        /// <param name="e">Die event-Argumente.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Setting this first stops new updates from starting; the loop then waits for a
            // running one to finish.
            m_bIsClosing = true;

            while (m_bIsUpdating)
            {
                System.Threading.Thread.Sleep(100);
            }

            // The pump is stopped on every close of a running check, whether it passed or not.
            if (m_timer.Enabled)
                m_device.StopPump();
            m_timer.Tick -= new EventHandler(OnTimerTick);
            m_timer.Stop();
            // Every close reports OK, including closing by the window's X button.
            DialogResult = DialogResult.OK;
            base.OnClosing(e);
        }
    }
}

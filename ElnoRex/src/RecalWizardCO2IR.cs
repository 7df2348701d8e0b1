/*
 * Runs a step-by-step recalibration of a CO2 infrared sensor through an ICalibratable device. The
 * steps are an optional password, stabilising and measuring on zero gas, entering the expected
 * test gas concentration, stabilising and measuring on that gas, and finally writing the result.
 * The m_state field decides what OnNextClicked does; each step switches tabs, resets the plot,
 * starts or stops online mode and calls SetSensorRecalData with a mode number. A one-second timer
 * drives OnTimer, which reads the current value, plots it against the expected value, unlocks or
 * forces the next step in the stabilising phases, and advances the measuring phases when the
 * device reports IsCO2IRDirty. Cancelling or closing mid-process stops the timer and online mode,
 * restores the saved CanID and sends mode 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using Obbera.UI.Graph;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;

namespace ElnoRex
{
    /// <summary>
    /// Modal wizard form; the caller reads DialogResult, which is OK only after the final measuring
    /// step completes.
    /// </summary>
    public class RecalWizardCO2IR : Form
    {
        ResourceManager m_rm;
        Sensor350_2010 m_sensor;
        /// <summary>
        /// Device used for every read and every recal write; its CanID is reassigned from m_iCanID
        /// before each read and after each stop.
        /// </summary>
        ICalibratable m_obbera350_2010;

        Panel m_panel;
        UltraTabControl m_tabWizard;
        UltraTab m_tabPassword;
        UltraTab m_tabStartZero;
        UltraTab m_tabExptectedValue;
        UltraTab m_tabStart;
        UltraTab m_tabGraph;
        
        TLabel m_labelPassword = null;
        TTextBox m_textPassword = null;
        TInfoBox m_infoPassword = null;
		TInfoBox m_infoStartZero = null;
        TLabel m_labelGas = null;
        TTextBox m_textExpectedValue = null;
        TLabel m_labelGasUnit = null;
        TInfoBox m_infoExpected = null;
        TLabel m_labelGasConcentration = null;
        TInfoBox m_infoStart = null;
        TGraph m_graph = null;
        TGraphItem m_graphItem = null;
        TGraphItem m_graphSoll = null;
        /// <summary>
        /// Never assigned before the first tick, so both start at 0 and only ever widen. The Y
        /// range therefore always includes 0 and keeps the extremes of earlier phases; readings of
        /// 0.03 to 0.05 with an expected value of 10 scale to about 0 to 10.
        /// </summary>
        double m_dMin, m_dMax;
        DateTime m_dateTimeStart;
        /// <summary>
        /// Timer ticks since the current phase started, reset to 0 by each phase; with a 1000 ms
        /// interval this is roughly seconds.
        /// </summary>
        int m_iDuration;
        TInfoBox m_infoGraph = null;
        TButtonX m_buttonCancel = null;
        TButtonX m_buttonNext = null;
        float m_fExpectedValue;
		/// <summary>
		/// Last reading taken from fOutChannel, with NaN replaced by 0; it is the actual value
		/// written in the final step.
		/// </summary>
		float m_fIst;
        System.Windows.Forms.Timer m_timer;
		/// <summary>
		/// Re-entrancy guard, needed because OnTimer can call OnNextClicked, which itself calls
		/// OnTimer directly.
		/// </summary>
		bool m_bInTimer;
        /// <summary>
        /// Bus address captured at construction and written back to the device before each read and
        /// after each StopOnline.
        /// </summary>
        int m_iCanID;
        string m_strPassword;
        /// <summary>
        /// Starts at 1, so the third wrong password cancels the wizard.
        /// </summary>
        int m_iPasswordCounter;

        private CO2IRState m_state;

        /// <summary>
        /// Builds all five tabs up front, then chooses the starting tab and state from the stored
        /// password.
        /// </summary>
        public RecalWizardCO2IR(Sensor350_2010 sensor, List<SensorType2010> sensorTypes, ICalibratable obbera350_2010)
		{
        	// member variables 
            m_obbera350_2010 = obbera350_2010;
            m_iCanID = m_obbera350_2010.CanID;
            m_fExpectedValue = 0f;
			m_fIst = 0f;
            m_rm = new ResourceManager("ElnoRex.ElnoRex", Assembly.GetAssembly(Type.GetType("ElnoRex.RecalWizardCO2IR")));
            m_sensor = sensor;
            m_strPassword = obbera350_2010.Password;
            m_iPasswordCounter = 1;
            m_state = CO2IRState.Password;
            m_bInTimer = false;

            // GUI	
            SuspendLayout();

            // toolbar manager
            Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            toolbarsManager.Office2007UICompatibility = true;
            toolbarsManager.FormDisplayStyle = FormDisplayStyle.RoundedFixed;
            toolbarsManager.DockWithinContainer = this;

            // form
            DialogResult = DialogResult.Cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The resource text carries a "#" placeholder that is filled with the gas name.
            Text = Localize.GetText(m_rm, "Header.Recal.Text").Replace("#","CO2");
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = UIDefaults.BackColor;
            Icon = (System.Drawing.Icon)m_rm.GetObject("ObberaIcon");
            Location = new Point(0, 0);
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(800, 600);

            // panel
            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(m_panel);

            // tabControlWizard
            m_tabWizard = new UltraTabControl();
            m_tabWizard.ViewStyle = ViewStyle.Office2007;
            m_tabWizard.Style = UltraTabControlStyle.Wizard;
            m_panel.Controls.Add(m_tabWizard);

            #region Password
            m_tabPassword = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabPassword);

            m_labelPassword = new TLabel();
            m_labelPassword.Left = 10;
            m_labelPassword.Top = 20;
            m_labelPassword.Text = Localize.GetText(m_rm, "Tab.Password.Text");
            m_tabPassword.TabPage.Controls.Add(m_labelPassword);

            m_textPassword = new TTextBox();
            m_textPassword.Left = m_labelPassword.Left;            
            m_textPassword.Top = m_labelPassword.Bottom + 10;
            m_textPassword.Width = 150;
            m_textPassword.PasswordChar = '*';
            // Next stays disabled until the password box holds text.
            m_textPassword.TextChanged += new EventHandler(OnPasswordChanged);            
            m_tabPassword.TabPage.Controls.Add(m_textPassword);

            m_infoPassword = new TInfoBox();
            m_infoPassword.Text = Localize.GetText(m_rm, "Label.PasswordRequired.Text");
            m_tabPassword.TabPage.Controls.Add(m_infoPassword);
            #endregion

            #region StartZero
            m_tabStartZero = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabStartZero);

            m_infoStartZero = new TInfoBox();
			m_infoStartZero.Text = Localize.GetText(m_rm,"Info.StartZeroCO2IR.Text");
            m_tabStartZero.TabPage.Controls.Add(m_infoStartZero);
            #endregion
			
            #region Testgas mit konkreten Vorgabewert
            m_tabExptectedValue = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabExptectedValue);

            int iTab1Top = 15;

            m_labelGas = new TLabel();
            m_labelGas.AutoSize = true;
            m_labelGas.Left = 10;
            m_labelGas.Top = iTab1Top;
            m_tabExptectedValue.TabPage.Controls.Add(m_labelGas);

            m_textExpectedValue = new TTextBox();
            // The float mask restricts the typed value; OnExpectedValueChanged still parses it and
            // rejects values of 0 or less.
            m_textExpectedValue.Masked = TTextBox.Mask.Float;
            m_textExpectedValue.Width = 100;
            m_textExpectedValue.Left = m_labelGas.Right + 5;
            m_textExpectedValue.Top = m_labelGas.Top - 2;
            m_textExpectedValue.TextChanged += new EventHandler(OnExpectedValueChanged);
            m_tabExptectedValue.TabPage.Controls.Add(m_textExpectedValue);

            m_labelGasUnit = new TLabel();
            m_labelGasUnit.AutoSize = true;
            m_labelGasUnit.Text = Unit.GetUnitName(Einheit.VolProz);
            m_labelGasUnit.Top = m_labelGas.Top;
            m_tabExptectedValue.TabPage.Controls.Add(m_labelGasUnit);

            m_infoExpected = new TInfoBox();
            m_tabExptectedValue.TabPage.Controls.Add(m_infoExpected);

            // Placed only now because the text box's Right edge is known only after its Left has
            // been set.
            m_labelGasUnit.Left = m_textExpectedValue.Right + 5;
            #endregion

            #region Start
            m_tabStart = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabStart);

            m_labelGasConcentration = new TLabel();
            m_labelGasConcentration.Left = 10;
            m_labelGasConcentration.Top = 20;
            m_tabStart.TabPage.Controls.Add(m_labelGasConcentration);

            m_infoStart = new TInfoBox();
            m_infoStart.Text = Localize.GetText(m_rm, "Info.Start.Text");
            m_tabStart.TabPage.Controls.Add(m_infoStart);
            #endregion

            #region Graph
            m_tabGraph = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabGraph);

            m_graph = new TGraph();
            m_graph.ShowXMinutes = true;
            m_graph.ShowAbsoluteTime = false;
            // Initial scale only; OnTimer replaces it on every tick with a span measured from the
            // phase start.
            m_graph.SetScaleX(DateTime.Now, 60);
            m_graph.TicksX = 10;
            m_graph.TicksY = 10;
            m_tabGraph.TabPage.Controls.Add(m_graph);

            m_graphItem = new TGraphItem();
            // Points are stored as alternating x and y entries: minutes, then value, as OnTimer
            // adds them.
            m_graphItem.Graph = new ArrayList();
            m_graphItem.Min = 0;
            m_graphItem.Max = 1000;
            m_graphItem.Legend = Localize.GetText(m_rm, "Label.ModulSignal.Text");
            m_graphItem.Curve = 1;
            m_graphItem.Color = Color.Red;
            m_graphItem.Unit = Unit.GetUnitName(Einheit.VolProz)+" CO2";
            m_graphItem.Autoscale = true;
            m_graphItem.UseScale = 1;
            m_graph.Items.Add(m_graphItem);

            m_graphSoll = new TGraphItem();
            m_graphSoll.Graph = new ArrayList();
            // m_fExpectedValue is still 0 here; OnTimer rebuilds this legend on every tick with
            // the current value.
            m_graphSoll.Legend = Localize.GetText(m_rm, "Label.TestValue.Text") + " " + m_fExpectedValue.ToString("F2") + " " + Unit.GetUnitName(Einheit.VolProz);
            m_graphSoll.Curve = 5;
            m_graphSoll.Color = Color.Blue;
            m_graphSoll.UseScale = 0;
            m_graphSoll.ShowLimits = true;
            // Both limits equal the expected value; OnTimer reapplies them each tick after the
            // value has been entered.
            m_graphSoll.LowerLimit = m_fExpectedValue;
            m_graphSoll.UpperLimit = m_fExpectedValue;
            m_graph.Items.Add(m_graphSoll);
            
            m_infoGraph = new TInfoBox();
            m_infoGraph.Text = Localize.GetText(m_rm, "Info.Recal.Text");
            m_tabGraph.TabPage.Controls.Add(m_infoGraph);
            #endregion

            // Buttons
            m_buttonCancel = new TButtonX(m_rm, "Cancel");
            m_buttonCancel.Click += new EventHandler(OnCancelButtonClick);
            m_panel.Controls.Add(m_buttonCancel);
            
            m_buttonNext = new TButtonX(m_rm, "Next");
            m_buttonNext.Enabled = false;
            m_buttonNext.Click += new EventHandler(OnNextClicked);
            m_panel.Controls.Add(m_buttonNext);
                        
            // Escape runs OnCancelButtonClick and Enter runs OnNextClicked, whichever state the
            // wizard is in.
            this.CancelButton = m_buttonCancel;
            this.AcceptButton = m_buttonNext;

			// Timer
            m_timer = new System.Windows.Forms.Timer();
			m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(OnTimer);
            // Catches closes that bypass the Cancel button, such as the title bar close box, while
            // a phase is running.
            FormClosed += new FormClosedEventHandler(OnFormClosed);

            // Aktuelles tab entscheiden
            if (m_strPassword.Length == 0 || m_strPassword == Constants350.PWD_EMPTY)
            {
                m_tabWizard.SelectedTab = m_tabStartZero;
                m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                m_buttonNext.Enabled = true;
                m_state = CO2IRState.StartZero;
            }
            else
            {
                m_tabWizard.SelectedTab = m_tabPassword;
            }

            // Layout needs the final panel size, which exists only once the form is shown; tab
            // changes rerun it so the newly visible page is arranged.
            Shown += new EventHandler(OnResize);
            m_tabWizard.SelectedTabChanged += new SelectedTabChangedEventHandler(OnSelectedTabChanged);

            // end
            ResumeLayout();
        }

        private void OnSelectedTabChanged(Object sender, SelectedTabChangedEventArgs e)
        {
            OnResize(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Anchors Next at the bottom right and Cancel to its left, fills the tab control above
        /// them, and places each info box 80 px high at the bottom of its page. For example, a
        /// panel 780 wide with a 100-wide Next puts Next at x 665.
        /// </summary>
        private void OnResize(Object sender, EventArgs e)
        {
            m_tabWizard.Top = 0;
            m_tabWizard.Left = 0;
            m_tabWizard.Width = m_panel.Width;

            m_buttonNext.Left = m_panel.Width - m_buttonNext.Width - 15;
            m_buttonNext.Top = m_panel.Height - m_buttonNext.Height - 10;
            m_buttonCancel.Top = m_buttonNext.Top;
            m_buttonCancel.Left = m_buttonNext.Left - m_buttonCancel.Width - 15;

            // Ends the tab control 10 px above the buttons.
            m_tabWizard.Height = m_buttonCancel.Top - 10 - m_tabWizard.Top;

            m_infoStartZero.Height = 80;
            m_infoStartZero.Top = m_tabStartZero.TabPage.Height - m_infoStartZero.Height - 10;
            m_infoStartZero.Left = 10;
            m_infoStartZero.Width = m_tabStartZero.TabPage.Width - m_infoStartZero.Left - 20;

            m_infoPassword.Height = 80;
            m_infoPassword.Top = m_tabPassword.TabPage.Height - m_infoPassword.Height - 10;
            m_infoPassword.Left = 10;
            m_infoPassword.Width = m_tabPassword.TabPage.Width - m_infoPassword.Left - 20;

            m_infoExpected.Height = 80;
            m_infoExpected.Top = m_tabExptectedValue.TabPage.Height - m_infoExpected.Height - 10;
            m_infoExpected.Left = 10;
            m_infoExpected.Width = m_tabExptectedValue.TabPage.Width - m_infoExpected.Left - 20;

            m_infoStart.Height = 80;
            m_infoStart.Top = m_tabStart.TabPage.Height - m_infoStart.Height - 10;
            m_infoStart.Left = 10;
            m_infoStart.Width = m_tabStart.TabPage.Width - m_infoStart.Left - 20;

            m_infoGraph.Height = 80;
            m_infoGraph.Top = m_tabGraph.TabPage.Height - m_infoGraph.Height - 10;
            m_infoGraph.Left = 10;
            m_infoGraph.Width = m_tabGraph.TabPage.Width - m_infoGraph.Left - 20;

            m_graph.Left = 10;
            m_graph.Top = 10;
            // The graph fills the page from y 10 down to 10 px above the info box.
            m_graph.Height = m_infoGraph.Top - m_graph.Top - 10;
            m_graph.Width = m_tabGraph.TabPage.Width - m_graph.Left - 10;
        }

        /// <summary>
        /// Stops the timer before going offline, so no tick reads the device while it is being
        /// stopped.
        /// </summary>
        private void OnCancelButtonClick(Object sender, EventArgs e)
        {
            // Timer abschalten
            m_timer.Enabled = false;
            // Online stoppen
            m_obbera350_2010.StopOnline();
            // StopOnline left the last box on the bus selected: back to the saved one.
            m_obbera350_2010.CanID = m_iCanID;

            // Only states after the zero phase was started get mode 4; Password and StartZero have
            // sent nothing to the device yet.
            switch (m_state)
            {
                case CO2IRState.StabilizeZero:
                case CO2IRState.MeasureZero:
                case CO2IRState.ExpectedValueGradient:
                case CO2IRState.StabilizeGradient:
                case CO2IRState.MeasureGradient:
                    m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, 0f, 0f, 4);
                    break;
            }

            // The timer is already disabled, so OnFormClosed will not send mode 4 a second time.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnFormClosed(Object sender, FormClosedEventArgs e)
        {
            // A running timer means a stabilising or measuring phase was interrupted.
            if (m_timer.Enabled)
            {
                m_timer.Enabled = false;
                m_obbera350_2010.StopOnline();
                // StopOnline left the last box on the bus selected: back to the saved one.
                m_obbera350_2010.CanID = m_iCanID;
                m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, 0f, 0f, 4);
            }
            // Disposed on every close, so the form cannot be reused after closing.
            m_timer.Dispose();
        }

        /// <summary>
        /// Advances one step per call, whether from the Next button or from OnTimer (300 s
        /// stabilising limit or dirty flag while measuring).
        /// </summary>
        private void OnNextClicked(Object sender, EventArgs e)
        {
            switch (m_state)
            {
                #region CO2IRState.Password
                case CO2IRState.Password:

                    // Either the stored device password or the master password is accepted.
                    if (m_strPassword != m_textPassword.Text && Constants350.PWD_MASTER != m_textPassword.Text)
                    {
                        Error.showInfo(m_rm, 16104);

                        // The counter goes 1, 2, 3 on the first two failures; the third failure
                        // sees 3 and cancels.
                        if (m_iPasswordCounter == 3)
                        {
                            OnCancelButtonClick(sender, e);
                            return;
                        }

                        m_iPasswordCounter++;
                        return;
                    }

                    m_tabWizard.SelectedTab = m_tabStartZero;
                    m_state = CO2IRState.StartZero;
                    m_infoStartZero.Text = Localize.GetText(m_rm, "Info.StartZeroCO2IR.Text");
                    m_buttonNext.Enabled = true;
                    m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                    m_buttonNext.Focus();

                    break;
                #endregion
                #region CO2IRState.StartZero
                // Starts the zero phase: clears both curves, restarts the time base, then enables
                // the timer and plots a first sample at once.
                case CO2IRState.StartZero:

                    m_graphItem.Unit = Unit.GetUnitName(Einheit.VolProz) + " CO2";
                    m_tabWizard.SelectedTab = m_tabGraph;
                    m_buttonNext.Enabled = false;
                    m_infoGraph.Text = Localize.GetText(m_rm, "Info.StabilizeZero.Text");
                    m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                    m_iDuration = 0;
                    m_graphItem.Graph.Clear();
                    m_graphSoll.Graph.Clear();
                    m_dateTimeStart = DateTime.Now;

                    m_timer.Enabled = true;
                    // m_state is still StartZero during this call, so neither the stabilising nor
                    // the measuring checks apply to this sample; it is also taken before
                    // StartOnline, and a failing read just skips the plot.
                    OnTimer(this, EventArgs.Empty);
                    m_obbera350_2010.Dilution.CurrentFactor = 1;
                    m_obbera350_2010.StartOnline();
                    m_buttonNext.Focus();
                    // Set last; ticks only fire after this handler returns, so the first timer
                    // tick already sees StabilizeZero.
                    m_state = CO2IRState.StabilizeZero;
                    break;

                #endregion
                #region CO2IRState.StabilizeZero
                // Moves from stabilising to measuring zero; the plot restarts so only measuring
                // samples are shown.
                case CO2IRState.StabilizeZero:
                    m_graphItem.Unit = Unit.GetUnitName(Einheit.VolProz) + " CO2";
                    m_tabWizard.SelectedTab = m_tabGraph;
                    m_buttonNext.Enabled = false;
                    m_infoGraph.Text = Localize.GetText(m_rm, "Info.MeasureZero.Text");
                    m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                    m_iDuration = 0;
                    m_graphItem.Graph.Clear();
                    m_dateTimeStart = DateTime.Now;
                    m_graphSoll.Graph.Clear();

                    m_timer.Enabled = true;
                    OnTimer(this, EventArgs.Empty);
                    m_tabWizard.SelectedTab = m_tabGraph;
                    m_buttonNext.Enabled = false;
                    m_state = CO2IRState.MeasureZero;
                    // Sent after m_state changes, with mode 2 and zero values.
                    m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, 0f, 0f, 2);

                    break;
                #endregion
                #region CO2IRState.MeasureZero
                // Ends the zero measurement by stopping the timer and online mode, then asks for
                // the test gas value.
                case CO2IRState.MeasureZero:
                
                    m_timer.Enabled = false;
                    m_obbera350_2010.StopOnline();

                    m_infoExpected.Text = Localize.GetText(m_rm, "Info.ExpectedGradient.Text");
                    m_tabWizard.SelectedTab = m_tabExptectedValue;
                    m_fExpectedValue = 10;
                    // Setting the text fires OnExpectedValueChanged, which parses 10, enables Next
                    // and fills the concentration label.
                    m_textExpectedValue.Text = "10";
                    m_state = CO2IRState.ExpectedValueGradient;

                    break;
                #endregion
                #region CO2IRState.ExpectedValueGradient
                // Same sequence as StartZero, but for the test gas; the expected value now appears
                // as the second curve.
                case CO2IRState.ExpectedValueGradient:
                    m_graphItem.Unit = Unit.GetUnitName(Einheit.VolProz) + " CO2";
                    m_tabWizard.SelectedTab = m_tabGraph;
                    m_buttonNext.Enabled = false;
                    m_infoGraph.Text = Localize.GetText(m_rm, "Info.StabilizeGradient.Text");
                    m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                    m_iDuration = 0;
                    m_graphItem.Graph.Clear();
                    m_graphSoll.Graph.Clear();
                    m_dateTimeStart = DateTime.Now;

                    m_timer.Enabled = true;
                    OnTimer(this, EventArgs.Empty);
                    m_timer.Enabled = true;
                    m_buttonNext.Enabled = false;
                    m_obbera350_2010.Dilution.CurrentFactor = 1;
                    m_obbera350_2010.StartOnline();
                    m_buttonNext.Focus();
                    m_state = CO2IRState.StabilizeGradient;
                    break;
                #endregion
                #region CO2IRState.StabilizeGradient
                // Moves to measuring on the test gas and sends the entered expected value with
                // mode 3.
                case CO2IRState.StabilizeGradient:
                    m_graphItem.Unit = Unit.GetUnitName(Einheit.VolProz) + " CO2";
                    m_tabWizard.SelectedTab = m_tabGraph;
                    m_buttonNext.Enabled = false;
                    m_infoGraph.Text = Localize.GetText(m_rm, "Info.MeasureGradient.Text");
                    m_buttonNext.Text = Localize.GetText(m_rm, "Button.Next.Text");
                    m_iDuration = 0;
                    m_graphItem.Graph.Clear();
                    m_graphSoll.Graph.Clear();
                    m_dateTimeStart = DateTime.Now;

                    m_timer.Enabled = true;
                    OnTimer(this, EventArgs.Empty);
                    m_buttonNext.Enabled = false;
                    m_state = CO2IRState.MeasureGradient;
                    m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, m_fExpectedValue, 0f, 3);

                    break;
                #endregion
                #region CO2IRState.MeasureGradient
                // Final step: stops, restores the CanID and writes the expected value together
                // with the last reading using mode 0.
                case CO2IRState.MeasureGradient:

                    m_timer.Enabled = false;
                    m_obbera350_2010.StopOnline();
                    m_obbera350_2010.CanID = m_iCanID;
                    m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, m_fExpectedValue, m_fIst, 0);

					Error.showInfo(m_rm, 16120);

                    // The timer is already off, so OnFormClosed does not send mode 4 after this
                    // successful close.
                    DialogResult = DialogResult.OK;
                    Close();
                    break;
                #endregion
            }
        }

        private void OnPasswordChanged(Object sender, EventArgs e)
        {
            m_buttonNext.Enabled = m_textPassword.Text.Length > 0;
        }

        /// <summary>
        /// The handler is attached before the concentration label and Next button are created, so
        /// these guards ignore any text change that happens during construction.
        /// </summary>
        private void OnExpectedValueChanged(Object sender, EventArgs e)
        {
            if (m_textExpectedValue == null)
                return;

            if (m_labelGasConcentration == null)
                return;

            if (m_buttonNext == null)
                return;

            try
            {
                // Parsed with the current culture. If the parse throws, m_fExpectedValue keeps its
                // previous value and only Next is disabled.
                m_fExpectedValue = float.Parse(m_textExpectedValue.Text);
        
                // For example, "12.5" enables Next and shows 12.50, while "0" or "-3" disables it.
                if (m_fExpectedValue > 0)
                {
                    m_buttonNext.Enabled = true;
        
                    // "#1" is replaced by the value to two decimals and "#2" by the gas name.
                    m_labelGasConcentration.Text =
                        Obbera.Base.Localize.GetText(m_rm, "Label.TestgasConcentration.Text").Replace("#1", m_fExpectedValue.ToString("F2")).Replace("#2", "CO2");
                }
                else
                {
                    m_buttonNext.Enabled = false;
                }
        
            }
            catch
            {
                m_buttonNext.Enabled = false;
            }

        }

		/// <summary>
		/// Runs once per second while the timer is enabled, and directly from OnNextClicked to draw
		/// the first sample of a phase.
		/// </summary>
		private void OnTimer( Object sender, EventArgs e)
		{
            // Returns at once if a call is already in progress, including the nested call from
            // OnNextClicked when the 300 s limit forces a step.
            if (m_bInTimer)
			    return;
            m_bInTimer = true;
            // Incremented before the read, so a failed read still counts toward the 20 s and 300 s
            // limits but adds no point.
            m_iDuration++;

			m_obbera350_2010.IsOnlineReady();


		    // measure current value
		    try
		    {
			    SensorRecalValue sensorRecalValue = new SensorRecalValue();
			    sensorRecalValue.fViewValue = 0;
                // The saved bus address is selected before every read.
                m_obbera350_2010.CanID = m_iCanID;
				sensorRecalValue = m_obbera350_2010.GetSensorRecalValue(m_sensor.CellType, false, Einheit.VolProz);
				m_fIst = sensorRecalValue.fOutChannel;
		    }
		    catch
		    {
                // Any exception from the read skips plotting for this tick; the guard must be
                // cleared or every later tick would return early.
                m_bInTimer = false;
			    return;
		    }
            
			// NaN would otherwise end up in the curve and in the min/max tracking.
			if (float.IsNaN(m_fIst))
			    m_fIst = 0;

		    // Vorlaufzeit
		    switch(m_state)
		    {
		    case CO2IRState.StabilizeZero:
		    case CO2IRState.StabilizeGradient:
			    // mind. 20 Sek.
			    if (m_iDuration > 20)
			    {
				  m_buttonNext.Enabled = true;
                  m_buttonCancel.Enabled = true;
			    }

			    // max. Vorlaufzeit 300 Sek.
			    if (m_iDuration > 300)
			    {
				    this.OnNextClicked(this, EventArgs.Empty);
                    m_bInTimer = false;
				    return;
			    }
                break;

            default:
                break;
		    }

			// X is in minutes; for example, tick 90 is plotted at 1.5.
			m_graphItem.Graph.Add (m_iDuration / 60d);
			m_graphItem.Graph.Add ((double) m_fIst);
            m_graphItem.Legend = Localize.GetText(m_rm, "Label.ModulSignal.Text") + " " + m_fIst.ToString("F2") + " " + Unit.GetUnitName(Einheit.VolProz) + " CO2";

			m_graphSoll.Graph.Add (m_iDuration / 60d);
			m_graphSoll.Graph.Add ((double) m_fExpectedValue);
            m_graphSoll.Legend = Localize.GetText(m_rm, "Label.TestValue.Text") + " " + m_fExpectedValue.ToString("F2") + " " + Unit.GetUnitName(Einheit.VolProz) + " CO2";
            m_graphSoll.ShowLimits = true;
            m_graphSoll.LowerLimit = m_fExpectedValue;
            m_graphSoll.UpperLimit = m_fExpectedValue;

            if (m_fIst < m_dMin)
                m_dMin = m_fIst;

            if (m_fIst > m_dMax)
                m_dMax = m_fIst;

            if (m_fExpectedValue < m_dMin)
                m_dMin = m_fExpectedValue;

            if (m_fExpectedValue > m_dMax)
                m_dMax = m_fExpectedValue;

            // Rounds the combined range of readings and expected value to a 0.01 grid for the
            // signal curve's Y scale.
            Autoscale autoscale = new Autoscale(m_dMin, m_dMax, 0.01);
            m_graphItem.SetYScale(autoscale.Min, autoscale.Max, 0.01);
            m_graphItem.MinValue = autoscale.Min;
            m_graphItem.MaxValue = autoscale.Max;

            // The X axis spans at least 5 minutes from the phase start and grows after that; at
            // 7.5 minutes it spans 7.5.
            float fDiff = (float) (DateTime.Now - m_dateTimeStart).TotalMinutes;
            if (fDiff < 5)
                fDiff = 5;

            m_graph.SetScaleX(m_dateTimeStart, fDiff);

            m_graph.Invalidate();

            // Checked only while measuring. When the device reports IsCO2IRDirty, mode 5 is sent
            // and the wizard advances, to the expected value tab after zero or to the final write
            // after the test gas.
            switch (m_state)
            {
                case CO2IRState.MeasureZero:
                case CO2IRState.MeasureGradient:
                    if (m_obbera350_2010.IsCO2IRDirty())
                    {
                        m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, 0f, 0f, 5);
                        OnNextClicked(this, EventArgs.Empty);
                    }
                    break;
            }

            // Cleared on the normal path; the early returns above clear it themselves.
            m_bInTimer = false;
       }
    }

}

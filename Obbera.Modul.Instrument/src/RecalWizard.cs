/*
 * Implements a modal dialog that recalibrates one sensor, or adjusts it against one of its cross
 * gases, in four tabs: password, gas choice with expected value and dilution, a start
 * confirmation, and a live graph. OnNextClicked advances by checking which tab is selected.
 * Handlers fill shared fields (m_sensorTypeGas, m_iIndexCrossCell, m_fExpectedValue, m_fIst) that
 * later steps read. Once the graph step starts the device, a one-second timer polls readings and
 * plots them against the expected value. The final Next writes recal data or runs the cross
 * adjustment. Every close passes through OnFormClosing, which stops the timer and online mode and
 * restores the saved CAN ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using ElnoRex;
using Obbera.Base;
using Obbera.UI;

namespace Obbera.Modul.Instrument
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// Recal Wizard
    /// </summary>
    /// -----------------------------------------------------------------------------
    public class RecalWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Resource set for every localized text and error message, and for the icon.
        /// </summary>
        private System.Resources.ResourceManager _rm;

        /// <summary>
        /// The sensor being recalibrated; its SensorType, CellType, Number and CrossGasses drive
        /// the whole dialog.
        /// </summary>
        private ElnoRex.Sensor350_2010 m_sensor;		//Sensor
        /// <summary>
        /// Unit for all values and labels: VolProz when the sensor is O2, ppm for any other type.
        /// </summary>
        private ElnoRex.Einheit _einheitSensor;

        /// <summary>
        /// Device interface for all device calls: online start and stop, reading, writing recal
        /// data and the dilution factor.
        /// </summary>
        readonly ElnoRex.ICalibratable m_obbera350_2010;

        /// <summary>
        /// Localized name of the sensor's own type, put into the window titles in place of "#".
        /// </summary>
        readonly string m_strGas;

        private Panel m_panel;

        /// <summary>
        /// Button 0 stands for the sensor itself and the rest for its cross gases in CrossGasses
        /// order. Each Tag holds the SensorType2010 that the handlers cast back.
        /// </summary>
        System.Windows.Forms.RadioButton[] m_radioButtons;
        /// <summary>
        /// Gas currently chosen by the radio buttons. It starts as O2 but is overwritten as soon as
        /// button 0 is checked in the constructor.
        /// </summary>
        ElnoRex.SensorType2010 m_sensorTypeGas;

        Infragistics.Win.UltraWinTabControl.UltraTabControl m_tabWizard;
        Infragistics.Win.UltraWinTabControl.UltraTab m_tabPassword;
        Infragistics.Win.UltraWinTabControl.UltraTab m_tabExptectedValue;
        Infragistics.Win.UltraWinTabControl.UltraTab m_tabStart;
        Infragistics.Win.UltraWinTabControl.UltraTab m_tabGraph;

        Obbera.UI.Controls.TLabel m_labelPassword;
        Obbera.UI.Controls.TTextBox m_textPassword;
        Obbera.UI.Controls.TInfoBox m_infoPassword;

        Obbera.UI.Controls.TLabel m_labelGas;
        Obbera.UI.Controls.TTextBox m_textExpectedValue;
        Obbera.UI.Controls.TLabel m_labelGasUnit;
        Obbera.UI.Controls.TInfoBox m_infoExpected;
        Obbera.UI.Controls.TLabel m_labelDilution;
        Obbera.UI.Controls.TComboBox m_comboDilution;
        /// <summary>
        /// Dilution factor passed to the device and used to pick the mode byte. It stays 1 unless
        /// the combo's selection changes, and the combo exists only for sensor number 5.
        /// </summary>
        int _iDiltutionFactor;
        /// <summary>
        /// Count of DeviceExceptions from IsOnlineReady since the graph step started; above 5 the
        /// timer stops.
        /// </summary>
        int m_iNumErrorsOnIsOnlineReady;

        Obbera.UI.Controls.TLabel m_labelGasConcentration;
        Obbera.UI.Controls.TInfoBox m_infoStart;

        Obbera.UI.Graph.TGraph m_graph;
        Obbera.UI.Graph.TGraphItem m_graphItem;
        Obbera.UI.Graph.TGraphItem m_graphSoll;
        /// <summary>
        /// Y range seen so far. Both start at 0 and only widen, so the scaled range always includes
        /// 0, every plotted reading and the expected value.
        /// </summary>
        double m_dMin, m_dMax;
        /// <summary>
        /// Start of the graph run; the X axis spans from here to now.
        /// </summary>
        DateTime m_dateTimeStart;
        /// <summary>
        /// Timer ticks since the graph step began, roughly seconds because the interval is 1000 ms.
        /// </summary>
        int m_iDuration;

        Obbera.UI.Controls.TInfoBox m_infoGraph;
        Obbera.UI.Controls.TButtonX m_buttonCancel;
        Obbera.UI.Controls.TButtonX m_buttonNext;

        /// <summary>
        /// Expected value accepted by OnExpectedValueChanged. It is checked against
        /// GetMinExpectedValue and GetMaxExpectedValue, then written to the device at the end.
        /// </summary>
        float m_fExpectedValue;
        /// <summary>
        /// Last out-channel reading from the device. At the end it is sent with the expected value,
        /// and each tick it is compared with that value to enable Apply.
        /// </summary>
        float m_fIst;

        System.Windows.Forms.Timer m_timer;
        /// <summary>
        /// CAN ID read at construction and written back before reads, before writing recal data and
        /// on close.
        /// </summary>
        int m_iCanID;

        /// <summary>
        /// Sensor types known to the caller. IsSensorAvailable uses them to enable cross-gas
        /// buttons.
        /// </summary>
        List<SensorType2010> m_sensorTypes;
        /// <summary>
        /// Cell type of the device sensor that GetCrossGasSensor matched to the chosen cross gas.
        /// It stays NIL if nothing matches.
        /// </summary>
        CellTypes m_cellTypeCrossGas;
        /// <summary>
        /// Cross-gas index passed to DoCrossAdjustement: -1 when the sensor itself is chosen,
        /// otherwise the radio index minus 1.
        /// </summary>
        int m_iIndexCrossCell;

        /// <summary>
        /// Password stored on the device. An empty string or PWD_EMPTY skips the password tab.
        /// </summary>
        string m_strPassword;
        /// <summary>
        /// Number of the current password attempt. It starts at 1, so the third wrong entry cancels
        /// the dialog.
        /// </summary>
        int m_iPasswordCounter;

        /// <summary>
        /// Builds all four tabs in code and chooses the first tab shown. The order of steps
        /// matters: m_labelGas exists before button 0 is checked, so the radio handler gives it
        /// text and width. m_textExpectedValue and m_comboDilution are created afterwards, which is
        /// why that handler and OnExpectedValueChanged check for null.
        /// </summary>
        public RecalWizard(Sensor350_2010 sensor, List<SensorType2010> sensorTypes, ElnoRex.ICalibratable obbera350_2010)
        {
            m_obbera350_2010 = obbera350_2010;
            m_iCanID = m_obbera350_2010.CanID;
            m_fExpectedValue = 0.0F;
            m_fIst = 0.0F;
            _iDiltutionFactor = 1;
            m_iIndexCrossCell = -1;
            m_cellTypeCrossGas = CellTypes.NIL;

            _rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", this.GetType().Assembly);

            m_sensor = sensor;
            if (m_sensor.SensorType == SensorType2010.O2)
            {
                _einheitSensor = Einheit.VolProz;
            }
            else
            {
                _einheitSensor = Einheit.ppm;
            }

            m_strGas = GetSensorName(sensor.SensorType);

            m_sensorTypeGas = SensorType2010.O2;

            m_sensorTypes = sensorTypes;
            m_strPassword = obbera350_2010.Password;
            m_iPasswordCounter = 1;

            this.SuspendLayout();

            Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            toolbarsManager.Office2007UICompatibility = true;
            toolbarsManager.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.StandardMdiSupport;
            toolbarsManager.DockWithinContainer = this;

            // Starts as Cancel, so closing the window any other way than through Apply reports
            // Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Text = Base.Localize.GetText(_rm, "Header.Recal.Text").Replace("#", m_strGas);
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Obbera.UI.UIDefaults.BackColor;
            Icon = (Icon)_rm.GetObject("ObberaIcon");
            Location = new Point(0, 0);
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(800, 600);

            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(m_panel);

            m_tabWizard = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            m_tabWizard.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
            m_tabWizard.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio2005;
            m_panel.Controls.Add(m_tabWizard);

            #region Password

            m_tabPassword = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabPassword);

            m_labelPassword = new Obbera.UI.Controls.TLabel();
            m_labelPassword.Left = 10;
            m_labelPassword.Top = 20;
            m_labelPassword.Text = Base.Localize.GetText(_rm, "Tab.Password.Text");
            m_tabPassword.TabPage.Controls.Add(m_labelPassword);

            m_textPassword = new Obbera.UI.Controls.TTextBox();
            m_textPassword.Left = m_labelPassword.Left;
            m_textPassword.Top = m_labelPassword.Bottom + 10;
            m_textPassword.Width = 150;
            m_textPassword.PasswordChar = '*';
            m_textPassword.TextChanged += new EventHandler(OnPasswordChanged);
            m_tabPassword.TabPage.Controls.Add(m_textPassword);

            m_infoPassword = new Obbera.UI.Controls.TInfoBox();
            m_infoPassword.Text = Base.Localize.GetText(_rm, "Label.PasswordRequired.Text");
            m_tabPassword.TabPage.Controls.Add(m_infoPassword);
            #endregion

            #region ExpectedValue
            m_tabExptectedValue = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabExptectedValue);

            #region RadioButtons
            // One button for the sensor plus one per cross gas. For example, two cross gases give
            // three buttons at indices 0, 1 and 2.
            m_radioButtons = new System.Windows.Forms.RadioButton[1 + sensor.CrossGasses.Count];

            int iTop = 15;
            for (int i = 0; i < m_radioButtons.Length; i++)
            {
                m_radioButtons[i] = new System.Windows.Forms.RadioButton();
                m_radioButtons[i].BackColor = System.Drawing.Color.Transparent;
                m_radioButtons[i].ForeColor = Obbera.UI.ColorScheme.Instance.TextColor;
                m_radioButtons[i].Top = iTop;
                m_radioButtons[i].Left = 10;
                m_radioButtons[i].AutoSize = true;
                // Stacks the buttons vertically with 6 px between the bottom of one and the top of
                // the next.
                iTop = m_radioButtons[i].Bottom + 6;

                if (i == 0)
                {
                    m_radioButtons[0].Tag = sensor.SensorType;
                    m_radioButtons[0].Text = Obbera.Base.Localize.GetText(_rm, "Label.Recalibration.Text") + " " + GetSensorName(sensor.SensorType);
                }
                else
                {
                    m_radioButtons[i].Tag = sensor.CrossGasses[i - 1];
                    m_radioButtons[i].Text = Obbera.Base.Localize.GetText(_rm, "Label.CrossSensitivity.Text") + " " + GetSensorName(sensor.CrossGasses[i - 1]);
                    // A cross-gas button is only selectable when IsSensorAvailable finds that gas,
                    // or a variant of it, among m_sensorTypes.
                    m_radioButtons[i].Enabled = IsSensorAvailable(sensor.CrossGasses[i - 1]);
                }

                m_radioButtons[i].CheckedChanged += new EventHandler(OnRadionClicked);
                m_tabExptectedValue.TabPage.Controls.Add(m_radioButtons[i]);
            }
            #endregion

            iTop += 5;

            m_labelGas = new Obbera.UI.Controls.TLabel();
            m_labelGas.AutoSize = true;
            m_labelGas.Left = 10;
            m_labelGas.Top = iTop;
            m_tabExptectedValue.TabPage.Controls.Add(m_labelGas);

            // Fires OnRadionClicked now. That sets m_sensorTypeGas to the sensor's own type and
            // gives the auto-sized m_labelGas its text, so the Right value used just below is its
            // real width.
            m_radioButtons[0].Checked = true;

            m_textExpectedValue = new Obbera.UI.Controls.TTextBox();
            m_textExpectedValue.Masked = Obbera.UI.Controls.TTextBox.Mask.Number;
            m_textExpectedValue.Width = 100;
            // Placed after the gas label, whose width now comes from the gas name set by the radio
            // handler.
            m_textExpectedValue.Left = m_labelGas.Right + 8;
            m_textExpectedValue.Top = m_labelGas.Top - 2;
            m_textExpectedValue.TextChanged += new System.EventHandler(OnExpectedValueChanged);
            m_tabExptectedValue.TabPage.Controls.Add(m_textExpectedValue);

            m_labelGasUnit = new Obbera.UI.Controls.TLabel();
            m_labelGasUnit.AutoSize = true;
            m_labelGasUnit.Text = Unit.GetUnitName(_einheitSensor);
            m_labelGasUnit.Top = m_labelGas.Top;
            m_tabExptectedValue.TabPage.Controls.Add(m_labelGasUnit);


            m_labelDilution = new Obbera.UI.Controls.TLabel();
            m_labelDilution.Text = Localize.GetText(_rm, "Label.Dilution.Text");
            m_labelDilution.AutoSize = true;
            m_labelDilution.Left = m_labelGas.Left;
            m_labelDilution.Top = m_labelGas.Bottom + 10;
            m_tabExptectedValue.TabPage.Controls.Add(m_labelDilution);

            m_comboDilution = new Obbera.UI.Controls.TComboBox();
            m_comboDilution.Left = m_labelDilution.Right + 5;
            m_comboDilution.Top = m_labelDilution.Top - 2;
            m_comboDilution.Width = 100;
            m_comboDilution.DropDownStyle = ComboBoxStyle.DropDownList;
            m_tabExptectedValue.TabPage.Controls.Add(m_comboDilution);


            m_infoExpected = new Obbera.UI.Controls.TInfoBox();
            m_tabExptectedValue.TabPage.Controls.Add(m_infoExpected);

            // Dilution is offered only for sensor number 5. Only factors up to 40 are listed, and
            // the two input controls are aligned to the wider of the two labels.
            if (m_sensor.Number == 5)
            {
                int[] factors = m_obbera350_2010.Dilution.AvailableFactors;
                for (int i = 0; i < factors.Length; i++)
                {
                    if (factors[i] <= 40)
                    {
                        m_comboDilution.Items.Add(factors[i].ToString());
                    }
                }
                // The selection handler is attached after the first entry is selected, so this
                // initial selection does not change _iDiltutionFactor.
                m_comboDilution.SelectedIndex = 0;
                m_comboDilution.SelectedIndexChanged += delegate
                {
                    _iDiltutionFactor = int.Parse((string)m_comboDilution.SelectedItem);
                };

                int iMax = m_labelGas.Right;
                if (m_labelDilution.Right > iMax) iMax = m_labelDilution.Right;
                m_textExpectedValue.Left = iMax + 5;
                m_comboDilution.Left = iMax + 5;

                m_infoExpected.Text = Localize.GetText(_rm, "Info.ExpectedValue.Text") + " " + Localize.GetText(_rm, "Info.ExpectedValueDiluted.Text");
            }
            else
            {
                m_labelDilution.Hide();
                m_comboDilution.Hide();

                m_infoExpected.Text = Localize.GetText(_rm, "Info.ExpectedValue.Text");
            }


            // Set last because the text box's Left may have moved in the dilution branch above.
            m_labelGasUnit.Left = m_textExpectedValue.Right + 5;
            #endregion

            #region Start
            m_tabStart = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabStart);

            this.m_labelGasConcentration = new Obbera.UI.Controls.TLabel();
            this.m_labelGasConcentration.Left = 10;
            this.m_labelGasConcentration.Top = 20;
            m_tabStart.TabPage.Controls.Add(m_labelGasConcentration);

            this.m_infoStart = new Obbera.UI.Controls.TInfoBox();
            this.m_infoStart.Text = Base.Localize.GetText(_rm, "Info.Start.Text");
            m_tabStart.TabPage.Controls.Add(m_infoStart);
            #endregion

            #region Graph
            m_tabGraph = new Infragistics.Win.UltraWinTabControl.UltraTab();
            m_tabWizard.Tabs.Add(m_tabGraph);

            this.m_graph = new Obbera.UI.Graph.TGraph();
            this.m_graph.ShowXMinutes = true;
            this.m_graph.ShowAbsoluteTime = false;
            // Initial one-minute X scale; OnTimer rescales it from m_dateTimeStart once readings
            // arrive.
            m_graph.SetScaleX(DateTime.Now, 60.0);
            m_graph.TicksX = 10;
            m_graph.TicksY = 10;
            m_tabGraph.TabPage.Controls.Add(m_graph);

            m_graphItem = new Obbera.UI.Graph.TGraphItem();
            // Point list read as alternating X (minutes) and Y entries, as OnTimer appends them.
            m_graphItem.Graph = new System.Collections.ArrayList();
            m_graphItem.Min = 0.0;
            m_graphItem.Max = 1000.0;
            m_graphItem.Legend = Localize.GetText(_rm, "Label.ModulSignal.Text");
            m_graphItem.Curve = 1;
            m_graphItem.Color = Color.Red;
            m_graphItem.Unit = Unit.GetUnitName(_einheitSensor) + " " + GetSensorName(m_sensorTypeGas);
            m_graphItem.Autoscale = true;
            m_graphItem.UseScale = 1;
            m_graph.Items.Add(m_graphItem);

            m_graphSoll = new Obbera.UI.Graph.TGraphItem();
            m_graphSoll.Graph = new System.Collections.ArrayList();
            // m_fExpectedValue is still 0 here; OnTimer refreshes this legend and the limits on
            // every tick.
            m_graphSoll.Legend = Localize.GetText(_rm, "Label.TestValue.Text") + " " + m_fExpectedValue.ToString("F1") + " " + Unit.GetUnitName(_einheitSensor);
            m_graphSoll.Curve = 5;
            m_graphSoll.Color = Color.Blue;
            m_graphSoll.UseScale = 0;
            m_graphSoll.ShowLimits = true;
            m_graphSoll.LowerLimit = m_fExpectedValue;
            m_graphSoll.UpperLimit = m_fExpectedValue;
            m_graph.Items.Add(m_graphSoll);

            this.m_infoGraph = new Obbera.UI.Controls.TInfoBox();
            this.m_infoGraph.Text = Localize.GetText(_rm, "Info.Recal.Text");
            m_tabGraph.TabPage.Controls.Add(m_infoGraph);
            #endregion
            
            m_buttonCancel = new Obbera.UI.Controls.TButtonX(_rm, "Cancel");
            m_buttonCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            m_panel.Controls.Add(m_buttonCancel);

            m_buttonNext = new Obbera.UI.Controls.TButtonX(_rm, "Next");
            // Disabled until the current tab's input is valid: a non-empty password, an expected
            // value within limits, or an accepted reading on the graph.
            m_buttonNext.Enabled = false;
            m_buttonNext.Click += new EventHandler(OnNextClicked);
            m_panel.Controls.Add(m_buttonNext);

            CancelButton = m_buttonCancel;
            AcceptButton = m_buttonNext;

            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(OnTimer);

            // With no real password on the device the wizard opens on the expected-value tab and
            // the password tab is never used.
            if (m_strPassword.Length == 0 || m_strPassword == Constants350.PWD_EMPTY)
            {
                m_tabWizard.SelectedTab = m_tabExptectedValue;
            }
            else
            {
                m_tabWizard.SelectedTab = m_tabPassword;
            }
            // Layout runs when the form is first shown and after each tab change, not on resize
            // events.
            this.Shown += new EventHandler(OnResize);
            m_tabWizard.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(OnSelectedTabChanged);
            this.ResumeLayout();
        }

        /// <summary>
        /// Re-runs the layout after each tab switch.
        /// </summary>
        private void OnSelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            OnResize(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Places Next at the bottom right and Cancel to its left, then gives the tab control the
        /// height above them. Each tab's info box is 80 px high, 10 px above its page bottom, and
        /// the graph fills the space above its info box. Example: panel width 780 and button width
        /// 100 give Next.Left = 665.
        /// </summary>
        private void OnResize(object sender, System.EventArgs e)
        {
            m_tabWizard.Top = 0;
            m_tabWizard.Left = 0;
            m_tabWizard.Width = m_panel.Width;

            m_buttonNext.Left = m_panel.Width - m_buttonNext.Width - 15;
            m_buttonNext.Top = m_panel.Height - m_buttonNext.Height - 10;

            m_buttonCancel.Top = m_buttonNext.Top;
            m_buttonCancel.Left = m_buttonNext.Left - m_buttonCancel.Width - 15;

            m_tabWizard.Height = m_buttonCancel.Top - 10 - m_tabWizard.Top;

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
            m_graph.Height = m_infoGraph.Top - m_graph.Top - 10;
            m_graph.Width = m_tabGraph.TabPage.Width - m_graph.Left - 10;
        }

        /// <summary>
        /// The loop finds whichever button is now checked, so the handler works whether it fires
        /// for the button being checked or the one being cleared.
        /// </summary>
        private void OnRadionClicked(object sender, System.EventArgs e)
        {
            for (int i = 0; i < m_radioButtons.Length; i++)
            {
                if (m_radioButtons[i].Checked)
                {
                    m_sensorTypeGas = (SensorType2010)m_radioButtons[i].Tag;

                    // A cross-gas choice forces the dilution combo to "1" and locks it; choosing
                    // the sensor itself unlocks it. The null check covers the first call in the
                    // constructor, before the combo exists.
                    if (i > 0 && m_comboDilution != null)
                    {
                        m_comboDilution.Text = "1";
                        m_comboDilution.Enabled = false;
                    }
                    if (i == 0 && m_comboDilution != null)
                    {
                        m_comboDilution.Enabled = true;
                    }

                    // Example: the third button (i = 2) gives index 1, which is CrossGasses[1];
                    // button 0 gives -1.
                    m_iIndexCrossCell = i - 1;	
                }
            }

            // Re-validates the entered value, because the limits depend on which cross gas is
            // checked.
            OnExpectedValueChanged(sender, System.EventArgs.Empty);
            m_labelGas.Text = GetSensorName(m_sensorTypeGas);
        }

        private void OnCancelButtonClick(object sender, System.EventArgs e)
        {
            m_timer.Enabled = false;
            m_obbera350_2010.StopOnline();
            // StopOnline left the last box on the bus selected: back to the saved one.
            m_obbera350_2010.CanID = m_iCanID;
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Runs for every close, including the Close calls in Cancel and Apply. Stopping online
        /// mode and restoring the CAN ID here therefore covers closing through the window frame as
        /// well.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            m_timer.Enabled = false;
            m_obbera350_2010.StopOnline();
            // StopOnline left the last box on the bus selected: back to the saved one.
            m_obbera350_2010.CanID = m_iCanID;

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Dispatches on the current tab: password → expected value → start → graph. The last click
        /// applies the result and closes.
        /// </summary>
        private void OnNextClicked(object sender, EventArgs e)
        {
            if (m_tabWizard.SelectedTab == m_tabPassword)
            {
                // Either the device password or PWD_MASTER is accepted.
                if (m_strPassword != m_textPassword.Text && m_textPassword.Text != ElnoRex.Constants350.PWD_MASTER)
                {
                    Obbera.UI.Errors.Error.showInfo(_rm, 16104);
                    // Example: the counter starts at 1. The first and second wrong entries raise
                    // it to 2 and 3, and the third wrong entry cancels the dialog.
                    if (m_iPasswordCounter == 3)
                    {
                        OnCancelButtonClick(sender, e);
                        return;
                    }
                    else
                    {
                        m_iPasswordCounter++;
                        return;
                    }
                }
                else
                {
                    m_tabWizard.SelectedTab = m_tabExptectedValue;
                    // Next stays disabled until OnExpectedValueChanged accepts a value.
                    m_buttonNext.Enabled = false;
                    m_buttonNext.Text = Base.Localize.GetText(_rm, "Button.Next.Text");
                    m_buttonNext.Focus();
                }
            }
            else if (m_tabWizard.SelectedTab == m_tabExptectedValue)
            {
                m_tabWizard.SelectedTab = m_tabStart;
                m_buttonNext.Text = Base.Localize.GetText(_rm, "Button.Next.Text");
                m_buttonNext.Focus();

                // Any checked cross-gas button switches the title to the cross-calibration header.
                if (m_radioButtons[0].Checked == false)
                {
                    Text = Base.Localize.GetText(_rm, "Header.Crosscalibration.Text").Replace("#", m_strGas);
                }
            }
            else if (m_tabWizard.SelectedTab == m_tabStart)
            {
                // Resolves m_cellTypeCrossGas before any timer tick reads with it.
                GetCrossGasSensor();
                m_graphItem.Unit = Unit.GetUnitName(_einheitSensor) + " " + GetSensorName(m_sensorTypeGas);
                m_tabWizard.SelectedTab = m_tabGraph;
                // Apply stays disabled until OnTimer sees more than 20 ticks and a reading near
                // the expected value.
                m_buttonNext.Enabled = false;
                m_buttonNext.Text = Base.Localize.GetText(_rm, "Button.Apply.Text");
                m_iDuration = 0;
                m_dateTimeStart = DateTime.Now;
                m_timer.Enabled = true;
                // Plots the first point at once instead of waiting a full interval.
                OnTimer(this, EventArgs.Empty);
                try
                {
                    m_obbera350_2010.Dilution.CurrentFactor =_iDiltutionFactor;
                    System.Threading.Thread.Sleep(200);
                    m_obbera350_2010.StartOnline();
                    m_obbera350_2010.Dilution.CurrentFactor = _iDiltutionFactor;
                    // The error count restarts only when StartOnline succeeds, so a later graph
                    // run begins at zero.
                    m_iNumErrorsOnIsOnlineReady = 0;
                }
                catch (DeviceException)
                {
                    Obbera.UI.Errors.Error.showErrorText(_rm, 16152, "StartOnline");
                }
                m_buttonNext.Focus();
            }
            else if (m_tabWizard.SelectedTab == m_tabGraph)
            {
                m_timer.Enabled = false;
                // The sensor's own gas writes recal data after the user confirms. A cross gas runs
                // DoCrossAdjustement with the sensor number, cross index and expected value.
                // Either way the dialog then closes with OK, even if the user declined or the
                // device call failed.
                if (m_sensorTypeGas == m_sensor.SensorType)
                {
                    m_obbera350_2010.StopOnline();
                    if (Obbera.UI.Errors.Error.showQuestion(_rm, 16110))
                    {
                        try
                        {
                            byte byMode = 0x00; //PPM
                            if (_iDiltutionFactor > 1)
                            {
                                byMode = 0x01; //Vol%
                            }
                            // StopOnline left the last box on the bus selected: back to the saved one.
                            m_obbera350_2010.CanID = m_iCanID;
                            // Sends the expected value together with the last reading m_fIst
                            // stored by OnTimer.
                            m_obbera350_2010.SetSensorRecalData(m_sensor.CellType, m_fExpectedValue, m_fIst, byMode);
                            Obbera.UI.Errors.Error.showInfo(_rm, 16112);
                        }
                        catch
                        {
                            Obbera.UI.Errors.Error.showError(_rm, 16111);
                        }
                    }
                }
                else //Crosskalibrierung
                {
                    try
                    {
                        m_obbera350_2010.DoCrossAdjustement(m_sensor.Number, m_iIndexCrossCell, m_fExpectedValue);
                        m_obbera350_2010.StopOnline();
                        Obbera.UI.Errors.Error.showInfo(_rm, 16114);

                    }
                    catch
                    {
                        m_obbera350_2010.StopOnline();
                        Obbera.UI.Errors.Error.showError(_rm, 16113);
                    }
                }
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Any non-empty entry enables Next; the password itself is checked only in OnNextClicked.
        /// </summary>
        private void OnPasswordChanged(object sender, System.EventArgs e)
        {
            m_buttonNext.Enabled = m_textPassword.Text.Length > 0;
        }

        /// <summary>
        /// Accepts the entry only when min &lt; value &lt;= max, which enables Next and fills the
        /// start tab's label. Otherwise it shows the limit in the info box and disables Next. Text
        /// that float.Parse rejects, including an empty box, also disables Next.
        /// </summary>
        private void OnExpectedValueChanged(object sender, System.EventArgs e)
        {
            // All three guards cover the radio handler's call from the constructor, before these
            // controls exist.
            if (m_textExpectedValue == null) return;		//Null beim Aufbau
            if (m_labelGasConcentration == null) return;	//Null beim Aufbau
            if (m_buttonNext == null) return;				//Null beim Aufbau

            try
            {
                int max = GetMaxExpectedValue();
                int min = GetMinExpectedValue();

                m_fExpectedValue = float.Parse(m_textExpectedValue.Text);

                if (m_fExpectedValue <= max)
                {
                    if (m_fExpectedValue > min)
                    {
                        m_buttonNext.Enabled = true;
                        // Fills "#1" with the value to one decimal and "#2" with the gas name,
                        // then replaces a literal "ppm" in the template with the sensor's unit
                        // name.
                        m_labelGasConcentration.Text = Obbera.Base.Localize.GetText(_rm, "Label.TestgasConcentration.Text").Replace("#1", m_fExpectedValue.ToString("F1")).Replace("#2", GetSensorName(m_sensorTypeGas)).Replace("ppm", Unit.GetUnitName(_einheitSensor));

                        if (m_sensor.Number == 5)
                        {
                            m_infoExpected.Text = Localize.GetText(_rm, "Info.ExpectedValue.Text") + " " + Localize.GetText(_rm, "Info.ExpectedValueDiluted.Text");
                        }
                        else
                        {
                            m_infoExpected.Text = Localize.GetText(_rm, "Info.ExpectedValue.Text");
                        }

                    }
                    else
                    {
                        // Example: with min 4999, entering 4999 fails because the check is
                        // strictly greater, so 4999 and the unit label's text appear in place of
                        // "#".
                        m_infoExpected.Text = Obbera.Base.Localize.GetText(_rm, "Info.ExpectedValueTooLow.Text").Replace("#", min.ToString() + " " + m_labelGasUnit.Text);
                        m_buttonNext.Enabled = false;
                    }
                }
                else
                {
                    m_infoExpected.Text = Obbera.Base.Localize.GetText(_rm, "Info.ExpectedValueTooHigh.Text").Replace("#", max.ToString() + " " + m_labelGasUnit.Text);
                    m_buttonNext.Enabled = false;
                }
            }
            catch
            {
                m_buttonNext.Enabled = false;
            }
        }

        #region Grenzwerte im Expectedvalue
        /// <summary>
        /// Upper limit for the expected value. It is 1500 when the sensor is an SO2, SO2_LOW or
        /// SO2_TSF cell and the checked button is a CO or COH2 cross gas. Otherwise there is no
        /// practical limit.
        /// </summary>
        private int GetMaxExpectedValue()
        {
            int max = int.MaxValue;

            //bei SO2 mit CO Querempfindlichkeit ist bei 1500ppm bereits die untere Abschaltgrenze
            //von COH2 erreicht, d.h. es wird nicht nur die SO2 Zelle im Höhenbereich getestet.
            //Ähnliches gilt für den niedrigen SO2 Bereich. dort ist der Querempfindlichkeitsgasbereich aber sogar noch 
            //stärker auf den SO2 Rekaltestwert einzuschränken.
            if (m_sensor.CellType == CellTypes.SO2 || m_sensor.CellType == CellTypes.SO2_LOW ||
                m_sensor.CellType == CellTypes.SO2_TSF)
            {
                // Starts at 1 so only cross-gas buttons are checked; choosing the sensor itself
                // keeps int.MaxValue.
                for (int i = 1; i < m_radioButtons.Length; i++)
                {
                    if (m_radioButtons[i].Checked)
                    {
                        if ((SensorType2010)m_radioButtons[i].Tag == SensorType2010.CO ||
                            (SensorType2010)m_radioButtons[i].Tag == SensorType2010.COH2)
                        {
                            max = 1500;
                        }
                    }
                }
            }
           
            return max;
        }

        /// <summary>
        /// Lower bound that the value must exceed. It is 0 by default, so zero and negative values
        /// are always rejected. For SO2_0393_0252 and SO2_0393_0253 cells with a CO or COH2 cross
        /// gas it is 4999, so 5000 is the smallest accepted value.
        /// </summary>
        private int GetMinExpectedValue()
        {
            int min = 0;

            if (m_sensor.CellType == CellTypes.SO2_0393_0252 ||
                m_sensor.CellType == CellTypes.SO2_0393_0253)
            {
                for (int i = 1; i < m_radioButtons.Length; i++)
                {
                    if (m_radioButtons[i].Checked)
                    {
                        if ((SensorType2010)m_radioButtons[i].Tag == SensorType2010.CO ||
                            (SensorType2010)m_radioButtons[i].Tag == SensorType2010.COH2)
                            {
                              min=4999;
                            }
                    }
                }
            }
            return min;
        }
        #endregion

        /// <summary>
        /// Runs once per second during the graph step. It checks readiness, reads the current value
        /// for the chosen gas, stores m_fIst, enables Apply when the reading is close enough, then
        /// appends both curves and rescales the graph.
        /// </summary>
        private void OnTimer(object sender, System.EventArgs e)
        {
            m_iDuration++;
            bool bOnlineReady = false;
            try
            {
                bOnlineReady = m_obbera350_2010.IsOnlineReady();
            }
            catch (DeviceException)
            {
                m_iNumErrorsOnIsOnlineReady++;
                // The count is not reset when a call succeeds, so the sixth failure in a run stops
                // the timer. The rest of that tick still runs.
                if (m_iNumErrorsOnIsOnlineReady > 5)
                {
                    m_timer.Enabled = false;
                    Obbera.UI.Errors.Error.showErrorText(_rm, 16152, "IsOnlineReady");
                }
            }

            float fViewValue=0.0F;

            try
            {
                SensorRecalValue sensorRecalValue = new SensorRecalValue();
                // Restored before reading so the request goes to the saved CAN ID.
                m_obbera350_2010.CanID = m_iCanID;
                if (m_sensorTypeGas == m_sensor.SensorType)
                {
                    // The sensor's own cell is read with a dilution flag set when the device
                    // factor is above 1; a cross-gas cell is read without it.
                    sensorRecalValue = m_obbera350_2010.GetSensorRecalValue(m_sensor.CellType, m_obbera350_2010.Dilution.CurrentFactor > 1, _einheitSensor);
                }
                else
                {
                    sensorRecalValue = m_obbera350_2010.GetSensorRecalValue(m_cellTypeCrossGas, false, _einheitSensor);
                }
                m_fIst = sensorRecalValue.fOutChannel;
                fViewValue = sensorRecalValue.fViewValue;
            }
            catch (DeviceException de)
            {
                // Only InvalidValue ends the run. Other exceptions, and failures not thrown as
                // DeviceException, are ignored: m_fIst keeps its last value and fViewValue stays 0
                // for this tick.
                if (de.DeviceError == DeviceError.InvalidValue)
                {
                    m_timer.Enabled = false;
                    m_obbera350_2010.StopOnline();
                    Obbera.UI.Errors.Error.showError(_rm, 16036);
                    return;
                }
            }
            catch
            {
            }

            if (float.IsNaN(m_fIst))
            {
                m_fIst = 0.0F;
                fViewValue = m_fIst;
            }

            // Ratio of reading to expected value. Example: expected 100 and reading 60 give 0.6,
            // which enables Apply; a reading of 250 gives 2.5, which disables it.
            float fPercent = 0.0F;
            if (m_fExpectedValue > 0)
                fPercent = m_fIst / m_fExpectedValue;

            // For the first 20 ticks Apply keeps the state set by the start step, so a reading
            // must be taken for more than 20 ticks before it can be accepted.
            if (m_iDuration > 20)
            {
                if (fPercent > 0.5 && fPercent < 2)
                    m_buttonNext.Enabled = true;
                else
                    m_buttonNext.Enabled = false;

                m_buttonCancel.Enabled = true;
            }

            if (bOnlineReady)
            {
                m_infoGraph.Text = Localize.GetText(_rm, "Info.Recal.Text");
            }
            else
            {
                m_infoGraph.Text = Localize.GetText(_rm, "Info.Zeroing.Text");
            }

            // The X value is in minutes. Example: tick 30 is plotted at 0.5.
            m_graphItem.Graph.Add((double)m_iDuration / 60.0);
            m_graphItem.Graph.Add((double)fViewValue);
            string fmt = "F1";
            // The number format depends on the sensor's own type, not the chosen gas: two decimals
            // for O2, one for everything else.
            if (m_sensor.SensorType == SensorType2010.O2)
            {
                fmt = "F2";
            }
            m_graphItem.Legend = Localize.GetText(_rm, "Label.ModulSignal.Text") + " " + fViewValue.ToString(fmt) + " " + Unit.GetUnitName(_einheitSensor) + " " + GetSensorName(m_sensorTypeGas);

            m_graphSoll.Graph.Add((double)m_iDuration / 60.0);
            m_graphSoll.Graph.Add((double)m_fExpectedValue);
            m_graphSoll.Legend = Localize.GetText(_rm, "Label.TestValue.Text") + " " + m_fExpectedValue.ToString(fmt) + " " + Unit.GetUnitName(_einheitSensor) + " " + GetSensorName(m_sensorTypeGas);
            m_graphSoll.ShowLimits = true;
            m_graphSoll.LowerLimit = m_fExpectedValue;
            m_graphSoll.UpperLimit = m_fExpectedValue;

            if (fViewValue < m_dMin) 
                m_dMin = fViewValue;
            if (fViewValue > m_dMax) 
                m_dMax = fViewValue;
            if (m_fExpectedValue < m_dMin) 
                m_dMin = m_fExpectedValue;
            if (m_fExpectedValue > m_dMax) 
                m_dMax = m_fExpectedValue;

            Autoscale autoscale = new Autoscale(m_dMin, m_dMax, 1.0);
            m_graphItem.SetYScale(autoscale.Min, autoscale.Max, 1.0);
            m_graphItem.MinValue = autoscale.Min;
            m_graphItem.MaxValue = autoscale.Max;
            // The X span runs from the start time to now and is never less than one minute.
            float t = (float)(DateTime.Now - m_dateTimeStart).TotalMinutes;
            if (t < 1) t = 1;
            m_graph.SetScaleX(m_dateTimeStart, (double)t);

            m_graph.Invalidate();
        }

        /// <summary>
        /// Looks up the localized name under "Sensor.&lt;enum name&gt;.Text".
        /// </summary>
        private string GetSensorName(SensorType2010 sensorType)
        {
            return Obbera.Base.Localize.GetText(_rm, "Sensor." + sensorType.ToString() + ".Text");
        }

        /// <summary>
        /// A gas counts as available when its own type is listed, or when one of these variants is:
        /// NO through NO_LOW, SO2 through SO2_LOW, CO through COH2 or COH2_LOW.
        /// </summary>
        private bool IsSensorAvailable(SensorType2010 sensorType)
        {
            if (m_sensorTypes.IndexOf(sensorType) >= 0)
            {
                return true;
            }

            switch (sensorType)
            {
                case SensorType2010.NO:
                    if (m_sensorTypes.IndexOf(SensorType2010.NO_LOW) >= 0)
                        return true;
                    break;
                case SensorType2010.SO2:
                    if (m_sensorTypes.IndexOf(SensorType2010.SO2_LOW) >= 0)
                        return true;
                    break;
                case SensorType2010.CO:
                    if (m_sensorTypes.IndexOf(SensorType2010.COH2) >= 0)
                        return true;
                    if (m_sensorTypes.IndexOf(SensorType2010.COH2_LOW) >= 0)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Uses the same gas-to-variant mapping as IsSensorAvailable against the sensors the device
        /// reports, and stores the first match in array order. Because each sensor is tested for
        /// both an exact and a variant match before moving on, an earlier variant wins over a later
        /// exact match. Example: CO chosen and sensors [COH2, CO] give the COH2 cell.
        /// </summary>
        private void GetCrossGasSensor()
        {
            ElnoRex.Sensor350_2010[] sensors = m_obbera350_2010.GetSensorData();
            foreach (Sensor350_2010 s in sensors)
            {
                if (s.SensorType == m_sensorTypeGas)
                {
                    m_cellTypeCrossGas = s.CellType;
                    return;
                }
                switch (m_sensorTypeGas)
                {
                    case SensorType2010.NO:
                        if (s.SensorType == SensorType2010.NO_LOW)
                        {
                            m_cellTypeCrossGas = s.CellType; return;
                        }
                        break;
                    case SensorType2010.SO2:
                        if (s.SensorType == SensorType2010.SO2_LOW)
                        {
                            m_cellTypeCrossGas = s.CellType; return;
                        }
                        break;
                    case SensorType2010.CO:
                        if (s.SensorType == SensorType2010.COH2)
                        {
                            m_cellTypeCrossGas = s.CellType; return;
                        }
                        if (s.SensorType == SensorType2010.COH2_LOW)
                        {
                            m_cellTypeCrossGas = s.CellType; return;
                        }
                        break;
                }
            }
        }
    }
}

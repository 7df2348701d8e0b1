/*
 * Shows one sensor slot of the device as a tab page. The page lists the sensor's state, serial
 * number, check and recal dates, filter usage, cut-off level, NO2 addition, and recal history as
 * both a list and a graph. Init builds every control once and must run before a sensor is
 * assigned, because the Sensor setter calls Fill, and Fill and FillRecalData write into those
 * controls. Fill shows or hides each row for the current sensor, and m_bIsFilled keeps its own
 * value assignments from counting as user edits. The host reads the edited values back through
 * NewCutOffValue, NO2Addition and IsCutOffDirty, and reacts to the two events.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using ElnoRex;
using ElnoRex.Obbera350_2010;
using Obbera.UI.Controls;
using Obbera.UI;
using Obbera.UI.Errors;
using Infragistics.Win.UltraWinProgressBar;

namespace Obbera.Modul.Obbera350_2010.TabPages2010
	{
	/// <summary>
	/// Tab for one sensor slot; it holds its controls directly instead of using a designer, and it
	/// places them in code.
	/// </summary>
	public class SensorGroupBox : UltraTab
		{
		public delegate void ValueChangedEventHandler(object sender, EventArgs eventArgs);
		/// <summary>
		/// Raised from OnCutOffValueChanged after the page is filled, for cut-off edits and for NO2
		/// addition text edits alike.
		/// </summary>
		public virtual event ValueChangedEventHandler CutOffValueChanged;

		public delegate void ButtonResetClickedHander(SensorGroupBox sender, EventArgs eventArgs);
		/// <summary>
		/// Raised with this tab as sender when the reset-filter button is clicked, so the host
		/// knows which slot to reset.
		/// </summary>
		public virtual event ButtonResetClickedHander ButtonResetClicked;


		private Sensor350_2010 m_sensor;
		/// <summary>
		/// The sensor shown on this page; assigning one repopulates every control at once.
		/// </summary>
		public Sensor350_2010 Sensor
			{
			get
				{
				return m_sensor;
				}
			set
				{
				// A sensor number above Constants350.NUMBER_OF_SENSOR_SLOTS is rejected before the
				// field changes; a null value fails on reading Number.
				NValidate.Framework.Demand.That(value.Number, "value.Number").IsLessThanOrEqualTo(Constants350.NUMBER_OF_SENSOR_SLOTS);
				m_sensor = value;
				Fill();
				}
			}

		private System.Resources.ResourceManager m_rm;

		private int m_iSlot;

		private bool m_bIsCutOffDirty;
		/// <summary>
		/// Set to true by OnCutOffValueChanged once the page is filled; nothing in this class sets
		/// it back to false, so only a caller can clear it.
		/// </summary>
		public bool IsCutOffDirty
			{
			get
				{
				return m_bIsCutOffDirty;
				}
			set
				{
				m_bIsCutOffDirty = value;
				}
			}

		public int NewCutOffValue
			{
			get
				{
				// The up-down value is a decimal; the cast drops any fraction.
				return (int)m_upDownCutOffLevel.Value;
				}
			}

		private TLabel m_labelSerialNumberValue;
		private TLabel m_labelLastCheckValue;
		private TLabel m_labelLastRecalValue;
		private TLabel m_labelFilter;
		private TLabel m_labelCutOffLimits;
		private TLabel m_labelCutOffLevels;
		private TLabel m_labelNO2Addition;
		private TLabel m_labelStatusTrafficLight;
		private TLabel m_labelStatusMessageText;
		private TTextBox m_textNO2Addition;
		private TLabel m_labelNO2AdditionUnit;

		UltraProgressBar m_ProgressFilter;

		private TButtonX m_buttonRecal;
		private TButtonX m_buttonResetFilter;
		private TNumericUpDown m_upDownCutOffLevel;

		private ListView m_listViewRecals;

		/// <summary>
		/// False while Fill assigns values, so that control change events raised by code are
		/// ignored; it also gates the button layout in OnResize.
		/// </summary>
		private bool m_bIsFilled;
		private Panel m_panel;


		private CalibrationGraph m_calGraph;


		
		private ElnoRex.Obbera350_2010.Obbera350_2010 m_obbera350_2010;

		private List<SensorType2010> m_sensorTypes;

		/// <summary>
		/// True only for NO2 or Ox sensors on a device that reports NO2 addition as useful; it
		/// decides whether the NO2 row is shown and whether NO2Addition returns a number.
		/// </summary>
		private bool m_bHasNO2Addition;


		/// <summary>
		/// Starts with a placeholder sensor numbered -1, which Fill treats as "no sensor" and hides
		/// the tab.
		/// </summary>
		public SensorGroupBox(int iSlot, ResourceManager rm, ElnoRex.Obbera350_2010.Obbera350_2010 obbera350_2010)
			{
			m_obbera350_2010 = obbera350_2010;
			m_sensor = new Sensor350_2010();
			m_sensor.Number = -1;

			m_iSlot = iSlot;

			m_rm = rm;

			m_bHasNO2Addition = false;

			m_sensorTypes = new List<SensorType2010>();
			
			// The "#" in the localized title becomes the 1-based slot number, e.g. slot 0 shows as
			// "1".
			Text = Localize.GetText(m_rm, "Group.Slot.Text").Replace("#", (iSlot + 1).ToString());
			}


		/// <summary>
		/// Creates and positions all controls, adds most of them hidden, and leaves the tab
		/// invisible until Fill finds a valid sensor.
		/// </summary>
		public void Init()
			{
			m_panel = new Panel();
			m_panel.BackColor = Color.Transparent;
			m_panel.AutoScroll = true;
			// The scrollable panel holds everything except the two buttons, which sit on the tab
			// page below it.
			TabPage.Controls.Add(m_panel);


			// Rows are stacked from these anchors; each row's Top is taken from the Bottom of the
			// row above it plus delta.
			int anchor_y = 4;
			int anchor_x = 10;
			int delta = 8;
			TLabel labelState = new TLabel();

			labelState.Left = anchor_x;
			labelState.Top = anchor_y + 15;
			labelState.Text = Localize.GetText(m_rm, "Label.State.Text");
			m_panel.Controls.Add(labelState);


			m_labelStatusTrafficLight = new TLabel();
			Bitmap bitmap = (Bitmap)m_rm.GetObject("TrafficLightGreen");
			// The traffic light label takes the bitmap's size, so every row below it depends on
			// that image height.
			m_labelStatusTrafficLight.Size = new Size(bitmap.Width, bitmap.Height);
			m_labelStatusTrafficLight.Image = bitmap;
			m_labelStatusTrafficLight.AutoSize = false;
			m_labelStatusTrafficLight.Top = anchor_y;
			m_labelStatusTrafficLight.Left = labelState.Right + 10;
			m_panel.Controls.Add(m_labelStatusTrafficLight);

			m_labelStatusMessageText = new TLabel();
			m_labelStatusMessageText.Left = m_labelStatusTrafficLight.Right + 10;
			m_labelStatusMessageText.Top = m_labelStatusTrafficLight.Top;
			m_labelStatusMessageText.AutoSize = false;
			m_panel.Controls.Add(m_labelStatusMessageText);


			TLabel labelSerialNumber = new TLabel();
			labelSerialNumber.Left = labelState.Left;
			labelSerialNumber.Top = m_labelStatusTrafficLight.Bottom + 10;
			labelSerialNumber.Text = Localize.GetText(m_rm, "Label.SerialNumber.Text");
			m_panel.Controls.Add(labelSerialNumber);

			m_labelSerialNumberValue = new TLabel();
			m_labelSerialNumberValue.Top = labelSerialNumber.Top;
			m_panel.Controls.Add(m_labelSerialNumberValue);


			TLabel labelLastCheck = new TLabel(Localize.GetText(m_rm, "Label.LastCheck.Text"), anchor_x, labelSerialNumber.Bottom + delta);

			m_labelLastCheckValue = new TLabel("-",
				labelLastCheck.Right + delta, labelLastCheck.Top);

			m_panel.Controls.Add(labelLastCheck);
			m_panel.Controls.Add(m_labelLastCheckValue);


			TLabel labelLastRecal = new TLabel(Localize.GetText(m_rm, "Label.LastRecal.Text"), anchor_x, labelLastCheck.Bottom + delta);

			m_labelLastRecalValue = new TLabel("-",
				labelLastRecal.Right + delta, labelLastRecal.Top);

			m_panel.Controls.Add(labelLastRecal);
			m_panel.Controls.Add(m_labelLastRecalValue);


			m_labelFilter = new TLabel(Localize.GetText(m_rm, "Label.ppmhCounter.Text"), anchor_x, labelLastRecal.Bottom + delta);
			m_labelFilter.Hide();
			m_panel.Controls.Add(m_labelFilter);

			m_ProgressFilter = new UltraProgressBar();
			m_ProgressFilter.Style = ProgressBarStyle.Continuous;
			m_ProgressFilter.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
			m_ProgressFilter.Width = 200;
			m_ProgressFilter.Maximum = 1;
			m_ProgressFilter.Left = m_labelFilter.Right + delta;
			m_ProgressFilter.Top = m_labelFilter.Top - 2;
			m_ProgressFilter.TextVisible = true;

			m_ProgressFilter.FillAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
			m_ProgressFilter.FillAppearance.BackColor = System.Drawing.Color.Green; ;
			m_ProgressFilter.FillAppearance.BackColor2 = System.Drawing.Color.Red;

			// The bar is as tall as the caption text plus 4 pixels, so it lines up with the label
			// beside it.
			m_ProgressFilter.Height = TextRenderer.MeasureText(m_labelFilter.Text, this.TabPage.Font).Height + 4; ;
			m_ProgressFilter.Hide();
			m_panel.Controls.Add(m_ProgressFilter);

			m_buttonRecal = new TButtonX(m_rm, "Recal");
			m_buttonRecal.Hide();
			m_buttonRecal.Click += new EventHandler(OnRecal);
			// Added to the tab page rather than the panel, so they stay visible when the panel
			// scrolls; OnResize places them at the bottom.
			this.TabPage.Controls.Add(m_buttonRecal);

			m_buttonResetFilter = new TButtonX(m_rm, "ResetFilterTime");
			m_buttonResetFilter.Click += new EventHandler(ResetFilter_Click);
			m_buttonResetFilter.Hide();
			this.TabPage.Controls.Add(m_buttonResetFilter);



			m_labelCutOffLevels = new TLabel(Localize.GetText(m_rm, "Label.CutOff.Text"), anchor_x, m_labelFilter.Bottom + delta);
			m_labelCutOffLevels.Hide();
			m_panel.Controls.Add(m_labelCutOffLevels);

			m_upDownCutOffLevel = new TNumericUpDown();
			m_upDownCutOffLevel.Width = 70;
			// At this point m_sensor is still the placeholder, so these limits come from its
			// defaults; Fill sets the real range.
			m_upDownCutOffLevel.Minimum = (int)m_sensor.MinValue;
			m_upDownCutOffLevel.Maximum = (int)m_sensor.MaxValue;
			m_upDownCutOffLevel.Value = (int)m_sensor.ActualValue;
			m_upDownCutOffLevel.Left = m_labelCutOffLevels.Right + delta;
			m_upDownCutOffLevel.Top = m_labelCutOffLevels.Top - 2;
			m_upDownCutOffLevel.ValueChanged += new EventHandler(OnCutOffValueChanged);
			// Keystrokes go through the same handler as value changes, so they respect the
			// m_bIsFilled guard and set IsCutOffDirty.
			m_upDownCutOffLevel.KeyPress += new KeyPressEventHandler(OnCutOffValueChanged);
			m_upDownCutOffLevel.Hide();
			m_panel.Controls.Add(m_upDownCutOffLevel);

			m_labelCutOffLimits = new TLabel();
			m_labelCutOffLimits.Hide();
			m_labelCutOffLimits.Left = m_upDownCutOffLevel.Right + 5;
			m_labelCutOffLimits.Top = m_labelCutOffLevels.Top;
			m_panel.Controls.Add(m_labelCutOffLimits);



			m_labelNO2Addition = new TLabel();
			m_labelNO2Addition.Left = anchor_x;
			m_labelNO2Addition.Top = m_labelCutOffLimits.Bottom + delta;
			m_labelNO2Addition.Text = Localize.GetText(m_rm, "Label.NO2Addition.Text");
			m_panel.Controls.Add(m_labelNO2Addition);

			m_textNO2Addition = new TTextBox();
			m_textNO2Addition.Masked = TTextBox.Mask.OneDigitPoint;
			m_textNO2Addition.Width = m_upDownCutOffLevel.Width;
			m_textNO2Addition.Top = m_labelNO2Addition.Top - 2;
			// NO2 text edits go through the cut-off handler too, so changing the NO2 addition also
			// sets IsCutOffDirty and raises CutOffValueChanged.
			m_textNO2Addition.TextChanged += new EventHandler(OnCutOffValueChanged);
			m_panel.Controls.Add(m_textNO2Addition);

			m_labelNO2AdditionUnit = new TLabel();
			m_labelNO2AdditionUnit.Text = "%";
			m_labelNO2AdditionUnit.Top = m_labelNO2Addition.Top;
			m_panel.Controls.Add(m_labelNO2AdditionUnit);



			m_listViewRecals = new ListView();
			m_listViewRecals.View = View.Details;
			m_listViewRecals.FullRowSelect = true;
			m_listViewRecals.GridLines = true;
			m_listViewRecals.HideSelection = false;
			m_listViewRecals.Activation = ItemActivation.Standard;
			m_listViewRecals.LabelEdit = false;
			m_listViewRecals.MultiSelect = false;
			m_listViewRecals.Left = m_ProgressFilter.Right + 20;
			m_listViewRecals.Top = 10;
			m_listViewRecals.Width = 300;
			m_listViewRecals.Height = 235 - 39;

			m_listViewRecals.Columns.Add(m_rm.GetString("Column.Date.Text"), 70, System.Windows.Forms.HorizontalAlignment.Left);
			m_listViewRecals.Columns.Add(m_rm.GetString("Column.Reference.Text"), 70, System.Windows.Forms.HorizontalAlignment.Left);
			m_listViewRecals.Columns.Add(m_rm.GetString("Column.Actual.Text"), 70, System.Windows.Forms.HorizontalAlignment.Left);
			// A width of -2 lets the WinForms list view size the last column on its own.
			m_listViewRecals.Columns.Add(m_rm.GetString("Column.Deviation.Text"), -2, System.Windows.Forms.HorizontalAlignment.Left);
			
			m_panel.Controls.Add(m_listViewRecals);

			m_calGraph = new CalibrationGraph();
			m_calGraph.Left = m_listViewRecals.Right + 15;
			m_calGraph.Top = m_listViewRecals.Top;
			m_calGraph.Height = m_listViewRecals.Height;
			m_calGraph.Width = 300;
			m_panel.Controls.Add(m_calGraph);


			// Some labels must have right alignment

			int iMaxWidth = labelLastRecal.Right;
			// Finds the rightmost caption edge so that every value control starts in one shared
			// column 5 pixels past the widest caption.
			if (iMaxWidth < labelSerialNumber.Right)
				iMaxWidth = labelSerialNumber.Right;
			if (iMaxWidth < labelLastCheck.Right)
				iMaxWidth = labelLastCheck.Right;
			if (iMaxWidth < m_labelFilter.Right)
				iMaxWidth = m_labelFilter.Right;
			if (iMaxWidth < m_labelCutOffLevels.Right)
				iMaxWidth = m_labelCutOffLevels.Right;
			if (iMaxWidth < this.m_labelNO2Addition.Right)
				iMaxWidth = m_labelNO2Addition.Right;
			iMaxWidth += 5;

			m_labelSerialNumberValue.Left = iMaxWidth;
			m_labelLastRecalValue.Left = iMaxWidth;
			m_labelLastCheckValue.Left = iMaxWidth;
			m_upDownCutOffLevel.Left = iMaxWidth;
			m_ProgressFilter.Left = iMaxWidth;
			m_textNO2Addition.Left = iMaxWidth;

			// Realign some controls
			m_labelCutOffLimits.Left = m_upDownCutOffLevel.Right + 5;

			m_labelStatusMessageText.Left = m_labelCutOffLimits.Right + 5;
			// The message area spans from the traffic light to the list view and down to the recal
			// row, so several error lines fit in it.
			m_labelStatusMessageText.Width = m_listViewRecals.Left - m_labelStatusTrafficLight.Right - 10;
			m_labelStatusMessageText.Height = m_labelLastRecalValue.Top - m_labelStatusTrafficLight.Top - 10;

			m_labelNO2AdditionUnit.Left = m_textNO2Addition.Right + 5;
			m_labelStatusTrafficLight.Left = iMaxWidth;


			Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;

			// Hooked last, after every control OnResize touches exists.
			TabPage.Resize += OnResize;

			Visible = false;
			}


		// Hide or show all depend on the sensortype. Invalid sensors also hides all controls
		public void Fill()
			{
			// Cleared first so the value and text assignments below do not mark the page dirty or
			// raise CutOffValueChanged.
			m_bIsFilled = false;
			// The placeholder number hides the tab and returns early, leaving m_bIsFilled false so
			// change events stay ignored.
			if (m_sensor.Number == -1)
				{
				Visible = false;
				return;
				}

			// A sensor named COH2 in any letter case is titled "CO"; every other sensor uses its
			// own name.
			if (m_sensor.Name.ToUpperInvariant() == "COH2")
				{
				this.Text = "CO";
				}
			else
				{
				Text = m_sensor.Name;
				}

			Visible = true;

			m_labelSerialNumberValue.Text = m_sensor.SerialNumber.ToString();

			try
				{
				// Dates on or before the cutoff date in the code leave the label as it was, and
				// any exception is ignored here.
				if (m_sensor.CheckDate > new DateTime(2010, 1, 1)) 
					m_labelLastCheckValue.Text = m_sensor.CheckDate.ToString("G", DateTimeFormatInfo.CurrentInfo);
				}
			catch
				{
				}

			try
				{
				if (m_sensor.DateLastNachKal > new DateTime(2010, 1, 1)) 
					m_labelLastRecalValue.Text = m_sensor.DateLastNachKal.ToString("G", DateTimeFormatInfo.CurrentInfo);
				}
			catch
				{
				}

			if (m_sensor.HasFilterTimeToBeReset)
				{
				m_ProgressFilter.Maximum = (int)m_sensor.FilterLifeTime;
				// Used amount is lifetime minus remaining, e.g. lifetime 10000 and remaining 2500
				// give 7500 shown as "7,500" of "10,000".
				int iActual = (int)(m_sensor.FilterLifeTime - m_sensor.FilterRemaining);
				try
					{
					// If the value is outside the bar's range, the exception is ignored and the
					// bar keeps its earlier value; the text still shows the computed numbers.
					m_ProgressFilter.Value = iActual;
					}
				catch
					{
					}
				m_ProgressFilter.Text = Localize.GetText(m_rm, "Progress.ppmhCounter.Text").Replace("#1", iActual.ToString("#,##0")).Replace("#2", m_sensor.FilterLifeTime.ToString("#,##0"));
				m_ProgressFilter.Show();
				m_labelFilter.Show();
				// Reset stays disabled while the remaining time is within 0.1 of the lifetime,
				// e.g. 9999.95 remaining of 10000 gives 10000.05 > 10000.
				if (m_sensor.FilterRemaining + 0.1f > m_sensor.FilterLifeTime)
					{
					m_buttonResetFilter.Show();
					m_buttonResetFilter.Enabled = false;
					}
				else
					{
					m_buttonResetFilter.Enabled = true;
					m_buttonResetFilter.Show();
					}
				}
			else
				{
				m_labelFilter.Hide();
				m_ProgressFilter.Hide();
				m_buttonResetFilter.Hide();
				// Without a filter row, the cut-off row moves up into the filter row's place so no
				// gap is left.
				m_labelCutOffLevels.Top = m_labelFilter.Top;
				m_upDownCutOffLevel.Top = m_labelCutOffLevels.Top - 2;
				m_labelCutOffLimits.Top = m_labelCutOffLevels.Top;
				}

			if (m_sensor.HasCutOffLevel)
				{
				m_upDownCutOffLevel.Minimum = (int)m_sensor.MinValue;
				m_upDownCutOffLevel.Maximum = (int)m_sensor.MaxValue;
				// An out-of-range actual value shows an error and sets the control to the maximum,
				// e.g. range 0 to 500 with actual 600 shows 500.
				if (m_sensor.ActualValue > m_sensor.MaxValue || m_sensor.ActualValue < m_sensor.MinValue)
					{
					Error.showErrorText(m_rm, 28154, m_sensor.Name);
					m_upDownCutOffLevel.Value = (int)(m_sensor.MaxValue);
					}
				else
					{
					m_upDownCutOffLevel.Value = (int)m_sensor.ActualValue;
					}
				// Example: min 0, max 500 and unit ppm give " (0 ... 500 ppm)".
				m_labelCutOffLimits.Text = " (" + m_sensor.MinValue.ToString() + " ... " + m_sensor.MaxValue.ToString() + " " + m_sensor.Unit.ToString() + ")";

				m_labelCutOffLevels.Show();
				m_labelCutOffLimits.Show();
				m_upDownCutOffLevel.Show();
				}
			else
				{
				m_labelCutOffLevels.Hide();
				m_labelCutOffLimits.Hide();
				m_upDownCutOffLevel.Hide();
				}

			m_bHasNO2Addition = false;
			// NO2-Addition nur bei NO2 oder Ox Sensoren einstellbar
			if (m_sensor.SensorType == SensorType2010.NO2 || (m_sensor.SensorType == SensorType2010.Ox))
				{
				if (m_obbera350_2010.IsNO2AdditionUsefull())
					{
					m_bHasNO2Addition = true;
					}
				}
			if (m_bHasNO2Addition)
				{
				m_textNO2Addition.Text = m_obbera350_2010.NO2Addition.ToString("F1", NumberFormatInfo.CurrentInfo);
				// The NO2 row is placed directly below the cut-off row, whether that row is
				// visible or not.
				m_labelNO2Addition.Top = m_labelCutOffLevels.Bottom + 8;
				m_textNO2Addition.Top = m_labelNO2Addition.Top - 2;
				m_labelNO2AdditionUnit.Top = m_labelNO2Addition.Top;
				m_labelNO2Addition.Show();
				m_textNO2Addition.Show();
				m_labelNO2AdditionUnit.Show();
				}
			else
				{
				m_labelNO2Addition.Hide();
				m_textNO2Addition.Hide();
				m_labelNO2AdditionUnit.Hide();
				}


			// Sensors of type None get neither history list nor graph; FillRecalData may still
			// hide the graph for some cell types.
			m_calGraph.Visible = m_sensor.SensorType != SensorType2010.None;
			m_listViewRecals.Visible = m_sensor.SensorType != SensorType2010.None;
			m_buttonRecal.Show();

			m_labelStatusMessageText.Text = string.Empty;
			Bitmap bitmap = (Bitmap)m_rm.GetObject("TrafficLightGreen");
			// Starts green and appends each error text on its own line; a warning turns the light
			// yellow, and the first error turns it red and stops the loop, so texts after it are
			// not listed.
			foreach (ErrorState error in m_sensor.Errors)
				{
				m_labelStatusMessageText.Text = m_labelStatusMessageText.Text + error.Text + "\n";
				if (error.ErrorLevel == DeviceErrorLevel.Warning)
					{
					bitmap = (Bitmap)m_rm.GetObject("TrafficLightYellow");
					}
				else if (error.ErrorLevel == DeviceErrorLevel.Error)
					{
					bitmap = (Bitmap)m_rm.GetObject("TrafficLightRed");
					break; // Sometimes no need to run through the rest of the errors
					}
				}
			// The top-left pixel's colour is made transparent so the light blends with the tab
			// background.
			bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
			m_labelStatusTrafficLight.Image = bitmap;

			// Runs after Fill has set the date labels, so the history can replace them.
			FillRecalData();

			m_bIsFilled = true;

			// Called once the page is filled so the buttons are placed for the current size.
			OnResize(this, EventArgs.Empty);
			}

		/// <summary>
		/// Rebuilds the recal list, the graph factors and both date labels from the device's
		/// calibration data for this cell type.
		/// </summary>
		private void FillRecalData()
			{
			m_listViewRecals.Items.Clear();
			// The last recal date Fill set from the sensor is reset here and is restored only if
			// the history holds a recal dated after the cutoff.
			m_labelLastRecalValue.Text = "-";
			m_calGraph.Factors = new float[0];

			SensorCalData350 calData = m_obbera350_2010.GetCalibrationData(m_sensor.CellType);

			// Entry 0 of the calibrations is treated as the check entry; its date replaces the
			// check label in short date form.
			if (calData.CountRecal > 0)
				{
				DateTime checkDate = calData.Calibrations[0].Date;
				if (checkDate > new DateTime(2010, 1, 1))
					{
					m_labelLastCheckValue.Text = checkDate.ToString("d", DateTimeFormatInfo.CurrentInfo);
					}
				}

			if (calData.CountRecal > 1)
				{
				// The remaining entries are recals, e.g. CountRecal 4 gives three rows and three
				// factors.
				float[] factors = new float[calData.CountRecal - 1];

				DateTime dateLastRecal = DateTime.MinValue;
				for (int iRecalCount = 1; iRecalCount < calData.CountRecal; iRecalCount++)
					{
					ListViewItem item = new ListViewItem();
					
					item.Text = (calData.Calibrations[iRecalCount].Date.ToString("d"));
					// The latest date is kept because the entries are not assumed to be in date
					// order.
					if (calData.Calibrations[iRecalCount].Date > dateLastRecal)
						{
						dateLastRecal = calData.Calibrations[iRecalCount].Date;
						}
					// RHTemp and CO2_Digital cells show reference and actual values as percent
					// with two decimals and hide the graph; other cells show whole ppm.
					if (m_sensor.CellType == CellTypes.RHTemp || m_sensor.CellType == CellTypes.CO2_Digital)
						{
						item.SubItems.Add(calData.Calibrations[iRecalCount].Soll.ToString("F2") + " %");
						item.SubItems.Add(calData.Calibrations[iRecalCount].Ist.ToString("F2") + " %");
						m_calGraph.Visible = false;
						}
					else
						{
						item.SubItems.Add(calData.Calibrations[iRecalCount].Soll.ToString("F0") + " ppm");
						item.SubItems.Add(calData.Calibrations[iRecalCount].Ist.ToString("F0") + " ppm");
						}
					// Deviation is the factor minus 100, e.g. a factor of 104.3 shows as "4 %".
					item.SubItems.Add((calData.Calibrations[iRecalCount].NachKalfaktor - 100.0f).ToString("F0") + " %");

					m_listViewRecals.Items.Add(item);
					factors[iRecalCount - 1] = calData.Calibrations[iRecalCount].NachKalfaktor;
					}
				if (dateLastRecal > new DateTime(2010, 1, 1))
					m_labelLastRecalValue.Text = dateLastRecal.ToString("d", DateTimeFormatInfo.CurrentInfo);
				m_calGraph.Factors = factors;
				}
			}




		public ElnoRex.Obbera350_2010.Obbera350_2010 Device
			{
			get
				{
				return m_obbera350_2010;
				}
			set
				{
				m_obbera350_2010 = value;
				}
			}



		/// <summary>
		/// Write-only; the list is passed on to the recal wizards.
		/// </summary>
		public List<SensorType2010> SensorTypes
			{
			set
				{
				this.m_sensorTypes = value;
				}
			}

		private void OnRecal(object sender, EventArgs e)
			{
			// While the device is not idle, the user may choose to stop online mode, but no wizard
			// opens either way; recal needs a second click.
			if (Device.StatusBox != ElnoRex.Obbera350_2010.StatusBox.Idle)
				{
				if (Error.showQuestion(m_rm, 28125))
					{
					Device.StopOnline();
					}
				return;
				}

			// COMM sensors get their own wizard; all other sensor types use the shared instrument
			// wizard.
			if (m_sensor.SensorType == SensorType2010.COMM)
				{
				RecalWizardCO2IR co2IrWizard = new RecalWizardCO2IR(m_sensor, this.m_sensorTypes, m_obbera350_2010);
				co2IrWizard.ShowDialog();
				}
			else
				{
				Obbera.Modul.Instrument.RecalWizard recalWizard = new Obbera.Modul.Instrument.RecalWizard(m_sensor, this.m_sensorTypes, m_obbera350_2010);
				recalWizard.ShowDialog();
				}

			// Reloads the history after the modal wizard closes so that new recal entries show at
			// once.
			FillRecalData();
			}

		/// <summary>
		/// Shared by the up-down's ValueChanged and KeyPress events and the NO2 text box's
		/// TextChanged event.
		/// </summary>
		private void OnCutOffValueChanged(object sender, EventArgs e)
			{
			if (!m_bIsFilled) return;

			this.IsCutOffDirty = true;
			CutOffValueChanged(sender, e);
			}

		private void ResetFilter_Click(object sender, EventArgs e)
			{
			// Disabled right away to block repeated clicks; the next Fill enables it again if the
			// filter is not fresh.
			m_buttonResetFilter.Enabled = false;
			ButtonResetClicked(this, e);
			}

		private void OnResize(object sender, EventArgs e)
			{
			// Returns until Init has created the controls.
			if (m_buttonResetFilter == null)
				return;

			m_panel.Top = 0;
			m_panel.Left = 0;
			m_panel.Width = TabPage.Width;
			// The panel leaves room at the bottom for the button row and a 20 pixel margin.
			m_panel.Height = TabPage.Height - m_buttonResetFilter.Height - 20;

			if (m_bIsFilled)
				{
				m_buttonRecal.Left = 10;
				// The buttons sit 10 pixels above the bottom edge, with reset placed 15 pixels to
				// the right of recal.
				m_buttonRecal.Top = TabPage.Height - 10 - m_buttonRecal.Height;
				m_buttonResetFilter.Left = m_buttonRecal.Right + 15;
				m_buttonResetFilter.Top = m_buttonRecal.Top;

				// The margin scales with UIDefaults.ScaleFactor; the list view and graph then
				// follow the progress bar's new right edge.
				int iNewWidth = TabPage.Width - m_ProgressFilter.Left - (int)(24f * UIDefaults.ScaleFactor);
				if (iNewWidth > 200)
					{
					iNewWidth = 300;
					}
				m_ProgressFilter.Width = iNewWidth;

				m_listViewRecals.Left = m_ProgressFilter.Right + 20;
				m_calGraph.Left = m_listViewRecals.Right + 15;
				}
			}

		/// <summary>
		/// NaN means "no usable value": the row is hidden, the text does not parse, or the number
		/// is outside 0 to 99.
		/// </summary>
		public float NO2Addition
			{
			get
				{
				if (m_bHasNO2Addition == false)
					return float.NaN;

				try
					{
					// Parsed with the current culture, matching the "F1" current-culture format
					// Fill writes, e.g. "12.5" gives 12.5 and "120" gives NaN.
					float fNO2Addition = Single.Parse(m_textNO2Addition.Text);
					if (fNO2Addition < 0 || fNO2Addition > 99.0f)
						{
						fNO2Addition = Single.NaN;  // Invalid parameter signalize any wrong value
						}
					return fNO2Addition;
					}
				catch
					{
					return Single.NaN;
					}
				}
			}
		}
	}

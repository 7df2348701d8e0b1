/*
 * Edits the device's NO2 addition, O2 reference and per-sensor cut-off values. Init lays out the
 * fixed NO2 and O2 rows and the info box, then hides them. When the tab is selected while
 * connected, GetActualSensorValues reads the device. It decides which fields show and which are
 * editable from the device type, country version, device name and installed sensor cells, and it
 * builds one label, text box and range label per sensor. Apply checks each changed field against
 * its range and writes it to the device. m_bIsLoading silences change notification while code
 * fills the text boxes.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

using Obbera.Base;
using DalmeRex;
using ElnoRex.Obbera330General;
using Obbera.UI.Errors;
using Obbera.UI.Controls;
using ElnoRex;
using ObberaDevices = ElnoRex.DeviceType;


namespace Obbera.Modul.Obbera330.TabPages
{
	internal class TabPageSensor : TabPageConfig
	{
		/// <summary>
		/// These limits are inclusive: they are checked in Apply and printed in the range label,
		/// and a value equal to a limit is accepted.
		/// </summary>
		private const float fMinO2Ref = 0f;
		private const float fMaxO2Ref = 25f;

		private const float fMinNO2Add = 0f;
		private const float fMaxNO2Add = 99f;

		private ResourceManager m_rm = null;
		#region members

		private DalmeRex.Database m_database = null;
		private Obbera.Base.ProgramType m_programType;
		private ElnoRex.Obbera330General.Obbera330General m_device = null;

		private System.Windows.Forms.Label m_labelNO2Add = null;
		private TTextBox m_textNO2Add = null;
		private System.Windows.Forms.Label m_labelNO2AddRange = null;
		private System.Windows.Forms.Label m_labelO2Ref = null;
		private TTextBox m_textO2Ref = null;
		private System.Windows.Forms.Label m_labelO2RefRange = null;
		/// <summary>
		/// X position of the first edit column, set in Init; the sensor rows use it as the minimum
		/// left edge of their text boxes so both blocks line up.
		/// </summary>
		private int m_iCol2 = 0;

		private System.Windows.Forms.Label m_labelSensorCutOff = null;
		/// <summary>
		/// Sensor data from the last read; the three control arrays below are created with its
		/// length when it has entries, and are null whenever it is null.
		/// </summary>
		private ElnoRex.Obbera330General.SensorData[] m_sensors = null;
		private System.Windows.Forms.Label[] m_labelSensors = null;
		private TTextBox[] m_textSensors = null;
		private System.Windows.Forms.Label[] m_labelSensorsRange = null;

		private TInfoBox m_infoClock = null;
		private bool m_bConnected;

		/// <summary>
		/// True while code writes into the text boxes, so that OnValueChanged does not report those
		/// writes as user changes.
		/// </summary>
		private bool m_bIsLoading;

		#endregion

		#region constructor

		public TabPageSensor(ResourceManager rm, DalmeRex.Database database, ProgramType programType)
		{
			m_rm = rm;
			m_database = database;
			m_programType = programType;
			m_bConnected = false;

			this.Text = Localize.GetText(m_rm, "Tab.Sensor.Text");
		}

		#endregion

		public override void Init()
		{
			#region labels and edit fields for NO2 add and O2 ref

			this.TabPage.AutoScroll = true;

			m_labelNO2Add = new TLabel(Localize.GetText(m_rm, "Label.NO2Add.Text"), 10, 10);
			this.TabPage.Controls.Add(m_labelNO2Add);

			m_labelO2Ref = new TLabel(Localize.GetText(m_rm, "Label.O2Ref.Text"), 10, m_labelNO2Add.Bottom + 10);
			this.TabPage.Controls.Add(m_labelO2Ref);

			// The edit column starts 15 pixels to the right of the wider of the two labels.
			int iCol2 = m_labelNO2Add.Right;
			if (iCol2 < m_labelO2Ref.Right)
			{
				iCol2 = m_labelO2Ref.Right;
			}
			iCol2 += 15;
			m_iCol2 = iCol2;

			//************************************

			m_textNO2Add = new TTextBox();
			m_textNO2Add.Left = iCol2;
			m_textNO2Add.Top = 8;
			m_textNO2Add.Width = 100;
			m_textNO2Add.Masked = TTextBox.Mask.Float;
			m_textNO2Add.TextChanged += new System.EventHandler(OnValueChanged);
			m_textNO2Add.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPressed);
			this.TabPage.Controls.Add(m_textNO2Add);

			//************************************

			m_textO2Ref = new TTextBox();
			m_textO2Ref.Left = iCol2;
			m_textO2Ref.Top = m_labelNO2Add.Bottom + 8;
			m_textO2Ref.Width = 100;
			m_textO2Ref.Masked = TTextBox.Mask.Decimal;
			m_textO2Ref.TextChanged += new System.EventHandler(OnValueChanged);
			m_textO2Ref.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPressed);
			this.TabPage.Controls.Add(m_textO2Ref);

			m_bIsLoading = false;

			//************************************

			int iCol3 = m_textNO2Add.Right + 15;

			// The default values are only printed in the range labels; nothing here writes them to
			// the device.
			float fDefNO2Add = 5f;

			float fDefO2Ref = 21f;

			string strNO2AddRange = Localize.GetText(m_rm, "Label.NO2AddRange.Text");
			// The placeholders are replaced with F0 text for NO2 (0, 99, 5) and with F2 text for
			// O2 (0.00, 25.00, 21.00, using the current culture's decimal separator).
			strNO2AddRange = strNO2AddRange.Replace("#MINVALUE#", fMinNO2Add.ToString("F0"));
			strNO2AddRange = strNO2AddRange.Replace("#MAXVALUE#", fMaxNO2Add.ToString("F0"));
			strNO2AddRange = strNO2AddRange.Replace("#DEFVALUE#", fDefNO2Add.ToString("F0"));

			string strO2RefRange = Localize.GetText(m_rm, "Label.O2RefRange.Text");
			strO2RefRange = strO2RefRange.Replace("#MINVALUE#", fMinO2Ref.ToString("F2"));
			strO2RefRange = strO2RefRange.Replace("#MAXVALUE#", fMaxO2Ref.ToString("F2"));
			strO2RefRange = strO2RefRange.Replace("#DEFVALUE#", fDefO2Ref.ToString("F2"));

			m_labelNO2AddRange = new TLabel(strNO2AddRange, iCol3, 10);
			this.TabPage.Controls.Add(m_labelNO2AddRange);

			m_labelO2RefRange = new TLabel(strO2RefRange, iCol3, m_labelNO2AddRange.Bottom + 10);
			this.TabPage.Controls.Add(m_labelO2RefRange);
			
			#endregion
			
			#region label and fields sensor data
			
			// label for cut off values
			m_labelSensorCutOff = new TLabel(Localize.GetText(m_rm, "Label.SensorCutOff.Text"), 10, m_labelO2Ref.Bottom + 40);
			this.TabPage.Controls.Add(m_labelSensorCutOff);
			
			#endregion

			// info box for clock data		
			m_infoClock = new Obbera.UI.Controls.TInfoBox();
			m_infoClock.Left = 10;
			m_infoClock.Height = 80;
			this.TabPage.Controls.Add(m_infoClock);
			
			//init fields
			m_sensors = null;
			// The arrays start null, so the Connected = false call below finds no sensor rows to
			// remove.
			m_labelSensors = null;
			m_textSensors = null;
			m_labelSensorsRange = null;

			// Hides all fixed controls until a device is connected and the tab is selected.
			Connected = false;

			//set eventhandler for tab selected
			this.TabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(OnSelectedTabChanged);

			//set positions of controls
			OnResizePage(this, EventArgs.Empty);

			//set eventhandler for resize
			this.TabPage.Resize += new System.EventHandler(OnResizePage);
		}

		private void OnResizePage(object sender, System.EventArgs e)
		{
			m_infoClock.Width = this.TabPage.Width - 30;
			// The info box is pinned 15 pixels above the bottom edge and spans the page width
			// minus 30.
			m_infoClock.Top = this.TabPage.Height - m_infoClock.Height - 15;
		}

		public override ElnoRex.Obbera330General.Obbera330General Device
		{
			get
			{
				return m_device;
			}
			set
			{
				m_device = value;
			}
		}

		public override bool Connected
		{
			set
			{
				m_bConnected = value;
				// When connected but not selected, nothing is read here; OnSelectedTabChanged
				// reads on the next selection.
				if (!value)
				{
					//hide controls
					m_labelO2Ref.Hide();
					m_labelNO2Add.Hide();
					m_textO2Ref.Hide();
					m_textNO2Add.Hide();
					m_labelO2RefRange.Hide();
					m_labelNO2AddRange.Hide();
					m_labelSensorCutOff.Hide();
					m_infoClock.Hide();

					//remove sensor data
					RemoveSensorRows();
				}
				else if (this.Selected)
				{
					GetActualSensorValues();
				}
			}
		}


		//***********************
		// local helper methods
		//***********************

		private void RemoveSensorRows()
		{
			if (m_sensors != null)
			{
				// The sensor controls are created per reading, so they are removed and the arrays
				// cleared; GetActualSensorValues builds them again.
				for (int i = 0; i < m_sensors.Length; i++)
				{
					this.TabPage.Controls.Remove(m_labelSensors[i]);
					this.TabPage.Controls.Remove(m_textSensors[i]);
					this.TabPage.Controls.Remove(m_labelSensorsRange[i]);
				}

				m_labelSensors = null;
				m_textSensors = null;
				m_labelSensorsRange = null;
				m_sensors = null;
			}
		}

		private void GetActualSensorValues()
		{
			// Clears the previous rows first, because this method runs on every tab selection and
			// each run adds a new set of sensor controls.
			RemoveSensorRows();

			m_labelO2Ref.Show();

			m_infoClock.Show();
			
			string strInfoSensorKey = "Info.Sensor";

			// Obbera320 has no NO2 addition row and uses the Info.Sensor320 key family for the
			// info text.
			if (m_device.DeviceType == ObberaDevices.Obbera320)
			{
				m_labelNO2Add.Hide();
				m_textNO2Add.Hide();
				m_labelNO2AddRange.Hide();
				strInfoSensorKey = "Info.Sensor320";
			}
			else
			{
				m_labelNO2Add.Show();
				m_textNO2Add.Show();
				m_labelNO2AddRange.Show();
				strInfoSensorKey = "Info.Sensor";
			}

			m_textO2Ref.Show();
			m_labelO2RefRange.Show();
			
			//************************

			float fNO2Add = Single.NaN;
			// If the read fails, NaN stays in place and is written to the box as the formatted NaN
			// text.
			try
			{
				fNO2Add = m_device.NO2Add;
			}
			catch {}

			float fO2Ref = Single.NaN;
			try
			{
				fO2Ref = m_device.O2Reference;
			}
			catch {}
			
			// Set around the writes because the TextChanged handlers were already attached in
			// Init.
			m_bIsLoading = true;

			m_textNO2Add.Text = fNO2Add.ToString("F0");
			m_textO2Ref.Text = fO2Ref.ToString("F2");

			m_bIsLoading = false;
			
			//set states of edit fields depending on country version
			CountryVersion cv = CountryVersion.Default;
			// If reading the country version fails, the default branch of the switch applies.
			try
			{
				cv = m_device.CountryVersion;
			}
			catch (ElnoRex.DeviceException) {}
			
			//*** new rules ****
			switch (cv)
			{
				case CountryVersion.DE:		// germany
					m_textNO2Add.Enabled = m_device.IsNO2AdditionUsefull();
					m_textO2Ref.Enabled = false;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + "Germany.Text");
					break;

				case CountryVersion.NL:		// netherlands
					m_textNO2Add.Enabled = m_device.IsNO2AdditionUsefull();
					m_textO2Ref.Enabled = false;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + ".Text");
					break;

				case CountryVersion.BE:		// belgium
					m_textNO2Add.Enabled = m_device.IsNO2AdditionUsefull();
					m_textO2Ref.Enabled = false;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + ".Text");
					break;

				case CountryVersion.FR:
					m_textNO2Add.Enabled = m_device.IsNO2AdditionUsefull();
					m_textO2Ref.Enabled = false;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + ".Text");
					break;

				case CountryVersion.CH:
					// CH locks both fields without asking IsNO2AdditionUsefull.
					m_textNO2Add.Enabled = false;
					m_textO2Ref.Enabled = false;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + "Switzerland.Text");
					break;

				default:					// the rest
					m_textNO2Add.Enabled = m_device.IsNO2AdditionUsefull();
					m_textO2Ref.Enabled = true;
					m_infoClock.Text = Localize.GetText(m_rm, strInfoSensorKey + ".Text");
					break;
			}
			
				//special treatment for Obbera335 + 340
				if (m_device.Name.ToUpperInvariant() == "OBBERA 335" || m_device.Name.ToUpperInvariant() == "OBBERA 340")
				{
					m_textNO2Add.Enabled = true;
					m_textO2Ref.Enabled = true;
				}

			// A negative O2 reference hides the O2 row; a NaN from a failed read compares false
			// and leaves it visible.
			if (fO2Ref < 0f)
			{
				m_textO2Ref.Hide();
				m_labelO2Ref.Hide();
				m_labelO2RefRange.Hide();
			}

			//get additional sensor data
			m_sensors = m_device.GetSensorData();
			// With zero sensors the cut-off label stays hidden and the control arrays stay null,
			// while m_sensors is an empty array.
			int iSensors = m_sensors.Length;
			

			if(iSensors > 0)
			{
				m_labelSensorCutOff.Show();
				m_labelSensors = new TLabel[iSensors];
				m_textSensors = new TTextBox[iSensors];
				m_labelSensorsRange = new TLabel[iSensors];
				
				//add labels and fields
				int iRow = m_labelSensorCutOff.Bottom + 10;
				int iMaxWidth = 0;

				bool bNO2ItemPresent = false;

				for (int i = 0; i < iSensors; i++)
				{
					m_labelSensors[i] = new TLabel(m_device.GetSensorName(m_sensors[i].cellType.ToString()), 10, iRow);
					// Rows stack downward, each label placed 10 pixels below the previous one.
					iRow += m_labelSensors[i].Height + 10;
					this.TabPage.Controls.Add(m_labelSensors[i]);
					
					if (iMaxWidth < m_labelSensors[i].Right)
					{
						iMaxWidth = m_labelSensors[i].Right;
					}

					if (m_sensors[i].cellType == CellTypes.NO2 ||
						m_sensors[i].cellType == CellTypes.NO2_MiniClip)
					{
						// An NO2 cell disables NO2 addition, even if the name check enabled it.
						m_textNO2Add.Enabled = false;
					}

					//find out if there are any items with NO2
					if (m_sensors[i].cellType == CellTypes.NO ||
						m_sensors[i].cellType == CellTypes.NO_MiniClip ||
						m_sensors[i].cellType == CellTypes.NO_MiniClip2 ||
						m_sensors[i].cellType == CellTypes.NO_MiniClip3 ||
						m_sensors[i].cellType == CellTypes.NO_MiniClip4 ||
						m_sensors[i].cellType == CellTypes.NO_Saf ||
						m_sensors[i].cellType == CellTypes.NOlow ||
						m_sensors[i].cellType == CellTypes.NOlow_Saf)
					{
						//ok - there is a NO2 item - leave everything as it is

						bNO2ItemPresent = true;
					}

				} //for

				//disable NO2 add if there is no NO2 item
				if (!bNO2ItemPresent)
				{
					// NO2 addition therefore stays enabled only when an NO-type cell is present
					// and no NO2 cell is, on top of the earlier rules.
					m_textNO2Add.Enabled = false;
				}


				//set positions
				iMaxWidth += 15;
				// Example: label right edges of 120 and 180 give 195; with m_iCol2 at 210, the
				// boxes start at 210 instead.
				if (iMaxWidth < m_iCol2)
				{
					iMaxWidth = m_iCol2;
				}
				int iCol2 = iMaxWidth;

				int iCol3 = iMaxWidth;
				
				for (int i = 0; i < iSensors; i++)
				{
					m_textSensors[i] = new TTextBox();
					m_textSensors[i].Left = iCol2;
					m_textSensors[i].Top = m_labelSensors[i].Top - 2;
					m_textSensors[i].Width = 100;
					m_textSensors[i].Masked = TTextBox.Mask.Float;
					m_textSensors[i].TextChanged += new System.EventHandler(OnValueChanged);
					m_textSensors[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPressed);
					// The flag is set for each box because TextChanged is attached just before its
					// text is written.
					m_bIsLoading = true;
					m_textSensors[i].Text = m_sensors[i].fActual.ToString("F0");
					m_bIsLoading = false;
					this.TabPage.Controls.Add(m_textSensors[i]);
					// All boxes share the same left edge and width, so iCol3 comes out the same
					// for each; the range labels use it as their column.
					iCol3 = m_textSensors[i].Right + 15;
				}
				
				string strCutOffLimits = Localize.GetText(m_rm, "Label.CutOffLimits.Text");
				
				for (int i = 0; i < iSensors; i++)
				{
					// The cut-off range text uses F0 of each sensor's own fMin and fMax, the same
					// limits Apply checks.
					string strTmp = strCutOffLimits.Replace("#MINVALUE#", m_sensors[i].fMin.ToString("F0"));
					strTmp = strTmp.Replace("#MAXVALUE#", m_sensors[i].fMax.ToString("F0"));
					m_labelSensorsRange[i] = new TLabel(strTmp, iCol3, m_labelSensors[i].Top);
					this.TabPage.Controls.Add(m_labelSensorsRange[i]);
				}
			}//if
		}

		private void OnValueChanged(object sender, System.EventArgs e)
		{
			if (!m_bIsLoading)
			{
				OnValuesChanged();
			}
		}

		private void OnKeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		public override bool Apply()
		{
			// valueOK collects failures; each field is checked on its own, so several fields can
			// be marked with errors at once.
			bool valueOK = true;

			// NO2 add
			if (m_textNO2Add.IsDirty())
			{
				m_textNO2Add.ErrorString = string.Empty;
				try
				{
					// check password
					if (!CheckForPassword(m_rm))
					{
						// A failed password check ends Apply at once, so O2 and sensor changes are
						// not written in that call.
						return false;
					}

					// Parse failures fall into the catch and mark the field with the format error.
					float fNO2Add = Convert.ToSingle(m_textNO2Add.Text);
					if (fNO2Add < fMinNO2Add || fNO2Add > fMaxNO2Add)
					{
						valueOK = false;
						m_textNO2Add.ErrorString = Localize.GetText(m_rm, "Error.OutOfRange.Text");
						m_textNO2Add.Focus();
					}
					else
					{
						m_device.NO2Add = fNO2Add;
						m_textNO2Add.Modified = false;
					}
				}
				catch
				{
					valueOK = false;
					m_textNO2Add.ErrorString = Localize.GetText(m_rm, "Error.InvalidFormat.Text");
					m_textNO2Add.Focus();
				}
			}

			// O2 ref
			if (m_textO2Ref.IsDirty())
			{
				m_textO2Ref.ErrorString = string.Empty;
				try
				{
					float fO2Ref = Convert.ToSingle(m_textO2Ref.Text);
					if (fO2Ref < fMinO2Ref || fO2Ref > fMaxO2Ref)
					{
						valueOK = false;
						m_textO2Ref.ErrorString = Localize.GetText(m_rm, "Error.OutOfRange.Text");
						m_textO2Ref.Focus();
					}
					else
					{
						m_device.O2Reference = fO2Ref;
					}
				}
				catch
				{
					valueOK = false;
					m_textO2Ref.ErrorString = Localize.GetText(m_rm, "Error.InvalidFormat.Text");
					m_textO2Ref.Focus();
				}
			}


			// sensor cutoffs
			if (m_sensors != null)
			{
				int iSensors = m_sensors.Length;
				for (int i = 0; i < iSensors; i++)
				{
					// Only changed boxes are checked; i indexes m_sensors, m_textSensors and the
					// device's sensor position alike.
					if (m_textSensors[i].IsDirty())
					{
						m_textSensors[i].ErrorString = string.Empty;
						try
						{
							float fSensorCutoff = Convert.ToSingle(m_textSensors[i].Text);
							if (fSensorCutoff < m_sensors[i].fMin || fSensorCutoff > m_sensors[i].fMax)
							{
								valueOK = false;
								m_textSensors[i].ErrorString = Localize.GetText(m_rm, "Error.OutOfRange.Text");
								m_textSensors[i].Focus();
							}
							else
							{
								// The row index i is passed as the sensor position, together with
								// the cell type and output ident from the last read.
								m_device.SetSensorCutOff(i, m_sensors[i].cellType, m_sensors[i].iOutIdent, fSensorCutoff);
							}
						}
						catch
						{
							valueOK = false;
							// Both parse errors and device write errors end up here, hence the
							// general operation-failed text.
							m_textSensors[i].ErrorString = Localize.GetText(m_rm, "Error.OperationFailed.Text");
							m_textSensors[i].Focus();
						}
					}
				}
			}

			return valueOK;
		}

		private void OnSelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
		{
			// The sensor rows are read again on every selection of the tab.
			if (e.Tab == this && m_bConnected)
			{
				// The rebuild rewrites every field from the device, so edits not applied before
				// switching tabs are replaced.
				GetActualSensorValues();
			}
		}

	} // end class TabPageSensor
}

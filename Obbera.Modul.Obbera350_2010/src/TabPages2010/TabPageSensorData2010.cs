/*
 * Shows calibration and cut-off data for each sensor slot of a connected ST350HH device, one tab
 * per slot, and writes changed cut-offs and the NO2 addition back to the device. Init creates one
 * SensorGroupBox per slot plus the print and PDF buttons. FillList reads all sensors from m_device
 * and gives each sensor to the box whose index equals its Number, along with the list of all
 * sensor types. Cut-off changes in a box only set IsDirty until Apply sends them, while a reset
 * goes to the device at once. MakeReport builds a calibration report from the occupied slots, for
 * printing or for PDF export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Documents.Reports.Report;
using Report = Infragistics.Documents.Reports.Report.Report;

using Obbera.Base;
using ElnoRex;
using Obbera.UI.Controls;
using DalmeRex;
using Obbera.UI.Forms;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010.TabPages2010
{
	/// <summary>
	/// Tab page for sensor data.
	/// </summary>
	internal class TabPageSensorData2010 : TabPageConfig2010
	{
		private ResourceManager m_rm;
 		private Database m_database;
		private UltraTabControl m_tabSensor;
		/// <summary>
		/// One box per sensor slot, indexed by slot number. FillList places each sensor by its
		/// Number.
		/// </summary>
		private SensorGroupBox[] m_groupSlots;
		
		private TButtonX m_buttonPrint;
		private TButtonX m_buttonPDF;
		
		public TabPageSensorData2010(ResourceManager rm, Database database)
		{
			m_rm = rm;
			m_database = database;
			Text = Localize.GetText(m_rm, @"Tab.Sensors.Text");
		}
	
		
		public override void Init()
		{
			base.Init();			
			Visible = false;
			
			m_buttonPrint = new TButtonX(m_rm, "PrintCalibration");
			TabPage.Controls.Add(m_buttonPrint);
			m_buttonPrint.Click += new EventHandler(OnPrint);
			Buttons.Add(m_buttonPrint);

			m_buttonPDF = new TButtonX(m_rm, "PDFCalibration");
			TabPage.Controls.Add(m_buttonPDF);
			m_buttonPDF.Click += new EventHandler(OnPDF);
			Buttons.Add(m_buttonPDF);

			m_tabSensor = new UltraTabControl();
			
			m_tabSensor.ViewStyle = ViewStyle.Office2007;
			m_tabSensor.TabOrientation = TabOrientation.LeftTop;
			m_tabSensor.TextOrientation = TextOrientation.Horizontal;
			m_tabSensor.TabPageSize = new Size(100, 100);
			TabPage.Controls.Add(m_tabSensor);
			
			m_groupSlots = new SensorGroupBox[Constants350.NUMBER_OF_SENSOR_SLOTS];
			for (int i = 0; i != Constants350.NUMBER_OF_SENSOR_SLOTS; ++i)
			{
				// Each box starts with the current m_device. The Device setter later replaces it
				// in every box.
				m_groupSlots[i] = new SensorGroupBox(i ,m_rm, m_device);
				m_groupSlots[i].CutOffValueChanged += new SensorGroupBox.ValueChangedEventHandler(OnValueChanged);
                m_groupSlots[i].ButtonResetClicked += new SensorGroupBox.ButtonResetClickedHander(OnButtonResetClicked);
				m_tabSensor.Tabs.Add(m_groupSlots[i]);
				m_groupSlots[i].Init();
			}
			
			TabPage.Resize += new EventHandler(OnResizePage);
		}

        void OnButtonResetClicked(SensorGroupBox sender, EventArgs eventArgs)
        {
            // The reset is sent immediately rather than deferred to Apply. The CAN id is set first
            // so the command reaches the selected Messbox.
            Device.CanID = Messbox.CanID;
            Device.ResetSensorFilter(sender.Sensor.Number);
        }

		void OnResizePage(object sender, EventArgs e)
		{
			Resize();
			
			m_tabSensor.Left = 10;
			m_tabSensor.Top = 0;
			m_tabSensor.Width = WidthUserArea;
			// The tab control fills the user area from its top down to BottomUserArea.
			m_tabSensor.Height = BottomUserArea - m_tabSensor.Top;
		}
		
		
		void OnValueChanged(object sender, EventArgs eventArgs)
		{
			// Any cut-off change marks the page dirty. Which boxes changed is tracked by each
			// box's IsCutOffDirty, which Apply checks.
			IsDirty = true;
		}
		
		
		protected override void FillList()
		{
			InfoBox.Text = Localize.GetText(m_rm, @"Infobox.CutOff.Text");
			
			if (Messbox != null && Connected) {
				DeviceType devicetype = Messbox.DeviceType;
				if (devicetype == DeviceType.ST350HH) {
					Visible = true;
				} else {
					Visible = false;
				}
				
			} else {
				Visible = false;
				// On disconnect every box gets an empty sensor, so the previous device's data is
				// no longer shown.
				CleanSensorGroupBoxes();
			}

            // Data is loaded only when connected, for device types other than ST805 and ST355, and
            // while the page is selected.
            if (!Connected || Messbox == null || Device.DeviceType == DeviceType.ST805 ||
                Device.DeviceType == DeviceType.ST355 || !Selected)
			{
				return;
			}
           
			// The page is hidden while the boxes are filled. It is shown again afterwards, also
			// after a DeviceException.
			TabPage.Hide();
			
			try {
				Sensor350_2010[] mySensors = m_device.GetSensorData();
				// upd 09-06-11 copy the List Sensor350_2010
				List<SensorType2010> sensorTypes_2010 = new List<SensorType2010>();
				for (int i = 0; i < mySensors.Length; i++)
				{
					sensorTypes_2010.Add(mySensors[i].SensorType);
				}
				
				for (int i = 0; i != mySensors.Length; ++i)
				{
					// Sensors whose Number is at or beyond the slot count are skipped, so they
					// never index past m_groupSlots.
					if (mySensors[i].Number < Constants350.NUMBER_OF_SENSOR_SLOTS) {
						m_groupSlots[mySensors[i].Number].Sensor = mySensors[i];
						m_groupSlots[mySensors[i].Number].SensorTypes = sensorTypes_2010;
					}
				}
			}
			catch (DeviceException)
			{
			}
			TabPage.Show();
		}
		
		
		private void CleanSensorGroupBoxes()
		{
			Sensor350_2010 emptySensor = new Sensor350_2010();
			// A single instance numbered -1 is shared by all boxes.
			emptySensor.Number = -1;

			foreach (SensorGroupBox box in m_groupSlots) {
				box.Sensor = emptySensor;				
			}
		}
		
		public override ElnoRex.Obbera350_2010.Obbera350_2010 Device
		{
			get { return m_device; }
			set {
				m_device = value;
				// This needs m_groupSlots from Init, because every box is switched to the new
				// device.
				for (int i = 0; i < Constants350.NUMBER_OF_SENSOR_SLOTS; ++i)
				{
					m_groupSlots[i].Device = m_device;
				}
			}
		}
		
		private void OnPrint(object sender, EventArgs e)
		{
			SelectPrinterDialog selectDialog = new SelectPrinterDialog();
			// Cancelling the printer dialog prints nothing.
			if (DialogResult.OK != selectDialog.ShowDialog()) {
				return;
			}
			MakeReport().Print(selectDialog.SelectedPrinter, true);
		}
			
		private void OnPDF(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.AddExtension = true;
			dialog.CheckPathExists = true;
			dialog.ValidateNames = true;
			// The dialog starts in the user's documents folder, with the localized calibration tab
			// name plus ".pdf" as the file name.
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dialog.FileName = Localize.GetText(m_rm, "Tab.Calibration.Text") + ".pdf";
			dialog.Filter = Localize.GetText(m_rm, "PDFFile") + "(*.pdf) | *.pdf";
			
			if (DialogResult.OK != dialog.ShowDialog()) {
				return;
			}
			
			try {
			Report report = MakeReport();
			report.Publish(dialog.FileName, FileFormat.PDF);
			} catch (System.IO.IOException ex) {
                Obbera.UI.Errors.Error.showErrorText(m_rm, 28150, ex.Message);
			}
		}
			
		private Report MakeReport()
		{		
			// sensors to print.
			Dictionary<Sensor350_2010, SensorCalData350> mySensors = new Dictionary<Sensor350_2010, SensorCalData350>();
			
			foreach (SensorGroupBox box in m_groupSlots) {
				// Slots whose sensor has cell type NIL are left out. Calibration data is read from
				// the device per cell type while the report is built.
				if (box.Sensor.CellType != CellTypes.NIL) {
					mySensors.Add(box.Sensor, m_device.GetCalibrationData(box.Sensor.CellType));
				}
			}

			// datasource			
			string serialNumber = m_device.ActualSerialNumber;
			string name = Device.Name;
			
			CalibrationReport calibrationReport = new CalibrationReport(m_rm, mySensors, serialNumber, name);
			return calibrationReport.MakeReport();									
		}

		public override ApplyStatus Apply()
		{
			ApplyStatus result = ApplyStatus.OK;
			if (IsDirty) {
				try {
                    float fNO2Addition;
					foreach (SensorGroupBox box in m_groupSlots) {
						// Only boxes with a changed cut-off are written, and the CAN id is set
						// before each write.
						if (box.IsCutOffDirty) {
							Device.CanID = Messbox.CanID;
							Device.SetSensorCutOff(box.Sensor.Number, (float)box.NewCutOffValue);
                            
							// addon 09-09-14 changes in NO2 messages
							fNO2Addition = box.NO2Addition;
							// NaN means no NO2 addition. Any other value is logged and sent to the
							// device after that box's cut-off.
							if (!float.IsNaN(fNO2Addition)) {
								Device.OnLogMessage(Obbera.Base.Log.LogType.Message, 0, 
									"valid NO2Addition will be set: " + fNO2Addition);
								Device.NO2Addition = fNO2Addition;
							}
						}
					}
					// IsDirty is cleared only after every write succeeded. On a DeviceException it
					// stays set, and writes already sent are not undone here.
					IsDirty = false;
				}					
				catch (DeviceException)
				{
					result = ApplyStatus.Failed;
				}
			}		
			return result;
		}
	}
}

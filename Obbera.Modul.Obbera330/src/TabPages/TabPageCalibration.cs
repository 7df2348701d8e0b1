/*
 * Reads the per-sensor calibration history from the connected device, lays it out on a scrollable
 * tab page, and lets the user print it or save it as a PDF. FillCalibrationData runs when the page
 * is selected while connected, or when Connected turns true while the page is selected. It caches
 * the fetched array in m_sensorCalData, and the print and PDF handlers reuse that cache instead of
 * reading the device again. Disconnecting, or any exception while filling, clears the controls and
 * the cache and disables both output buttons. Init must run before Connected or a resize is
 * handled, because both use the buttons Init creates.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;
using Obbera.Modul.Instrument;
using BrateVan;
using BrateVan.Printing;
using BrateVan.iTextSharpProducer;
using Obbera.UI.Controls;
using System.Data;
using Infragistics.Documents.Reports.Report;
using System.Windows.Forms;
using System.Collections.Generic;
using Obbera.UI.Errors;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;
using FontStyle = Infragistics.Documents.Reports.Graphics.FontStyle;

namespace Obbera.Modul.Obbera330.TabPages
{
	internal class TabPageCalibration : TabPageConfig
	{
		private ResourceManager m_rm;
		private DalmeRex.Database m_database;
		private Obbera.Base.ProgramType m_programType;
		private ElnoRex.Obbera330General.Obbera330General m_device;
		private bool m_bConnected;
		private Obbera.UI.Controls.TButtonX m_buttonPrint;
		private Obbera.UI.Controls.TButtonX m_buttonPDF;
		/// <summary>
		/// Calibration data from the last successful fill; null until then and after a disconnect,
		/// and every output handler returns early while it is null.
		/// </summary>
		private SensorCalData[ ] m_sensorCalData;
		/// <summary>
		/// Top edge of the space below the last sensor block; OnResizePage never places the output
		/// buttons above it.
		/// </summary>
		private int m_iButtonTop;
		/// <summary>
		/// Set on each fill; recalibration buttons are offered only when this is false.
		/// </summary>
		private bool m_bIsSwitzerland;

		public TabPageCalibration(ResourceManager rm, DalmeRex.Database database, Obbera.Base.ProgramType programType)
		{
			m_rm = rm;
			m_database = database;
			m_programType = programType;
			m_bConnected = false;
			// Nothing is read from the device here; the first fill happens only once the page is
			// selected while connected.
			m_sensorCalData = null;
			m_iButtonTop = 0;

			this.Text = Localize.GetText(m_rm, "Tab.Calibration.Text");
		}

		/// <summary>
		/// Init the device tab page control
		/// </summary>
		public override void Init()
		{
			((ScrollableControl)TabPage).AutoScroll = true;

			// Both output buttons start disabled and are enabled only after a fill has laid out at
			// least one sensor.
			m_buttonPrint = new TButtonX(m_rm, "PrintCalibration");
			m_buttonPrint.Enabled = false;
			m_buttonPrint.Click += new EventHandler(OnPrintClicked);

			m_buttonPDF = new TButtonX(m_rm, "PDFCalibration");
			m_buttonPDF.Enabled = false;
			m_buttonPDF.Click += new EventHandler(OnPDFClicked);

			// Switching to this tab is what triggers a fresh read of the device while connected.
			this.TabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(OnSelectedTabChanged);

			// Places the buttons once straight away, because the Resize handler only covers later
			// size changes.
			OnResizePage(this, EventArgs.Empty);
			TabPage.Resize += new EventHandler(OnResizePage);
		}

		/// <summary>
		/// Set the device associated with this tab page, the logical device is accessed through this property
		/// </summary>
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

		/// <summary>
		/// Called when the connected state changes
		/// </summary>
		public override bool Connected
		{
			set
			{
				// Setting true fills the page now only if it is visible; otherwise
				// OnSelectedTabChanged fills it later when the tab is chosen.
				m_bConnected = value;

				if (!value)
				{
					// Dropping the cache here makes print and PDF return early until the next
					// successful fill.
					TabPage.Controls.Clear();
					m_buttonPrint.Enabled = false;
					m_buttonPDF.Enabled = false;
					m_sensorCalData = null;
				}
				else
				{
					if (this.Selected)
						FillCalibrationData();
				}
			}
		}



		/// <summary>
		/// Give all controls their data to display
		/// </summary>
		private void FillCalibrationData()
		{
			// Removes every control from the previous fill, including the output and recalibration
			// buttons; the output buttons are added back at the end.
			TabPage.Controls.Clear();

			try
			{
				m_sensorCalData = m_device.GetCalibrationData();

				// Recorded before the loop because AddRecalButtonIfSupported reads it for every
				// sensor.
				m_bIsSwitzerland = m_device.CountryVersion == CountryVersion.Switzerland;

				// iTop moves down with each control added; every sensor block starts where the
				// previous one ended.
				int iLeft = 10;
				int iTop = 10;

				for (int i = 0; i < m_sensorCalData.Length; i++)
				{
					// Sensors whose cell type name starts with "O2" get only a name label and a
					// possible recal button, with no details, list or graph.
					bool bIsNotOxygenSensor = !m_sensorCalData[i].CellType.ToString().StartsWith("O2");

					TLabel label = new TLabel(m_device.GetSensorName(m_sensorCalData[i].CellType.ToString()), iLeft, iTop);
					TabPage.Controls.Add(label);

					iTop += label.Height + 6;

					if (bIsNotOxygenSensor)
					{
						TDisplayList displayList = new TDisplayList();

						int iCount = 0;
						// Each detail line is shown only when the value is meaningful: serial
						// above 0, a date other than MinValue, a recal count of 0 or more, and
						// ppm-hours only when the maximum exceeds 1.0.
						if (m_sensorCalData[i].SerialNumber > 0)
						{
							displayList.AddLine(Localize.GetText(m_rm, "Label.SerialNumber.Text"), m_sensorCalData[i].SerialNumber.ToString());
							iCount++;
						}

						if (m_sensorCalData[i].OriginalCalibrationDate != DateTime.MinValue)
						{
							displayList.AddLine(Localize.GetText(m_rm, "Label.CalibrationDate.Text"), m_sensorCalData[i].OriginalCalibrationDate.ToString("d"));
							iCount++;
						}

						if (m_sensorCalData[i].CountRecal >= 0)
						{
							displayList.AddLine(Localize.GetText(m_rm, "Label.CountRecalibrations.Text"), m_sensorCalData[i].CountRecal.ToString());
							iCount++;
						}

						if (m_sensorCalData[i].fPPMHoursMax > 1.0f)
						{
							displayList.AddLine(Localize.GetText(m_rm, "Label.ppmhMax.Text"), m_sensorCalData[i].fPPMHoursMax.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh));
							iCount++;
							displayList.AddLine(Localize.GetText(m_rm, "Label.ppmhActual.Text"), m_sensorCalData[i].fPPMHoursActual.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh));
							iCount++;
						}

						// The display list is added only if at least one line was written, so a
						// sensor without details takes up no extra height.
						if (iCount > 0)
						{
							displayList.Left = iLeft;
							displayList.Top = iTop;

							TabPage.Controls.Add(displayList);

							iTop = displayList.Bottom + 6;
						}

						ListView listView = new ListView();
						listView.View = View.Details;
						listView.FullRowSelect = true;
						listView.GridLines = true;
						listView.HideSelection = false;
						listView.Activation = ItemActivation.Standard;
						listView.LabelEdit = false;
						listView.MultiSelect = false;

						listView.Left = iLeft;
						listView.Top = iTop;
						listView.Width = 300;
						listView.Height = 196;

						// The list's height plus a 10 pixel gap is reserved now, because the graph
						// beside it shares the same top and height.
						iTop += listView.Height + 10;

                        // A width of -2 makes each column size itself to its header text.
                        listView.Columns.Add(m_rm.GetString("Column.Date.Text"),        -2, HorizontalAlignment.Left);
                        listView.Columns.Add(m_rm.GetString("Column.Reference.Text"),   -2, HorizontalAlignment.Left);
						listView.Columns.Add(m_rm.GetString("Column.Actual.Text"),      -2, HorizontalAlignment.Left);
						listView.Columns.Add(m_rm.GetString("Column.Deviation.Text"),   -2, HorizontalAlignment.Left);

						// Sized to the full history, so index 0 and any entries skipped below keep
						// the default value 0 in the graph.
						float[] factors = new float[m_sensorCalData[i].Calibrations.Length];

						// Rows are filled only when more than one recalibration is counted, and
						// the loop starts at index 1, so the first history entry is never listed
						// here.
						if (m_sensorCalData[i].CountRecal > 1)
						{
							for (int j = 1; j < m_sensorCalData[i].Calibrations.Length; j++)
							{
								CalData calData = m_sensorCalData[i].Calibrations[j];

								ListViewItem item = new ListViewItem();

								item.Text = calData.Date.ToString("d");
								item.SubItems.Add(calData.Soll.ToString("F0") + " ppm");
								item.SubItems.Add(calData.Ist.ToString("F0") + " ppm");
								// Shows the deviation from 100 rather than the raw factor; for
								// example a factor of 103 shows as "3 %" and 97 as "-3 %".
								item.SubItems.Add((calData.NachKalfaktor - 100.0f).ToString("F0")+" %");
								listView.Items.Add(item);

								factors[j] = calData.NachKalfaktor;
							}
						}

						//add the graph
						CalibrationGraph calibrationGraph = new CalibrationGraph();

						calibrationGraph.Factors = factors;

						// Puts the graph 20 pixels to the right of the list view, top-aligned and
						// the same height, so the two sit side by side.
						calibrationGraph.Left = listView.Right + 20;
						calibrationGraph.Top = listView.Top;
						calibrationGraph.Height = listView.Height;
						calibrationGraph.Width = 300;

						TabPage.Controls.Add(listView);
						TabPage.Controls.Add(calibrationGraph);
					}

					// Runs for every sensor, oxygen sensors included, and moves iTop below the
					// button if one was added.
					iTop = AddRecalButtonIfSupported(iTop, m_sensorCalData[i]);

					// Overwritten on each pass, so after the loop it holds the bottom of the last
					// sensor block.
					m_iButtonTop = iTop;

					// Enabled inside the loop, so an empty calibration array leaves both buttons
					// disabled.
					m_buttonPrint.Enabled = true;
					m_buttonPDF.Enabled = true;
				}

				// Added back after the Clear at the start; OnResizePage then moves them below the
				// content.
				TabPage.Controls.Add(m_buttonPrint);
				TabPage.Controls.Add(m_buttonPDF);

				this.OnResizePage(this, EventArgs.Empty);
			}
			catch
			{
				// Any failure while reading or laying out is handled like a disconnect: controls
				// cleared, cache dropped, buttons disabled.
				this.Connected = false;
			}
		}

		/// <summary>
		/// Adds the buttons if supported
		/// </summary>
		/// <param name="iTop">top</param>
		/// <returns>new top</returns>

		private int AddRecalButtonIfSupported(int iTop, SensorCalData sensorCalData)
		{
			// With no button added the caller's top is returned unchanged.
			int iReturn = iTop;

			// A button is offered only when the device implements ICalibratable and is not the
			// Switzerland country version.
			if (m_device is ICalibratable && !m_bIsSwitzerland)
			{
				TButtonX button = new TButtonX(m_rm, "Recal");
				TabPage.Controls.Add(button);
				button.Top = iTop;

				button.Click += new EventHandler(OnRecal);

				// OnRecal reads the sensor back from the Tag to know which sensor this button
				// belongs to.
				button.Tag = sensorCalData;

				// Reserves the button height plus 20 pixels before the next sensor block.
				iReturn = button.Bottom + 20;
			}

			return iReturn;
		}

		private void OnResizePage(object sender, EventArgs e)
		{
			// Pins the buttons 10 pixels above the bottom edge unless the content reaches lower;
			// for example page height 500 and button height 30 give 460, but content ending at 700
			// moves them to 700, reachable through AutoScroll.
			int iTop = TabPage.Height - 10 - m_buttonPrint.Height;
			if (m_iButtonTop > iTop)
				iTop = m_iButtonTop;

			m_buttonPrint.Left = 10;
			m_buttonPrint.Top = iTop;

			// The PDF button sits 15 pixels to the right of the print button on the same row.
			m_buttonPDF.Left = m_buttonPrint.Right + 15;
			m_buttonPDF.Top = m_buttonPrint.Top;
		}

		/// <summary>
		/// called when user pressed OK or Apply, 
		/// the tab page should fill the logical device with user data
		/// </summary>
		public override bool Apply()
		{
			// The page changes no device settings, so Apply always reports success.
			bool bOk = true;

			return bOk;
		}
		/// <summary>
		/// Performs a recalibration
		/// </summary>
		private void OnRecal(object sender, EventArgs e)
		{
			// Sender is a recal button created in AddRecalButtonIfSupported, whose Tag holds the
			// SensorCalData for its sensor.
			TButtonX button = sender as TButtonX;

			SensorCalData cal = (SensorCalData)button.Tag;

			ICalibratable device = m_device as ICalibratable;

			// Stays a newly created sensor if no sensor from the device has a matching cell type.
			Sensor350_2010 sensor = new Sensor350_2010();

			// The first sensor from GetSensorData with the same cell type as the button's
			// calibration data is used.
			foreach (Sensor350_2010 sensorSearch in device.GetSensorData())
			{
				if (sensorSearch.CellType == cal.CellType)
				{
					sensor = sensorSearch;
					break;
				}
			}

			if (sensor.IsOwnObberaO2Sensor)
			{
				// Sensors flagged IsOwnObberaO2Sensor are not recalibrated; only message 21007 is
				// shown.
				Error.showInfo(m_rm, 21007);
			}
			else
			{
				List<ElnoRex.SensorType2010> supportedTypes = new List<ElnoRex.SensorType2010>();

				// Runs the wizard with an empty supported-types list.
				RecalWizard wizard = new RecalWizard(sensor, supportedTypes, device);

				wizard.ShowDialog();

				// Reads the device again after the modal wizard closes, so the page shows the
				// updated history.
				this.FillCalibrationData();
			}
		}

		/// <summary>
		/// event handler for changed tabs, only reads the values from device
		/// if the new tab is this tab
		/// </summary>
		private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			// Reads only when this tab becomes the selected one and the device is connected;
			// leaving the tab does nothing.
			if (e.Tab == this && m_bConnected)
				this.FillCalibrationData();
		}



		private void OnPrintClicked(object sender, EventArgs e)
		{
			System.Drawing.Printing.PrintDocument doc = new System.Drawing.Printing.PrintDocument();
			doc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintPage);
			DataTablePrinter.UsePointResolution(doc);

			System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
			dialog.Document = doc;

			// Printing goes ahead only if the user confirms the dialog, data is cached and the
			// device is still connected; PrintPage checks the last two again.
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;

			if (m_sensorCalData == null)
				return;

			if (!m_bConnected)
				return;

			doc.Print();
		}

		private void PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		{
			System.Drawing.Graphics g = ev.Graphics;

			System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);

			if (m_sensorCalData == null)
				return;

			if (!m_bConnected)
				return;

			// Drawing is done in pixels; vertical positions are kept in units of 1/254 inch and
			// converted with fPos * DpiY / 254. For example fPos 100 at 600 dpi gives about 236
			// pixels.
			g.PageUnit = System.Drawing.GraphicsUnit.Pixel;

			DataTable dataTable = new DataTable("CalData");

			dataTable.Columns.Add("Date", typeof(string));
			dataTable.Columns.Add("Reference", typeof(string));
			dataTable.Columns.Add("Actual", typeof(string));
			dataTable.Columns.Add("CalFactor", typeof(string));

			dataTable.Columns[0].Caption = Localize.GetText(m_rm, "Column.Date.Text");
			dataTable.Columns[1].Caption = Localize.GetText(m_rm, "Column.Reference.Text");
			dataTable.Columns[2].Caption = Localize.GetText(m_rm, "Column.Actual.Text");
			dataTable.Columns[3].Caption = Localize.GetText(m_rm, "Column.CalFactor.Text");


			// One DataTable with fixed column names is reused for every sensor; the captions give
			// the localized headers.
			float fPos = 100;

			//heading
			float leftColumn = 60 * g.DpiX / 254.0f;
			float rightColumn = 600 * g.DpiX / 254.0f;

			using (System.Drawing.Font FontCaption = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14, System.Drawing.FontStyle.Bold))
			{

				string strHeader = Localize.GetText(m_rm, "Tab.Calibration.Text");

				float strHeaderWidth = g.MeasureString(strHeader, FontCaption).Width;
				// Centres the header in a span of 8.2677 * DpiX pixels, half of whatever width the
				// text leaves free being put on each side.
				float startPos = (float)((8.2677 * g.DpiX - strHeaderWidth) / 2);

				g.DrawString(strHeader, FontCaption, System.Drawing.Brushes.Black, startPos, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			}
			fPos += 80;

			g.DrawString(Localize.GetText(m_rm, "Column.Date.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			g.DrawString(DateTime.Now.ToString("d"), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			fPos += 40;

			g.DrawString(Localize.GetText(m_rm, "Label.Device.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			g.DrawString(m_device.Name, font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			fPos += 40;

			g.DrawString(Localize.GetText(m_rm, "Label.SerialNumber.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			// Shows the device serial number and country version joined by a slash.
			g.DrawString(m_device.SerialNumber + "/" + m_device.CountryVersion.ToString(), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
			fPos += 80;

			// Unlike the screen and the PDF, this loop prints details and a table for every
			// sensor, oxygen sensors included.
			for (int i = 0; i < m_sensorCalData.Length; i++)
			{
				// Cleared per sensor so each printed table holds only that sensor's history.
				dataTable.Rows.Clear();

				string strSensorName = m_device.GetSensorName(m_sensorCalData[i].CellType.ToString());

				g.DrawString(strSensorName, font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
				fPos += 80;

				// Adds one extra 40-unit gap after the detail lines only if at least one line was
				// drawn; for example three lines move fPos by 120 and then 40 more.
				int iPosGap = 0;
				if (m_sensorCalData[i].SerialNumber > 0)
				{
					g.DrawString(Localize.GetText(m_rm, "Label.SerialNumber.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					g.DrawString(m_sensorCalData[i].SerialNumber.ToString(), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					fPos += 40;
					iPosGap = 40;
				}

				if (m_sensorCalData[i].OriginalCalibrationDate != DateTime.MinValue)
				{
					g.DrawString(Localize.GetText(m_rm, "Label.CalibrationDate.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					g.DrawString(m_sensorCalData[i].OriginalCalibrationDate.ToString("d"), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					fPos += 40;
					iPosGap = 40;
				}

				if (m_sensorCalData[i].CountRecal >= 0)
				{
					g.DrawString(Localize.GetText(m_rm, "Label.CountRecalibrations.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					g.DrawString(m_sensorCalData[i].CountRecal.ToString(), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					fPos += 40;
					iPosGap = 40;
				}

				if (m_sensorCalData[i].fPPMHoursMax > 1.0f)
				{

					g.DrawString(Localize.GetText(m_rm, "Label.ppmhMax.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					g.DrawString(m_sensorCalData[i].fPPMHoursMax.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					fPos += 40;
					iPosGap = 40;

					g.DrawString(Localize.GetText(m_rm, "Label.ppmhActual.Text"), font, System.Drawing.Brushes.Black, leftColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					g.DrawString(m_sensorCalData[i].fPPMHoursActual.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh), font, System.Drawing.Brushes.Black, rightColumn, fPos * g.DpiY / 254.0f, new System.Drawing.StringFormat());
					fPos += 40;
					iPosGap = 40;
				}

				fPos += iPosGap;

				// Every history entry is printed, index 0 included, and the factor is shown as is;
				// for example 103 prints as "103 %" rather than the screen's "3 %".
				for (int j = 0; j < m_sensorCalData[i].Calibrations.Length; j++)
				{
					CalData cal = m_sensorCalData[i].Calibrations[j];

					DataRow row = dataTable.NewRow();

					row["Date"] = cal.Date.ToString("d");
					row["Reference"] = cal.Soll.ToString("F0") + " ppm";
					row["Actual"] = cal.Ist.ToString("F0") + " ppm";
					row["CalFactor"] = (cal.NachKalfaktor).ToString("F0") + " %";

					dataTable.Rows.Add(row);
				}

				DataTablePrinter printer = new DataTablePrinter(dataTable, false, false);
				printer.Print(g, fPos * g.DpiY / 254.0f);

				// Converts the printer's end position from pixels back to 1/254 inch units and
				// leaves 100 units of space before the next sensor.
				fPos = 254 * printer.GetYPos() / g.DpiY + 100;
			}

			font.Dispose();

			// Everything is drawn on a single page; content beyond the page bottom is not carried
			// over to another page.
			ev.HasMorePages = false;
		}


		private void OnPDFClicked(object sender, EventArgs e)
		{
			// Checked before the dialog so no save dialog opens without data, and checked again
			// with the connection once a file name has been chosen.
			if (m_sensorCalData == null)
				return;

			SaveFileDialog dialog = new SaveFileDialog();
			dialog.AddExtension = true;
			dialog.CheckPathExists = true;
			dialog.ValidateNames = true;
			dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			dialog.FileName = Localize.GetText(m_rm, "Tab.Calibration.Text") + ".pdf";
			dialog.Filter = Localize.GetText(m_rm, "PDFFile") + "(*.pdf) | *.pdf";

			if (dialog.ShowDialog() != DialogResult.OK)
				return;

			if (m_sensorCalData == null)
				return;

			if (!m_bConnected)
				return;

			DataTable dataTable = new DataTable("CalData");

			dataTable.Columns.Add("Date", typeof(string));
			dataTable.Columns.Add("Reference", typeof(string));
			dataTable.Columns.Add("Actual", typeof(string));
			dataTable.Columns.Add("CalFactor", typeof(string));

			dataTable.Columns[0].Caption = Localize.GetText(m_rm, "Column.Date.Text");
			dataTable.Columns[1].Caption = Localize.GetText(m_rm, "Column.Reference.Text");
			dataTable.Columns[2].Caption = Localize.GetText(m_rm, "Column.Actual.Text");
			dataTable.Columns[3].Caption = Localize.GetText(m_rm, "Column.CalFactor.Text");

			Infragistics.Documents.Reports.Report.Report report = new Infragistics.Documents.Reports.Report.Report();

			ISection section = report.AddSection();

			// LCID 1033 gets Letter and all other cultures get A4.
			if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1033)
			{
				section.PageSize = PageSizes.Letter;
			}
			else
			{
				section.PageSize = PageSizes.A4;
			}

			// Margins are zero because AddText, AddHeader and the table add their own 20-unit
			// offsets.
			section.PageMargins.All = 0;

			var page = section.AddPage();

			float colLeft = 150;

			//heading
			float top = 2;

			// The header spans the page width minus 40, and AddHeader's 20-unit shift leaves a
			// 20-unit margin on both sides.
			AddHeader(page, Localize.GetText(m_rm, "Tab.Calibration.Text"), 0, top, page.Width - 40);
			top += 40;

			AddText(page, Localize.GetText(m_rm, "Column.Date.Text"), 0, top, colLeft);
			AddText(page, DateTime.Now.ToString("d"), colLeft, top, page.Width - colLeft - 20);
			top += 14;

			AddText(page, Localize.GetText(m_rm, "Label.Device.Text"), 0, top, colLeft);
			AddText(page, m_device.Name, colLeft, top, page.Width - colLeft - 20);
			top += 14;

			AddText(page, Localize.GetText(m_rm, "Label.SerialNumber.Text"), 0, top, colLeft);
			AddText(page, m_device.SerialNumber + "/" + m_device.CountryVersion.ToString(), colLeft, top, page.Width - colLeft - 20);
			// A double step of 28 separates the device block from the first sensor.
			top += 28;

			for (int i = 0; i < m_sensorCalData.Length; i++)
			{
				AddText(page, m_device.GetSensorName(m_sensorCalData[i].CellType.ToString()), 0, top, colLeft);
				top += 28;

				// As on screen, sensors whose cell type name starts with "O2" get only a name
				// line, with no details or table.
				bool bIsNotOxygenSensor = !m_sensorCalData[i].CellType.ToString().StartsWith("O2");

				if (bIsNotOxygenSensor)
				{
					int iPosGap = 0;

					if (m_sensorCalData[i].SerialNumber > 0)
					{
						AddText(page, Localize.GetText(m_rm, "Label.SerialNumber.Text"), 0, top, colLeft);
						AddText(page, m_sensorCalData[i].SerialNumber.ToString(), colLeft, top, page.Width - colLeft - 20);
						top += 14;
						iPosGap = 14;
					}

					if (m_sensorCalData[i].OriginalCalibrationDate != DateTime.MinValue)
					{
						AddText(page, Localize.GetText(m_rm, "Label.CalibrationDate.Text"), 0, top, colLeft);
						AddText(page, m_sensorCalData[i].OriginalCalibrationDate.ToString("d"), colLeft, top, page.Width - colLeft - 20);
						top += 14;
						iPosGap = 14;
					}

					if (m_sensorCalData[i].CountRecal >= 0)
					{
						AddText(page, Localize.GetText(m_rm, "Label.CountRecalibrations.Text"), 0, top, colLeft);
						AddText(page, m_sensorCalData[i].CountRecal.ToString(), colLeft, top, page.Width - colLeft - 20);
						top += 14;
						iPosGap = 14;
					}

					if (m_sensorCalData[i].fPPMHoursMax > 1.0f)
					{

						AddText(page, Localize.GetText(m_rm, "Label.ppmhMax.Text"), 0, top, colLeft);
						AddText(page, m_sensorCalData[i].fPPMHoursMax.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh), colLeft, top, page.Width - colLeft - 20);
						top += 14;
						iPosGap = 14;

						AddText(page, Localize.GetText(m_rm, "Label.ppmhActual.Text"), 0, top, colLeft);
						AddText(page, m_sensorCalData[i].fPPMHoursActual.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh), colLeft, top, page.Width - colLeft - 20);
						top += 14;
						iPosGap = 14;
					}

					// Adds one extra 14-unit gap only if at least one detail line was written.
					top += iPosGap;

					dataTable.Rows.Clear();

					// Every history entry goes into the table, index 0 included, with the raw
					// factor as in the printout.
					for (int j = 0; j < m_sensorCalData[i].Calibrations.Length; j++)
					{
						CalData cal = m_sensorCalData[i].Calibrations[j];

						DataRow row = dataTable.NewRow();

						row["Date"] = cal.Date.ToString("d");
						row["Reference"] = cal.Soll.ToString("F0") + " ppm";
						row["Actual"] = cal.Ist.ToString("F0") + " ppm";
						row["CalFactor"] = cal.NachKalfaktor.ToString("F0") + " %";

						dataTable.Rows.Add(row);
					}

					top += 20;

					DataTablePrinter printer = new DataTablePrinter(dataTable, false, false);
					// The table is placed 20 units from the left and spans the page width minus
					// 40, bounded by the height left below top.
					printer.PrintPDF(section, page, 20, top, page.Width - 40, page.Height - top);

					// The next sensor starts 28 units below where the table ended.
					top = printer.GetYPos() + 28;

				}
			}

			// Written to the path chosen in the save dialog.
			report.Publish(dialog.FileName, FileFormat.PDF);
		}

		private void AddText(ISectionPage page, string strText, float fX, float fY, float fWidth)
		{
			// Adds the same 20-unit offset on both axes, so callers pass positions relative to a
			// 20-unit margin.
			IText text = page.AddText(20 + fX, fY + 20);

			text.Width = new FixedWidth(fWidth);
			// A fixed height of 14 matches the 14-unit line step the PDF layout uses.
			text.Height = new FixedHeight(14);

			// Regular 10-point Arial, with the font name passed through
			// PDFWriter.GetEasternFontName.
			text.Style = new Infragistics.Documents.Reports.Report.Text.Style(new Infragistics.Documents.Reports.Graphics.Font(PDFWriter.GetEasternFontName("Arial"), 10, FontStyle.Regular), Brushes.Black);

			text.AddContent(strText);
		}
		private void AddHeader(ISectionPage page, string strText, float fX, float fY, float fWidth)
		{
			IText text = page.AddText(20 + fX, fY + 20);

			text.Width = new FixedWidth(fWidth);
			// Taller box and 20-point bold font than AddText, centred across the given width.
			text.Height = new FixedHeight(24);

			text.Style = new Infragistics.Documents.Reports.Report.Text.Style(new Infragistics.Documents.Reports.Graphics.Font(PDFWriter.GetEasternFontName("Arial"), 20, FontStyle.Bold), Brushes.Black);

			text.Alignment.Horizontal = Infragistics.Documents.Reports.Report.Alignment.Center;

			text.AddContent(strText);
		}


	}
}

/*
 * Test tab page with a single localized button that queries the device and reports the results in
 * message boxes. Init must run before Connected is set, because the setter enables the button that
 * Init creates. Device must be assigned before a click, because the handler reads fuel data and
 * measurement values from it.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System;
using DalmeRex;
using Obbera.Base;

namespace Obbera.Modul.Obbera330.TabPages {
	//**********************************************************************

	/// <summary>
	/// Summary description for TabPageTest.
	/// </summary>
	class TabPageTest : TabPageConfig {

		//------------------------------------------------------------

		ResourceManager m_rm;
		Database m_database;
		ElnoRex.Obbera330General.Obbera330General m_device;
		
		//------------------------------------------------------------
		
		Obbera.UI.Controls.TButtonX m_buttonTest; // Button for test

        //------------------------------------------------------------

		public TabPageTest(ResourceManager rm, Database database) {
			m_rm       = rm;
			m_database = database;
			Text = Localize.GetText(m_rm, "Tab.Test.Text");
		}


		//------------------------------------------------------------

		public override void Init() {
			m_buttonTest = new Obbera.UI.Controls.TButtonX(m_rm, "Test");
			m_buttonTest.Click += new EventHandler(OnTestClick);
			TabPage.Controls.Add(m_buttonTest);
			OnResizePage(this, EventArgs.Empty);
			// The layout runs once now and again on every resize of the page.
			TabPage.Resize += new EventHandler(OnResizePage);
		}

		//------------------------------------------------------------

		public override ElnoRex.Obbera330General.Obbera330General Device {
			set { m_device = value; }
			get { return m_device; }
		}

		//------------------------------------------------------------

		public override bool Connected {
			set {
				// The button follows the connection state, so a test can only be started while
				// connected.
				m_buttonTest.Enabled = value;
			}
		}

		//------------------------------------------------------------

		void OnResizePage(object sender, EventArgs e) {
			// The button stays 10 pixels from the left and 20 from the top, whatever the page
			// size.
			m_buttonTest.Location = new Point(10, 20);
		}


		//------------------------------------------------------------

		private void OnTestClick(object sender, EventArgs e) {
			// Results appear one box at a time: fuel data first, then the channel count, then one
			// box per channel. With 3 channels the user confirms 5 boxes in a row.
			ElnoRex.Obbera330General.FuelData fuelData = m_device.GetActualFuelData();
			MessageBox.Show(fuelData.Name + " " + fuelData.fO2Bezug + " " + fuelData.fCO2max);

			ElnoRex.Obbera330General.ActualMeasurementValue[] aActualMeasurementValue = m_device.GetActualMeasurement();
			MessageBox.Show("Number of channels " + aActualMeasurementValue.Length);

			for(int i = 0; i < aActualMeasurementValue.Length; i++) {
				// Each channel's box joins value, name, NameZIV, unit, UnitZIV and error with
				// single spaces.
				MessageBox.Show(aActualMeasurementValue[i].ValueAsString + " " +
					aActualMeasurementValue[i].Name + " " +
					aActualMeasurementValue[i].NameZIV + " " +
					aActualMeasurementValue[i].Unit + " " +
					aActualMeasurementValue[i].UnitZIV + " " +
					aActualMeasurementValue[i].Error);
			}
		}
	}
}

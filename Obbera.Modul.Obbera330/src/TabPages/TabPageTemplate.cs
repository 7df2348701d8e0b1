/*
 * Tab page skeleton titled with the localized "Tab.Device.Text". It keeps the resource manager,
 * database and device it is given, but builds no controls, so its resize handler and Connected
 * setter do nothing.
 */
using System.Resources;
using System.Windows.Forms;
using System;
using DalmeRex;
using Obbera.Base;

namespace Obbera.Modul.Obbera330.TabPages {
	//**********************************************************************

	/// <summary>
	/// Summary description for TabPageTemplate.
	/// </summary>
	class TabPageTemplate : TabPageConfig	{

		//------------------------------------------------------------

		ResourceManager m_rm;
		Database m_database;
		ElnoRex.Obbera330General.Obbera330General m_device;
		
		//------------------------------------------------------------

		public TabPageTemplate(ResourceManager rm, Database database) {
			m_rm       = rm;
			m_database = database;
			Text = Localize.GetText(m_rm, "Tab.Device.Text");
		}


		//------------------------------------------------------------

		public override void Init() {
			// The handler runs once directly and is then hooked to Resize, so layout code placed
			// in OnResizePage applies both at start and on every later resize.
			OnResizePage(this, EventArgs.Empty);
			TabPage.Resize += new EventHandler(OnResizePage);
		}

		//------------------------------------------------------------

		public override ElnoRex.Obbera330General.Obbera330General Device {
			// The device is only stored and returned; this page makes no calls on it.
			set { m_device = value; }
			get { return m_device; }
		}
		
		//------------------------------------------------------------

		public override bool Connected {
			set {
			}
		}

		//------------------------------------------------------------

		void OnResizePage(object sender, EventArgs e) {
		}
	}
}

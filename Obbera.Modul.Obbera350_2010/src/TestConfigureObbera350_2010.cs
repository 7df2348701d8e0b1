/*
 * NUnit tests for ConfigureObbera350_2010.Activate using a fake device. Depending on the connect
 * result and IsAlive answer set on the fake, either the info box or the device tab control must be
 * visible in the target panel. The fixture opens a JET database once. Each test gets a fresh
 * configurator, fake device and panel, with the configurator's timer stopped.
 */
using NUnit.Framework;
using System.Windows.Forms;
using ElnoRex.Obbera350_2010;
using DalmeRex;

namespace Obbera.Modul.Obbera350_2010
{
	[TestFixture, Category("device")]
	public class TestConfigureObbera350_2010
	{
		private int interval = 500;
		private ConfigureObbera350_2010 target;
		private Panel targetPanel;
		private TestFakeObbera350_2010 targetDevice;
		private Database database;

		[TestFixtureSetUp]
		public void InitAll() {
			database = new Database();
			database.connectJET("C:\\svn\\pcsoftware\\easysoft\\ModulObbera350_2010\\Test\\easysoft.mdb");
		}

		[SetUp]
		public void Init() {
			target = new ConfigureObbera350_2010();
			targetDevice =new TestFakeObbera350_2010(new Obbera350Connection(), true);
			target.Device = targetDevice;
			// The timer is stopped so it does not fire during a test, and its interval is set to
			// 500 ms.
			target.Timer.Stop();
			target.Timer.Interval = interval;
			targetPanel = new Panel();
		}

		[Test]
		public void Activate_GoodConnection_InvisibleInfoBoxAndVisibleTabControlDevice() {
			// Connect returns OK and the device reports itself alive.
			targetDevice.ReturnConnect = ElnoRex.DeviceError.OK;
			targetDevice.ReturnIsAlive = true;
			target.Activate(targetPanel, database);
			Assert.That(targetPanel.Controls["InfoBox"] != null, "Infobox found");
			Assert.That(targetPanel.Controls["InfoBox"].Visible == false, "Infobox invisible");
			Assert.That(targetPanel.Controls["TabControlDevice"] != null, "TabControlDevice found");
			Assert.That(targetPanel.Controls["TabControlDevice"].Visible == true, "Infobox invisible");
		}

		[Test]
		public void Activate_BadConnection_VisibleInfoBoxAndInvisibleTabControlDevice() {
			// Connect reports the port as in use and the device is not alive.
			targetDevice.ReturnConnect = ElnoRex.DeviceError.PortInUse;
			targetDevice.ReturnIsAlive = false;
			target.Activate(targetPanel, database);
			Assert.That(targetPanel.Controls["InfoBox"] != null, "Infobox found");
			Assert.That(targetPanel.Controls["TabControlDevice"] != null, "TabControlDevice found");
			Assert.That(targetPanel.Controls["InfoBox"].Visible == true, "Infobox visible");
			Assert.That(targetPanel.Controls["TabControlDevice"].Visible == false, "TabControlDevice invisible");
		}
	}
}

// Stand-in for the wcl Bluetooth library (not served): the library's API. It is active once
// loaded; the Bluetooth transport exists when the PC has the simulated radio (SimulatedRadio).
namespace wcl
{
	public class wclAPI
	{
		public bool Active { get; private set; }

		public int Load()
		{
			Active = true;
			return wclErrors.WCL_E_SUCCESS;
		}

		public int Unload()
		{
			Active = false;
			return wclErrors.WCL_E_SUCCESS;
		}

		public bool IsTransportExists(wclTransport transport)
		{
			return Active && SimulatedRadio.RadioName != null;
		}
	}
}

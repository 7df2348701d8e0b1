// Stand-in for the wcl Bluetooth library (not served): the radios of the PC and the discovery
// of remote devices: the simulated instruments in range, and those paired (as a stack lists
// them), found at once; the result comes as an event on the thread that created the component.
using System;
using System.Threading;

namespace wcl
{
	public class wclBluetoothDiscovery : IDisposable
	{
		private readonly SynchronizationContext m_context = SimulatedRadio.Context();
		private int m_iRun;

		public event wclBluetoothDiscoveryCompleteEventHandler OnDiscoveryComplete;

		public bool Active { get; private set; }

		public int EnumRadios(wclBluetoothRadios radios)
		{
			radios.Clear();
			if (SimulatedRadio.RadioName != null)
				radios.Add(new wclBluetoothRadio(SimulatedRadio.RadioName));
			return wclErrors.WCL_E_SUCCESS;
		}

		public int Discovery(wclBluetoothRadio radio, byte bySeconds)
		{
			if (!SimulatedRadio.IsPresent(radio))
				return wclErrors.WCL_E_RADIO_NOT_FOUND;
			Active = true;
			int iRun = ++m_iRun;
			ThreadPool.QueueUserWorkItem(delegate
			{
				wclBluetoothDevices devices = new wclBluetoothDevices();
				foreach (string strAddress in SimulatedRadio.Addresses())
				{
					if (SimulatedRadio.IsInRange(strAddress) || SimulatedRadio.Get(strAddress, "bluetooth_paired") == "1")
					{
						wclBluetoothDevice device = new wclBluetoothDevice();
						device.Address = strAddress;
						devices.Add(device);
					}
				}
				SimulatedRadio.Raise(m_context, delegate
				{
					if (iRun != m_iRun || !Active)
						return;
					Active = false;
					if (OnDiscoveryComplete != null)
						OnDiscoveryComplete(this, new wclBluetoothDiscoveryCompleteEventArgs(radio, devices));
				});
			});
			return wclErrors.WCL_E_SUCCESS;
		}

		public int Terminate()
		{
			Active = false;
			m_iRun++;
			return wclErrors.WCL_E_SUCCESS;
		}

		public void Dispose()
		{
			Terminate();
		}
	}
}

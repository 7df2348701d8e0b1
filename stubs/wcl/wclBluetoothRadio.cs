// Stand-in for the wcl Bluetooth library (not served): a local Bluetooth radio, the simulated
// radio of the PC (SimulatedRadio).
using System;

namespace wcl
{
	public class wclBluetoothRadio : IDisposable
	{
		private string m_strName;

		public wclBluetoothRadio()
		{
		}

		internal wclBluetoothRadio(string strName)
		{
			m_strName = strName;
		}

		[Obsolete("The stack of a radio")]
		public wclBluetoothAPI API
		{
			get { return wclBluetoothAPI.apiMicrosoft; }
		}

		public int GetName(ref string strName)
		{
			if (m_strName == null)
				return wclErrors.WCL_E_RADIO_NOT_FOUND;
			strName = m_strName;
			return wclErrors.WCL_E_SUCCESS;
		}

		public void Assign(wclBluetoothRadio radio)
		{
			m_strName = radio.m_strName;
		}

		public void Dispose()
		{
		}
	}
}

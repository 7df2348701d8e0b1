// Stand-in for the wcl Bluetooth library (not served): a remote Bluetooth device, a simulated
// instrument (SimulatedRadio): its name, class, pairing (by its PIN, default 1234) and its
// service, the serial port profile, while it is in range.
using System;

namespace wcl
{
	public class wclBluetoothDevice : IDisposable
	{
		/// <summary> Instruments are of no major device class (uncategorized). </summary>
		private const uint COD_UNCATEGORIZED = 0x1F00;

		public string Address { get; set; }

		public void Assign(wclBluetoothDevice device)
		{
			Address = device.Address;
		}

		public int EnumServices(wclBluetoothRadio radio, wclBluetoothServices services, object uuid)
		{
			services.Clear();
			int iError = Reach(radio, true);
			if (iError == wclErrors.WCL_E_SUCCESS)
				services.Add(new wclBluetoothService(wclUUIDs.SerialPortServiceClass_UUID));
			return iError;
		}

		public int GetName(wclBluetoothRadio radio, ref string strName)
		{
			int iError = Reach(radio, false);
			if (iError == wclErrors.WCL_E_SUCCESS)
				strName = SimulatedRadio.Name(Address);
			return iError;
		}

		public int GetPaired(wclBluetoothRadio radio, ref bool bPaired)
		{
			int iError = Reach(radio, false);
			if (iError == wclErrors.WCL_E_SUCCESS)
				bPaired = SimulatedRadio.Get(Address, "bluetooth_paired") == "1";
			return iError;
		}

		public int IsInRange(wclBluetoothRadio radio, ref bool bInRange)
		{
			int iError = Reach(radio, false);
			if (iError == wclErrors.WCL_E_SUCCESS)
				bInRange = SimulatedRadio.IsInRange(Address);
			return iError;
		}

		public int Pair(wclBluetoothRadio radio, string strPin)
		{
			int iError = Reach(radio, true);
			if (iError != wclErrors.WCL_E_SUCCESS)
				return iError;
			if (strPin != (SimulatedRadio.Get(Address, "bluetooth_pin") ?? SimulatedRadio.DEFAULT_PIN))
				return wclErrors.WCL_E_AUTHENTICATION_FAILED;
			SimulatedRadio.Set(Address, "bluetooth_paired", "1");
			return wclErrors.WCL_E_SUCCESS;
		}

		public int Unpair(wclBluetoothRadio radio)
		{
			int iError = Reach(radio, false);
			if (iError == wclErrors.WCL_E_SUCCESS)
				SimulatedRadio.Set(Address, "bluetooth_paired", "0");
			return iError;
		}

		public int GetClassOfDevice(wclBluetoothRadio radio, ref uint uiClass)
		{
			int iError = Reach(radio, false);
			if (iError == wclErrors.WCL_E_SUCCESS)
				uiClass = COD_UNCATEGORIZED;
			return iError;
		}

		/// <summary> The kind of device from the major (bits 8-12) and minor (bits 2-7) class. </summary>
		public wclClassOfDevice DecodeCOD(uint uiClass)
		{
			uint uiMajor = (uiClass >> 8) & 0x1F, uiMinor = (uiClass >> 2) & 0x3F;
			if (uiMajor == 1)
				return uiMinor == 3 ? wclClassOfDevice.wclLaptop : wclClassOfDevice.wclComputer;
			if (uiMajor == 2)
				return uiMinor == 3 ? wclClassOfDevice.wclSmartphone : wclClassOfDevice.wclPhone;
			return wclClassOfDevice.wclUncategorized;
		}

		public void Dispose()
		{
		}

		// Success when the radio is the PC's, the device is known (and, if asked, in range).
		private int Reach(wclBluetoothRadio radio, bool bInRange)
		{
			if (!SimulatedRadio.IsPresent(radio))
				return wclErrors.WCL_E_RADIO_NOT_FOUND;
			if (SimulatedRadio.Get(Address, "bluetooth") == null || (bInRange && !SimulatedRadio.IsInRange(Address)))
				return wclErrors.WCL_E_DEVICE_NOT_FOUND;
			return wclErrors.WCL_E_SUCCESS;
		}
	}
}

// Stand-in for the wcl Bluetooth library (not served): an RFCOMM client. Connect reaches the
// simulated instrument (SimulatedRadio) at once and reports through OnConnect; what is written
// goes to the simulator (obbera_sim_transact), whose answer comes back through OnData in RFCOMM
// frames of at most 127 bytes, on the thread that created the client. An instrument that went
// out of range (bluetooth_range=0) no longer answers.
using System;
using System.Threading;

namespace wcl
{
	public class wclClient : IDisposable
	{
		private const int RFCOMM_FRAME = 127;
		private readonly SynchronizationContext m_context = SimulatedRadio.Context();
		private string m_strChannel;
		private string m_strModel;
		private string m_strSerial;

		public wclClient()
		{
			BluetoothParams = new wclBluetoothParams();
			State = wclClientState.csDisconnected;
			ConnectTimeout = 10000;
		}

		public event wclConnectEventHandler OnConnect;
		public event EventHandler OnDisconnect;
		public event wclDataEventHandler OnData;

		public int ConnectTimeout { get; set; }

		public wclBluetoothParams BluetoothParams { get; private set; }

		public wclTransport Transport { get; set; }

		public wclClientState State { get; private set; }

		public int Connect()
		{
			if (State != wclClientState.csDisconnected)
				return wclErrors.WCL_E_ACCESS_DENIED;
			string strAddress = BluetoothParams.Address;
			int iError = wclErrors.WCL_E_SUCCESS;
			if (!SimulatedRadio.IsPresent(BluetoothParams.Radio))
				iError = wclErrors.WCL_E_RADIO_NOT_FOUND;
			else if (!SimulatedRadio.IsInRange(strAddress))
				iError = wclErrors.WCL_E_DEVICE_NOT_FOUND;
			else if (BluetoothParams.Service != wclUUIDs.SerialPortServiceClass_UUID)
				iError = wclErrors.WCL_E_CONNECTION_FAILED;
			if (iError == wclErrors.WCL_E_SUCCESS)
			{
				m_strChannel = "bt:" + strAddress;
				m_strModel = SimulatedRadio.Get(strAddress, "model");
				m_strSerial = SimulatedRadio.Get(strAddress, "serial");
				SimulatedRadio.obbera_sim_close(m_strChannel);
				State = wclClientState.csConnected;
			}
			if (OnConnect != null)
				OnConnect(this, new wclConnectEventArgs(iError));
			return iError;
		}

		public int Disconnect()
		{
			if (State != wclClientState.csConnected)
				return wclErrors.WCL_E_NOT_CONNECTED;
			State = wclClientState.csDisconnected;
			SimulatedRadio.obbera_sim_close(m_strChannel);
			SimulatedRadio.Raise(m_context, delegate
			{
				if (OnDisconnect != null)
					OnDisconnect(this, EventArgs.Empty);
			});
			return wclErrors.WCL_E_SUCCESS;
		}

		public int Write(byte[] data, uint uiLength)
		{
			if (State != wclClientState.csConnected)
				return wclErrors.WCL_E_NOT_CONNECTED;
			if (!SimulatedRadio.IsInRange(BluetoothParams.Address))
				return wclErrors.WCL_E_SUCCESS;
			byte[] reply = new byte[65536];
			int iReply = SimulatedRadio.obbera_sim_transact(m_strChannel, m_strModel, m_strSerial, data, (int)uiLength, reply, reply.Length);
			ThreadPool.QueueUserWorkItem(delegate
			{
				for (int iOffset = 0; iOffset < iReply; iOffset += RFCOMM_FRAME)
				{
					byte[] frame = new byte[Math.Min(RFCOMM_FRAME, iReply - iOffset)];
					Array.Copy(reply, iOffset, frame, 0, frame.Length);
					SimulatedRadio.Raise(m_context, delegate
					{
						if (OnData != null)
							OnData(this, new wclDataEventArgs(frame));
					});
				}
			});
			return wclErrors.WCL_E_SUCCESS;
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}

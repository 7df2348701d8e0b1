using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Obbera.Base.Communication
{
	/// <summary>
	/// A link to an instrument on its FTDI USB chip, over the FTDI D2XX calls (ftd2xx). The USB
	/// product id tells the instruments apart (2: 330/335, 16: 340, 13: the 312's USB adapter);
	/// the chip's serial number is the instrument's.
	/// </summary>
	public class FTDIUSB : Transactor, IDisposable
	{
		public const int FT_OK						= 0;
		public const int FT_DEVICE_NOT_FOUND		= 2;
		public const int FT_DEVICE_NOT_OPENED		= 3;
		private const uint FT_OPEN_BY_SERIAL_NUMBER	= 1;
		private const uint FT_PURGE_RX				= 1;
		private const uint FT_PURGE_TX				= 2;

		[DllImport("ftd2xx.dll")]
		private static extern int FT_CreateDeviceInfoList(ref uint lpdwNumDevs);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_GetDeviceInfoDetail(uint dwIndex, ref uint lpdwFlags, ref uint lpdwType, ref uint lpdwID, ref uint lpdwLocId, byte[] pcSerialNumber, byte[] pcDescription, ref IntPtr ftHandle);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_OpenEx(byte[] pvArg1, uint dwFlags, ref IntPtr ftHandle);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_Close(IntPtr ftHandle);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetBaudRate(IntPtr ftHandle, uint dwBaudRate);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetTimeouts(IntPtr ftHandle, uint dwReadTimeout, uint dwWriteTimeout);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_Purge(IntPtr ftHandle, uint dwMask);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_Write(IntPtr ftHandle, byte[] lpBuffer, uint dwBytesToWrite, ref uint lpdwBytesWritten);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_Read(IntPtr ftHandle, byte[] lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_GetQueueStatus(IntPtr ftHandle, ref uint lpdwAmountInRxQueue);
		[DllImport("ftd2xx.dll")]
		private static extern int FT_GetModemStatus(IntPtr ftHandle, ref uint lpdwModemStatus);

		private IntPtr m_handle = IntPtr.Zero;
		private bool m_bLogCommunication;
		private int m_iBaudrate = 921600;

		public FTDIUSB(bool bLogCommunication)
		{
			m_bLogCommunication = bLogCommunication;
		}

		/// <summary>
		/// The serial numbers of the connected devices with that USB product id (null if there
		/// are none); iBaudrate is used by the next OpenBySerialNumber.
		/// </summary>
		public string[] GetSerialNumbers(int iProduct, int iBaudrate)
		{
			m_iBaudrate = iBaudrate;
			List<string> serials = new List<string>();
			uint uiDevices = 0;
			if (FT_CreateDeviceInfoList(ref uiDevices) != FT_OK)
				return null;
			for (uint i = 0; i < uiDevices; i++)
			{
				uint uiFlags = 0, uiType = 0, uiID = 0, uiLocId = 0;
				IntPtr handle = IntPtr.Zero;
				byte[] bySerial = new byte[16];
				byte[] byDescription = new byte[64];
				if (FT_GetDeviceInfoDetail(i, ref uiFlags, ref uiType, ref uiID, ref uiLocId, bySerial, byDescription, ref handle) != FT_OK)
					continue;
				if ((uiID & 0xffff) == iProduct)
					serials.Add(CString(bySerial));
			}
			return serials.Count > 0 ? serials.ToArray() : null;
		}

		/// <summary> Opens the device with that serial number; FT_OK or the D2XX error. </summary>
		public int OpenBySerialNumber(string strSerialNumber)
		{
			Close();
			byte[] bySerial = Encoding.ASCII.GetBytes(strSerialNumber + "\0");
			int iStatus = FT_OpenEx(bySerial, FT_OPEN_BY_SERIAL_NUMBER, ref m_handle);
			if (iStatus != FT_OK)
			{
				m_handle = IntPtr.Zero;
				return iStatus;
			}
			FT_SetBaudRate(m_handle, (uint)m_iBaudrate);
			FT_SetTimeouts(m_handle, (uint)ReceiveTimeout, (uint)ReceiveTimeout);
			FT_Purge(m_handle, FT_PURGE_RX | FT_PURGE_TX);
			return FT_OK;
		}

		/// <summary>
		/// Opens the one device with that USB product id at that baud rate; FT_OK, or
		/// FT_DEVICE_NOT_FOUND if there is none.
		/// </summary>
		public int OpenSingle(int iProduct, int iBaudrate)
		{
			string[] serials = GetSerialNumbers(iProduct, iBaudrate);
			if (serials == null)
				return FT_DEVICE_NOT_FOUND;
			return OpenBySerialNumber(serials[0]);
		}

		/// <summary> True while the opened device is still connected. </summary>
		public bool IsAlive()
		{
			uint uiStatus = 0;
			return m_handle != IntPtr.Zero && FT_GetModemStatus(m_handle, ref uiStatus) == FT_OK;
		}

		/// <summary>
		/// Writes the bytes and reads the answer: waits up to InitialTimeout for its first byte,
		/// then reads on until the frames are complete or no byte came for ReceiveTimeout.
		/// </summary>
		public override byte[] Transact(byte[] bytesToSend)
		{
			if (m_handle == IntPtr.Zero)
				return null;
			FT_Purge(m_handle, FT_PURGE_RX);
			uint uiWritten = 0;
			if (FT_Write(m_handle, bytesToSend, (uint)bytesToSend.Length, ref uiWritten) != FT_OK || uiWritten != bytesToSend.Length)
				return null;
			Log("USB > ", bytesToSend, bytesToSend.Length);

			byte[] byReply = ReadAnswer(delegate(byte[] byPart)
			{
				uint uiQueued = 0, uiRead = 0;
				if (FT_GetQueueStatus(m_handle, ref uiQueued) != FT_OK)
					return -1;
				if (uiQueued == 0)
					return 0;
				if (FT_Read(m_handle, byPart, Math.Min(uiQueued, (uint)byPart.Length), ref uiRead) != FT_OK)
					return -1;
				return (int)uiRead;
			});
			if (byReply != null)
				Log("USB < ", byReply, byReply.Length);
			return byReply;
		}

		public void Close()
		{
			if (m_handle != IntPtr.Zero)
			{
				FT_Close(m_handle);
				m_handle = IntPtr.Zero;
			}
		}

		public void Dispose()
		{
			Close();
		}

		private void Log(string strDirection, byte[] buffer, int iCount)
		{
			if (!m_bLogCommunication)
				return;
			StringBuilder sb = new StringBuilder(strDirection);
			for (int i = 0; i < iCount; i++)
				sb.Append(buffer[i].ToString("X2")).Append(' ');
			Console.WriteLine(sb.ToString());
		}

		private static string CString(byte[] buffer)
		{
			int iLength = Array.IndexOf(buffer, (byte)0);
			return Encoding.ASCII.GetString(buffer, 0, iLength < 0 ? buffer.Length : iLength);
		}
	}
}

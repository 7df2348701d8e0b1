using System;
using Obbera.Base.Hardware;

namespace Obbera.Base.Communication
{
	/// <summary>
	/// The link to an instrument on a serial port (COM1, COM2 …), over the kernel32 serial calls;
	/// one shared instance (Instance) for the program. Open returns NO_ERROR, PORT_BLOCKED (the
	/// port is in use), INVALID_PORT (there is no such port) or INVALID_BAUDRATE (the port takes
	/// no such setting).
	/// </summary>
	public class RS232 : Transactor
	{
		public const int NO_ERROR			= 0;
		public const int PORT_BLOCKED		= 1;
		public const int INVALID_PORT		= 2;
		public const int INVALID_BAUDRATE	= 3;

		private static RS232 s_instance;

		private int m_hPort = Win32.INVALID_HANDLE_VALUE;
		private int m_iPort = 1;
		private int m_iBaudrate = 19200;

		private RS232()
		{
		}

		public static RS232 Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new RS232();
				return s_instance;
			}
		}

		public int Port
		{
			get { return m_iPort; }
			set { m_iPort = value; }
		}

		public int Baudrate
		{
			get { return m_iBaudrate; }
			set { m_iBaudrate = value; }
		}

		/// <summary> Opens COM&lt;Port&gt; at Baudrate, 8 data bits, no parity, one stop bit. </summary>
		public int Open()
		{
			Close();
			int hPort = Win32.CreateFile("\\\\.\\COM" + m_iPort.ToString(), Win32.GENERIC_READ | Win32.GENERIC_WRITE, 0, IntPtr.Zero, Win32.OPEN_EXISTING, 0, IntPtr.Zero);
			if (hPort <= 0)
			{
				return System.Runtime.InteropServices.Marshal.GetLastWin32Error() == Win32.ERROR_ACCESS_DENIED ? PORT_BLOCKED : INVALID_PORT;
			}
			Win32.DCB dcb = new Win32.DCB();
			dcb.DCBlength = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32.DCB));
			Win32.GetCommState(hPort, ref dcb);
			dcb.BaudRate = (uint)m_iBaudrate;
			dcb.ByteSize = 8;
			dcb.Parity = 0;
			dcb.StopBits = 0;
			dcb.Flags = 1;		// binary mode
			if (!Win32.SetCommState(hPort, ref dcb))
			{
				Win32.CloseHandle(hPort);
				return INVALID_BAUDRATE;
			}
			// reads return at once with what has arrived; Transact waits itself
			Win32.COMMTIMEOUTS timeouts = new Win32.COMMTIMEOUTS();
			timeouts.ReadIntervalTimeout = uint.MaxValue;
			timeouts.WriteTotalTimeoutConstant = 1000;
			Win32.SetCommTimeouts(hPort, ref timeouts);
			m_hPort = hPort;
			return NO_ERROR;
		}

		public void Close()
		{
			if (m_hPort > 0)
			{
				Win32.CloseHandle(m_hPort);
				m_hPort = Win32.INVALID_HANDLE_VALUE;
			}
		}

		/// <summary>
		/// Writes the bytes and reads the answer: waits up to InitialTimeout for its first byte,
		/// then reads on until the frames are complete or no byte came for ReceiveTimeout.
		/// </summary>
		public override byte[] Transact(byte[] bytesToSend)
		{
			if (m_hPort <= 0)
				return null;
			Win32.PurgeComm(m_hPort, Win32.PURGE_RXCLEAR | Win32.PURGE_TXCLEAR);
			uint uiWritten;
			if (!Win32.WriteFile(m_hPort, bytesToSend, (uint)bytesToSend.Length, out uiWritten, IntPtr.Zero) || uiWritten != bytesToSend.Length)
				return null;

			return ReadAnswer(delegate(byte[] byPart)
			{
				uint uiRead;
				if (!Win32.ReadFile(m_hPort, byPart, (uint)byPart.Length, out uiRead, IntPtr.Zero))
					return -1;
				return (int)uiRead;
			});
		}
	}
}

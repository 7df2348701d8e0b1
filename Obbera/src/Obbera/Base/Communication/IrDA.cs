using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Obbera.Base.Communication
{
	/// <summary>
	/// The link to an instrument over infrared, through Winsock's IrDA sockets (ws2_32): Open
	/// looks for a device in range that calls itself by one of the given names and connects to
	/// its IrCOMM service.
	/// </summary>
	public class IrDA : Transactor, IDisposable
	{
		private const int AF_IRDA				= 26;
		private const int SOCK_STREAM			= 1;
		private const int SOL_IRLMP				= 0xFF;
		private const int IRLMP_ENUMDEVICES		= 0x10;
		private const int INVALID_SOCKET		= -1;
		private const uint FIONREAD				= 0x4004667F;
		private const int DEVICE_INFO_SIZE		= 29;		// id[4], name[22], hints[2], charset
		private const string SERVICE_NAME		= "IrDA:IrCOMM";

		[DllImport("ws2_32.dll")]
		private static extern int WSAStartup(ushort wVersionRequested, byte[] lpWSAData);
		[DllImport("ws2_32.dll")]
		private static extern int socket(int af, int type, int protocol);
		[DllImport("ws2_32.dll")]
		private static extern int getsockopt(int s, int level, int optname, byte[] optval, ref int optlen);
		[DllImport("ws2_32.dll")]
		private static extern int connect(int s, byte[] name, int namelen);
		[DllImport("ws2_32.dll")]
		private static extern int send(int s, byte[] buf, int len, int flags);
		[DllImport("ws2_32.dll")]
		private static extern int recv(int s, byte[] buf, int len, int flags);
		[DllImport("ws2_32.dll")]
		private static extern int ioctlsocket(int s, uint cmd, ref uint argp);
		[DllImport("ws2_32.dll")]
		private static extern int closesocket(int s);

		private int m_socket = INVALID_SOCKET;

		public IrDA()
		{
			WSAStartup(0x0202, new byte[512]);
		}

		/// <summary> Connects to the first device in range with one of the names; false if none answers. </summary>
		public bool Open(params string[] strNames)
		{
			Close();
			int s = socket(AF_IRDA, SOCK_STREAM, 0);
			if (s == INVALID_SOCKET)
				return false;

			byte[] byList = new byte[4 + 8 * DEVICE_INFO_SIZE];
			int iLength = byList.Length;
			if (getsockopt(s, SOL_IRLMP, IRLMP_ENUMDEVICES, byList, ref iLength) != 0)
			{
				closesocket(s);
				return false;
			}
			int iDevices = BitConverter.ToInt32(byList, 0);
			for (int i = 0; i < iDevices && 4 + (i + 1) * DEVICE_INFO_SIZE <= iLength; i++)
			{
				int iInfo = 4 + i * DEVICE_INFO_SIZE;
				string strName = Encoding.ASCII.GetString(byList, iInfo + 4, 22).TrimEnd('\0');
				if (Array.IndexOf(strNames, strName) < 0)
					continue;

				// SOCKADDR_IRDA: family, device id, service name
				byte[] byAddress = new byte[32];
				byAddress[0] = (byte)AF_IRDA;
				Array.Copy(byList, iInfo, byAddress, 2, 4);
				Encoding.ASCII.GetBytes(SERVICE_NAME, 0, SERVICE_NAME.Length, byAddress, 6);
				if (connect(s, byAddress, byAddress.Length) == 0)
				{
					m_socket = s;
					return true;
				}
			}
			closesocket(s);
			return false;
		}

		/// <summary>
		/// Sends the bytes and reads the answer: waits up to InitialTimeout for its first byte,
		/// then reads on until the frames are complete or no byte came for ReceiveTimeout.
		/// </summary>
		public override byte[] Transact(byte[] bytesToSend)
		{
			if (m_socket == INVALID_SOCKET || send(m_socket, bytesToSend, bytesToSend.Length, 0) != bytesToSend.Length)
				return null;

			return ReadAnswer(delegate(byte[] byPart)
			{
				uint uiAvailable = 0;
				if (ioctlsocket(m_socket, FIONREAD, ref uiAvailable) != 0)
					return -1;
				if (uiAvailable == 0)
					return 0;
				int iRead = recv(m_socket, byPart, (int)Math.Min(uiAvailable, (uint)byPart.Length), 0);
				return iRead > 0 ? iRead : -1;
			});
		}

		public void Close()
		{
			if (m_socket != INVALID_SOCKET)
			{
				closesocket(m_socket);
				m_socket = INVALID_SOCKET;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}
}

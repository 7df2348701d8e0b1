using System;

namespace ElnoRex
{
	/// <summary>
	/// Error of an instrument driver: the DeviceError code and a text saying what went wrong.
	/// </summary>
	public class DeviceException : Exception
	{
		private DeviceError m_deviceError;

		public DeviceException(DeviceError deviceError, string strMessage) : base(strMessage)
		{
			m_deviceError = deviceError;
		}

		public DeviceError DeviceError
		{
			get
			{
				return m_deviceError;
			}
		}
	}
}

using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Obbera.Base.Log;

namespace ElnoRex
{
	/// <summary>
	/// Base of every instrument driver. A member that an instrument does not support ends in
	/// ThrowError(DeviceError.eFunctionNotAvailable), which throws a DeviceException; drivers
	/// override what their instrument can do. Log messages, progress and read protocols are
	/// handed to the subscribers of LogMessage, Progress and ProtocolRead.
	/// </summary>
	public class Device : IDisposable
	{
		#region private fields

		private static ResourceManager s_rm = new ResourceManager("ElnoRex.ElnoRex", typeof(Device).Assembly);
		private bool m_bDisposed = false;
		#endregion

		#region events

		/// <summary> Log messages of the driver (see OnLogMessage). </summary>
		public event LogEvent LogMessage;

		/// <summary> Progress of a long operation such as reading a protocol. </summary>
		public event ProgressEventHandler Progress;

		/// <summary> A protocol has been read from the instrument (see OnProtocol). </summary>
		public event ProtocolEventHandler ProtocolRead;
		#endregion

		#region lifecycle

		public Device()
		{
		}

		public virtual void Connect()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void Disconnect()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		/// <summary> Throws a DeviceException when the instrument does not answer. </summary>
		public virtual void IsAlive()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual bool IsFuelAvailable(ushort wFuelId)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return false;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			m_bDisposed = true;
		}
		#endregion

		#region identity

		public virtual string Name
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
		}

		public virtual string SerialNumber
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
		}

		public virtual string FirmwareVersion
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
		}

		public virtual DateTime DateTime
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return DateTime.MinValue; }
			set { ThrowError(DeviceError.eFunctionNotAvailable); }
		}

		public virtual void SynchronizeTime()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual DeviceType DeviceType
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return DeviceType.UNKNOWN; }
		}

		public virtual CountryVersion CountryVersion
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return CountryVersion.Unknown; }
		}

		public virtual DateTime LastServiceDate
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return DateTime.MinValue; }
		}

		public virtual int BatteryCapacity
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return 0; }
		}

		public virtual string DeviceName
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
			set { ThrowError(DeviceError.eFunctionNotAvailable); }
		}

		public virtual string InstrumentID
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
		}

		public virtual ZivCoSensorCalData ZivCoSensorCalData
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return new ZivCoSensorCalData(); }
		}

		public virtual string ActualLocation
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return string.Empty; }
			set { ThrowError(DeviceError.eFunctionNotAvailable); }
		}
		#endregion

		#region storage

		public virtual int MaxAllowedLocations
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return 0; }
		}

		public virtual LocationDescr[] GetAllLocations()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual void LoadLocations(params LocationDescr[] locations)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void RemoveLocations(params string[] strLocations)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void ChangeLocation(LocationDescr location)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual Protocols Protocols
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return null; }
		}

		/// <summary> Reads the protocol from the instrument and returns it as MeasProtocol XML. </summary>
		public virtual string ReadProtocol(Protocol protocol)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return string.Empty;
		}

		public virtual void DeleteProtocol(Protocol protocol)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void EnableMSD()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		/// <summary> Removes the folders without locations; returns how many were removed. </summary>
		public virtual int RemoveEmptyFolders()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return 0;
		}
		#endregion

		#region online

		public virtual bool HasOnlineOptions()
		{
			return false;
		}

		public virtual Panel CreateOnlineOptionsPanel()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual bool IsOnlineReady()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return false;
		}

		public virtual int GetMinOnlineCycle()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return 0;
		}

		public virtual string[] ReadOnlineValues()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual string[] ReadOnlineConfiguration()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual int[] ReadOnlineNormIDs()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual void StartOnline()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void StopOnline()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual void SetOnlinePhase(int iPhase)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual int AdditionalOnlineDigits
		{
			get { ThrowError(DeviceError.eFunctionNotAvailable); return 0; }
			set { ThrowError(DeviceError.eFunctionNotAvailable); }
		}

		public virtual ErrorState[] GetErrorState()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}
		#endregion

		#region printer and logger

		public virtual int GetPrintTextNumber()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return 0;
		}

		public virtual string GetPrintText(int iLine)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return string.Empty;
		}

		public virtual void SetPrintText(int iLine, string strText)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}

		public virtual int GetNumberOfLoggerPgms()
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return 0;
		}

		public virtual LoggerProgramme GetLoggerPgm(int iPgm)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
			return null;
		}

		public virtual void SetLoggerPgm(int iPgm, LoggerProgramme loggerPgm)
		{
			ThrowError(DeviceError.eFunctionNotAvailable);
		}
		#endregion

		#region logging and errors

		/// <summary> Hands the message to the subscribers of LogMessage. </summary>
		public virtual void OnLogMessage(LogType logType, int iNumber, string strText)
		{
			LogEvent handler = LogMessage;
			if (handler != null)
				handler(this, new LogEventArgs(logType, iNumber, strText));
		}

		/// <summary> Logs the error and throws it as DeviceException. </summary>
		public virtual void ThrowError(DeviceError deviceError, string strDescription)
		{
			OnLogMessage(LogType.Error, (int)deviceError, deviceError.ToString() + ": " + strDescription);
			throw new DeviceException(deviceError, strDescription);
		}

		public void ThrowError(DeviceError deviceError)
		{
			ThrowError(deviceError, GetText("DeviceError." + deviceError.ToString() + ".Text", deviceError.ToString()));
		}
		#endregion

		#region helpers for the drivers

		public void OnProgress(object sender, ProgressEventArgs e)
		{
			ProgressEventHandler handler = Progress;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary> Tells the subscribers of ProtocolRead that a protocol was read. </summary>
		protected void OnProtocol(string strLocation, DateTime startTime, DateTime endTime, int iChannels, int iType, string strProtocol)
		{
			ProtocolEventHandler handler = ProtocolRead;
			if (handler != null)
				handler(this, new ProtocolEventArgs(strLocation, startTime, endTime, iChannels, iType, strProtocol));
		}

		/// <summary>
		/// Writes a measured value with its resolution. The resolution is the device's byte: the
		/// number of decimals, or a negative power of ten as sbyte (254 = -2 = two decimals). A value
		/// whose float is no finite number is taken from its integer reading (iValue), scaled by the
		/// resolution.
		/// </summary>
		public string ConvertValueToString(float fValue, int iValue, int iResolution, NumberFormatInfo numberFormat)
		{
			return ConvertValueToString(fValue, iValue, iResolution, 1f, numberFormat);
		}

		/// <summary> As above, with the value multiplied by fFactor (for instance a dilution factor). </summary>
		public string ConvertValueToString(float fValue, int iValue, int iResolution, float fFactor, NumberFormatInfo numberFormat)
		{
			int iDecimals = iResolution > 127 ? -(sbyte)(byte)iResolution : Math.Abs(iResolution);
			double dValue = fValue;
			if (float.IsNaN(fValue) || float.IsInfinity(fValue))
				dValue = iValue * Math.Pow(10, -iDecimals);
			return (dValue * fFactor).ToString("F" + iDecimals.ToString(), numberFormat);
		}

		/// <summary> A serial number as the instruments print it: eight digits with leading zeros. </summary>
		public string FormatSerialNumber(object serialNumber)
		{
			return Convert.ToUInt64(serialNumber, CultureInfo.InvariantCulture).ToString("00000000", CultureInfo.InvariantCulture);
		}

		/// <summary> A firmware version word: major in the high byte, minor in the low byte (0x0123 = "1.23"). </summary>
		public string FormatFirmwareVersion(ushort usVersion)
		{
			return (usVersion >> 8).ToString(CultureInfo.InvariantCulture) + "." + (usVersion & 0xFF).ToString("00", CultureInfo.InvariantCulture);
		}

		/// <summary> The unit text of an Einheit given by its name; an unknown name is returned as it is. </summary>
		public string GetUnitName(string strEinheit)
		{
			Einheit einheit;
			if (Enum.TryParse<Einheit>(strEinheit, out einheit))
				return Unit.GetUnitName(einheit);
			return strEinheit;
		}

		/// <summary> The unit text of an Einheit. </summary>
		public string GetUnitName(Einheit einheit)
		{
			return Unit.GetUnitName(einheit);
		}

		/// <summary> The channel name written for a value that the driver adds itself (DilutionFactor, Fuel). </summary>
		public string GetChannelIdent(string strIdent)
		{
			return GetText("Channel." + strIdent + ".Text", strIdent);
		}

		/// <summary> The display name of a sensor given by its CellTypes name. </summary>
		public string GetSensorName(string strCellType)
		{
			return GetText("Sensor." + strCellType + ".Text", strCellType);
		}

		// The text of the key, or strDefault where the resources lack it.
		private static string GetText(string strKey, string strDefault)
		{
			string strText = Obbera.Base.Localize.GetText(s_rm, strKey);
			return strText == strKey ? strDefault : strText;
		}

		/// <summary> Reads a structure laid out as in the instrument's reply (sequential, packed as declared). </summary>
		public T ReadStruct<T>(byte[] data) where T : struct
		{
			// A shorter reply leaves the missing fields zero.
			byte[] buffer = new byte[Math.Max(data.Length, Marshal.SizeOf(typeof(T)))];
			Array.Copy(data, buffer, data.Length);
			GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}
		#endregion
	}
}

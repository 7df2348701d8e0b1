/*
 * Drives one measuring instrument over either a USB adapter (FTDIUSB) or a serial port, sending
 * every command through one ObberaProtokoll instance whose Transactor is chosen in Connect.
 * Connect checks an ident reply and only then sets the connected flag that the SimpleRead and
 * SimpleWrite helpers test before each exchange. Those helpers send an opcode byte plus arguments,
 * unwrap the reply with ExtractData and report a missing or malformed reply as a DeviceError.
 * Stored protocols are listed lazily by walking the device's two-level memory tree into the shared
 * Protocols list, and ReadProtocol downloads one of them in blocks of 100 records and renders it
 * as XML. Public members serialize device traffic by locking on the instance, and two block
 * counters scale the transport's progress events into whole-download percentages.
 */
namespace ElnoRex.Obbera312
{
	using System;
	using System.Threading;
	using System.IO;
	using System.Xml;
	using System.Globalization;
	using Obbera.Base.Communication;
	using Obbera.Base.Log;
	using System.Runtime.CompilerServices;

	public class Obbera312: Device
	{
		#region constructors

		/// <summary>
		/// Only stores settings and wires the protocol's Progress event; no port is opened until
		/// Connect. The progress counters start at block 0 of 1, the pair OnProgressProtokoll
		/// treats as "pass the percentage through unscaled".
		/// </summary>
		public Obbera312(int iPort)
		{
			m_iPort = iPort;
			m_bConnected = false;
			m_bDisposed = false;
			m_obberaProtokoll = new ObberaProtokoll();
			m_obberaProtokoll.Progress += new ProgressEventHandler(OnProgressProtokoll);
			m_rs232 = null;
			m_usb = null;
			m_AdditionalOnlineDigits = 0;
			m_iProgressBlock = 0;
			m_iProgressTotalBlocks = 1;
			m_protocols = new Protocols(this);
			m_bProtocolsLoaded = false;
		}

		#endregion constructors

		#region methods

		// private methods

		private void DumpBuffer(byte[] buffer)
		{
			// Connect dumps the ident reply before its own null check, so a null buffer must be
			// tolerated here. Output is two-digit hex per byte, each followed by a space, e.g.
			// 0x06, 0xA1 gives "Buffer 06 A1 ".
			if (buffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 999, "Buffer is null");
				return;
			}
			string str;
			str = "Buffer ";
			for (int i = 0; i < buffer.Length; i++)
			{
				str += buffer[i].ToString("X02") + " ";
			}
			OnLogMessage(LogType.DEVICECOMM, 999, str);
		}

		/// <summary>
		/// Sends the opcode as a one-byte frame and returns only the payload ExtractData unwraps; a
		/// null from TransceiveData counts as no response, a null from ExtractData as an invalid
		/// one, and in that case the raw frame is hex-dumped.
		/// </summary>
		private byte[] SimpleRead(OPCode312 opCode)
		{
			byte[] outBuffer, inBuffer;
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			// nur den Befehlsbuchstaben schicken, da
			// keine Parameter
			outBuffer = new byte[1];
			outBuffer[0] = (byte)opCode;
			inBuffer = m_obberaProtokoll.TransceiveData(outBuffer, 1);
			if (inBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 100, "SimpleRead. No response, OpCode " + opCode.ToString());
				ThrowError(DeviceError.DEVICE_NO_RESPONSE);
			}
			byte[] dataBuffer = m_obberaProtokoll.ExtractData(inBuffer);
			if (dataBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 100, "SimpleRead. Invalid response. OpCode " + opCode.ToString());
				DumpBuffer(inBuffer);
				ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
			}

			return(dataBuffer);
		}

		/// <summary>
		/// Same exchange as the one-argument overload but appends byDataExtra after the opcode, so
		/// two argument bytes make a three-byte frame; byDataExtra must not be null because its
		/// Length is read unguarded.
		/// </summary>
		private byte[] SimpleRead(OPCode312 opCode, byte[] byDataExtra)
		{
			byte[] outBuffer, inBuffer;
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			outBuffer = new byte[byDataExtra.Length + 1];
			outBuffer[0] = (byte)opCode;
			// Argument anhängen
			for(int i = 0; i < byDataExtra.Length; i++)
			{
				outBuffer[i + 1] = byDataExtra[i];
			}
			// obbera-Protokoll-Übertragung
			inBuffer = m_obberaProtokoll.TransceiveData(outBuffer, outBuffer.Length);
			if (inBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 100, "SimpleRead. No response, OpCode " + opCode.ToString());
				ThrowError(DeviceError.DEVICE_NO_RESPONSE);
			}
			byte[] dataBuffer = m_obberaProtokoll.ExtractData(inBuffer);
			if (dataBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 100, "SimpleRead. Invalid response. OpCode " + opCode.ToString());
				DumpBuffer(inBuffer);
				ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
			}

			return(dataBuffer);
		}

		/// <summary>
		/// Like SimpleRead with arguments, but a null byData sends the opcode alone; log codes 100
		/// and 101 tell a missing reply from one ExtractData rejects. Enumeration, attribute and
		/// configuration commands go through here, while the raw 0xC7 and 0xC9 requests bypass it.
		/// </summary>
		private byte[] SimpleWrite(OPCode312 opcode, byte[] byData)
		{
			byte[] outBuffer, inBuffer;
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			int iLen;
			iLen = 1;
			if (byData != null)
			{
				iLen += byData.Length;
			}
			outBuffer = new byte[iLen];
			outBuffer[0] = (byte)opcode;
			if (byData != null)
			{
				for(int i = 0; i < byData.Length; i++)
				{
					outBuffer[i + 1] = byData[i];
				}
			}
			// obbera-Protokoll-Übertragung
			inBuffer = m_obberaProtokoll.TransceiveData(outBuffer, outBuffer.Length);
			if (inBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 100, "SimpleWrite (1) " + opcode.ToString());
				ThrowError(DeviceError.DEVICE_NO_RESPONSE);
			}
			byte[] dataBuffer = m_obberaProtokoll.ExtractData(inBuffer);
			if (dataBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 101, "SimpleWrite (2) " + opcode.ToString());
				DumpBuffer(inBuffer);
				ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
			}
			return(dataBuffer);
		}

		/// <summary>
		/// Unpacks the timestamp: year offset from 1990 in bits 26-31, zero-based day of year in
		/// bits 17-25, hour in 12-16, minute in 6-11 and second in 0-5. The month is not stored; it
		/// is found by walking forward from January.
		/// </summary>
		private DateTime LongToDateTime(uint iLongDate)
		{
			uint iYear, iMonth, iDay, iHours, iMinutes, iSeconds;
			// JJJJJJMM MMMTTTTT tttmmmmm msssssss
			iYear   = ((iLongDate >> 26) & 0x003F) + 1990;
			iMonth  = 1;
			iDay	= ((iLongDate >> 17) & 0x01ff)+ 1;
			iHours   = ((iLongDate >> 12) & 0x001F);
			iMinutes = ((iLongDate >> 6) & 0x003F);
			iSeconds = ((iLongDate >> 0) & 0x003F);
			// Example in a leap year: day field 59 gives iDay 60; January's 31 days leave 29,
			// which fits February's 29, so the result is 29 February. A day field past the year's
			// last day reaches month 13, where DaysInMonth throws.
			while (true)
			{
				uint iMonthDays;
				iMonthDays = (uint)DateTime.DaysInMonth((int)iYear, (int)iMonth);
				if (iMonthDays >= iDay)
				{
					break;
				}
				iMonth++;
				iDay -= iMonthDays;
			}
			return new DateTime((int)iYear, (int)iMonth, (int)iDay, (int)iHours, (int)iMinutes, (int)iSeconds);
		}

		/// <summary>
		/// Inverse of LongToDateTime: DayOfYear minus one restores the zero-based day field and
		/// each part is added at the same bit position, so the 6-bit year covers 64 years from
		/// 1990. Fractions of a second are dropped.
		/// </summary>
		private uint DateTimeToLong(DateTime dateTime)
		{
			uint iReturn;
			iReturn = 0;
			// JJJJJJMM MMMTTTTT tttmmmmm msssssss
			iReturn += (uint)((dateTime.Year - 1990) << 26);
			iReturn += (uint)((dateTime.DayOfYear - 1) << 17);
			iReturn += (uint)(dateTime.Hour << 12);
			iReturn += (uint)(dateTime.Minute << 6);
			iReturn += (uint)(dateTime.Second);
			return iReturn;
		}

		/// <summary>
		/// Builds the list once per load cycle: m_bProtocolsLoaded short-circuits repeat calls
		/// until Connect or DeleteProtocol clears it. The enumeration starts from a six-byte key
		/// with every byte 0xFF, which the walk narrows to one item at a time.
		/// </summary>
		private void LoadProtocolInfo()
		{
			if (m_bProtocolsLoaded)
			{
				return;
			}
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			// wir übernehmen alle Ordner und Standorte
			m_protocols.Clear();
			byte[] b = new byte[6];
			for(int i = 0; i < b.Length; i++)
			{
				// alles auf ffff stellen
				b[i] = 255;
			}
			// ReadFolder calls ReadLocation for each location, so both tree levels are loaded
			// before the flag is set.
			ReadFolder(b);			
			m_bProtocolsLoaded = true;
		}
		
		/// <summary>
		/// MEM_ENUMNEW with the parent key returns an enumeration handle, MEM_ENUMNEXT with that
		/// handle yields two-byte item IDs until the first byte reads 0xFF, and MEM_ENUMDELETE
		/// releases the handle once the loop ends. Each ID replaces bytes 0 and 1 of a copy of the
		/// parent key.
		/// </summary>
		private void ReadFolder(byte[] byItemStart)
		{
			byte[] b, bb;
			// Standorte auflisten
			b = SimpleWrite(OPCode312.MEM_ENUMNEW, byItemStart);
			byte[] byItem = new byte[2];
			while(true)
			{
				byItem = SimpleWrite(OPCode312.MEM_ENUMNEXT, b);
				// weiter mit Standort
				if (byItem[0] == 0xff && byItem[0] == 0xff)
				{
					// Listing übverschritten
					break;
				}
				// ursrprüngliche Werte holen
				byte[] byItemStart3 = new byte[byItemStart.Length];
				// A fresh copy per item keeps byItemStart intact for the following iterations.
				for(int i = 0; i < byItemStart3.Length; i++)
				{
					byItemStart3[i] = byItemStart[i];
				}
				byItemStart3[0] = byItem[0];
				byItemStart3[1] = byItem[1];
				// Eigentliche Eigenschaften holen
				bb = SimpleWrite(OPCode312.MEM_GETATTR, byItemStart3);
				
				// In the MEM_GETATTR reply byte 8 holds the item kind; only kind 0x03 is treated
				// as a location, whose name runs from byte 21 to the end in code page 437 and
				// which is then enumerated in turn. Other kinds are skipped.
				if (bb[8] == 0x03)
				{
					// Standort OK
					byte[] byFolder = new byte[bb.Length - 21];
					for(int i = 0; i < byFolder.Length; i++)
					{
						byFolder[i] = bb[i + 21];
					}
					string strFolder = Codepage.CP437ToString(byFolder);
					OnLogMessage(LogType.DEVICECOMM, 110, "Location " + strFolder);
					ReadLocation(byItemStart3, strFolder);
				}
			}
			SimpleWrite(OPCode312.MEM_ENUMDELETE, b);			
		}
		
		/// <summary>
		/// Second level: child IDs go into bytes 2 and 3 of the location's key, so a full protocol
		/// key holds the location ID in bytes 0-1, the item ID in 2-3 and 0xFF in 4-5. Each item's
		/// attributes are read and, where present, its extra block is probed to derive a protocol
		/// type.
		/// </summary>
		private void ReadLocation(byte[] byItemStart, string strLocation)
		{
			byte[] b, bb;
			// Folder auflisten
			b = SimpleWrite(OPCode312.MEM_ENUMNEW, byItemStart);
			byte[] byItem = new byte[2];
			while(true)
			{
				byItem = SimpleWrite(OPCode312.MEM_ENUMNEXT, b);
				// weiter mit Standort
				if (byItem[0] == 0xff && byItem[0] == 0xff)
				{
					// Listing übverschritten
					break;
				}
				// ursrprüngliche Werte holen
				byte[] byItemStart3 = new byte[byItemStart.Length];
				for(int i = 0; i < byItemStart3.Length; i++)
				{
					byItemStart3[i] = byItemStart[i];
				}
				byItemStart3[2] = byItem[0];
				byItemStart3[3] = byItem[1];
				// Eigentliche Eigenschaften holen
				bb = SimpleWrite(OPCode312.MEM_GETATTR, byItemStart3);

				OnLogMessage(LogType.DEVICECOMM, 110, "MEM_GETATTR");
				DumpBuffer(bb);
				// Memory-Extra für diesen Wert
				int iExtraSize = BitConverter.ToInt16(bb, 33);
				OnLogMessage(LogType.DEVICECOMM, 110, "extra size " + iExtraSize.ToString());

				int iProtocolType = 0;
				// obbera312 und obbera308 unterscheiden
				if (iExtraSize > 0)
				{
					// Daten holen
					byte[] byRequest = new byte[1 + byItemStart3.Length];
					byRequest[0] = 0xC7;
					for(int i = 0; i < byItemStart3.Length; i++)
					{
						byRequest[i + 1] = byItemStart3[i];
					}
					byte[] byResponse = m_obberaProtokoll.TransceiveData(byRequest, byRequest.Length);
					if (byResponse == null)
					{
						ThrowError(DeviceError.DEVICE_NO_RESPONSE);
					}
					DumpBuffer(byResponse);
					// A first byte 0x06 is decoded through byte 23 (0, 1, 2 give 101, 121, 111)
					// and 0x07 through byte 3 (5 to 8 give 101, 121, 111, 131). Any other value
					// leaves iProtocolType at 0, as do items without extra data.
					switch(byResponse[0])
					{
						case 0x06: // Einpunktmessung (312)
							switch(byResponse[23])
							{
								case 0x00: iProtocolType = 101; break;	// Kleben
								case 0x01: iProtocolType = 121; break;	// Druck absolut
								case 0x02: iProtocolType = 111;break;	// KPa
							}
							break;
						case 0x07: // Zweipunktmessung (308)
							switch(byResponse[3])
							{
								case 0x05: iProtocolType = 101;break;	// Kleben
								case 0x06: iProtocolType = 121;break;	// Druck absolut
								case 0x07: iProtocolType = 111;break;	// KPa
								case 0x08: iProtocolType = 131;break;	// ΔP
							}
							break;
					}
				}
				// Kind 0x08 marks a stored protocol: start time from bytes 19-22, cycle in
				// milliseconds from 23-26, record count from 27-30. The end is the time of the
				// last record, e.g. cycle 1000 and 61 records end 60 seconds after the start.
				// ReadProtocol and DeleteProtocol expect protocol.ID to be such a byte key.
				if (bb[8] == 0x08)
				{
					DateTime t1 = LongToDateTime(BitConverter.ToUInt32(bb, 19));
					int iCycle = BitConverter.ToInt32(bb, 23);
					int iCnt = BitConverter.ToInt32(bb, 27);
					DateTime t2 = t1.AddMilliseconds((double)iCycle * (iCnt - 1));
					LocationDescr locDescr = new LocationDescr();
					locDescr.strFolder = "NOFOLDER";
					locDescr.strLocation = strLocation;
					m_protocols.Add(locDescr, t1, t2, DeviceType.Instrument312, 0, byItemStart3, iProtocolType, String.Empty);
				}
			}
			SimpleWrite(OPCode312.MEM_ENUMDELETE, b);			
		}
		
		// public methods

		public override void Connect()
		{
			// Starts from a closed state: Disconnect disposes any USB adapter, empties the list
			// and raises ConnectionChanged, and the progress pair is reset to 0 of 1 so the ident
			// exchange reports unscaled progress.
			Disconnect();
			
			m_iProgressBlock = 0;
			m_iProgressTotalBlocks = 1;

			OnLogMessage(LogType.DEVICECOMM, 110, "obbera 312 connection via port " + m_iPort.ToString());
			// Port 64 selects the USB adapter with block transfers enabled, and OpenSingle must
			// return 0; any other value is taken as a serial port number on the shared RS232
			// instance.
			if (m_iPort == 64)
			{
				m_usb = new FTDIUSB(false);
				m_usb.InitialTimeout = 1000;
				m_usb.ReceiveTimeout = 500;
				int iRet;
				iRet = m_usb.OpenSingle(13, 19200); 
				if (iRet != 0)
				{
					ThrowError(DeviceError.DEVICE_NO_CONNECTION);
				}
				OnLogMessage(LogType.DEVICECOMM, 110, "obbera 312 connection via obbera USB adapter");
				m_obberaProtokoll.Transactor = m_usb;
				m_obberaProtokoll.UseBlocks = true;
			}
			else
			{
				m_rs232 = RS232.Instance;
				m_rs232.InitialTimeout = 500;
				m_rs232.ReceiveTimeout = 500;
				m_rs232.Port = m_iPort;
				int iResult = m_rs232.Open();
				switch (iResult)
				{
					case RS232.NO_ERROR:
						// alles OK
						break;
					case RS232.INVALID_PORT:
						ThrowError(DeviceError.COMMLAYER_INVALID_PORT);
						break;
					case RS232.INVALID_BAUDRATE:
						ThrowError(DeviceError.COMMLAYER_INVALID_BAUDRATE);
						break;
				}
				
				m_obberaProtokoll.Transactor = m_rs232;
				OnLogMessage(LogType.DEVICECOMM, 110, "obbera 312 connection via RS232");
			}
			// Standard-Timer initialisieren
			m_obberaProtokoll.Transactor.InitialTimeout = 1000;
			byte[] inBuffer, byDataExtract;
			inBuffer = m_obberaProtokoll.TransceiveData(new byte[]{0x42}, 1);
			DumpBuffer(inBuffer);
			m_obberaProtokoll.Transactor.InitialTimeout = 3000;
			
			if (inBuffer == null)
			{
				OnLogMessage(LogType.DEVICECOMM, 111, "Connect: no ident");
				ThrowError(DeviceError.DEVICE_NO_CONNECTION);
			}
			byDataExtract = m_obberaProtokoll.ExtractData(inBuffer);
			if (byDataExtract == null)
			{
				ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
			}

			OnLogMessage(LogType.DEVICECOMM, 111, "ident");
			DumpBuffer(byDataExtract);
			// The ident payload needs at least four bytes because bytes 2-3 carry the instrument
			// type, which must equal DeviceType.Instrument312; any other type is reported as the
			// wrong device.
			if (byDataExtract.Length < 4)
			{
				OnLogMessage(LogType.DEVICECOMM, 113, "ident not long enough");
				ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
			}
			uint iInstType;
			iInstType = BitConverter.ToUInt16(byDataExtract, 2);
			if (iInstType != (uint)DeviceType.Instrument312)
			{
				OnLogMessage(LogType.DEVICECOMM, 112, "ident not correct");
				ThrowError(DeviceError.DEVICE_WRONG_DEVICE);
			}

			m_protocols.Clear();
			
			// m_bConnected is set only after all ident checks, and clearing m_bProtocolsLoaded
			// makes the next Protocols read enumerate memory afresh.
			m_bConnected = true;

			m_bProtocolsLoaded = false;
			
		}

		/// <summary>
		/// m_iPort is read only in Connect, so a new value takes effect at the next Connect.
		/// </summary>
		public int Port 
		{
			get 
			{
				return m_iPort;
			}
			set 
			{
				m_iPort = value;
			}
		}

		/// <summary>
		/// Disposes only the USB adapter; the serial object from RS232.Instance is left as is. The
		/// list and the connected flag are cleared before ConnectionChanged fires, so handlers see
		/// the disconnected state.
		/// </summary>
		public override void Disconnect()
		{
			if (m_usb != null)
			{
				m_usb.Dispose();
				m_usb = null;
			}
			m_protocols.Clear();
			m_bConnected = true;
			m_bConnected = false;
			OnConnectionChanged();
		}

		/// <summary>
		/// A completed READ_STATUS exchange is the proof of life; the payload is discarded and
		/// failures surface through SimpleRead's error reporting.
		/// </summary>
		public override void IsAlive()
		{
			lock(this)
			{
				SimpleRead(OPCode312.READ_STATUS);
			}
		}

		public override string Name 
		{
			get 
			{
				return "obbera 312-4";
			}
		}

		/// <summary>
		/// Goes through the DateTime setter, so the local clock is packed by DateTimeToLong and
		/// loses fractions of a second.
		/// </summary>
		public override void SynchronizeTime()
		{
			DateTime = DateTime.Now;
		}

		/// <summary>
		/// The getter relies on SimpleRead's connection check, while the setter checks before
		/// taking the lock; the clock travels as the four-byte packed value converted with
		/// BitConverter.
		/// </summary>
		public override DateTime DateTime
		{
			get 
			{
				byte[] byTime1;
				lock(this)
				{
					byTime1 = SimpleRead(OPCode312.GET_RTC);
					uint iLongTime = BitConverter.ToUInt32(byTime1, 0);
					return LongToDateTime(iLongTime);
				}
			}
			set 
			{
				if (!m_bConnected)
				{
					ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
				}
				lock(this)
				{
					uint iLongTime = DateTimeToLong(value);
					SimpleWrite(OPCode312.SET_RTC, BitConverter.GetBytes(iLongTime));
				}
			}
		}

		/// <summary>
		/// Bytes 2-5 of the INFO_FW reply read as an unsigned integer and zero-padded to eight
		/// digits, e.g. 12345 becomes "00012345"; FirmwareVersion reads bytes 0-1 of the same
		/// reply.
		/// </summary>
		public override string SerialNumber
		{
			get 
			{
				byte[] byVersions;
				lock(this)
				{
					byVersions = this.SimpleRead(OPCode312.INFO_FW);
					// die weiteren Bytes enthalten die Seriennummer
					uint iSerNo;
					iSerNo = BitConverter.ToUInt32(byVersions, 2);
					return iSerNo.ToString().PadLeft(8, '0');
				}
			}
		}

		/// <summary>
		/// Example: 300 free and 100 used units give 100 * 300 / 400 = 75 percent free.
		/// </summary>
		public float FreeMemory
		{
			get 
			{
				byte[] byResult;
				lock(this)
				{
					byResult = SimpleRead(OPCode312.MEM_AVAILSTORE);
					uint iFree, iUsed;
					iFree = BitConverter.ToUInt32(byResult, 0);
					iUsed = BitConverter.ToUInt32(byResult, 4);
					// The free part of the memory in percent. An empty answer (both zero) makes the
					// float division yield NaN instead of throwing.
					return (100.0f * iFree) / (iFree + iUsed);
				}
			}
		}

		/// <summary>
		/// MEM_FREESTORE is sent as a one-byte request and its reply payload is ignored.
		/// </summary>
		public void ClearMemory()
		{
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			lock(this)
			{
				SimpleRead(OPCode312.MEM_FREESTORE);
			}
		}

		/// <summary>
		/// The high byte is printed in decimal and the low byte as two hex digits, e.g. byte 1 = 3
		/// and byte 0 = 0x0A give "3.0A".
		/// </summary>
		public override string FirmwareVersion 
		{
			get 
			{
				byte[] byVersions;
				lock(this)
				{
					byVersions = this.SimpleRead(OPCode312.INFO_FW);
					// byVersions[0] => Low - Byte vom Revision-Wert
					// byVersions[1] => High - Byte vom Revision-Wert
					return String.Format("{0}.{1:X02}", byVersions[1], byVersions[0]);
				}
			}
		}

		/// <summary>
		/// m_bDisposed is set only after Disconnect returns, so a failing Disconnect leaves the
		/// object open to another Dispose attempt, while base.Dispose runs in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!m_bDisposed)
			{
				try
				{
					Disconnect();
					m_bDisposed = true;
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}

		#endregion methods

		#region members

		// private members

		private int m_iPort;

		private bool m_bDisposed;

		/// <summary>
		/// Gate for every device exchange; set at the end of a successful Connect and cleared by
		/// Disconnect.
		/// </summary>
		private bool m_bConnected;

		/// <summary>
		/// One instance for the object's life; Connect swaps its Transactor between USB and serial,
		/// and its Progress event is routed through OnProgressProtokoll.
		/// </summary>
		private ObberaProtokoll m_obberaProtokoll;

		private RS232 m_rs232;

		private FTDIUSB m_usb;

		/// <summary>
		/// Current block and block total of a multi-request download; the pair 0 and 1 means no
		/// download is running and progress passes through unscaled.
		/// </summary>
		private int m_iProgressBlock;

		private int m_iProgressTotalBlocks;

		/// <summary>
		/// Subtracted from each channel's decimal code in ReadOnlineValues before the code is
		/// interpreted.
		/// </summary>
		private int m_AdditionalOnlineDigits;

		private Protocols m_protocols;

		#endregion members

		#region events

		/// <summary>
		/// Example: a 250-record download has 3 blocks; during the first block request
		/// (m_iProgressBlock 1) a transport report of 50 percent becomes (100 * 1 + 50) / 3 = 50.
		/// Requests made before the first block, such as channel info, run with block 0 and are
		/// scaled down the same way.
		/// </summary>
		private void OnProgressProtokoll(object sender, ProgressEventArgs e)
		{
			// Baustelle ins Gesamtergebnis umrechnen
			if (m_iProgressBlock == 0 && m_iProgressTotalBlocks == 1)
			{
				// Bei Operationen wie Verbinden keine Block-Informationen nutzen
				OnProgress(this, e);
				return;
			}
			int iProzentgesamt;
			iProzentgesamt = (100 * m_iProgressBlock + e.Percent) / m_iProgressTotalBlocks;
			ProgressEventArgs e1;
			e1 = new ProgressEventArgs(iProzentgesamt);
			OnProgress(this, e1);
		}

		public event EventHandler ConnectionChanged;

		private void OnConnectionChanged()
		{
			// Raise the event by using the () operator.
			if (ConnectionChanged != null)
			{
				ConnectionChanged(this, EventArgs.Empty);
			}
		}

		#endregion events
		
		#region online

		public override bool HasOnlineOptions() 
		{
			return false;
		}

		public override bool IsOnlineReady()
		{
			return true;
		}

		public override int GetMinOnlineCycle()
		{
			return 1;
		}
		
		/// <summary>
		/// Reply layout: byte 0 is the channel count, then seven bytes per channel, with the
		/// decimal code at 7*i+3 and a float at 7*i+4; e.g. channel 1 uses byte 10 and bytes 11-14.
		/// </summary>
		public override string[] ReadOnlineValues()
		{
			byte[] inBuffer;
			lock(this)
			{
				inBuffer = SimpleRead(OPCode312.READ_ONLINE);
			}
			int iChannels = inBuffer[0];
			string[] sValues = new string[iChannels];
			for (int i = 0; i < iChannels; i++)
			{
				// die ersten sieben Bytes sind nur ein Display-Status
				float fWert = BitConverter.ToSingle(inBuffer, 7 * i + 4);
				// Anzahl Nachkommastellen
				int iNK = inBuffer[7 * i + 3];
				// das Format ist anders als bei den NT-Intrumenten
				// bei unserem Gerät wird 33 als 3 Nachkommastellen
				// interpretiert, benötigt wird aber o.1 (= 1), bzw, 0.31 (= 2)
				
				// Sonderbehandlung der offline/online Geräte
				iNK -= m_AdditionalOnlineDigits;
				// Example: code 254 with AdditionalOnlineDigits 0 stays above 128 and gives 256 -
				// 254 = 2 decimals (format F2); code 0 with AdditionalOnlineDigits 1 becomes -1,
				// wraps to 255 and gives 1 decimal.
				if (iNK < 0)
				{
					// die Minuszählung beginnt bei $ff angeblich (lt. Bedienungsanleitung bei Offline-Geräten)
					iNK += 256;
				}

				// Codes above 128 are negative exponents counted down from 256; codes 0 to 128
				// print as whole numbers, where Convert.ToInt32 rounds halves to even, so 2.5
				// prints as 2.
				if (iNK > 128)
				{
					// das Gerät zeigt negatives Inkrement (-1, -2, -3)
					// die Nachkommastellen sind aber anders
					// anstatt 0.3, 0.03, 0.003 muss 3, 0.3, 0.03 angezeigt werden
					iNK = 256 - iNK;
					// bei -1 bleibt alles wie bisher (= 1 Nachkommastellen)
					// bei -2 eine Nachkommastelle mehr (= 2 Nachkommastellen),
					// bei -3 zwei Nachkommestallen mehr (= 3) usw.
					sValues[i] = fWert.ToString("F" + iNK.ToString(), NumberFormatInfo.CurrentInfo);
				}
				else
				{
					// bei iNK = 0 muss ohne Besonderheiten (ganze Zahlen) angezeigt werden
					sValues[i] = System.Convert.ToInt32(fWert).ToString();
				}
			}
			return sValues;
		}
		
		/// <summary>
		/// Nothing to set up or tear down here: each ReadOnlineValues call performs its own
		/// READ_ONLINE exchange.
		/// </summary>
		public override void StartOnline()
		{
		}
		
		public override void StopOnline()
		{
		}
		
		public override int AdditionalOnlineDigits 
		{
			get
			{
				return m_AdditionalOnlineDigits;
			}
			set
			{
				m_AdditionalOnlineDigits = value;
			}
		}

		#endregion online
		
		#region Protocols
		public override Protocols Protocols
		{
			get
			{
				lock(this)
				{
					// Loads the list only while m_bProtocolsLoaded is false, that is on the first
					// read and after a protocol was deleted.
					LoadProtocolInfo();
					// Returns the shared list itself, which Connect, Disconnect and each reload
					// clear in place.
					return m_protocols;
				}
			}
		}
		
		private bool m_bProtocolsLoaded;
		/// <summary>
		/// Builds the XML from the MEM_GETATTR attributes, the optional 0xC7 extra block, one
		/// ChannelInfo element per channel and one M element per record, with the records fetched
		/// 100 at a time by raw 0xC9 requests. Type 131 protocols get one extra computed channel,
		/// and the finished XML is also passed to OnProtocol.
		/// </summary>
		public override string ReadProtocol(Protocol protocol)
		{
			lock(this)
			{
				byte[] byStorageKey = (byte[]) protocol.ID;
				string strReturn = String.Empty;
				bool bPressureProtocol = (protocol.Type == 131);
				StringWriter sw = new StringWriter();
				XmlTextWriter xml = new XmlTextWriter(sw);
				xml.Formatting = Formatting.Indented;
				xml.WriteStartDocument();
				xml.WriteStartElement("MeasProtocol");
				byte[] byItemReport;
				// "Couchdaten" holen
				byItemReport = SimpleWrite(OPCode312.MEM_GETATTR, byStorageKey);
				DumpBuffer(byItemReport);
				int iCycle = BitConverter.ToInt32(byItemReport, 23);
				int iCount = BitConverter.ToInt32(byItemReport, 27);
				// Same attribute offsets as ReadLocation uses: 19 start time, 23 cycle in ms, 27
				// record count, 31 channel count, 33 extra-block size.
				int iChCount = BitConverter.ToInt16(byItemReport, 31);
				DateTime t1 = LongToDateTime(BitConverter.ToUInt32(byItemReport, 19));
				// A count of 0 gives −cycle, so the end time lies before the start.
				DateTime t2 = t1.AddMilliseconds((double)iCycle * (iCount - 1));
				xml.WriteElementString("Instrument", "obbera 312-4");
				// SerialNumber and FirmwareVersion each run their own INFO_FW exchange; their
				// nested lock(this) does not block because Monitor locks are re-entrant on the
				// same thread.
				xml.WriteElementString("SerialNumber", SerialNumber);
				xml.WriteElementString("FirmwareVersion", FirmwareVersion);
				if (bPressureProtocol)
				{
					xml.WriteElementString("Channels", (iChCount + 1).ToString());
				}
				else
				{
					xml.WriteElementString("Channels", iChCount.ToString());
				}
				xml.WriteElementString("Values", iCount.ToString());
				xml.WriteElementString("Cycle", iCycle.ToString());
				xml.WriteElementString("StartTime", t1.ToString("G", DateTimeFormatInfo.InvariantInfo));
				xml.WriteElementString("EndTime",   t2.ToString("G", DateTimeFormatInfo.InvariantInfo));

				// prüfen, ob exra-Informationen vorhanden sind, evtl. ist das bereits ein echter Leckage-Wert
				int iExtraSize = BitConverter.ToInt16(byItemReport, 33);
				OnLogMessage(LogType.DEVICECOMM, 110,"extra size " + iExtraSize.ToString());			
				if (iExtraSize > 0)
				{
					byte[] byOpenCommand = new byte[1 + byStorageKey.Length];
					byOpenCommand[0] = (byte)0xC7;
					// Argument anhängen
					for(int i = 0; i < byStorageKey.Length; i++)
					{
						byOpenCommand[i + 1] = byStorageKey[i];
					}
					byte[] byOpen = m_obberaProtokoll.TransceiveData(byOpenCommand, byOpenCommand.Length);
					if (byOpen == null)
					{
						ThrowError(DeviceError.DEVICE_NO_RESPONSE);
					}
					// Only a reply starting with 0x06 is decoded. Times at offsets 3 and 7 arrive
					// in milliseconds and are truncated to whole seconds (2500 becomes 2),
					// pressures and volume are floats at 11, 15 and 19, and the timestamps at 25,
					// 29 and 33 use the packed date format.
					if (byOpen[0] == 0x06)
					{
						ushort iGasType = byOpen[24];

						uint iStabilisationTime;
						uint iMeasureTime;
						float fAbsolutePressure;
						float fReferencePressure;
						float fVolume;
						int iPressureDecimals;
						Einheit pressureUnitId;
						string strPressureUnit;
						Einheit pressureAbsUnitId;
						string strPressureAbsUnit;
						uint StartStab;
						uint StartMeas;
						uint StopMeas;
						float fPress1;
						float fPress2;
						float fPressDiff;
						float fTol;
						float fLeak;
					
						iStabilisationTime = BitConverter.ToUInt32(byOpen, 3) / 1000;
						iMeasureTime = BitConverter.ToUInt32(byOpen, 7) / 1000;

						fAbsolutePressure = BitConverter.ToSingle(byOpen, 11);
						fReferencePressure = BitConverter.ToSingle(byOpen, 15);
						fVolume = BitConverter.ToSingle(byOpen, 19);
					
						StartStab = BitConverter.ToUInt32(byOpen, 25);
						StartMeas = BitConverter.ToUInt32(byOpen, 29);
						StopMeas = BitConverter.ToUInt32(byOpen, 33);

						iPressureDecimals = byOpen[37];
						pressureUnitId = (Einheit) BitConverter.ToInt16(byOpen, 38);
						strPressureUnit = GetUnitName(pressureUnitId.ToString());
						
						pressureAbsUnitId = pressureUnitId;
						// The absolute-pressure unit copies the pressure unit, except that
						// Einheit.Pressure is replaced by mbar.
						if (pressureAbsUnitId == Einheit.Pressure)
						{
							pressureAbsUnitId = Einheit.mbar;
						}
						strPressureAbsUnit = GetUnitName(pressureAbsUnitId.ToString());
						
						fPress1 = BitConverter.ToSingle(byOpen, 40);
						fPress2 = BitConverter.ToSingle(byOpen, 44);
						fPressDiff = BitConverter.ToSingle(byOpen, 48);
						fTol = BitConverter.ToSingle(byOpen, 52);
						fLeak = BitConverter.ToSingle(byOpen, 56);
						// Gas codes 0 to 3 become the output codes 8, 4, 5 and 9; any other code
						// writes no GasType element.
						switch(iGasType)
						{
							case 0:
								xml.WriteElementString("GasType", "8");
								break;
							case 1:
								xml.WriteElementString("GasType", "4");
								break;
							case 2:
								xml.WriteElementString("GasType", "5");
								break;
							case 3:
								xml.WriteElementString("GasType", "9");
								break;
						}

						xml.WriteElementString("StabilizationTime", iStabilisationTime.ToString());
						xml.WriteElementString("MeasureTime", iMeasureTime.ToString());
						xml.WriteElementString("AbsolutePressure", fAbsolutePressure.ToString("F1", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("AbsolutePressureUnit", strPressureAbsUnit);
						xml.WriteElementString("ReferencePressure", fReferencePressure.ToString("F1", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("Volume", fVolume.ToString("F0", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("StartStab", LongToDateTime(StartStab).ToString("G", DateTimeFormatInfo.InvariantInfo));
						xml.WriteElementString("StartMeas", LongToDateTime(StartMeas).ToString("G", DateTimeFormatInfo.InvariantInfo));
						xml.WriteElementString("StopMeas", LongToDateTime(StopMeas).ToString("G", DateTimeFormatInfo.InvariantInfo));
						// Codes 253 to 255 map to 0.001, 0.01 and 0.1; every other code, 0 to 127
						// included, is written as precision 1.
						switch(iPressureDecimals)
						{
								// bei 253 .. 255 sind das ".1", ".01" bzw. .001"
								// bei 0 .. 127 sind das 1,2,3 
							case 255:
								xml.WriteElementString("PressurePrecision", "0.1");
								break;
							case 254:
								xml.WriteElementString("PressurePrecision", "0.01");
								break;
							case 253:
								xml.WriteElementString("PressurePrecision", "0.001");
								break;
							default:
								xml.WriteElementString("PressurePrecision", "1");
								break;
						}
						xml.WriteElementString("PressureUnit", strPressureUnit);
						xml.WriteElementString("Pressure1", fPress1.ToString("F3", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("Pressure2", fPress2.ToString("F3", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("PressureDiff", fPressDiff.ToString("F3", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("Tolerance", fTol.ToString("F2", NumberFormatInfo.InvariantInfo));
						xml.WriteElementString("LeakageRate", fLeak.ToString("F2", NumberFormatInfo.InvariantInfo));
					}
				}
				m_iProgressBlock = 0;
				// Example: 250 records give 250 / 100 + 1 = 3 blocks. byRequestInc holds one
				// decimal code per channel plus a slot at index iChCount for the computed channel
				// of type 131 protocols.
				m_iProgressTotalBlocks = iCount / 100 + 1;
				// gehe man davon aus, dass jeder Kanal eine andere Dezimalstellenzahl
				// haben kann, auch wenn Einheiten und Füherzeichen stets gleich sind
				// gerade für war die Dezimalstellenzahl nicht existent
				int[] byRequestInc = new int[iChCount + 1];
				// erstma alle Informationen holen
				for(int i = 0; i < iChCount; i++)
				{
					byte[] byChannelCommand = new byte[1 + byStorageKey.Length];
					// Argument anhängen
					byChannelCommand[0] = (byte)i;
					for(int j = 0; j < byStorageKey.Length; j++)
					{
						// das eigentliche Argument
						byChannelCommand[j + 1] = byStorageKey[j];
					}
					// MEM_GETPROTCHAN takes the channel index byte followed by the storage key;
					// the reply carries the resolution exponent in byte 5 and the unit as a 16-bit
					// value at offset 6.
					byte[] byChReq = SimpleWrite(OPCode312.MEM_GETPROTCHAN, byChannelCommand);
					DumpBuffer(byChReq);
					xml.WriteStartElement("ChannelInfo" + (i + 1).ToString());
					Einheit openUnit = (Einheit)BitConverter.ToInt16(byChReq, 6);
					string strUnit = GetUnitName(openUnit.ToString());
					xml.WriteElementString("Unit", strUnit);
					// Auflösung nullschreiben
					byRequestInc[i] = byChReq[5];
					int iRequestInc = byRequestInc[i];
					// The exponent byte is read as signed when above 128, so 0xFE becomes -2 and
					// Precision is 10^-2 = 0.01.
					if (iRequestInc > 128)
					{
						iRequestInc -= 256;
					}
					xml.WriteElementString("Precision", System.Math.Pow(10, iRequestInc).ToString(NumberFormatInfo.InvariantInfo));
					xml.WriteElementString("Name", String.Empty);
					xml.WriteEndElement();
				}
				// The computed channel reuses channel 0's unit and resolution, marks the unit with
				// a leading Δ and is numbered after the real channels.
				if (bPressureProtocol)
				{
					// für den Leckratenkanal
					byte[] byChannelCommand = new byte[1 + byStorageKey.Length];
					// Argument anhängen
					byChannelCommand[0] = (byte)0;
					for(int j = 0; j < byStorageKey.Length; j++)
					{
						// das eigentliche Argument
						byChannelCommand[j + 1] = byStorageKey[j];
					}
					byte[] byChReq = SimpleWrite(OPCode312.MEM_GETPROTCHAN, byChannelCommand);
					DumpBuffer(byChReq);
					xml.WriteStartElement("ChannelInfo" + (iChCount + 1).ToString());
					Einheit openUnit = (Einheit)BitConverter.ToInt16(byChReq, 6);
					string strUnit = GetUnitName(openUnit.ToString());
					char cDelta = '\u0394';
					xml.WriteElementString("Unit", cDelta + strUnit);
					// Auflösung nullschreiben
					byRequestInc[iChCount] = byChReq[5];
					int iRequestInc = byRequestInc[iChCount];
					if (iRequestInc > 128)
					{
						iRequestInc -= 256;
					}
					xml.WriteElementString("Precision", System.Math.Pow(10, iRequestInc).ToString(NumberFormatInfo.InvariantInfo));
					xml.WriteElementString("Name", String.Empty);
					xml.WriteEndElement();
				}
				// 100 Werte am Stück holen
				for(int i = 0; i < iCount;)
				{
					m_iProgressBlock++;
					int iElementsInThisRequest;
					// Anzahl Sätze in diesem Request bestimmen
					if ((iCount - i) > 100)
					{
						iElementsInThisRequest = 100;
					}
					else
					{
						iElementsInThisRequest = iCount - i;
					}
					uint lBegin;
					uint lLength;
					// Records are packed as four bytes per channel, so with 3 channels the second
					// block starts at 100 * 3 * 4 = 1200 and asks for up to 1200 bytes; begin and
					// length follow the 0xC9 byte little-endian, then the storage key.
					lBegin = (uint)(i * iChCount * 4);
					lLength = (uint)(iElementsInThisRequest * iChCount * 4);

					byte[] byPortionReq = new byte[1 + 8 + byStorageKey.Length];
					byPortionReq[0] = (byte)0xC9;
					byPortionReq[1] = (byte)((lBegin >> 0) & 0xFF);
					byPortionReq[2] = (byte)((lBegin >> 8) & 0xFF);
					byPortionReq[3] = (byte)((lBegin >> 16) & 0xFF);
					byPortionReq[4] = (byte)((lBegin >> 24) & 0xFF);
					byPortionReq[5] = (byte)((lLength >> 0) & 0xFF);
					byPortionReq[6] = (byte)((lLength >> 8) & 0xFF);
					byPortionReq[7] = (byte)((lLength >> 16) & 0xFF);
					byPortionReq[8] = (byte)((lLength >> 24) & 0xFF);
					// StorageKey
					for(int j = 0; j < byStorageKey.Length; j++)
					{
						byPortionReq[j + 1 + 8] = byStorageKey[j];
					}
					// 3 Wiederholungen erlaubt, sonst Fehler
					int iCounter = 0;
					byte[] byPortionResp = new byte[]{};
					while(true)
					{
						if (iCounter > 3)
						{
							ThrowError(DeviceError.DEVICE_INVALID_RESPONSE);
						}
						byPortionResp = m_obberaProtokoll.TransceiveData(byPortionReq, byPortionReq.Length);
						if (byPortionResp == null)
						{
							iCounter++; 
							continue;
						}
						if (byPortionResp.Length != lLength)
						{
							iCounter++;
							continue;
						}
						// ok, alles stimmt, raus hier
						break;
					} 
					for(int iElement = 0; iElement < iElementsInThisRequest; iElement++)
					{
						int iMessNr = i + iElement + 1;
						// Record times are computed, not read: zero-based record k lies k cycles
						// after t1.
						DateTime tMess = t1.AddMilliseconds((double)iCycle * (i + iElement));
						
						int iInc = 0;
						float fAltValue = 0f;
						
						xml.WriteStartElement("M" + iMessNr.ToString());
						xml.WriteElementString("Time", tMess.ToString("G", DateTimeFormatInfo.InvariantInfo));
						for(int iChannel = 0; iChannel < iChCount; iChannel++)
						{
							string strChannel = "Ch" + (iChannel + 1).ToString();
							int iOffset = iElement * iChCount * 4 + 4 * iChannel;
							try
							{
								// Each slot is decoded both as int and as float, and
								// ConvertValueToString chooses between them using the channel's
								// decimal code; an exception while reading one slot writes "-" for
								// that channel only.
								int iInt = BitConverter.ToInt32(byPortionResp, iOffset);
								float fFloat= BitConverter.ToSingle(byPortionResp, iOffset);
								// iInc and fAltValue carry a running alternating subtraction
								// across channels, so with two channels holding 10 and 14 they end
								// as 14 - 10 = 4, which the computed channel then reports.
								iInc = iInt - iInc;
								fAltValue = fFloat - fAltValue;
								xml.WriteElementString(strChannel, this.ConvertValueToString(fFloat, iInt, byRequestInc[iChannel], NumberFormatInfo.InvariantInfo));
							}
							catch
							{
								xml.WriteElementString(strChannel, "-");
							}
						}
						if (bPressureProtocol)
						{
							string strChannel = "Ch" + (iChCount + 1).ToString();
							try
							{
								xml.WriteElementString(strChannel, this.ConvertValueToString(fAltValue, iInc, byRequestInc[iChCount], NumberFormatInfo.InvariantInfo));
							}
							catch
							{
								xml.WriteElementString(strChannel, "-");
							}
						}
						xml.WriteEndElement();
					}
					i+= iElementsInThisRequest;
				}
				// Resetting to 0 of 1 returns later exchanges to unscaled progress.
				m_iProgressBlock = 0;
				m_iProgressTotalBlocks = 1;
				
				xml.WriteEndElement();
				xml.WriteEndDocument();
				xml.Close();
				strReturn = sw.ToString();
				sw.Close();
				// OnProtocol receives the location and time span stored in the list entry, not the
				// values just decoded from the attributes.
				OnProtocol(protocol.Location.strLocation, protocol.StartTime, protocol.EndTime, iChCount, protocol.Type, strReturn);
				return strReturn;
			}
		}
		
		
		/// <summary>
		/// Clearing m_bProtocolsLoaded makes the next Protocols read re-enumerate memory; until
		/// then m_protocols still holds the deleted entry.
		/// </summary>
		public override  void DeleteProtocol(Protocol protocol)
		{
			lock(this)
			{
				byte[] key = (byte[])protocol.ID;
				SimpleWrite(OPCode312.MEM_DELITEM, key);
				m_bProtocolsLoaded = false;
			}
		}
		
		#endregion Protocols

		#region printtext
		public override int GetPrintTextNumber()
		{
			return 4;
		}

		/// <summary>
		/// Reads one of four text lines with READ_EEP_ID; the argument bytes 0-3 stay zero and
		/// bytes 4-7 carry 24 + iLine and the fixed bytes 0x60, 0x19, 0x00. Any exception from the
		/// exchange or the conversion yields an empty string.
		/// </summary>
		public override string GetPrintText(int iLine)
		{
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			if (iLine < 0 || iLine >= 4)
			{
				ThrowError(DeviceError.INVALID_ARGUMENT);
			}
			lock(this)
			{
				try
				{
					byte[] byArguments = new byte[8];
					for(int i = 0; i < byArguments.Length; i++)
					{
						byArguments[i] = 0;
					}
					// erstmal auf dumm, der jeweils erste Parameter (4 Bytes)
					// müsste der Offset im ROM sein. Der zweite Parameter gibt an, wieviel
					// Bytes gelesen werden sollen. Bisher muss man schon 24 angeben,
					// bei weniger (z.B. 20) gibt es einen Übertragungsfehler
					byArguments[4] = (byte)(24 + iLine);
					byArguments[5] = 0x60;
					byArguments[6] = 0x19;
					byArguments[7] = 0x00;
					
					byte[] byTextBuffer = SimpleRead(OPCode312.READ_EEP_ID, byArguments);
					return Codepage.CP437ToString(byTextBuffer);
				}
				catch
				{}
				return String.Empty;
			}
		}
		
		public override void SetPrintText(int iLine, string strText)
		{
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			if (iLine < 0 || iLine >= 4)
			{
				ThrowError(DeviceError.INVALID_ARGUMENT);
			}
			byte[] byCp437 = Codepage.StringToCP437(strText);
			lock(this)
			{
				// Same 8-byte header as GetPrintText, followed by up to 24 text bytes; longer text
				// is cut, and unused text bytes and byte 32 stay zero. The copy indexes byCp437 by
				// character count, so it assumes one byte per character.
				byte[] byArguments = new byte[33];
				for(int i = 0; i < byArguments.Length; i++)
				{
					byArguments[i] = 0;
				}
				byArguments[4] = (byte)(24 + iLine);
				byArguments[5] = 0x60;
				byArguments[6] = 0x19;
				byArguments[7] = 0x00;
				int iLen = strText.Length;
				if (iLen > 24)
				{
					iLen = 24;
				}
				for(int i = 0; i < iLen; i++)
				{
					byArguments[i + 8] = byCp437[i];
				}
				SimpleWrite(OPCode312.WRITE_EEP_ID, byArguments);
			}
		}
		#endregion printtext
		
		#region LoggerPgm
		public override int GetNumberOfLoggerPgms()
		{
			// Das optionale Gerät DL0 hat nur ein Logger-Programm
			return 1;
		}

		/// <summary>
		/// The GET_PROG_CONFIG reply holds the record count at bytes 1-4 and the cycle in
		/// milliseconds at 5-8, turned into whole seconds by integer division (1500 ms gives 1).
		/// </summary>
		public override LoggerProgramme GetLoggerPgm(int iPgm)
		{
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			// Only program index 0 exists, matching GetNumberOfLoggerPgms.
			if (iPgm != 0)
			{
				ThrowError(DeviceError.INVALID_ARGUMENT);
			}
			
			OnLogMessage(LogType.DEVICECOMM, 110, "GET_PROG_CONFIG 1");
			
			// liest die Logger-Konfiguration aus
			LoggerProgramme loggerPgm = new LoggerProgramme();
			lock(this)
			{
				byte[] byResult = SimpleRead(OPCode312.GET_PROG_CONFIG);
				loggerPgm.iCounts = BitConverter.ToInt32(byResult, 1);
				loggerPgm.iCycle = BitConverter.ToInt32(byResult, 5) / 1000;
			}
			return loggerPgm;
		}
		
		public override void SetLoggerPgm(int iPgm, LoggerProgramme loggerPgm)
		{
			if (!m_bConnected)
			{
				ThrowError(DeviceError.DEVICE_NOT_CONNECTED);
			}
			if (iPgm != 0)
			{
				ThrowError(DeviceError.INVALID_ARGUMENT);
			}
			lock(this)
			{
				// schreibt die Logger-Konfiguration
				byte[] byParameter = new byte[9];
				// nur die Konfiguration wird jetzt geschrieben, es geht nicht direkt los
				byParameter[0] = 0x00;
				// Count and cycle follow byte 0 little-endian, the cycle in milliseconds, e.g. a
				// 60 s cycle becomes 60000 = 0xEA60 and is sent as 60 EA 00 00.
				int iCycle = loggerPgm.iCycle * 1000;
				int iCounter = loggerPgm.iCounts;
				byParameter[1] = (byte)((iCounter >> 0) & 0xFF);
				byParameter[2] = (byte)((iCounter >> 8) & 0xFF);
				byParameter[3] = (byte)((iCounter >> 16) & 0xFF);
				byParameter[4] = (byte)((iCounter >> 24) & 0xFF);
				byParameter[5] = (byte)((iCycle >> 0) & 0xFF);
				byParameter[6] = (byte)((iCycle >> 8) & 0xFF);
				byParameter[7] = (byte)((iCycle >> 16) & 0xFF);
				byParameter[8] = (byte)((iCycle >> 24) & 0xFF);
				SimpleWrite(OPCode312.SET_PROG_CONFIG, byParameter);
			}
		}
		#endregion LoggerPgm
	}
}

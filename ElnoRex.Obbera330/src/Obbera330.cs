/*
 * Drives a family of flue-gas measuring instruments over a framed byte protocol, through an
 * ObberaProtokoll object whose Transactor is a USB, IrDA, Bluetooth or serial link chosen in
 * Connect. Connect must run first: it identifies the device, puts it into slave mode and sets
 * bConnected, which nearly every other member checks before it sends commands. Most operations
 * build a command whose first byte is an opcode, often followed by a sub-code and an item ID, and
 * send it with TransceiveData. They unwrap the reply with ExtractData, or with the SimpleRead and
 * FullRead helpers, which turn a missing or malformed reply into a DeviceError. Locations,
 * folders, stored protocols, fuels, sensor calibration data, user views and online values are all
 * read and written this way. Unit names, ident names, ident infos, the device type and the
 * protocol list are cached in fields and reset by Disconnect, or invalidated by the operations
 * that change memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.Base.Communication;
using Obbera.Base.Log;
using ElnoRex.UnitConversion;
using Obbera.UI;
using Obbera.UI.Errors;
using Obbera.UI.Forms;

using ElnoRex;
using ElnoRex.Obbera330General;


namespace ElnoRex.Obbera330
{
	/// <summary>
	/// Device driver for the obbera 330, 335 and 340 instruments.
	/// </summary>
	public class Obbera330 : ElnoRex.Obbera330General.Obbera330General
	{
		/// <summary>
		/// Ident strings compared against the trimmed CP437 reply to OP_GET_IDENT in Connect and
		/// IsAlive; only the 330 and 340 values are compared there.
		/// </summary>
		const string m_strIdent330 = "T330";
		const string m_strIdent335 = "T335";
		const string m_strIdent340 = "T340";

		// raw command codes
		private const byte OP_SELECT_MEASPROG			= 0x02;
		private const byte OP_SET_BACKLIGHT				= 0x10;
		private const byte OP_SET_TOX_CUTOFF			= 0x17;
		private const byte OP_SET_SLAVE_MODE			= 0x20;
		private const byte OP_INIT_FLUEGAS_VALS			= 0x30;
		private const byte OP_SET_TIMEDATE				= 0x33;
		private const byte OP_SET_DATETIME_LOCK			= 0x3B;
		private const byte OP_GET_VERSION				= 0x40;
		private const byte OP_GET_IDENT					= 0x42;
		private const byte OP_GET_SHOWON				= 0x49;
		private const byte OP_GET_CODE					= 0x7E;
		private const byte OP_GET_COUNTRY_VERSION		= 0x8C;
		private const byte OP_GET_SLAVE_MODE			= 0x90;
		private const byte OP_GET_VIEW_UNITS			= 0xA4;
		/// <summary>
		/// Memory command; byte 1 selects the sub-operation. Seen in this class: 0x02 write a
		/// location, 0x03 list locations, 0x04 read a location descriptor, 0x05 create a location,
		/// 0x06 delete one, 0x07 list its logs, 0x08 log header, 0x09 log values, 0x0a channel
		/// headers, 0x0b log options or extra data, 0x0c delete a log, 0x0d delete everything,
		/// 0x10/0x11 read/write extra data, 0x20–0x25 folder operations.
		/// </summary>
		private const byte OP_MEMORY					= 0xA5;
		private const byte OP_GET_FLUEGAS_VALS			= 0xA7;
		private const byte OP_GET_THRESHOLDS			= 0xAD;
		private const byte OP_GET_FUEL_DESC				= 0xB0;
		private const byte OP_GET_STRING				= 0xB1;
		private const byte OP_GET_FUELUSER				= 0xB9;
		private const byte OP_GET_ACTCELLSHEADER_DATA	= 0xBB;
		private const byte OP_MEASPROGS					= 0xBC;
		private const byte OP_GET_FACTOR				= 0xBE;
		private const byte OP_CELL_BLOCK_ACCESS			= 0xD1;
		private const byte OP_GET_PARTICLE_DEVICE_STATE	= 0xD7;
		private const byte OP_SET_USERVIEW				= 0xF0;
		private const byte OP_SET_PRN_HEADLINES			= 0xF2;
		private const byte OP_SET_PRN_FOOTLINE			= 0xF3;
		private const byte OP_SET_FUELNAME				= 0xFA;
		private const byte OP_SET_COEFF					= 0xFB;

		private bool disposed;
		/// <summary>
		/// Set only by InitDevice and cleared by Disconnect; SimpleRead, FullRead and most public
		/// members refuse to talk to the device while it is false.
		/// </summary>
		private bool bConnected;
		/// <summary>
		/// Only the low byte is used, to select the transport in Connect (0 USB, 1 IrDA, 2
		/// Bluetooth, 3 serial port); higher bits are masked off there.
		/// </summary>
		private int m_iConnection;
		private ObberaProtokoll m_obberaProtokoll;
		private FTDIUSB usb;
		private RS232 m_rs232;
		private int m_iSerialPort;
		private Bluetooth m_bluetooth;
		private IrDA m_irda;
		private bool m_bStarted;
		/// <summary>
		/// Subtracted from the device-reported decimal count when online values are formatted, so a
		/// positive value shows fewer digits.
		/// </summary>
		private int m_AdditionalOnlineDigits;
		/// <summary>
		/// Cache filled by GetIdentInfo on first call and cleared by Disconnect.
		/// </summary>
		private IdentInfo[] m_IdentInfos;
		private CountryVersion m_countryVersion;
		/// <summary>
		/// Cache flag for m_protocols: LoadProtocolInfo returns early while it is true, and every
		/// call that changes stored locations or logs resets it so the next Protocols access
		/// reloads from the device.
		/// </summary>
		private bool m_bProtocolsLoaded;
		private Protocols m_protocols;
		/// <summary>
		/// Caches of unit-number and ident-number to display-text lookups, filled by GetUnitName330
		/// and GetIdentName330 to avoid repeated string requests.
		/// </summary>
		private FieldList m_fieldUnits;
		private FieldList m_fieldViewIdents;
		/// <summary>
		/// True for both the 335 and the 340 variants (Connect and InitDevice set it for both);
		/// m_bObbera340 alone tells the 340 apart.
		/// </summary>
		private bool m_bObbera335;
		private bool m_bObbera340;
		/// <summary>
		/// Held so InitDevice can report the pressure-probe option and StartOnline can read the
		/// chosen measurement configuration; null until CreateOnlineOptionsPanel is called.
		/// </summary>
		private OnlineOptionsPanel330 m_onlineOptionsPanel330;
		private MeasCfg m_measCfg;
		/// <summary>
		/// Set by RemoveLocationsInFolder when a requested location is the currently active one and
		/// therefore was not deleted; RemoveLocations turns it into an error after all other
		/// deletions are done.
		/// </summary>
		private bool m_bRemoveActualMeasurePlace;
		private DateTime m_dateTimeOnlineStarted;
		private int m_iSerialNumber;
		private System.Resources.ResourceManager m_rm;

		/// <summary>
		/// iConnection selects the transport (see m_iConnection); iSerialNumber 0 means accept the
		/// first USB instrument found, otherwise only the one with that numeric serial number.
		/// </summary>
		public Obbera330( int iConnection, bool bLogCommunication, int iSerialNumber )
		{
			Obbera330Family	= Obbera330Family.Undefined;
			m_iSerialNumber	= iSerialNumber;

			m_iConnection	= iConnection;
			m_obberaProtokoll= new ObberaProtokoll();
			// With logging on, every raw exchange is forwarded through OnTransceived to the log as
			// message type 940.
			if ( bLogCommunication == true )
			{
				m_obberaProtokoll.Transceived += new TransceiveEventHandler( OnTransceived );
				Bluetooth.LoggingEnabled = true;
			}
      
			usb				= null;
			m_rs232			= null;
			bConnected		= false;
			m_bObbera335		= false;
			m_AdditionalOnlineDigits = 0;
			m_bRemoveActualMeasurePlace	= false;

			m_countryVersion = 0;
			m_bProtocolsLoaded = false;
			m_protocols		= new Protocols( this );
			m_fieldUnits	= new FieldList();
			m_fieldViewIdents = new FieldList();

			m_onlineOptionsPanel330	= null;
			m_dateTimeOnlineStarted	= DateTime.Now;
			m_measCfg				= MeasCfg.Fluegas;
			m_deviceType330			= DeviceType330.Invalid;

			m_IdentInfos	= null;

			// Resource set used for localized texts such as load range names, error texts and the
			// StartOnline confirmation question.
			m_rm			= new System.Resources.ResourceManager("ElnoRex.Obbera330.InstrumentObbera330", GetType().Assembly);
		}

		/// <summary>
		/// Combined model check used throughout to choose the 8-byte item IDs, folders and extended
		/// record layouts of the larger variants instead of the 6-byte IDs of the base model.
		/// </summary>
		private bool IsObbera335or340
		{
			get
			{
				return m_bObbera335 || m_bObbera340;
			}
		}

		public override DeviceType DeviceType
		{
			get
			{
				return DeviceType.Obbera330;
			}
		}

		/// <summary>
		/// Opens the configured transport, probes the device with OP_GET_IDENT and, for a
		/// recognized ident, completes setup through InitDevice. Any failure is raised through
		/// ThrowError, so the caller sees an exception rather than a status.
		/// </summary>
		public override void Connect()
		{
			lock( this )
			{
				OnLogMessage( LogType.Standard, 100, "try to connect" );

				// Hier die Verbindung berücksichtigen
				Disconnect();

				int configMask = m_iConnection &0xff ;  // mask off baudrate code and ustring

				switch( configMask )
				{
					case 0:		// USB
					{
						usb = new FTDIUSB(false);
						usb.InitialTimeout = 2000;
						// Stays empty unless a listed serial number matches; an empty value after
						// both searches means no suitable device and raises CannotOpenComPort.
						string strSerialNumber = String.Empty;
              
						string[]	strSerialNumbers = null;
						int			i=0;

						// search for obbera 330 instrument
						strSerialNumbers = usb.GetSerialNumbers( 2, 921600 );
						if ( strSerialNumbers != null )
							for ( i=0; i<strSerialNumbers.Length; i++ )
							{
								try
								{
									// Serial numbers that are not plain integers make int.Parse
									// throw; the empty catch skips that entry, so with a nonzero
									// m_iSerialNumber only numeric matches count, while 0 takes
									// the first entry as is.
									if ( m_iSerialNumber == 0 || int.Parse( strSerialNumbers[i] ) == m_iSerialNumber )
									{
										strSerialNumber = strSerialNumbers[i];
										break;
									}
								}
								catch
								{
								}
							}
         
						// search for obbera 335 instrument
						// search for obbera 340 instrument
						if ( strSerialNumber == string.Empty )
						{
							strSerialNumbers = usb.GetSerialNumbers( 16, 921600 );
							if ( strSerialNumbers != null )
								for ( i=0; i<strSerialNumbers.Length; i++ )
								{
									try
									{
										if ( m_iSerialNumber == 0 || int.Parse( strSerialNumbers[i] ) == m_iSerialNumber )
										{
											strSerialNumber = strSerialNumbers[i];
											break;
										}
									}
									catch
									{
									}
								}
						}

						if ( strSerialNumber == string.Empty )
							ThrowError( DeviceError.CannotOpenComPort );

						int iError;
						iError = usb.OpenBySerialNumber( strSerialNumber );
						if ( iError != FTDIUSB.FT_OK )
							ThrowError( DeviceError.CannotOpenComPort );

						m_obberaProtokoll.Transactor = usb;
					}
					break;
					case 1:		// IrDA
					{
						m_irda = new IrDA();
						m_irda.InitialTimeout = 2000;
						// The IrDA open accepts any of the three advertised device names.
						if ( !m_irda.Open("OBBERA T330", "OBBERA T335", "OBBERA T340" ) )
							ThrowError( DeviceError.CannotOpenComPort );

						m_obberaProtokoll.Transactor	= m_irda;
						// Block transfer is switched off only for IrDA; the other transports keep
						// the protocol's default.
						m_obberaProtokoll.UseBlocks	= false;
					}
					break;
					case 2:		// Bluetooth
					{
						try
						{
							m_bluetooth = Bluetooth.Instance;
							// Bluetooth gets a 10 s initial timeout for connection setup but a 2 s
							// receive timeout for data.
							m_bluetooth.InitialTimeout = 10000;
							m_bluetooth.ReceiveTimeout = 2000;
						}
						catch
						{
							ThrowError( DeviceError.CannotOpenComPort );
						}

						OnLogMessage( LogType.Standard, 100, "open Bluetooth with BTManager.EXE (" + Bluetooth.ProcessId.ToString() + ")" );
						switch( m_bluetooth.Open( BluetoothInstrument.obbera_330 ) )
						{
						case BtConnectionResult.Success:
							break;
						case BtConnectionResult.Failed:
							OnLogMessage( LogType.Standard, 100, "Bluetooth open error" );
							ThrowError( DeviceError.CannotOpenComPort );
							break;
						// Treated as usable: only an explicit Failed result aborts the connection.
						case BtConnectionResult.ConnectedButNotPaired:
							OnLogMessage( LogType.Standard, 100, "Bluetooth already open" );
							break;
						}
						m_obberaProtokoll.Transactor = m_bluetooth;
						OnLogMessage( LogType.Standard, 100, "Bluetooth opened" );
					}
					break;
					case 3:		// serial port
					{
						m_rs232 = RS232.Instance;
						m_rs232.InitialTimeout	= 1000;
						m_rs232.ReceiveTimeout	= 200;
						m_rs232.Baudrate = 115200 ;
						m_rs232.Port = m_iSerialPort ;

						// Open result 1 means the port is blocked and 2 that the interface cannot
						// be opened; any other value is taken as success.
						switch( m_rs232.Open() )
						{
							case 1:
								ThrowError( DeviceError.ComPortBlocked );
								break;
							case 2:
								ThrowError( DeviceError.CannotOpenInterface );
								break;
						}

						m_obberaProtokoll.Transactor	= m_rs232;
					}
					break;
					default:
					{
						ThrowError( DeviceError.CannotOpenComPort );
					}
					break;
				}
          
				// nachsehen ob der Master schon routiert
				int initialTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
				m_obberaProtokoll.Transactor.InitialTimeout = m_rs232 != null ? 1000 : 100 ;
         
				byte[]		rBuffer = null;
				rBuffer = m_obberaProtokoll.TransceiveData( new byte[] { OP_GET_IDENT }, 1);
     
				DumpBuffer( rBuffer );

				m_obberaProtokoll.Transactor.InitialTimeout = initialTimeout;

				if ( rBuffer == null )
					ThrowError( DeviceError.TimedOut );

				// A reply that arrives but cannot be unwrapped gives InvalidResponse, while no
				// reply at all gives TimedOut.
				byte[] extractdata = m_obberaProtokoll.ExtractData( rBuffer );
				if ( extractdata == null )
					ThrowError( DeviceError.InvalidResponse );

				string identObbera = Codepage.CP437ToString( extractdata ).Trim();

				OnLogMessage( LogType.Standard, 100, "Device found " + identObbera );

				// Reset before the ident check so a reconnect to a different model does not keep a
				// stale 340 flag.
				m_bObbera340 = false;

				if ( identObbera == m_strIdent330 )
				{
					m_bObbera335 = false;
            
					// The base model is only accepted while its particle probe reports RESET,
					// UNDEF or STANDBY (UNDEF also results from no reply); any other state aborts
					// with InvalidParticleProbeState before InitDevice runs.
					switch( GetParticleDeviceStateSilent() )
					{
						case ParticleDevStates.RESET:
							break;
						case ParticleDevStates.UNDEF:
							break;
						case ParticleDevStates.STANDBY:
							break;
						default:
							ThrowError( DeviceError.InvalidParticleProbeState );
							break;
					}

					InitDevice();
				}
				else if ( identObbera == m_strIdent340 )
				{
					// The 340 sets both flags, so IsObbera335or340 is true for it.
					m_bObbera340= true;
					m_bObbera335= true;

					InitDevice();
				}
				else
				{
					// Any other ident, including the 335 string, ends here with NoResponse.
					ThrowError( DeviceError.NoResponse );
				}
			}
		}

		/// <summary>
		/// Queries the particle probe state without raising errors: a missing or unreadable reply
		/// yields ParticleDevStates.UNDEF, otherwise the first payload byte is cast to the enum.
		/// </summary>
		ParticleDevStates GetParticleDeviceStateSilent()
		{
			ParticleDevStates stateProbe	= ParticleDevStates.UNDEF;

			byte[]		rBuffer = m_obberaProtokoll.TransceiveData( new byte[] { OP_GET_PARTICLE_DEVICE_STATE, 0x00 }, 2 );
			if ( rBuffer != null )
			{
				byte[] extractData = m_obberaProtokoll.ExtractData( rBuffer );
         
				if ( extractData != null )
				{
					stateProbe = (ParticleDevStates)extractData[0];
				}
			}
			return stateProbe;
		}

		#region Properties

		public override int Connection
		{
			set { m_iConnection = value; }
			get { return m_iConnection; }
		}

		public override int SerialPort
		{
			set { m_iSerialPort = value; }
			get { return m_iSerialPort; }
		}
		#endregion

		/// <summary>
		/// Completes a connection: switches the device to slave mode, reads the country version,
		/// invalidates the protocol cache, marks the driver connected and derives the model flags.
		/// Called from Connect and again from IsAlive when the link answers but bConnected is
		/// false.
		/// </summary>
		private void InitDevice()
		{
			SetSlaveMode( true );

			byte[] rBuffer = m_obberaProtokoll.TransceiveData( new byte[1] { OP_GET_COUNTRY_VERSION }, 1 );

			if (rBuffer == null)
				ThrowError(DeviceError.TimedOut);

			byte[] extractdata  = m_obberaProtokoll.ExtractData( rBuffer );
			if ( extractdata == null )
				ThrowError(DeviceError.InvalidResponse);

			// The country version is the first 4 payload bytes read as a little-endian Int32; a
			// shorter reply would make BitConverter throw.
			m_countryVersion = (CountryVersion)BitConverter.ToInt32(extractdata,0);

			m_protocols.Clear();
			m_bProtocolsLoaded = false;

			// Must be set before DeviceType330 is read below, because that property uses
			// SimpleRead, which refuses to work while bConnected is false.
			bConnected = true;
			Obbera330Family = Obbera330Family.obbera330_2004;

			// Refines the 335 flag from the reported device type: only Obbera335 or Obbera340 keep
			// it true.
			DeviceType330 deviceType = DeviceType330;
			if ( deviceType == DeviceType330.Obbera335 || deviceType == DeviceType330.Obbera340 )
				m_bObbera335 = true;
			else
				m_bObbera335 = false;

			if ( m_bluetooth != null )
			{
				if ( m_bObbera340 == true )
					m_bluetooth.ProductID = ProductID.obbera340_RAPID;
				else
					m_bluetooth.ProductID = ProductID.obbera330_335;

				// Reading SerialNumber here sends a command to the device over the link just
				// opened.
				m_bluetooth.SerialNumber = SerialNumber;
			}

			if ( m_onlineOptionsPanel330 != null )
			{
				if ( IsObbera335or340 == true )
				{
					rBuffer = SimpleRead( OPCode330.GET_OPTION );
					// Bit 0x2 of the first option byte tells whether a pressure probe is fitted;
					// only the larger variants are asked, the base model always reports no probe.
					if ( (rBuffer[0] & 0x2) != 0 )
						m_onlineOptionsPanel330.HasPressureProbe = true;
					else
						m_onlineOptionsPanel330.HasPressureProbe = false;
				}
				else
				{
					m_onlineOptionsPanel330.HasPressureProbe = false;
				}
			}
		}

		/// <summary>
		/// Switches the device between slave mode (bSet true, remote control by this program) and
		/// master mode. It first asks the current mode with a 100 ms timeout and returns early when
		/// the device is already in the requested mode or gives no usable answer. Otherwise it
		/// sends OP_SET_SLAVE_MODE and, when entering slave mode, polls until the device confirms.
		/// </summary>
		private void SetSlaveMode( bool bSet )
		{
			if ( m_obberaProtokoll.Transactor == null )
				return ;

			try
			{
				int iTimeout = m_obberaProtokoll.Transactor.InitialTimeout ;
				m_obberaProtokoll.Transactor.InitialTimeout = 100;
				byte[] bySlaveMode = m_obberaProtokoll.TransceiveData(new byte[] { OP_GET_SLAVE_MODE }, 1);
				m_obberaProtokoll.Transactor.InitialTimeout = iTimeout ;

				if ( bySlaveMode == null )
					return;

				byte[] byData = m_obberaProtokoll.ExtractData( bySlaveMode );
				if ( byData == null )
					return;

				// Reply word 0x0001 means slave mode and 0x0000 master mode.
				int iCode = BitConverter.ToInt16( byData, 0 );
				if ( iCode == 0x0001 && bSet == true )
				{
					return;			// already in slave mode
				}
				if ( iCode == 0x0000 && bSet == false )
				{
					return;			// already in master mode
				}
			}
			catch
			{
				// Any exception during the mode query is reported as CannotOpenComPort.
				ThrowError(DeviceError.CannotOpenComPort);
			}

			byte[] NewSlaveMode = new byte[3];
			NewSlaveMode[ 0] = OP_SET_SLAVE_MODE;
			if ( bSet == true )
				NewSlaveMode[1] = (byte)1;
			else
				NewSlaveMode[1] = (byte)0;

			NewSlaveMode[2] = (byte)0;

			m_obberaProtokoll.TransceiveData( NewSlaveMode, NewSlaveMode.Length );

			// Leaving slave mode is not confirmed; only entering it is polled below.
			if ( bSet == false )
				return;
      
			// check for device state
			int nState		= 0;
			int nAddInfo0	= 0;
			int dError		= 0;
			// Polls up to 5 times, 100 ms apart, about half a second in total. Each reply must
			// have at least 8 bytes: mode word at 0, additional info at 2, device state Int32 at
			// 4. A missing or short reply ends the wait silently.
			for ( int i=0; i<5; i++ )
			{
				byte[] ModeState = m_obberaProtokoll.TransceiveData(new byte[] { OP_GET_SLAVE_MODE }, 1);
				if ( ModeState == null )
					return;

				byte[] byData = m_obberaProtokoll.ExtractData(ModeState);
				if ( byData == null )
					return;

				if ( byData.Length < 8 )
					return;

				nState		= BitConverter.ToInt16( byData, 0 );
				nAddInfo0	= BitConverter.ToInt16( byData, 2 );
				dError		= BitConverter.ToInt32( byData, 4 );

				OnLogMessage( LogType.Standard, 777, "Slave Mode State: wSlaveMode " + nState + " wAddInfo: " + nAddInfo0 + " dwDeviceState: " + dError );

				// The listed device-state codes abort with InvalidParticleProbeState regardless of
				// the mode word.
				switch(dError)
				{
					case 0x16:
					case 0x20:
					case 0x27:
						ThrowError( DeviceError.InvalidParticleProbeState );
						return;
				}
				if ( nState == 1 )
					return;

				// wait 100 msec for next test
				System.Threading.Thread.Sleep( 100 );
			}
			// Reached only when all five polls returned a mode other than 1.
			ThrowError( DeviceError.InvalidParticleProbeState );
		}

		/// <summary>
		/// Checks that the device still answers with a known ident; meant for periodic calls. It
		/// raises CannotOpenComPort when there is no transactor, the USB device is gone or the
		/// probe gets no reply, and NoResponse for an unknown ident. A device that answers while
		/// the driver is not connected is reinitialized.
		/// </summary>
		public override void IsAlive()
		{
			lock( this )
			{
				//May be the device was reconnected and try to call this function maybe from a timer.
				if ( m_obberaProtokoll.Transactor == null )
					ThrowError( DeviceError.CannotOpenComPort );

				if ( usb != null )
					if ( usb.IsAlive() == false )
						ThrowError( DeviceError.CannotOpenComPort );

				int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
				// A 100 ms initial timeout keeps the check fast; the previous timeout is restored
				// before any error is raised.
				m_obberaProtokoll.Transactor.InitialTimeout = 100;
				byte[]	buffer = m_obberaProtokoll.TransceiveData( new byte[] { OP_GET_IDENT }, 1);
				m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

				if ( buffer == null )
					ThrowError( DeviceError.CannotOpenComPort );

				byte[] extractdata = m_obberaProtokoll.ExtractData( buffer );
				if (extractdata == null)
					ThrowError( DeviceError.InvalidResponse );

				string identObbera = Codepage.CP437ToString(extractdata).Trim();
				if ( identObbera.Equals( m_strIdent330 ) == false && identObbera.Equals( m_strIdent340 ) == false )
					ThrowError( DeviceError.NoResponse );
				if ( bConnected != true )
					InitDevice();
			}
		}

		private void OnTransceived(object sender, TransceiveEventArgs e)
		{
			OnLogMessage( LogType.Standard, 940, e.Message );
		}

		/// <summary>
		/// Logs a buffer as space-separated two-digit hex bytes (for example {0x02, 0xAB} becomes
		/// "Buffer 02 AB "), or "Buffer is null" for null.
		/// </summary>
		private void DumpBuffer( byte[] buffer )
		{
			if ( buffer == null )
			{
				OnLogMessage( LogType.Standard, 999, "Buffer is null" );
				return ;
			}
			string strText = "Buffer ";
			for ( int i=0; i<buffer.Length; i++ )
			{
				strText += buffer[i].ToString("X02") + " ";
			}
			OnLogMessage( LogType.Standard, 999, strText );
		}

		#region Locations

		/// <summary>
		/// Write all given locations to the instrument
		/// </summary>
		/// <param name="locations">Array of locations to write. The Length of the array is the number of locations.</param>
		public override void LoadLocations(LocationDescr[] locations)
		{
			// Writes each location to the device. On the larger variants the location's folder is
			// found or created first, and a new location is then created in it. On the base model
			// a single create command carries the whole descriptor, followed by the fuel
			// assignment.
			lock( this )
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				OnLogMessage( LogType.Standard, 999, "LoadLocations start");

				// Die Länge des LocationNameArrays, die Anz. der Chars hinter dem letzten Zeichen
				// In der Dokumentation einheitlich mit 20 angegeben.
				int iMaxLenLocationName = 20;

				bool bHasAddress = true;
				DeviceType330 deviceType = DeviceType330;       
				// The 330-1 variants store no address, so name, road, ZIP and city are not written
				// for them.
				if ( deviceType == DeviceType330.Obbera330_1 || deviceType == DeviceType330.Obbera330_1_LL )
					bHasAddress = false;
				else
					bHasAddress = true;

				int iCollectionSize = 3;
				int iLocations			= locations.Length;
				for ( int i=0; i<iLocations; i++ )
				{
					if ( this.IsObbera335or340 == true )
					{
						iCollectionSize = 4;
						// Create-location command: 3 header bytes, the 8-byte folder item ID (4
						// words), then a 236-byte descriptor area, 247 bytes in all.
						byte[] byItemIDs = new byte[ 3 + 2 * iCollectionSize + 236 ];
						for ( int j=0; j<byItemIDs.Length; j++ )
						{
							byItemIDs[j] = 0;
						}
            
						byItemIDs[0] = OP_MEMORY;
						byItemIDs[1] = 0x05;
						byItemIDs[2] = 0x00;

						// Looks the folder up by number; if it is missing it is created and the
						// loop lists the folders again, so it only leaves through the break once
						// the device reports the folder.
						for ( ; ; )		// create the folder until it exists on the instrument
						{
							bool bFolderFound	= false;
							ArrayList folders	= GetAllFolders();
							for ( int f=0; f<folders.Count; f++ )
							{
								string strFolderNumber	= ((Folder)folders[f]).Nummer;
								string strFolderToFind	= locations[i].strFolder;
                
								// Both sides are cut to 20 characters and compared
								// case-insensitively, matching how the name is stored on creation.
								if ( strFolderNumber.Length > iMaxLenLocationName )
									strFolderNumber = strFolderNumber.Substring( 0, iMaxLenLocationName );
								if ( strFolderToFind.Length > iMaxLenLocationName )
									strFolderToFind	= strFolderToFind.Substring( 0, iMaxLenLocationName );

								if ( strFolderNumber.ToUpper() != strFolderToFind.ToUpper() )
									continue;

								byte[] byFolderItemID	= ((Folder)folders[f]).ItemID;

								for ( int j=0; j<2*iCollectionSize; j++ )
								{
									// The matched folder's item ID becomes the target of the
									// create-location command built in byItemIDs.
									byItemIDs[3+j] = byFolderItemID[j]; 
								}

								bFolderFound = true;
								break;
							}
							if ( bFolderFound == true )
								break;

							OnLogMessage( LogType.Standard, 999, "Anzahl Ordner " + folders.Count );
							// Creating a folder is refused once 100 folders exist.
							if ( folders.Count >= 100 )
								ThrowError( DeviceError.MaximumFolderFull );

							// pos is 3 + 8 + 18 = 29, where the folder name goes; the command is
							// pos + 44 = 73 bytes, with the name's 40 bytes plus terminator
							// fitting before the flag byte at pos + 42 = 71.
							int pos = 3 + 2*iCollectionSize + 18;
							byte[] byNewItem = new  byte[ pos + 44 ];
							for ( int j=0; j<byNewItem.Length; j++ )
								byNewItem[j] = 0;

							byNewItem[0] = OP_MEMORY;
							byNewItem[1] = 0x22;
							byNewItem[2] = 0x00;
							for ( int j=0; j<2*iCollectionSize; j++ )
							{
								// An all-0xFF item ID is passed in the create-folder command
								// instead of a real one.
								byNewItem[3+j] = 0xff; 
							}
							ConvertStringToByte( byNewItem, pos, iMaxLenLocationName, locations[i].strFolder.ToUpper() );
							byNewItem[ pos + 42 ] = 0xc0;

							// The first 8 payload bytes of the reply are the new folder's item ID,
							// used right below to write its extra data.
							byte[] byMemLocHeader = FullRead( byNewItem );

							// iBufferSize is 3 + 8 + 2 = 13: header, item ID and two spare bytes
							// before the extra-data block starts.
							int iBufferSize = 3 + 2 * iCollectionSize + 2;
							byte[] byData = new byte[ iBufferSize + 194 ];
							for ( int j=0; j<byData.Length; j++ )
							{
								byData[j] = 0;
							}

							byData[0] = OP_MEMORY;
							byData[1] = 0x25;
							byData[2] = 0x00;

							for ( int j=0; j<2 * iCollectionSize; j++ )
							{
								byData[3+j] = byMemLocHeader[j]; 
							}

							// The block holds a record with ident 0x06 at iBufferSize + 2, the
							// same ident GetAllFolders parses for the folder address. Name, road,
							// ZIP and city follow as UTF-16 at offsets 10, 52, 94 and 118, each
							// field taking 2 * max chars + 2 bytes.
							byData[iBufferSize]		= 0xc0;
							byData[iBufferSize+2]	= 0x06;		// Ident
							byData[iBufferSize+6]	= 0xa0;
							ConvertStringToByte( byData, iBufferSize+ 10, 20, locations[i].strName );
							ConvertStringToByte( byData, iBufferSize+ 52, 20, locations[i].strRoad );
							ConvertStringToByte( byData, iBufferSize+ 94, 10, locations[i].strZIP );
							ConvertStringToByte( byData, iBufferSize+118, 20, locations[i].strCity );
							byData[iBufferSize+162] = 0x07;
							byData[iBufferSize+166] = 0x18;
							// Fills 16 bytes with random uppercase letters; Next(25) yields 0–24,
							// so the letters range from 'A' to 'Y'.
							Random random = new Random();
							for ( int j=0; j<16; j++ )
							{
								byData[iBufferSize+170+j] = (byte)('A'+random.Next(25));
							}
							for ( int j=0; j<8; j++ )
							{
								byData[iBufferSize+186+j] = 0xff;
							}
							FullRead( byData );
						}

						// Messtelle erzeugen
						byte[] byItemID = new byte[3 + 2 * iCollectionSize];
						byItemID[0] = OP_MEMORY;
						byItemID[1] = 0x03;
						byItemID[2] = 0x00;
						for ( int j=0; j<2*iCollectionSize; j++ )
						{
							byItemID[j+3] = byItemIDs[j+3];
						}
      
						int iOldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
						// Listing may take long on a full memory, so a 120 s initial timeout is
						// used temporarily.
						m_obberaProtokoll.Transactor.InitialTimeout = 120000;
						byte[] byNewIdent = m_obberaProtokoll.TransceiveData( byItemID, byItemID.Length );
						m_obberaProtokoll.Transactor.InitialTimeout = iOldTimeout;
                    
						if ( byNewIdent == null )
							ThrowError( DeviceError.TimedOut );

						byte[] byNewIdentData = m_obberaProtokoll.ExtractData( byNewIdent );
						if ( byNewIdentData == null )
							ThrowError( DeviceError.InvalidResponse );

						short iError = BitConverter.ToInt16( byNewIdentData, 0 );
						// A folder that already holds 10 or more locations makes the whole call
						// fail with CartridgeFull; earlier locations of the array stay written.
						if ( iError >= 10 )
							ThrowError( DeviceError.CartridgeFull );

						// 13 = header (3) + item ID (8) + 2; the descriptor fields below are
						// placed relative to this.
						int iIndex		= 3 + 2 * iCollectionSize + 2;					//TMemHeader-Struktur

						// Location name as UTF-16 at descriptor offset 16, the same offset
						// GetAllLocationsInFolder reads it from.
						ConvertStringToByte( byItemIDs, iIndex + 16, iMaxLenLocationName, locations[i].strLocation.ToUpper().Trim() );
				
						if ( bHasAddress == true )
						{
						  ConvertStringToByte( byItemIDs, iIndex + 80, 20, locations[i].strName );
						  ConvertStringToByte( byItemIDs, iIndex + 122, 20, locations[i].strRoad );
						  ConvertStringToByte( byItemIDs, iIndex + 164, 10, locations[i].strZIP.ToUpper() );
						  ConvertStringToByte( byItemIDs, iIndex + 188, 20, locations[i].strCity );
						}
						  
						string strMyLocation = locations[i].strLocation.ToUpper().Trim();
						int iLocationMaxLen = strMyLocation.Length;
						if ( iLocationMaxLen > 20 )
						  iLocationMaxLen = 20;
						// Besides the UTF-16 copy, the first up to 20 characters are also written
						// as single bytes (low byte of each char) at descriptor offset 58.
						for ( int z=0; z<iLocationMaxLen; z++ )
						{
						  char cBuffer = strMyLocation[z];
						  byItemIDs[ iIndex + 58 + z] = (byte)cBuffer;
						}
						// The reply begins with the new location's 8-byte item ID, which
						// SetExtraDaten335 uses to write the flow data.
						byte[] responseBuffer = FullRead( byItemIDs );        
						SetExtraDaten335( iCollectionSize, locations[i], responseBuffer );
					}
					else
					{
						// Base-model create command: 3 header bytes, a 6-byte all-0xFF item ID,
						// then the descriptor starting at 9. Each field offset below is 9 more
						// than the descriptor offset used on the larger variants (16 → 25, 80 →
						// 89, 58 → 67).
						byte[] byData = new byte[ 245 ];
						for ( int j=0; j<byData.Length; j++ )
						{
							byData[j] = 0;
						}
						byData[0] = OP_MEMORY;
						byData[1] = 0x05;
						byData[2] = 0x00;
						byData[3] = 0xff;
						byData[4] = 0xff;
						byData[5] = 0xff;
						byData[6] = 0xff;
						byData[7] = 0xff;
						byData[8] = 0xff;
						ConvertStringToByte( byData, 25,      20, locations[i].strLocation.ToUpper().Trim());
						if ( bHasAddress == true )
						{
							ConvertStringToByte( byData, 89,  20, locations[i].strName );
							ConvertStringToByte( byData, 131, 20, locations[i].strRoad );
							ConvertStringToByte( byData, 173, 10, locations[i].strZIP.ToUpper() );
							ConvertStringToByte( byData, 197, 20, locations[i].strCity );
						}

						string strMyLocation = locations[i].strLocation.ToUpper().Trim();
						int iLocationMaxLen = strMyLocation.Length;
						if ( iLocationMaxLen > 20 )
							iLocationMaxLen = 20;
						for ( int z=0; z<iLocationMaxLen; z++ )
						{
							char cBuffer = strMyLocation[z];
							byData[67+z] = (byte)cBuffer;
						}

						OnLogMessage( LogType.Standard, 999, "LoadLocations 1");
						// The reply is passed to SetFuelAtLocation, which takes the new item ID
						// and the descriptor from it.
						byte[] rBuffer = m_obberaProtokoll.TransceiveData( byData, byData.Length );         
						OnLogMessage( LogType.Standard, 999, "LoadLocations 2");
						if ( rBuffer == null )
							ThrowError( DeviceError.InvalidResponse );

						SetFuelAtLocation( m_obberaProtokoll.ExtractData( rBuffer ), locations[i].Fuel );
					}
				}
			}
		}

		/// <summary>
		/// Maps a German fuel name, compared case-insensitively with and without umlauts, to the
		/// device's fuel number; null or an unknown name gives -1, which makes SetFuelAtLocation
		/// skip the fuel.
		/// </summary>
		private int GetFuelNumber( string strFuel )
		{
			if ( strFuel == null )
				return -1;

			switch( strFuel.ToUpperInvariant() )
			{
				case "ERDGAS": return 2;
				case "HEIZÖL": return 0;
				case "HEIZOEL": return 0;
				case "HEIZÖL EL": return 0;
				case "HEIZOEL EL": return 0;
				case "FLÜSSIGGAS": return 12;
				case "FLUESSIGGAS": return 12;
				case "HOLZ": return 13;
				case "PELLETS": return 14;
				case "BRIKETT": return 17;
				case "BRAUNKOHLE": return 6;
				case "STEINKOHLE": return 5;
				case "KOKEREIGAS": return 7;
				case "STADTGAS": return 12;
				default: return -1;
			}
		}

		/// <summary>
		/// Writes the fuel record into a base-model location just created. It copies the 6-byte
		/// item ID and 236-byte descriptor out of the create reply, appends extra-data records and
		/// sends the result with memory sub-code 0x02. Unknown fuel names return without sending
		/// anything.
		/// </summary>
		private void SetFuelAtLocation( byte[] byInput, string strFuelName )
		{
			bool bBioGas	= false;

			int fuelNumber = GetFuelNumber( strFuelName );
			if ( fuelNumber < 0 )
				return ;

			byte[] MemPlaceHeaderCommand = new byte[1] { OP_GET_VERSION };

			byte[] byMemHeader = m_obberaProtokoll.TransceiveData( MemPlaceHeaderCommand, MemPlaceHeaderCommand.Length );

			// Version reply bytes 7 and 6 decide whether an extra record is appended; either test
			// alone is enough.
			if ( byMemHeader[7] > 1 )
			{
				bBioGas = true;
			}

			if ( byMemHeader[6] >= 0x40 )
			{
				bBioGas = true;
			}

			byte[] byData = new byte[512];
			for ( int i=0; i<byData.Length; i++ )
			{
				byData[i] = 0;
			}

			byte[] byFuel = new byte[2];
			byFuel[0] = OP_GET_FUELUSER;
			byFuel[1] = (byte)(fuelNumber & 0xff);

			// Fuel user data for the chosen number; 8 bytes from its offset 4 go into the fuel
			// record below.
			byte[] byFuelData = m_obberaProtokoll.ExtractData( m_obberaProtokoll.TransceiveData( byFuel, byFuel.Length ) );

			byData[  0] = OP_MEMORY;
			byData[  1] = (byte)0x02;
			byData[  2] = (byte)0x00;
			// The input reply carries the item ID at 4..9 and the descriptor at 12..247; they land
			// at 3..8 and 9..244 of the write command.
			for (int i=0; i<6; i++)
			{
				byData[3+i] = byInput[4+i];
			}
			for (int i=0; i<236; i++)
			{
				byData[ 9+i] = byInput[12+i];
			}
			// Appended record layout: ident at +0, record length at +4, data from +8; here ident
			// 0x08 with length 20 spans bytes 245–264 and carries the fuel number at 253 and the
			// fuel data at 257.
			byData[ 245] = 0x08;
			byData[ 249] = 20;
      
			byData[ 253] = (byte)(fuelNumber & 0xff); // fuel id
			for (int i=0; i<8; i++)
			{
				byData[257+i] = byFuelData[4+i];
			}

			// Without the optional record 265 bytes are sent; with it a second record of ident
			// 0x15 and length 28 (bytes 265–292, 22 of them 0xFF) raises the length to 293.
			int iLen = 265;
			if ( bBioGas == true )
			{
				byData[ 265] = 0x15;
				byData[ 269] = 28;
				for (int i=0; i<22; i++)
					byData[271+i] = 0xff;
      
				iLen += 28;
			}
      
			m_obberaProtokoll.TransceiveData( byData, iLen );
		}

		/// <summary>
		/// Rewrites the flow-measurement extra data of one location on the larger variants. It
		/// reads the current extra data with sub-code 0x10 for the item ID in the first 2 *
		/// iCollectionSize bytes of byNew and patches record 128 in place with the values of
		/// location. The result is written back with sub-code 0x11.
		/// </summary>
		void SetExtraDaten335( int iCollectionSize, LocationDescr location, byte[] byNew )
		{
			OnLogMessage( LogType.Standard, 999, "Set ExtraData at location " + location.strLocation);
			DumpBuffer( byNew );

			byte[] byExtraData = new byte[ 3 + 2 * iCollectionSize ];
			byExtraData[0] = OP_MEMORY;
			byExtraData[1] = 0x10;
			byExtraData[2] = 0x00;
			for ( int j=0; j<2 * iCollectionSize; j++ )
			{
				byExtraData[j+3] = byNew[j];
			}
			byte[] byExtraData2 = FullRead( byExtraData );
      
			// Extra data starts with a 16-bit total length; records follow from offset 2, each
			// with a 16-bit ident at +0 and a 16-bit record length at +4. The loop advances by the
			// record length and stops on a negative ident or length.
			int iIndex = 2;
			int length = BitConverter.ToInt16( byExtraData2, 0 );

			while ( iIndex < length )
			{
				int iIdent   = BitConverter.ToInt16( byExtraData2, iIndex );
				int iLength  = BitConverter.ToInt16( byExtraData2, iIndex+4 );
				if ( iIdent<0 || iLength<0 )
					break;

				switch ( iIdent )
				{
					case 128:
						byte[]	byCrossDimA			= BitConverter.GetBytes( location.CrossDimA );
						byte[]	byCrossDimB			= BitConverter.GetBytes( location.CrossDimB );
						byte[]	byPitotFactor		= BitConverter.GetBytes( location.PitotFactor );
						byte[]	byOffsetFactor		= BitConverter.GetBytes( location.OffsetFactor );
						byte[]	byTempAmbAir		= BitConverter.GetBytes( location.TempAmbAir );
						byte[]	byHumAmbAir			= BitConverter.GetBytes( location.HumAmbAir );
						byte[]	byDewpAmbAir		= BitConverter.GetBytes( location.DewpAmbAir );
						byte[]	byAbsPressure		= BitConverter.GetBytes( location.AbsPressure );

						// Record 128 holds a 12-byte header and then 12-byte items with a 4-byte
						// item id at +0, a 4-byte value at +4 and a unit byte at +8; a record
						// length of 36 gives (36 - 12) / 12 = 2 items.
						int iItems = (iLength-12) / 12;
						for ( int j=0; j<iItems; j++ )
						{
							int		iExtraId			= BitConverter.ToInt32( byExtraData2, iIndex+12+12*j );
							// Items are matched by their id and their value and unit byte
							// overwritten with the location's float; other item ids stay
							// untouched.
							switch (iExtraId)
							{
								case 0x0000FF0A:		// Absolutdruck
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byAbsPressure[z];

									byExtraData2[iIndex+20+12*j] = 0x18;
									break;
								case 0x0000FF12:		//Pitot-Faktor
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byPitotFactor[z];

									byExtraData2[iIndex+20+12*j] = 0x00;
									break;
								case 0x0000FF13:		// Offset-Faktor
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byOffsetFactor[z];

									byExtraData2[iIndex+20+12*j] = 0x00;
									break;
								case 0x0000FF14:		// Umgebungstemperatur
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byTempAmbAir[z];

									byExtraData2[iIndex+20+12*j] = 0x01;
									break;
								case 0x0000FF15:		// Luftfeuchte
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byHumAmbAir[z];

									byExtraData2[iIndex+20+12*j] = 0x04;
									break;
								case 0x0000FF16:		// Taupunkt
									for ( int z=0; z<4; z++ )
										byExtraData2[iIndex+16+12*j+z] = byDewpAmbAir[z];

									byExtraData2[iIndex+20+12*j] = 0x01;
									break;
							}
						}
						int iCrossSectionType = 0x00;
						// Clears the first two items (24 bytes) before the cross-section items are
						// written there, so any value written into those two slots above is
						// replaced.
						for ( int j=0; j<6*4; j++ )
						{
							byExtraData2[iIndex+12+j] = 0x00;
						}
            
						// Values could only be written in user defined units 
						// else -> invalid parameter
						switch (location.CrossSectionType)
						{
							case 0:		// DIN-Normkanal
								iCrossSectionType				= 0xFF17;
								byExtraData2[iIndex+12]			= 0x17;
								byExtraData2[iIndex+13]			= 0xff;
								for ( int j=0; j<4; j++ )
									byExtraData2[iIndex+16+j] = byCrossDimA[j];
								byExtraData2[iIndex+20] = 0x40;
								byExtraData2[iIndex+22] = 0xfe;

								break;
							case 1:		// runder Querschnitt
								iCrossSectionType				= 0xFF18;
								byExtraData2[iIndex+12]			= 0x17;
								byExtraData2[iIndex+13]			= 0xff;
								for ( int j=0; j<4; j++ )
									byExtraData2[iIndex+16+j]	= byCrossDimA[j];
								byExtraData2[iIndex+20]			= 0x40;
								byExtraData2[iIndex+22]			= 0xfe;
				
								break;
							case 2:		// rechteckiger Querschnitt
								iCrossSectionType				= 0xFF19;
    
								byExtraData2[iIndex+12]			= 0x19;
								byExtraData2[iIndex+13]			= 0xff;
								for ( int j=0; j<4; j++ )
									byExtraData2[iIndex+16+j]	= byCrossDimA[j];
								byExtraData2[iIndex+20]			= 0x40;
								byExtraData2[iIndex+22]			= 0xfe;

								byExtraData2[iIndex+24]			= 0x18;
								byExtraData2[iIndex+25]			= 0xff;
								for ( int j=0; j<4; j++ )
									byExtraData2[iIndex+28+j]	= byCrossDimB[j];
								byExtraData2[iIndex+32]			= 0x40;
								byExtraData2[iIndex+34]			= 0xfe;
								break;
							case 3:		// Direktquerschnitt
								iCrossSectionType				= 0xFF1B;
								byExtraData2[iIndex+12] = 0x17;
								byExtraData2[iIndex+13] = 0xff;
								for ( int j=0; j<4; j++ )
									byExtraData2[iIndex+16+j] = byCrossDimA[j];
								byExtraData2[iIndex+20] = 0x40;
								byExtraData2[iIndex+22] = 0xfe;
								break;
						}
						// The chosen cross-section id also goes into the record header at +8,
						// which ReadFlowDataFromMeasPlace reads back through GetCrossSectionType.
						byte[] byHeaderExtraId = BitConverter.GetBytes( iCrossSectionType );
						for ( int j=0; j<4; j++ )
						{
							byExtraData2[iIndex+8+j] = byHeaderExtraId[j];
						}
						break;
				}
				// A zero record length would keep iIndex unchanged and repeat the same record.
				iIndex += iLength;
			}
			//Neue Länge der Zusatzdaten setzen
			length = BitConverter.ToInt16( byExtraData2, 0 );

			// Write command: 3 header bytes, item ID, 2 zero bytes, then the extra data from
			// offset 5 + 2 * iCollectionSize (13 for size 4), plus 10 trailing zero bytes.
			byte[] byExtraDataNew = new byte[5+2*iCollectionSize + length + 10];
			byExtraDataNew[0] = OP_MEMORY;   
			byExtraDataNew[1] = 0x11;
			byExtraDataNew[2] = 0x00;
			// Item-ID
			for ( int j=0; j<2*iCollectionSize; j++ )
				byExtraDataNew[j+3] = byNew[j];

			// extra data
			for ( int j=0; j<length; j++ )
				byExtraDataNew[j+5+2*iCollectionSize] = byExtraData2[j];

			OnLogMessage( LogType.Standard, 100, "before SetExtraLocation" + byExtraDataNew.Length );
			FullRead( byExtraDataNew );
			
			Console.WriteLine( byExtraDataNew.Length );
			OnLogMessage( LogType.Standard, 100, "after SetExtraLocation");
		}

		/// <summary>
		/// Read the maximum number of locations
		/// </summary>
		/// <returns>maximum number of locations</returns>
		public override int MaxAllowedLocations 
		{ 
			get
			{
				// Capacity limit by model: 200 for the base variants, 1000 for the larger ones,
				// and 400 for the rest, as 100 folders of 4 locations each.
				switch ( DeviceType330 )
				{
					case DeviceType330.Obbera330_1:
					case DeviceType330.Obbera330_2:
					case DeviceType330.Obbera330_1_LL:
						return 200;
					case DeviceType330.Obbera335:
					case DeviceType330.Obbera340:
						return 1000;
					default:
						return 100 * 4;		// 100 folders 4 locations
				}
			}
		}
		
		/// <summary>
		/// Returns every stored location. On the larger variants locations are collected folder by
		/// folder and each takes its address from its folder; otherwise a single unnamed list is
		/// read.
		/// </summary>
		public override LocationDescr[] GetAllLocations()
		{
			lock( this )
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				bool bHasAddress = true;
				DeviceType330 deviceType = DeviceType330;
				if ( deviceType == DeviceType330.Obbera330_1 || deviceType == DeviceType330.Obbera330_1_LL )
					bHasAddress = false;
				else
					bHasAddress = true;

				int iCollectionSize = 3;

				if ( IsObbera335or340 == true )
				{
					// read all locations of all folders
					ArrayList folderLocations = new ArrayList();
					int iLocationsAll	= 0;
					iCollectionSize		= 4;
					ArrayList folders	= GetAllFolders();
					for ( int f=0; f<folders.Count; f++ )
					{
						Folder folder	= (Folder)folders[f];
						LocationDescr[]	locations = GetAllLocationsInFolder( folder.Nummer, bHasAddress, folder.ItemID, iCollectionSize );
						for ( int l=0; l<locations.Length; l++ )
						{
							// On these variants the address belongs to the folder, so it
							// overwrites whatever GetAllLocationsInFolder read for each location.
							locations[l].strName	= folder.Name;
							locations[l].strRoad	= folder.Road;
							locations[l].strZIP		= folder.PLZ;
							locations[l].strCity	= folder.City;
						}
						folderLocations.Add( locations );
						iLocationsAll += locations.Length;
					}

					// Flattens the per-folder arrays in folder order into one array sized from the
					// running total.
					int iIndex = 0;
					LocationDescr[] location = new LocationDescr[iLocationsAll];
					for ( int i=0; i<folderLocations.Count; i++ )
					{    
						LocationDescr[] locations = (LocationDescr[])folderLocations[i];

						for ( int l=0; l<locations.Length; l++ )
						{         
							location[iIndex] = locations[l] ;
							iIndex++;
						}
					}

					OnLogMessage( LogType.Standard, 100, "ende GetAllLocations" );

					return location;
				}
				else
					return GetAllLocationsInFolder( string.Empty, bHasAddress, null, iCollectionSize );
			}
		}

		/// <summary>
		/// Reads all locations of one folder (itemID null means the base model's single list) and
		/// builds their descriptors. Flow data, names and address fields are read per location, and
		/// the location that matches the device's currently shown place is flagged as active.
		/// iCollectionSize is the item ID length in 16-bit words, 3 or 4.
		/// </summary>
		private LocationDescr[] GetAllLocationsInFolder( string strFolder, bool bHasAddress, byte[] itemID, int iCollectionSize )
		{
			LocationDescr[] tdescrlocation; 

			byte[] MemDescCommand = new byte[11];
			// OP_GET_SHOWON with these fixed parameters returns the currently active place; its
			// first 6 payload bytes are compared below with each location's item ID.
			MemDescCommand[ 0] = OP_GET_SHOWON;
			MemDescCommand[ 1] = 0x00;
			MemDescCommand[ 2] = 0x00;
			MemDescCommand[ 3] = 0xf0;
			MemDescCommand[ 4] = 0x01;
			MemDescCommand[ 5] = 0x00;
			MemDescCommand[ 6] = 0x00;
			MemDescCommand[ 7] = 0x06;
			MemDescCommand[ 8] = 0x00;
			MemDescCommand[ 9] = 0x00;
			MemDescCommand[10] = 0x00;

			byte[] MemDescynchro = m_obberaProtokoll.TransceiveData( MemDescCommand, MemDescCommand.Length );

			if ( MemDescynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[]	extractdata = m_obberaProtokoll.ExtractData( MemDescynchro );

			if ( extractdata == null )
				ThrowError( DeviceError.InvalidResponse );

			byte[] MemPlaceSelectCommand;
			if ( itemID == null )
			{
				MemPlaceSelectCommand		= new byte[2];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
			}
			else
			{
				MemPlaceSelectCommand		= new byte[3 + itemID.Length];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
				MemPlaceSelectCommand[ 2]	= 0x00;

				for ( int f=0; f<itemID.Length; f++ )
					MemPlaceSelectCommand[ 3 + f]	= itemID[ f];
			}

			int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
			// Listing the locations can be slow, so the initial timeout is raised to 60 s just for
			// this request.
			m_obberaProtokoll.Transactor.InitialTimeout = 60000;
			byte[] MemPlaceSelectynchro = m_obberaProtokoll.TransceiveData( MemPlaceSelectCommand, MemPlaceSelectCommand.Length );
			m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

			if ( MemPlaceSelectynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[]	extractdata2 = m_obberaProtokoll.ExtractData( MemPlaceSelectynchro );
			if ( extractdata2 == null )
				ThrowError( DeviceError.InvalidResponse );

			// Reply layout: a 16-bit count followed by count item IDs of 2 * iCollectionSize bytes
			// each.
			int iNumberOfLocations = BitConverter.ToInt16( extractdata2, 0 );

			tdescrlocation = new LocationDescr[iNumberOfLocations];

			for ( int i=0; i<iNumberOfLocations; i++ )
			{
				byte[] byItemID = new byte[3 + 2*iCollectionSize];
				byItemID[ 0] = OP_MEMORY;
				byItemID[ 1] = 0x04;
				byItemID[ 2] = 0x00;
				for ( int j=0; j<2*iCollectionSize; j++ )
					byItemID[j+3] = extractdata2[2 * iCollectionSize*i + 2 + j];

				byte[] byLocation = FullRead( byItemID );
				OnLogMessage( LogType.Standard, 999, "Länge TMemDesc " + byLocation.Length );
				OnLogMessage( LogType.Standard, 999, "bHasAddress " + bHasAddress );
				DumpBuffer(byLocation);
				// Read flow data
				tdescrlocation[ i] = ReadFlowDataFromMeasPlace( byItemID );
				tdescrlocation[ i].strFolder = strFolder ;
				// Descriptor layout: location name UTF-16 at 16, name at 80, road at 122, ZIP at
				// 164, city at 188.
				tdescrlocation[ i].strLocation = ConvertByteToString( byLocation, 16, 20 ).Trim();
				if ( bHasAddress == true )
				{
					tdescrlocation[i].strName	= ConvertByteToString( byLocation, 80, 20).Trim();
					tdescrlocation[i].strRoad	= ConvertByteToString( byLocation, 122, 20).Trim();
					tdescrlocation[i].strZIP	= ConvertByteToString( byLocation, 164, 10).Trim();
					tdescrlocation[i].strCity	= ConvertByteToString( byLocation, 188, 20).Trim();
				}
				else
				{
					tdescrlocation[i].strName	= string.Empty;
					tdescrlocation[i].strRoad	= string.Empty;
					tdescrlocation[i].strZIP	= string.Empty;
					tdescrlocation[i].strCity	= string.Empty;
				}
				bool bIsActive = true;
				// Only the first 6 ID bytes are compared, also when item IDs are 8 bytes long.
				for ( int j=0; j<6; j++ )
				{
					if ( byItemID[3+j] != extractdata[j] )
						bIsActive = false;
				}
				tdescrlocation[i].IsActiveMeasurePlace = bIsActive;
				OnLogMessage( LogType.Standard, 100, "ende Read location " + i );
			}
			return tdescrlocation;
		}

		/// <summary>
		/// Update the specified location on the instrument
		/// </summary>
		/// <param name="location">New Location Description</param>
		public override void ChangeLocation(LocationDescr location)
		{
			// Updates the stored location whose folder and name match location; a null argument is
			// ignored. On the larger variants every folder whose number matches (trimmed,
			// case-insensitive) is searched.
			if ( location == null )
			{
				return;
			}
			lock( this )
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				// Changing a location invalidates the protocol list, whose entries carry location
				// data.
				m_bProtocolsLoaded = false;

				int iCollectionSize = 3;
				if ( IsObbera335or340 == true )
				{
					iCollectionSize = 4;
					ArrayList folders	= GetAllFolders();
					for ( int f=0; f<folders.Count; f++ )
					{
						Folder folder	= (Folder)folders[f];
						if ( folder.Nummer.Trim().ToUpperInvariant() != location.strFolder.Trim().ToUpperInvariant() )
							continue;
						ChangeLocationsInFolder( location, folder.Nummer, folder.ItemID, iCollectionSize );
					}
				}
				else
				{
					ChangeLocationsInFolder( location, string.Empty, null, iCollectionSize );
				}
			}
		}

		/// <summary>
		/// Searches one folder's locations for the first one whose name matches
		/// location.strLocation, trimmed and case-insensitive. On the larger variants only the flow
		/// extra data is rewritten through SetExtraDaten335. On the base model the descriptor is
		/// sent back with new address fields and the name bytes.
		/// </summary>
		private void ChangeLocationsInFolder( LocationDescr location, string strFolder, byte[] itemID, int iCollectionSize )
		{
			//id einlesen
			byte[] MemPlaceSelectCommand;
			int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
			m_obberaProtokoll.Transactor.InitialTimeout = 60000;
			if ( itemID == null )
			{
				MemPlaceSelectCommand		= new byte[2];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
			}
			else
			{
				MemPlaceSelectCommand		= new byte[3 + itemID.Length];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
				MemPlaceSelectCommand[ 2]	= 0x00;
				for ( int f=0; f<itemID.Length; f++ )
					MemPlaceSelectCommand[ 3 + f]	= itemID[ f];
			}

			byte[] MemPlaceSelectynchro = m_obberaProtokoll.TransceiveData( MemPlaceSelectCommand, MemPlaceSelectCommand.Length );
			m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

			if ( MemPlaceSelectynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[] extractdata2 = m_obberaProtokoll.ExtractData( MemPlaceSelectynchro );
			if ( extractdata2 == null )
				ThrowError( DeviceError.InvalidResponse );
			DumpBuffer( extractdata2 );

			int iNumberOfLocations = BitConverter.ToInt16( extractdata2, 0 );
			for ( int i=0; i<iNumberOfLocations; i++ )
			{
				// Lets pending UI messages run between the per-location round trips, since this
				// method runs on the UI thread of a Windows Forms application.
				System.Windows.Forms.Application.DoEvents();
				byte[] byItemID = new byte[3 + 2 * iCollectionSize];
				byItemID[ 0] = OP_MEMORY;
				byItemID[ 1] = 0x04;
				byItemID[ 2] = 0x00;
				for ( int j=0; j<2*iCollectionSize; j++ )
					byItemID[j+3] = extractdata2[2 * iCollectionSize *i + 2 + j];

				byte[] byMemDesc = this.m_obberaProtokoll.TransceiveData( byItemID, byItemID.Length );
				if ( byMemDesc == null )
					ThrowError( DeviceError.TimedOut );

				byte[] byData3 = this.m_obberaProtokoll.ExtractData( byMemDesc );
				if ( byData3 == null )
					ThrowError( DeviceError.InvalidResponse );

				OnLogMessage( LogType.Standard, 108, "TMemDesc (before)");
				DumpBuffer( byData3 );
				string strMyLocation = ConvertByteToString( byData3, 16, 20 ).ToUpper();
				if ( strMyLocation.Trim().ToUpperInvariant() == location.strLocation.Trim().ToUpperInvariant() )
				{        
					OnLogMessage( LogType.Standard, 108, "Change location " + strFolder + "/" + strMyLocation + " " + byData3.Length );
					if ( IsObbera335or340 == true )
					{
						// SetExtraDaten335 expects the item ID at the start of its buffer, so the
						// ID is copied into a buffer of its own.
						byte[] byRest = new byte[2 * iCollectionSize];
						for ( int j=0; j<2*iCollectionSize; j++ )
							byRest[j] = extractdata2[2 * iCollectionSize * i + 2 + j];

						SetExtraDaten335( iCollectionSize, location, byRest );
					}
					else
					{
						// Write command layout: 3 header bytes, item ID, then the descriptor read
						// just before, so fields sit at iOffset plus their descriptor offset.
						int iOffset = 3 + 2 * iCollectionSize;
						byte[] newItems = new byte[iOffset + byData3.Length];
						for ( int j=0; j<newItems.Length; j++ )
						{
							newItems[j] = 0;
						}
						newItems[ 0] = OP_MEMORY;
						newItems[ 1] = 0x02;
						newItems[ 2] = 0x00;
						for ( int j=0; j<2*iCollectionSize; j++ )
							newItems[j + 3] = extractdata2[2*iCollectionSize*i + 2 + j];

						for ( int j=0; j<byData3.Length; j++ )
							newItems[j+iOffset] = byData3[j];

						ConvertStringToByte( newItems, iOffset + 80, 20, location.strName );
						ConvertStringToByte( newItems, iOffset + 122, 20, location.strRoad );
						ConvertStringToByte( newItems, iOffset + 164, 10, location.strZIP.ToUpper() );
						ConvertStringToByte( newItems, iOffset + 188, 20, location.strCity );					
					
						// The new location name is written only as single bytes at descriptor
						// offset 58; the UTF-16 name at offset 16 keeps the old text, which still
						// matches case-insensitively.
						string strNewLocation = location.strLocation.ToUpper();
						int iNewLocationLen = strNewLocation.Length;
						if ( iNewLocationLen > 20 )
							iNewLocationLen = 20;
						for ( int k=0; k<iNewLocationLen; k++ )
						{
							char cBuffer = strNewLocation[k];
							newItems[ iOffset+ 58 + k] = (byte)cBuffer;
						}
						OnLogMessage( LogType.Standard, 108, "Send (NewItem)" );
						DumpBuffer( newItems );
            
						byte[] retval = m_obberaProtokoll.TransceiveData( newItems, newItems.Length );
						DumpBuffer( retval );
						if ( retval == null )
							ThrowError( DeviceError.InvalidResponse );
					}
					// Stops after the first matching location in this folder.
					return;						
				}
			}
		}

		/// <summary>
		/// Remove all locations in the list.
		/// </summary>
		/// <param name="strLocations">List with locations to remove.</param>
		public override void RemoveLocations(string[] strLocations) 
		{
			// Deletes the named locations. An entry of the form folder\location matches only in
			// that folder, a plain name matches in any folder. The active location is never
			// deleted; if it was requested, RemovingAnyLocationsFailed is raised after the other
			// deletions are done.
			lock( this )
			{
				m_bRemoveActualMeasurePlace = false;
				if ( strLocations == null )
					return ;

				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				m_bProtocolsLoaded = false;

				int iCollectionSize = 3;
				if ( IsObbera335or340 == true )
				{
					iCollectionSize = 4;
					ArrayList folders	= GetAllFolders();
					for ( int f=0; f<folders.Count; f++ )
					{
						Folder folder	= (Folder)folders[f];
						RemoveLocationsInFolder( strLocations, folder.Nummer, folder.ItemID, iCollectionSize );
					}
				}
				else
					RemoveLocationsInFolder( strLocations, string.Empty, null, iCollectionSize );
			}
			if ( m_bRemoveActualMeasurePlace == true )
				ThrowError( DeviceError.RemovingAnyLocationsFailed );
		}

		/// <summary>
		/// Deletes every location of one folder that matches any entry in strLocations. It uses the
		/// same list-and-read sequence as GetAllLocationsInFolder and skips the location whose item
		/// ID equals the device's current place.
		/// </summary>
		private void RemoveLocationsInFolder( string[] strLocations, string strFolder, byte[] itemID, int iCollectionSize )
		{
			byte[] MemDescCommand = new byte[11];
			MemDescCommand[ 0] = OP_GET_SHOWON;
			MemDescCommand[ 1] = 0x00;
			MemDescCommand[ 2] = 0x00;
			MemDescCommand[ 3] = 0xf0;
			MemDescCommand[ 4] = 0x01;
			MemDescCommand[ 5] = 0x00;
			MemDescCommand[ 6] = 0x00;
			MemDescCommand[ 7] = 0x06;
			MemDescCommand[ 8] = 0x00;
			MemDescCommand[ 9] = 0x00;
			MemDescCommand[10] = 0x00;

			byte[] MemDescynchro = m_obberaProtokoll.TransceiveData( MemDescCommand, MemDescCommand.Length );
			if ( MemDescynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[] extractdata = m_obberaProtokoll.ExtractData( MemDescynchro );
			if ( extractdata == null )
				ThrowError( DeviceError.InvalidResponse );
      
			int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
			m_obberaProtokoll.Transactor.InitialTimeout = 60000;
			byte[] MemPlaceSelectCommand;
			if ( itemID == null )
			{
				MemPlaceSelectCommand		= new byte[2];		
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
			}
			else
			{
				MemPlaceSelectCommand		= new byte[3 + itemID.Length];		
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
				MemPlaceSelectCommand[ 2]	= 0x00;
				for ( int f=0; f<itemID.Length; f++ )
					MemPlaceSelectCommand[ 3 + f]	= itemID[ f];
			}

			byte[] MemPlaceSelectynchro = m_obberaProtokoll.TransceiveData( MemPlaceSelectCommand, MemPlaceSelectCommand.Length );

			m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

			if ( MemPlaceSelectynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[] extractdata2 = m_obberaProtokoll.ExtractData( MemPlaceSelectynchro );
			if ( extractdata2 == null )
				ThrowError( DeviceError.InvalidResponse );

			int iNumberOfLocations	= BitConverter.ToInt16( extractdata2, 0 );
			for ( int i=0; i<iNumberOfLocations; i++ )
			{
				System.Windows.Forms.Application.DoEvents();
				byte[] byItemID = new byte[3 + 2 * iCollectionSize];
				byItemID[ 0] = OP_MEMORY;
				byItemID[ 1] = 0x04;
				byItemID[ 2] = 0x00;
				for ( int j=0; j<2 * iCollectionSize; j++ )
					byItemID[j+3] = extractdata2[2 * iCollectionSize *i + 2 + j];

				byte[] byMemDesc = this.m_obberaProtokoll.TransceiveData( byItemID, byItemID.Length );

				if ( byMemDesc == null )
					ThrowError( DeviceError.TimedOut );

				byte[] byData3 = this.m_obberaProtokoll.ExtractData( byMemDesc );
				if ( byData3 == null )
					ThrowError( DeviceError.InvalidResponse );

				string strMyLocation = ConvertByteToString( byData3, 16, 20 ).ToUpper();
        
				for ( int j=0; j<strLocations.Length; j++ )
				{
					string strLocation	= strLocations[j];
					// Entries are split at the backslash; "F1\ROOM" compares the folder number
					// with "F1" and the location name with "ROOM", both upper-cased.
					string[] location2remove	= strLocation.Split(new char[] { '\\'});
					if ( location2remove.Length > 1 )
					{
						if ( location2remove[0].ToUpper() != strFolder.ToUpper() )
							continue;
						if ( location2remove[1].ToUpper() != strMyLocation.ToUpper() )
							continue;
					}
					else
					{
						if ( location2remove[0].ToUpper() != strMyLocation.ToUpper() )
							continue;
					}

					OnLogMessage( LogType.Standard, 108, "Remove location " + strLocations[j] + " " + strFolder + " " + strMyLocation );
        
					byte[] newItem		= new byte[3 + 2 * iCollectionSize];
					newItem[ 0]			= OP_MEMORY;
					newItem[ 1]			= 0x06;
					newItem[ 2]			= 0;
					DumpBuffer(extractdata2);
					for ( int l=0; l<2 * iCollectionSize; l++ )
						newItem[ l + 3]	= extractdata2[2 + 2 * iCollectionSize * i + l];

					bool bIsActive = true;
					for ( int l=0; l<6; l++ )
					{
						if ( newItem[3+l] != extractdata[l] )
							bIsActive = false;
					} 

					// The active place is only marked, not deleted; RemoveLocations turns the mark
					// into an error once all folders are done.
					if ( bIsActive == true )
					{
						m_bRemoveActualMeasurePlace = true;
					}
					else
					{
						// Sub-code 0x06 deletes the location with this item ID.
						byte[] byNewItem	= this.m_obberaProtokoll.TransceiveData( newItem, newItem.Length );
						DumpBuffer(byNewItem);
						if ( byNewItem == null )
							ThrowError( DeviceError.InvalidResponse );
					}
				}
			}
		}
		#endregion


		#region help functions
		/// <summary>
		/// Writes strText into byData as little-endian UTF-16 starting at iStart, cut to iMaxLen
		/// characters, followed by a two-byte zero terminator. "AB" at 10 fills bytes 10–13 with
		/// 'A',0,'B',0 and 14–15 with zeros, so a 20-character field takes 42 bytes. A null string
		/// writes only the terminator.
		/// </summary>
		private void ConvertStringToByte( byte[] byData, 
										  int iStart, 
										  int iMaxLen, 
										  string strText )
		{
			if ( strText == null )
			{
				byData[iStart]		= 0;
				byData[iStart+1]	= 0;
				return ;
			}

			int iLen				= strText.Length;
			if ( iLen > iMaxLen )
				iLen				= iMaxLen;

			for ( int i=0; i<iLen; i++ )
			{
				char cBuffer		= strText[i];
				UInt32 i32char		= Convert.ToUInt32(cBuffer);
				byData[iStart+2*i]	= (byte)(i32char & 0xff);
				byData[iStart+2*i+1]= (byte)((i32char >> 8) & 0xff);
			}
			try
			{
				// When the text fills the buffer to its end, writing the terminator goes past the
				// array; the exception is swallowed and the text is kept without terminator.
				byData[iStart+2*iLen]	= 0;
				byData[iStart+2*iLen+1]	= 0;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads up to iMaxLen little-endian UTF-16 characters from iStart, stopping at a zero
		/// character or at the end of the buffer. Exceptions are logged and the characters read so
		/// far are returned, so a short buffer gives a shortened string rather than an error.
		/// </summary>
		private string ConvertByteToString( byte[] byData, int iStart, int iMaxLen )
		{
			string result	= string.Empty;
			try
			{
				for ( int i=0; i<iMaxLen; i++ )
				{
					if ( iStart+2*i >= byData.Length )
						break;

					char cBuffer	= BitConverter.ToChar( byData, iStart+2*i );
					if( cBuffer == 0x00 )
						break;

					result += cBuffer;
				}
			}
			catch( Exception e )
			{
				OnLogMessage( LogType.Standard, 888, "ConvertByteToString error " + e.Message );
			}
			return result;
		}
		#endregion
		#region Characteristic

		/// <summary>
		/// Read or set date lock attribute: if DateTimeLock is false, the device allows changing the date time if a location is removed.
		/// </summary>
		public override bool DateTimeLock
		{
			// Sends the lock flag as one byte (1 or 0); only a missing reply is treated as an
			// error, the reply content is not checked.
			set
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				byte[] DateTimeLockCommand	= new byte[2];
				DateTimeLockCommand[0]		= OP_SET_DATETIME_LOCK;
				if ( value == true )
					DateTimeLockCommand[1]	= 0x01;
				else
					DateTimeLockCommand[1]	= 0x00;

				byte[] DateTimeLockCommand_ynchro = m_obberaProtokoll.TransceiveData(DateTimeLockCommand, DateTimeLockCommand.Length);

				if ( DateTimeLockCommand_ynchro == null )
					ThrowError( DeviceError.TimedOut );
			}
			get
			{			
				// Any nonzero first byte counts as locked.
				byte[] extractdata2 = SimpleRead( OPCode330.GET_DATETIME_LOCK );
				if ( extractdata2[0] == 0x00 )
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Read the serial number of the instrument.
		/// </summary>
		public override string SerialNumber
		{
			get
			{
				byte[]	extractdata = SimpleRead( OPCode330.GET_SERIALNUMBER );
				// The serial number is the payload's first 4 bytes as a little-endian Int32,
				// formatted by FormatSerialNumber.
				int     serial      = BitConverter.ToInt32(extractdata, 0);    
				return FormatSerialNumber(serial);
			}
		}

		public override CountryVersion CountryVersion
		{
			get
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				// Returns the value read once in InitDevice; the device is not asked again.
				return m_countryVersion;
			}
		}

		/// <summary>
		/// Name of the instrument
		/// </summary>
		public override string Name
		{
			get
			{
				// Display name by model; an unrecognized or invalid type falls back to the generic
				// name.
				switch ( DeviceType330 )
				{
					case DeviceType330.Obbera330_1: return "obbera 330-1";
					case DeviceType330.Obbera330_2: return "obbera 330-2";
					case DeviceType330.Obbera330_3: return "obbera 330-3";
					case DeviceType330.Obbera335: return "obbera 335";
					case DeviceType330.Obbera330_1_LL: return "obbera 330-1 LL";
					case DeviceType330.Obbera330_2_LL: return "obbera 330-2 LL";
					case DeviceType330.Obbera340: return "obbera 340";
				}
				return "obbera 330";
			}
		}

		/// <summary>
		/// Order number of the instrument
		/// </summary>
		public override string OrderNumber
		{
			get
			{
				// Order number by model, or a placeholder for an unrecognized type.
				switch ( DeviceType330 )
				{
					case DeviceType330.Obbera330_1: return "0632 3301";
					case DeviceType330.Obbera330_2: return "0632 3302";
					case DeviceType330.Obbera330_3: return "0632 3303";
					case DeviceType330.Obbera335: return "0632 3350";
					case DeviceType330.Obbera330_1_LL: return "0632 3304";
					case DeviceType330.Obbera330_2_LL: return "0632 3305";
					case DeviceType330.Obbera340: return "0632 3340";
				}
				return "???? ????";
			}
		}

		private DeviceType330 m_deviceType330 = DeviceType330.Invalid;

		/// <summary>
		/// Model of the connected device, determined once and cached in m_deviceType330 until
		/// Disconnect resets it. The 340 flag from Connect decides without a query; otherwise
		/// GET_DEVICETYPE must return exactly one byte, codes 1–6 mapping to the listed variants.
		/// </summary>
		private DeviceType330 DeviceType330
		{
			get
			{
				if ( m_deviceType330 == DeviceType330.Invalid )
				{
					if ( m_bObbera340 == true )
					{
						m_deviceType330 = DeviceType330.Obbera340;
					}
					else
					{
						byte[] byDeviceType	= SimpleRead( OPCode330.GET_DEVICETYPE );
						if ( byDeviceType == null )
							ThrowError( DeviceError.InvalidResponse );
						if ( byDeviceType.Length != 1 )
							ThrowError( DeviceError.InvalidResponse );

						switch( byDeviceType[0] )
						{
							case 0x01: m_deviceType330 = DeviceType330.Obbera330_1;    break;
							case 0x02: m_deviceType330 = DeviceType330.Obbera330_2;    break;
							case 0x03: m_deviceType330 = DeviceType330.Obbera330_3;    break;
							case 0x04: m_deviceType330 = DeviceType330.Obbera335;      break;
							case 0x05: m_deviceType330 = DeviceType330.Obbera330_1_LL; break;
							case 0x06: m_deviceType330 = DeviceType330.Obbera330_2_LL; break;
							// An unknown code leaves the cache Invalid, so the next access asks
							// the device again.
							default:
								break;
						}
					}
				}
				return m_deviceType330;
			}
		}

		/// <summary>
		/// Read or change location
		/// </summary>
		public override string ActualLocation
		{
			get
			{
				// A fixed value; the setter ignores its argument.
				return "Online";
			}
			set
			{
			}
		}

		public override void SynchronizeTime()
		{
			// Uses the DateTime setter, which adds one second and range-checks the year.
			DateTime = DateTime.Now;
		}

		/// <summary>
		/// Delete all locations and protocols on the device
		/// </summary>
		public override void DeleteMemory() 
		{			
			// Deletes all locations and protocols with memory sub-code 0x0d and invalidates the
			// cached protocol list; only a missing reply is treated as an error.
			lock( this )
			{
				//May be th device was reconnected and try to call this function maybe from a timer.
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				m_bProtocolsLoaded = false;

				byte[] deletememoryCommand = new byte[2];
				deletememoryCommand[0] = OP_MEMORY;
				deletememoryCommand[1] = (byte)0x0d;

				byte[] deletememoryCommand_ynchro = m_obberaProtokoll.TransceiveData( deletememoryCommand, 2);

				if ( deletememoryCommand_ynchro == null )
					ThrowError( DeviceError.TimedOut );
			}
		}

		/// <summary>
		/// Lists the folders of the larger variants with their numbers, addresses and item IDs; the
		/// base model has no folders and gets an empty list. The list call returns a 16-bit count
		/// and 8-byte folder IDs. Each folder's descriptor and extra data are then read separately,
		/// and a folder whose reads fail is logged and left out instead of aborting.
		/// </summary>
		private ArrayList GetAllFolders()
		{
			ArrayList folders		= new ArrayList();
			if ( IsObbera335or340 == true )
			{
			  // 335 only
			  short iCollectionSize	= 4;
			  byte[] byCommand		= new byte[3 + 2 * iCollectionSize];
			  byCommand[0]			= OP_MEMORY;
			  byCommand[1]			= 0x20;
			  byCommand[2]			= 0;
			  for ( int i=0; i<2*iCollectionSize; i++ )
				byCommand[3+i]		= 0xff;
 
			  byte[] byData			= FullRead( byCommand );
			  int    iFolderCount	= 0;
			  try
			  {
				  // If the reply is too short for a count, the count stays 0 and an empty list is
				  // returned.
				  iFolderCount		= BitConverter.ToInt16( byData, 0 );
			  }
			  catch
			  {
			  }
 
			  for ( int i=0; i<iFolderCount; i++ )
			  {
				try
				{
					Folder aFolder	= new Folder();
					aFolder.Name	= string.Empty;
					aFolder.Road	= string.Empty;
					aFolder.PLZ		= string.Empty;
					aFolder.City	= string.Empty;

					byte[] byExtraData	= new byte[3 + 2 * iCollectionSize];
					byExtraData[0]		= OP_MEMORY;
					byExtraData[1]		= 0x21;
					byExtraData[2]		= 0;
					for ( int j=0; j<2*iCollectionSize; j++ )
					{
						byExtraData[j+3]	= byData[2 + i * 2 * iCollectionSize + j];
					}
					byte[] byExtraData2 = FullRead( byExtraData );
					// Folder descriptor (sub-code 0x21): the folder number is the UTF-16 text at
					// offset 16, the same layout as a location's name.
					aFolder.Nummer = ConvertByteToString( byExtraData2, 16, 20 ).Trim();

					// Sub-code 0x24 reads the folder's extra data, parsed as length-prefixed
					// records like SetExtraDaten335 does.
					byExtraData[1]		= 0x24;
					byte[] byExtraData3 = FullRead( byExtraData );
					DumpBuffer( byExtraData3 );

					int iIndex			= 2;
					int iLength			= BitConverter.ToInt16( byExtraData3, 0 );

					while ( iIndex < iLength )
					{
						int iIdent  = BitConverter.ToInt16( byExtraData3, iIndex );
						int len		= BitConverter.ToInt16( byExtraData3, iIndex+4 );
						if ( iIdent<0 || len<0 )
							break;

						// Record 0x06 carries the folder address; the offsets follow the field
						// sizes noted inline, each field 2 * chars + 2 bytes.
						if ( iIdent == 0x06 )
						{
							aFolder.Name	= ConvertByteToString( byExtraData3, iIndex+8, 20 ).Trim();
							aFolder.Road	= ConvertByteToString( byExtraData3, iIndex+50/* 8 + 2*20 + 2*10 */, 20 ).Trim();
							aFolder.PLZ		= ConvertByteToString( byExtraData3, iIndex+92/* 8 + 2*20 + 2*10 + 2*20 */, 10 ).Trim();
							aFolder.City	= ConvertByteToString( byExtraData3, iIndex+116/* 8 + 4*20 + 2*10 */, 20 ).Trim();
						}
						iIndex		+= len;
      
					}
					byte[] tmpItemID		= new byte[2 * iCollectionSize];
					for ( int j=0; j<2*iCollectionSize; j++ )
						tmpItemID[j]		= byData[2 + i * 2 * iCollectionSize + j];
					aFolder.ItemID			= tmpItemID;

					folders.Add( aFolder );
				}
				catch( Exception e)
				{
						OnLogMessage(LogType.Standard,999,"GetAllFolders error " + e.Message );
				}
			  }
			}
   
			return folders;
		}
		#endregion

		#region Protocols
		/// <summary>
		/// Reading the property loads the protocol list on first use or after an invalidation, so
		/// it may talk to the device.
		/// </summary>
		public override Protocols Protocols { get { LoadProtocolInfo(); return m_protocols; } }

		/// <summary>
		/// Fills m_protocols from the device unless it is already loaded. On the larger variants it
		/// walks every folder and passes the folder address; otherwise it reads the single list
		/// with the address taken from each location where the model stores one.
		/// </summary>
		private void LoadProtocolInfo()
		{
			lock( this )
			{
				if ( m_bProtocolsLoaded == true )
					return ;

				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				m_protocols.Clear();

				bool bHasAddress = true;
				DeviceType330 deviceType = DeviceType330;
				if ( deviceType == DeviceType330.Obbera330_1 || deviceType == DeviceType330.Obbera330_1_LL )
					bHasAddress = false;
				else
					bHasAddress = true;

				int iCollectionSize = 3;
				if ( IsObbera335or340 == true )
				{
					iCollectionSize = 4;
					ArrayList folders	= GetAllFolders();
					OnLogMessage( LogType.Standard, 999, "All folders read (obbera 335)" );
					for ( int f=0; f<folders.Count; f++ )
					{
						Folder folder	= (Folder)folders[f];
						// bHasAddress is false here so LoadProtocolsInFolder uses the folder's
						// address instead of reading one from each location.
						LoadProtocolsInFolder( folder.Nummer, false, 
                               folder.ItemID, iCollectionSize,
                               folder.Name, folder.Road, folder.PLZ, folder.City);
					}
				}
				else
					LoadProtocolsInFolder( string.Empty, bHasAddress, null, iCollectionSize, 
                                 string.Empty, string.Empty, string.Empty, string.Empty );

				m_bProtocolsLoaded = true;
			}
		}

		/// <summary>
		/// Adds one Protocol entry for every stored log of every location in a folder. For each
		/// location it reads descriptor and flow data, lists its logs with sub-code 0x07, and for
		/// each log reads the header (start and end time) and the options (protocol type and
		/// operator). A log whose reads or parsing fail is skipped silently, while errors at
		/// location level abort the whole load.
		/// </summary>
		private void LoadProtocolsInFolder( string strFolder, bool bHasAddress, byte[] itemID, int iCollectionSize, 
                          string strName, string strRoad, string strPLZ, string strCity )
		{
			//selektierten Mesprogramme holen
			byte[] MemPlaceSelectCommand;
			int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
			m_obberaProtokoll.Transactor.InitialTimeout = 60000;
			if ( itemID == null )
			{
				MemPlaceSelectCommand		= new byte[2];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
			}
			else
			{
				MemPlaceSelectCommand		= new byte[3 + itemID.Length];
				MemPlaceSelectCommand[ 0]	= OP_MEMORY;
				MemPlaceSelectCommand[ 1]	= 0x03;
				MemPlaceSelectCommand[ 2]	= 0x00;
				for ( int f=0; f<itemID.Length; f++ )
					MemPlaceSelectCommand[ 3 + f]	= itemID[ f];
			}

			byte[] MemPlaceSelectynchro = m_obberaProtokoll.TransceiveData( MemPlaceSelectCommand, MemPlaceSelectCommand.Length );

			m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

			if ( MemPlaceSelectynchro == null )
				ThrowError( DeviceError.TimedOut );

			byte[] extractdata2 = m_obberaProtokoll.ExtractData( MemPlaceSelectynchro );
			if ( extractdata2 == null )
				ThrowError( DeviceError.InvalidResponse );

			// für alle selektierten Messstellen > MemDesc + MemProt holen + in die LocationDescr stopfen
			int NumberOfLocations = BitConverter.ToInt16( extractdata2, 0 );

			for ( int i=0; i<NumberOfLocations; i++ )
			{
				byte[] byItemID = new byte[3 + 2*iCollectionSize];
				byItemID[ 0] = OP_MEMORY;
				byItemID[ 1] = 0x04;
				byItemID[ 2] = 0x00;
				for ( int j=0; j<2*iCollectionSize; j++ )
					byItemID[j+3] = extractdata2[2 * iCollectionSize*i +2 + j];

				byte[] byMemDesc = this.m_obberaProtokoll.TransceiveData( byItemID, byItemID.Length );
				if ( byMemDesc == null )
					ThrowError( DeviceError.TimedOut );

				byte[] byLocations = this.m_obberaProtokoll.ExtractData( byMemDesc );
				if ( byLocations == null )
				{
					OnLogMessage( LogType.Standard, 999, "Error GetMemMeasPlaceData" );
					ThrowError( DeviceError.InvalidResponse );
				}

				//Read flow data for pdf report
				LocationDescr location = ReadFlowDataFromMeasPlace( byItemID );
       
				location.strFolder	  = strFolder;
				// The location name is not trimmed here, unlike in GetAllLocationsInFolder.
				location.strLocation  = ConvertByteToString( byLocations, 16, 20 ); 
				if ( bHasAddress == true )
				{
				  try
				  {
						location.strName		= ConvertByteToString( byLocations, 80, 20 ).Trim();
						location.strRoad		= ConvertByteToString( byLocations, 122, 20 ).Trim();
						location.strZIP			= ConvertByteToString( byLocations, 164, 10 ).Trim();
						location.strCity		= ConvertByteToString( byLocations, 188, 20 ).Trim();
					}
					catch
					{
						location.strName		= string.Empty;
						location.strRoad		= string.Empty;
						location.strZIP			= string.Empty;
						location.strCity		= string.Empty;
					
					}
				}
				else
				{
					location.strName		= strName;
					location.strRoad		= strRoad;
					location.strZIP			= strPLZ;
					location.strCity		= strCity;
				}

				//Einizuge Protokolle einlesen
				// GET_MEMALLMEASONPLACE oder GET_MEMALLMEASLOGINPLACE
				//Anz aus TMemDesc.Logzähler + BurnflagItemID holen + Daten aus TMemHeader
				byItemID[ 1] = 0x07;            //GET_MEMALLMEASONPLACE
				oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
				// The log list can take a long time, so the initial timeout is raised to 90 s and
				// the elapsed time is logged when no reply arrives.
				m_obberaProtokoll.Transactor.InitialTimeout = 90000;
				DateTime dateLogLoadStart = DateTime.Now;
				byte[] byLogs = m_obberaProtokoll.TransceiveData( byItemID, byItemID.Length );
				m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

				if ( byLogs == null )
				{
					DateTime dateLogLoadEnd = DateTime.Now;
					TimeSpan spanLogRead	= dateLogLoadEnd - dateLogLoadStart;
					OnLogMessage( LogType.Standard, 177, "GetMemAllMeasLogsInPlace Time: " + spanLogRead.TotalMilliseconds.ToString() +" msec" );
					OnLogMessage( LogType.Standard, 999, "Error GetMemAllMeasInPlace (1)" );
					ThrowError( DeviceError.InvalidResponse );
				}
				byte[] byLogsData = m_obberaProtokoll.ExtractData( byLogs );
				if ( byLogsData == null )
				{         
					OnLogMessage( LogType.Standard, 999, "Error GetMemAllMeasInPlace (2)" );
					ThrowError( DeviceError.InvalidResponse );
				}

				// Log list layout: a 16-bit count followed by 2 * iCollectionSize-byte log item
				// IDs; log j starts at 2 + 2 * iCollectionSize * j.
				int iLogs = BitConverter.ToInt16( byLogsData, 0 );
				// Die selektierten Protokolle einlesen
				for ( int j=0; j<iLogs; j++ )
				{
				  try
				  {
						//Item-ID für diesen Log extrahieren
						byte[] byAktLogItemId = new byte[2 * iCollectionSize];
						for (int k = 0; k < 2 * iCollectionSize; k++)
						  byAktLogItemId[k] = byLogsData[2 + (2 * iCollectionSize * j) + k];

						//GET_MEMMEASLOGHEADER holen
						byte[] byLogHeader = new byte[3 + 2 * iCollectionSize];
						byLogHeader[0] = OP_MEMORY;
						byLogHeader[1] = 0x08;
						byLogHeader[2] = 0x00;
						for ( int k=0; k<2*iCollectionSize; k++ )
							byLogHeader[k+3] = byLogsData[2*iCollectionSize*j+2+k];

						byte[] byMemHeader = m_obberaProtokoll.TransceiveData( byLogHeader, byLogHeader.Length );
						if ( byMemHeader == null )
						{
							OnLogMessage( LogType.Standard, 999, "Error GetMemMeasLogHeader (1)" );
							ThrowError( DeviceError.InvalidResponse );
						}
						byte[] byMemHeaderData = m_obberaProtokoll.ExtractData( byMemHeader );
						if ( byMemHeaderData == null )
						{
							OnLogMessage( LogType.Standard, 999, "Error GetMemMeasLogHeader (2)" ); 
							ThrowError( DeviceError.InvalidResponse );
						}

						DateTime dateStart, dateEnd;
						// The larger variants store 64-bit timestamps counted from 1601 at header
						// offsets 28 and 36; the base model stores packed 32-bit dates at 32 and
						// 36, decoded by LongToDateTime.
						if ( IsObbera335or340 == true )
						{
							dateStart			= DateConverter.From1601( BitConverter.ToInt64( byMemHeaderData, 28 ) );
							dateEnd				= DateConverter.From1601( BitConverter.ToInt64( byMemHeaderData, 36 ) );
						}
						else
						{
							dateStart			= this.LongToDateTime( BitConverter.ToUInt32( byMemHeaderData, 32 ) );
							dateEnd				= this.LongToDateTime( BitConverter.ToUInt32( byMemHeaderData, 36 ) );
						}

						//GET_PROTOPTIONS aufrufen
						byte[] byCommandGetProtOptions = new byte[ 3 + 2 * iCollectionSize + 4 ];
						byCommandGetProtOptions[0] = OP_MEMORY;
						byCommandGetProtOptions[1] = 0x0b;
						byCommandGetProtOptions[2] = 0x00;

						for ( int k=0; k<2*iCollectionSize; k++ )
							byCommandGetProtOptions[k+3] = byLogsData[2+(2*iCollectionSize*j)+k];

						byCommandGetProtOptions[2 * iCollectionSize + 3] = 0x00;
						byCommandGetProtOptions[2 * iCollectionSize + 4] = 0x00;
						byCommandGetProtOptions[2 * iCollectionSize + 5] = 0x01;
						byCommandGetProtOptions[2 * iCollectionSize + 6] = 0x00;

						byte[] byGetProtOptions = FullRead( byCommandGetProtOptions );

						string strOperator = string.Empty;

						int index = 2;
						int prottype = 0;

						try
						{
							// Option records carry a 32-bit ident at +0 and a 16-bit length at +4;
							// parsing stops on a negative ident, a non-positive length or a record
							// running past the buffer, which also guards against an endless loop.
							while ( index < byGetProtOptions.Length )
							{
								int iIdent	= BitConverter.ToInt32( byGetProtOptions, index );
								int iLen	= BitConverter.ToInt16( byGetProtOptions, index+4 );

								if ( iIdent<0 ||
									iLen<=0   ||
									index + iLen > byGetProtOptions.Length )
									break;

								switch ( iIdent )
								{
									// Idents 0, 18, 19 and 20 give the protocol subtype in the
									// byte at +8 (a later record wins); ident 2 holds the operator
									// name as up to 12 UTF-16 characters at +14.
									case 0:
										prottype = byGetProtOptions[index+8];
										OnLogMessage( LogType.Standard, 999, "ProtType Sonst " + prottype );
										break;
									case 2:
										strOperator = ConvertByteToString( byGetProtOptions, index+14, 12 ).Trim();
										break;
									case 18:
										prottype = byGetProtOptions[index+8];
										break;
									case 19:
										prottype = byGetProtOptions[index+8];
										break;
									case 20:
										prottype = byGetProtOptions[index+8];
										break;
								}

								index += iLen;
							}
						}
						catch
						{
						}

						int iProtType			= GetProtocolTypeEasySoft( prottype );
            
						m_protocols.Add( location, dateStart, dateEnd, DeviceType.Obbera330, 0, byAktLogItemId, 
                             iProtType, strOperator);

					}
					catch
					{
					}
				}
			}
			// Also set by LoadProtocolInfo after all folders; setting it here already marks the
			// list loaded after the first folder.
			m_bProtocolsLoaded = true;
		}

		/// <summary>
		/// Maps the device's protocol subtype to the program's protocol type number: the listed
		/// general types become 3000 plus the subtype, the three fine-dust programs get fixed
		/// numbers, and anything else gives 0.
		/// </summary>
		private static int GetProtocolTypeEasySoft(int iProtType330)
		{
			int		iRetWert = 0;

			switch ((SubProtType)iProtType330)
			{
				case SubProtType.PROT_FLUEGAS:   
				case SubProtType.PROT_BIMSCHV:  
				case SubProtType.PROT_QUALIGAZ: 
				case SubProtType.PROT_MEAN_1:  
				case SubProtType.PROT_CO_UND:
				case SubProtType.PROT_CO_AMB: 
				case SubProtType.PROT_FLUEGAS_SOLIDFUEL: 
				case SubProtType.PROT_HZGCHK_FLUEGAS:  
				case SubProtType.PROT_HZGCHK_SURFACE: 
				case SubProtType.PROT_HZGCHK_VENTILATION:
				case SubProtType.PROG_EXT_DELTAP:
				case SubProtType.PROG_EXT_4PA:
					iRetWert = 3000 + iProtType330 ; 
					break;
           
				case SubProtType.PROG_FEINSTAUB_ABNAHME_MEAS:
					iRetWert = 3025;		// fine dust acceptance measurement
					break;
				case SubProtType.PROG_FEINSTAUB_EINSTELLHILFE:
					iRetWert = 3019;		// fine dust adjustment aid
					break;
				case SubProtType.PROG_FEINSTAUB_EINSTUFUNGSMESS:
					iRetWert = 3054;		// fine dust classification measurement
					break;
			}

			return iRetWert;
		}

		/// <summary>
		/// Builds a location descriptor from the flow extra data of the location whose read command
		/// is byCode; the base model has no such data and gets an empty descriptor. byCode[1] is
		/// overwritten with the extra-data sub-code 0x10, so the caller's array is changed. Record
		/// 8 gives the fuel name and record 128 the cross-section type and dimensions, converted to
		/// fixed units.
		/// </summary>
		private LocationDescr ReadFlowDataFromMeasPlace(byte[] byCode)
		{
			LocationDescr   tdescrlocation = new LocationDescr();

			if (IsObbera335or340 == true)
			{
			  byCode[1] = 0x10;

			  byte[]	extrafordata2	= FullRead(byCode);

			  {
				int byindex = 2;
				int byFlieDataLength = BitConverter.ToInt16(extrafordata2, 0);
				while (byindex < byFlieDataLength)
				{
				  int	byFlieDataIdent	= BitConverter.ToInt16(extrafordata2, byindex);
				  int byFlieDataLen		= BitConverter.ToInt16(extrafordata2, byindex + 4);

				  OnLogMessage( LogType.Standard, 999, "Extra " + byFlieDataIdent + " " + byFlieDataLen );
  
				  // A record length below 1 would stop the loop from advancing, so it is raised as
				  // an exception that aborts the caller's location read.
				  if (byFlieDataLen < 1)
					throw new Exception("wrong extra data length " + byFlieDataLen);

				  if (byFlieDataIdent < 0 || byFlieDataLen < 0)
					break;

				  switch (byFlieDataIdent)
				  {
					case 8:
						ushort uFuel	=  BitConverter.ToUInt16( extrafordata2, byindex + 6);
						// The fuel number is the low byte of the 16-bit value at +6, turned into
						// text through GetFuelName, which costs two more device requests.
						tdescrlocation.Fuel = GetFuelName( (byte)(uFuel & 0x00ff) );
						break;
					case 128:
						var iCrossSectionType = BitConverter.ToInt32(extrafordata2, byindex + 8);
						tdescrlocation.CrossSectionType = GetCrossSectionType(iCrossSectionType);

						// Same item layout as written by SetExtraDaten335: 12-byte items after a
						// 12-byte header, each with an id at +0 and a TMEASVALUE structure
						// starting at +4.
						int iUnits = (byFlieDataLen - 12) / 12;

						for (int j = 0; j < iUnits; j++)
						{
						  // Puffer für FVALUE-Struktur
						  int iPtIndex = byindex + 16 + 12 * j;
						  byte[] byData = new byte[Marshal.SizeOf(typeof(TMEASVALUE))];

						  for (int k = 0; k < byData.Length; k++)
							byData[k] = extrafordata2[iPtIndex + k];

						  // The value structure is copied out byte by byte and mapped onto
						  // TMEASVALUE so UnitConverter330 can convert it from its stored unit.
						  var pActualUnit = ReadStruct<TMEASVALUE>(byData);
  
						  var	iExtraId = BitConverter.ToInt32(extrafordata2, byindex + 12 + 12 * j);

						  var utilConverter330 = new UnitConverter330();

						  Console.WriteLine(iExtraId.ToString("X"));
   
						  switch (iExtraId)
						  {
							case 0xFF0A:
							  // Pressures become hPa and temperatures °C, lengths m and the direct
							  // cross-section m²; the pitot, offset and humidity items are taken
							  // as stored.
							  tdescrlocation.AbsPressure = utilConverter330.GetHectoPascalValue(pActualUnit);
							  break;
							case 0xFF12:
							  tdescrlocation.PitotFactor = (float)pActualUnit.Value.fValue;
							  break;
							case 0xFF13:
							  tdescrlocation.OffsetFactor = (float)pActualUnit.Value.fValue;
							  break;
							case 0xFF14:
							  tdescrlocation.TempAmbAir = utilConverter330.GetCelsiusValue(pActualUnit);
							  break;
							case 0xFF15:
							  tdescrlocation.HumAmbAir = (float)pActualUnit.Value.fValue;
							  break;
							case 0xFF16:
							  tdescrlocation.DewpAmbAir = utilConverter330.GetCelsiusValue(pActualUnit);
							  break;

							case 0xFF17:
							  tdescrlocation.CrossDimA = utilConverter330.GetMeterValue(pActualUnit);
							  break;
							case 0xFF18:
							  // The same id holds side B for a rectangular section (type 2) and
							  // side A otherwise, so the cross-section type must be known before
							  // the items are read, which record 128's header provides.
							  if (tdescrlocation.CrossSectionType == 2)
								tdescrlocation.CrossDimB = utilConverter330.GetMeterValue(pActualUnit);
							  else
								tdescrlocation.CrossDimA = utilConverter330.GetMeterValue(pActualUnit);
							  break;
							case 0xFF19:
							  tdescrlocation.CrossDimA = utilConverter330.GetMeterValue(pActualUnit);
							  break;
							case 0xFF1A:
							  tdescrlocation.CrossDimB = utilConverter330.GetMeterValue(pActualUnit);
							  break;
							case 0xFF1B:
							  tdescrlocation.CrossDimA =
                  utilConverter330.GetSquareMeterValue(pActualUnit);
							  break;
						  }
						}
						break;
					}
				  byindex += byFlieDataLen;
				}
			  }
			}
			return tdescrlocation;
		}

		/// <summary>
		/// Maps a cross-section id from record 128's header to the type numbers used by
		/// LocationDescr.CrossSectionType: 0xFF17 → 0, 0xFF18 → 1, 0xFF19 and 0xFF1A → 2, 0xFF1B →
		/// 3, anything else -1.
		/// </summary>
		private int GetCrossSectionType(int iExtraId)
		{
			int iRetCrossSection = -1;
			switch (iExtraId)
			{
				case 0xFF17:
					iRetCrossSection = 0;
					break;
				case 0xFF18:
					iRetCrossSection = 1;
					break;
				case 0xFF19:
					iRetCrossSection = 2;
					break;
				case 0xFF1A:
					iRetCrossSection = 2;
					break;
				case 0xFF1B:
					iRetCrossSection = 3;
					break;
			}
			return iRetCrossSection;
		}

		/// <summary>
		/// Resolves a fuel number to its display text in two steps: OP_GET_FUEL_DESC returns the
		/// fuel's string number in its first two bytes, and OP_GET_STRING with that number returns
		/// the UTF-16 text.
		/// </summary>
		private string GetFuelName( byte byFuelID )
		{
			string strRetName	= string.Empty;

			byte[] getCommand = new byte[2];
			getCommand[0] = OP_GET_FUEL_DESC;
			getCommand[1] = byFuelID;
			byte[] byRetValue = m_obberaProtokoll.TransceiveData( getCommand, getCommand.Length );

			if ( byRetValue == null )
				ThrowError( DeviceError.InvalidResponse );

			byte[] byExtractData = m_obberaProtokoll.ExtractData( byRetValue );
			if ( byExtractData == null )
				ThrowError( DeviceError.InvalidResponse );

			if ( byExtractData.Length < 2 )
				ThrowError( DeviceError.InvalidResponse );

			byte[] getCommand2 = new byte[3];
			getCommand2[0] = OP_GET_STRING;
			getCommand2[1] = byExtractData[0];
			getCommand2[2] = byExtractData[1];

			byte[] byRetValue2 = m_obberaProtokoll.TransceiveData( getCommand2, getCommand2.Length );

			if ( byRetValue2 == null )
				this.ThrowError( DeviceError.InvalidResponse, "GetFuelName 1" );

			byte[] byExtractData2 = m_obberaProtokoll.ExtractData( byRetValue2 );
			if ( byExtractData2 == null )
				this.ThrowError( DeviceError.InvalidResponse, "GetFuelName 2" );

			strRetName = ConvertByteToString( byExtractData2, 0, byExtractData2.Length/2 );
			
			return strRetName;
		}

		/// <summary>
		/// Downloads one stored log and returns it as an XML protocol string. It reads the log
		/// header (value count, interval), the channel headers (idents, units, decimals) and the
		/// raw values in chunks of 16. It then reads the extra data (fuel, smoke numbers, CO2max,
		/// per-value times and the burn and particle structures) and assembles them with
		/// XmlProtocol. The OnProtocol event is raised before the string is returned.
		/// </summary>
		public override string ReadProtocol(Protocol protocol)
		{
			lock( this )
			{
				string strProtocol		= string.Empty;
				byte[] byOPId			= (byte[])protocol.ID;
				int iOPIdSize			= byOPId.Length;

				byte[] GetLog			= new byte[3 + iOPIdSize];
				GetLog[0] = OP_MEMORY; 
				GetLog[1] = 0x08;
				GetLog[2] = 0x00;
				for ( int j=0; j<iOPIdSize; j++ )
					GetLog[j+3] = byOPId[j];

				byte[] GetLogsynchro1 = m_obberaProtokoll.TransceiveData( GetLog, GetLog.Length );
				
				if (GetLogsynchro1 == null)
					ThrowError(DeviceError.InvalidResponse);

				byte[]  dataGetLog1 = m_obberaProtokoll.ExtractData( GetLogsynchro1 );
				
				if (dataGetLog1 == null)
					ThrowError( DeviceError.InvalidResponse);

				OnLogMessage( LogType.Standard, 999, "Länge TMemProt " + dataGetLog1.Length );
				int iInstervall	= 0;
				// The sample interval in ms is at header offset 56 on the larger variants; the
				// base model gets 0 unless extra record 18 provides one.
				if ( IsObbera335or340 == true )
					iInstervall		= BitConverter.ToInt32( dataGetLog1, 56 );

				// Sub-code 0x0a reuses the same command to fetch the channel headers, 12 bytes per
				// channel on the base model and 64 on the larger variants.
				GetLog[1]		= 0x0a;
				int nHeaderPos	= 12;
				if ( IsObbera335or340 == true )
					nHeaderPos		= 64;

				byte[]  GetLogsynchro2 = m_obberaProtokoll.TransceiveData( GetLog, GetLog.Length );
				if ( GetLogsynchro2 == null )
					ThrowError( DeviceError.InvalidResponse );

				byte[]  dataGetLog2 = m_obberaProtokoll.ExtractData( GetLogsynchro2 );
				if ( dataGetLog2 == null )
					ThrowError( DeviceError.InvalidResponse );

				OnLogMessage( LogType.Standard, 999, "Länge TMemChan " + dataGetLog2.Length );
				// For example a 384-byte channel reply with 64-byte headers gives 6 channels.
				int iChannelCount		= dataGetLog2.Length / nHeaderPos;
				int iValues				= BitConverter.ToInt32( dataGetLog1, 16 );

				int iDataOffset			= 0;
				if ( IsObbera335or340 == true )
					iDataOffset		= 2;

				int		iFirstIndex			= 0;
				int		iCount				= 0;
				// Each stored sample uses 4 bytes per channel (the float value), or 8 on the
				// larger variants, where a state float follows the value.
				int		iBytesPerMeasChannel	= 4;
				if ( IsObbera335or340 == true )
					iBytesPerMeasChannel	= 4+4;

				byte[] recmem = new byte[iBytesPerMeasChannel * iValues * iChannelCount];

				// Read command: 3 header bytes, log item ID, iDataOffset zero bytes (2 on the
				// larger variants), then the first index and the count, each as a little-endian
				// 16-bit word.
				byte[] PtLogRead			= new byte[7 + iOPIdSize + iDataOffset];
				PtLogRead[0]				= OP_MEMORY;
				PtLogRead[1]				= 0x09;
				PtLogRead[2]				= 0x00;

				// Logdaten einlesen
				// maximal 16 Werte bei jedem Aufruf			
				int iRemaining = iValues;
				// Reads at most 16 samples per request; 40 values are fetched as 16, 16 and 8
				// starting at indexes 0, 16 and 32. With 0 values the loop and the progress
				// division are skipped.
				while ( iRemaining > 0 )
				{
					// Progress in percent of samples read so far: with 24 of 40 remaining it
					// reports 100 * 16 / 40 = 40.
					OnProgress( this, new ProgressEventArgs( 100*(iValues-iRemaining)/iValues ) );

					int iReadCount = iRemaining;
					if ( iReadCount > 16 )
						iReadCount = 16;

					// ItemID eintragen
					for ( int j=0; j<iOPIdSize; j++ )
						PtLogRead[j+3] = byOPId[j];

					PtLogRead[iOPIdSize + 3 + iDataOffset] = (byte)(iFirstIndex & 0xff );
					PtLogRead[iOPIdSize + 4 + iDataOffset] = (byte)((iFirstIndex >> 8) & 0xff );
					PtLogRead[iOPIdSize + 5 + iDataOffset] = (byte)(iReadCount & 0xff );
					PtLogRead[iOPIdSize + 6 + iDataOffset] = (byte)((iReadCount >> 8) & 0xff );

					byte[] byReadData = null;
					int i=0;
					// Each chunk is tried up to 5 times; after a missing or unreadable reply
					// IsAlive is called to re-check the link, its errors being ignored. Five
					// failures end the download with InvalidResponse.
					for( ; i<5; i++ )
					{
						byte[] byReadBuffer = m_obberaProtokoll.TransceiveData( PtLogRead, PtLogRead.Length );

						if ( byReadBuffer == null )
						{
							try
							{
								IsAlive();
							}
							catch
							{
							}
							continue;
						}

						byReadData = m_obberaProtokoll.ExtractData( byReadBuffer );
						if ( byReadData != null )
							break;
            
						try
						{
							OnLogMessage( LogType.Standard, 999, "check alive" );
							IsAlive();
						}
						catch
						{
						}
					}
					if ( i >= 5 )
						ThrowError( DeviceError.InvalidResponse );

					// Chunks are appended in order, so recmem ends up as all samples back to back,
					// each holding iChannelCount channel slots.
					for ( int j=0; j<byReadData.Length; j++ )
						recmem[iCount++] = byReadData[j];

					iRemaining -= iReadCount;
					iFirstIndex += iReadCount;
				} 

				// Feinstaub extra Daten holen
				PtLogRead[1]				= 0x0b;
				byte[] GetLogsynchro3		= m_obberaProtokoll.TransceiveData( PtLogRead, PtLogRead.Length );
				if ( GetLogsynchro3 == null )
					ThrowError( DeviceError.InvalidResponse );

				byte[]	dataGetLog3	= m_obberaProtokoll.ExtractData( GetLogsynchro3 );
				if ( dataGetLog3 == null )
					ThrowError( DeviceError.InvalidResponse );

				bool smokenumbers	= false;
				bool allDataRead	= false;

				int iIndexExtra		= 2;

				string	strFuel		= string.Empty;

				float fCO2max = float.MinValue;
				float fO2Bez  = float.MinValue;
				float fCO2MaxAmb = -100000;

				Einheit unitAmbCO = 0;

				int iBioVal			= -1;
				int iSmokeNum1		= -1;
				int iSmokeNum2		= -1;
				int iSmokeNum3		= -1;
				int iSmokeNumM		= -1;
				
				float fiSmokeNum1	= float.MinValue;
				float fiSmokeNum2	= float.MinValue;
				float fiSmokeNum3	= float.MinValue;
				float fiSmokeNumM	= float.MinValue;

				string strSmokePumpNum = string.Empty;

				int iCOlowerComp	= -1;
				int iLegalRegul		= -1;
				int iInsulation		= -1;
				int iController		= -1;
				int iCoAi			  = -1;

				uint[] dwTimeStart, dwTimeEnd;
				dwTimeStart       = null;
				dwTimeEnd         = null;

				// NEU : Extradaten
				PROTOEXTRA_BURNPARAM burnParam = new PROTOEXTRA_BURNPARAM();
				PROTOEXTRA_PARTICLE    particleExtras = new PROTOEXTRA_PARTICLE();

				try
				{
					// Extra records use a 32-bit ident and a 16-bit length at +4; parsing stops at
					// a negative ident, a non-positive length or a record past the buffer end, and
					// any exception keeps what was parsed up to that point.
					while ( iIndexExtra < dataGetLog3.Length )
					{
						int iIdent	= BitConverter.ToInt32( dataGetLog3, iIndexExtra );
						int iLen	= BitConverter.ToInt16( dataGetLog3, iIndexExtra+4 );

						if ( iIdent<0 ||
							iLen<=0   ||
							iIndexExtra + iLen > dataGetLog3.Length )
							break;

						switch( iIdent )
						{
							case 0:     //Type
								// A type byte of 3 switches the protocol into smoke-number mode,
								// which adds a mean-value row and uses per-sample start and end
								// times.
								smokenumbers = dataGetLog3[iIndexExtra+8] == 3;
								strFuel			= GetFuelName( dataGetLog3[iIndexExtra+12] );
								// The ambient CO2max/HCT value at +16 is used only if its 4 bytes
								// are not all 0xFF; otherwise the -100000 default keeps it out of
								// the settings.
								if ( dataGetLog3[iIndexExtra+16] != 0xff ||
									dataGetLog3[iIndexExtra+17] != 0xff ||
									dataGetLog3[iIndexExtra+18] != 0xff ||
									dataGetLog3[iIndexExtra+19] != 0xff )
								{
									fCO2MaxAmb = BitConverter.ToSingle( dataGetLog3, iIndexExtra+16 );
								}
								unitAmbCO = (Einheit) BitConverter.ToInt16(dataGetLog3, iIndexExtra + 20);

								break;
							case 1:     //Verbrennung
								iSmokeNum1	= dataGetLog3[iIndexExtra+8];
								iSmokeNum2	= dataGetLog3[iIndexExtra+9];
								iSmokeNum3	= dataGetLog3[iIndexExtra+10];
								iSmokeNumM	= dataGetLog3[iIndexExtra+11];
								iBioVal		= dataGetLog3[iIndexExtra+12];

								// Only records of at least 36 bytes carry the smoke pump number.
								if ( iLen >= 36 )
								{
									strSmokePumpNum	= ConvertByteToString( dataGetLog3, iIndexExtra + 14, 10 );
								}
								break;
							case 2:     //Heizung
								ConvertByteToString( dataGetLog3, iIndexExtra + 14, 12 ).Trim();
								break;
							case 3:     //Abgasmass
								iCOlowerComp	= dataGetLog3[iIndexExtra+8];
								iLegalRegul		= dataGetLog3[iIndexExtra+12];
								iInsulation		= dataGetLog3[iIndexExtra+16];
								iController		= dataGetLog3[iIndexExtra+20];
								iCoAi			= dataGetLog3[iIndexExtra+24];
								break;
							case 8:     //O2-Wert    
								fCO2max = BitConverter.ToSingle( dataGetLog3, iIndexExtra+12 );
								fO2Bez  = BitConverter.ToSingle( dataGetLog3, iIndexExtra+16 );
								break;
							case 10:
							  {
							    // Record 10 holds (iLen - 8) / 16 time pairs, start at +0 and end
							    // at +8 of each 16-byte entry, packed as LongToDateTime expects; a
							    // 40-byte record gives 2 pairs.
							    int iTimeCount = (iLen-8)/16;
							    dwTimeStart		= new uint[iTimeCount];
							    dwTimeEnd		= new uint[iTimeCount];
							    for ( int j=0; j<iTimeCount; j++ )
							    {
									  dwTimeStart[j] = BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 8 + 16 * j );
									  dwTimeEnd[j]	= BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 8 + 16 * j + 8);
								  }
							  }
							  break;
							// Float smoke numbers sit at the unaligned offsets 8, 15, 22 and 29;
							// an all-0xFF field becomes -1 so the range checks below leave it out.
							case 13:        // neue Rauchzahlen
								fiSmokeNum1	= BitConverter.ToSingle( dataGetLog3, iIndexExtra+8 );
								if ( BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 8 ) == 0xffffffff )
								{
									fiSmokeNum1 = -1;
								}

								fiSmokeNum2	= BitConverter.ToSingle( dataGetLog3, iIndexExtra+15 );
								if ( BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 15 ) == 0xffffffff )
								{
									fiSmokeNum2 = -1;
								}

								fiSmokeNum3	= BitConverter.ToSingle( dataGetLog3, iIndexExtra+22 );
								if ( BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 22 ) == 0xffffffff )
								{
									fiSmokeNum3 = -1;
								}

								fiSmokeNumM	= BitConverter.ToSingle( dataGetLog3, iIndexExtra+29 );
								if ( BitConverter.ToUInt32( dataGetLog3, iIndexExtra + 29 ) == 0xffffffff )
								{
									fiSmokeNumM = -1;
								}

								iBioVal		= dataGetLog3[iIndexExtra+36];
								strSmokePumpNum	= ConvertByteToString( dataGetLog3, iIndexExtra + 38, 10 ); 

								break;
							case 18:
								// Record 18 replaces the interval with the 32-bit value at offset
								// 40 of the log header.
								iInstervall = BitConverter.ToInt32( dataGetLog1, 40 );
								var fFloat1 = BitConverter.ToSingle( dataGetLog3, iIndexExtra+12);
								var fFloat2 = BitConverter.ToSingle( dataGetLog3, iIndexExtra + 16 );
								this.OnLogMessage( LogType.Standard, 999, "float " + fFloat1 + " " + fFloat2);
								break;

							case 22:
								// Records 22 and 23 are mapped onto their structures from their
								// start; either one switches the device name in the protocol to
								// the combined name below.
								burnParam = ReadStruct<PROTOEXTRA_BURNPARAM>(dataGetLog3.CopyFromOffsetToSmaller(iIndexExtra));
								allDataRead = true;
								break;
              
							case 23:
								particleExtras = ReadStruct<PROTOEXTRA_PARTICLE>(dataGetLog3.CopyFromOffsetToSmaller(iIndexExtra));
								allDataRead = true;
								break;
						}
						iIndexExtra += iLen;
					}
				}
				catch
				{
				}

				// initializes the dictionary with existing values (from devicetype 330 extra data)
				Dictionary<string, string> cmplSettings = new Dictionary<string, string>();

				// Reading FirmwareVersion and SerialNumber sends two more device requests.
				cmplSettings.Add("FirmwareVersion", this.FirmwareVersion);
				cmplSettings.Add("SerialNumber", this.SerialNumber);
				cmplSettings.Add("Values", iValues.ToString());
				cmplSettings.Add("Cycle", iInstervall.ToString());

				if (strFuel.Length > 0)
				  cmplSettings.Add( "Fuel", strFuel);

				// Values still at their initial defaults (float.MinValue or -1) fail these range
				// checks and are left out; smoke numbers must lie between 0 and 10.
				if ( fCO2max >= 0 )
					cmplSettings.Add( "CO2max", fCO2max.ToString("F1", CultureInfo.InvariantCulture.NumberFormat));
				if ( fO2Bez >= 0 )
					cmplSettings.Add( "O2Ref", fO2Bez.ToString( "F1", CultureInfo.InvariantCulture.NumberFormat));

				if ( iBioVal == 0 || iBioVal == 1 )
					cmplSettings.Add( "OilDerivate", iBioVal.ToString());

				if ( iSmokeNum1 >=0 && iSmokeNum1 <= 10 )
					cmplSettings.Add( "SmokeNumber1", iSmokeNum1.ToString());
				if ( iSmokeNum2 >=0 && iSmokeNum2 <= 10 )
					cmplSettings.Add( "SmokeNumber2", iSmokeNum2.ToString());
				if ( iSmokeNum3 >=0 && iSmokeNum3 <= 10 )
					cmplSettings.Add( "SmokeNumber3", iSmokeNum3.ToString());
				if ( iSmokeNumM >=0 && iSmokeNumM <= 10 )
					cmplSettings.Add( "SmokeNumberMean", iSmokeNumM.ToString());

				if ( fiSmokeNum1 >= 0 && fiSmokeNum1 <= 10 )
					cmplSettings.Add( "SmokeNumber1", fiSmokeNum1.ToString("F1", CultureInfo.InvariantCulture.NumberFormat));
				if ( fiSmokeNum2 >= 0 && fiSmokeNum2 <= 10 )
					cmplSettings.Add( "SmokeNumber2", fiSmokeNum2.ToString( "F1", CultureInfo.InvariantCulture.NumberFormat));
				if ( fiSmokeNum3 >= 0 && fiSmokeNum3 <= 10 )
					cmplSettings.Add( "SmokeNumber3", fiSmokeNum3.ToString( "F1", CultureInfo.InvariantCulture.NumberFormat));
				if ( fiSmokeNumM >= 0 && fiSmokeNumM <= 10 )
					cmplSettings.Add( "SmokeNumberMean", fiSmokeNumM.ToString( "F1", CultureInfo.InvariantCulture.NumberFormat));

				if ( strSmokePumpNum.Length > 0)
					cmplSettings.Add( "SmokePumpNumber", strSmokePumpNum);

				if ( iCOlowerComp >= 0 )
					cmplSettings.Add( "COLessThan", iCOlowerComp.ToString());
				if ( iLegalRegul >= 0 )
					cmplSettings.Add( "LegalRegulation", iLegalRegul.ToString());
				if ( iInsulation >= 0 )
					cmplSettings.Add( "Isolation", iInsulation.ToString());
				if ( iController >= 0 )
					cmplSettings.Add( "Controller", iController.ToString());
				if ( iCoAi >= 0 )
					cmplSettings.Add( "CirculationOfAir", iCoAi.ToString());

				//read extra particle data
				if (particleExtras.dwExtraId == 23)
				  SetExtraParticle(particleExtras, ref cmplSettings);

				//read extra burn param
				if (burnParam.dwExtraId == 22)
				  SetExtraBurnParam(burnParam, ref cmplSettings, ref fCO2MaxAmb, ref unitAmbCO);
          
				// Also takes the HCT value and unit from the burn parameters when record 22 was
				// present, since SetExtraBurnParam overwrites them.
				if ( fCO2MaxAmb > -10000 && fCO2MaxAmb < 10000 )
				{
					cmplSettings.Add( "HCT", fCO2MaxAmb.ToString( "F1", CultureInfo.InvariantCulture.NumberFormat));
					cmplSettings.Add( "HCTUnit", GetUnitName(unitAmbCO.ToString()) );
				}

				//create xml protocol
				string ProtocolDeviceName = this.Name;
				if (allDataRead == true)
				{
					ProtocolDeviceName += " + " + "obbera 380";
				}

				XmlProtocol xmlProtocol	= new XmlProtocol(ProtocolDeviceName, protocol.StartTime, protocol.EndTime, 
                                    cmplSettings);
				if ( smokenumbers == true )
				  xmlProtocol.AddChannelsMeanValue();

				// Channel header offsets differ by model: ident at 0, unit at 4 and decimals at 6
				// on the base model, and 4, 8 and 10 on the larger variants.
				int iIdentOffset		= 0;
				var iIdentUnitOffset	= 4;
				var iUnitOffset		= 6;
				if ( IsObbera335or340 == true )
				{
					iIdentOffset = 4;
					iIdentUnitOffset = 8;
					iUnitOffset = 10;
				}
        
				for ( int i=0; i<iChannelCount; i++ )
				{
					var iIdent	= BitConverter.ToInt32( dataGetLog2, nHeaderPos * i + iIdentOffset );
					var iUnit	= BitConverter.ToInt16( dataGetLog2, nHeaderPos * i + iIdentUnitOffset );

					string strUnitName	= GetUnitName330( iUnit );

					var strUnitNamer1			= string.Empty;
					var strUnitNameZiv			= ZIV.GetUnitNameZIV2013((ushort)iUnit);
					var strIdentCode			= ZIV.GetIdentNameZIV2013( iIdent, ref strUnitNameZiv, ref strUnitNamer1);
					// The decimals byte is signed: a value above 128 is read as negative, 254
					// giving -2.
					int iNence					= dataGetLog2[nHeaderPos * i + iUnitOffset];
					if ( iNence > 128 )
						iNence					= iNence - 256;
					var strIdentNameNence		= this.GetIdentName330( iIdent );
					xmlProtocol.AddChannel( strIdentNameNence, strIdentCode, strUnitName, strUnitNameZiv, iNence, (uint)iIdent, 
											strUnitNamer1, float.NaN);
				}

				//smoke numbers values
				if ( smokenumbers == true )
				{
					// In smoke-number mode the channel headers also carry a mean value as a float
					// at +8; all-0xFF means no value.
					string[] byValues = new string[iChannelCount];
					for ( int i=0; i<iChannelCount; i++ )
					{
						try
						{
							if ( dataGetLog2[nHeaderPos * i + 8] == 0xff &&
								dataGetLog2[nHeaderPos * i + 9] == 0xff &&
								dataGetLog2[nHeaderPos * i + 10] == 0xff &&
								dataGetLog2[nHeaderPos * i + 11] == 0xff )
								byValues[i] = "-";
							else
							{
								var fValue = BitConverter.ToSingle(dataGetLog2, nHeaderPos * i + 8);
								var iZif16Type = dataGetLog2[nHeaderPos * i + iUnitOffset];
								// A decimals byte above 128 gives 256 minus it as digits after the
								// point (0xFE → "F2"); otherwise the value is rounded to an
								// integer.
								if ( iZif16Type > 128 )
								{
									var iDecimals = 256 - iZif16Type;
									byValues[i] = fValue.ToString("F" + iDecimals, CultureInfo.InvariantCulture.NumberFormat);
								}
								else
									byValues[i] = Convert.ToInt32(fValue).ToString();
							}
						}
						catch
						{
							byValues[i] = "-";
						}
					}
					xmlProtocol.AddValuesMean( protocol.StartTime, protocol.EndTime, 0, byValues, new bool[iChannelCount]);          
				}

				// Rohdaten des Protokolls holen
				DateTime	dateTmpTmp	= protocol.StartTime;
				int tmpcount = 0;
				for ( int i=0; i<iValues; i++ )
				{
					string[] values			= new string[iChannelCount];
					bool[] valuestate		= new bool[iChannelCount];

					// Without stored times each sample is placed at start + i * interval ms
					// (interval * 10000 ticks); with a 1000 ms interval, sample 3 lies 3 s after
					// the start.
					TimeSpan	tmpTime		= new TimeSpan(i*iInstervall*10000L);
					DateTime	mytime		= dateTmpTmp + tmpTime;
					DateTime	mytimeEnd	= mytime;
					// Stored per-sample times, when present, replace the computed ones; samples
					// beyond the stored pairs keep the computed time.
					if ( dwTimeStart != null )			// obbera335
					{
						if ( dwTimeStart.Length > i )	// values
						{
							mytime		= this.LongToDateTime( dwTimeStart[i] );
							mytimeEnd	= this.LongToDateTime( dwTimeEnd[i] );
						}
					}

					// Sample i starts at bytesPerChannel * i * channelCount in recmem and channel
					// j lies bytesPerChannel * j after that.
					tmpcount = iBytesPerMeasChannel * i * iChannelCount;
					for (int j = 0; j < iChannelCount; j++)	  
					{
						try
						{
							// All-0xFF and the second fixed byte pattern both mark a sample with
							// no valid value, shown as "-".
							if ( recmem[iBytesPerMeasChannel*j+tmpcount] == 0xff &&
								recmem[iBytesPerMeasChannel*j+1+tmpcount] == 0xff &&
								recmem[iBytesPerMeasChannel*j+2+tmpcount] == 0xff &&
								recmem[iBytesPerMeasChannel*j+3+tmpcount] == 0xff )
							{
								values[j] = "-";
							}
							else if ( recmem[iBytesPerMeasChannel*j+tmpcount] == 0x00 &&
								recmem[iBytesPerMeasChannel*j+1+tmpcount] == 0x00 &&
								recmem[iBytesPerMeasChannel*j+2+tmpcount] == 0x80 &&
								recmem[iBytesPerMeasChannel*j+3+tmpcount] == 0x4f )
							{
								values[j] = "-";
							}
							else
							{
							  float fValue	= BitConverter.ToSingle( recmem, iBytesPerMeasChannel*j+tmpcount );
							  int iValue    = BitConverter.ToInt32( recmem, iBytesPerMeasChannel*j+tmpcount );
                
							  if ( IsObbera335or340 == true )
							  {
								  float fState		= BitConverter.ToSingle( recmem,iBytesPerMeasChannel*j+tmpcount+4 );
								  // A state float above 1 marks the value as flagged in the XML.
								  if ( fState > 1 )
									  valuestate[j]	= true;
							  }
							  var iZifType = dataGetLog2[nHeaderPos*j+iUnitOffset];
							  values[j]			= this.ConvertValueToString(fValue, iValue, iZifType, CultureInfo.InvariantCulture.NumberFormat);
							}
						}
						catch
						{
							values[j] = "-";
						}
					}

					if ( smokenumbers == false )
						xmlProtocol.AddValues( mytime, values, valuestate);
					else
					{
						xmlProtocol.AddValuesMean( mytime, mytimeEnd, i+1, values, valuestate);
					}
				}

				strProtocol				= xmlProtocol.FinalizeString();

				this.OnProtocol( protocol.Location.strLocation, protocol.StartTime, protocol.EndTime, 
					             iChannelCount, protocol.Type, strProtocol);

				return strProtocol;
			}
		}


		/// <summary>
		/// Adds the burn-parameter entries of record 22 to the settings and overwrites the HCT
		/// value and unit held by the caller. Each value is formatted with as many decimals as the
		/// absolute value of its exponent byte (exponent -1 gives "F1").
		/// </summary>
		private void SetExtraBurnParam(PROTOEXTRA_BURNPARAM burnParam, ref Dictionary<string,string> settings, ref float fHCT, ref Einheit unitHCT)
		{
			float limitvalue = GetParticleLimit((byte)burnParam.tMeasValParticleLimit.Value.fValue);

			if (limitvalue > float.MinValue)
			{
				settings.Add("ParticleLimit", limitvalue.ToString("F3", CultureInfo.InvariantCulture.NumberFormat));
			}

			fHCT =  burnParam.tMeasValHCT.Value.fValue;
			unitHCT = (Einheit)burnParam.tMeasValHCT.wUnit;

			string mode = "F" + Math.Abs(burnParam.tMeasValFuelHumidity.byExp);
			settings.Add("FuelHumidity", burnParam.tMeasValFuelHumidity.Value.fValue.ToString(mode, CultureInfo.InvariantCulture.NumberFormat));

			if ((Einheit)burnParam.tMeasValPower.wUnit == Einheit.PowerkW)
			{
				mode = "F" + Math.Abs(burnParam.tMeasValPower.byExp);
				settings.Add("NominalPower", burnParam.tMeasValPower.Value.fValue.ToString(mode, CultureInfo.InvariantCulture.NumberFormat));
			}

			mode = "F" + Math.Abs(burnParam.tMeasValAmbientTemperature.byExp);
			settings.Add("AmbientTemperature", burnParam.tMeasValAmbientTemperature.Value.fValue.ToString(mode, CultureInfo.InvariantCulture.NumberFormat));
			settings.Add("AmbientTemperatureUnit", Unit.GetUnitName((Einheit)burnParam.tMeasValAmbientTemperature.wUnit));

			mode = "F" + Math.Abs(burnParam.tMeasValAmbientHumidity.byExp);
			settings.Add("AmbientHumidity", burnParam.tMeasValAmbientHumidity.Value.fValue.ToString(mode, CultureInfo.InvariantCulture.NumberFormat));

			int iPeriod = 0;
			// The required period is stored in ms: seconds times 1000, minutes times 60000, so 15
			// minutes give 900000; any other unit leaves the entry out.
			switch ((Einheit)burnParam.tMeasValParticleDuration.wUnit)
			{
				case Einheit.von_Second:
					iPeriod =(int) (burnParam.tMeasValParticleDuration.Value.fValue * 1000);
					break;
				case Einheit.von_Minute:
					iPeriod =(int)(burnParam.tMeasValParticleDuration.Value.fValue * 60 * 1000);
					break;
				default:
					iPeriod = -1;
					break;
			}
			if (iPeriod >= 0)
			{
				settings.Add("RequiredPeriod", iPeriod.ToString());
			}

			if (burnParam.HasValidLoadRange)
			{
				// Load range 0 and 1 give the localized partial and full load texts; other values
				// add nothing.
				switch ((int)burnParam.tMeasValLoadRange.Value.fValue)
				{
					case 0:
						settings.Add("LoadRange", Localize.GetText(m_rm, "PartialLoad.Text"));
						break;
					case 1:
						settings.Add("LoadRange", Localize.GetText(m_rm, "FullLoad.Text"));
						break;
				}
			}

		}

		/// <summary>
		/// Adds the particle-probe entries of record 23 to the settings: raw particle value,
		/// firmware versions, serial numbers, service dates and uncertainties.
		/// </summary>
		private void SetExtraParticle(PROTOEXTRA_PARTICLE particleExtras, ref Dictionary<string,string> settings)
		{
			float raw;
			// The raw value is kept as is in the first unit and converted through ISO units from
			// the second; any other unit leaves the entry out.
			switch ((Einheit)particleExtras.tParticleRaw.tMeasValue.wUnit)
			{
				case Einheit.ugPermSquareMeterPerSecond:
					raw = particleExtras.tParticleRaw.tMeasValue.Value.fValue;
					break;
				case Einheit.ugPerMinus2CubicMinutes:
					var fIsoValue = UnitConv.UserToISO(particleExtras.tParticleRaw.tMeasValue.Value.fValue, Units.PartikelVolStr);
					raw = UnitConv.ISOToUser(fIsoValue, Units.PartikelFlaechenstr);
					break;
				default:
					raw = float.MinValue;
					break;
			}
			if (raw > float.MinValue)
			{
				settings.Add("ParticleRaw", raw.ToString("F0", CultureInfo.InvariantCulture.NumberFormat));
			}

			settings.Add("FirmwareVersionProbe", FormatFirmwareVersion(particleExtras.wFirmwareVersion_Probe));
			settings.Add("FirmwareVersionBox", FormatFirmwareVersion(particleExtras.wFirmwareVersion_Box));

			// A serial number of 0 is treated as absent.
			if (particleExtras.dwSerialNumber_Box != 0)
				settings.Add("SerialNumberBox", FormatSerialNumber(particleExtras.dwSerialNumber_Box));
			if (particleExtras.dwSerialNumber_Probe != 0)
				settings.Add("SerialNumberProbe", FormatSerialNumber(particleExtras.dwSerialNumber_Probe));

			try
			{
				// A stored date that does not form a valid calendar date throws
				// ArgumentOutOfRangeException and the entry is simply left out.
				DateTime dtLastServiceProbe = new DateTime(particleExtras.tLastService_Probe.wYear,
					particleExtras.tLastService_Probe.byMonth,
					particleExtras.tLastService_Probe.byDay);
				settings.Add("LastServiceProbe", DateConverter.ToDateString(dtLastServiceProbe));
			}
			catch (ArgumentOutOfRangeException)
			{
			}

			try
			{
				DateTime dtLastServiceBox = new DateTime(particleExtras.tLastService_Box.wYear,
					particleExtras.tLastService_Box.byMonth,
					particleExtras.tLastService_Box.byDay);
				settings.Add("LastServiceBox", DateConverter.ToDateString(dtLastServiceBox));
			}
			catch (ArgumentOutOfRangeException)
			{
			}

			settings.Add("COUncertainty95", particleExtras.fParticleCOUncertainty_95.ToString("F1", CultureInfo.InvariantCulture.NumberFormat));
			settings.Add("MassUncertainty95", particleExtras.fParticleMassUncertainty_95.ToString("F1", CultureInfo.InvariantCulture.NumberFormat));

		}

		/// <summary>
		/// Maps a particle limit code to a limit value: codes 0–4 give 20, 60, 90, 100 and 150,
		/// divided by 1000 (code 0 → 0.020).
		/// </summary>
		private static float GetParticleLimit(byte byfValue)
		{
			float fLimit = float.MinValue;
			switch (byfValue)
			{
				case 0: //kLimitBimSchV1_3: 
					fLimit = 20f;  
					break;
				case 1: //kLimitBimSchV1_4:  
					fLimit = 60f; 
					break;
				case 2: //kLimitRegelheizung: 
					fLimit = 90f;  
					break;
				case 3: //kLimitNeuanlage:    	 
					fLimit = 100f;  
					break;
				case 4: //kLimitBestand:   
					fLimit = 150f;  
					break;
			}

			fLimit	/= 1000.0f;

			return fLimit;
		}
    
		/// <summary>
		/// Deletes one stored log by its item ID with memory sub-code 0x0c and invalidates the
		/// cached protocol list.
		/// </summary>
		public override void DeleteProtocol(Protocol protocol)
		{
			lock( this )
			{
				byte[] byOPId = (byte[])protocol.ID;
				int iOPIdSize = byOPId.Length;
				byte[] DeleteLog = new byte[3+iOPIdSize];
				DeleteLog[0] = OP_MEMORY; 
				DeleteLog[1] = 0x0c;
				DeleteLog[2] = 0x00;
				for (int j=0; j<iOPIdSize; j++)
					DeleteLog[j+3] = byOPId[j];

				byte[] DeleteLogsynchro = m_obberaProtokoll.TransceiveData(DeleteLog, DeleteLog.Length);
				
				if (DeleteLogsynchro == null)
					ThrowError(DeviceError.InvalidResponse);

				m_bProtocolsLoaded = false;
			}
		}
		#endregion

		public override DateTime FirmwareDate
		{
			get
			{
				byte[] extractdata	= SimpleRead( OPCode330.GET_VERSION );
				// Version payload bytes 4, 5 and 6 are day, month and year minus 2000.
				return new DateTime((int)extractdata[6]+2000, (int)extractdata[5], (int)extractdata[4]);
			}
		}

		public override string FirmwareVersion
		{
			get
			{
				byte[] bGetVersion	= new byte[1];
				bGetVersion[0]		= OP_GET_VERSION;
				byte[] rBuffer		= m_obberaProtokoll.TransceiveData(bGetVersion, bGetVersion.Length);
				// The version word is taken from offset 6 of the reply as received, without
				// ExtractData.
				UInt16 fw				= BitConverter.ToUInt16(rBuffer, 6);
				return FormatFirmwareVersion(fw);
			}
		}

		public MeasState MeasState
		{
			get 
			{
				byte[] extractdata2 = SimpleRead( OPCode330.GET_MEASSTATE );
				// The state must be exactly one byte and is cast to MeasState.
				if ( extractdata2.Length != 1 )
					ThrowError( DeviceError.InvalidResponse );

				MeasState		nRetValue	= (MeasState)extractdata2[0];
				return nRetValue;
			}
		}

		public override bool LCDBeleuchtung 
		{ 
			set 
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				byte		aBelOn	= 0;
				if ( value == true )
					aBelOn		= 1;

				// Backlight on is sent as 1, off as 0; the reply is not checked.
				byte[] lcdbeleuchtungCommand	= new byte[2];
				lcdbeleuchtungCommand[0]		= OP_SET_BACKLIGHT;
				lcdbeleuchtungCommand[1]		= aBelOn;

				m_obberaProtokoll.TransceiveData(lcdbeleuchtungCommand, 2);
			} 
		}

		public override float NO2Add 
		{
			set
			{
				// Accepts 0–99; the base model refuses the write for the GBR country version.
				if ( value < 0 || value > 99 )
					ThrowError( DeviceError.ValueNotallowed );

				if ( IsObbera335or340 == false )
				{
					if ( m_countryVersion == CountryVersion.GBR )
						ThrowError( DeviceError.CountryAccessProhibited );
				}

				// The value is written first and then applied with an OP_INIT_FLUEGAS_VALS
				// command; only a missing reply to the second step is reported.
				SetFloatValue( OPCode330.SET_NO2_ADD, value );

				byte[] NO2AddCommand	= new byte[3];
				NO2AddCommand[0]		= OP_INIT_FLUEGAS_VALS;
				NO2AddCommand[1]		= 0x11;
				NO2AddCommand[2]		= 0x01;

				byte[]	NO2AddCommand_ynchro = m_obberaProtokoll.TransceiveData(NO2AddCommand, 3);

				if ( NO2AddCommand_ynchro == null )
					ThrowError( DeviceError.TimedOut );            
			}
			get 
			{ 
				lock( this )
				{
					return GetFloatValue( OPCode330.GET_NO2_ADD ); 
				}
			}
		}

		public override float O2Reference 
		{ 
			set
			{
				// Writing is refused on the larger variants, so the base-model country check below
				// is the only path left; CHN and GBR versions are refused as well.
				if ( IsObbera335or340 == true ) 
					ThrowError( DeviceError.CountryAccessProhibited );

				if ( value < 0 || value > 25 )
					ThrowError( DeviceError.ValueNotallowed );

				if ( IsObbera335or340 == false )
				{
					if ( m_countryVersion == CountryVersion.CHN
						|| m_countryVersion == CountryVersion.GBR )
						ThrowError( DeviceError.CountryAccessProhibited );
				}

				SetFloatValue( OPCode330.SET_O2REF, value );
				byte[]	buffer;

				byte[] O2RefCommand = new byte[3];
				O2RefCommand[ 0] = OP_INIT_FLUEGAS_VALS;
				O2RefCommand[ 1] = (byte)0x11;
				O2RefCommand[ 2] = (byte)0x00;

				buffer = m_obberaProtokoll.TransceiveData( O2RefCommand, 3 );

				if (buffer == null)
					ThrowError(DeviceError.TimedOut);
			}
			get 
			{ 
				lock (this)
				{
					float fO2 = GetFloatValue(OPCode330.GET_O2REF);
					// The larger variants report float.MinValue instead of the device value.
					if (IsObbera335or340 == true)
						fO2 = float.MinValue;

					return fO2;
				}
			}
		}

		#region private Methods
		/// <summary>
		/// Sends a single-byte command and returns the unwrapped payload; no reply gives TimedOut
		/// and an unreadable reply gives InvalidResponse, both logged with the opcode. Requires an
		/// open connection.
		/// </summary>
		private byte[] SimpleRead( OPCode330 opCode )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			var	rBuffer		= m_obberaProtokoll.TransceiveData( new byte[] { (byte)opCode }, 1 );
			if ( rBuffer == null )
			{
				OnLogMessage( LogType.Standard, 100, "SimpleRead. No response, OpCode " + opCode.ToString() );
				ThrowError( DeviceError.TimedOut);
			}
			var extractdata		= m_obberaProtokoll.ExtractData( rBuffer ); 
			if ( extractdata == null )
			{
				OnLogMessage( LogType.Standard, 100, "SimpleRead. Invalid response. OpCode " + opCode.ToString() );
				DumpBuffer( rBuffer );
				ThrowError( DeviceError.InvalidResponse );
			}
			return extractdata;
		}

		/// <summary>
		/// Like SimpleRead but for a complete command buffer; used for every multi-byte request
		/// whose reply must be present.
		/// </summary>
		private byte[] FullRead( byte[] byCode )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			var	pData		= m_obberaProtokoll.TransceiveData( byCode, byCode.Length );
			if ( pData == null )
			{
				OnLogMessage( LogType.Standard, 100, "FullRead. No response, OpCode " + (int)byCode[0] );
				ThrowError( DeviceError.TimedOut);
			}
			var byExtraData2 = m_obberaProtokoll.ExtractData( pData );
			if ( byExtraData2 == null )
			{
				OnLogMessage( LogType.Standard, 100, "FullRead. Invalid response. OpCode " + (int)byCode[0] );
				DumpBuffer( pData );
				ThrowError( DeviceError.InvalidResponse );
			}

			return byExtraData2;
		}

		/// <summary>
		/// Reads a 4-byte float; any other payload length gives InvalidResponse.
		/// </summary>
		private float GetFloatValue( OPCode330 opCode )
		{
			var	rBuffer		= SimpleRead( opCode );
			if ( rBuffer.Length != 4 )
				ThrowError( DeviceError.InvalidResponse );
     
			return BitConverter.ToSingle( rBuffer, 0 );
		}

		/// <summary>
		/// Sends the opcode followed by the value's 4 little-endian float bytes; only a missing
		/// reply is reported.
		/// </summary>
		private void SetFloatValue( OPCode330 opCode, float fValue )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			var pVal			= BitConverter.GetBytes( fValue );
			byte[]	buffer		= new byte[1+pVal.Length];
			buffer[0]			= (byte)opCode;
			for ( var i=0; i<pVal.Length; i++ )
				buffer[i+1]		= pVal[i];

			var	rBuffer			= m_obberaProtokoll.TransceiveData( buffer, buffer.Length );
			if ( rBuffer == null )
				ThrowError( DeviceError.TimedOut );
		}

		/// <summary>
		/// Decodes a packed 32-bit date: bits 26–31 are the year after 2000, bits 17–25 the day of
		/// the year minus one, bits 12–16 the hour, 6–11 the minute and 0–5 the second. The day of
		/// the year is turned into month and day by subtracting month lengths: day 45 of 2021 is 45
		/// - 31 = 14, so February 14.
		/// </summary>
		private DateTime LongToDateTime( uint iLongDate )
		{
			var	iYear			= ((iLongDate >> 26) & 0x3f) + 2000;
			var	iMonth			= (uint)1;
			var	iDayOfYear		= ((iLongDate >> 17) & 0x1ff) + 1;
			var	iHour			= (iLongDate >> 12) & 0x001f;
			var	iMinutes		= (iLongDate >> 6) & 0x003f;
			var	iSecs			= (iLongDate >> 0) & 0x003f;

			for ( ; ;)
			{
				var	days		= (uint)DateTime.DaysInMonth( (int)iYear, (int)iMonth );

				if ( days >= iDayOfYear )
					break;

				iMonth			+= 1;
				iDayOfYear		-= days;
			}

			return new DateTime( (int)iYear, (int)iMonth, (int)iDayOfYear, (int)iHour, (int)iMinutes, (int)iSecs );
		}
		#endregion

		/// <summary>
		/// Read or set date time
		/// </summary>
		public override DateTime DateTime 
		{ 
			set 
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				// Only the years 2000 to 2099 are accepted.
				if ( value.Year < 2000 || value.Year > 2099 )
					ThrowError( DeviceError.DateOutsideSupportedRange );

				DateTime actTime					= value;
				// One second is added before sending, presumably to allow for the time the command
				// takes to arrive; the device keeps the later value.
				actTime								= actTime.AddSeconds(1);
				
				byte[] timedateCommand				= new byte[9];
				timedateCommand[0]					= OP_SET_TIMEDATE;
				timedateCommand[1]					= (byte)actTime.Hour;
				timedateCommand[2]					= (byte)actTime.Minute;
				timedateCommand[3]					= (byte)actTime.Second;
				timedateCommand[4]					= 0;
				// The year goes out as a little-endian word: 2024 (0x07E8) is sent as 0xE8, 0x07.
				timedateCommand[5]					= (byte)(actTime.Year & 0xff);
				timedateCommand[6]					= (byte)(actTime.Year >> 8);
				timedateCommand[7]					= (byte)actTime.Month;
				timedateCommand[8]					= (byte)actTime.Day;
				int oldTimeout						= m_obberaProtokoll.Transactor.InitialTimeout;
				m_obberaProtokoll.Transactor.InitialTimeout = 3000;
				byte[] timedateCommand_ynchro       = m_obberaProtokoll.TransceiveData(timedateCommand, 9);
				m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

				if ( timedateCommand_ynchro == null )
					ThrowError( DeviceError.TimedOut );
			} 
			get 
			{ 
				byte[] extractdata2		= SimpleRead( OPCode330.GET_TIMEDATE );
				// Reply layout: hour, minute, second in bytes 0–2, year as a 16-bit word at 4,
				// month at 6 and day at 7.
				var usYear				= BitConverter.ToInt16(extractdata2, 4);
				var tMonth				= unchecked((sbyte)extractdata2[6]);
				var tDay				= unchecked((sbyte)extractdata2[7]);
				var tHour				= unchecked((sbyte)extractdata2[0]);
				var tMin				= unchecked((sbyte)extractdata2[1]);
				var tSec				= unchecked((sbyte)extractdata2[2]);
				return new DateTime( usYear, tMonth, tDay, tHour, tMin, tSec );
			} 
		}

		/// <summary>
		/// Date of last service
		/// </summary>
		public override DateTime LastServiceDate
		{
			get
			{
				byte[] extractdata2		= SimpleRead( OPCode330.GET_LASTSERVICEDATE );
				// Year as a 16-bit word at 0, month at 2 and day at 3.
				int usYear				= BitConverter.ToInt16(extractdata2, 0);
				sbyte tMonth				= (sbyte)extractdata2[2];
				sbyte tDay				= (sbyte)extractdata2[3];
				return new DateTime(usYear, tMonth, tDay);
			}
		}

		/// <summary>
		/// Return the qa version of the instrument.
		/// </summary>
		public override string qAVersion
		{
			get
			{
				byte[] extractdata2		= SimpleRead( OPCode330.GET_QAVERSION );
				// Byte 1 is shown in decimal before the point and byte 0 as two hex digits after
				// it, so bytes 0x05, 0x02 give "2.05".
				return string.Format("{0}.{1:X02}", extractdata2[1], extractdata2[0]);
			}
		}

		/// <summary>
		/// Return the qa release date of the instrument.
		/// </summary>
		public override DateTime qADate
		{
			get
			{
				byte[] byGetQA		= SimpleRead( OPCode330.GET_QAVERSION );
				// The QA date uses the same reply: year at 4, month at 6, day at 7.
				return new DateTime((int)BitConverter.ToUInt16(byGetQA, 4), byGetQA[6], byGetQA[7]);
			}
		}

		/// <summary>
		/// Return operating hours of the instrument (OpCode GET_OPERATING_HOURS)
		/// </summary>
		public override float OperatingHours
		{
			get
			{
				return BitConverter.ToSingle(this.SimpleRead(OPCode330.GET_OPERATING_HOURS), 0);
			}
		}

		public override int AdditionalOnlineDigits
		{
			set
			{
				m_AdditionalOnlineDigits = value;
			}
			get
			{
				return m_AdditionalOnlineDigits;
			}
		}

		/// <summary>
		/// Returns the device's display text for a unit number, cached in m_fieldUnits after the
		/// first lookup. The text is string number unit + 84, so unit 3 requests string 87 as the
		/// bytes 0x57, 0x00.
		/// </summary>
		public override string GetUnitName330( int uUnit )
		{
			for ( int i=0; i<m_fieldUnits.Count; i++ )
			{
				if ( m_fieldUnits.GetFieldName(i) == uUnit.ToString() )
				{
					return m_fieldUnits.GetField(i);
				}
			}

			int iUnitCount	= uUnit + 84;
			byte[] byData	= new byte[3];
			byData[0]		= OP_GET_STRING;
			byData[1]		= (byte)(iUnitCount & 0xff);
			byData[2]		= (byte)((iUnitCount & 0xff00) >> 8);

			byte[] retdata1 = m_obberaProtokoll.TransceiveData( byData, byData.Length );
			if ( retdata1 == null )
				this.ThrowError( DeviceError.InvalidResponse, "GetUnitName330 1" );

			byte[] retdata2 = m_obberaProtokoll.ExtractData( retdata1 );
			// An unreadable reply gives "Unit N"; that fallback is cached too, so the device is
			// not asked again for this unit.
			string strRetValue = "Unit " + uUnit.ToString();
			if ( retdata2 != null )
			{
				strRetValue = ConvertByteToString( retdata2, 0, retdata2.Length/2 ).Trim();
			}
			m_fieldUnits.AddField( uUnit.ToString(), strRetValue );
			return strRetValue;
		}
    
		/// <summary>
		/// Returns the display text for a view ident. It fetches the list of displayed values,
		/// finds the 12-byte record whose Int32 at +0 equals the ident, and reads the string whose
		/// number is in bytes +8 and +9. Found texts are cached; the "View" fallback for an unknown
		/// ident is not.
		/// </summary>
		private string GetIdentName330( int uIdent )
		{
			//make it faster
			for ( int i=0; i<m_fieldViewIdents.Count; i++ )
			{
				if ( m_fieldViewIdents.GetFieldName(i) == uIdent.ToString() )
				{
					return m_fieldViewIdents.GetField(i);
				}
			}
      
			// read all strings showed on the instrument
			byte[] byCommand			= new byte[5];
			byCommand[0]				= OP_GET_FLUEGAS_VALS;
			byCommand[1]				= 2;

			byte[] byRetValues			= m_obberaProtokoll.TransceiveData( byCommand, 5 );
			if ( byRetValues == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byData				= m_obberaProtokoll.ExtractData( byRetValues );
			if ( byData == null )
				ThrowError( DeviceError.TimedOut );

			int iCount					= byData.Length / 12;

			for ( int i=0; i<iCount; i++ )
			{
				int iRecIdent			= BitConverter.ToInt32( byData, 12*i );
				if ( iRecIdent == uIdent )
				{
					byte[] iIdentNumber = new byte[3];
					iIdentNumber[0]		= OP_GET_STRING;
					iIdentNumber[1]		= byData[12*i+8];
					iIdentNumber[2]		= byData[12*i+9];
					byte[] rBuffer		= m_obberaProtokoll.TransceiveData( iIdentNumber, iIdentNumber.Length );
					if ( rBuffer == null )
						this.ThrowError( DeviceError.InvalidResponse, "GetIdentName330 1" );

					byte[] extractdata	= m_obberaProtokoll.ExtractData( rBuffer );
					if ( extractdata == null )
						this.ThrowError( DeviceError.InvalidResponse, "GetIdentName330 2" );

					string ident		= ConvertByteToString( extractdata, 0, extractdata.Length/2 );
					m_fieldViewIdents.AddField( uIdent.ToString(), ident );

					return ident;
				}
			}
			this.OnLogMessage( LogType.Standard, 922, "ViewIdent not found " + uIdent.ToString("X02"));
			return "View" + uIdent.ToString();
		}

		/// <summary>
		/// Returns "unit ident" display strings for every value the user has configured on the
		/// device. The count comes from GET_NUM_FLUEGAS_VAL and the values as 15-byte records,
		/// ident Int32 at 0 and unit Int16 at 8. A record length that does not match the count
		/// gives InvalidResponse.
		/// </summary>
		public override string[] ReadOnlineConfiguration()
		{
			m_bStarted					= false;

			byte[] byCommand			= new byte[5];
			byCommand[0]				= OP_GET_FLUEGAS_VALS;

			// This request's payload is not used further; only a missing or unreadable reply
			// matters.
			byte[] pData				= m_obberaProtokoll.TransceiveData( byCommand, 5 );
			if ( pData == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byData				= m_obberaProtokoll.ExtractData( pData );
			if ( byData == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byAnzahl				= SimpleRead( OPCode330.GET_NUM_FLUEGAS_VAL  );

			int iAnzahlUser				= (int)byAnzahl[0];
			byte[] byUsedFlue			= SimpleRead( OPCode330.GET_ALL_FLUEGAS_VAL );

			if ( byUsedFlue.Length != iAnzahlUser * 15 )
				ThrowError( DeviceError.InvalidResponse );

			string[] result = new string[iAnzahlUser];
			for (int i=0; i<iAnzahlUser; i++)
			{
				string strIdent = GetIdentName330( BitConverter.ToInt32(byUsedFlue,15*i) );
				string strUnit	= GetUnitName330( BitConverter.ToInt16(byUsedFlue, 15*i+8) );
				result[i]	= strUnit + " " + strIdent;
				result[i]	= result[i].Trim();
			}

			return result;
		}

		/// <summary>
		/// Collects the current measured values in the ZIV naming scheme. User values with the
		/// short idents 0xFF01–0xFF06 come first (boiler temperature, smoke numbers and oil
		/// derivate, the latter two only when the active fuel supports soot measurement), then
		/// every flue-gas or country value. Invalid values are returned as "0" with the error
		/// "ERR_NOT_VALID".
		/// </summary>
		public override ActualMeasurementValue[] GetActualMeasurement()
		{
			System.Collections.Generic.List<ActualMeasurementValue> retValueList = new System.Collections.Generic.List<ActualMeasurementValue>();
			//Expect in [0] a message with the actual fuel index.
			byte[] rBuffer = SimpleRead(OPCode330.GET_ACT_FUEL_NR);

			if (rBuffer == null)
				ThrowError(DeviceError.InvalidResponse);

			if (rBuffer.Length < 1)
				ThrowError(DeviceError.InvalidResponse);

			// read fuel data of the actual fuel
			byte[] byFuelUserCommand		= new byte[2];
			byFuelUserCommand[0] = OP_GET_FUELUSER;

			byFuelUserCommand[1] = rBuffer[0];

			byte[] byFuelUserRetValue = m_obberaProtokoll.TransceiveData( byFuelUserCommand, 2 );
			if ( byFuelUserRetValue == null )
				ThrowError( DeviceError.InvalidResponse );

			byte[] byFuelUserData = m_obberaProtokoll.ExtractData( byFuelUserRetValue );
			if (byFuelUserData == null)
				ThrowError(DeviceError.InvalidResponse);

			bool	bSootAvailable = false;
			// Bit 0 of fuel data byte 64 tells whether the active fuel supports smoke numbers.
			if ( (byFuelUserData[64] & 0x01) == 0x01 )
				bSootAvailable = true;

			byte[] byAktUserData		= SimpleRead( OPCode330.GET_ALL_ACT_USER_VAL );
			if (byAktUserData == null)
				ThrowError(DeviceError.InvalidResponse);
			// User values come as 15-byte records: short ident at 0, float value at 4, unit word
			// at 8, decimals at 10.
			int iActCount				= byAktUserData.Length / 15 ;
			for (int i=0; i<iActCount; i++)
			{
				int iIdent	= System.BitConverter.ToInt32( byAktUserData, 15*i + 4 );
				Single iValue		= System.BitConverter.ToSingle( byAktUserData, 15*i + 4 );
				int		iShortIdent	= System.BitConverter.ToUInt16( byAktUserData, 15*i );
				int		iNence		= byAktUserData[ 15*i+10 ];
				string strValue		= "-";

				switch ( iIdent )
				{
					case -1:
					case 0x80:
					case 0x81:
					case 0x82:
					case 0x83:
					case 0x84:
					case 0x85:
						strValue = "-";
						break;
					default:
						// Only magnitudes below 10000 are formatted; anything larger is treated as
						// invalid.
						if ( iValue > -10000 && iValue < 10000 )
						{
							strValue = this.ConvertValueToString( iValue, iIdent, iNence, 1f, NumberFormatInfo.CurrentInfo );
						}
						else
						{
							strValue = "-";
						}
						break;
				}

				ActualMeasurementValue actValue = new ActualMeasurementValue();

				var iUnitShort			= BitConverter.ToUInt16(byAktUserData, 15 * i + 8);
				string strUnit			= ZIV.GetUnitNameZIV2013(iUnitShort);

				actValue.NameZIV		= string.Empty;
				actValue.UnitZIV		= strUnit;
				actValue.Average		= string.Empty;

				if ( strValue.Equals("-") )
				{
					actValue.ValueAsString	= "0";
					actValue.Error			= "ERR_NOT_VALID";
				}
				else
				{
					actValue.ValueAsString	= strValue;
					actValue.Error			= "ERR_NONE";
				}

				switch ( iShortIdent )
				{
					case 0xFF01:
						actValue.NameZIV = "T_Boiler";
						retValueList.Add( actValue );
						break;
					case 0xFF02:
						if ( bSootAvailable == false )
							break;
						actValue.NameZIV = "Soot_1";
						retValueList.Add( actValue );
						break;
					case 0xFF03:
						if ( bSootAvailable == false )
							break;
						actValue.NameZIV = "Soot_2";
						retValueList.Add( actValue );
						break;
					case 0xFF04:
						if ( bSootAvailable == false )
							break;
						actValue.NameZIV = "Soot_3";
						retValueList.Add( actValue );
						break;
					case 0xFF05: 
						if ( bSootAvailable == false )
							break;
						actValue.NameZIV = "SootAvg";
						retValueList.Add( actValue );
						break;
					case 0xFF06:				
						if ( bSootAvailable == true )
						{
							actValue.NameZIV	= "OilDeriv";
							// The oil-derivate flag is inverted for the output: a reading starting
							// with "0" is reported as "1" and one starting with "1" as "0"; other
							// readings add nothing.
							if ( strValue.StartsWith("0") )
							{
								actValue.ValueAsString	= "1";
								actValue.Error			= "ERR_NONE";
								retValueList.Add( actValue );
							}
							else if ( strValue.StartsWith("1") )
							{
								actValue.Error			= "ERR_NONE";
								actValue.ValueAsString	= "0";
								retValueList.Add( actValue );
							}
						}
						break;
				}
			}

			//gets the measurement configuration.
			byte[] byUsedCountryIdents	= this.SimpleRead( OPCode330.GET_MEASCONFIG );
			if ( byUsedCountryIdents == null )
				ThrowError( DeviceError.InvalidResponse );

			if ( byUsedCountryIdents.Length < 1 )
				ThrowError( DeviceError.InvalidResponse );

			byte[] byFlueCommand		= new byte[ 5 ];
			byFlueCommand[0]			= OP_GET_FLUEGAS_VALS;

			byte[] pData				= m_obberaProtokoll.TransceiveData( byFlueCommand, 5 );
			if ( pData == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byFlueData2			= m_obberaProtokoll.ExtractData( pData );
			if ( byFlueData2 == null )
				ThrowError( DeviceError.TimedOut );

			var	cmd					= OPCode330.GET_ALL_FLUEGAS_VAL;
			// A configuration byte of 0x04 selects the full flue-gas list, any other value the
			// country-specific list.
			if ( byUsedCountryIdents[0] != 0x04 )
				cmd					= OPCode330.GET_COUNTRY_VALS;

			byte[] byUsedFlue		= SimpleRead( cmd );
			int iAnzahlUser			= byUsedFlue.Length / 15;

			for( var i=0; i<iAnzahlUser; i++ )
			{
				ActualMeasurementValue measValue = new ActualMeasurementValue();
				string strMeasValue		= "-";
				try
				{
					// Values whose 4 bytes are all 0xFF are invalid and stay "-".
					if ( byUsedFlue[15*i+4] != 0xff ||
						byUsedFlue[15*i+5] != 0xff ||
						byUsedFlue[15*i+6] != 0xff ||
						byUsedFlue[15*i+7] != 0xff )
					{
						float fVal			= BitConverter.ToSingle( byUsedFlue, 15*i+4 );
						int iValIdent		= BitConverter.ToInt32( byUsedFlue, 15*i+4 );
						int iValNence		= byUsedFlue[15*i+10] - m_AdditionalOnlineDigits;
						float fFactor		= 1;
						// On the larger variants a record whose byte 1 is 9 has a scaling factor,
						// read with OP_GET_FACTOR using the record's 4-byte ident.
						if ( IsObbera335or340 == true && byUsedFlue[15*i+1] == 9 )
						{
							byte[] byFactorCommand	= new byte[5];
							byFactorCommand[0]		= OP_GET_FACTOR;
							for ( var x=0; x<4; x++ )
								byFactorCommand[x+1]	= byUsedFlue[15*i+x];

							var	pRec			= FullRead( byFactorCommand );
							fFactor				= BitConverter.ToSingle( pRec, 0 );
						}
						strMeasValue = ConvertValueToString( fVal, iValIdent, iValNence, fFactor, NumberFormatInfo.CurrentInfo );
					}
				}
				catch
				{
				}

				// Name and unit are also given as raw numbers prefixed with "I_" and "U_" besides
				// the ZIV names.
				measValue.Name			= "I_" + BitConverter.ToInt32( byUsedFlue, 15*i ).ToString();
				measValue.Unit			= "U_" + BitConverter.ToInt16( byUsedFlue, 15*i+8 );

				string strAverage		= string.Empty;
				string strUnitZIV		= ZIV.GetUnitNameZIV2013( BitConverter.ToUInt16( byUsedFlue, 15*i+8 ) );
				string strNameZIV		= ZIV.GetIdentNameZIV2013( BitConverter.ToInt32( byUsedFlue, 15*i ), ref strUnitZIV, ref strAverage );

				measValue.NameZIV		= strNameZIV;
				measValue.UnitZIV		= strUnitZIV;
				measValue.Average		= strAverage;

				if ( strMeasValue.Equals("-") )
				{
					measValue.ValueAsString	= "0";
					measValue.Error			= "ERR_NOT_VALID";
				}
				else
				{
					measValue.ValueAsString	= strMeasValue;
					measValue.Error			= "ERR_NONE";
				}
				retValueList.Add( measValue );
			}
			return retValueList.ToArray(); 
		}

		/// <summary>
		/// Maps each configured flue-gas value to a norm ID from its ident and unit; combinations
		/// not listed give 0, so the array always has one entry per configured value.
		/// </summary>
		public override int[] ReadOnlineNormIDs()
		{
			m_bStarted					= false;

			byte[] byCommand			= new byte[5];
			byCommand[0]				= OP_GET_FLUEGAS_VALS;

			byte[] pData				= m_obberaProtokoll.TransceiveData( byCommand, 5 );
			if ( pData == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byData				= m_obberaProtokoll.ExtractData( pData );
			if ( byData == null )
				ThrowError( DeviceError.TimedOut );

			byte[] byAnzahl				= SimpleRead( OPCode330.GET_NUM_FLUEGAS_VAL );
			int iAnzahlUser				= (int)byAnzahl[0];
			byte[] byUsedFlue			= SimpleRead( OPCode330.GET_ALL_FLUEGAS_VAL );

			if ( byUsedFlue.Length != iAnzahlUser * 15 )
				ThrowError( DeviceError.InvalidResponse );

			var	list				= new System.Collections.Generic.List<int>();
			for( var i=0; i<iAnzahlUser; i++ )
			{
				int normId		= 0;
				var iIdent		= BitConverter.ToInt32( byUsedFlue, 15*i );
				int iUnit		= BitConverter.ToInt16( byUsedFlue, 15*i+8 );

				switch( iIdent )
				{
					case 0x0101:
						if ( iUnit == 1 )	normId = 1101;
						if ( iUnit == 2 )	normId = 1102;
						break;
					case 0x0102:
						if ( iUnit == 1 )	normId = 1001;
						if ( iUnit == 2 )	normId = 1002;
						break;
					case 0x0103:
						if ( iUnit == 1 )	normId = 1201;
						if ( iUnit == 2 )	normId = 1202;
						break;
					case 0x0107:
						if ( iUnit == 1 )	normId = 1301;
						if ( iUnit == 2 )	normId = 1302;
						break;
					case 0x0301:
						if ( iUnit == 23 )	normId = 4010;
						if ( iUnit == 24 )	normId = 4011;
						if ( iUnit == 25 )	normId = 4012;
						break;
					case 0x0901:
						if ( iUnit == 130 )	normId = 2003;
						break;
					case 0x0902:
						if ( iUnit == 130 )	normId = 2303;
						if ( iUnit == 131 )	normId = 2304;
						break;
					case 0x0903:
						if ( iUnit == 130 )	normId = 2703;
						if ( iUnit == 131 )	normId = 2704;
						break;
					case 0x0906:
						if ( iUnit == 130 )	normId = 2103;
						if ( iUnit == 131 )	normId = 2104;
						break;
					case 0x0907:
						if ( iUnit == 130 )	normId = 2403;
						if ( iUnit == 131 )	normId = 2404;
						break;
					case 0x0909:
						if ( iUnit == 130 )	normId = 2603;
						if ( iUnit == 131 )	normId = 2604;
						break;
					case 0x090C:
						normId = 5121;
						break;
					case 0x090D:
						if ( iUnit == 130 )	normId = 3603;
						if ( iUnit == 131 )	normId = 3604;
						break;
					case 0x090E:
						if ( iUnit == 130 )	normId = 2503;
						if ( iUnit == 131 )	normId = 2504;
						break;
					case 0x0916:
						normId = 5020;
						break;
					case 0x0919:
						if ( iUnit == 130 )	normId = 3803;
						if ( iUnit == 131 )	normId = 3804;
						break;
					case 0x091A:
						if ( iUnit == 130 )	normId = 3503;
						break;
					case 0x0B01:
						normId = 5321;
						break;
					case 0x0B02:
						normId = 5521;
						break;
					case 0x0B03:
						normId = 5421;
						break;
					case 0x0B07:
						normId = 5221;
						break;
					case 0x0B08:
						normId = 5621;
						break;
				}
				list.Add( normId );
			}
			return list.ToArray(); 
		}

		/// <summary>
		/// Return true if the device connection has online options (e.g. test for NO2->CO).
		/// </summary>
		/// <returns>True if the device connection has online options</returns>
		public override bool HasOnlineOptions()
		{
			// Always true; the panel is built by CreateOnlineOptionsPanel.
			return true;
		}
		
		/// <summary>
		/// Create the panel with the online options.
		/// </summary>
		/// <returns>The online options panel</returns>
		public override Panel CreateOnlineOptionsPanel()
		{
			// Keeping the panel lets InitDevice set its pressure-probe flag and StartOnline read
			// its measurement configuration.
			m_onlineOptionsPanel330 = new OnlineOptionsPanel330(this);
			return m_onlineOptionsPanel330;
		}
		/// <summary>
		/// Prepares an online measurement. For a configuration other than plain flue gas, the user
		/// is asked to confirm a pressure zeroing, which is started followed by a 10-second wait
		/// dialog. When the device does not report being ready, measurement program 4 is selected
		/// and initialized. The first ReadOnlineValues call then starts the chosen program.
		/// </summary>
		public override void StartOnline()
		{
			m_bStarted = false;

			m_measCfg = MeasCfg.Fluegas;
			if ( m_onlineOptionsPanel330 != null )
				m_measCfg = m_onlineOptionsPanel330.MeasCfg;

			if ( m_measCfg != MeasCfg.Fluegas )
			{
				if ( Error.showQuestion( m_rm, 25000 ) )
				{
					byte	byDiffPressureStart = 5;

					// The zeroing parameter is 0x02 for the delta-p configuration and 5 otherwise.
					if ( m_measCfg == MeasCfg.FluegasDeltaP )
						byDiffPressureStart = 0x02;

					byte[] byData = m_obberaProtokoll.TransceiveData( new byte[] { OP_INIT_FLUEGAS_VALS, 0x1f, byDiffPressureStart, 0x00, 0x00, 0x00 },6);
					if ( byData == null )
						ThrowError( DeviceError.TimedOut );

					// wait for 10 seconds
					WaitSomeSeconds wait = new WaitSomeSeconds(10);
					wait.ShowDialog();
				}
			}
			if ( IsOnlineReady() == false )
			{
				byte[] byData = m_obberaProtokoll.TransceiveData(new byte[] { OP_SELECT_MEASPROG, 0x04, 0x00, 0x00, 0x00 },5);
				if ( byData == null )
					ThrowError( DeviceError.TimedOut );

				byData = m_obberaProtokoll.TransceiveData(new byte[] { OP_INIT_FLUEGAS_VALS, 0x02, 0x04, 0x01, 0x00, 0x00 },6);
				if ( byData == null )
					ThrowError( DeviceError.TimedOut );
			}

			m_dateTimeOnlineStarted	= DateTime.Now;
		}

		/// <summary>
		/// Reports false only when the zero flag reads 0; any error while reading it counts as
		/// ready.
		/// </summary>
		public override bool IsOnlineReady()
		{
			try
			{
				byte[] byData = SimpleRead( OPCode330.GET_MEAS_ZEROFLAG );
				if ( byData == null )
					ThrowError( DeviceError.InvalidResponse );

				if( byData[0] == 0x00 )
				{
					return false;
				}
			}
			catch
			{			
			}
			return true;
		}

		/// <summary>
		/// Selects program 4 and sends its stop code (0x03 where StartOnline and ReadOnlineValues
		/// use 0x01 and 0x02).
		/// </summary>
		public override void StopOnline()
		{
			byte[] byData = m_obberaProtokoll.TransceiveData(new byte[] { OP_SELECT_MEASPROG, 0x04, 0x00, 0x00, 0x00 },5);
			if ( byData == null )
				ThrowError( DeviceError.TimedOut );

			byData = m_obberaProtokoll.TransceiveData(new byte[] { OP_INIT_FLUEGAS_VALS, 0x02, 0x04, 0x03, 0x00, 0x00 },6);
			if ( byData == null )
				ThrowError( DeviceError.TimedOut );
		}

		/// <summary>
		/// Returns the current flue-gas values as formatted strings, one per 15-byte record. On the
		/// first call after StartOnline or ReadOnlineConfiguration it starts the measurement
		/// program chosen in m_measCfg. An invalid or unreadable value becomes "-".
		/// </summary>
		public override string[] ReadOnlineValues()
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			if ( m_bStarted == false )
			{
				byte[] byStartProgramm = m_obberaProtokoll.TransceiveData( new byte[] { OP_SELECT_MEASPROG, (byte)m_measCfg, 0x00, 0x00, 0x00 },5);
				if ( byStartProgramm == null )
					ThrowError( DeviceError.TimedOut );

				byStartProgramm = m_obberaProtokoll.TransceiveData( new byte[] { OP_INIT_FLUEGAS_VALS, 0x02, 0x04, 0x02, 0x00, 0x00 },6);
				if ( byStartProgramm == null )
					ThrowError( DeviceError.TimedOut );

				m_bStarted = true;
			}

			byte[] byData = SimpleRead( OPCode330.GET_ALL_FLUEGAS_VAL );
			int iCount = byData.Length / 15;

			string[] values = new string[iCount];

			for (int i=0; i<iCount; i++)
			{
				try
				{
					if ( byData[15*i+4] == 0xff &&
						byData[15*i+5] == 0xff &&
						byData[15*i+6] == 0xff &&
						byData[15*i+7] == 0xff )
							values[i] = "-";
					else
					{
						float fVal = System.BitConverter.ToSingle( byData, 15*i+4 );
						int	iIdent = System.BitConverter.ToInt32( byData, 15 * i + 4 );
						// Decimals from the record, reduced by AdditionalOnlineDigits.
						int	iNence = byData[15*i+10] - this.m_AdditionalOnlineDigits;
						float fifaktor = 1;
						if ( IsObbera335or340 == true && byData[15*i+1] == 9 )
						{
							byte[] pData		= new byte[5];
							pData[0]			= OP_GET_FACTOR;
							for ( var x=0; x<4; x++ )
								pData[x+1]		= byData[15*i+x];

							var	pRec			= FullRead( pData );
							fifaktor			= System.BitConverter.ToSingle( pRec, 0 );
						}
						values[i] = ConvertValueToString( fVal, iIdent, iNence, fifaktor, NumberFormatInfo.CurrentInfo );
					}
				}
				catch
				{
					values[i] = "-";
				}
			}
			return values;
		}

		#region Tox
		/// <summary>
		/// Return the tox sensor data of the instrument
		/// </summary>
		/// <returns></returns>
		public override SensorData[] GetSensorData()
		{
			// Reads the toxic sensor list: 36-byte records holding cell type, output ident and
			// minimum, actual and maximum cut-off at offsets 0, 4, 8, 12 and 16.
			lock( this )
			{
				var retValues	= SimpleRead( OPCode330.GET_TOX_SENSOR_LIST );
				var	iCount		= retValues.Length / 36;

				var	pRet		= new SensorData[iCount];
				for ( var i=0; i<iCount; i++ )
				{
					pRet[i].cellType	= (CellTypes)BitConverter.ToInt32(  retValues, 36*i );
					pRet[i].iOutIdent	= BitConverter.ToInt32(  retValues, 36*i +  4 );
					pRet[i].fMin		= BitConverter.ToSingle( retValues, 36*i +  8 );
					pRet[i].fActual		= BitConverter.ToSingle( retValues, 36*i + 12 );
					pRet[i].fMax		= BitConverter.ToSingle( retValues, 36*i + 16 );
				}
				return pRet;
			}
		}

		/// <summary>
		/// Writes a new cut-off value for a sensor cell and reads the list back to verify it; iCell
		/// is the index of the 36-byte record to compare. A read-back float that is not exactly
		/// equal raises SensorCutoffValueNotChanged.
		/// </summary>
		public override void SetSensorCutOff( int iCell, CellTypes cellType, int iOutIdent, float fNewValue )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			lock( this )
			{
				var	pCell		= BitConverter.GetBytes((int)cellType);
				var	pIdent		= BitConverter.GetBytes(iOutIdent);
				var pNewValue	= BitConverter.GetBytes(fNewValue);
				var pCommand	= new byte[] { OP_SET_TOX_CUTOFF, pCell[0], pCell[1], pCell[2], pCell[3], pIdent[0], pIdent[1], pIdent[2], pIdent[3], pNewValue[0], pNewValue[1], pNewValue[2], pNewValue[3] };
				var pRetValues	= m_obberaProtokoll.TransceiveData( pCommand, pCommand.Length );
				if ( pRetValues == null )
					ThrowError( DeviceError.TimedOut );

				var	pValues		= SimpleRead( OPCode330.GET_TOX_SENSOR_LIST );
				var	fRead		= BitConverter.ToSingle( pValues, 36*iCell+12 );

				if( fRead != fNewValue )
					ThrowError( DeviceError.SensorCutoffValueNotChanged );
			}
		}
		#endregion

		#region User View
		/// <summary>
		/// Reads the user view slots as 8-byte records: view ident Int32 at 0, unit byte at 4,
		/// ident byte at 6; a slot starting with 0x00, 0xFF is empty. Ident and unit texts are
		/// looked up, which may query the device.
		/// </summary>
		public override UserView[] UserView
		{
			get
			{
				var pData	= SimpleRead( OPCode330.GET_USERVIEW  );
				var	iCount	= pData.Length / 8;
				var	pRes	= new UserView[iCount];
				for ( var i=0; i<iCount; i++ )
				{
					if ( pData[8*i] == 0x00 && 
						pData[8*i+1] == 0xff )
					{
						pRes[i].viewIdent		= ViewIdent.Leer;
						pRes[i].strViewIdent	= string.Empty;
						pRes[i].unit			= Einheit.Invalid;
						pRes[i].strUnit			= string.Empty;
						pRes[i].byIdent			= 0;
					}
					else
					{
						var	uiViewIdent			= BitConverter.ToUInt32( pData, 8*i );
						pRes[i].viewIdent		= (ViewIdent)uiViewIdent;
						pRes[i].strViewIdent	= this.GetIdentName330( (int)uiViewIdent );
						pRes[i].unit			= (Einheit)pData[8*i+4];
						pRes[i].strUnit			= this.GetUnitName330( pData[8*i+4] );
						pRes[i].byIdent			= pData[8*i+6];
					}
				}
				return pRes;
			}
			// Writes all view slots in one command (1 + 8 per slot), empty slots as 0x00, 0xFF
			// followed by zeros, then applies them with OP_INIT_FLUEGAS_VALS 0x10. Both steps get
			// a 3 s initial timeout.
			set
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				var	iCount		= value.Length;
				var byMessage	= new byte[8*iCount+1];
				byMessage[0]	= OP_SET_USERVIEW;
				for ( var i=0; i<iCount; i++ )
				{
					if ( value[i].viewIdent == ViewIdent.Leer )
					{
						byMessage[8*i+1]	= 0x00;
						byMessage[8*i+2]	= 0xff;
						byMessage[8*i+3]	= 0x00;
						byMessage[8*i+4]	= 0x00;
						byMessage[8*i+5]	= 0x00;
						byMessage[8*i+6]	= 0x00;
						byMessage[8*i+7]	= 0x00;
						byMessage[8*i+8]	= 0x00;
					}
					else
					{
						var	byIdent			= BitConverter.GetBytes((int)value[i].viewIdent );
						for ( var j=0; j<byIdent.Length; j++ )
							byMessage[8*i+j+1]	= byIdent[j];

						byMessage[8*i+5]	= (byte)value[i].unit;
						byMessage[8*i+6]	= 0x00;
						byMessage[8*i+7]	= value[i].byIdent;
						byMessage[8*i+8]	= 0x00;
					}
				}
				var	iOldTimeout				= m_obberaProtokoll.Transactor.InitialTimeout ;
				m_obberaProtokoll.Transactor.InitialTimeout = 3000;

				var pBuffer					= m_obberaProtokoll.TransceiveData( byMessage, byMessage.Length );
				// wait if instrument slave
				if ( pBuffer == null )
					ThrowError( DeviceError.TimedOut );

				pBuffer						= m_obberaProtokoll.TransceiveData( new byte[] { OP_INIT_FLUEGAS_VALS, 0x10 }, 2 ); 
				// wait if instrument slave
				if ( pBuffer == null )
					ThrowError( DeviceError.TimedOut );
				m_obberaProtokoll.Transactor.InitialTimeout = iOldTimeout;
			}
		}

		/// <summary>
		/// Returns all visible view idents with names, ident byte and available units, built once
		/// and cached until Disconnect. Records are 12 bytes long; those starting with 0x00, 0xFF
		/// are skipped and the result array is trimmed to the idents found.
		/// </summary>
		public override IdentInfo[] GetIdentInfo()
		{
			if ( this.m_IdentInfos == null )
			{
				// The fuel-user reply is checked for presence only; its content is not used.
				var rBuffer					= m_obberaProtokoll.TransceiveData( new byte[] { OP_GET_FUELUSER, 0x00 }, 2);
				if ( rBuffer == null )
					ThrowError( DeviceError.TimedOut );

				var pArray					= m_obberaProtokoll.ExtractData( rBuffer );
				if ( pArray == null )
					ThrowError( DeviceError.TimedOut );

				var rBuffer1				= m_obberaProtokoll.TransceiveData( new byte[] { OP_GET_FLUEGAS_VALS, 0x00, 0x00, 0x00, 0x00 }, 5);
				if ( rBuffer1 == null )
					ThrowError( DeviceError.TimedOut );

				var pArray1					= m_obberaProtokoll.ExtractData( rBuffer1 );
				if ( pArray1 == null )
					ThrowError( DeviceError.TimedOut );

				this.OnLogMessage( LogType.Standard, 999, "GetAllVisibleViewIdents" );
				var pAllIds					= pArray1;

				var iCount					= pAllIds.Length / 12;
				var id						= 0;
				var m_ViewIDeals			= new IdentInfo[iCount];
				uint uiViewIdent;

				for ( var i=0; i<iCount; i++ )
				{
					if ( (pAllIds[12*i+0] != 0x00) ||
						 (pAllIds[12*i+1] != 0xff) )
					{
						uiViewIdent			= BitConverter.ToUInt32( pAllIds, 12*i );
						m_ViewIDeals[id].viewIdent = (ViewIdent)uiViewIdent;
						m_ViewIDeals[id].strViewIdent = GetIdentName330( (Int32)uiViewIdent );
						m_ViewIDeals[id].byIdent = pAllIds[12*i+4];
						// Each ident costs a GetViewUnits request and possibly a string request,
						// so the first call may take a while.
						m_ViewIDeals[id].units = GetViewUnits( (ViewIdent)uiViewIdent );

						id++;
					}
				}

				m_IdentInfos	= new IdentInfo[id];
				for( int i=0; i<id; i++ )
					m_IdentInfos[i] = m_ViewIDeals[i];
			}

			return this.m_IdentInfos;
		}

		/// <summary>
		/// Gets a list of units of a specified view ident.
		/// </summary>
		/// <param name="viewIdent">An ident contained in the GetIdentNames list get via Protocol.GetIdentNames.</param>
		/// <returns>A list of alternative units for the corresponding ident.</returns>
		public override Einheit[] GetViewUnits( ViewIdent viewIdent)
		{
			// Returns the units available for a view ident. The reply consists of 4-byte slots;
			// the first slot is skipped and each further slot holds a unit code in its first byte,
			// with 0x63 marking an unused slot. A 20-byte reply gives 4 slots.
			lock( this )
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				var byIdentIn				= new byte[5];
				byIdentIn[0]				= OP_GET_VIEW_UNITS;
				var byIdent					= BitConverter.GetBytes((int)viewIdent);
				for ( var i=0; i<byIdent.Length; i++ )
					byIdentIn[i+1]			= byIdent[i];

				var iOldTimeout				= m_obberaProtokoll.Transactor.InitialTimeout ;
				m_obberaProtokoll.Transactor.InitialTimeout = 3000;
				var rBuffer					= m_obberaProtokoll.TransceiveData( byIdentIn, byIdentIn.Length );
				m_obberaProtokoll.Transactor.InitialTimeout = iOldTimeout;

				if ( rBuffer == null )
					ThrowError( DeviceError.TimedOut );

				var	pBuffer					= m_obberaProtokoll.ExtractData( rBuffer );
				if ( pBuffer == null )
				{
					OnLogMessage( LogType.Standard, 999, "GetViewUnits" );
					DumpBuffer( rBuffer );
					ThrowError( DeviceError.InvalidResponse );
				}

				var iRealCount				= pBuffer.Length / (4*1) - 1;
				var iValidId				= 0;
				for( var i=0; i<iRealCount; i++ )
				{
					if ( pBuffer[4*i+4] != 0x63 )
						iValidId ++;
				}

				var eUnitList				= new Einheit[iValidId];
				iValidId					= 0;
				for( var i=0; i<iRealCount; i++ )
				{
					if ( pBuffer[4*i+4] != 0x63 )
					{
						eUnitList[iValidId] = (Einheit)pBuffer[4*i+4];
						iValidId++;
					}
				}
				return eUnitList;
			}
		}
		#endregion
		/// <summary>
		/// Returns the remaining battery capacity in percent, rounded and capped at 100: 1990 of
		/// 2000 mAh gives 99.5 + 0.5 = 100. When the total capacity cannot be read, 0 is returned
		/// instead of an error.
		/// </summary>
		public override int GetAccuCapacity()
		{
			byte[]	aTmp1		= new byte[] { OP_GET_CODE, 0x06 };
			byte[] pBuffer		= this.m_obberaProtokoll.TransceiveData( aTmp1, aTmp1.Length );
			if ( pBuffer == null )
				return 0;
			
			byte[] pExtractData = m_obberaProtokoll.ExtractData( pBuffer );
			if ( pExtractData == null )
				return 0;
			float fTotalCap		= BitConverter.ToSingle( pExtractData, 0 );

			aTmp1[1]			= 0x09;
			pBuffer				= this.m_obberaProtokoll.TransceiveData( aTmp1, aTmp1.Length );
			if ( pBuffer == null )
				ThrowError( DeviceError.TimedOut );
            
			pExtractData		= m_obberaProtokoll.ExtractData( pBuffer );
			if ( pExtractData == null )
				ThrowError( DeviceError.InvalidResponse );

			float	fRemainCap	= BitConverter.ToSingle( pExtractData, 0 );
			this.OnLogMessage( LogType.Standard, 181, "Total capacity: " + fTotalCap + " mAh, remaining Capacity: " + fRemainCap + " mAh" );

			var result			= (int)(100.0 * fRemainCap / fTotalCap + 0.5);
			if ( result > 100 )
				result			= 100;
			
			return result;
		}

		/// <summary>
		/// Returns the battery cycle count as a 16-bit value, or 0 when it cannot be read.
		/// </summary>
		public override int GetAccuCycles()
		{
			byte[] aTmp1		= new byte[] { OP_GET_CODE, 0x08 };
			byte[] pBuffer		= m_obberaProtokoll.TransceiveData( aTmp1, aTmp1.Length );
			if ( pBuffer == null )
				return 0;
		
			byte[] pExtractData = m_obberaProtokoll.ExtractData( pBuffer );
			if ( pExtractData == null )
				return 0;
            
			return BitConverter.ToInt16( pExtractData, 0 );
		}

		/// <summary>
		/// When connected to instrument via Bluetooth: force reestablishing of bluetooth connection
		/// on next connect.
		/// </summary>
		public override void ClearBluetoothConnectionCache()
		{
			if (m_bluetooth != null)
				m_bluetooth.ClearConnectionCache();
		}

		/// <summary>
		/// Close the connection to the windows application
		/// </summary>
		public override void Disconnect() 
		{
			// Clearing the caches makes the next connection read ident infos and device type
			// afresh, which matters when a different model is connected.
			m_IdentInfos = null;

			try
			{
				m_deviceType330 = DeviceType330.Invalid;

				// Each open transport is first switched back to master mode. USB and IrDA objects
				// are disposed and dropped; the serial port is left to its shared instance, and
				// Bluetooth is closed with its device ID reset.
				if ( usb != null )
				{
					SetSlaveMode( false );
					usb.Dispose();
					usb				= null;
				}
				if ( m_rs232 != null )
				{
					SetSlaveMode( false );
				}
				if ( m_bluetooth != null )
				{
					SetSlaveMode( false );
					m_bluetooth.DeviceID = 1;
					m_bluetooth.Close();
				}
				if ( m_irda != null )
				{
					SetSlaveMode( false );
					m_irda.Dispose();
					m_irda			= null;
				}
				bConnected			= false;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Disconnects only when disposing is true and always calls the base implementation.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( !disposed )
			{
				try
				{
					if ( disposing == true )
						Disconnect();
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
		}

		#region printer functions
		public override int GetPrintTextNumber()
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			// Four print lines: three head lines (0–2) and one foot line (3).
			return 4;
		}

		/// <summary>
		/// Get the print text at iLine position
		/// </summary>
		/// <param name="iLine">Zero based number of printer line</param>
		/// <returns></returns>
		public override string GetPrintText( int iLine )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			byte[] byData;
			string strHeadLines;

			// The head lines are stored as one text with '\n' separators; if it does not split
			// into exactly three parts, an empty string is returned for each line.
			if ( iLine>=0 && iLine<=2 )
			{
				byData = SimpleRead( OPCode330.GET_PRN_HEADLINES );
	 
				strHeadLines = ConvertByteToString( byData, 0, byData.Length/2 );
				string[] HeadLines = strHeadLines.Split('\n');
				if ( HeadLines.Length != 3 )
					return string.Empty;

				return HeadLines[iLine];
			}
			else if ( iLine == 3 )
			{
				byData = SimpleRead( OPCode330.GET_PRN_FOOTLINE );
				return ConvertByteToString( byData, 0, byData.Length/2 );
			}

			// Lines outside 0–3 raise ValueNotallowed.
			ThrowError( DeviceError.ValueNotallowed );
			return null;
		}

		/// <summary>
		/// Set the print text at iLine position
		/// </summary>
		/// <param name="iLine">Zero based number of printer line</param>
		/// <param name="strText"></param>
		public override void SetPrintText( int iLine, string strText )
		{
			// Replaces one print line. Head lines are read, the chosen line swapped and all three
			// written back as one text sized like the existing buffer; the foot line is written as
			// up to 24 characters. Nothing is sent when the text is unchanged.
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );
              
			byte[] byData;
			if ( iLine >= 0 && iLine <= 2 )
			{
				byData = SimpleRead( OPCode330.GET_PRN_HEADLINES );
				OnLogMessage( LogType.Standard, 999, "Länge " + byData.Length );
				DumpBuffer( byData );

				// The last character slot is left out, as it holds the terminator.
				string strHeadLines = ConvertByteToString( byData, 0, (byData.Length/2)-1 );
				string[] HeadLines = strHeadLines.Split('\n');

				if ( HeadLines.Length != 3 )
				{
					// A text that does not split into three lines is replaced by three empty
					// lines, so the other two lines are cleared on write.
					HeadLines = new string[] {string.Empty,string.Empty,string.Empty};
				}

				if ( HeadLines[iLine].Equals( strText ) == true )
					return ;

				HeadLines[iLine] = strText;
				string strNewHeadline = HeadLines[0]+ '\n' + HeadLines[1]+ '\n' + HeadLines[2];

				byte[] writemessages = new byte[byData.Length + 2];
				for (int i=0; i<writemessages.Length; i++)
				{
					writemessages[i] = 0x00;
				}
				writemessages[0] = OP_SET_PRN_HEADLINES;
				// The new text is limited to as many characters as the read buffer has 2-byte
				// slots.
				ConvertStringToByte( writemessages, 1, byData.Length/2, strNewHeadline );

				int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
				m_obberaProtokoll.Transactor.InitialTimeout = 6000;
				byte[] writemessages_ynchro = m_obberaProtokoll.TransceiveData(writemessages, writemessages.Length);
				m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

				if ( writemessages_ynchro == null )
					ThrowError( DeviceError.InvalidResponse );
			}
			else if ( iLine == 3 )
			{
				byData = SimpleRead( OPCode330.GET_PRN_FOOTLINE );
				string strFootLine =  ConvertByteToString( byData, 0, byData.Length/2-1 );
				if ( strFootLine.Equals( strText ) == true )
					return ;

				// 1 opcode byte + 24 UTF-16 characters + 2-byte terminator = 51 bytes.
				byte[] byMessage	= new byte[51];
				byMessage[0]		= OP_SET_PRN_FOOTLINE;
				ConvertStringToByte( byMessage, 1, 24, strText );

				int oldTimeout = m_obberaProtokoll.Transactor.InitialTimeout;
				m_obberaProtokoll.Transactor.InitialTimeout = 6000;
				byte[] writemessages_ynchro = m_obberaProtokoll.TransceiveData(byMessage, byMessage.Length);
				m_obberaProtokoll.Transactor.InitialTimeout = oldTimeout;

				if ( writemessages_ynchro == null )
					ThrowError( DeviceError.InvalidResponse );
			}
			else
				ThrowError( DeviceError.ValueNotallowed );
		}
		#endregion

		/// <summary>
		/// Reads one alarm threshold as a float; the threshold number goes into byte 1 of the
		/// command.
		/// </summary>
		public float GetAlarmThreshold( AlarmThreshold alarmThreshold )
		{
			byte[] byCommand	= new byte[5];
			byCommand[0]		= OP_GET_THRESHOLDS;
			byCommand[1]		= (byte)alarmThreshold;
			byCommand[2]		= 0x00;
			byCommand[3]		= 0x00;
			byCommand[4]		= 0x00;
  
			byte[] pBuffer		= this.m_obberaProtokoll.TransceiveData( byCommand, byCommand.Length );
			if ( pBuffer == null )
				ThrowError( DeviceError.TimedOut );

			byte[] pExtractData = m_obberaProtokoll.ExtractData( pBuffer );
			return BitConverter.ToSingle( pExtractData, 0 );
		}

		#region replaying functions

		/// <summary>
		/// The base model has no logger programs and returns 0; otherwise byte 0 of the program
		/// list holds the count.
		/// </summary>
		public override int GetNumberOfLoggerPgms()
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			if ( IsObbera335or340 == false )
				return 0;

			var byGetPgm				= new byte[3];
			byGetPgm[0]					= OP_MEASPROGS;
			byGetPgm[1]					= 0x00;
			byGetPgm[2]					= 0x00;

			var pBuffer					= m_obberaProtokoll.TransceiveData( byGetPgm, byGetPgm.Length );
			if ( pBuffer == null )
				ThrowError( DeviceError.TimedOut );

			var byBuffer2				= m_obberaProtokoll.ExtractData( pBuffer );

			if ( byBuffer2 == null )
				ThrowError( DeviceError.InvalidResponse );
			
			return byBuffer2[0];
		}


		/// <summary>
		/// Reads logger program iPgm. The program list gives the count in byte 0 and the program
		/// numbers from byte 1. The program's record yields its name (12 UTF-16 characters at 2),
		/// cycle at 56 in ms converted to seconds, and gas time at 60.
		/// </summary>
		public override LoggerProgramme GetLoggerPgm( int iPgm )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			if ( IsObbera335or340 == false )
				ThrowError( DeviceError.CountryAccessProhibited );

			var pRetVal = new LoggerProgramme();
			lock( this )
			{
				var byCommand				= new byte[3];
				byCommand[0]				= OP_MEASPROGS;
				byCommand[1]				= 0x00;
				byCommand[2]				= 0x00;

				var byData					= FullRead( byCommand );
				var uNumofPgms				= byData[0];
				// An index outside the listed programs raises ValueNotallowed.
				if ( iPgm<0 || iPgm>=uNumofPgms )
					ThrowError( DeviceError.ValueNotallowed );

				byCommand					= new byte[6];
				byCommand[0]				= OP_MEASPROGS;
				byCommand[1]				= 0x01;
				byCommand[2]				= 0x00;
				byCommand[3]				= 0x00;
				byCommand[4]				= 0x00;

				byCommand[5]				= byData[1+iPgm];
                
				var byData2					= FullRead( byCommand );
				pRetVal.strName				= ConvertByteToString( byData2, 2, 12 );
				pRetVal.iCycle				= BitConverter.ToInt32( byData2, 56 ) / 1000;
				pRetVal.iGastime			= BitConverter.ToInt32( byData2, 60);
			}
			return pRetVal;
		}

		/// <summary>
		/// Writes name, cycle and gas time of logger program iPgm. The current record is read,
		/// patched and sent back with sub-code 0x02 behind a 9-byte header, so all other fields
		/// keep their stored values.
		/// </summary>
		public override void SetLoggerPgm( int iPgm, LoggerProgramme loggerPgm )
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			if ( IsObbera335or340 == false )
				ThrowError( DeviceError.CountryAccessProhibited );

			lock( this )
			{
				var byCommand				= new byte[3];
				byCommand[0]				= OP_MEASPROGS;
				byCommand[1]				= 0x00;
				byCommand[2]				= 0x00;

				var byData					= FullRead( byCommand );
				var uNumofPgms				= byData[0];
				if ( iPgm<0 || iPgm>=uNumofPgms )
					ThrowError( DeviceError.ValueNotallowed );

				byCommand					= new byte[6];
				byCommand[0]				= OP_MEASPROGS;
				byCommand[1]				= 0x01;
				byCommand[2]				= 0x00;
				byCommand[3]				= 0x00;
				byCommand[4]				= 0x00;
				byCommand[5]				= byData[1+iPgm];

				var byData2					= FullRead( byCommand );
				// The cycle is stored in ms, so 10 s becomes 10000.
				var dwCycle					= 1000 * loggerPgm.iCycle;

				// Number of values to store: gas time over cycle rounded up, plus one for the
				// first value; 120 s at a 10 s cycle gives 12 + 1 = 13. A cycle of 0 would divide
				// by zero.
				var dwMaxValues				= (uint)(Math.Ceiling( (double)loggerPgm.iGastime / (double)loggerPgm.iCycle )) + 1 ;

				OnLogMessage( LogType.Standard, 101, "MeasProg dwMaxvalues: " + dwMaxValues + " " + loggerPgm.iCycle + " " + loggerPgm.iGastime );
				DumpBuffer( byData2 );

				var byMsg					= new byte[9+byData2.Length];
				byMsg[0]					= OP_MEASPROGS;
				byMsg[1]					= 0x02;
				byMsg[2]					= 0x00;
				byMsg[3]					= 0x00;
				byMsg[4]					= 0x00;
				byMsg[5]					= byData[1+iPgm];
				byMsg[6]					= 0x00;
				byMsg[7]					= 0x00;
				byMsg[8]					= 0x00;
				ConvertStringToByte( byData2, 2, 12, loggerPgm.strName );
				
				// Max values, cycle and gas time are written as little-endian 32-bit words at
				// offsets 44, 56 and 60.
				byData2[44]					= (byte)(dwMaxValues & 0xff);
				byData2[45]					= (byte)((dwMaxValues >> 8) & 0xff);
				byData2[46]					= (byte)((dwMaxValues >> 16) & 0xff);
				byData2[47]					= (byte)((dwMaxValues >> 24) & 0xff);
				byData2[56]					= (byte)(dwCycle & 0xff);
				byData2[57]					= (byte)((dwCycle >> 8) & 0xff);
				byData2[58]					= (byte)((dwCycle >> 16) & 0xff);
				byData2[59]					= (byte)((dwCycle >> 24) & 0xff);				
				byData2[60]					= (byte)(loggerPgm.iGastime & 0xff);
				byData2[61]					= (byte)((loggerPgm.iGastime >> 8) & 0xff);
				byData2[62]					= (byte)((loggerPgm.iGastime >> 16) & 0xff);
				byData2[63]					= (byte)((loggerPgm.iGastime >> 24) & 0xff);
				for (int i=0; i<byData2.Length; i++ )
					byMsg[9+i]				= byData2[i];

				var byData3					= m_obberaProtokoll.TransceiveData( byMsg, byMsg.Length );
				if ( byData3 == null )
					ThrowError( DeviceError.TimedOut );
			}
		}
		#endregion

		#region Recalibration
		/// <summary>
		/// Returns the recalibration history of each sensor cell; the base model returns null. The
		/// 340 keeps three 232-byte cell headers with serial number, counter and cell type plus
		/// 20-byte calibration records. The 335 lists cells in 8-byte headers and returns each
		/// cell's records through a separate request.
		/// </summary>
		public override SensorCalData[] GetCalibrationData()
		{
			if ( bConnected == false )
				ThrowError( DeviceError.CannotOpenComPort );

			if ( IsObbera335or340 == false )
				return null;

			lock( this )
			{
				if ( m_bObbera340 == true )
				{
					SimpleRead( OPCode330.INIT_CALDATA );
					var byData					= SimpleRead( OPCode330.GET_RECAL_DATA );
				
					OnLogMessage( LogType.Standard, 101, "RecalData Length " + byData.Length.ToString());
					DumpBuffer( byData );

					var uiCounter				= UInt32.MinValue;
					var uiCellHdrSizeMax		= (uint)3;
					var uiMaxSensors			= (uint)11;
				
					// Figure out, how many sensor cells the device has
					// Note: The list may have got holes inside, so go through all possible cells.
					for ( var i=0; i<uiCellHdrSizeMax; i++ )
					{
						var dwSerNo				= BitConverter.ToUInt32( byData, (int)(232*i+8) );

						if ( dwSerNo > 0 )
							uiCounter++;
					}

					var pSensor					= new SensorCalData[uiCounter];
					uiCounter					= 0;
					for ( var i=0; i<uiCellHdrSizeMax; i++ )
					{
						var uiRecalOffset		= (int)(232*i+12);

						var uiSn				= BitConverter.ToUInt32( byData, (int)(232*i) );
						var uiCntr				= BitConverter.ToUInt16( byData, (int)(232*i+4) );
						var uiCell				= BitConverter.ToUInt32( byData, (int)(232*i+8) );

						if ( uiCell > 0 )
						{
							pSensor[uiCounter].CountRecal		= uiCntr;
							pSensor[uiCounter].SerialNumber		= uiSn;
							pSensor[uiCounter].fPPMHoursActual	= 0;
							pSensor[uiCounter].fPPMHoursMax		= 0;

							var pHelp					= new byte[11];

							pHelp[0]					= OP_CELL_BLOCK_ACCESS;
							pHelp[1]					= 0x00;
							pHelp[2]					= (byte)(i+1);
							// Cell block access request for cell i + 1; a nonzero byte 8 in the
							// reply means both ppm-hour floats are valid, and the actual ppm-hours
							// are the first minus the second.
							var iCellAccess				= 0x00807400;
							pHelp[3]					= (byte)(iCellAccess & 0xff);
							pHelp[4]					= (byte)((iCellAccess >> 8) & 0xff);
							pHelp[5]					= (byte)((iCellAccess >> 16) & 0xff);
							pHelp[6]					= (byte)((iCellAccess >> 24) & 0xff);
							pHelp[7]					= 0x0c;

							try
							{
								var pBuffer				= FullRead( pHelp );
								if ( pBuffer[8] != 0x00 )
								{
									var pfTmpVal		= BitConverter.ToSingle( pBuffer, 0 );
									var pfTmp			= BitConverter.ToSingle( pBuffer, 4 );
									pSensor[uiCounter].fPPMHoursActual	= pfTmpVal - pfTmp;
									pSensor[uiCounter].fPPMHoursMax		= pfTmpVal;
								}
							}
							catch
							{
							}

							// The first 20-byte record at +12 holds the original calibration date;
							// an invalid date becomes DateTime.MinValue.
							var iYr						= BitConverter.ToInt16( byData, uiRecalOffset );
							var iMon					= byData[uiRecalOffset + 2];
							var iDay					= byData[uiRecalOffset + 3];

							try
							{
								pSensor[uiCounter].OriginalCalibrationDate = new DateTime( iYr, iMon, iDay );
							}
							catch
							{
								pSensor[uiCounter].OriginalCalibrationDate = DateTime.MinValue;
							}
                    
							pSensor[uiCounter].CellType	= (CellTypes)uiCell;
                    
							var iCalCount				= uiCntr;
							// At most uiMaxSensors - 1 = 10 recalibration records are read,
							// whatever the counter says.
							if ( iCalCount > uiMaxSensors-1 )
								iCalCount				= (ushort)(uiMaxSensors-1);

							pSensor[uiCounter].Calibrations		= new CalData[iCalCount];

							for ( var k=0; k<iCalCount; k++ )
							{
								var ciHelp				= k+1; // offset of 20
								iYr = BitConverter.ToInt16( byData, 20 * ciHelp + uiRecalOffset );
								iMon = byData[20 * ciHelp + 2 + uiRecalOffset];
								iDay = byData[20 * ciHelp + 3 + uiRecalOffset];

								try
								{
									pSensor[uiCounter].Calibrations[k].Date = new DateTime( iYr, iMon, iDay );
								}
								catch
								{
									pSensor[uiCounter].Calibrations[k].Date = new DateTime( 2000, 1, 1 );
								}

								pSensor[uiCounter].Calibrations[k].Ist = BitConverter.ToSingle( byData, 20 * ciHelp + 4 + uiRecalOffset );
								pSensor[uiCounter].Calibrations[k].Soll = BitConverter.ToSingle( byData, 20 * ciHelp + 8 + uiRecalOffset );
								pSensor[uiCounter].Calibrations[k].Count = BitConverter.ToInt16( byData, 20 * ciHelp + 16 + uiRecalOffset );
								// The correction factor is 100 divided by the stored value,
								// clamped to at least 1: 2 gives 50, and 0.5 is raised to 1 and
								// gives 100.
								float fHelp = BitConverter.ToSingle( byData, 20 * ciHelp + 12 + uiRecalOffset );
								if ( fHelp < 1f )
									fHelp = 1;
								pSensor[uiCounter].Calibrations[k].NachKalfaktor = 100 / fHelp;
							}
							uiCounter++;
						}
					}

					return pSensor;
				}

				///////////////////// now obbera335
				SimpleRead( OPCode330.INIT_CALDATA );
				// 335 path: cell type in byte 7 of each 8-byte header; trailing headers whose type
				// byte is 0 are dropped from the count.
				var pData					= SimpleRead( OPCode330.GET_ACTCELLSHEADER );
				var iRealCount				= pData.Length / 8;
				for ( ; iRealCount > 0; iRealCount-- )
				{
					if ( pData[8*(iRealCount-1)+7] != 0x00 )
						break;
				}

				var pSensor1				= new SensorCalData[iRealCount];
				for ( var i=0; i<iRealCount; i++ )
				{
					pSensor1[i].CellType	= (CellTypes)pData[8*i+7];
					pSensor1[i].CountRecal	= 0;
					pSensor1[i].SerialNumber= 0;
					pSensor1[i].OriginalCalibrationDate = DateTime.MinValue;
					pSensor1[i].fPPMHoursActual = 0;
					pSensor1[i].fPPMHoursMax = 0;

					var iCalCount			= (ushort)pData[8*i+6];
					var iCnt				= 0;
					// A count byte up to 128 gives count + 1 records read from index 0; a larger
					// byte gives 12 records, the read index wrapping back to 0 after 11.
					if ( iCalCount > 128 )
					{
						iCalCount			= 12;
						iCnt				= 256 - iCalCount;
					}
					else
					{
						iCnt				= 0;
						iCalCount++;
					}

					pSensor1[i].Calibrations= new CalData[iCalCount];
					var pBuffer				= new byte[2];
					pBuffer[0]				= OP_GET_ACTCELLSHEADER_DATA;
					pBuffer[1]				= (byte)i;
					var pData1				= FullRead( pBuffer );

					for ( int k=0; k<iCalCount; k++ )
					{
						if ( iCnt >= 12 )
							iCnt			= 0 ;
						var iYr				= BitConverter.ToInt16( pData1, 20 * iCnt + 0 );
						var iMon			= pData1[20 * iCnt + 2];
						var iDay			= pData1[20 * iCnt + 3];
						try
						{
							pSensor1[i].Calibrations[k].Date = new DateTime( iYr, iMon, iDay );
						}
						catch
						{
							pSensor1[i].Calibrations[k].Date = new DateTime( 2000, 1, 1 );
						}

						pSensor1[i].Calibrations[k].Ist = BitConverter.ToSingle( pData1, 20 * iCnt + 4 );
						pSensor1[i].Calibrations[k].Soll = BitConverter.ToSingle( pData1, 20 * iCnt + 8 );
						pSensor1[i].Calibrations[k].Count = BitConverter.ToInt16( pData1, 20 * iCnt +16 );
						var fHelp = BitConverter.ToSingle( pData1, 20 * iCnt +12 );
						if ( fHelp < 1f )
							fHelp = 1;
						pSensor1[i].Calibrations[k].NachKalfaktor = 100 / fHelp;
						iCnt++;
					}
				}
				return pSensor1;
			}
		}
		#endregion

		#region Fuel

		/// <summary>
		/// Resolves coefficient iIndex of the coefficient-name list, whose string numbers are 2
		/// bytes each, to its display text.
		/// </summary>
		private string ReadOneFuelCoeff( byte[] byFuelCoeffText, int iIndex )
		{
			byte[] byData2	= new byte[ 3 ];
			byData2[ 0]		= OP_GET_STRING;
			byData2[ 1]		= byFuelCoeffText[ 2*iIndex];
			byData2[ 2]		= byFuelCoeffText[ 2*iIndex+1];

			byte[] extractdata2 = FullRead( byData2 );
			return ConvertByteToString( extractdata2, 0, extractdata2.Length/2 );
		}

		/// <summary>
		/// Reads all fuels of the larger variants with coefficients, flags and the shared
		/// coefficient names; the base model returns null. Each fuel takes three requests
		/// (description, name, coefficients), so the call sends many commands.
		/// </summary>
		public override FuelData[] FuelList 
		{ 
			get 
			{
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				if ( IsObbera335or340 == false ) 
					return null;

				lock( this )
				{
					byte[]	byCommand;

					byte[] byGetAll1 = this.SimpleRead( OPCode330.GET_FUELCOEFFTEXT );
					string strCO2max		= ReadOneFuelCoeff( byGetAll1, 0 );
					string strO2Bezug		= ReadOneFuelCoeff( byGetAll1, 1 );
					string strHu			= ReadOneFuelCoeff( byGetAll1, 2 );
					string strVAG			= ReadOneFuelCoeff( byGetAll1, 3 );
					string strH2O			= ReadOneFuelCoeff( byGetAll1, 4 );
					string strVLmin			= ReadOneFuelCoeff( byGetAll1, 5 );
					// Coefficient name 6 is requested but not used.
					ReadOneFuelCoeff( byGetAll1, 6 );
					string strQA1			= ReadOneFuelCoeff( byGetAll1, 7 );
					string strQA2			= ReadOneFuelCoeff( byGetAll1, 8 );
					string strQA3			= ReadOneFuelCoeff( byGetAll1, 9 );
					string strQA4			= ReadOneFuelCoeff( byGetAll1, 10 );
					string strQA5			= ReadOneFuelCoeff( byGetAll1, 11 );
					string strQA6			= ReadOneFuelCoeff( byGetAll1, 12 );
					string strQA7			= ReadOneFuelCoeff( byGetAll1, 13 );
					string strQA8			= ReadOneFuelCoeff( byGetAll1, 14 );
					string strQA9			= ReadOneFuelCoeff( byGetAll1, 15 );
					string strQA10			= ReadOneFuelCoeff( byGetAll1, 16 );
 
					byte[] byGetAll2		= this.SimpleRead( OPCode330.GET_FUELID_LIST  );

					// Fuel list layout: count in byte 0 and 16-bit fuel numbers from byte 2.
					int iCnt				= (int)byGetAll2[0];
					var pRetValue			= new FuelData[iCnt];

					for ( int i=0; i<iCnt; i++ )
					{
						var iFuelId			= BitConverter.ToInt16( byGetAll2, 2*i+2 );

						byCommand			= new byte[2];
						byCommand[0]		= OP_GET_FUEL_DESC;
						byCommand[1]		= (byte)iFuelId;
						var byTmpData		= FullRead( byCommand );

						var byCommand2		= new byte[3];
						byCommand2[0]		= OP_GET_STRING;
						byCommand2[1]		= byTmpData[0];
						byCommand2[2]		= byTmpData[1];

						var byTmpData2		= FullRead( byCommand2 );
						pRetValue[i].Name	= ConvertByteToString( byTmpData2, 0, byTmpData2.Length/2 );

						var	byGetOneId1		= new byte[2];
						byGetOneId1[0]		= OP_GET_FUELUSER;
						byGetOneId1[1]		= (byte)iFuelId;
						var pData			= FullRead( byGetOneId1 );

						var	byAll			= pData[64];
						pRetValue[i].Changed= false;
						pRetValue[i].FuelID	= iFuelId;
						// Fuel number 23 is marked as test gas.
						if( iFuelId == 23 )
							pRetValue[i].IsTestgas = true;
						else
							pRetValue[i].IsTestgas = false;

						// Coefficient block: CO2max at 0, O2 reference at 4, QA1–QA10 at 8–44, Hu
						// at 48, VAG at 52, H2O at 56, VLmin at 60, flag byte at 64.
						pRetValue[i].fCO2max = BitConverter.ToSingle( pData, 0  );
						pRetValue[i].fO2Bezug= BitConverter.ToSingle( pData, 4  );
						pRetValue[i].fQA1	= BitConverter.ToSingle( pData, 8  );
						pRetValue[i].fQA2	= BitConverter.ToSingle( pData, 12 );
						pRetValue[i].fQA3	= BitConverter.ToSingle( pData, 16 );
						pRetValue[i].fQA4	= BitConverter.ToSingle( pData, 20 );
						pRetValue[i].fQA5	= BitConverter.ToSingle( pData, 24 );
						pRetValue[i].fQA6	= BitConverter.ToSingle( pData, 28 );
						pRetValue[i].fQA7	= BitConverter.ToSingle( pData, 32 );
						pRetValue[i].fQA8	= BitConverter.ToSingle( pData, 36 );
						pRetValue[i].fQA9	= BitConverter.ToSingle( pData, 40 );
						pRetValue[i].fQA10	= BitConverter.ToSingle( pData, 44 );
						pRetValue[i].fHu	= BitConverter.ToSingle( pData, 48 );
						pRetValue[i].fVAG	= BitConverter.ToSingle( pData, 52 );
						pRetValue[i].fH2O	= BitConverter.ToSingle( pData, 56 );
						pRetValue[i].fVLmin	= BitConverter.ToSingle( pData, 60 );

						// Flag bit 0x02 marks a user fuel, 0x04 fuel type 1 and 0x10 a particle
						// fuel.
						if ( (byAll & 0x02) != 0 )
							pRetValue[i].UserFuel = true;
						else
							pRetValue[i].UserFuel = false;

						if ( (byAll & 0x04) != 0 )
							pRetValue[i].FuelType = 1;
						else
							pRetValue[i].FuelType = 0;

						if( (byAll & 0x10) != 0 )
							pRetValue[i].IsParticleFuel = true;
						else
							pRetValue[i].IsParticleFuel = false;

						pRetValue[i].strCO2max	= strCO2max;
						pRetValue[i].strO2Bezug = strO2Bezug;
						pRetValue[i].strHu		= strHu;
						pRetValue[i].strVAG		= strVAG;
						pRetValue[i].strH2O		= strH2O;
						pRetValue[i].strVLmin	= strVLmin;
						pRetValue[i].strQA1		= strQA1;
						pRetValue[i].strQA2		= strQA2;
						pRetValue[i].strQA3		= strQA3;
						pRetValue[i].strQA4		= strQA4;
						pRetValue[i].strQA5		= strQA5;
						pRetValue[i].strQA6		= strQA6;
						pRetValue[i].strQA7		= strQA7;
						pRetValue[i].strQA8		= strQA8;
						pRetValue[i].strQA9		= strQA9;
						pRetValue[i].strQA10	= strQA10;
					}
					return pRetValue;
				}
			}
			// Writes back every fuel whose Changed flag is set; null or the base model are
			// ignored. CO2max and O2 reference are always patched into the stored coefficient
			// block, user fuels also get every other coefficient, their fuel type bit and their
			// name. The block is sent with OP_SET_COEFF.
			set 
			{ 
				if ( bConnected == false )
					ThrowError( DeviceError.CannotOpenComPort );

				if ( IsObbera335or340 == false ) 
					return ;

				if ( value == null )
					return ;

				lock( this )
				{
					int	oldtimeout = m_obberaProtokoll.Transactor.InitialTimeout ;
					// Writes get a 10 s initial timeout, restored after each fuel.
					m_obberaProtokoll.Transactor.InitialTimeout = 10000;

					for ( int i=0; i<value.Length; i++ )
					{
						if ( value[i].Changed == false )
							continue;
						var pCommand1		= new byte[2];
						pCommand1[0]		= OP_GET_FUEL_DESC;
						pCommand1[1]		= (byte)value[i].FuelID;

						var pBuffer1		= FullRead( pCommand1 );

						var pCommand2		= new byte[2];
						pCommand2[0]		= OP_GET_FUELUSER;
						pCommand2[1]		= (byte)value[i].FuelID;
						var pBuffer			= FullRead( pCommand2 );

						var pbyCO2max		= BitConverter.GetBytes( value[i].fCO2max );
						var pbyO2Bezug		= BitConverter.GetBytes( value[i].fO2Bezug );

						for ( int k=0; k<4; k++ )
						{
							pBuffer[k]		= pbyCO2max[k];
							pBuffer[k+4]	= pbyO2Bezug[k];
						}

						if ( value[i].UserFuel == true )
						{
							var pby1		= BitConverter.GetBytes( value[i].fVAG );
							var pby2		= BitConverter.GetBytes( value[i].fHu );
							var pby3		= BitConverter.GetBytes( value[i].fVLmin );
							var pby4		= BitConverter.GetBytes( value[i].fH2O );
							var pby5		= BitConverter.GetBytes( value[i].fQA1 );
							var pby6		= BitConverter.GetBytes( value[i].fQA2 );
							var pby7		= BitConverter.GetBytes( value[i].fQA3 );
							var pby8		= BitConverter.GetBytes( value[i].fQA4 );
							var pby9		= BitConverter.GetBytes( value[i].fQA5 );
							var pby10		= BitConverter.GetBytes( value[i].fQA6 );
							var pby11		= BitConverter.GetBytes( value[i].fQA7 );
							var pby12		= BitConverter.GetBytes( value[i].fQA8 );
							var pby13		= BitConverter.GetBytes( value[i].fQA9 );
							var pby14		= BitConverter.GetBytes( value[i].fQA10 );

							for ( int k=0; k<4; k++ )
							{
								pBuffer[k+52]	= pby1[k];
								pBuffer[k+48]	= pby2[k];
								pBuffer[k+60]	= pby3[k];
								pBuffer[k+56]	= pby4[k];
								pBuffer[k+8]	= pby5[k];
								pBuffer[k+12]	= pby6[k];
								pBuffer[k+16]	= pby7[k];
								pBuffer[k+20]	= pby8[k];
								pBuffer[k+24]	= pby9[k];
								pBuffer[k+28]	= pby10[k];
								pBuffer[k+32]	= pby11[k];
								pBuffer[k+36]	= pby12[k];
								pBuffer[k+40]	= pby13[k];
								pBuffer[k+44]	= pby14[k];
							}

							if ( value[i].FuelType == 1 )
								pBuffer[64] = (byte)(pBuffer[64] | 0x04);
							else
								pBuffer[64] = (byte)(pBuffer[64] & ~0x04);

							var	pCommandName		= new byte[35];
							for (int k=0; k<pCommandName.Length; k++ )
								pCommandName[k]	= 0x00;
							pCommandName[0]		= OP_SET_FUELNAME;
							pCommandName[1]		= (byte)value[i].FuelID;
							// The fuel name takes at most 15 UTF-16 characters from byte 3.
							ConvertStringToByte( pCommandName, 3, 15,value[i].Name );

							FullRead( pCommandName );
						}
						// OP_SET_COEFF layout: fuel number at 1, the fuel's string number from its
						// description at 5–6, and the patched block from 9.
						var	pCommand3			= new byte[9+pBuffer.Length];
						for(int k=0; k<pCommand3.Length; k++ )
							pCommand3[k]		= 0x00;
						pCommand3[0]			= OP_SET_COEFF;
						pCommand3[1]			= (byte)value[i].FuelID;
						pCommand3[5]			= pBuffer1[0];
						pCommand3[6]			= pBuffer1[1];
						for( int k=0; k<pBuffer.Length; k++ )
							pCommand3[k+9]		= pBuffer[k];

						FullRead( pCommand3 );
						m_obberaProtokoll.Transactor.InitialTimeout = oldtimeout;
					}
				}
			} 
		}

		/// <summary>
		/// Returns name, CO2max and O2 reference of the active fuel; the index reply must be one
		/// byte and the fuel data at least 8 bytes long.
		/// </summary>
		public override FuelData GetActualFuelData( )
		{
			var pByIndex		= SimpleRead( OPCode330.GET_ACT_FUEL_NR );
			if ( pByIndex.Length != 1 )
				ThrowError( DeviceError.InvalidResponse );

			var pByAct			= new FuelData();
			pByAct.Name			= GetFuelName( pByIndex[0] );
			var byGetOneId1		= new byte[2];
			byGetOneId1[0]		= OP_GET_FUELUSER;
			byGetOneId1[1]		= pByIndex[0];
			var pCommand2Buf	= m_obberaProtokoll.TransceiveData( byGetOneId1, 2 );
			if ( pCommand2Buf == null )
				ThrowError( DeviceError.TimedOut );

			var pCommand2		= m_obberaProtokoll.ExtractData( pCommand2Buf );
			if ( pCommand2 == null )
				ThrowError( DeviceError.TimedOut );

			if ( pCommand2.Length < 8 )
				ThrowError( DeviceError.InvalidResponse );

			pByAct.fCO2max		= BitConverter.ToSingle( pCommand2, 0 );
			pByAct.fO2Bezug		= BitConverter.ToSingle( pCommand2, 4 );

			return pByAct;
		}

		#endregion

		#region Errors
		/// <summary>
		/// Turns the device error bits into localized error entries: bit 0x04 of byte 7 gives 2202
		/// and bit 0x01 of byte 22 gives 2201. A failed read is swallowed, so an unreadable state
		/// returns an empty list.
		/// </summary>
		public override ErrorState[] GetErrorState() 
		{ 
			var aList = new System.Collections.Generic.List<ErrorState>();
			if ( this.bConnected == false )
				ThrowError(DeviceError.CannotOpenComPort);

			lock( this )
			{
				var	byErr		= new byte[32];
				try
				{
					byErr		= this.SimpleRead( OPCode330.GET_ERROR  );
					this.OnLogMessage( LogType.Standard, 100, "Error state of obbera 330/335/340" );
					DumpBuffer(byErr);

					if ( (byErr[7] & 0x04 ) != 0)
					{
						var	eStaub			= new ErrorState();
						eStaub.Number		= 2202;
						eStaub.SubSystemID	= 0;
						eStaub.Text			= Obbera.Base.Localize.GetText( m_rm, "Error.SensorFilter.Text" );
						aList.Add( eStaub );
					}
					if ( (byErr[22] & 0x01 ) != 0)
					{
						var	eStaub			= new ErrorState();
						eStaub.Number		= 2201;
						eStaub.SubSystemID	= 0;
						eStaub.Text			= Obbera.Base.Localize.GetText( m_rm, "Error.PumpFlowLow.Text");
						aList.Add( eStaub );
					}
				}
				catch
				{
				}
			}
			return aList.ToArray();
		}
		#endregion

		/// <summary>
		/// Returns idents related to iIdent: if it is a known view ident with a temperature unit,
		/// all temperature idents; if its high byte is 0x03, all idents with that high byte (for
		/// 0x0301 every 0x03xx ident). The ident itself is included, and an unknown ident gives an
		/// empty array.
		/// </summary>
		public override uint[] GetRelatedIdents(uint iIdent)
		{
			var relatedIdents = new System.Collections.Generic.List<uint>();
			bool isTemperature = false, isX2XValue = false;

			// search for the given ident
			foreach (var identThis in GetIdentInfo())
			{
				// Exact ident match.
				var uiViewIdent = (uint) identThis.viewIdent;
				if (uiViewIdent == iIdent)
				{
					// Current Ident is a temperature?
					if (IsATemperature(identThis))
					{
						isTemperature = true;
					}
					if ((iIdent & 0xff00) == 0x0300)
					{
						isX2XValue = true;
					}
					break;
				}
			}

			if (isX2XValue || isTemperature)
			{
				foreach (var identThat in this.GetIdentInfo())
				{
					// add temperatures to data x2x values
					if (isTemperature && IsATemperature(identThat))
					{
						relatedIdents.Add((uint)identThat.viewIdent);
					}
					// add data x2x values to a temperature
					if (isX2XValue && (((int) identThat.viewIdent & 0xff00) == 0x0300))
					{
						relatedIdents.Add((uint) identThat.viewIdent);
					}
				}
			}

			return relatedIdents.ToArray();
		}
		/// <summary>
		/// An ident counts as a temperature when any of its available units is degrees Celsius or
		/// Fahrenheit; null units count as not a temperature.
		/// </summary>
		private bool IsATemperature(IdentInfo identThis)
		{
			bool temp = false;
			if (identThis.units != null)
			{
				foreach (var unit in identThis.units)
				{
					if ( (( unit == Einheit.degCelsius) || (unit == Einheit.degFarenheit)) )
					{
						temp = true;
						break;
					}
				}
			}
			return temp;
		}
	}
}

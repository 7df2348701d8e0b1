/*
 * Opens, checks and closes the link to an analyzer through a native driver, over USB, Bluetooth,
 * CAN or a serial port. Connect first calls Disconnect, then picks a connect routine by connection
 * type and device family; that routine stores the driver handle in the shared Settings.DeviceID,
 * which every later driver call uses. Afterwards Connect reads the boxes into Settings.Messboxes,
 * selects the first box's CAN id, synchronizes the clock and switches the device to SLAVE mode,
 * which Disconnect reverts to NORMAL. The USB and Bluetooth routines share a check sequence: read
 * the ident, read the serial number, select the control unit, then IsConnectionAllowed. Most
 * driver calls run under a lock on Settings.Device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

using DalmeRex;
using Obbera.Communication;
using Obbera.Base;
using NValidate.Framework;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
	/// <summary>
	/// Holds little state of its own: the handle, selected CAN id, box list and device type all
	/// live in the Settings object passed in, and that object's Device also serves as the lock for
	/// driver access.
	/// </summary>
	internal class Connection
	{
		/// <summary>
		/// Shared with the rest of the driver layer; DeviceID, CanID, Messboxes, IsOnlyAMessbox and
		/// IsWireLess are written here and read elsewhere.
		/// </summary>
		private readonly Settings m_settings;
		/// <summary>
		/// Non-null only after a Bluetooth connect; Disconnect uses it to choose between closing
		/// the Bluetooth link and closing the driver handle, and the USB routines set it to null.
		/// </summary>
		private Bluetooth _bluetooth;
		/// <summary>
		/// Set by Connect and read by ActualSerialNumber to choose between the device-wide and the
		/// per-box serial number call.
		/// </summary>
		private DeviceFamily _deviceFamily;
		/// <summary>
		/// Starts as None and is set by ConnectUSB to the product id under which devices were
		/// found; IsConnected then checks that this product id still has devices on the bus.
		/// </summary>
		private ProductID _productID;

		/// <summary>
		/// When true, IsConnectionAllowed skips its running-measurement check, so a device can be
		/// taken over while it measures.
		/// </summary>
		private bool m_bIgnoreRunningMeasurement = false;
		public bool IgnoreRunningMeasurement
		{
			get { return m_bIgnoreRunningMeasurement; }
			set { m_bIgnoreRunningMeasurement = value; }
		}
		public Connection(Settings settings)
		{
			m_settings = settings;
			_productID = ProductID.None;
		}

		/// <summary>
		/// Lists the USB analyzers with one of six 350/330 CU or box product ids and gets one
		/// serial number from them, asking the user when there are several. It then finds that
		/// serial's product id, lets ConnectUSB count the driver devices of that product id, and
		/// walks the driver indices until one reports the same serial, which is opened and checked.
		/// A product id outside the CU and box cases, or no matching index, is reported as
		/// NoDeviceFound.
		/// </summary>
		private void Connect350USB()
		{
			// Drops any earlier Bluetooth link so that Disconnect later closes this connection
			// through the driver handle.
			if (_bluetooth != null)
				_bluetooth.Close();
			_bluetooth = null;
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connect to obbera 350 via USB ...");
			List<String> slistOfAllConnectedSerialNumbers = new List<string>();
			foreach (Analyzer analyzer in USBDetector.USBAnalyzers())
			{
				switch (analyzer.ProductID)
				{
					case ProductID.OBBERA350_CU_1:
					case ProductID.OBBERA350_Messbox_1:
					case ProductID.OBBERA330_Messbox_1:
					case ProductID.OBBERA350_CU_2:
					case ProductID.OBBERA350_Messbox_2:
					case ProductID.OBBERA330_Messbox_2:
						slistOfAllConnectedSerialNumbers.Add(analyzer.SerialNumber);
						break;
					default: break;
				}
			}

			if (slistOfAllConnectedSerialNumbers.Count == 0)
				m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
			else
			{
				// Stays 0 when the chosen serial number does not parse as an integer, because the
				// parse errors below are swallowed.
				int iSerialNumberToConnectTo = 0;

				if (slistOfAllConnectedSerialNumbers.Count > 1)
				{
					SelectSerialNumberDialog selectSerialNumberDialog = new SelectSerialNumberDialog(slistOfAllConnectedSerialNumbers.ToArray());
					// A cancelled dialog or a negative selection index is reported as
					// NoDeviceFound.
					if (selectSerialNumberDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
						m_settings.Device.ThrowError(DeviceError.NoDeviceFound);

					int iSelectedSerialNumberIndex = selectSerialNumberDialog.SelectedSerialNumberIndex;
					if (iSelectedSerialNumberIndex < 0)
						m_settings.Device.ThrowError(DeviceError.NoDeviceFound);

					try
					{
						iSerialNumberToConnectTo = Int32.Parse(slistOfAllConnectedSerialNumbers[iSelectedSerialNumberIndex]);
					}
					catch
					{
					}
				}
				else
				{
					try
					{
						iSerialNumberToConnectTo = Int32.Parse(slistOfAllConnectedSerialNumbers[0]);
					}
					catch
					{
					}
				}

				// Stays None when no analyzer has the chosen serial; ConnectUSB skips None entries
				// and returns None, which the switch below reports as NoDeviceFound. When several
				// analyzers share the serial, the last one listed wins.
				ProductID pid = ProductID.None;
				// connect to a device with this productID
				foreach (Analyzer analyzer in USBDetector.USBAnalyzers())
				{
					int iSerialNumber = 0;
					try
					{
						iSerialNumber = Int32.Parse(analyzer.SerialNumber);
					}
					catch
					{
					}

					if (iSerialNumber == iSerialNumberToConnectTo)
						pid = analyzer.ProductID;
				}

				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connecting to device ProductID " + pid.ToString() + " Serial number " + iSerialNumberToConnectTo);
				// Receives from ConnectUSB the number of driver devices with that product id; the
				// loop below visits indices 0 to nDevices - 1.
				uint nDevices = 0;
				{
					ProductID productID = ConnectUSB(new ProductID[] { pid }, ref nDevices);
					int hr;
					switch (productID)
					{
						case ProductID.OBBERA350_Messbox_1:
						case ProductID.OBBERA350_Messbox_2:
						case ProductID.OBBERA330_Messbox_1:
						case ProductID.OBBERA330_Messbox_2:
							m_settings.IsOnlyAMessbox = true;
							break;
						case ProductID.OBBERA350_CU_1:
						case ProductID.OBBERA350_CU_2:
							m_settings.IsOnlyAMessbox = false;
							break;
						default: m_settings.Device.ThrowError(DeviceError.NoDeviceFound); break;
					}
					//second: search for device with serial number
					lock (m_settings.Device)
					{
						// Serials are compared as integers, so a driver serial "01234" matches a
						// chosen serial 1234.
						for (uint i = 0; i < nDevices; i++)
						{
							m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to retrieve serial number");
							StringBuilder sbSerialNumber = new StringBuilder((int)(Constants350.MAX_STRING_LENGTH + 1));
							hr = DriverObbera350_2010.TESTOEMUSB_GetSerialNumber(i, sbSerialNumber, Constants350.MAX_STRING_LENGTH + 1);
							Helper2010.HandleError(hr, "GetSerialNumber", m_settings.Device);

							//only compare if we really did get some serial number
							try
							{
								// A serial that does not parse skips this index instead of failing
								// the whole connect.
								int iSerialNumberRead = Int32.Parse(sbSerialNumber.ToString());
								if (iSerialNumberRead != iSerialNumberToConnectTo)
									continue;
							}
							catch
							{
								continue;
							}

							m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to open device by serial number to get device id");
							// The driver writes the new handle straight into the shared
							// Settings.DeviceID.
							hr = DriverObbera350_2010.TESTOEMUSB_OpenBySerialNumber(sbSerialNumber.ToString(), ref m_settings.DeviceID);
							Helper2010.HandleError(hr, "USB_OpenBySerialNumber", m_settings.Device);

							// These checks run on the handle just opened; the return stops the
							// search at the first matching index.
							ResetSerialNumberAndIdentInDriver();


							SelectControlUnitIfPresent();
							IsConnectionAllowed();

							return;
						}
					}
					// Reached only when no driver index reports the chosen serial number.
					m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
				}
			}
		}

		/// <summary>
		/// Reads the device ident and accepts only the seven listed device types, reporting any
		/// other as NoDeviceFound. The serial number read afterwards is not used in this method.
		/// </summary>
		private void ResetSerialNumberAndIdentInDriver()
		{
			UInt16 wIdent = 0;
			DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
			//check whether device is supported
			switch (wIdent)
			{
				case (UInt16)ObberaDeviceType.OBBERA_350_BOX:
				case (UInt16)ObberaDeviceType.OBBERA_350_CU:
				case (UInt16)ObberaDeviceType.OBBERA_330_2:
				case (UInt16)ObberaDeviceType.OBBERA_330_BOX:
				case (UInt16)ObberaDeviceType.OBBERA_330_PC:
				case (UInt16)ObberaDeviceType.OBBERA_320_CU:
				case (UInt16)ObberaDeviceType.OBBERA_310_IR:
					break;
				default:
					m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
					break;
			}
			//according to obbera, this reset is necessary to be on the save side.
			UInt32 dwSerialNumber = 0;
			DriverObbera350_2010.OBBERA350SPI_GetSerialNumber(m_settings.DeviceID, ref dwSerialNumber);
		}

		/// <summary>
		/// On a control unit (IsOnlyAMessbox false) makes CAN id 1 the selected box, calling
		/// SetAndWaitForCanId only when another box is selected; on a single box it does nothing.
		/// </summary>
		private void SelectControlUnitIfPresent()
		{
			if (!m_settings.IsOnlyAMessbox)
			{
				int hr;
				//only take control unit
				byte canid = 0;
				hr = DriverObbera350_2010.OBBERA350SPI_GetSelectedBox(m_settings.DeviceID, ref canid);
				Helper2010.HandleError(hr, "GetSelectedBox", m_settings.Device);
				if (canid != 1)
				{
					m_settings.SetAndWaitForCanId(1);
				}
			}
		}

		/// <summary>
		/// Takes the shared Bluetooth object, opens the link for the instrument kind and on success
		/// opens a driver RS232 handle at 19200 baud over it. When the link reports Already, the
		/// handle stored on the Bluetooth object is reused. The ident then decides IsOnlyAMessbox
		/// and the product id recorded on the link, followed by the common checks.
		/// </summary>
		private void Connect350BT()
		{
			Bluetooth.LoggingEnabled = m_settings.LogCommunication;
			lock (m_settings.Device)
			{
				UInt16 wIdent = 0;	//this device' wIdent
				int hr = 0;

				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connect to obbera 350 via Bluetooth with BTManager.EXE (" + Bluetooth.ProcessId + ")");

				try
				{
					_bluetooth = Bluetooth.Instance;
					// Longer timeouts than the 330/320 Bluetooth path, which uses 2000 for both.
					_bluetooth.InitialTimeout = 10000;
					_bluetooth.ReceiveTimeout = 5000;
				}
				catch
				{
					m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
				}

                // The obbera_350_Cool device type talks to the Obbera310 instrument kind; all
                // other types use Obbera350.
                BluetoothInstrument biInstrument = BluetoothINT.Bluetooth.BluetoothInstrument.Obbera350;
                if(m_settings.Device.DeviceType == DeviceType.obbera_350_Cool)
                    biInstrument = BluetoothINT.Bluetooth.BluetoothInstrument.Obbera310;

                switch (_bluetooth.Open(biInstrument))
				{
					case BtConnectionResult.Success:
						hr = DriverObbera350_2010.TESTORS232_Open(0, ref m_settings.DeviceID, 19200, 0);
						Helper2010.HandleError(hr, "RS232_Open", m_settings.Device);
						// Storing the handle on the Bluetooth object lets a later connect that
						// gets Already reuse it.
						_bluetooth.DeviceID = m_settings.DeviceID;
						break;
					case BtConnectionResult.DeviceNotFound:
					case BtConnectionResult.Error:
					default:
						m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
						break;
					case BtConnectionResult.Already:
						m_settings.DeviceID = _bluetooth.DeviceID;
						break;
				}
				// Raises the driver timeout before the first ident query over the new link.
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 10000);
				hr = DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
				Helper2010.HandleError(hr, "RS232 GetIdent", m_settings.Device);
				m_settings.Device.OnLogMessage(LogType.Information, 0, "GetIdent " + wIdent);
				// Only three ident values are accepted here, fewer than the seven
				// ResetSerialNumberAndIdentInDriver allows; anything else is reported as
				// NotSupported with the ident in the message.
				switch (wIdent)
				{
					case (UInt16)ObberaDeviceType.OBBERA_350_BOX:
						m_settings.IsOnlyAMessbox = true;
						_bluetooth.ProductID = ProductID.OBBERA350_Messbox_1;
						break;
					case (UInt16)ObberaDeviceType.OBBERA_350_CU:
						m_settings.IsOnlyAMessbox = false;
						_bluetooth.ProductID = ProductID.OBBERA350_Messbox_1;
						break;
					case (UInt16)ObberaDeviceType.OBBERA_330_2:
						m_settings.IsOnlyAMessbox = true;
						_bluetooth.ProductID = ProductID.OBBERA330_Messbox_1;
						break;
					default:
						m_settings.Device.ThrowError(DeviceError.NotSupported, "ID of device " + wIdent);
						break;
				}

                ResetSerialNumberAndIdentInDriver();
				SelectControlUnitIfPresent();
				IsConnectionAllowed();

				// Reads the serial number through the driver and records it on the link object.
				_bluetooth.SerialNumber = ActualSerialNumber;
				m_settings.Device.OnLogMessage(LogType.Information, 0, "Connection to obbera " + _bluetooth.ProductID + " via Bluetooth opened");
				// Marked wireless only after every check above has passed.
				m_settings.IsWireLess = true;
			}
		}

		/// <summary>
		/// Opens a driver RS232 handle of type 0x10000 at 19200 baud; a non-zero result is reported
		/// as CommunicationError carrying the code. No ident or permission check runs here; Connect
		/// runs IsConnectionAllowed per box afterwards only when IsConnectedViaCanCaseXL is set.
		/// </summary>
		private void Connect350CAN()
		{
			lock (m_settings.Device)
			{
				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connect to obbera 350 via CAN ...");
				//first: get DeviceID via serial
				uint rs232Type = 0x10000;
				int hr = DriverObbera350_2010.TESTORS232_Open(rs232Type, ref m_settings.DeviceID, 19200, 0);
				if (hr != 0)
					m_settings.Device.ThrowError(DeviceError.CommunicationError, hr.ToString());
				m_settings.IsOnlyAMessbox = false;
				m_settings.IsWireLess = false;
			}
		}

		/// <summary>
		/// Lets ConnectUSB pick the first allowed product id with devices, then walks its driver
		/// indices for the wanted serial and opens that device. An iSerialNumber of 0 takes the
		/// first index with a numeric serial; for example with 0 and serials "abc" and "5678",
		/// index 0 is skipped and 5678 is opened.
		/// </summary>
		private void Connect330And320USB(int iSerialNumber)
		{
			int hr;
			UInt32 dwDevices = 0;
			_bluetooth = null;

			//search for any connected Obbera USB device that are allowed
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connect to " + m_settings.Device.DeviceType + " via USB ...");
			// The allowed ids depend on the device type; ConnectUSB stops at the first of them
			// that has devices, so later ids are not tried.
			ProductID pid = ConnectUSB(GetAllowedProductIds(), ref dwDevices);
			if (pid == ProductID.None)
				m_settings.Device.ThrowError(DeviceError.NoDeviceFound, "none or more than one obbera 330 FL or 320 found.");
			m_settings.IsOnlyAMessbox = false;

			//search for device with serial number
			lock (m_settings.Device)
			{
				for (uint i = 0; i < dwDevices; i++)
				{
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to retrieve serial number");

					StringBuilder sbSerialNumber = new StringBuilder((int)(Constants350.MAX_STRING_LENGTH + 1));
					hr = DriverObbera350_2010.TESTOEMUSB_GetSerialNumber(i, sbSerialNumber, Constants350.MAX_STRING_LENGTH + 1);
					Helper2010.HandleError(hr, "GetSerialNumber", m_settings.Device);

					//only compare if we really did get some serial number
					try
					{
						int iSerialNumberRead = Int32.Parse(sbSerialNumber.ToString());
						// A wanted serial of 0 accepts any numeric serial.
						if (iSerialNumber != 0)
							if (iSerialNumber != iSerialNumberRead)
								continue;
					}
					catch
					{
						continue;
					}

					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to open device by serial number to get device id");
					hr = DriverObbera350_2010.TESTOEMUSB_OpenBySerialNumber(sbSerialNumber.ToString(), ref m_settings.DeviceID);
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "OpenbySerialNumber " + hr.ToString());
					Helper2010.HandleError(hr, "USB_OpenBySerialNumber", m_settings.Device);
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "IsConnection Allowed ?");
					// The device is treated as a control unit here, but no control unit selection
					// is made on this path before the permission check.
					ResetSerialNumberAndIdentInDriver();
					IsConnectionAllowed();
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "yes");
					return;
				}
			}
			m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
		}

		/// <summary>
		/// Maps the configured device type to the USB product ids it may use; other types get an
		/// empty array, which ConnectUSB rejects through its non-empty demand.
		/// </summary>
		private ProductID[] GetAllowedProductIds()
		{
			ProductID[] allowedProductIDs = new ProductID[0];
			switch (m_settings.Device.DeviceType)
			{
				case DeviceType.obberaEasy_320:
					allowedProductIDs = new ProductID[] { ProductID.OBBERA320_CU_1, ProductID.OBBERA320_CU_2 };
					break;
				case DeviceType.obberaEasy_330FL:
					allowedProductIDs = new ProductID[] { ProductID.OBBERA330_PC_1, ProductID.OBBERA330_PC_2, ProductID.OBBERA330_CU_1, ProductID.OBBERA330_CU_2 };
					// For a 330FL whose USB connection to a 330i is not allowed, only the two PC
					// product ids remain.
					if (!Obbera330General.Obbera330General.IsConnectionToObbera330iAllowed("USB"))
						allowedProductIDs = new ProductID[] { ProductID.OBBERA330_PC_1, ProductID.OBBERA330_PC_2 };
					break;
                case DeviceType.obbera_300:

                    allowedProductIDs = new ProductID[] { ProductID.OBBERA310_Messbox, ProductID.OBBERA310_CU };

                    break;
                
            }
			return allowedProductIDs;
		}

		/// <summary>
		/// Logs the Bluetooth setup and phone versions, then requires the system to be up, rejects
		/// a device already in SLAVE mode and, unless running measurements are ignored, rejects a
		/// 330FL, 320 or 300 that is measuring. System state is checked first, so a device that is
		/// down or charging fails before its mode is queried.
		/// </summary>
		private void IsConnectionAllowed()
		{
			lock (m_settings.Device)
			{
				LogBluetoothConfiguration();
				LogPhoneAndAndroidVersion();

				GetSystemUpOrThrowException();

				// Connect ends by setting SLAVE mode and Disconnect sets NORMAL, so finding SLAVE
				// here is reported as DeviceAlreadyConnected.
				if (GetDeviceMode() == E_DEVICE_MODE.SLAVE)
					m_settings.Device.ThrowError(DeviceError.DeviceAlreadyConnected);

				if (!m_bIgnoreRunningMeasurement)
				{
                    if (m_settings.Device.DeviceType == DeviceType.obberaEasy_330FL || 
                        m_settings.Device.DeviceType == DeviceType.obberaEasy_320 ||
                        m_settings.Device.DeviceType == DeviceType.obbera_300) //only for obbera Easy we have to check if the particle measurement of c4I is active
                    {
                        // Any of the five particle measurement types counts as measuring, whatever
                        // the program state.
                        if (IsParticleActive())
                            m_settings.Device.ThrowError(DeviceError.CurrentlyDoesMeasurements);

                        // A measurement program counts as running when the device reports an
                        // active program id and its state is neither Waiting nor Null.
                        MeasProg measProg = new MeasProg(m_settings);
                        var measProgIDFromDevice = measProg.GetActiveMeasProgIdFromDevice();
                        if (measProgIDFromDevice != Constants350.INACTIVE_MEASPROG_ID)
                        {
                            ProgramState measProgState = m_settings.GetMeasProgState();
                            if (measProgState != ProgramState.Waiting && measProgState != ProgramState.Null)
                            {
                                //let's see whether c4I is performing a measurement
                                m_settings.Device.ThrowError(DeviceError.CurrentlyDoesMeasurements);
                            }
                        }
                    }
                    
				}
			}
		}

		/// <summary>
		/// Writes the phone's Android and app version to the log, only for the obbera_300 device
		/// type.
		/// </summary>
		private void LogPhoneAndAndroidVersion()
		{
			if (m_settings.Device.DeviceType == DeviceType.obbera_300)
			{
				string message = "Connecting to t300 with android version {0} and app version {1}";
				message = string.Format(message, m_settings.PhoneAndroidVersion, m_settings.PhoneAppVersion);
				m_settings.Device.OnLogMessage(LogType.Information, 0, message);
			}
		}

		/// <summary>
		/// True only for the five particle measurement types; every other type, including unknown
		/// values, gives false.
		/// </summary>
		private bool IsParticleActive()
		{
			E_MEAS_TYPE measType = m_settings.GetCurrentMeasType();
			switch (measType)
			{
				case E_MEAS_TYPE.MEAS_PROG_PARTICLE:
				case E_MEAS_TYPE.MEAS_PROG_PARTICLE_TEST:
				case E_MEAS_TYPE.MEAS_PARTICLE_PARAMETER:
				case E_MEAS_TYPE.MEAS_PARTICLE_DRAUGHT:
				case E_MEAS_TYPE.MEAS_PARTICLE_FUNCTIONALTEST:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Sets a 5000 timeout and reads the system state. SHUTDOWN is answered with a RESET
		/// wake-up; ACCUCHARGE with a wake-from-charge, an optional wait and AccuIsCharged. The
		/// state is not read again after the wake-up, so any state other than UP, SHUTDOWN
		/// included, ends in DeviceNotUp.
		/// </summary>
		private void GetSystemUpOrThrowException()
		{
			E_SYSCTRL_STATES sctrlState = E_SYSCTRL_STATES.DOWN;

			// Aktueller Systemzustand	
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "GetSystemStatus");
			DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
			sctrlState = E_SYSCTRL_STATES.UP;
			DriverObbera350_2010.OBBERA350SPI_GetSystemStatus(m_settings.DeviceID, ref sctrlState);
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "SystemStatus " + sctrlState.ToString());
			switch (sctrlState)
			{
				case E_SYSCTRL_STATES.SHUTDOWN:
					SetShutdown(E_SHUTDOWN_WAKEUP.RESET);
					break;
				case E_SYSCTRL_STATES.ACCUCHARGE:
					SetShutdown(E_SHUTDOWN_WAKEUP.WAKEUP_FROM_CHARGE);
					WaitALittleForWindowsXpViaBluetooth();
					m_settings.Device.ThrowError(DeviceError.AccuIsCharged);
					break;
			}

			if (sctrlState != E_SYSCTRL_STATES.UP)
				m_settings.Device.ThrowError(DeviceError.DeviceNotUp);
		}

		/// <summary>
		/// Waits 10 seconds only when the connection type is Bluetooth and the OS reports major
		/// version "5" and minor version "01".
		/// </summary>
		private void WaitALittleForWindowsXpViaBluetooth()
		{
			if (m_settings.Connection.Type == Obbera350ConnectionType.Bluetooth)
			{
				OSInfo osInfo = new OSInfo();
				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "osInfo" + osInfo.MajorVersion + "|" + osInfo.MinorVersion);
				if (osInfo.MajorVersion == "5" && osInfo.MinorVersion == "01")
				{
                    //according to my observations the number was not dependent on hardware version of bluetooth module. so take highest number for all
					int iNumberOfSeconds = 10;
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "is Windows XP via bluetooth, waiting for " + iNumberOfSeconds + " seconds)");
                    System.Threading.Thread.Sleep(iNumberOfSeconds * 1000);
				}
			}
		}

		/// <summary>
		/// Only writes to the log; skipped for CAN case XL and obbera_300 connections and stops
		/// early when Bluetooth is inactive. The 350 Cool type skips the address read. A module
		/// version above 10 gets a dot before its last digit, so 21 is logged as "2.1" while 5
		/// stays "5".
		/// </summary>
		private void LogBluetoothConfiguration()
		{
			if (m_settings.IsConnectedViaCanCaseXL || m_settings.DeviceType == DeviceType.obbera_300)
				return;
			byte bIsActive = 0;
			DriverObbera350_2010.OBBERA350SPI_GetBluetoothActive(m_settings.DeviceID, ref bIsActive);
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Bluetooth is active: " + bIsActive);
			if (bIsActive == 0)
				return;
			if (m_settings.Device.DeviceType != DeviceType.obbera_350_Cool)
			{
				StringBuilder sbBTAddress = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);
				uint dwLength = 0;
				DriverObbera350_2010.OBBERA350SPI_GetBluetoothAddress(m_settings.DeviceID, ref dwLength, sbBTAddress, (uint)(Constants350.MAX_NAME_LENGTH + 1));
				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Bluetooth address of device is " + sbBTAddress.ToString());
			}
			BluetoothModule moduleVersion = GetBluetoothModuleVersion();
			String versionString = "Bluetooth hardware module version integrated is " + (byte)moduleVersion;
			if ((byte)moduleVersion > 10)
				versionString = versionString.Insert(versionString.Length - 1, ".");
			switch (moduleVersion)
			{
				case BluetoothModule.none: versionString += " (none)"; break;
				case BluetoothModule.pre2013: versionString += " (pre 2013)"; break;
				case BluetoothModule.after2013: versionString += " (2013 or later)"; break;
			}
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, versionString);
		}

		/// <summary>
		/// Casts the raw byte to BluetoothModule; a value without a named member still yields an
		/// enum value, and LogBluetoothConfiguration just omits the name text for it.
		/// </summary>
		private BluetoothModule GetBluetoothModuleVersion()
		{
			byte moduleVersion = 0;
			DriverObbera350_2010.OBBERA350SPI_GetBluetoothVersion(m_settings.DeviceID, ref moduleVersion);
			return (BluetoothModule)moduleVersion;
		}

		/// <summary>
		/// Sets a 5000 timeout, then returns the mode reported by the driver, starting from NORMAL,
		/// and logs it.
		/// </summary>
		private E_DEVICE_MODE GetDeviceMode()
		{
			E_DEVICE_MODE deviceMode = E_DEVICE_MODE.NORMAL;
			DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
			DriverObbera350_2010.OBBERA350SPI_GetDeviceMode(m_settings.DeviceID, ref deviceMode);
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "actual device mode: " + deviceMode);
			return deviceMode;
		}

		/// <summary>
		/// Sends the wake-up kind as a byte, raises an error through HandleError, then sleeps one
		/// second before returning.
		/// </summary>
		private void SetShutdown(E_SHUTDOWN_WAKEUP shutdownState)
		{
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "waking up device from down/charge state by " + shutdownState.ToString());
			int hr = DriverObbera350_2010.OBBERA350SPI_SetShutdown(m_settings.DeviceID, (byte)shutdownState);
			Helper2010.HandleError(hr, "SetShutdown", m_settings.Device);
			System.Threading.Thread.Sleep(1000);
		}

        /// <summary>
        /// Turns the region's English name without spaces into an E_COUNTRY member, for example
        /// "Czech Republic" into "CzechRepublic". When no member matches exactly, a name containing
        /// "Czech" gives CzechRepublic, a culture beginning with "zh" gives China, and anything
        /// else gives USA with a console note.
        /// </summary>
        internal static E_COUNTRY GuessCountryToSet(System.Globalization.CultureInfo culture)
        {
            E_COUNTRY Ret = E_COUNTRY.Neutral;

            var ri = new System.Globalization.RegionInfo(culture.Name); //if culture is e.g. en-US than the regioninfo is really meaningful; if culture is only e.g. en, the regioninfo will contain United States (but is not meaningful)
            string sEnglishName = ri.EnglishName.Replace(" ", "");//"United States" --> "USA"; "Czech Republic" --> "CzechRepublic"

            // Case-sensitive parse, so the region name must match the enum member's spelling
            // exactly.
            bool bTryParseOK = Enum.TryParse<E_COUNTRY>(sEnglishName, false, out Ret);
            if (bTryParseOK == false)
            {
                if (sEnglishName.Contains("Czech"))    //search this way because of different written forms of the Czech Republic
                {
                    Ret = E_COUNTRY.CzechRepublic;
                }
                else
                {
					if (culture.ToString().StartsWith("zh"))
					{
						// China
						Ret = E_COUNTRY.China;
					}
					else
					{
						Ret = E_COUNTRY.USA;
						Console.WriteLine("country " + sEnglishName + " not present in enum " + typeof(E_COUNTRY).ToString() + " now using USA");
					}
				}
            }

            return Ret;
        }

		/// <summary>
		/// Tries the product ids in order, skipping None, and returns the first whose driver device
		/// count is non-zero, storing it in _productID and its count in cDevices. Example: with
		/// {PC_1, PC_2, CU_1, CU_2} and two devices only under CU_1, it returns CU_1 and cDevices
		/// is 2. With no match it returns None and cDevices is 0.
		/// </summary>
		private ProductID ConnectUSB(ProductID[] productIDs, ref uint cDevices)
		{
			m_settings.IsWireLess = false;
			Demand.That(productIDs, "productIDs").IsNotNullOrEmpty();
			uint nDevices = 0;

			lock (m_settings.Device)
			{
				for (int i = 0; i < productIDs.Length; i++)
					if (productIDs[i] != ProductID.None)
					{
						// nDevices is shared across iterations; each call writes it again before
						// it is tested.
						DriverObbera350_2010.TESTOEMUSB_GetNumberOfDevices((UInt16)productIDs[i], ref nDevices);
						if (nDevices == 0)
						{
							m_settings.Device.OnLogMessage(LogType.Protocol, 0, "No device found at ProductID " + productIDs[i]);
						}
						else
						{
							m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Device(s) found at ProductID " + productIDs[i]);
							_productID = productIDs[i];
							cDevices = nDevices;
							return productIDs[i];
						}
					}
			}

			cDevices = 0;
			return ProductID.None;
		}

		/// <summary>
		/// Closes the shared RS232 instance, then opens a driver handle on the given port at 115200
		/// baud; no ident or permission check runs on this path.
		/// </summary>
		private void ConnectSerial(int iSerialPort)
		{
			Obbera.Base.Communication.RS232.Instance.Close();
			DriverObbera350_2010.TESTORS232_Open((uint)iSerialPort, ref m_settings.DeviceID, 115200, 0);
		}

		/// <summary>
		/// Uses a Bluetooth link that must already be open for the 330 or 320 instrument kind and
		/// builds a driver handle from its pipe. The ident then sets Settings.DeviceType, which
		/// must equal the device's configured type; for example, a device configured as 320 whose
		/// ident says 330 PC ends in DeviceTypeMismatch.
		/// </summary>
		private void Connect330And320BT()
		{
			Bluetooth.LoggingEnabled = m_settings.LogCommunication;
			lock (m_settings.Device)
			{
				// for connect to a 330FL via BT
				UInt16 wIdent = 0; //this device' wIdent
				int hr = 0;

				m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Connect to obbera 330 via Bluetooth with BTManager.EXE (" + Bluetooth.ProcessId + ")");
				
				BluetoothInstrument instrument = BluetoothINT.Bluetooth.BluetoothInstrument.Obbera330;
				if (m_settings.Device.DeviceType == DeviceType.obberaEasy_320)
					instrument = BluetoothINT.Bluetooth.BluetoothInstrument.Obbera320;

				try
				{
					_bluetooth = Bluetooth.Instance;
					_bluetooth.InitialTimeout = 2000;
					_bluetooth.ReceiveTimeout = 2000;
				}
				catch
				{
					m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
				}
				if (!_bluetooth.IsOpen(instrument))
					m_settings.Device.ThrowError(DeviceError.NoDeviceFound);
				DriverObbera350_2010.TESTORS232_OpenBluetoothFromPipe(_bluetooth.DeviceID, ref m_settings.DeviceID);

				// check the immediate opening
				hr = DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
				Helper2010.HandleError(hr, "RS232 GetIdent", m_settings.Device);
				m_settings.Device.OnLogMessage(LogType.Information, 0, "GetIdent " + wIdent);
				switch (wIdent)
				{
					case (ushort)ObberaDeviceType.OBBERA_320_CU:
						m_settings.IsOnlyAMessbox = false;
						m_settings.DeviceType = DeviceType.obberaEasy_320;
						_bluetooth.ProductID = ProductID.OBBERA320_CU_1;
						break;
					case (ushort)ObberaDeviceType.OBBERA_330_PC:
						m_settings.IsOnlyAMessbox = false;
						m_settings.DeviceType = DeviceType.obberaEasy_330FL;
						_bluetooth.ProductID = ProductID.OBBERA330_PC_1;
						break;
					default:
						m_settings.Device.ThrowError(DeviceError.NotSupported, "ID of device " + wIdent);
						break;
				}
				//check if wanted type of device is really connected
				if (m_settings.Device.DeviceType != m_settings.DeviceType)
					m_settings.Device.ThrowError(DeviceError.DeviceTypeMismatch);
				ResetSerialNumberAndIdentInDriver();
				IsConnectionAllowed();
				_bluetooth.SerialNumber = ActualSerialNumber;
				m_settings.Device.OnLogMessage(LogType.Information, 0, "Connection to obbera 330 2010 via Bluetooth opened");
				m_settings.IsWireLess = true;
			}
		}

		/// <summary>
		/// Treats the device as one box at CAN id 1, using the configured device type, the read
		/// serial number and the device name.
		/// </summary>
		private void GetBoxesFromNon350Device()
		{
			//if not a 350, we know that device is boxless
			m_settings.DeviceType = m_settings.Device.DeviceType;
			m_settings.Messboxes.Add(1, m_settings.DeviceType, ActualSerialNumber, m_settings.Device.DeviceName);
		}

		/// <summary>
		/// A single box is listed once under its own CAN id as a Mini Box, and then its country is
		/// set if still unset. A control unit instead returns the box list into an unmanaged buffer
		/// of MAX_NUM_BOXES structures, which is copied out and freed. Each box is then selected in
		/// turn to read its serial number and map its type.
		/// </summary>
		private void GetBoxes350()
		{
			lock (m_settings.Device)
			{
				int hr;
				//if a 350 is detected, we can read out all available boxes
				if (m_settings.IsOnlyAMessbox)
				{
					byte byCanId = 0;
					UInt16 wIdent = 0;
					DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
					hr = DriverObbera350_2010.OBBERA350SPI_GetCanID(m_settings.DeviceID, ref byCanId);
					Helper2010.HandleError(hr, "GetCanID", m_settings.Device);
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to add the box itself to the list");
					m_settings.DeviceType = DeviceType.obbera350_Mini_Box;
					m_settings.Messboxes.Add(byCanId, m_settings.DeviceType, ActualSerialNumber, m_settings.Device.DeviceName);
					SetInitialCountry();
				}
				else
				{
					byte numberOfBoxesConnected = 0;
					//else: read out Messbox-List at CanID 1 (Serial or CU)
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "trying to get list of all boxes in the system");
					IntPtr unmanagedArray = Marshal.AllocHGlobal((int)(Marshal.SizeOf(typeof(TDEVICETYPE)) * Constants350.MAX_NUM_BOXES));
					UInt16 wIdent = 0;
					DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
					hr = DriverObbera350_2010.OBBERA350SPI_GetBoxList(m_settings.DeviceID, ref numberOfBoxesConnected, unmanagedArray, Constants350.MAX_NUM_BOXES);
					Helper2010.HandleError(hr, "GetBoxList", m_settings.Device, unmanagedArray);
					m_settings.Device.OnLogMessage(LogType.Information, 0, numberOfBoxesConnected + " boxes found");

					// create and populate an array with the devicetype structure returned by unmanaged code
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "building the array of boxes");
					TDEVICETYPE[] deviceTypeStructureArray = new TDEVICETYPE[Constants350.MAX_NUM_BOXES];

					// Rejects a count above the array length before the copy loop, which keeps the
					// loop inside both the array and the buffer.
					if (deviceTypeStructureArray.Length < numberOfBoxesConnected)
						m_settings.Device.ThrowError(DeviceError.TooManyBoxes, "more boxes than allowed");

					for (int i = 0; i < numberOfBoxesConnected; i++)
					{
						// calculate the position in memory where the next structure is and put it in the array
						IntPtr currentPositionInMemory = new IntPtr((unmanagedArray.ToInt64() + (i * Marshal.SizeOf(typeof(TDEVICETYPE)))));
						deviceTypeStructureArray[i] = (TDEVICETYPE)Marshal.PtrToStructure(currentPositionInMemory, typeof(TDEVICETYPE));
						m_settings.Device.OnLogMessage(LogType.Protocol, 0, "Box " + i + " ID " + deviceTypeStructureArray[i].byID + " Type " + deviceTypeStructureArray[i].deviceType);
					}
					//free unmanaged memory
					Marshal.FreeHGlobal(unmanagedArray);

					//fill the messboxes array of devices with box information
					for (int i = 0; i < numberOfBoxesConnected; i++)
					{
						// Selecting the box makes the serial number read below belong to it; after
						// the loop the last box stays selected until Connect calls
						// SetInitialCanId.
						m_settings.SetAndWaitForCanId(deviceTypeStructureArray[i].byID);
						string thisBoxSerial = ActualSerialNumber;
						string thisBoxDeviceName = DeviceName;
						DeviceType thisBoxDeviceType = DeviceType.None;
                        // Raw type 145 is handled before the enum switch because the cast through
                        // sbyte would turn it into -111.
                        if (deviceTypeStructureArray[i].deviceType == 145)
                        {
                            thisBoxDeviceType = DeviceType.obbera_330_2i;
                        }
                        else
                        {
                            switch ((E_DEVICETYPES)(sbyte)deviceTypeStructureArray[i].deviceType)
                            {
                                case E_DEVICETYPES.E_TYPE_T350_BOX:
                                    thisBoxDeviceType = DeviceType.obbera350_Mini_Box;
                                    break;
                                case E_DEVICETYPES.E_TYPE_T350_CU:
                                    thisBoxDeviceType = DeviceType.obbera350_350XL;
                                    // A 324 lists itself so, yet it is no control unit with boxes.
                                    if (m_settings.Device is Obbera324)
                                        thisBoxDeviceType = DeviceType.obbera324;
                                    break;
                                case E_DEVICETYPES.E_TYPE_T330_2: //this type number is not properly transferred to present LabSoft :-(( (also just CU)
                                    thisBoxDeviceType = DeviceType.obbera_330_2i;
                                    break;
                                // Any type not listed is reported as TooManyBoxes.
                                default: m_settings.Device.ThrowError(DeviceError.TooManyBoxes); break;
                            }
                        }
						m_settings.Device.OnLogMessage(LogType.Information, 0, "current box is " + thisBoxDeviceName + "(" + thisBoxSerial + " having id=" + deviceTypeStructureArray[i].byID + ") of type" + thisBoxDeviceType.ToString());
						m_settings.Messboxes.Add(deviceTypeStructureArray[i].byID, thisBoxDeviceType, thisBoxSerial, thisBoxDeviceName);
					}
				}
			}
		}

		/// <summary>
		/// Country ID 0 marks a box without a country; any other ID is left as is. Requires the
		/// device to be an Obbera350_2010, since the cast would fail otherwise.
		/// </summary>
		private void SetInitialCountry()
		{
			Obbera350_2010 instrument = (Obbera350_2010)m_settings.Device;
			if (instrument.Country.ID == 0)
			{
				m_settings.Device.OnLogMessage(LogType.Information, 0, "virgin box found");
				//virgin box! if local country ID is known to driver, use it. If not, use English
				E_COUNTRY local = GuessCountryToSet(Localize.Location);
				m_settings.Device.OnLogMessage(LogType.Information, 0, "setting box to country version " + local);
				instrument.Country = new Country350_2010(DeviceType.obbera350_350XL, (UInt16)local);

				m_settings.RestartDevice(); //the country has an influence on menu display language
			}
		}

		/// <summary>
		/// Only for the 350 2010 family: takes the country of the currently selected box, then
		/// selects each listed box and reports CountryNotApplicable at the first that differs. The
		/// last box stays selected afterwards.
		/// </summary>
		public void CheckCountryVersions(DeviceFamily deviceFamily)
		{
			if (deviceFamily == DeviceFamily.obbera350_2010)
			{
				Obbera350_2010 instrument = (Obbera350_2010)m_settings.Device;
				Country350_2010 countryFirstBox = instrument.Country;
				foreach (Messbox messbox in instrument.Messboxes.Values)
				{
					instrument.CanID = messbox.CanID;
					if (instrument.Country.ID != countryFirstBox.ID)
						instrument.ThrowError(DeviceError.CountryNotApplicable, "differing countries");
				}
			}
		}

		/// <summary>
		/// Closes any earlier connection first, so every connect starts without a handle, boxes or
		/// CAN id. iSerialNumber is used only for 330/320 over USB and iSerialPort only for the
		/// serial port type; CAN types with a family other than 350 2010 are reported as
		/// NotUnderstood.
		/// </summary>
		public void Connect(DeviceFamily deviceFamily, int iSerialNumber, int iSerialPort = 0)
		{
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "entering Connect(" + deviceFamily + ")");
			_deviceFamily = deviceFamily;
			Disconnect();

			// start logging via Obbera Lib
			if (m_settings.LogCommunication)
				DriverObbera350_2010.OBBERA350SPI_StartLogging(0);

			// open connection
			switch (m_settings.Connection.Type)
			{
				case Obbera350ConnectionType.Usb:
					if (deviceFamily == DeviceFamily.obbera350_2010)
						Connect350USB();
					else
						Connect330And320USB(iSerialNumber);
					break;
				case Obbera350ConnectionType.Bluetooth:
					if (deviceFamily == DeviceFamily.obbera350_2010)
						Connect350BT();
					else
						Connect330And320BT();
					break;
				case Obbera350ConnectionType.CanCaseUsb:
				case Obbera350ConnectionType.CanCaseXlUsb:
                case Obbera350ConnectionType.CanLeiterweg:
                case Obbera350ConnectionType.CanProtokollwandler:
                case Obbera350ConnectionType.CanUsb1:
                case Obbera350ConnectionType.CanUsb2:
					if (deviceFamily == DeviceFamily.obbera350_2010)
						Connect350CAN();
					else
						m_settings.Device.ThrowError(DeviceError.NotUnderstood);
					break;
				case Obbera350ConnectionType.SerialPort:
					ConnectSerial(iSerialPort);
					break;
				default:
					m_settings.Device.ThrowError(DeviceError.NotUnderstood, "Connection type not supported");
					break;
			}
			m_settings.Device.OnLogMessage(LogType.Information, 0, "device id is " + m_settings.DeviceID);
			//connect: list of all boxes is read-out
			m_settings.Messboxes.Clear();
			// The 330FL family and the 350 Cool type are treated as devices without separate
			// boxes.
			if (deviceFamily == DeviceFamily.obbera330FL || m_settings.Device.DeviceType == DeviceType.obbera_350_Cool)
			{
				GetBoxesFromNon350Device();
				SetInitialCanId();
				if (m_settings.Device.DeviceType == DeviceType.obbera_350_Cool)
					SynchronizeTime();	//for the cool product that does not support JS, we do the time sync after READ
			}
			else
			{
				GetBoxes350();
				SetInitialCanId();
				// Over CAN case XL each box other than a 330_2i is checked and time-synchronized
				// on its own. AccuIsCharged and DeviceNotUp are held back so the remaining boxes
				// are still processed, and only the last of them is reported after the loop; any
				// other error is rethrown at once.
				if (m_settings.IsConnectedViaCanCaseXL)
				{
					DeviceException deviceExceptionToThrowFinally = null;
					foreach (Messbox messbox in m_settings.Messboxes.Values)
					{
						if (messbox.DeviceType != DeviceType.obbera_330_2i)
						{
							m_settings.CanID = messbox.CanID;
							try
							{
								IsConnectionAllowed();
							}
							catch (DeviceException deviceE)
							{
								if (deviceE.DeviceError == DeviceError.AccuIsCharged || deviceE.DeviceError == DeviceError.DeviceNotUp)
								{
									deviceExceptionToThrowFinally = deviceE;
								}
								else
								{
									throw deviceE;
								}
							}
							SynchronizeTime();
						}
					}
					if (deviceExceptionToThrowFinally != null)
					{
						m_settings.Device.ThrowError(deviceExceptionToThrowFinally.DeviceError);
					}
				}
				else
				{
                    SynchronizeTime();
				}
			}

			// switch to slave mode
			m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
			m_settings.Device.OnLogMessage(LogType.Protocol, 0, "leaving Connect() with CAN id =" + m_settings.CanID);
		}

		/// <summary>
		/// Selects the first listed box; with no boxes the CAN id is left as ResetCanId left it.
		/// </summary>
		private void SetInitialCanId()
		{
			if (m_settings.Messboxes.Count > 0)
				m_settings.CanID = m_settings.Messboxes.Values[0].CanID;
		}

		/// <summary>
		/// The difference is device time minus PC time. A device more than 2 seconds behind is
		/// always set; a device ahead by any amount is set only when no measurement runs. For
		/// example, -5 seconds is corrected, -1 second is left, and +3 seconds during a measurement
		/// is left.
		/// </summary>
		private void SynchronizeTime()
		{
			TimeSpan timeDelta = m_settings.Device.DateTime - DateTime.Now;
			if (timeDelta.TotalSeconds < -2 || ((timeDelta.TotalSeconds > 0) && !m_settings.IsPerformingAnyMeasurements()))
			{
				m_settings.Device.OnLogMessage(LogType.Information, 0, "no measurement running => synchronising time (difference was " + timeDelta.TotalSeconds + " seconds");
				m_settings.Device.DateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Connect calls this before every connect, so it also runs with nothing open: errors from
		/// the mode change are swallowed and the driver close is skipped while DeviceID is
		/// INVALID_DEVICEID. Either the driver handle or the Bluetooth link is closed, then
		/// DeviceID is marked invalid and Settings is reset.
		/// </summary>
		public void Disconnect()
		{
			m_settings.Device.OnLogMessage(LogType.Information, 0, "Disconnecting device now +++");
			try
			{
				if (m_settings.IsCurrentlyRestarting)
				{
					m_settings.Device.OnLogMessage(LogType.Information, 0, "Looks like device is restarting. Bettter don't set slave mode");
				}
				else
				{
					m_settings.SetDeviceMode(E_DEVICE_MODE.NORMAL);
				}
			}
			catch { }

			m_settings.Messboxes.Clear();
			m_settings.ResetCanId();
			// close connection
			if (m_settings.DeviceID != Constants350.INVALID_DEVICEID && _bluetooth == null)
			{
				DriverObbera350_2010.OBBERA350SPI_Close(m_settings.DeviceID);
				m_settings.DeviceID = Constants350.INVALID_DEVICEID;
			}
			else if (_bluetooth != null)
			{
				_bluetooth.Close();
				BtManagerReconnect.UseMoreRetriesOnStartup = m_settings.IsCurrentlyRestarting;	//if closing of device is followed by restart: it can happen that the Bluetooth BT dialog is blocked, thus it's important to wait until it is released.
				m_settings.DeviceID = Constants350.INVALID_DEVICEID;
			}
			m_settings.Reset();
			m_settings.Device.OnLogMessage(LogType.Information, 0, "Device is gone +++");
		}

		/// <summary>
		/// False when no handle is stored. Bluetooth needs a connected link and a good ident; CAN
		/// types need the box serial number, with one retry; others first need the recorded USB
		/// product id to still have devices, then a good ident. A successful check sets SLAVE mode
		/// again.
		/// </summary>
		public bool IsConnected()
		{
			int hr = 0;
			// Starts at UInt16.MaxValue, and an ident read giving that value counts as not
			// connected.
			UInt16 wIdent = UInt16.MaxValue;
			UInt32 nDevices;

			if (m_settings.DeviceID == Constants350.INVALID_DEVICEID)
				return false;

			lock (m_settings.Device)
			{
				switch (m_settings.Connection.Type)
				{
					case Obbera350ConnectionType.Bluetooth:
						if (!_bluetooth.IsConnected())
							return false;
						hr = DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
						if (hr < 0)
							return false;
						if (wIdent == UInt16.MaxValue)
							return false;
						break;
					case Obbera350ConnectionType.CanCaseXlUsb:
					case Obbera350ConnectionType.CanCaseUsb:
					case Obbera350ConnectionType.CanLeiterweg:
                    case Obbera350ConnectionType.CanProtokollwandler:
                    case Obbera350ConnectionType.CanUsb1:
                    case Obbera350ConnectionType.CanUsb2:
						UInt32 tmp = 0;
						m_settings.Device.OnLogMessage(LogType.Verbose, 0, "Getting serial number within IsConnected");
						hr = DriverObbera350_2010.OBBERA350SPI_GetSerialNumberBox(m_settings.DeviceID, ref tmp);
						if (hr < 0)
						{
							m_settings.Device.OnLogMessage(LogType.Verbose, 0, "Getting serial number in IsConnected failed for the first time with res=" + hr);
							hr = DriverObbera350_2010.OBBERA350SPI_GetSerialNumberBox(m_settings.DeviceID, ref tmp);
							if (hr < 0)
							{
								m_settings.Device.OnLogMessage(LogType.Verbose, 0, "Getting serial number in IsConnected failed for the second time with res=" + hr);
								return false;
							}
							else
							{
								m_settings.Device.OnLogMessage(LogType.Verbose, 0, "Getting serial number worked at first retry");
							}
						}
						break;
					default:
						if (_productID != ProductID.None)
						{
							nDevices = 0;
							DriverObbera350_2010.TESTOEMUSB_GetNumberOfDevices((UInt16)_productID, ref nDevices);
							if (nDevices == 0)
							{
								m_settings.Device.OnLogMessage(LogType.Protocol, 0, "IsAlive failed: Device not found on USB bus");
								return false;
							}
						}
						hr = DriverObbera350_2010.OBBERA350SPI_GetIdent(m_settings.DeviceID, ref wIdent);
						if (hr < 0)
							return false;
						if (wIdent == UInt16.MaxValue)
							return false;
						break;
				}
				m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
			}
			return true;
		}

		/// <summary>
		/// Requires a connection and formats the number through the device. The 330FL family and
		/// the 350 Cool type use the device-wide serial number; all others read the serial of the
		/// selected box with a 5000 timeout and one retry on a non-zero result.
		/// </summary>
		public String ActualSerialNumber
		{
			get
			{
				lock (m_settings.Device)
				{
					m_settings.CheckConnection();
					uint serial = 0;
					int hr = 0;
					if (_deviceFamily == DeviceFamily.obbera330FL || m_settings.Device.DeviceType == DeviceType.obbera_350_Cool)
					{
						hr = DriverObbera350_2010.OBBERA350SPI_GetSerialNumber(m_settings.DeviceID, ref serial);
						Helper2010.HandleError(hr, "GetSerialNumber", m_settings.Device);
					}
					else
					{
						DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
						hr = DriverObbera350_2010.OBBERA350SPI_GetSerialNumberBox(m_settings.DeviceID, ref serial);
						if (hr != 0)
						{
							m_settings.Device.OnLogMessage(LogType.Information, 0, "first attempt of get actual serial number failed");
							DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
							hr = DriverObbera350_2010.OBBERA350SPI_GetSerialNumberBox(m_settings.DeviceID, ref serial);
						}
						Helper2010.HandleError(hr, "GetSerialNumberBox", m_settings.Device);
						// 0 returns to the normal timeout, as BusAddress does after its write.
						DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
					}

					String res = m_settings.Device.FormatSerialNumber(serial);
					m_settings.Device.OnLogMessage(LogType.Protocol, 0, "returning ActualSerialNumber =" + res);
					return res;
				}
			}
		}

		/// <summary>
		/// The getter returns no name from the device; GetDeviceName reads it. The setter needs a
		/// non-empty name of at most MAX_NAME_LENGTH ECMA94 characters and passes the length plus
		/// one, so "Lab1" is sent with length 5.
		/// </summary>
		public String DeviceName
		{
			get
			{
				return "";
			}
			set
			{
				Demand.That(value, "value for DeviceName").IsNotNullOrEmpty();
				Demand.That(value.Length, "length value for DeviceName").IsLessThanOrEqualTo(Constants350.MAX_NAME_LENGTH);
				Demand.That(CharsetChecker.IsValidObberaECMA94(value), "only ECMA94 chars in value for DeviceName").IsTrue();
				lock (m_settings.Device)
				{
					m_settings.CheckConnection();
					int hr = DriverObbera350_2010.OBBERA350SPI_SetDeviceName(m_settings.DeviceID, (UInt32)(value.Length + 1), value);
					Helper2010.HandleError(hr, "SetDeviceName", m_settings.Device);
				}
			}
		}

		/// <summary>
		/// Reads the name with a 5000 timeout and resets the timeout to 0; any exception, a missing
		/// connection included, gives an empty string.
		/// </summary>
		public String GetDeviceName()
		{
			String name = "";
			try
			{
				lock (m_settings.Device)
				{
					m_settings.CheckConnection();
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
					StringBuilder sbName = new StringBuilder(Constants350.MAX_NAME_LENGTH + 1);
					UInt32 dwLength = 0;
					int hr = DriverObbera350_2010.OBBERA350SPI_GetDeviceName(m_settings.DeviceID, ref dwLength, sbName, (uint)(Constants350.MAX_NAME_LENGTH + 1));
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
					Helper2010.HandleError(hr, "GetDeviceName", m_settings.Device);
					name = sbName.ToString();
				}
			}
			catch (System.Exception)
			{
			}

			return name;
		}

		/// <summary>
		/// true means CAN_FAST and false CAN_LONG. For a 330_2i the getter returns false without
		/// asking the device and the setter reports NotUnderstood.
		/// </summary>
		public Boolean FastBusVelocity
		{
			get
			{
				bool flag = false;
				if (m_settings.DeviceType != DeviceType.obbera_330_2i)
				{
					E_CAN_BUSLENGTH velocity;
					lock (m_settings.Device)
					{
						m_settings.CheckConnection();
						velocity = E_CAN_BUSLENGTH.CAN_FAST;
						int hr = DriverObbera350_2010.OBBERA350SPI_GetCANBaudrate(m_settings.DeviceID, ref velocity);
						Helper2010.HandleError(hr, "GetCANBaudrate", m_settings.Device);
						flag = velocity == E_CAN_BUSLENGTH.CAN_FAST;
					}
				}
				return flag;
			}
			set
			{
				if (m_settings.DeviceType == DeviceType.obbera_330_2i)
					m_settings.Device.ThrowError(DeviceError.NotUnderstood);
				lock (m_settings.Device)
				{
					m_settings.CheckConnection();
					E_CAN_BUSLENGTH velocity = value ? E_CAN_BUSLENGTH.CAN_FAST : E_CAN_BUSLENGTH.CAN_LONG;
					int hr = DriverObbera350_2010.OBBERA350SPI_SetCANBaudrate(m_settings.DeviceID, velocity);
					Helper2010.HandleError(hr, "SetCANBaudrate", m_settings.Device);
				}
			}
		}

		/// <summary>
		/// Write-only; needs a connection, a selected CAN id other than 1 and a value from 3 to
		/// MAX_CAN_ID, so 2 is rejected and 3 accepted.
		/// </summary>
		public int BusAddress
		{
			set
			{
				m_settings.CheckConnection();
				Demand.That(m_settings.CanID, "CanID").IsNotEqualTo(1);
				Demand.That(value, "value for BusAddress").IsGreaterThan(2);
				Demand.That(value, "value for BusAddress").IsLessThanOrEqualTo(Constants350.MAX_CAN_ID);
				lock (m_settings.Device)
				{
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000); // increase timeout temporary
					int hr = DriverObbera350_2010.OBBERA350SPI_SetCANID(m_settings.DeviceID, (byte)value);
					Helper2010.HandleError(hr, "SetCanConfig", m_settings.Device);
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0); // use normal timeout
				}
			}
		}

		/// <summary>
		/// Does nothing when there is no Bluetooth link object.
		/// </summary>
		public void ClearBluetoothConnectionCache()
		{
			if (_bluetooth != null)
				_bluetooth.ClearConnectionCache();
		}
	}
}

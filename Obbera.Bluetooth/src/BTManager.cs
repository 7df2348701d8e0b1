namespace Obbera.Bluetooth
{
    using Obbera.Base;
    using Obbera.Base.Log;
    using ElnoRex;
    using Obbera.Bluetooth;

    using wcl;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Hidden helper form that owns the pipe and the Bluetooth client. Closing it (from the receive
    /// thread, on disconnect or on timeout) releases the pipe handle, the client and the WCL API
    /// through FreeResources.
    /// </summary>
    public class BTManager : Form
    {
        const short CYCLES_TO_WAIT_FOR_CONNECTION = 10;

        internal const uint FILE_FLAG_OVERLAPPED = 0x40000000;

        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint DUPLEX = 3;
        internal const uint MAXDWORD = 0xffffffff;

        BluetoothInstrument m_bluetoothInstrument;
        private byte[] m_lpBuffer = new Byte[4096];
        wclAPI m_wclAPI;
        wclClient m_client;
        int m_hFile;
        // Storage for received bytes from pipe
        private List<Byte> m_data;
        // Thread for data output to the Bluetoothdevice
        System.Threading.Thread m_rxThread;
        bool m_bWaitForData;
        DateTime m_timeLastContactToBluetoothDevice;
        bool m_bUnload;
        bool m_bIsDisconnected;
        UInt32 m_uiAddress;
        bool m_bObbera350_2001_MB;
        /// <summary>
        /// time when the message was sent to the device which measures its response time
        /// </summary>
        DateTime m_timeSentToDevice;
        /// <summary>
        /// Timer for Timeout
        /// </summary>
        Int32 m_iTimeoutInMilliSec;
        public string ConnectionDataFile { get; set; }
        /// <summary>
        /// indicated if we are currently resending the data to the device because we hadn't gotten a response
        /// </summary>
        private bool m_bRetryingTransmissionToDevice = false;

        /// <summary>
        /// Constructor of the bluetooth-manager
        /// </summary>
        public BTManager()
        {
            this.ShowInTaskbar = false;
            int BT_RESPONSE_TIMEOUT = 5 * 2 * 1000;
            m_iTimeoutInMilliSec = BT_RESPONSE_TIMEOUT;
            m_bIsDisconnected = false;
            m_uiAddress = 0;
            m_bRetryingTransmissionToDevice = false;
            // command line contains: "<filename> <identifier> <Obbera-Instrument> <connection data file>"
            // e.g. "BTManager.exe 4712 327978 connection.dat"
            List<string> commands = SplitCommandLine(Environment.CommandLine);
            int argLen = commands.Count;

            if (argLen < 4)
            {
                FreeResources();

                throw new BluetoothException(BluetoothError.NotEnoughArguments, "Not enough arguments");
            }

            // The identifier is taken counting back from the end, but the data file is taken as
            // commands[3]. Both only agree when exactly four arguments are given, e.g.
            // "BTManager.exe 4712 327978 connection.dat".
            if ("4712" != commands[argLen - 3])
            {
                FreeResources();

                throw new BluetoothException(BluetoothError.WrongIdentifier, "wrong identifier");
            }

            string connectionDataFilePath = commands[3];
            // Quotes are kept by SplitCommandLine, so they are stripped here before the path is
            // used with File.Exists and PersistentInformation.
            ConnectionDataFile = connectionDataFilePath.Trim(new[] { '"' });


            if (System.IO.File.Exists(ConnectionDataFile))
            {
                TextLogger.LogInfo("reading saved connection file: " + ConnectionDataFile);
            }


            PersistentInformation<ConnectInfo> persistentConnectInfo = new PersistentInformation<ConnectInfo>(ConnectionDataFile);
            ConnectInfo connectInfo = persistentConnectInfo.GetInformation();

            m_hFile = -1;
            m_wclAPI = new wclAPI();
            m_wclAPI.Load();
            m_data = new List<byte>();
            m_bWaitForData = false;
            m_bUnload = false;

            // Throws FormatException or OverflowException if the argument is not an unsigned
            // 32-bit number. At that point the WCL API is already loaded and FreeResources has not
            // been called.
            m_bluetoothInstrument = (BluetoothInstrument)UInt32.Parse(commands[argLen - 2]);

            // Create main dialog for bluetooth and pass on the instrument to connect to
            BluetoothWizardDialog btWizardDialog = new BluetoothWizardDialog(m_bluetoothInstrument, m_wclAPI);
            // The wizard uses 10 s per connect attempt, while the saved-device attempts below set
            // 3000 ms.
            btWizardDialog.BluetoothClient.ConnectTimeout = 10000;
            // OnConnect is hooked before any connect attempt, so any successful connection,
            // automatic or through the wizard, rewrites the saved connection file.
            btWizardDialog.BluetoothClient.OnConnect += OnConnect;

            bool bConnected = false;

            try
            {
                m_client = btWizardDialog.BluetoothClient;

                // A saved file is only reused for the same instrument type. Otherwise the wizard
                // is shown and a new successful connect overwrites the file.
                if (connectInfo != null && (m_bluetoothInstrument == connectInfo.BTInstrument))
                {
                    TextLogger.LogInfo("Trying to connect to the saved bluetooth device:");
                    TextLogger.LogInfo("    Address   : " + connectInfo.BTAddress);
                    TextLogger.LogInfo("    Instrument: " + Convert.ToString(connectInfo.BTInstrument));
                    TextLogger.LogInfo("    Radio     : " + connectInfo.RadioName);
                    TextLogger.LogInfo("    Service   : " + Convert.ToString(connectInfo.Service));


                    wclBluetoothRadios radios = new wclBluetoothRadios();
                    wclBluetoothDiscovery wclDiscovery = new wclBluetoothDiscovery();
                    wclDiscovery.EnumRadios(radios);
                    // With several radios the saved radio name must match exactly, or a
                    // DeviceException drops through to the wizard. With a single radio it is used
                    // whatever its name.
                    switch (radios.Count)
                    {
                        case 0: throw new DeviceException(DeviceError.RadioNotFound, "no radio found anymore");
                        case 1:
                            TextLogger.LogInfo("using only radio found");
                            m_client.BluetoothParams.Radio = radios[0];
                            break;
                        default:
                            FindAndSetRadioOrThrowException(connectInfo, radios);
                            break;
                    }


                    // Each trial takes at least the 3 s connect timeout or the 1 s pause, so nine
                    // trials can delay startup by roughly 9 to 30 s before the wizard appears.
                    int maxTrials = 1;

                    if (BtManagerReconnect.UseMoreRetriesOnStartup)
                    {
                        // more trials on devices where there is a problem with successfully connecting to a device the first time
                        maxTrials = 9;
                    }

                    // Now that we have all data passed in from the saved data file, we tell the WCL client to connect the saved device
                    for (int trials = 0; trials < maxTrials && !bConnected; trials++)
                    {
                        wclBluetoothDevice btDevice = new wclBluetoothDevice();
                        btDevice.Address = connectInfo.BTAddress;

                        //	we should always search for the service that was set in the save dialog since
                        //  in some cases (for instance with ObberaAPI), BlueSoleil doesn't advertise the service that was passed in the EnumDevices
                        wclBluetoothServices btServices = new wclBluetoothServices();

                        string btStack = GetBtStackName(m_client);

                        TextLogger.LogInfo("====== BT-Stack: " + btStack);

                        // A non-success return or an empty service list skips the connect and
                        // costs a one-second pause instead.
                        int retval = btDevice.EnumServices(m_client.BluetoothParams.Radio, btServices, null);

                        TextLogger.LogInfo(string.Format("Device.EnumServices found {0} services.", btServices.Count));

                        if (retval == wclErrors.WCL_E_SUCCESS && btServices.Count > 0)
                        {
                            for (UInt32 idx = 0; idx < btServices.Count; idx++)
                            {
                                TextLogger.LogInfo("Service found: " + btServices[idx].UUID);
                            }
                            TextLogger.LogInfo("Trying to connect");

                            // The connect parameters come only from the saved file and the radio
                            // picked above. This block does not check the service against the
                            // enumerated UUIDs; they are only logged.
                            m_client.BluetoothParams.Address = connectInfo.BTAddress;
                            m_client.BluetoothParams.Service = connectInfo.Service;
                            m_client.Transport = wclTransport.toRFCOMM;
                            m_client.ConnectTimeout = 3000;

                            TextLogger.LogInfo("Radio name is " + GetRadioName(ref m_client));

                            retval = m_client.Connect();
                            if (retval == wclErrors.WCL_E_SUCCESS)
                            {
                                TextLogger.LogInfo("connection successful");
                                bConnected = true;
                            }
                            else
                            {
                                TextLogger.LogError("connection failed with retval " + Convert.ToString(retval) + " -> " + wclErrors.wclGetErrorMessage(retval));
                                bConnected = false;
                            }
                        }
                        else
                        {
                            if (retval != wclErrors.WCL_E_SUCCESS)
                            {
                                TextLogger.LogError("EnumServices failed: " + wclErrors.wclGetErrorMessage(retval));

                                if (retval == wclErrors.WCL_E_ACCESS_DENIED)
                                {
                                    TextLogger.LogInfo("Access denied, trying again in one second");

                                    // on neueren Geräten muss oft zwei mal versucht werden die BT-Verbindung aufzubauen
                                    maxTrials = 2;
                                }
                            }
                            else
                            {
                                TextLogger.LogError("EnumServices returned zero results without an error");
                            }

                            // Timeout: wait for a moment before retrying
                            System.Threading.Thread.Sleep(1000);
                        }

                        // Both objects are disposed on every trial, including the failing paths,
                        // because they are created anew each pass.
                        btDevice.Dispose();
                        btServices.Dispose();
                    }

                    TextLogger.LogInfo("Done with processing connection info");
                }
            }
            catch (Exception ex)
            {
                TextLogger.LogError("Automatic connection failed: " + ex.Message);
                TextLogger.LogInfo("-------------------------------------------------------------------------");
                TextLogger.LogInfo(ex.StackTrace);
                TextLogger.LogInfo("-------------------------------------------------------------------------");
                bConnected = false;
            }

            if (!bConnected)
            {
                // A cancelled wizard ends startup with DialogClosed. Only OK continues with the
                // client the wizard connected.
                if (btWizardDialog.ShowDialog() != DialogResult.OK)
                {
                    TextLogger.LogInfo("BTWizard Dialog canceled.");
                    FreeResources();
                    throw new BluetoothException(BluetoothError.DialogClosed, "ShowDialog failed");
                }
            }

            // Same condition as above, now after a successful wizard. The CAN address is only
            // known on this path, so after an automatic reconnect the internal 2-byte query
            // answers with 0.
            if (!bConnected)
            {
                TextLogger.LogInfo("No Automatic Connect.");
                m_uiAddress = btWizardDialog.Address;
                m_client = btWizardDialog.BluetoothClient;
            }

            // Pipe: Must be the same name in BTManager and EE
            TextLogger.LogInfo("Trying to open the named pipe");

            // Pipe name shared with the EE side. Changing it on one side breaks the link.
            string pipeName = "\\\\.\\pipe\\TESTOBLUETOOTH";
            uint bufferSize = 4096;

            // A single instance in blocking byte mode, so ReadFile on the receive thread stalls
            // until EE writes, and message boundaries come only from read sizes.
            m_hFile = CreateNamedPipe(pipeName,
                                      DUPLEX,
                                      0,    // byte mode, blocking
                                      1,
                                      bufferSize,
                                      bufferSize,
                                      3000,
                                      IntPtr.Zero);

            // The result is compared as a signed int, so INVALID_HANDLE_VALUE (-1) is the failure
            // case.
            if (m_hFile < 0)
            {
                int lastErrCreateNamedPipe = GetLastError();
                FreeResources();
                TextLogger.LogError("CreateNamedPipe failed with LastError " + Convert.ToString(lastErrCreateNamedPipe));
                throw new BluetoothException(BluetoothError.CreateNamedPipeFailed, "CreateNamedPipe failed with error code " + Convert.ToString(lastErrCreateNamedPipe));
            }

            // Pipe is ready to connect to an external application (EE).

            // Continue to be blocked until another application (EE) asks for access to the pipe.
            if (0 == ConnectNamedPipe(m_hFile, IntPtr.Zero))
            {
                int lastErrConnectNamedPipe = GetLastError();
                // 535 means the client connected between CreateNamedPipe and ConnectNamedPipe. The
                // pipe is usable, so only other errors abort.
                const int ERROR_PIPE_CONNECTED = 535;

                TextLogger.LogError("ConnectNamedPipe failed with LastError " + Convert.ToString(lastErrConnectNamedPipe));
                if (lastErrConnectNamedPipe != ERROR_PIPE_CONNECTED)
                {
                    FreeResources();
                    throw new BluetoothException(BluetoothError.ConnectNamedPipeFailed, "ConnectNamedPipe failed with error code " + Convert.ToString(lastErrConnectNamedPipe));
                }
            }

            // Data and disconnect handlers are attached only after the pipe exists, because both
            // write to or close it.
            m_client.OnData += new wclDataEventHandler(OnDataReceived);
            m_client.OnDisconnect += new EventHandler(OnDisconnect);
            TextLogger.LogInfo("Start read thread.");
            m_bWaitForData = false;
            // Resets the contact time so the first timeout check measures from now and not from
            // before the connect and pipe wait.
            m_timeLastContactToBluetoothDevice = DateTime.Now;
            m_rxThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReceiveThread));
            m_rxThread.IsBackground = true;
            m_rxThread.Name = "BTReceiveThread";
            // Above-normal priority because the device response timing is treated as real time.
            m_rxThread.Priority = System.Threading.ThreadPriority.AboveNormal; // give it priority since we have "real time" task
            m_rxThread.Start();

            this.WindowState = FormWindowState.Minimized;
        }


        /// <summary>
        /// Sets the client's radio to the first radio whose name equals the saved name. Throws
        /// RadioNotFound if the client still has no radio afterwards.
        /// </summary>
        private void FindAndSetRadioOrThrowException(ConnectInfo connectInfo, wclBluetoothRadios radios)
        {
            TextLogger.LogInfo("looking for " + connectInfo.RadioName + ", that was used for saved connection");

            for (uint i = 0; i < radios.Count; i++)
            {
                wclBluetoothRadio radio = radios[i];

                // A placeholder name that a real radio is not expected to have, so a failed
                // GetName does not match the saved name.
                string radioName = "XXXXundefinedXXXX";
                radio.GetName(ref radioName);
                TextLogger.LogInfo("radio found: " + radioName);

                if (radioName == connectInfo.RadioName)
                {
                    TextLogger.LogInfo("saved radio found");
                    m_client.BluetoothParams.Radio = radio;
                    break;
                }
            }

            // This relies on the client's radio being null before the search. A radio set earlier
            // would pass this check without a match.
            if (null == m_client.BluetoothParams.Radio)
            {
                throw new DeviceException(DeviceError.RadioNotFound, "radio " + connectInfo.RadioName + " not found");
            }
        }


        private static string GetRadioName(ref wclClient client)
        {
            string radioName = "ZZundefinedZZ";
            client.BluetoothParams.Radio.GetName(ref radioName);
            return radioName;
        }

        /// <summary>
        /// Zero or negative values are ignored and the previous timeout stays in effect.
        /// </summary>
        public Int32 Timeout
        {
            get { return m_iTimeoutInMilliSec; }
            set
            {
                if (value > 0)
                {
                    m_iTimeoutInMilliSec = value;
                }
            }
        }

        #region BT-Thread
        /// <summary>
        /// Loop with two states. While m_bWaitForData is set it waits for the device with a
        /// timeout. Otherwise it blocks on the pipe for the next EE request and forwards it.
        /// </summary>
        private void ReceiveThread()
        {
            int iConnectingCount = 0;
            bool bContinue = true;
            string stateMsg = "";

            while (bContinue)
            {
                if (m_bWaitForData)
                {
                    // Wait for response from the device if BluetoothClient state = connected
                    System.Threading.Thread.Sleep(10);

                    // Timeout: no contact to the device within the current timeout
                    if (m_timeLastContactToBluetoothDevice.AddMilliseconds(m_iTimeoutInMilliSec) < DateTime.Now)
                    {
                        TextLogger.LogInfo("BT Timeout. Bytes received " + m_data.Count.ToString() + " Timeout " + m_iTimeoutInMilliSec.ToString());
                        // timeout and no data received from the device.
                        if (m_data.Count == 0 && !m_bRetryingTransmissionToDevice)
                        {
                            // On further devices, sometimes a bit of warming up is needed before they respond
                            TextLogger.LogInfo("***** Resend data *****");
                            m_data.Clear();
                            m_bRetryingTransmissionToDevice = true;

                            // the device (EE_350_1e) will be notified that the connection timed out, shows "Waiting for bluetooth ..."
                            m_data.Add(254);
                            // Nothing is resent to the device here. WriteDataIntoPipe also clears
                            // m_bWaitForData, so the loop goes back to reading the next request
                            // from the pipe.
                            WriteDataIntoPipe();
                        }
                        else
                        {
                            // timeout and no data received from the device.

                            TextLogger.LogInfo("***** stopping BTManager due to timeout *****");
                            m_data.Clear();
                            // the device (EE_350_1e) will be notified that the connection is terminated, shows "Device not found via bluetooth"
                            m_data.Add(255);
                            WriteDataIntoPipe();
                            m_bWaitForData = false;
                            // The saved connection file is deleted so the next start shows the
                            // wizard instead of retrying this device.
                            DeleteConnectionCache();
                            Close();
                            bContinue = false;
                            stateMsg = "***** stopped BTManager due to timeout *****";
                        }
                    }
                }
                else
                {
                    // Wait for command from EE_350_1e.

                    // if the client has already finished connecting, or it took 1000 ms+ to connect
                    if ((m_client.State == wclClientState.csConnected) || ((m_client.State == wclClientState.csConnecting) && (iConnectingCount > CYCLES_TO_WAIT_FOR_CONNECTION)))
                    {
                        UInt32 uBytesRead = ReadFromPipeUntilSomethingWasRead();

                        // The timeout is measured from after the pipe read, because ReadFile can
                        // block for a long time while EE is idle.
                        m_timeLastContactToBluetoothDevice = DateTime.Now;
                        m_timeSentToDevice = DateTime.Now;
                        LogBuffer(uBytesRead, "PC -> Device: ");
                        // The read length selects the request: 0 is ignored, 1 byte closes, 2
                        // bytes asks for the CAN address, and anything longer is forwarded to the
                        // device.
                        switch (uBytesRead)
                        {
                            case 0:
                                TextLogger.LogInfo("no data to send");
                                // Zero bytes are only returned when the pipe read failed, so the
                                // pipe is no longer usable and the manager closes.
                                stateMsg = "pipe read failed";
                                Close();
                                bContinue = false;
                                continue;   // Keine Daten vom EE_350_1e empfangen.
                            case 1:
                                // Unpairs the device before disconnecting, so an explicit close
                                // from EE also removes the pairing.
                                CloseConnectionToDevice();
                                stateMsg = "called from Bluetooth.cs method Close()";
                                TextLogger.LogInfo("Bluetooth.cs method Close() called from EE");
                                Close();
                                bContinue = false;
                                continue;   // Die Methode Close() der Klasse Bluetooth wurde aufgerufen oder die Verbindung zum Gerät wurde abgebrochen.
                            case 2:
                                // Late(ly) returned the CAN ID from the bluetooth connection dialog back to the PC software
                                TextLogger.LogInfo("  received 2 bytes, this is an internal BtManager command to get the CAN ID. returning CAN ID " + m_uiAddress);
                                // Array is too shorter as 5 bytes for a valide answer.
                                // => Case: Check Bluetooth-DLL and Treiber version
                                //     Send Address to Obbera_Base::COmmunication\Communications
                                m_data.Clear();
                                // Only the low byte of the address is sent, e.g. address 0x1234
                                // gives 34 00 00.
                                m_data.Add((Byte)(m_uiAddress));
                                m_data.Add(0);
                                m_data.Add(0); // High value of the 16-Bit CAN Id is unknown.
                                // m_bWaitForData must be set before WriteDataIntoPipe, because
                                // that method only writes while the flag is set.
                                m_bWaitForData = true;
                                WriteDataIntoPipe();
                                continue;
                            default:
                                // set m_iTimeoutInMilliSec
                                SetTimeOut(uBytesRead);

                                // Write Data to Bluetooth Device
                                m_data.Clear();
                                TextLogger.LogInfo("BluetoothInstrument: " + m_bluetoothInstrument.ToString());
                                m_bWaitForData = true;
                                // The 2001 MB length format is only detected again from the first
                                // response to each command.
                                m_bObbera350_2001_MB = false;
                                m_timeLastContactToBluetoothDevice = DateTime.Now;

                                // A failed write is only logged. The loop still waits for a
                                // response and reaches the timeout path.
                                int ret = m_client.Write(m_lpBuffer, uBytesRead);
                                if (ret != wclErrors.WCL_E_SUCCESS)
                                {
                                    TextLogger.LogInfo("writing " + uBytesRead + " bytes to bluetooth device returned " + wclErrors.wclGetErrorMessage(ret));
                                }
                                else
                                {
                                    TextLogger.LogInfo("writing " + uBytesRead + " bytes to bluetooth device without problems");
                                }

                                continue; // Command (Datafrom PC via PersistentStore to with EE_350_1e) send -> Wait for response of device.
                        }
                    }
                    else
                    {
                        // On older Devices (Toshiba Sattelite series(?)) you cannot interrupt the BT transmission while it is connecting.
                        // (User must configure delay after connecting time: On newer Toshiba Laptops less than 200ms )
                        // If the client is Connecting instead of Connected we need to wait until its done.
                        if (m_client.State == wclClientState.csConnecting)
                        {
                            // Only the checks with State == csConnecting count up here. The
                            // counter is never reset, so a later reconnecting phase does not wait
                            // again.
                            iConnectingCount++;
                            TextLogger.LogInfo("BT Device still connecting, wait. Count: " + iConnectingCount);
                            System.Threading.Thread.Sleep(100);
                        }
                        else
                        {
                            // If BluetoothClient state is not connecting or not connected.
                            // => Device is not present, return -> Terminate method.
                            TextLogger.LogError(string.Format("BT Device not connected ({0}), closing!", m_client.State));

                            // notify EE with closing code 255
                            m_data.Add(255);
                            m_bWaitForData = true;
                            WriteDataIntoPipe();
                            DeleteConnectionCache();
                            Close();
                            bContinue = false;
                        }
                    }
                }
            }
            Console.WriteLine("ReceiveThread {0} ended with msg: {1}", System.Threading.Thread.CurrentThread.ManagedThreadId, stateMsg);
        }

        private void LogBuffer(UInt32 uBytesRead, string logInfo)
        {
            int i;
            // Logs only the bytes just read; the rest of the 4096-byte buffer is left over from
            // earlier reads.
            for (i = 0; i < uBytesRead; i++)
            {
                logInfo += string.Format("{0:X02} ", m_lpBuffer[i]);
            }
            logInfo += " (" + uBytesRead + " Bytes)";
            TextLogger.LogInfo(logInfo);
        }
        /// <summary>
        /// The device is unpaired as well as disconnected, so the next session needs pairing again.
        /// </summary>
        private void CloseConnectionToDevice()
        {
            wclBluetoothDevice btDevice = new wclBluetoothDevice();
            btDevice.Address = m_client.BluetoothParams.Address;
            btDevice.Unpair(m_client.BluetoothParams.Radio);

            m_client.Disconnect();
        }

        // Reads from the pipe, blocks until something was read.
        private uint ReadFromPipeUntilSomethingWasRead()
        {
            UInt32 uBytesRead = 0;
            do
            {
                if (!ReadFile(m_hFile, m_lpBuffer, (uint)m_lpBuffer.Length, out uBytesRead, IntPtr.Zero))
                {
                    return 0;
                }
            } while (uBytesRead == 0);

            return uBytesRead;
        }
        /// <summary>
        /// sets the timeout according to the command that gets send to the device
        /// </summary>
        /// <param name="uBytesRead">number of bytes that have been written</param>
        private void SetTimeOut(UInt32 uBytesRead)
        {
            Timeout = 10000;
            if (uBytesRead > 15)
            {
                // DA-Message 
                int cmdNo = (m_lpBuffer[14] * 256) + m_lpBuffer[13];
                switch (cmdNo & 0x7fff)
                {
                    case 0x2907:
                    case 0x2909:
                    case 0x290b:
                    case 0x290d:
                        {
                            int iTime = 60 * 2;
                            TextLogger.LogInfo("Command with long timeout of " + iTime + " sec");
                            Timeout = iTime * 1000;
                            break;
                        }
                    case 0x2420:
                        {
                            // HasFlag treats the instrument value as flags, so any value
                            // containing either 2010 bit also matches.
                            if (m_bluetoothInstrument.HasFlag(BluetoothInstrument.Obbera_350_2010_CU) || m_bluetoothInstrument.HasFlag(BluetoothInstrument.Obbera_350_2010_MB))
                            {
                                TextLogger.LogInfo("Command with short w: 350_2010_SetCanID");
                                Timeout = 5000;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The file is removed after a failed or timed-out session, so the next start opens the
        /// wizard instead of reusing a device that did not respond.
        /// </summary>
        private void DeleteConnectionCache()
        {
            try
            {
                // if we deleted the old connection data and tried to reconnect, then we need to delete the "old" data so we reconnect to the same device when EE is restarted
                if (System.IO.File.Exists(ConnectionDataFile))
                    System.IO.File.Delete(ConnectionDataFile);
            }
            catch (System.IO.IOException)
            {
                // don't do anything
            }
        }
        /// <summary>
        /// Runs at most once. Constructor error paths, OnClosing and repeated Close calls may all
        /// arrive here.
        /// </summary>
        private void FreeResources()
        {
            TextLogger.LogInfo("FreeResources called with handle " + m_hFile);

            if (m_bUnload == true)
                return;

            m_bUnload = true;

            if (m_hFile > 0)
            {
                // The pipe is disconnected whenever the handle is valid, even when the close below
                // is skipped.
                DisconnectNamedPipe(m_hFile);
            }

            // The handle is only closed if the device has not disconnected on its own.
            if (m_hFile > 0 && m_bIsDisconnected == false)
            {
                TextLogger.LogInfo("Close named pipe");
                // Moved here to fix a severe bug! Not calling this when device disconnects from itself results in a stuck wcl API (and a dead
                // program until the bug was fixed)
                CloseHandle(m_hFile);
            }
            m_hFile = -1;

            if (m_client != null)
            {
                try
                {
                    TextLogger.LogInfo("Disconnecting client");
                    m_client.Disconnect();
                    TextLogger.LogInfo("Disconnected client");
                }
                catch (System.Exception ex)
                {
                    TextLogger.LogError(Format.Exception(ex));
                }
            }

            // An unload error is logged and also shown in a message box, which waits for the user
            // before closing continues.
            if (m_wclAPI != null)
            {
                // Allocated DCB-Bytes for Serial-Server not disposed! -> Memory leak!!
                try
                {
                    TextLogger.LogInfo("Unloading WCL API");
                    m_wclAPI.Unload();
                    TextLogger.LogInfo("Unloaded WCL API");
                }
                catch (System.Exception ex)
                {
                    TextLogger.LogError(Format.Exception(ex));

                    MessageBox.Show(ex.Message);
                }
            }
            TextLogger.LogInfo("FreeResources complete");
        }

        /// <summary>
        /// Every shutdown path goes through Close, so resources are freed before the form closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            FreeResources();
            base.OnClosing(e);
        }
        #region functions
        /// <summary>
        /// Event handler for data received from EE (Pipe) and Bluetooth Device.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="wcl.wclDataEventArgs"/> instance containing the event data.</param>
        private void OnDataReceived(object sender, wclDataEventArgs e)
        {
            TextLogger.LogInfo("OnDataReceived");

            // Set on any incoming data. This makes WriteDataIntoPipe forward bytes that arrived
            // without a request, and restarts the timeout.
            m_bWaitForData = true;
            m_timeLastContactToBluetoothDevice = DateTime.Now;

            // Save received data in Vector.
            for (int i = 0; i < e.Data.Length; i++)
            {
                m_data.Add(e.Data[i]);
            }

            // block acknoledge
            if (m_data.Count == 3 && m_data[1] == 0x80)
            {
                TextLogger.LogInfo("Block acknowledge");
                // block acknowledge is always of size 3 and the second byte contains the value 0x80
                // If command was too long, the device splits it, e.g. 400 bytes of setup command are split (we have 300 byte buffer for example)
                // and need 2 messages, first one is the regular response, second is the block acknowledge
                // 80 00 80
                // 80 00 08
                // we want to recognize this block acknowledge as a special message which get ignored/resent
                WriteDataIntoPipe();
            }
            else
            {
                // The first bytes 127 0x21 mark the 2001 MB frame format. The flag stays on until
                // the next command is sent.
                if (m_data.Count >= 2 && m_data[0] == 127 && m_data[1] == 0x21)
                {
                    TextLogger.LogInfo("set m_bObbera350_2001_MB = true");
                    m_bObbera350_2001_MB = true;
                }

                if (m_data.Count > 5)
                {
                    // The frame length comes from the header. A normal frame is byte 5 + 8 bytes,
                    // e.g. 20 gives 28. A 2001 MB frame is byte 4 + 12 bytes.
                    int iRxLen = (int)m_data[5] + 8;
                    if (m_bObbera350_2001_MB)
                        iRxLen = (int)m_data[4] + 12;

                    // Forwards once at least the expected length has arrived. Extra bytes in the
                    // same buffer go out with it and are lost as the start of the next frame.
                    if (m_data.Count >= iRxLen)
                    {
                        // Received bytes forward to the pipe
                        WriteDataIntoPipe();
                    }
                }
            }
        }

        /// <summary>
        /// =>Now: when method called from BT or when EE was closed -> WcM close.
        /// </summary>
        private void WriteDataIntoPipe()
        {
            UInt32 uiBytesWritten = 0;
            if (m_bWaitForData)
            {
                string strMsg = "Device -> PC: ";
                int i;
                for (i = 0; i < m_data.Count; i++)
                {
                    strMsg += string.Format("{0:X02} ", m_data[i]);
                }
                TextLogger.LogInfo(strMsg);
                var ts = DateTime.Now - m_timeSentToDevice;
                TextLogger.LogInfo("Sending and receiving took " + ts.TotalMilliseconds.ToString("F0") + " msec");
                // The WriteFile result and written count are ignored, so a failed pipe write is
                // not detected here.
                WriteFile(m_hFile, m_data.ToArray(), (UInt32)m_data.Count, out uiBytesWritten, IntPtr.Zero);
            }
            else
            {
                // E.g. 330 waits 100ms after reset comman before the answer is written
                System.Threading.Thread.Sleep(10);
            }
            m_data.Clear();
            m_bWaitForData = false;
        }

        // Eventhandler for the onconnect event
        private void OnConnect(object sender, wclConnectEventArgs e)
        {
            // Called as an event handler, so a sender that is not a wclClient is skipped instead
            // of throwing.
            wclClient thisClient = sender as wclClient; //convert to the wcl specific client class

            if (e.Error == wclErrors.WCL_E_SUCCESS && thisClient != null && thisClient.State == wclClientState.csConnected)
            {
                string radioName = GetRadioName(ref thisClient);
                string geraet = "";
                switch (m_bluetoothInstrument)
                {
                    case BluetoothInstrument.Obbera_324: geraet = "Obbera 324"; break;
                    case BluetoothInstrument.Obbera_320: geraet = "Obbera 320"; break;
                    case BluetoothInstrument.Obbera_330: geraet = "Obbera 330"; break;
                    case BluetoothInstrument.Obbera_335: geraet = "Obbera 335"; break;
                    case BluetoothInstrument.Obbera_340: geraet = "Obbera 340"; break;
                    case BluetoothInstrument.Obbera_350_2010_CU: geraet = "Obbera 350 (2010) CU"; break;
                    case BluetoothInstrument.Obbera_350_2010_MB: geraet = "Obbera 350 (2010) MB"; break;
                    case BluetoothInstrument.Obbera_350_2001:    geraet = "Obbera 350"; break;
                    default: geraet = "?????"; break;
                }

                string btStack = GetBtStackName(thisClient);

                string logMsg = "Saving Connection info: " +
                              "\n  Address: " + thisClient.BluetoothParams.Address +
                              "\n  Geraet: " + geraet +
                              "\n  Radio:  " + radioName +
                              "\n  Service:  " + thisClient.BluetoothParams.Service +
                              "\n  Treiber:  " + btStack;

                TextLogger.LogInfo(logMsg);

                ConnectInfo connectInfo = new ConnectInfo(thisClient.BluetoothParams.Address, thisClient.BluetoothParams.Service, m_bluetoothInstrument, radioName);
                // Set again although it was already passed to the constructor, so the saved
                // instrument always equals the current one.
                connectInfo.BTInstrument = m_bluetoothInstrument;

                PersistentInformation<ConnectInfo> persistentInfo = new PersistentInformation<ConnectInfo>(ConnectionDataFile);
                persistentInfo.SaveInformation(connectInfo);
            }
        }

        /// <summary>
        /// Returns an empty string for stack APIs not listed here.
        /// </summary>
        private static string GetBtStackName(wclClient thisClient)
        {
            string btStack = "";
            switch (thisClient.BluetoothParams.Radio.API)
            {
                case wclBluetoothAPI.apiBlueSoleil: btStack = "BlueSoleil"; break;
                case wclBluetoothAPI.apiMicrosoft: btStack = "Microsoft"; break;
                case wclBluetoothAPI.apiToshiba: btStack = "Toshiba"; break;
                case wclBluetoothAPI.apiWidComm: btStack = "WidComm"; break;
            }

            return btStack;
        }

        /// <summary>
        /// Eventhandler for the Disconnect event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDisconnect(object sender, EventArgs e)
        {
            m_bIsDisconnected = true;
            TextLogger.LogInfo("OnDisconnect from Bluetooth device called");
            // Skips Close while unloading, so a disconnect caused by FreeResources itself does not
            // re-enter closing.
            if (m_bUnload == false)
            {
                // after Device disconnect (disconnect initiaded by the Obbera Device)
                // terminate this process
                Close();
            }
        }

        /// <summary>
        /// Splits the command line at whitespace that is not inside quotes.
        /// </summary>
        /// <param name="cmdLine">The complete command line.</param>
        /// <returns>The single arguments, quotes are kept.</returns>
        private static List<string> SplitCommandLine(string cmdLine)
        {
            List<string> arguments = new List<string>();
            bool bInQuotes = false;
            int iStart = 0;

            for (int i = 0; i < cmdLine.Length; i++)
            {
                if (cmdLine[i] == '"')
                {
                    bInQuotes = !bInQuotes;
                }

                // A command line that ends in whitespace adds a final argument that is just that
                // character, which raises the argument count.
                if (i == cmdLine.Length - 1)
                {
                    // last argument reaches up to the end of the command line
                    arguments.Add(cmdLine.Substring(iStart, i - iStart + 1));
                }
                else if (!bInQuotes && Char.IsWhiteSpace(cmdLine[i]))
                {
                    arguments.Add(cmdLine.Substring(iStart, i - iStart));
                    iStart = i + 1;
                }
            }

            return arguments;
        }

        #endregion

        #endregion

        #region Speisestelle-Umgebung
        // DCB structure
        internal struct DCB
        {
            internal int DCBlength;
            internal int BaudRate;
            internal int PackedValues;
            internal short wReserved;
            internal short XonLim;
            internal short XoffLim;
            internal byte ByteSize;
            internal byte Parity;
            internal byte StopBits;
            internal byte XonChar;
            internal byte XoffChar;
            internal byte ErrorChar;
            internal byte EofChar;
            internal byte EvtChar;
            internal short wReserved1;

            // helper function to setup Packed Values in one shot
            internal void init(
                bool parity,    //* enable parity checking 
                bool outCTS,    //* CTS output flow control 
                bool outDSR,    //* DSR output flow control 
                int dtr,   //* DTR flow control type 
                bool inDSR, //* DSR input flow control 
                bool txc,   //* enable output after xoff 
                bool xOut,  //* enable output x-on/x-off 
                bool xIn,   //* enable input x-on/x-off 
                int rts)  //* RTS flow control 
            {
                // 28 bytes is the size of the native DCB this struct mirrors.
                DCBlength = 28; // = SizeOf(this)

                // 0x8001 sets the binary-mode bit (0x1) and bit 15 (0x8000). The remaining bits
                // are filled in below.
                PackedValues = 0x8001; // fBinary and fNull
                if (parity)
                    PackedValues |= 0x0002;
                if (outCTS)
                    PackedValues |= 0x0004;
                if (outDSR)
                    PackedValues |= 0x0008;

                // The DTR control value occupies bits 4 to 5, so only values 0 to 3 fit; higher
                // bits are masked off.
                PackedValues |= ((dtr & 3) << 4);

                if (inDSR)
                    PackedValues |= 0x0040;
                if (txc)
                    PackedValues |= 0x0080;
                if (xOut)
                    PackedValues |= 0x0100;
                if (xIn)
                    PackedValues |= 0x0200;

                // The RTS control value occupies bits 12 to 13, masked to 0 to 3 like DTR.
                PackedValues |= ((rts & 3) << 12);

            }
        }

        // structure for the read and write timeouts
        internal struct CommTimeouts
        {
            public uint ReadIntervalTimeout;
            public uint ReadTotalTimeoutMultiplier;
            public uint ReadTotalTimeoutConstant;
            public uint WriteTotalTimeoutMultiplier;
            public uint WriteTotalTimeoutConstant;
        }


        // structure for Overlapped I/O
        internal struct OVERLAPPED
        {
            // The Internal, InternalHigh, Offset, OffsetHigh, and hEvent
            // members should only be accessed through the 
            // GetOverlappedResult, HasOverlappedIoCompleted, or 
            // WaitForSingleObject function.
            internal UIntPtr Internal;
            internal UIntPtr InternalHigh;
            internal UInt32 Offset;
            internal UInt32 OffsetHigh;
            // If the hEvent member is set to IntPtr.Zero at the time you call
            // the ReadFile or WriteFile function, the event handle must be
            // accessed through the GetOverlappedResult or 
            // HasOverlappedIoCompleted function.
            internal IntPtr hEvent;
        }


        // declare the CreateFile function
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern int CreateFile(
                string filename, //* open filename or device 
                uint access,        //* access mode 
                uint sharemode,     //* share mode 
                uint security_attributes,   //* pointer to security attributes 
                uint creation,      //* how to create the file 
                uint flags,         //* file attributes 
                uint template       //* handle to file with attributes to 
                                    //* copy 
            );
        // declare the CloseFile function
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool CloseHandle(int handle);

        // declare the WriteFile function
        [DllImport("kernel32.dll", SetLastError = true)]

        internal static extern bool WriteFile(
                int handle,         //* handle for file 
                byte[] lpBuffer,    //* data buffer 
                uint nNumberOfBytesToWrite, //* number of bytes to write 
                out uint lpNumberOfBytesWritten,    //* bytes written 
                IntPtr lpOverlapped //* overlapped buffer 
            );

        // declare the ReadFile function
        [DllImport("kernel32.dll", SetLastError = true)]

        internal static extern bool ReadFile(
                int handle,                 //* handle of file 
                [Out] byte[] lpBuffer,      //* address of buffer for read data 
                uint nNumberOfBytesToRead,  //* number of bytes to read 
                out uint nNumberOfBytesRead,//* address of number of bytes read 
                IntPtr lpOverlapped         //* address of structure for data 
            );

        /// <summary>
        /// A direct P/Invoke call can report a code set by runtime calls made in between.
        /// Marshal.GetLastWin32Error is the documented way after SetLastError = true.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int GetLastError();

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern void OutputDebugString(string strOut);


        /// <summary>
        /// Handles are declared as int throughout, so they are truncated in a 64-bit process.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int CreateNamedPipe(
            string pipeName,
            uint dwOpenMode,
            uint dwPipeMode,
            uint nMaxInstances,
            uint nOutBufferSize,
            uint nInBufferSize,
            uint nDefaultTimeOut,
            IntPtr lpSecurityAttributes);

        /// <summary>
        /// Returns nonzero on success. Zero with ERROR_PIPE_CONNECTED still means a client is
        /// attached.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int ConnectNamedPipe(
            int hNamedPipe,
            IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int DisconnectNamedPipe(
            int hNamedPipe);


        // declare the SetCommTimeouts function
        [DllImport("kernel32.dll", SetLastError = true)]

        internal static extern bool SetCommTimeouts(
                int handle,
                [In] ref CommTimeouts timeouts
            );

        // declare the GetCommState function
        [DllImport("kernel32.dll")]

        internal static extern bool GetCommState(
                int handle,
                ref DCB lpDCB
            );

        // declare the SetCommState function
        [DllImport("kernel32.dll")]

        internal static extern bool SetCommState(
                int handle,
                [In] ref DCB lpDCB
            );


        // declare the SetCommMask function
        [DllImport("kernel32.dll")]

        internal static extern bool SetCommMask(
                int handle,
                uint dwEvtMask);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WaitCommEvent(
            int handle,
            IntPtr lpEvtMask,
            IntPtr lpOverlapped);

        #endregion
    }
}

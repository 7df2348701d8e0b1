/*
 * Keeps a single lazily created connection to an instrument that runs through a separate manager
 * process and a named pipe. Open or Detect kills any earlier manager, starts one for the requested
 * instrument and polls until the pipe handle opens. Transact then writes a request and reads one
 * reply on that handle. A short write or a short read sets the m_bError latch, and later calls
 * return null until a new pipe is created. Close doesn't close at once: it arms a timer that,
 * after m_iShutdownDelayMilliSeconds, closes the pipe and kills the manager. An Open or Detect
 * that comes first cancels that timer.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Timers;
using Obbera.Base.Communication;
using Obbera.Base.Hardware;

namespace ElnoRex
{
    public class Bluetooth : ITransactor
    {
        /// <summary>
        /// Name of the process environment variable that LoggingEnabled reads and writes.
        /// </summary>
        internal const string ENVIRONMENT_LOGFILE = "OBBERA_BTMANAGER_LOG";
        public const string FILENAME_LOGFILE = "ObberaBTLog.txt";
        private int m_iInitialTimeout = 1000;
        private int m_iReceiveTimeout = 100;
        private static Bluetooth m_bluetooth;
        /// <summary>
        /// Holds the instrument flags of the current connection and is compared bitwise in IsOpen
        /// and Open. The value 0 means none.
        /// </summary>
        private BluetoothInstrument m_bluetoothInstrument = 0;
        private System.Diagnostics.Process m_process = null;
        /// <summary>
        /// Handle of the named pipe. A value of 0 or below means no pipe is open, and
        /// CloseNamedPipe resets it to -1.
        /// </summary>
        private int m_hFile = -1;
        /// <summary>
        /// Set when a transfer fails or the manager is gone. It is cleared only by CreateNamedPipe
        /// and by the Open path that creates a pipe.
        /// </summary>
        private bool m_bError = false;
        private UltraDesktopAlert m_desktopAlert;
        /// <summary>
        /// Stays 0 until SetProductIdOfConnectedInstrument stores the pipe handle here. Close arms
        /// the shutdown timer only when this is non-zero.
        /// </summary>
        private uint m_uiDeviceID = 0;
        private ProductID m_productID = ProductID.unknown;
        private string m_strSerialNumber = string.Empty;
        private System.Timers.Timer m_timerDisconnect = null;
        /// <summary>
        /// Delay before a closed connection is really torn down. It is 5000 on a new instance and
        /// becomes 100 after any later ClearConnectionCache.
        /// </summary>
        private int m_iShutdownDelayMilliSeconds;

        private Bluetooth()
        {
            // The alert fades in and closes by itself after 5000 ms. InformDisconnected depends on
            // this so that it can show the next alert.
            m_desktopAlert = new UltraDesktopAlert(new Container());
            m_desktopAlert.Style = DesktopAlertStyle.Office2007;
            m_desktopAlert.AnimationStyleShow = AnimationStyle.FadeAndScroll;
            m_desktopAlert.Opacity = 0.9f;
            m_desktopAlert.AutoClose = DefaultableBoolean.True;
            m_desktopAlert.AutoCloseDelay = 5000;
        }

        public static Bluetooth Instance
        {
            get
            {
                if (m_bluetooth == null)
                {
                    // At startup any existing Process is killed.
                    // This is because Serial had no chance of closing the connection because of app closing
                    BtManagerProcess.FindAndKill(false);

                    // Uses construct, then clear the cache, then set the delay. The 5000 below
                    // therefore overrides the 100 that ClearConnectionCache writes.
                    m_bluetooth = new Bluetooth();
                    // Clear ConnectionCache at startup.
                    m_bluetooth.ClearConnectionCache();
                    m_bluetooth.m_iShutdownDelayMilliSeconds = 5000;
                }
                return m_bluetooth;
            }
        }

        //ITransactor spezifische Deklarations

        public uint DeviceID
        {
            get
            {
                return m_uiDeviceID;
            }
            set
            {
                m_uiDeviceID = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_strSerialNumber;
            }
            set
            {
                m_strSerialNumber = value;
            }
        }

        public ProductID ProductID
        {
            get
            {
                return m_productID;
            }
            set
            {
                m_productID = value;
            }
        }

        public int InitialTimeout
        {
            get
            {
                return m_iInitialTimeout;
            }
            set
            {
                m_iInitialTimeout = value;
            }
        }
        public int ReceiveTimeout
        {
            get
            {
                return m_iReceiveTimeout;
            }
            set
            {
                m_iReceiveTimeout = value;
            }
        }

        /// <summary>
        /// Returns the exact reply bytes, or null once an error has been latched.
        /// </summary>
        public byte[] Transact(byte[] bytesToSend)
        {
            if (m_bError)
            {
                return null;
            }

            byte[] bsReceivedBytes = new byte[4096];
            uint dwBytesWritten = 0,
                dwBytesRead = 0;
            // The whole request must be written in one call. A partial write counts as a
            // disconnection.
            Win32.WriteFile(m_hFile, bytesToSend, (uint)bytesToSend.Length, out dwBytesWritten, IntPtr.Zero);
            if (dwBytesWritten != bytesToSend.Length)
            {
                if (!m_bError)
                {
                    InformDisconnected();
                }
                m_bError = true;
                return null;
            }

            // A single read of up to 4096 bytes. A reply shorter than 3 bytes is treated like a
            // lost connection.
            Win32.ReadFile(m_hFile, bsReceivedBytes, (uint)bsReceivedBytes.Length, out dwBytesRead, IntPtr.Zero);
            if (dwBytesRead < 3)
            {
                if (!m_bError)
                {
                    InformDisconnected();
                }
                m_bError = true;
                return null;
            }

            // Copies only the bytes actually read. A 10-byte reply gives a 10-byte array, not the
            // 4096-byte buffer.
            byte[] bsReceivedBytesTrimmed = new byte[dwBytesRead];
            for (int i = 0; i < dwBytesRead; i++)
            {
                bsReceivedBytesTrimmed[i] = bsReceivedBytes[i];
            }
            return bsReceivedBytesTrimmed;
        }

        private void InformDisconnected()
        {
            // While an alert window is still open, no new one is added, so repeated failures show
            // a single notice.
            if (!m_desktopAlert.HasOpenWindows)
            {
                ResourceManager rm = new ResourceManager("ElnoRex.ElnoRex", GetType().Assembly);
                UltraDesktopAlertShowWindowInfo info = new UltraDesktopAlertShowWindowInfo();
                info.Text = Obbera.Base.Localize.GetText(rm, "Info.BluetoothDisconnected.Text");
                info.Caption = Obbera.Base.Localize.GetText(rm, "Info.Bluetooth.Text");
                Bitmap bmp = (Bitmap)rm.GetObject("Image.Bluetooth32.Bitmap");
                // The top-left pixel's colour is made transparent across the whole bitmap.
                bmp.MakeTransparent(bmp.GetPixel(0, 0));
                info.Image = bmp;
                info.Pinned = false;
                m_desktopAlert.Show(info);
            }
        }

        /// <summary>
        /// Reuses the connection only for the identical instrument value while the manager runs.
        /// Otherwise it restarts manager and pipe and identifies the device. If the pipe can't be
        /// opened, it returns Error without sending the identification request.
        /// </summary>
        public BtConnectionResult Detect(BluetoothInstrument bluetoothInstrument)
        {
            BtConnectionResult connResult = BtConnectionResult.Error;
            StopDisconnectTimer();
            if (bluetoothInstrument == m_bluetoothInstrument && !m_bError && IsConnected())
            {
                connResult = BtConnectionResult.AlreadyOpen;
            }
            else
            {
                StopDisconnectTimer();
                BtManagerProcess.FindAndKill(false);
                CloseNamedPipe();

                m_process = BtManagerProcess.Start(bluetoothInstrument);
                BtConnectionResult connResultStart = CreateNamedPipe();
                if (connResultStart != BtConnectionResult.Error)
                {
                    connResult = SetProductIdOfConnectedInstrument(bluetoothInstrument);
                }
            }

            return connResult;
        }

        /// <summary>
        /// Sends a fixed request over the new pipe. The reply length picks one of two formats, and
        /// the listed byte positions set m_productID. Any other length or value returns Error and
        /// leaves m_bluetoothInstrument unchanged.
        /// </summary>
        private BtConnectionResult SetProductIdOfConnectedInstrument(BluetoothInstrument bluetoothInstrument)
        {
            // Get the serial number of the device to see what device was connected
            byte[] bytesToSend = new byte[] { 0x12, 0x00, 0x00, 0x00, 0x01, 0x01, 0x42, 0xEF, 0xD3 };
            uint uiBytesWritten = 0;
            // The write and read here have no error latch. A failed read leaves the length
            // unmatched, so the method ends in Error.
            Win32.WriteFile(m_hFile, bytesToSend, (uint)bytesToSend.Length, out uiBytesWritten, IntPtr.Zero);
            byte[] bytesReceived = new byte[50];
            uint uiBytesRead = 0;
            Win32.ReadFile(m_hFile, bytesReceived, 50, out uiBytesRead, IntPtr.Zero);
            if (uiBytesRead == 0x11)
            {
                if (bytesReceived[10] != 0x54)
                {
                    return BtConnectionResult.Error;
                }
                if (bytesReceived[11] != 0x33)
                {
                    return BtConnectionResult.Error;
                }
                if (bytesReceived[13] != 0x30)
                {
                    return BtConnectionResult.Error;
                }
                if (bytesReceived[12] == 0x33)
                {
                    m_productID = ProductID.obbera330_335;
                }
                else if (bytesReceived[12] == 0x34)
                {
                    m_productID = ProductID.obbera340;
                }
                else
                {
                    return BtConnectionResult.Error;
                }

                // In this format the device ID is not set. A later Close then doesn't arm the
                // shutdown timer while DeviceID is 0.
                m_bluetoothInstrument = bluetoothInstrument;
                return BtConnectionResult.OK;
            }
            else if (uiBytesRead == 0x0E)
            {
                // The first byte pair is accepted on its own, before the stricter checks below.
                if (bytesReceived[10] == 0x40 && bytesReceived[11] == 0x01)
                {
                    m_productID = ProductID.obbera320;
                    m_uiDeviceID = (uint)m_hFile;
                    m_bluetoothInstrument = bluetoothInstrument;
                    return BtConnectionResult.OK;
                }
                else if (bytesReceived[10] != 0x4B && bytesReceived[10] != 0x4C)
                {
                    return BtConnectionResult.Error;
                }
                if (bytesReceived[11] != 0x01)
                {
                    return BtConnectionResult.Error;
                }

                m_productID = ProductID.obbera330_2010;
                // m_uiDeviceID = m_hFile (nicht 0) brauchen wir später um z.B. die Identifikation zu machen
                m_uiDeviceID = (uint)m_hFile;
                m_bluetoothInstrument = bluetoothInstrument;

                return BtConnectionResult.OK;
            }
            return BtConnectionResult.Error;
        }

        /// <summary>
        /// True only when every requested flag bit is part of the current instrument flags. For
        /// example, asking for A while A|B is connected gives (A &amp; (A|B)) == A, which is true.
        /// The manager must also be running.
        /// </summary>
        public bool IsOpen(BluetoothInstrument bluetoothInstrument)
        {
            bool isOpen = false;
            if ((bluetoothInstrument & m_bluetoothInstrument) == bluetoothInstrument
                    && !m_bError && IsConnected())
            {
                isOpen = true;
            }
            return isOpen;
        }

        public BtConnectionResult Open(BluetoothInstrument bluetoothInstrument)
        {
            BtConnectionResult connResult = BtConnectionResult.Error;
            StopDisconnectTimer();
            // The test here asks whether the current flags are contained in the requested ones.
            // With A connected and A|B requested, ((A|B) & A) == A, so the call reports
            // AlreadyOpen.
            if ((bluetoothInstrument & m_bluetoothInstrument) == m_bluetoothInstrument
                && !m_bError && IsConnected())
            {
                connResult = BtConnectionResult.AlreadyOpen;
            }
            else
            {
                // When the connected flags are not all in the request, the connection file is
                // deleted. This also cuts the shutdown delay to 100 ms.
                if ((bluetoothInstrument & m_bluetoothInstrument) != m_bluetoothInstrument)
                {
                    ClearConnectionCache(); 
                }
                StopDisconnectTimer();
                BtManagerProcess.FindAndKill(false);
                CloseNamedPipe();

                // The new flags are stored before the pipe exists, so they stay set even if
                // CreateNamedPipe later fails.
                m_bluetoothInstrument = bluetoothInstrument;
                m_process = BtManagerProcess.Start(bluetoothInstrument);

                BtManagerReconnect.UseMoreRetriesOnStartup = false;

                // Ab diesen Geräten werden wir konsequent Gerätemanager-frei arbeiten.
                if ((bluetoothInstrument & BluetoothInstrument.obbera350_2010_CU) != 0
                    || (bluetoothInstrument & BluetoothInstrument.obbera350_2010_MB) != 0
                    || (bluetoothInstrument & BluetoothInstrument.obbera324) != 0)
                {
                    // For these instruments no pipe is created. m_hFile stays -1 from
                    // CloseNamedPipe, and OK is returned right away.
                    connResult = BtConnectionResult.OK;
                }
                else
                {
                    m_bError = false;
                    connResult = CreateNamedPipe();
                }
            }

            return connResult;
        }

        /// <summary>
        /// Needs m_process to have been started. It polls every 50 ms for up to 180000 ms (three
        /// minutes) and stops early if the pipe opens or the manager exits.
        /// </summary>
        private BtConnectionResult CreateNamedPipe()
        {
            m_bError = false;
            DateTime dtEnd = DateTime.Now.AddMilliseconds(180000);
            // Versuche NamedPipe zu öffnen. Es kann sein das es nicht gleich funktioniert,
            // da die anderen sich noch um andere Informationen kümmern (Bluetooth Device Name,
            // Serial Number usw.). Deshalb checken wir das so lange, bis Zeit abgelaufen ist.
            // Wenn das festgesetzte Zeitlimit erreicht ist, dann geben wir auf und melden einen Fehler.
            while (DateTime.Now < dtEnd)
            {
                // Laufzeitfehler ('BtManager.exe' ist fehlender Manifest) wird hier abgefragt:
                // Beim ersten startet muß der Gerätemanager die Manifest konvertieren, das
                // kann einen Moment dauern, so dass es hier als Fehler angemeldet wird -
                // vermutlich vorm Konvertieren starten läuft es dann auf einen Fehler 
                if (m_process.HasExited)
                {
                    if (m_process.ExitCode == -1)
                    {
                        Console.WriteLine("BtManager was killed");
                    }
                    else
                    {
                        Console.WriteLine("BtManager has left the building with return code " + m_process.ExitCode);
                    }

                    m_bError = true;
                    // this kind of failure is not worth to be waited until end
                    break;
                }

                // A handle above 0 means success and ends the loop. Any other value means the
                // manager hasn't created the pipe yet.
                m_hFile = Win32.CreatePipe("\\\\.\\pipe\\TESTOBLUETOOTH");
                if (m_hFile > 0)
                {
                    break;
                }
                Thread.Sleep(50);
            }
            if (m_hFile <= 0)
            {
                // Error is returned on timeout or after the manager exited. If the process is
                // still alive at timeout, it is killed so it doesn't linger without a pipe.
                if (DateTime.Now >= dtEnd || (m_process.HasExited && m_bError))
                {
                    if (!m_process.HasExited)
                    {
                        m_process.Kill();
                    }
                    return BtConnectionResult.Error;
                }
            }
            return BtConnectionResult.OK;
        }

        private void CloseNamedPipe()
        {
            if (m_hFile > 0)
            {
                Win32.CloseHandle(m_hFile);
                // The reset to -1 makes a second call a no-op and keeps a stale handle from being
                // closed twice.
                m_hFile = -1;
            }
        }

        /// <summary>
        /// Open and Detect call this first, so a pending delayed shutdown can't tear down a
        /// connection that is being reused.
        /// </summary>
        private void StopDisconnectTimer()
        {
            if (m_timerDisconnect != null && m_timerDisconnect.Enabled)
            {
                m_timerDisconnect.Enabled = false;
            }
        }


        /// <summary>
        /// Only schedules the teardown. Nothing happens while DeviceID is 0.
        /// </summary>
        public void Close()
        {
            if (this.DeviceID != 0)
            {
                StartDisconnectTimer();
            }
        }

        private void StartDisconnectTimer()
        {
            // The timer and its handler are created once and reused, so the handler is never
            // attached twice.
            if (m_timerDisconnect == null)
            {
                m_timerDisconnect = new System.Timers.Timer();
                m_timerDisconnect.Elapsed += new ElapsedEventHandler(this.OnDisconnectTimerElapsed);
            }
            // A timer that is already running is not restarted. The delay counts from the first
            // Close, and the interval is read when it starts.
            if (!m_timerDisconnect.Enabled)
            {
                m_timerDisconnect.Interval = m_iShutdownDelayMilliSeconds;
                m_timerDisconnect.Enabled = true;
            }
        }

        private void ClosePipeAndBtManagerProcess()
        {
            if (m_hFile > 0)
            {
                // The single zero byte comes before CloseHandle. After the handle is closed,
                // nothing can be sent to the manager.
                byte[] bytesBtmanagerEnd = new byte[] { 0x00 };
                uint uiBytesWritten = 0;
                // send event to manager to close the connection. Because we working with windows event in BtManager
                // it is necessary to send something to the pipe to enable the event handling inside BtManager
                Win32.WriteFile(m_hFile, bytesBtmanagerEnd, 1, out uiBytesWritten, System.IntPtr.Zero);
                Win32.CloseHandle(m_hFile);
                m_hFile = -1;
                // Resetting DeviceID to 0 stops later Close calls from arming the timer again
                // until a new identification sets it.
                this.DeviceID = 0;
            }
            // this call needs the correct deviceID to get back the correct BT connection ID
            BtManagerProcess.FindAndKill(true);
        }

        /// <summary>
        /// Runs on a timer thread. It disables the timer first so a repeating Elapsed doesn't run
        /// the teardown twice, then forgets the product ID and serial number.
        /// </summary>
        private void OnDisconnectTimerElapsed(object sender, ElapsedEventArgs e)
        {
            m_timerDisconnect.Enabled = false;
            ClosePipeAndBtManagerProcess();
            m_productID = ProductID.unknown;
            m_strSerialNumber = string.Empty;
        }

        public bool IsConnected()
        {
            bool isConnected = true;
            // When the manager process is gone, this also calls Close, which arms the teardown
            // timer if DeviceID is set, and it latches m_bError. That makes the next Open or
            // Detect rebuild everything.
            if (!BtManagerProcess.IsRunning())
            {
                this.Close();
                m_bError = true;
                isConnected = false;
            }

            return isConnected;
        }

        public void ClearConnectionCache()
        {
            BtManagerReconnect.UseMoreRetriesOnStartup = false;
            BtManagerProcess.DeleteConnectionFile();
            // After the cache is deleted, later teardowns wait only 100 ms instead of 5000.
            m_iShutdownDelayMilliSeconds = 100;
        }

        public static bool LoggingEnabled
        {
            get
            {
                // Only the exact value "1" enables logging. A missing variable or any other value
                // reads as false.
                string envValue = Environment.GetEnvironmentVariable(ENVIRONMENT_LOGFILE);
                return envValue != null && envValue == "1";
            }
            set
            {
                // Changes the variable only in the current process environment, writing "1" or "0"
                // and never removing it.
                if (value)
                    Environment.SetEnvironmentVariable(ENVIRONMENT_LOGFILE, "1");
                else
                    Environment.SetEnvironmentVariable(ENVIRONMENT_LOGFILE, "0");

            }
        }

        public static int ProcessId
        {
            get
            {
                int processId = -1;
                // Reading this creates the singleton if needed, with its startup kill of any
                // manager. It returns -1 until a manager has been started.
                if (Bluetooth.Instance.m_process != null)
                {
                    processId = Bluetooth.Instance.m_process.Id;
                }
                return processId;
            }
        }
    }
}

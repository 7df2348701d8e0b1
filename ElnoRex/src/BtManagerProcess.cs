/*
 * Finds, stops and launches the BTManager helper executable, and deletes the connection file whose
 * path is passed to it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ElnoRex
{
    class BtManagerProcess
    {
		internal const string PROCESS_NAME = "BTManager";

		/// <summary>
		/// Each process found by name can be given up to 5000 ms to exit by itself before Kill;
		/// errors from Kill, such as a process that ended in between, are ignored.
		/// </summary>
		public static void FindAndKill(bool bWaitForExit)
		{
			Process[] abtManagerProcess = Process.GetProcessesByName(PROCESS_NAME);

			if (abtManagerProcess != null)
			{
				foreach (Process btManagerProcess in abtManagerProcess)
				{
					if (bWaitForExit)
						btManagerProcess.WaitForExit(5000);

					if (!btManagerProcess.HasExited)
					{
						try
						{
							btManagerProcess.Kill();
						}
						catch
						{
						}
					}
				}
			}
		}

	    /// <summary>
	    /// True as soon as one process with the name exists.
	    /// </summary>
	    internal static bool IsRunning()
		{
			Process[] processes = Process.GetProcessesByName(PROCESS_NAME);
			foreach( Process btManagerProcess in processes )
			{
				return true;
			}

			return false;
		}

		internal static Process Start(BluetoothInstrument bluetoothInstrument)
		{
			FileInfo info = new FileInfo(Assembly.GetAssembly(typeof(BtManagerProcess)).Location);
			string strEasyConnectPath = Path.Combine(info.DirectoryName, PROCESS_NAME + ".exe" );

			// Starts BTManager.exe from this assembly's folder with three arguments: the fixed
			// 4712, the instrument flags as an unsigned number, and the connection file path,
			// quoted so spaces stay inside one argument.
			Process btManagerProcess = Process.Start(strEasyConnectPath, string.Format("4712 {0} \"{1}\"",
				(UInt32)bluetoothInstrument,
				ConnectionFileName));

			return btManagerProcess;
		}

		protected static string ConnectionFileName
		{
			get
			{
				// The file lives in the current user's roaming application data folder.
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EasySoft2.BtManager.Connection.tmp");
			}
		}

		internal static void DeleteConnectionFile()
		{
			if (File.Exists(ConnectionFileName))
			{
				try
				{
					// An IOException, such as the file being in use, is ignored and the file
					// stays.
					File.Delete(ConnectionFileName);
				}
				catch (IOException){}
			}
		}
    }
}

// Stand-in for the wcl Bluetooth library (not served): the simulated radio behind it. The PC's
// radio is named by the environment variable OBBERA_BLUETOOTH_RADIO (default "PC radio"; "none":
// the PC has no radio). The remote devices are the simulated instruments of $OBBERA_INSTRUMENTS
// whose state file has a Bluetooth address in [device] (bluetooth=, with bluetooth_name=,
// bluetooth_range=, bluetooth_paired=, bluetooth_pin=); the state is read and written through
// the simulator's library (stubs/native/instrument_state.h), and the RFCOMM bytes go to the one
// simulated instrument (stubs/instruments/obbera_sim.h).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace wcl
{
	internal static class SimulatedRadio
	{
		private const string SIMULATOR = "libobberasim.so";
		internal const string DEFAULT_PIN = "1234";

		[DllImport(SIMULATOR)]
		private static extern IntPtr istate_find_nth(string strModels, int n);

		[DllImport(SIMULATOR)]
		private static extern IntPtr istate_get(IntPtr state, string strSection, int index, string strKey);

		[DllImport(SIMULATOR)]
		private static extern int istate_set(IntPtr state, string strSection, int index, string strKey, string strValue);

		[DllImport(SIMULATOR)]
		private static extern int istate_save(IntPtr state);

		[DllImport(SIMULATOR)]
		private static extern void istate_free(IntPtr state);

		[DllImport(SIMULATOR)]
		internal static extern int obbera_sim_transact(string strChannel, string strModels, string strSerial, byte[] request, int iLength, byte[] reply, int iCapacity);

		[DllImport(SIMULATOR)]
		internal static extern void obbera_sim_close(string strChannel);

		/// <summary> The name of the PC's radio; null if it has none. </summary>
		internal static string RadioName
		{
			get
			{
				string strName = Environment.GetEnvironmentVariable("OBBERA_BLUETOOTH_RADIO");
				if (string.IsNullOrEmpty(strName))
					return "PC radio";
				return strName == "none" ? null : strName;
			}
		}

		internal static bool IsPresent(wclBluetoothRadio radio)
		{
			string strName = null;
			return radio != null && radio.GetName(ref strName) == wclErrors.WCL_E_SUCCESS && strName == RadioName;
		}

		/// <summary> The Bluetooth addresses of the simulated instruments. </summary>
		internal static List<string> Addresses()
		{
			List<string> addresses = new List<string>();
			IntPtr state;
			for (int i = 0; (state = istate_find_nth(null, i)) != IntPtr.Zero; i++)
			{
				string strAddress = Get(state, "bluetooth");
				if (strAddress != null)
					addresses.Add(strAddress);
				istate_free(state);
			}
			return addresses;
		}

		/// <summary> A key of the [device] of the instrument with that address; null if there is none. </summary>
		internal static string Get(string strAddress, string strKey)
		{
			string strValue = null;
			Change(strAddress, state => strValue = Get(state, strKey));
			return strValue;
		}

		internal static bool Set(string strAddress, string strKey, string strValue)
		{
			return Change(strAddress, state => { istate_set(state, "device", 0, strKey, strValue); istate_save(state); });
		}

		internal static bool IsInRange(string strAddress)
		{
			return Get(strAddress, "bluetooth") != null && Get(strAddress, "bluetooth_range") != "0";
		}

		internal static string Name(string strAddress)
		{
			string strName = Get(strAddress, "bluetooth_name");
			if (strName == null && Get(strAddress, "bluetooth") != null)
				strName = "Obbera " + Get(strAddress, "model") + " " + Get(strAddress, "serial");
			return strName;
		}

				/// <summary> The thread that creates a component gets its events (as the library's come, through a window). </summary>
		internal static SynchronizationContext Context()
		{
			SynchronizationContext context = SynchronizationContext.Current;
			return context is WindowsFormsSynchronizationContext ? context : new WindowsFormsSynchronizationContext();
		}

		internal static void Raise(SynchronizationContext context, Action action)
		{
			if (context != null)
				context.Post(delegate { action(); }, null);
			else
				action();
		}

		private static string Get(IntPtr state, string strKey)
		{
			IntPtr value = istate_get(state, "device", 0, strKey);
			return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value);
		}

		private static bool Change(string strAddress, Action<IntPtr> action)
		{
			IntPtr state;
			for (int i = 0; strAddress != null && (state = istate_find_nth(null, i)) != IntPtr.Zero; i++)
			{
				bool bFound = string.Equals(Get(state, "bluetooth"), strAddress, StringComparison.OrdinalIgnoreCase);
				if (bFound)
					action(state);
				istate_free(state);
				if (bFound)
					return true;
			}
			return false;
		}
	}
}

/*
 * Reads the device's log entries through the driver, turns them into ErrorState objects and
 * confirms entries back to the device. GetNewLogEntries copies the driver's native array into
 * managed structs and confirms entries of category 24, section 46 at once instead of returning
 * them. GetErrorState and ConfirmLogMessages both build on it while holding a lock on the shared
 * device object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Infragistics.Documents.Excel;
using ElnoRex;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
	class ErrorLogEntry
	{
		const byte MAX_LOG_ENTRIES = 70;
		public const byte FILTER_FOR_WARNINGS = 0x0F;
		Settings m_settings;
		public ErrorLogEntry(Settings settings)
		{
			m_settings = settings;
		}

		/// <summary>
		/// Returns null for the excluded device type, and also when the driver reports exactly one
		/// entry whose section, category and number are all zero; otherwise it returns one
		/// ErrorState per entry, in driver order.
		/// </summary>
		public ErrorState[] GetErrorState(byte byFilter) //see filter constants for details
		{
			m_settings.CheckConnection();
			ErrorState[] entries = null;
			if (m_settings.DeviceType != DeviceType.OBBERA_350_M_CO_NO)
			{
				lock (m_settings.Device)
				{
					LOGENTRYSET[] newEntries = GetNewLogEntries(byFilter);

					if (newEntries.Length == 1 && newEntries[0].logEntry.bySection == 0 && newEntries[0].logEntry.byCategory == 0 && newEntries[0].logEntry.byNumber == 0)
					{
						entries = null;
					}
					else
					{
						entries = new ErrorState[newEntries.Length];
						for (int i = 0; i < newEntries.Length; i++)
						{
							entries[i] = new ErrorState();
							// Section 3 with category 8 gives 308.
							entries[i].Number = (int)newEntries[i].logEntry.CombinedErrorNumber();
							if (m_settings.Messboxes.Count > 1)
								entries[i].SubSystemID = m_settings.CanID;

							if (newEntries[i].byAddDataID == 1)
								entries[i].SensorSlotNumber = new int?((int)newEntries[i].bySlotNr);

							// The mask keeps only bits 3 and 4, so cat is always 0, 8, 16 or 24
							// and the default branch is never reached; for example category 9
							// gives 8, a warning, while category 5 gives 0, an error.
							byte cat = (byte)(newEntries[i].logEntry.byCategory & 0x18);	//check category; critical = 0, less critical = 1;
							switch (cat)
							{
								case 0:
									entries[i].ErrorLevel = DeviceErrorLevel.Error; //critical Error
									break;
								case 8:
								case 16:
								case 24:
									entries[i].ErrorLevel = DeviceErrorLevel.Warning; //non critical error
									break;
								default:
									System.Diagnostics.Debug.Assert(false);
									break;
							}
							Console.WriteLine("Category: " + newEntries[i].logEntry.byCategory + " Cat spec: " + cat);
							entries[i].Text = IdToString.GetLogEntryText(m_settings.DeviceType, newEntries[i]);
						}
					}
				}
			}
			return entries;
		}

		public LOGENTRYSET[] GetNewLogEntries(byte byFilter) //see filter constants for details
		{
			byte byReqEntries = 0x00;
			// Allocate memory block
			int nSizeENTRYSET = Constants350.MAX_NUM_LOG_ENTRIES * Marshal.SizeOf(typeof(LOGENTRYSET));
			// The buffer holds MAX_NUM_LOG_ENTRIES structs, and the driver writes the number it
			// filled into byReqEntries; the finally block frees the buffer even when a call
			// throws.
			IntPtr pEntries = Marshal.AllocHGlobal(nSizeENTRYSET);
			try
			{
				// SPI call
				int iResult = DriverObbera350_2010.OBBERA350SPI_GetLogEntries(m_settings.DeviceID, byFilter, ref byReqEntries, pEntries, (uint)nSizeENTRYSET);
				Helper2010.HandleError(iResult, "GetLogEntries", m_settings.Device);
				//transform result
				List<LOGENTRYSET> entries = new List<LOGENTRYSET>();
				if (byReqEntries > 0)
				{
					for (int i = 0; i < byReqEntries; i++)
					{
						// Each struct sits at its index times the struct size from the start of
						// the buffer.
						IntPtr CurrentLogEntry = new IntPtr(pEntries.ToInt64() + (i * Marshal.SizeOf(typeof(LOGENTRYSET))));
						LOGENTRYSET entry = (LOGENTRYSET)Marshal.PtrToStructure(CurrentLogEntry,
															   typeof(LOGENTRYSET));
						m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Log entry #" + i + "= category " + entry.logEntry.byCategory + "(" + Convert.ToString(entry.logEntry.byCategory, 2) + ") section " + entry.logEntry.bySection);

						// These entries are confirmed while the buffer is still being read, and
						// are left out of the result.
						if (entry.logEntry.byCategory == 24 && entry.logEntry.bySection == 46)
						{
							ConfirmOneLogEntry(entry.logEntry);
						}
						else
						{
							entries.Add(entry);
						}
					}
				}

				return entries.ToArray();
			}
			finally
			{
				Marshal.FreeHGlobal(pEntries);
			}
		}

		public void ConfirmLogMessages() //confirm log entries!
		{
			m_settings.Device.OnLogMessage(LogType.INFO, 0, "starting to confirm log entries");
			//determine log enties that occurred at any time and that must be confirmed
			lock (m_settings.Device)
			{
				// Entries of category 24, section 46 are already confirmed inside
				// GetNewLogEntries; the other entries that match the filter are confirmed here one
				// at a time.
				foreach (LOGENTRYSET entry in GetNewLogEntries(FILTER_FOR_WARNINGS))
				{
					ConfirmOneLogEntry(entry.logEntry);
				}
			}
		}

		public void ConfirmOneLogEntry(LOGENTRY logEntry)
		{
			m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "confirming category" + logEntry.byCategory + " section " + logEntry.bySection);
			// Category 24 with section 46 gives 24*256+46 = 6190.
			ushort usFlags = (ushort)((logEntry.byCategory << 8) + logEntry.bySection); // usFlags: lower byte = section, high byte = category
			byte byReserved = 0x0000; //reserved, just a padder

			try
			{
				int iResult = DriverObbera350_2010.OBBERA350SPI_SetLogEntry(m_settings.DeviceID, usFlags, 2, byReserved);
				Helper2010.HandleError(iResult, "SetLogEntry", m_settings.Device);
			}
			catch (DeviceException ex)
			{
				// A DeviceException is only written to debug output, so one failed confirmation
				// does not stop the loops that call this method.
				Debug.WriteLine("Instrument Exception " + ex.Message);
			}
		}

	}

	public static class LogEntryExtensionMethod
	{
		/// <summary>
		/// Section times 100 plus category, so section 3 with category 7 gives 307.
		/// </summary>
		internal static UInt32 CombinedErrorNumber(this LOGENTRY logentry)
		{
			return (logentry.bySection * 100u + logentry.byCategory);
		}
	}
}

/*
 * Reads and writes instrument configuration through the native OBBERA350SPI driver: country,
 * language, the user view list, clock, password, NO2 addition, smoke-number readings and ident
 * metadata. Every call reaches the device through the shared Settings object, which supplies the
 * device handle, device type, CAN ID and measurement mode. Most device exchanges run while holding
 * a lock on Settings.Device. A typical member checks the connection and whether the device type
 * supports the command, sets a driver timeout, calls the driver, passes the return code to
 * Helper2010.HandleError and then unmarshals any native buffer. The password and smoke-number
 * members switch Settings.CanID or MeasMode for the exchange and set the earlier value back
 * afterwards. Related idents are cached per ident until Reset empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using NValidate.Framework;
using Obbera.Base;
using ElnoRex.Obbera350_2010;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
	
	
	/// <summary>
	/// Keeps only three pieces of state of its own: the view-parameter maximum, the maritime flag
	/// and the related-ident cache. Everything else lives in the Settings instance passed to the
	/// constructor.
	/// </summary>
	internal class Configuration
	{
		private Settings m_settings;

		/// <summary>
		/// Written by the driver through a ref argument in the UserView getter. The UserView setter
		/// uses it as the upper bound for the list length and sets it to 32 if it is still zero.
		/// </summary>
		private ushort m_usMaxViewParams;

		/// <summary>
		/// Maps an ident to the related idents the device reported for it. GetRelatedIdents fills
		/// it on a cache miss and Reset empties it.
		/// </summary>
		private IDictionary<uint, uint[]> m_RelatedIdents;

		/// <summary>
		/// Tells the IsMaritime getter whether _isMaritime already holds a value. It becomes true
		/// on the first get or on any set.
		/// </summary>
		private bool m_maritimeKnown;

		private bool _isMaritime;

		public Configuration(Settings settings)
		{
			// Going through the IsMaritime setter marks the value as known. The next line
			// therefore sets the flag back to false so that the first read still queries the
			// current country.
			this.IsMaritime = false;
			this.m_maritimeKnown = false;
			this.m_settings = settings;
			this.m_RelatedIdents = new Dictionary<uint, uint[]>();
		}

		public virtual Country350_2010 Country
		{
			get
			{
				// Analog devices are rejected before the connection check runs, so they never
				// reach the driver.
				if (this.m_settings.DeviceType == DeviceType.ANALOG)
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				Country350_2010 result;
				lock (this.m_settings.Device)
				{
					result = this.m_settings.GetCurrentCountry();
				}
				return result;
			}
			set
			{
				// A country ID of 0 is rejected before any device access.
				Demand.That<ushort>(value.ID, "value.ID").IsGreaterThan(0);
				this.m_settings.CheckConnection();
				lock (this.m_settings.Device)
				{
					// On a control unit with boxes, the country is written once through CAN ID 1.
					// Otherwise each non-analog measuring box gets its own SetCountry call, using
					// that box's CanID.
					if (this.m_settings.IsCuWithBoxes())
					{
						this.SetCountry(value, 1);
					}
					else
					{
						foreach (Messbox messbox in this.m_settings.Messboxes.Values)
						{
							if (messbox.DeviceType != DeviceType.ANALOG)
							{
								this.SetCountry(value, messbox.CanID);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Points Settings.CanID at the given box, then reads the current country through the
		/// Country getter. That getter takes the same lock again, which works because Monitor locks
		/// are reentrant on one thread. The method writes only when the IDs differ, and only if the
		/// device lists the ID among its possible countries. After a successful write it flags
		/// Settings as restarting. It returns the value it was given.
		/// </summary>
		private Country350_2010 SetCountry(Country350_2010 value, int iCanId)
		{
			this.m_settings.CanID = iCanId;
			if (((int)value.ID != this.Country.ID) && (this.m_settings.DeviceType != DeviceType.ANALOG))
			{
				bool flag = false;
				Country350_2010[] possibleCountries = this.GetPossibleCountries();
				foreach (Country350_2010 t in possibleCountries)
				{
					if (t.ID == value.ID)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					this.m_settings.Device.ThrowError(DeviceError.INVALID_PARAMETER, "country not found on device with ID=" + this.m_settings.CanID);
				}
				else
				{
					// The country write runs under a 30-second driver timeout, set just before the
					// call.
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 30000U);
					ushort id = value.ID;
					int error = DriverObbera350_2010.OBBERA350SPI_SetCountry(this.m_settings.DeviceID, id);
					Helper2010.HandleError(error, "SetCountry", this.m_settings.Device);
					this.m_settings.IsCurrentlyRestarting = true;
				}
			}
			return value;
		}

		public UserView350[] UserView
		{
			get
			{
				// The user view is supported only on T350_2010_MB, T331, T320 and T301. The setter
				// applies the same filter.
				if ((this.m_settings.DeviceType != DeviceType.T350_2010_MB) && (this.m_settings.DeviceType != DeviceType.T331) && ((this.m_settings.DeviceType != DeviceType.T320) && (this.m_settings.DeviceType != DeviceType.T301)))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				UserView350[] array = null;
				this.m_settings.CheckConnection();
				lock (this.m_settings.Device)
				{
					// The measurement ID is read under the 8000 ms timeout. The view-list read
					// that follows runs under 50000 ms, and the timeout goes back to 0 after it.
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 8000U);
					ushort currentMeasurementId = this.m_settings.GetCurrentMeasurementId();
					// The buffer holds MAX_VIEWIDENTS entries, the most the driver is given room
					// to fill.
					uint uBufferSize = Constants350.MAX_VIEWIDENTS * (uint)Marshal.SizeOf(typeof(TVIEW_PARAM));
					IntPtr ptr = Marshal.AllocHGlobal((int)uBufferSize);
					ushort wNumOfViews = 0;
					byte bIsPossibleToSave = 0;
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 50000U);
					// The driver reports the view count and the maximum slot count. The maximum is
					// written straight into m_usMaxViewParams, so the setter can use it later.
					int error = DriverObbera350_2010.OBBERA350SPI_GetViewList(this.m_settings.DeviceID, currentMeasurementId, ref currentMeasurementId, ref bIsPossibleToSave, ref wNumOfViews, ref this.m_usMaxViewParams, ptr, uBufferSize);
					Helper2010.HandleError(error, "GetViewList  ", this.m_settings.Device, ptr);
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, string.Concat(new object[]
					{
						wNumOfViews, 
						" current view values of ", 
						this.m_usMaxViewParams, 
						" found"
					}));
					// If the count exceeds the maximum, the native buffer is released before
					// ThrowError is called.
					if (wNumOfViews > this.m_usMaxViewParams)
					{
						Marshal.FreeHGlobal(ptr);
						this.m_settings.Device.ThrowError(DeviceError.PARAMETER_OUT_OF_RANGE, "returned more view values than allowed");
					}
					// The result always has m_usMaxViewParams slots, not wNumOfViews. The slots past the
					// reported count are filled with blank lines below, so callers see a
					// fixed-length list.
					array = new UserView350[(int)this.m_usMaxViewParams];
					for (int i = 0; i < (int)wNumOfViews; i++)
					{
						// Entry i starts i entry sizes past the buffer start. With an entry size
						// of s, entry 3 is read at offset 3*s.
						TVIEW_PARAM tview_PARAM = (TVIEW_PARAM)Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + (long)(i * Marshal.SizeOf(typeof(TVIEW_PARAM)))), typeof(TVIEW_PARAM));
						array[i] = default(UserView350);
						array[i].dwIdent = tview_PARAM.dwViewIdent;
						// The blank-line ident gets the BLANK_LINE unit and empty strings. Every
						// other ident gets its name and unit text from IdToString, for the current
						// device type.
						if (array[i].dwIdent == Constants350.IDENT_OF_BLANK_LINE)
						{
							array[i].unit = Einheit.BLANK_LINE;
							array[i].strUnit = "";
							array[i].strViewIdent = "";
						}
						else
						{
							array[i].strViewIdent = IdToString.GetIdent(this.m_settings.DeviceType, array[i].dwIdent, false);
							array[i].unit = (Einheit)tview_PARAM.wViewUnit;
							array[i].strUnit = IdToString.GetUnit(this.m_settings.DeviceType, tview_PARAM.wViewUnit);
						}
					}
					Marshal.FreeHGlobal(ptr);
					if ((uint)wNumOfViews < (uint)this.m_usMaxViewParams)
					{
						for (int i = (int)wNumOfViews; i < (int)this.m_usMaxViewParams; i++)
						{
							array[i].dwIdent = Constants350.IDENT_OF_BLANK_LINE;
							array[i].unit = Einheit.BLANK_LINE;
							array[i].strUnit = "";
							array[i].strViewIdent = "";
						}
					}
				}
				return array;
			}
			set
			{
				// If the getter has never run, the maximum is still zero and 32 is used as the
				// bound.
				if (this.m_usMaxViewParams == 0)
				{
					this.m_usMaxViewParams = 32;
				}
				Demand.That<Array>(value, "value").IsNotNullOrEmpty();
				Demand.That<int>(value.Length, "length of value for UserView").IsLessThanOrEqualTo((int)this.m_usMaxViewParams);
				this.m_settings.CheckConnection();
				if ((this.m_settings.DeviceType != DeviceType.T350_2010_MB) && (this.m_settings.DeviceType != DeviceType.T331) && ((this.m_settings.DeviceType != DeviceType.T320) && (this.m_settings.DeviceType != DeviceType.T301)))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				int i;
				// Trailing blank lines are cut off before writing. Ten entries whose last four are
				// blank give i = 6, so only six are sent. A list that is all blank gives i = 0.
				for (i = value.Length; (i > 0) && (value[i - 1].dwIdent == Constants350.IDENT_OF_BLANK_LINE); i--)
				{
				}
				lock (this.m_settings.Device)
				{
					TVIEW_PARAM[] array = new TVIEW_PARAM[i];
					for (int j = 0; j < i; j++)
					{
						this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, string.Concat(new object[]
						{
							"Marshalling ident", 
							value[j].strViewIdent, 
							"(", 
							value[j].dwIdent, 
							") to ", 
							value[j].strUnit
						}));
						array[j] = default(TVIEW_PARAM);
						array[j].dwViewIdent = value[j].dwIdent;
						// Ident 0 is sent with unit code 99 instead of the unit stored in the
						// entry.
						if (array[j].dwViewIdent == 0U)
						{
							array[j].wViewUnit = 99;
						}
						else
						{
							array[j].wViewUnit = (ushort)value[j].unit;
						}
						// Every written entry uses the digits view type.
						array[j].ViewType = E_VIEWTYPE.VIEW_DIGITS;
					}
					ushort num = (ushort)(array.Length * Marshal.SizeOf(typeof(TVIEW_PARAM)));
					IntPtr ptr = Marshal.AllocHGlobal((int)num);
					for (int j = 0; j < array.Length; j++)
					{
						// The last argument is false because the memory comes straight from
						// AllocHGlobal and holds no earlier structure to release.
						Marshal.StructureToPtr(array[j], new IntPtr(ptr.ToInt64() + (long)(j * Marshal.SizeOf(typeof(TVIEW_PARAM)))), false);
					}
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Preparing to write " + array.Length);
					ushort currentMeasurementId = this.m_settings.GetCurrentMeasurementId();
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 5000U);
					// Both the entry count and the buffer count are passed as bytes, together with
					// the known maximum of view parameters.
					int error = DriverObbera350_2010.OBBERA350SPI_SetViewList(this.m_settings.DeviceID, currentMeasurementId, 1, (byte)array.Length, this.m_usMaxViewParams, ptr, (byte)array.Length);
					// The buffer is freed before HandleError, so it is released even when
					// HandleError throws.
					Marshal.FreeHGlobal(ptr);
					Helper2010.HandleError(error, "SetViewList", this.m_settings.Device);
					// A one-second pause follows a successful write, while the lock is still held,
					// before the timeout is set back to 0.
					Thread.Sleep(1000);
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
				}
			}
		}

		public virtual Language350_2010 Language
		{
			get
			{
				this.m_settings.CheckConnection();
				// Language support is checked after the connection check, using the HasLanguage
				// flag in Settings.
				if (!this.m_settings.HasLanguage)
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				Language350_2010 result;
				lock (this.m_settings.Device)
				{
					ushort indexNr = 0;
					int error = DriverObbera350_2010.OBBERA350SPI_GetLanguage(this.m_settings.DeviceID, ref indexNr);
					Helper2010.HandleError(error, "GetLanguage", this.m_settings.Device);
					// The device returns only an index number, which is wrapped together with the
					// device type to build the Language350_2010 value.
					Language350_2010 language = new Language350_2010(this.m_settings.DeviceType, indexNr);
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "current language=" + language.strDisplayName);
					result = language;
				}
				return result;
			}
			set
			{
				Demand.That<ushort>(value.ID, "value.ID").IsGreaterThan(0);
				this.m_settings.CheckConnection();
				lock (this.m_settings.Device)
				{
					ushort id = value.ID;
					int error = DriverObbera350_2010.OBBERA350SPI_SetLanguage(this.m_settings.DeviceID, id);
					Helper2010.HandleError(error, "SetLanguage", this.m_settings.Device);
				}
			}
		}

		/// <summary>
		/// Computed lazily. The first read derives the flag from the current country in Settings
		/// and stores it through the setter, and later reads return the stored value. Assigning the
		/// property overrides the stored value and skips the device query from then on.
		/// </summary>
		public bool IsMaritime
		{
			get
			{
				if (!this.m_maritimeKnown)
				{
					this.IsMaritime = this.m_settings.GetCurrentCountry().IsMaritime();
				}
				return this._isMaritime;
			}
			set
			{
				this._isMaritime = value;
				this.m_maritimeKnown = true;
			}
		}

		public virtual int SubDeviceType
		{
			get
			{
				this.m_settings.CheckConnection();
				int result;
				lock (this.m_settings.Device)
				{
					E_DEVICETYPES deviceType = E_DEVICETYPES.E_TYPE_UNKNOWN;
					int error = DriverObbera350_2010.OBBERA350SPI_GetDeviceType(this.m_settings.DeviceID, ref deviceType);
					Helper2010.HandleError(error, "GetDeviceType", this.m_settings.Device);
					// The (sbyte) cast keeps only the low eight bits and extends the sign. An
					// underlying value of 200 is returned as -56.
					result = (sbyte)deviceType;
				}
				return result;
			}
		}

		/// <summary>
		/// Reads up to 255 language IDs for the given country into a native buffer. It wraps each
		/// ID for the current device type and returns the list sorted by display name.
		/// </summary>
		public Language350_2010[] GetPossibleLanguages(Country350_2010 country)
		{
			Language350_2010[] result;
			lock (this.m_settings.Device)
			{
				this.m_settings.CheckConnection();
				uint num = 0U;
				int num2 = 255 * Marshal.SizeOf(typeof(ushort));
				IntPtr intPtr = Marshal.AllocHGlobal(num2);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 5000U);
				int error = DriverObbera350_2010.OBBERA350SPI_GetPossibleLanguages(this.m_settings.DeviceID, country.ID, ref num, intPtr, (uint)num2);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
				Helper2010.HandleError(error, "GetPossibleLanguages", this.m_settings.Device, intPtr);
				// A count of zero gives an empty array, so the loop and the sort do nothing.
				Language350_2010[] array = new Language350_2010[num];
				if (num > 0U)
				{
					for (int i = 0; i < num; i++)
					{
						// ReadInt16 is cast to ushort, so IDs above 32767 keep their unsigned
						// value.
						ushort num3 = (ushort)Marshal.ReadInt16(intPtr, i * Marshal.SizeOf(typeof(ushort)));
						array[i] = new Language350_2010(this.m_settings.DeviceType, num3);
					}
				}
				Marshal.FreeHGlobal(intPtr);
				Array.Sort<Language350_2010>(array, delegate(Language350_2010 l1, Language350_2010 l2)
				{
					return l1.strDisplayName.CompareTo(l2.strDisplayName);
				});
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Requires HasCountry. It reads up to 128 country IDs under a 15-second timeout, wraps
		/// each for the device type and sorts the result by long name. SetCountry calls it to
		/// validate a requested country.
		/// </summary>
		public Country350_2010[] GetPossibleCountries()
		{
			Country350_2010[] result;
			lock (this.m_settings.Device)
			{
				this.m_settings.CheckConnection();
				if (!this.m_settings.HasCountry)
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 5000U);
				uint num = 0U;
				uint num2 = 128U;
				IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ushort)) * (int)num2);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 15000U);
				int error = DriverObbera350_2010.OBBERA350SPI_GetPossibleCountries(this.m_settings.DeviceID, ref num, intPtr, num2);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
				Helper2010.HandleError(error, "GetPossibleCountries", this.m_settings.Device, intPtr);
				this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, num + " countries found");
				Country350_2010[] array = null;
				if (num > 0U)
				{
					array = new Country350_2010[num];
					for (int i = 0; i < num; i++)
					{
						array[i] = new Country350_2010(this.m_settings.DeviceType, (ushort)Marshal.ReadInt16(intPtr, i * Marshal.SizeOf(typeof(ushort))));
					}
				}
				Marshal.FreeHGlobal(intPtr);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
				// string.CompareTo compares with the current culture, so the order can differ
				// between cultures.
				Array.Sort<Country350_2010>(array, delegate(Country350_2010 c1, Country350_2010 c2)
				{
					return c1.strLongName.CompareTo(c2.strLongName);
				});
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Builds a DateTime from the device's date and time fields. If the fields form no valid
		/// date, the constructor's exception is caught, the raw fields are logged, and a
		/// DeviceException with PARAMETER_OUT_OF_RANGE is thrown instead.
		/// </summary>
		internal DateTime DateTime
		{
			get
			{
				DateTime result;
				lock (this.m_settings.Device)
				{
					this.m_settings.CheckConnection();
					TDATETIME tdatetime = default(TDATETIME);
					int error = DriverObbera350_2010.OBBERA350SPI_GetDateTime(this.m_settings.DeviceID, ref tdatetime);
					Helper2010.HandleError(error, "GetDateTime", this.m_settings.Device);
					try
					{
						DateTime dateTime = new DateTime((int)tdatetime.tDate.wYear, (int)tdatetime.tDate.byMonth, (int)tdatetime.tDate.byDay, (int)tdatetime.tTime.byHour, (int)tdatetime.tTime.byMin, (int)tdatetime.tTime.bySec);
						result = dateTime;
					}
					catch (Exception ex)
					{
						this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "DateTime exception: " + ex.Message);
						this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, string.Concat(new object[]
						{
							tdatetime.tDate.wYear, 
							" ", 
							tdatetime.tDate.byMonth, 
							" ", 
							tdatetime.tDate.byDay, 
							" ", 
							tdatetime.tTime.byHour, 
							" ", 
							tdatetime.tTime.byMin, 
							" ", 
							tdatetime.tTime.bySec
						}));
						throw new DeviceException(DeviceError.PARAMETER_OUT_OF_RANGE, "get_DateTime: invalid DateTime format");
					}
				}
				return result;
			}
			// Only year, month, day, hour, minute and second are sent to the device. Milliseconds
			// and DateTimeKind are dropped.
			set
			{
				lock (this.m_settings.Device)
				{
					this.m_settings.CheckConnection();
					TDATETIME tdatetime = default(TDATETIME);
					tdatetime.tDate.wYear = (ushort)value.Year;
					tdatetime.tDate.byMonth = (byte)value.Month;
					tdatetime.tDate.byDay = (byte)value.Day;
					tdatetime.tTime.byHour = (byte)value.Hour;
					tdatetime.tTime.byMin = (byte)value.Minute;
					tdatetime.tTime.bySec = (byte)value.Second;
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 5000U);
					int error = DriverObbera350_2010.OBBERA350SPI_SetDateTime(this.m_settings.DeviceID, tdatetime);
					Helper2010.HandleError(error, "SetDateTime", this.m_settings.Device);
				}
			}
		}

		public DateTime LastServiceDate
		{
			get
			{
				DateTime result;
				lock (this.m_settings.Device)
				{
					this.m_settings.CheckConnection();
					TDATE tdate = default(TDATE);
					int error = DriverObbera350_2010.OBBERA350SPI_GetLastServiceDate(this.m_settings.DeviceID, ref tdate);
					Helper2010.HandleError(error, "GetLastServiceDate", this.m_settings.Device);
					// There is no catch here, so an invalid device date surfaces as the DateTime
					// constructor's own exception.
					DateTime dateTime = new DateTime((int)tdate.wYear, (int)tdate.byMonth, (int)tdate.byDay);
					result = dateTime;
				}
				return result;
			}
		}

		public float OperatingHours
		{
			get
			{
				// Operating hours, the QA version, the QA date and the NO2 addition are available
				// only when IsBoxWithMeasurement accepts the device type.
				if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				float result;
				lock (this.m_settings.Device)
				{
					float num = 0f;
					int error = DriverObbera350_2010.OBBERA350SPI_GetOperatingHoursPump(this.m_settings.DeviceID, ref num);
					Helper2010.HandleError(error, "GetOperatingHoursPump", this.m_settings.Device);
					result = num;
				}
				return result;
			}
		}

		public string qAVersion
		{
			get
			{
				if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				string result;
				lock (this.m_settings.Device)
				{
					ushort qaversion = 0;
					int error = DriverObbera350_2010.OBBERA350SPI_GetQAVersion(this.m_settings.DeviceID, ref qaversion);
					Helper2010.HandleError(error, "GetQAVersion", this.m_settings.Device);
					// The high byte is the major part and the low byte the minor part, both shown
					// in hex with a two-digit minor. 0x0213 gives "2.13", and 0x1A05 gives
					// "1A.05".
					uint major = (uint)(qaversion >> 8);
					uint minor = qaversion & 255U;
					string text = string.Format("{0:X}.{1:X02}", major, minor);
					result = text;
				}
				return result;
			}
		}

		public DateTime qADate
		{
			get
			{
				if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				DateTime result;
				lock (this.m_settings.Device)
				{
					TDATE tdate = default(TDATE);
					// The date is pre-filled with 2010-01-01, so any field the driver leaves
					// unwritten keeps that value.
					tdate.wYear = 2010;
					tdate.byMonth = 1;
					tdate.byDay = 1;
					int error = DriverObbera350_2010.OBBERA350SPI_GetQADate(this.m_settings.DeviceID, ref tdate);
					Helper2010.HandleError(error, "GetQADate", this.m_settings.Device);
					DateTime dateTime = new DateTime((int)tdate.wYear, (int)tdate.byMonth, (int)tdate.byDay);
					result = dateTime;
				}
				return result;
			}
		}

		internal byte BatteryPercentFull
		{
			get
			{
				this.m_settings.CheckConnection();
				// Starts at 255. A T301 reads the level from the system battery status. Every
				// other type takes bCapacity from the accumulator info.
				byte byBatLevel = 255;
				byte byChargingState = 0;
				byte result;
				lock (this.m_settings.Device)
				{
					if (this.m_settings.DeviceType == DeviceType.T301)
					{
						int error = DriverObbera350_2010.OBBERA350SPI_GetSystemBatteryStatus(this.m_settings.DeviceID, ref byBatLevel, ref byChargingState);
						Helper2010.HandleError(error, "GetSystemBatteryStatus", this.m_settings.Device);
					}
					else
					{
						TACCUINFO taccuinfo = default(TACCUINFO);
						int error = DriverObbera350_2010.OBBERA350SPI_GetAccuInfo(this.m_settings.DeviceID, ref taccuinfo);
						Helper2010.HandleError(error, "GetAccuInfo", this.m_settings.Device);
						byBatLevel = taccuinfo.bCapacity;
					}
					result = byBatLevel;
				}
				return result;
			}
		}

		internal string Password
		{
			get
			{
				this.m_settings.CheckConnection();
				// The current CAN ID is saved so that it can be restored after the read. A control
				// unit with boxes reads the password from CAN ID 1.
				int iCanId = this.m_settings.CanID;
				string result;
				lock (this.m_settings.Device)
				{
					if (this.m_settings.IsCuWithBoxes())
					{
						this.m_settings.CanID = 1;
					}
					uint num = 4294967295U;
					StringBuilder stringBuilder = new StringBuilder((int)Constants350.MAX_PWD_LENGTH);
					// The builder's capacity is MAX_PWD_LENGTH. The driver is told it has one more
					// character than that, which leaves room for the terminator.
					int error = DriverObbera350_2010.OBBERA350SPI_GetPassword(this.m_settings.DeviceID, ref num, stringBuilder, (uint)(Constants350.MAX_PWD_LENGTH + 1));
					Helper2010.HandleError(error, "GetPassword", this.m_settings.Device);
					string text = stringBuilder.ToString();
					// The placeholder Constants350.PWD_EMPTY comes back as an empty string. The
					// setter stores an empty password as that same placeholder.
					if (text == Constants350.PWD_EMPTY)
					{
						text = "";
					}
					this.m_settings.CanID = iCanId;
					result = text;
				}
				return result;
			}
			set
			{
				Demand.That<string>(value, "value for Password").IsNotNull();
				Demand.That<int>(value.Length, "lengh of Password").IsLessThanOrEqualTo((int)Constants350.MAX_PWD_LENGTH);
				// Besides the null and length checks, every character must pass the Code 93
				// charset check.
				Demand.That<bool>(CharsetChecker.IsValidCode93(value, true), "value for password IsValidCode93").IsTrue();
				this.m_settings.CheckConnection();
				int iCanId = this.m_settings.CanID;
				lock (this.m_settings.Device)
				{
					if (value == "")
					{
						value = Constants350.PWD_EMPTY;
					}
					// The password is written to each non-analog measuring box, one after another,
					// by switching CanID. The length passed includes one extra character for the
					// terminator. The saved CanID is restored after the loop.
					foreach (Messbox messbox in this.m_settings.Messboxes.Values)
					{
						if (messbox.DeviceType != DeviceType.ANALOG)
						{
							this.m_settings.CanID = messbox.CanID;
							int error = DriverObbera350_2010.OBBERA350SPI_SetPassword(this.m_settings.DeviceID, (uint)(value.Length + 1), value);
							Helper2010.HandleError(error, "SetPassword", this.m_settings.Device);
						}
					}
					this.m_settings.CanID = iCanId;
				}
			}
		}

		internal float NO2Addition
		{
			get
			{
				if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				float result;
				lock (this.m_settings.Device)
				{
					TMEASVALUE tmeasvalue = default(TMEASVALUE);
					int error = DriverObbera350_2010.OBBERA350SPI_GetNO2Addition(this.m_settings.DeviceID, ref tmeasvalue);
					Helper2010.HandleError(error, "GetNO2Addition", this.m_settings.Device);
					// A unit code other than 130 is treated as invalid. The default value is then
					// written back through the setter, which takes the same lock again, and that
					// default is returned.
					if (tmeasvalue.wUnit != 130)
					{
						this.m_settings.Device.OnLogMessage(LogType.WARNING, 0, "wrong unit for NO2 addition, setting it to default value " + Constants350.DEFAULT_NO2_ADDITION);
						this.NO2Addition = Constants350.DEFAULT_NO2_ADDITION;
						tmeasvalue.Value.fValue = Constants350.DEFAULT_NO2_ADDITION;
					}
					result = tmeasvalue.Value.fValue;
				}
				return result;
			}
			set
			{
				// The value is checked against the range 0 to 99 before the device type and the
				// connection are checked.
				Demand.That<float>(value, "value for NO2Add").IsInRange(0f, 99f);
				if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
				{
					this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
				}
				this.m_settings.CheckConnection();
				lock (this.m_settings.Device)
				{
					TMEASVALUE tmeasvalue = default(TMEASVALUE);
					tmeasvalue.Value.fValue = value;
					// Unit code 130 with exponent 1 is written, which is the unit the getter
					// accepts on read.
					tmeasvalue.wUnit = 130;
					tmeasvalue.byExp = 1;
					int error = DriverObbera350_2010.OBBERA350SPI_SetNO2Addition(this.m_settings.DeviceID, tmeasvalue);
					Helper2010.HandleError(error, "SetNO2Addition", this.m_settings.Device);
				}
			}
		}

		public RusszOelWTT350 SmokeNumberHTC
		{
			get
			{
				this.m_settings.CheckConnection();
				// Also requires the device to be idle, because the reading switches the
				// measurement mode.
				this.m_settings.CheckIfIdle();
				RusszOelWTT350 result;
				lock (this.m_settings.Device)
				{
					MeasMode measMode = this.m_settings.MeasMode;
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "storing current meas mode=" + measMode);
					result = default(RusszOelWTT350);
					// Switches to smoke-number mode to read the six values, then restores the
					// saved mode. If GetSmokeNumbers rejects the count, it restores the mode
					// itself before throwing.
					this.m_settings.MeasMode = MeasMode.SmokeNumber;
					TVIEWVALUE[] smokeNumbers = this.GetSmokeNumbers(measMode);
					// Index mapping of the six values: 0 to 2 are the smoke numbers, 3 is the oil
					// derivative, 4 their mean and 5 is WTT. Fractions of the smoke numbers are cut
					// off by the int cast.
					result.SmokeNumber1 = (int)smokeNumbers[0].tMeasValue.Value.fValue;
					result.SmokeNumber2 = (int)smokeNumbers[1].tMeasValue.Value.fValue;
					result.SmokeNumber3 = (int)smokeNumbers[2].tMeasValue.Value.fValue;
					result.SmokeNumberMean = (int)smokeNumbers[4].tMeasValue.Value.fValue;
					result.WTT = smokeNumbers[5].tMeasValue.Value.fValue;
					result.UnitWTT = IdToString.GetUnit(this.m_settings.DeviceType, smokeNumbers[5].tMeasValue.wUnit);
					// The float goes through byte to the enum, so a fractional part is cut off. A
					// value of 2.7 becomes derivative 2.
					result.OilDerivate = (global::OilDerivatives)(byte)smokeNumbers[3].tMeasValue.Value.fValue;
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "restoring current meas mode=" + measMode);
					this.m_settings.MeasMode = measMode;
				}
				return result;
			}
			set
			{
				this.m_settings.CheckConnection();
				this.m_settings.CheckIfIdle();
				lock (this.m_settings.Device)
				{
					MeasMode measMode = this.m_settings.MeasMode;
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "storing current meas mode=" + measMode);
					// Reads the current six values so that each one written keeps its channel
					// ident. WTT (index 5) is always written, and it is written before the oil
					// checks run. The smoke numbers, the derivative and the mean are validated and
					// written only when the fuel is oil.
					TVIEWVALUE[] smokeNumbers = this.GetSmokeNumbers(measMode);
					TVIEWVALUE val = smokeNumbers[5];
					val.tMeasValue.Value.fValue = value.WTT;
					this.SetViewValue(val);
					if (this.m_settings.Fuel.IsOil)
					{
						// Each of the three smoke numbers must be from 0 to 9.
						Demand.That<int>(value.SmokeNumber1, "SmokeNumber1").IsLessThan(10);
						Demand.That<int>(value.SmokeNumber1, "SmokeNumber1").IsGreaterThanOrEqualTo(0);
						Demand.That<int>(value.SmokeNumber2, "SmokeNumber2").IsLessThan(10);
						Demand.That<int>(value.SmokeNumber2, "SmokeNumber2").IsGreaterThanOrEqualTo(0);
						Demand.That<int>(value.SmokeNumber3, "SmokeNumber3").IsLessThan(10);
						Demand.That<int>(value.SmokeNumber3, "SmokeNumber3").IsGreaterThanOrEqualTo(0);
						this.m_settings.MeasMode = MeasMode.SmokeNumber;
						smokeNumbers[0].tMeasValue.Value.fValue = (float)value.SmokeNumber1;
						this.SetViewValue(smokeNumbers[0]);
						smokeNumbers[1].tMeasValue.Value.fValue = (float)value.SmokeNumber2;
						this.SetViewValue(smokeNumbers[1]);
						smokeNumbers[2].tMeasValue.Value.fValue = (float)value.SmokeNumber3;
						this.SetViewValue(smokeNumbers[2]);
						// The oil derivative is sent as its byte value converted to float.
						smokeNumbers[3].tMeasValue.Value.fValue = (float)(byte)value.OilDerivate;
						this.SetViewValue(smokeNumbers[3]);
						smokeNumbers[4].tMeasValue.Value.fValue = (float)value.SmokeNumberMean;
						this.SetViewValue(smokeNumbers[4]);
					}
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "restoring current meas mode=" + measMode);
					this.m_settings.MeasMode = measMode;
				}
			}
		}

		/// <summary>
		/// Switches to smoke-number mode only if it is not already active, then reads the current
		/// values. If the device does not return exactly six values, the given earlier mode is
		/// restored before the error is raised.
		/// </summary>
		private TVIEWVALUE[] GetSmokeNumbers(MeasMode modeBefore)
		{
			if (this.m_settings.MeasMode != MeasMode.SmokeNumber)
			{
				this.m_settings.MeasMode = MeasMode.SmokeNumber;
			}
			TVIEWVALUE[] currentValues = this.m_settings.GetCurrentValues();
			if (currentValues.Length != 6)
			{
				this.m_settings.MeasMode = modeBefore;
				this.m_settings.Device.ThrowError(DeviceError.PARAMETER_OUT_OF_RANGE, "wrong number of SmokeNum values. Expected: 6, Received:" + currentValues.Length);
			}
			return currentValues;
		}

		/// <summary>
		/// Writes one value by its channel ident under a 6000 ms timeout. The timeout is set back
		/// to 0 before HandleError, so it is reset even if HandleError throws.
		/// </summary>
		private void SetViewValue(TVIEWVALUE val)
		{
			lock (this.m_settings.Device)
			{
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 6000U);
				int error = DriverObbera350_2010.OBBERA350SPI_SetViewIdentValue(this.m_settings.DeviceID, val.tChannelInfo.dwIdent, val.tMeasValue);
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 0U);
				Helper2010.HandleError(error, "SetViewIdentValue", this.m_settings.Device);
			}
		}

		/// <summary>
		/// For each possible ident of the current measurement, it collects the ident's name and the
		/// list of units the device allows for it. An ident reporting zero units gets a single
		/// BLANK_LINE unit.
		/// </summary>
		internal IdentInfo350_2010[] GetIdentInfo()
		{
			this.m_settings.CheckConnection();
			if (!this.m_settings.IsBoxWithMeasurement(this.m_settings.DeviceType))
			{
				this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
			}
			IdentInfo350_2010[] result;
			lock (this.m_settings.Device)
			{
				uint[] possibleIdents = this.GetPossibleIdents();
				IdentInfo350_2010[] array = new IdentInfo350_2010[possibleIdents.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = default(IdentInfo350_2010);
					array[i].dwIdent = possibleIdents[i];
					array[i].strViewIdent = IdToString.GetIdent(this.m_settings.DeviceType, possibleIdents[i], false);
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, "Ident " + possibleIdents[i] + "  Text " + array[i].strViewIdent);
					byte b = 0;
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 8000U);
					int error = DriverObbera350_2010.OBBERA350SPI_GetNumPossibleUnitsOfIdent(this.m_settings.DeviceID, array[i].dwIdent, ref b);
					Helper2010.HandleError(error, "GetNumPossibleUnitsOfIdent", this.m_settings.Device);
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, string.Concat(new object[]
					{
						"received ", 
						b, 
						" as number of units for ident ", 
						array[i].strViewIdent, 
						"(", 
						array[i].dwIdent, 
						")"
					}));
					if (b < 1)
					{
						array[i].units = new Einheit[]
						{
							Einheit.BLANK_LINE
						};
					}
					else
					{
						array[i].units = new Einheit[b];
						// The buffer holds one ushort per unit. Three units need 6 bytes.
						uint num = (uint)((uint)b * Marshal.SizeOf(typeof(ushort)));
						IntPtr intPtr = Marshal.AllocHGlobal((int)num);
						error = DriverObbera350_2010.OBBERA350SPI_GetPossibleViewUnits(this.m_settings.DeviceID, array[i].dwIdent, intPtr, num);
						Helper2010.HandleError(error, "GetNumPossibleUnitsOfIdent", this.m_settings.Device, intPtr);
						for (int j = 0; j < (int)b; j++)
						{
							array[i].units[j] = (Einheit)((ushort)Marshal.ReadInt16(intPtr, j * Marshal.SizeOf(typeof(ushort))));
						}
						Marshal.FreeHGlobal(intPtr);
					}
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Fetches the count of possible view idents for the current measurement and then the
		/// idents themselves. The count is a byte, so at most 255 idents are returned. A count of
		/// zero returns an empty array without the second call.
		/// </summary>
		internal uint[] GetPossibleIdents()
		{
			uint[] result;
			lock (this.m_settings.Device)
			{
				byte b = 0;
				ushort currentMeasurementId = this.m_settings.GetCurrentMeasurementId();
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 9000U);
				int error = DriverObbera350_2010.OBBERA350SPI_GetNumPossibleViewIdents(this.m_settings.DeviceID, currentMeasurementId, ref b);
				Helper2010.HandleError(error, "GetNumPossibleViewIdents", this.m_settings.Device);
				uint[] array = new uint[(int)b];
				if (array.Length > 0)
				{
					// The buffer holds four bytes per ident. Ten idents need 40 bytes.
					uint num = (uint)((uint)b * Marshal.SizeOf(typeof(uint)));
					IntPtr intPtr = Marshal.AllocHGlobal((int)num);
					DriverObbera350_2010.OBBERA350SPI_SetTimeout(this.m_settings.DeviceID, 15000U);
					error = DriverObbera350_2010.OBBERA350SPI_GetPossibleViewIdents(this.m_settings.DeviceID, currentMeasurementId, intPtr, num);
					Helper2010.HandleError(error, "GetPossbleViewIdents", this.m_settings.Device, intPtr);
					for (int i = 0; i < (int)b; i++)
					{
						array[i] = (uint)Marshal.ReadInt32(intPtr, i * Marshal.SizeOf(typeof(uint)));
					}
					Marshal.FreeHGlobal(intPtr);
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Only a cache miss reaches the device. The count and the list are fetched, and the result
		/// is stored even when it is empty, so an ident with no relations is also asked for only
		/// once. The cache lookup happens outside the lock.
		/// </summary>
		public uint[] GetRelatedIdents(uint dwIdent)
		{
			if (!this.m_RelatedIdents.ContainsKey(dwIdent))
			{
				this.m_settings.CheckConnection();
				lock (this.m_settings.Device)
				{
					ushort num = 0;
					int error = DriverObbera350_2010.OBBERA350SPI_GetNumRelationshipIdents(this.m_settings.DeviceID, dwIdent, ref num);
					Helper2010.HandleError(error, "GetNumRelationshipIdents", this.m_settings.Device);
					this.m_settings.Device.OnLogMessage(LogType.DEBUG, 0, string.Concat(new object[]
					{
						"Found ", 
						num, 
						" related idents for ", 
						dwIdent
					}));
					uint[] array = new uint[(int)num];
					if (num > 0)
					{
						uint num2 = (uint)(Marshal.SizeOf(typeof(uint)) * (int)num);
						IntPtr intPtr = Marshal.AllocHGlobal((int)num2);
						error = DriverObbera350_2010.OBBERA350SPI_GetViewIdentRelationshipList(this.m_settings.DeviceID, dwIdent, intPtr, num2);
						Helper2010.HandleError(error, "GetViewIdentRelationshipList", this.m_settings.Device, intPtr);
						for (int i = 0; i < (int)num; i++)
						{
							array[i] = (uint)Marshal.ReadInt32(intPtr, i * Marshal.SizeOf(typeof(uint)));
						}
						Marshal.FreeHGlobal(intPtr);
					}
					this.m_RelatedIdents.Add(dwIdent, array);
				}
			}
			return this.m_RelatedIdents[dwIdent];
		}

		/// <summary>
		/// Only the related-ident cache is emptied. The maritime flag and the view maximum keep
		/// their values.
		/// </summary>
		public void Reset()
		{
			this.m_RelatedIdents.Clear();
		}

		/// <summary>
		/// Available only on T331 and T301. It reads the device ident number into a 20-character
		/// buffer and passes dwGenerateNewIdent as 0.
		/// </summary>
		public string GetDeviceIndentNumber()
		{
			this.m_settings.CheckConnection();
			if ((this.m_settings.DeviceType != DeviceType.T331) && (this.m_settings.DeviceType != DeviceType.T301))
			{
				this.m_settings.Device.ThrowError(DeviceError.COMMAND_NOT_AVAILABLE, null);
			}
			string result;
			lock (this.m_settings.Device)
			{
				StringBuilder stringBuilder = new StringBuilder(20);
				uint dwGenerateNewIdent = 0U;
				int error = DriverObbera350_2010.OBBERA350SPI_GetDevIdentNumber(this.m_settings.DeviceID, ref dwGenerateNewIdent, stringBuilder, 20U);
				Helper2010.HandleError(error, "GetGetDevIdentNumber", this.m_settings.Device);
				result = stringBuilder.ToString();
			}
			return result;
		}
	}
}

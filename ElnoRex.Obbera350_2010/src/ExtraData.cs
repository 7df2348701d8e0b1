/*
 * Reads the optional extra-data blocks stored with a measurement protocol on the instrument,
 * decodes them into fields, and turns those fields into a dictionary of header keys and string
 * values. ExtractAll gets the block IDs from GetIdList and fetches each block into a zeroed
 * unmanaged buffer with GetActualExtraData. It then hands the block to AddMarshalled, which
 * dispatches on the ID; user-view blocks continue into SetUserViewData and wallheater blocks into
 * SetWallheaterData. Fields start at sentinel values (float.MinValue, -1, Int32.MinValue, empty
 * strings, Undefined enums), so ToDictionary writes only keys whose data actually arrived.
 * ToDictionary and AddAdditionalValues therefore only make sense after ExtractAll. GetMarshalled
 * and GetUserView fetch a single block on demand and free their own buffer.
 */
#nullable disable

using System;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ElnoRex;
using ElnoRex.UnitConversion;

using Obbera.Base;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
	/// <summary>
	/// manages extra data
	/// </summary>
	internal class ExtraData
	{
		/// <summary>
		/// Starts at float.MinValue; ToDictionary writes CO2max, O2Ref and NOxSurcharge only when
		/// the stored value is at least 0, so a block that never arrives leaves its key out.
		/// </summary>
		float m_fCO2max = -3.4028235E+38F;
		float m_fO2Ref = -3.4028235E+38F;
		float m_fNOxSurcharge = -3.4028235E+38F;
		/// <summary>
		/// Idents compared in SetUserViewData against each view's channel ident to pick the field
		/// the view fills.
		/// </summary>
		const uint IDENT_FUEL_HUMIDITY = 0x80010202;
		const uint IDENT_NOMINAL_POWER = 0x81011903;
		const uint IDENT_HCT = 0x80010108;
		/// <summary>
		/// The initial -1E+05 lies outside the open range (-10000, 10000) that ToDictionary
		/// requires, so HCT and HCTUnit are left out unless a view sets a value inside that range.
		/// </summary>
		float m_fHCT = -1E+05F;
		Einheit m_unitHCT;
		/// <summary>
		/// Pipeline volume in litres; -1 means unset, because ToDictionary writes PipelineVolumeLit
		/// only for values of 0 or more.
		/// </summary>
		float m_fPipelineVolLitr = -1F;
		
		const uint IDENT_STABILIZATION_ACTUAL = 0x83010C02;
		
		/// <summary>
		/// Views carrying this ident are skipped by SetWallheaterData and add no additional value.
		/// </summary>
		const uint IDENT_EMPTY_LINE = 0x80000000;
		
		const uint IDENT_AMBIENT_TEMP = 0x8001010B;
		const uint IDENT_AMBIENT_HUMIDITY = 0x81010202;
		const uint IDENT_PARTICLE_LIMIT = 0xB2050000;
		
		/// <summary>
		/// Check pressure with its unit and exponent; ToDictionary formats the value with
		/// Math.Abs(exponent) decimals, so an exponent of -2 gives "F2" and 3.14159 becomes "3.14".
		/// </summary>
		float m_fCheckPressure = -3.4028235E+38F;
		sbyte m_sbyCheckPressureExponent = -1;
		Einheit m_unitCheckPressure;
		/// <summary>
		/// Both ambient values are compared with float.MinValue, which equals this initial value,
		/// so AmbientTemperature and AmbientHumidity appear only when a view supplied them.
		/// </summary>
		float m_fAmbientTemperature = -3.4028235E+38F;
		float m_fAmbientHumidity = -3.4028235E+38F;
		Einheit m_unitAmbientTemperature;
		/// <summary>
		/// Text of the particle limit; ToDictionary parses only the part before the first space.
		/// </summary>
		string m_strParticleLimit = String.Empty;
		/// <summary>
		/// Upper bound for the ramp-up and test-data phases that AddMarshalled accepts from the
		/// program settings.
		/// </summary>
		private const int ONE_DAY_IN_SECONDS = 86400;
		
		/// <summary>
		/// Converts measured values to seconds and hectopascal, and between pressure units.
		/// </summary>
		UnitConverter3502010 m_conv;
		
		/// <summary>
		/// Filled only by a PROGRAM_INFO block; without one it keeps its default value, so
		/// dwTestDataRate is 0 and ToDictionary skips SetDurationIfNeeded.
		/// </summary>
		TMEASPROGSETTINGS m_measProgSettings;
		
		
//------ some addtional values ------()
		TimeSpan m_timeRequiredPeriod = TimeSpan.MinValue;
		int m_iOilDerivate = -1;
		/// <summary>
		/// SetUserViewData maps rounded view values 18, 17 and 16 to 0, 1 and 2 for this field and
		/// the four below it; -1 means no value, and ToDictionary then leaves out the key.
		/// </summary>
		int m_iCOLessThan = -1;
		int m_iLegalRegulation = -1;
		int m_iIsolation = -1;
		int m_iController = -1;
		int m_iCirculationOfAir = -1;
		/// <summary>
		/// Actual stabilization time; SetUserViewData raises anything below 1 to 1, so once set it
		/// is at least 1.
		/// </summary>
		int m_iStabilizationActualSeconds = -1;
		int m_iStabilizationRequiredSeconds = -1;
		/// <summary>
		/// Int32.MinValue marks an unknown duration; ToDictionary then tries to derive one from the
		/// protocol header.
		/// </summary>
		int m_iDurationSec = Int32.MinValue;
		
		
		
//------ interpreted extra -----()
		
		Serviceability m_serviceability = Serviceability.Undefined;
		/// <summary>
		/// ToDictionary writes these enums only when their integer value is not -1.
		/// </summary>
		VisualInspection m_visualInspection = VisualInspection.Undefined;
		/// <summary>
		/// Receives GasBubble and TestGas from views; ToDictionary reads its Value to decide
		/// ConnectionToPipeline and a fallback TestMedium.
		/// </summary>
		PipeConnection324 m_connectionToPipeline = new PipeConnection324();
		PipelineType m_gasPipeType = PipelineType.Undefined;
		/// <summary>
		/// The whole view is kept rather than its float, so AddPressure can convert it from its own
		/// unit into the default pressure unit.
		/// </summary>
		TVIEWVALUE m_PressureDiffAllowed = new TVIEWVALUE();
		
		
	//------ further user_view_values ------()
		List<string> m_additionalValues = new List<string>();
		/// <summary>
		/// These four lists are filled together in SetWallheaterData, so index i in each describes
		/// the same value; AddAdditionalValues relies on their equal length.
		/// </summary>
		List<string> m_additionalUnits = new List<string>();
		List<string> m_additionalIdents = new List<string>();
		List<int>	m_additionalPrec = new List<int>();
		/// <summary>
		/// Overwritten for every wallheater measurement, so it ends up holding the timestamp of the
		/// last one read.
		/// </summary>
		DateTime m_additionalTime = DateTime.Now;
		
	//------ extra data ------()
		TPROTOEXTRA_BEFOREAFTERCAT m_beforeAfterOtherBox= new TPROTOEXTRA_BEFOREAFTERCAT();
		
		/// <summary>
		/// Both leak-volume layouts end up here; the older T324 layout is copied in field by field
		/// in AddMarshalled.
		/// </summary>
		TPROTOEXTRA_LEAKVOLUME_NEW m_leakvol = new TPROTOEXTRA_LEAKVOLUME_NEW();
		
		TPROTOEXTRA_PARTICLE m_particleExtras = new TPROTOEXTRA_PARTICLE();
		
		TPROTOEXTRA_T324 m_t324extras = new TPROTOEXTRA_T324();
		
		TPROTOEXTRA_FRENCH_MPL m_french_measplace_extra = new TPROTOEXTRA_FRENCH_MPL();
		TPROTOEXTRA_FRENCH_PRT m_french_protocol_extra = new TPROTOEXTRA_FRENCH_PRT();
		/// <summary>
		/// Set only when the French protocol or measuring-place block arrives on a T331; they gate
		/// the French sections of ToDictionary.
		/// </summary>
		bool m_bFrenchProtFound;
		bool m_bFrenchMeasPlaceFound;
		
		
		
		/// <summary>
		/// Only the presence of the matching view is recorded; the texts themselves come from
		/// m_leakvol.
		/// </summary>
		bool m_bTelltaleCount;
		bool m_bTelltaleNumber;
		
		/// <summary>
		/// Resolved inside TryAddingSmokePumpNumber, which runs in ToDictionary before the French
		/// sections that branch on it; when that step does not resolve it, it stays Undefined.
		/// </summary>
		FuelType m_fuelType = FuelType.Undefined;
		string m_strLoadRange = String.Empty;
		
		string m_strPipelineNominalDiameter = string.Empty;
		string m_strTestType = String.Empty;
		string m_strIdentification = String.Empty;
		string m_strReferenceGas = String.Empty;
		/// <summary>
		/// -1 means unset; a view value of exactly 2.0 stores 1, and any other value stores 0.
		/// </summary>
		int m_iPipelineCompressionConnectors = -1;
		string m_strPipelineMaterial = String.Empty;
		
		string m_strTestMedium = String.Empty;
		string m_strTesterName = String.Empty;
		
		Settings m_settings;
		/// <summary>
		/// Accepted only from a view in kilowatts, and written as NominalPower only when greater
		/// than 0.
		/// </summary>
		float m_NominalPower = -1.0F;
		/// <summary>
		/// -1 means unset; FuelHumidity is written only for values of 0 or more.
		/// </summary>
		float m_FuelHumidity = -1.0F;
		
		/// <summary>
		/// ID ushort.MaxValue marks a country not yet loaded;
		/// IsItalianTightness2ProtocolAndRequiresFuelAnyway loads it once, on first need.
		/// </summary>
		Country350_2010 m_Country;
		
		/// <summary>
		/// Set from a view, but a non-empty T324 leak rate overwrites it in ToDictionary before
		/// LeakageRate is written.
		/// </summary>
		float m_fLeakageRate = -1.0F;
		string m_strInstrumentId = string.Empty;
		string m_strInstrumentIdAdditional = string.Empty;
		/// <summary>
		/// Written through header.TryAddingFloat as qAUncertainty.
		/// </summary>
		float m_fqAUncertainty = -1.0F;
		
		
		/// <summary>
		/// Builds the unit converter from the shared settings and marks the country as not loaded,
		/// so the first Italian check queries it.
		/// </summary>
		public ExtraData(Settings settings)
		{
			m_settings = settings;
			m_conv = new UnitConverter3502010(m_settings);
			m_Country.ID = ushort.MaxValue;
		}

		#region properties
		
		/// <summary>
		/// True once SetWallheaterData has stored at least one value whose ident is not the
		/// empty-line ident.
		/// </summary>
		public bool HasAdditionalValues
		{
			get
			{
				return (m_additionalValues.Count>0);
			}
		}
		#endregion
		
		#region get explicit extra data id
		/// <summary>
		/// Each buffer begins with a TMEASEXTRAS header followed by the payload; this dispatches on
		/// the block ID, copies the payload into fields, and logs a warning for IDs it does not
		/// handle. Several IDs mean different layouts depending on the device type.
		/// </summary>
		private void AddMarshalled(IntPtr ptrHandleExtraWithTMeasExtra, int iExtraID)
		{
			// Payload pointer just past the TMEASEXTRAS header; every case except the T331
			// measuring-place case reads from here.
			IntPtr ptrHandleExtra = new IntPtr(ptrHandleExtraWithTMeasExtra.ToInt64()+Marshal.SizeOf(typeof(TMEASEXTRAS)));
			
			switch ((E_MEMEXTRAID)iExtraID)
			{
				case E_MEMEXTRAID.PARTICLE:
					m_particleExtras = (TPROTOEXTRA_PARTICLE)Marshal.PtrToStructure(new IntPtr(ptrHandleExtra.ToInt64()),typeof(TPROTOEXTRA_PARTICLE));
					break;
				case E_MEMEXTRAID.PROGRAM_INFO:
					m_measProgSettings = (TMEASPROGSETTINGS)Marshal.PtrToStructure(new IntPtr(ptrHandleExtra.ToInt64()),typeof(TMEASPROGSETTINGS));
					
					// Phases are taken only for program sub types 168 to 172 and 192, and each
					// only when it lies between 1 and 86400 s; for example a ramp-up of 300
					// becomes 300 required stabilization seconds, while 0 or 90000 keeps the
					// previous value.
					if ((m_measProgSettings.byProgSubType >= 168 && m_measProgSettings.byProgSubType <= 172) ||
					    m_measProgSettings.byProgSubType == 192)
					{
						if (m_measProgSettings.dwRampUpPhase > 0 && m_measProgSettings.dwRampUpPhase <= ONE_DAY_IN_SECONDS)
						{
							m_iStabilizationRequiredSeconds = (int)m_measProgSettings.dwRampUpPhase;
						}
						
						if (m_measProgSettings.dwTestDataPhase > 0 && m_measProgSettings.dwTestDataPhase <= ONE_DAY_IN_SECONDS)
						{
							m_timeRequiredPeriod = TimeSpan.FromSeconds(m_measProgSettings.dwTestDataPhase);
						}
					}
					// Logs the program name for every PROGRAM_INFO block, whatever the sub type.
					m_settings.Device.OnLogMessage(LogType.Information,0,"ProgSettings Name: "+m_measProgSettings.szProgName);
					
					break;
				case E_MEMEXTRAID.FLUEGAS_FUELPARAM:
					// CO2max sits at payload offset 0 and O2Ref at offset 4, read byte by byte
					// through GetFloatFromPtr.
					m_fCO2max = GetFloatFromPtr(ptrHandleExtra,0);
					m_fO2Ref = GetFloatFromPtr(ptrHandleExtra,4);
					break;
				case E_MEMEXTRAID.FLUEGAS_NOX_SURCHARGE:
					m_fNOxSurcharge = GetFloatFromPtr(ptrHandleExtra,0);
					break;
				case E_MEMEXTRAID.OTHERBOX_INFO:
					// Other-box data; ToDictionary writes BeforeAfter only when its serial number
					// is not 0.
					m_beforeAfterOtherBox = (TPROTOEXTRA_BEFOREAFTERCAT)Marshal.PtrToStructure(ptrHandleExtra,typeof(TPROTOEXTRA_BEFOREAFTERCAT));
					
					m_settings.Device.OnLogMessage(LogType.Information,0,"Before or after cat: "+(BeforeAfterCat)this.m_beforeAfterOtherBox.byBeforeAfterCat
					                     +" |other box: "+this.m_beforeAfterOtherBox.dwSerialNumber +
					                     "prot:" + this.m_beforeAfterOtherBox.protoID.dwProtNr);
					break;
				case E_MEMEXTRAID.USER_VIEWS:
					// Decodes the view array and at once applies each view to the fields.
					this.SetUserViewData(GetUserViews(ptrHandleExtra));
					break;
				case E_MEMEXTRAID.FLUEGAS_SMOKE_PUMP_NUMBER1_OR_T324:
					// This ID is interpreted only on a T324; for every other device type the block
					// is ignored without a warning.
					switch (m_settings.DeviceType)
					{
						case (DeviceType.T324) :
							m_t324extras = (TPROTOEXTRA_T324)Marshal.PtrToStructure(ptrHandleExtra,typeof(TPROTOEXTRA_T324));
							break;
					}
					
					break;
				case E_MEMEXTRAID.FRANCE_MPL_OR_EMDS_OR_LEAKVOLUME:
					// The same ID carries the old leak-volume layout on a T324 and the French
					// measuring-place data on a T331; other device types ignore it.
					switch (m_settings.DeviceType)
					{
						case (DeviceType.T324) :
							TPROTOEXTRA_LEAKVOLUME lvl = (TPROTOEXTRA_LEAKVOLUME)Marshal.PtrToStructure(ptrHandleExtra,typeof(TPROTOEXTRA_LEAKVOLUME));
							
							// Only these four text fields are copied, so ToDictionary can read one
							// struct type whichever layout arrived.
							m_leakvol.ecCounter = lvl.ecCounter;
							m_leakvol.ecFacility = lvl.ecFacility;
							m_leakvol.ecInspector = lvl.ecInspector;
							m_leakvol.ecNumber = lvl.ecNumber;
							
							// The tester name keeps only visible characters, trimmed; ToDictionary
							// writes TesterName only when this is not empty.
							m_strTesterName = Unicode.VisibleChars(m_leakvol.ecInspector).Trim();
							
							break;
							
						case (DeviceType.T331) :
							m_french_measplace_extra = (TPROTOEXTRA_FRENCH_MPL)Marshal.PtrToStructure(ptrHandleExtraWithTMeasExtra,typeof(TPROTOEXTRA_FRENCH_MPL));
							
							m_bFrenchMeasPlaceFound = true;
							
							break;
					}
					break;
				case E_MEMEXTRAID.LEAKVOLUME_NEW:
					m_leakvol = (TPROTOEXTRA_LEAKVOLUME_NEW)Marshal.PtrToStructure(ptrHandleExtra,typeof(TPROTOEXTRA_LEAKVOLUME_NEW));
					// Same tester-name rule as the older layout, applied to the newer one.
					m_strTesterName = Unicode.VisibleChars(m_leakvol.ecInspector).Trim();
					
					break;
				case E_MEMEXTRAID.FRANCE_PRT_OR_HORSEPOWER_BURNER_STRING_OR_EQUIPMENTDATA:
					// Interpreted only on a T331; other devices ignore this shared ID.
					switch (m_settings.DeviceType)
					{
						case (DeviceType.T331) :
							m_french_protocol_extra = (TPROTOEXTRA_FRENCH_PRT)Marshal.PtrToStructure(ptrHandleExtra,typeof(TPROTOEXTRA_FRENCH_PRT));
							m_bFrenchProtFound = true;
							
							break;
					}
					break;
				case E_MEMEXTRAID.DEVICE_IDENTIFY_NUMBER:
					TDEVICE_IDENTIFY_NUMBER nr = (TDEVICE_IDENTIFY_NUMBER)Marshal.PtrToStructure(ptrHandleExtra,typeof(TDEVICE_IDENTIFY_NUMBER));
					// A non-empty ident number becomes InstrumentId; the particle variant below
					// becomes InstrumentIdAdditional.
					m_strInstrumentId = nr.szDeviceIdentNumber;
					break;
				case E_MEMEXTRAID.PARTICLE_DEVICE_IDENTIFY_NUMBER:
					TDEVICE_IDENTIFY_NUMBER nrip = (TDEVICE_IDENTIFY_NUMBER)Marshal.PtrToStructure(ptrHandleExtra,typeof(TDEVICE_IDENTIFY_NUMBER));
					m_strInstrumentIdAdditional= nrip.szDeviceIdentNumber;
					break;
				// The three wallheater IDs share one layout, which SetWallheaterData walks.
				case E_MEMEXTRAID.WALLHEATER_OIL:
				case E_MEMEXTRAID.WALLHEATER_STANDARD:
				case E_MEMEXTRAID.WALLHEATER_QUALICERT:
					this.SetWallheaterData(ptrHandleExtra);
					break;
				case E_MEMEXTRAID.BIMSCHV:
					// The first Int32 of the payload is taken directly as the duration; a later
					// block or view with a non-zero duration can overwrite it, depending on ID
					// order.
					m_iDurationSec = Marshal.ReadInt32(ptrHandleExtra,0);
					break;
				case E_MEMEXTRAID.E_MEM_EXTRA_OENORM_AUSTRIA:
					m_iDurationSec = Marshal.ReadInt32(ptrHandleExtra,0);
					break;
				default:
					// Unhandled IDs only log a warning, so an unknown block never stops extraction
					// of the others.
					m_settings.Device.OnLogMessage(LogType.Warning,0,"extra data of type " +
					                              iExtraID+" not interpreted");
					return;
			}			
		}
		
		/// <summary>
		/// Payload layout is an Int32 count followed by that many TVIEWVALUE records. The count is
		/// clamped to what fits in the buffer after the count: if the space holds 10 records, a
		/// count of 50 reads 10 and a negative count reads 0, so reading never runs past the
		/// buffer.
		/// </summary>
		private static TVIEWVALUE[] GetUserViews(IntPtr ptrHandleExtra)
		{
			int iNumViews = Marshal.ReadInt32(ptrHandleExtra,0);
			long lMaxViews = (GetAvailableExtraBytes() - 4) / Marshal.SizeOf(typeof(TVIEWVALUE));
			if (iNumViews < 0)
			{
				iNumViews = 0;
			}
			else if (iNumViews > lMaxViews)
			{
				iNumViews = (int)Math.Max(0L, lMaxViews);
			}
			TVIEWVALUE [] values = new TVIEWVALUE[iNumViews];
			for (int i=0; i<iNumViews;i++)
			{
				values[i] = new TVIEWVALUE();
				// Record i starts 4 bytes past the payload start, after the count, plus i record
				// sizes.
				values[i] = (TVIEWVALUE)Marshal.PtrToStructure(new IntPtr(ptrHandleExtra.ToInt64()+4+i*Marshal.SizeOf(values[i])),typeof(TVIEWVALUE));
			}
			return values;
		}
		
		/// <summary>
		/// number of bytes of the extra data buffer that follow the extra data header
		/// </summary>
		private static long GetAvailableExtraBytes()
		{
			// The driver fills at most MAX_SIZE_OF_EXTRA_DATA bytes, and the header takes the
			// first part of that.
			return (long)Constants350.MAX_SIZE_OF_EXTRA_DATA - Marshal.SizeOf(typeof(TMEASEXTRAS));
		}
		
		/// <summary>
		/// Logs each view, then dispatches on its channel ident to fill one field. Views are
		/// processed in order, so when two views carry the same ident the later one wins. Unknown
		/// idents are only logged.
		/// </summary>
		private void SetUserViewData(TVIEWVALUE[] userViewValues)
		{
			int iIntegerReplacement;
			float fSecondsReplacement;
			TVIEWVALUE tvTimeout;
			
			foreach (TVIEWVALUE value in userViewValues)
			{
				tvTimeout = value;
				m_settings.Device.OnLogMessage(LogType.Information,0,"Ident: " + String.Format("{0:X08}",tvTimeout.tChannelInfo.dwIdent) +
				                              " (" +
				                              IdToString.GetIdent(m_settings.DeviceType,tvTimeout.tChannelInfo.dwIdent,false) +
				                              ")");
				
				m_settings.Device.OnLogMessage(LogType.Information,0,"Value: "+tvTimeout.tMeasValue.Value.fValue);
				
				// Rounds to the nearest integer for positive values, so 17.6 becomes 18; the cast
				// truncates toward zero, so -0.7 becomes 0.
				iIntegerReplacement = (int)(tvTimeout.tMeasValue.Value.fValue+0.5f);
				
				switch (tvTimeout.tChannelInfo.dwIdent)
				{
					// 18, 17 and 16 map to 0, 1 and 2; any other value leaves the field as it was,
					// -1 if never set.
					case 0x80052001:
						if (iIntegerReplacement == 18)
						{
							m_iCOLessThan = 0;
						}
						if (iIntegerReplacement == 17)
						{
							m_iCOLessThan = 1;
						}
						if (iIntegerReplacement == 16)
						{
							m_iCOLessThan = 2;
						}
						break;
					case 0x81052001:
						if (iIntegerReplacement == 18)
						{
							m_iLegalRegulation = 0;
						}
						if (iIntegerReplacement == 17)
						{
							m_iLegalRegulation = 1;
						}
						if (iIntegerReplacement == 16)
						{
							m_iLegalRegulation = 2;
						}
						break;
					case 0x82052001:
						if (iIntegerReplacement == 18)
						{
							m_iIsolation = 0;
						}
						if (iIntegerReplacement == 17)
						{
							m_iIsolation = 1;
						}
						if (iIntegerReplacement == 16)
						{
							m_iIsolation = 2;
						}
						break;
					case 0x83052001:
						if (iIntegerReplacement == 18)
						{
							m_iController = 0;
						}
						if (iIntegerReplacement == 17)
						{
							m_iController = 1;
						}
						if (iIntegerReplacement == 16)
						{
							m_iController = 2;
						}
						break;
					case 0x84052001:
						if (iIntegerReplacement == 18)
						{
							m_iCirculationOfAir = 0;
						}
						if (iIntegerReplacement == 17)
						{
							m_iCirculationOfAir = 1;
						}
						if (iIntegerReplacement == 16)
						{
							m_iCirculationOfAir = 2;
						}
						break;
					case 0x83050000:
						// The view is rendered as text through NoFloat instead of being read as a
						// number.
						m_strLoadRange = new NoFloat(tvTimeout, m_settings.DeviceType).ToString();
						break;
					case IDENT_FUEL_HUMIDITY :
						m_FuelHumidity = tvTimeout.tMeasValue.Value.fValue;
						break;
					case IDENT_NOMINAL_POWER :
						// A nominal power in any unit other than kilowatt is ignored.
						if(tvTimeout.tMeasValue.wUnit == (ushort)Einheit.KiloWatt)
						{
							m_NominalPower = tvTimeout.tMeasValue.Value.fValue;
						}
						break;
					case IDENT_HCT:
						m_fHCT = tvTimeout.tMeasValue.Value.fValue;
						// The unit is kept so ToDictionary can write HCTUnit next to the value.
						m_unitHCT = (Einheit)tvTimeout.tMeasValue.wUnit;
						break;
					case IDENT_AMBIENT_HUMIDITY:
						m_fAmbientHumidity = tvTimeout.tMeasValue.Value.fValue;
						break;
					case IDENT_AMBIENT_TEMP:
						m_fAmbientTemperature = tvTimeout.tMeasValue.Value.fValue;
						// The unit is kept for AmbientTemperatureUnit; humidity above keeps no
						// unit.
						m_unitAmbientTemperature = (Einheit)tvTimeout.tMeasValue.wUnit;
						break;
					case IDENT_PARTICLE_LIMIT:
						m_strParticleLimit = new NoFloat(tvTimeout, m_settings.DeviceType).ToString();
						break;
					// Every ident in this list stores value, unit and exponent of the check
					// pressure; the last matching view wins. The unit also goes to the
					// unit-conversion step of the T324 pressure block in ToDictionary.
					case 0x80010302:
					case 0x8001030E:
					case 0x81010302:
					case 0x8101030E:
					case 0x82010302:
					case 0x8201030E:
					case 0x8301030E:
					case 0x84010302:
					case 0x8401030E:
					case 0x85010302:
					case 0x8501030E:
					case 0x86010302:
					case 0x8601030E:
					case 0x8801030E:
					case 0x8A01030E:
					case 0x8B01030E:
					case 0x8C01030E:
					case 0x8D01030E:
					case 0x8E01030E:
					case 0x8F01030E:
					case 0x9101030E:
					case 0x9301030E:
					case 0xA0050000:
						m_fCheckPressure = tvTimeout.tMeasValue.Value.fValue;
						m_unitCheckPressure = (Einheit)tvTimeout.tMeasValue.wUnit;
						// Writes the unit name to the console only; no field changes.
						System.Console.WriteLine(IdToString.GetUnit(m_settings.DeviceType,(uint)m_unitCheckPressure));
						m_sbyCheckPressureExponent = tvTimeout.tMeasValue.byExp;
						break;
					case 0x87010C02:
						// A converted duration of 0 is ignored, keeping any duration already read
						// from a BIMSCHV or Austrian block.
						fSecondsReplacement = m_conv.GetSecondsValue(tvTimeout.tMeasValue);
						if (fSecondsReplacement != 0)
						{
							m_iDurationSec = (int)fSecondsReplacement;
						}
						break;
					case 0x84010C02:
					case 0x85010C02:
					case 0x86010C02:
					case 0x88010C02:
					case 0x8D010C02:
					case 0x8E010C02:
					case 0x8F010C02:
					case 0x93010C02:
					case 0x94010C02:
					case 0x95010C02:
					case 0x9A010C02:
					case 0x9B010C02:
					case 0x9C010C02:
					case 0x9D010C02:
					case 0x9F010C02:
					case 0xA0010C02:
					case 0xA2010C02:
					case 0xA4010C02:
						// Each of these idents sets the required period from the value converted
						// to seconds; ToDictionary writes it in milliseconds.
						m_timeRequiredPeriod = TimeSpan.FromSeconds(m_conv.GetSecondsValue(tvTimeout.tMeasValue));
						break;
					case 0x80010F02:	// pipeline volume
					case 0x80020F02:
					case 0x81010F02:
						// Only positive volumes count. Litres are stored directly, the three
						// per-length units are converted with UnitConv.UserToISO, and any other
						// unit leaves the previous volume.
						if (tvTimeout.tMeasValue.Value.fValue>0)
						{
							switch ((Einheit)tvTimeout.tMeasValue.wUnit)
							{
								case Einheit.l :
									m_fPipelineVolLitr = tvTimeout.tMeasValue.Value.fValue;
									break;
								case Einheit.l_per_m:
									m_fPipelineVolLitr = UnitConv.UserToISO(tvTimeout.tMeasValue.Value.fValue,
									                                        ElnoRex.UnitConversion.Units.Litre_Per_Meter);
									break;
								case Einheit.l_per_cm:
									m_fPipelineVolLitr = UnitConv.UserToISO(tvTimeout.tMeasValue.Value.fValue,
									                                        ElnoRex.UnitConversion.Units.Litre_Per_Centimeter);
									break;
								case Einheit.l_per_dm :
									m_fPipelineVolLitr = UnitConv.UserToISO(tvTimeout.tMeasValue.Value.fValue,
									                                        ElnoRex.UnitConversion.Units.Litre_Per_Decimetre);
									break;
							}
						}
						break;
					case IDENT_STABILIZATION_ACTUAL:
						// The converted seconds are truncated; anything below 1, for example 0.4
						// s, is stored as 1.
						m_iStabilizationActualSeconds = (int)m_conv.GetSecondsValue(tvTimeout.tMeasValue);
						if (m_iStabilizationActualSeconds < 1)
						{
							m_iStabilizationActualSeconds = 1;
						}
						break;
					case 0x80010C02:
					case 0x81010C02:
					case 0x82010C02:
					case 0x8A010C02:
					case 0x8B010C02:
					case 0x8C010C02:
					case 0x90010C02:
					case 0x92010C02:
					case 0x96010C02:
					case 0x97010C02:
					case 0x98010C02:
					case 0x99010C02:
					case 0x9E010C02:
					case 0xA1010C02:
					case 0xA3010C02:
					case 0xAE010C02:
						// Sets the required stabilization time from the value converted to
						// seconds, replacing a value taken from the program settings.
						m_iStabilizationRequiredSeconds = (int)m_conv.GetSecondsValue(tvTimeout.tMeasValue);
						break;
					case 0x91010C02:
						//ignore a value that has been delivered before the ignition
						if (m_iStabilizationRequiredSeconds == 0)
						{
							m_iStabilizationRequiredSeconds = (int)m_conv.GetSecondsValue(tvTimeout.tMeasValue);
						}
						break;
					case 0x8D050000:
						m_strTestType = new NoFloat(tvTimeout, m_settings.DeviceType).ToString();
						break;
					case 0x07020302:
					case 0x8901030E:
					case 0x9201030E:
						// Kept whole so AddPressure can later convert it into the default pressure
						// unit.
						m_PressureDiffAllowed = tvTimeout;
						break;
					case 0x87050000:
						m_connectionToPipeline.GasBubble = new NoFloat(tvTimeout, m_settings.DeviceType);
						break;
					case 0x8B050000:
					case 0x8C050000:
						m_strPipelineMaterial = new NoFloat(tvTimeout, m_settings.DeviceType).ToString();
						break;
					case 0x89050000:
					case 0x8A050000:
						m_strPipelineNominalDiameter = new NoFloat(tvTimeout, m_settings.DeviceType).ToString();
						break;
					case 0x8F050000:
						// Exactly 2.0 stores 1, any other value stores 0.
						m_iPipelineCompressionConnectors = tvTimeout.tMeasValue.Value.fValue == 2.0? 1: 0;
						break;
					case 0x01020505:
						m_fLeakageRate = tvTimeout.tMeasValue.Value.fValue;
						break;
					case 0x86050000:
						// Only the three pipe texts set a pipeline type; any other associated text
						// leaves the previous value.
						switch (new NoFloat(tvTimeout, this.m_settings.DeviceType).AssociateText)
						{
							case E_ASSOCIATE_TXT.PIPE_DISTRIBUTION :
								this.m_gasPipeType = PipelineType.Distribution;
								break;
							case E_ASSOCIATE_TXT.PIPE_SUPPLY :
								this.m_gasPipeType = PipelineType.Supply;
								break;
							case E_ASSOCIATE_TXT.PIPE_ALL :
								this.m_gasPipeType = PipelineType.DistributionAndSupply;
								break;
							default:
								break;
						}
						break;
					case 0x83010000:
						// Presence flags only; ToDictionary then reads the telltale texts from
						// m_leakvol.
						this.m_bTelltaleCount = true;
						break;
					case 0x82010000:
						this.m_bTelltaleNumber = true;
						break;
					case 0x80050000:
					case 0x81050000:
					case 0x93050000:
					case 0xA6050000:
						// All four idents feed the same serviceability mapping.
						this.SetServiceability(new NoFloat(tvTimeout, this.m_settings.DeviceType));
						break;
					case 0x8105091A:
					case 0x8304091A:
					case 0x8405091A:
						TVIEWVALUE tvtest_medium = tvTimeout;
						// For this one ident the exponent is forced to 3 before the text is built.
						// The resulting text is kept both as the test medium string and as the
						// pipeline connection's test gas.
						if (tvtest_medium.tChannelInfo.dwIdent == 0x8405091A)
							tvtest_medium.tMeasValue.byExp = (sbyte) 3;
						NoFloat nfVitalParameter1 = new NoFloat(tvtest_medium, this.m_settings.DeviceType);
						this.m_strTestMedium = nfVitalParameter1.ToString();
						this.m_connectionToPipeline.TestGas = nfVitalParameter1;
						break;
					case 0x8205091A:
					case 0x8505091A:
						NoFloat nfreference_gas = new NoFloat(tvTimeout, this.m_settings.DeviceType);
						// Written as ReferenceGas only when the text is not empty.
						this.m_strReferenceGas = nfreference_gas.ToString();
						break;
					case 0x85050000:
						// Only the three preliminary texts set a visual inspection result; others
						// leave it unchanged.
						switch (new NoFloat(tvTimeout, this.m_settings.DeviceType).AssociateText)
						{
							case E_ASSOCIATE_TXT.PRELIMINARY_NC :
								this.m_visualInspection = VisualInspection.PreliminaryNotCompliantlyMet;
								break;
							case E_ASSOCIATE_TXT.PRELIMINARY_NOT_OK :
								this.m_visualInspection = VisualInspection.PreliminaryNotMet;
								break;
							case E_ASSOCIATE_TXT.PRELIMINARY_OK :
								this.m_visualInspection = VisualInspection.PreliminaryCompliantlyMet;
								break;
							default:
								break;
						}
						break;
					case 0x80010936:
						this.m_fqAUncertainty = tvTimeout.tMeasValue.Value.fValue;
						break;
					default:
						// Unknown idents are logged by name and hex value, and text views also log
						// their text.
						this.m_settings.Device.OnLogMessage(LogType.Information,0,"Did not find this user view ident: " + IdToString.GetIdent(this.m_settings.DeviceType, tvTimeout.tChannelInfo.dwIdent, false) + 
						                                    " (0x" + tvTimeout.tChannelInfo.dwIdent.ToString("X") + ")");
						
						if (NoFloat.IsText(tvTimeout.tMeasValue))
						{
							try
							{
								this.m_settings.Device.OnLogMessage(LogType.Information,0,"Text: "+new NoFloat(tvTimeout, m_settings.DeviceType));
							}
							catch (NotImplementedException ex)
							{
								this.m_settings.Device.OnLogMessage(LogType.Information,0,ex.Message);
							}
						}
						
						break;
				}
			}
		}

		/// <summary>
		/// Maps the view's associated text to a Serviceability value, with several texts sharing
		/// one outcome; EMISSION_DUST_50 and any unlisted text leave the current value, and
		/// ToDictionary then writes Serviceability and TestPassed from it.
		/// </summary>
		private void SetServiceability(NoFloat nfServiceability)
		{
			switch ((E_ASSOCIATE_TXT)(sbyte)nfServiceability.AssociateText)
			{
				case (E_ASSOCIATE_TXT.BEFRISTET_12M):
				case (E_ASSOCIATE_TXT.POSITIV):
					m_serviceability = Serviceability.FixedTermYearly;
					break;
				case (E_ASSOCIATE_TXT.BEFRISTET_4W):
					m_serviceability = Serviceability.Repair;
					break;
				case (E_ASSOCIATE_TXT.BEFRISTET_6M):
					m_serviceability = Serviceability.FixedTerm6Months;
					break;
				case (E_ASSOCIATE_TXT.EMISSION_DUST_50):
					break;
				case (E_ASSOCIATE_TXT.MAIN_NC):
				case (E_ASSOCIATE_TXT.PRELIMINARY_NC):
					m_serviceability = Serviceability.NotOk;
					break;
				case (E_ASSOCIATE_TXT.OUTOFSERVICE):
				case (E_ASSOCIATE_TXT.PRELIMINARY_NOT_OK):
					m_serviceability = Serviceability.OutOfService;
					break;
				case (E_ASSOCIATE_TXT.PRELIMINARY_OK):
				case (E_ASSOCIATE_TXT.SERVICE_OK):
					m_serviceability = Serviceability.Ok;
					break;
				case (E_ASSOCIATE_TXT.REPAIR):
					m_serviceability = Serviceability.Repair;
					break;
			}
		}
		
				/// <summary>
				/// Payload layout is an Int32 measurement count, then for each measurement a
				/// 24-byte block whose byte 2 holds the number of views, followed by that many
				/// 16-byte views. The time is read from bytes 16 to 18 and the date from bytes 20
				/// to 23. Each view that is not an empty line is turned into value, ident, unit and
				/// precision strings and added to the four additional-value lists.
				/// </summary>
				private void SetWallheaterData(IntPtr ptrHandleExtra)
		{
			int iNumMeasurements;
			// 1. es kommen erstmal eine Anzahl the Messungen
			iNumMeasurements = Marshal.ReadInt32(ptrHandleExtra,0);

			// The count is trusted only together with the bounds checks below, which stop reading
			// before the end of the buffer.
			m_settings.Device.OnLogMessage(LogType.Debug,0,"dwNumMeasurements "+iNumMeasurements);
			
			int iOffs = 4;
			long lAvailable = GetAvailableExtraBytes();
			int iViewSize = Marshal.SizeOf(typeof(TVIEWVALUE));
			for (int j=0; j<iNumMeasurements; j++)
			{
				// Stops as soon as the next 24-byte measurement block would pass the available
				// bytes.
				if (iOffs + 24L > lAvailable)
				{
					break;
				}
				// An impossible date or time, for example a month of 0, makes the DateTime
				// constructor throw, which ends the whole extraction.
				DateTime dateTime = new DateTime(
					Marshal.ReadInt16(ptrHandleExtra,iOffs+20),
					Marshal.ReadByte(ptrHandleExtra,iOffs+22),
					Marshal.ReadByte(ptrHandleExtra,iOffs+23),
					Marshal.ReadByte(ptrHandleExtra,iOffs+16),
					Marshal.ReadByte(ptrHandleExtra,iOffs+17),
					Marshal.ReadByte(ptrHandleExtra,iOffs+18)
				);

				m_additionalTime = dateTime;

				m_settings.Device.OnLogMessage(LogType.Debug,0,"Measurement "+j+" at "+dateTime.ToString("G"));

				int iNumUserViews = Marshal.ReadByte(ptrHandleExtra, iOffs + 2);
				for(int i = 0; i < iNumUserViews; i++)
				{
					// Stops this measurement's views when the next record would pass the available
					// bytes.
					if (iOffs + 24L + 16L * i + iViewSize > lAvailable)
					{
						break;
					}
					TVIEWVALUE vs_info = (TVIEWVALUE)Marshal.PtrToStructure(new IntPtr(ptrHandleExtra.ToInt64()+iOffs+24+16*i), typeof(TVIEWVALUE));

					if(IDENT_EMPTY_LINE != vs_info.tChannelInfo.dwIdent)
					{
						String asUnit = IdToString.GetUnit(m_settings.DeviceType, vs_info.tMeasValue.wUnit);
						String asIdent = IdToString.GetIdent(m_settings.DeviceType, vs_info.tChannelInfo.dwIdent, false);
						// The value string uses the device formatting with invariant culture,
						// taking the error code and exponent into account.
						String asValue = m_settings.Device.ConvertValueToString(vs_info.tMeasValue.Value.fValue, (int)vs_info.tMeasValue.Value.dwError, vs_info.tMeasValue.byExp,NumberFormatInfo.InvariantInfo);

						m_settings.Device.OnLogMessage(LogType.Debug,0,asValue + " " + asUnit + " " + asIdent);
						
						m_additionalValues.Add(asValue);
						m_additionalIdents.Add(asIdent);
						m_additionalUnits.Add(asUnit);
						// The exponent is stored as the channel precision for AddAdditionalValues.
						m_additionalPrec.Add(vs_info.tMeasValue.byExp);
					}
				}

				// The next measurement starts after this one's block and its views; a first
				// measurement at offset 4 with 3 views puts the next at 4 + 24 + 48 = 76.
				iOffs += 24+iNumUserViews*16;
			}
		}
		
		/// <summary>
		/// converts four bytes at <ref>iOffset</ref> with Marshal.Readbyte into float. this must be done beacuase no Marshal.ReadSingle is available
		/// </summary>
		/// <param name="ptr">struct containing a float</param>
		/// <param name="iOffset">offset relative to ptr</param>
		/// <returns>float</returns>
		private float GetFloatFromPtr(IntPtr ptr, int iOffset)
		{
			byte[] abyData = new byte[4];
			for (int i=0; i<4; i++)
			{
				// The bytes are copied in memory order, and BitConverter.ToSingle reads them in
				// the byte order of the running machine.
				abyData[i] = Marshal.ReadByte(ptr+i+iOffset);
			}
			return BitConverter.ToSingle(abyData,0);
		}
		
		
		#endregion
		
		
		
		#region create ext protocol from extra data
		
		/// <summary>
		/// interprets extra data and puts it in xmlHeaderExtras-List
		/// </summary>
		/// <returns>dictionary with keys and values of extras</returns>
		public Dictionary<string,string> ToDictionary(Protocol protocol, TMEMPROT protHeader, string strSerialNumber, bool isMaritime)
		{
			// Most keys below are added with Add, so a key written twice makes the whole call
			// throw; the catch logs and rethrows.
			Dictionary <string,string> m_XmlHeaderExtras = new Dictionary<string, string>();
			
			// The header helper works on the same dictionary, passed by ref, so its TryAdding
			// calls write into the dictionary this method returns.
			XmlProtocolHeaderData350_2010 header = new XmlProtocolHeaderData350_2010(ref m_XmlHeaderExtras,m_settings.DeviceType);
			
			
			#region b
			
			// Values is written only when both the channel count and the value count are not 0.
			int iReadValuesChannelNumber = protHeader.byNumChannels;
			int iReadValuesNumber = (int)protHeader.dwNumVal;
			
			
			if (iReadValuesChannelNumber != 0 && iReadValuesNumber != 0)
			{
				m_XmlHeaderExtras.Add("Values", iReadValuesNumber.ToString());
			}
			
			#region particle
			// Particle keys are written before SerialNumber; the serial number is returned
			// unchanged.
			strSerialNumber = SetParticleExtraData(strSerialNumber, ref m_XmlHeaderExtras);
			#endregion
			
			m_XmlHeaderExtras.Add("SerialNumber",strSerialNumber);
			
			if (m_beforeAfterOtherBox.dwSerialNumber != 0)
			{
				// A byBeforeAfterCat of 2 gives Before; any other value gives After.
				if (m_beforeAfterOtherBox.byBeforeAfterCat == 2)
				{
					m_XmlHeaderExtras.Add("BeforeAfter", "Before");
				}
				else
				{
					m_XmlHeaderExtras.Add("BeforeAfter", "After");
				}
			}
			
			#region set duration for 331 and other 324 protocols
			// A positive test data rate exists only when a PROGRAM_INFO block was read.
			if (m_measProgSettings.dwTestDataRate > 0)
			{
				SetDurationIfNeeded(protHeader);
			}
			
			
			#endregion
			
			if( m_strParticleLimit != String.Empty)
			{
				// Only the first space-separated token is parsed, and only with a decimal point
				// allowed: "12.5 x" gives "12.500", while a sign or thousands separator makes
				// parsing fail and the key is left out.
				string[] strMin = m_strParticleLimit.Split(' ');
				float fMin = float.MinValue;
				if (Single.TryParse(strMin[0],NumberStyles.AllowDecimalPoint,NumberFormatInfo.InvariantInfo,out fMin))
				{
					m_XmlHeaderExtras.Add("ParticleLimit",fMin.ToString("F3",
					                                                    NumberFormatInfo.InvariantInfo));
				}
			}
			
			if(m_fAmbientHumidity!=float.MinValue)
			{
				m_XmlHeaderExtras.Add("AmbientHumidity",m_fAmbientHumidity.ToString("F1",
				                                                                    NumberFormatInfo.InvariantInfo));
			}
			if(m_fAmbientTemperature!=float.MinValue)
			{
				m_XmlHeaderExtras.Add("AmbientTemperature",m_fAmbientTemperature.ToString("F1",
				                                                                          NumberFormatInfo.InvariantInfo));
				
				m_XmlHeaderExtras.Add("AmbientTemperatureUnit",Unit.GetUnitName(m_unitAmbientTemperature));
			}
			
			
			// Cycle is written only when the header has a positive cycle.
			if (protHeader.dwCycle > 0)
			{
				m_XmlHeaderExtras.Add("Cycle",protHeader.dwCycle.ToString());
			}
			
			try
			{
				MeasTypeTranslator measTypeTranslator = new MeasTypeTranslator();
				// The sub type is cast through sbyte, the same cast used everywhere else in this
				// class.
				E_MEAS_TYPE measType = (E_MEAS_TYPE) (sbyte) protHeader.bySubProtType;
				
				// The fuel branch also runs for Italian main tests; inside it
				// TryAddingSmokePumpNumber may resolve m_fuelType, which the French sections below
				// use.
				if (measTypeTranslator.HasFuel(measType) || IsItalianTightness2ProtocolAndRequiresFuelAnyway(measType))
				{
					m_XmlHeaderExtras.Add("Fuel",m_settings.Fuel.TranslateFuel(protHeader.fuelID,isMaritime));
					
					TryAddingSmokePumpNumber(strSerialNumber, m_XmlHeaderExtras, protHeader);
					
					
					if (m_fCO2max >= 0)
					{
						m_XmlHeaderExtras.Add("CO2max",m_fCO2max.ToString("F1",NumberFormatInfo.InvariantInfo));
					}
					if (m_fO2Ref >= 0)
					{
						m_XmlHeaderExtras.Add("O2Ref",m_fO2Ref.ToString("F1",NumberFormatInfo.InvariantInfo));
					}
				}
				
				// NOxSurcharge does not depend on the fuel branch.
				if (m_fNOxSurcharge >= 0)
				{
					m_XmlHeaderExtras.Add("NOxSurcharge",m_fNOxSurcharge.ToString("F1",NumberFormatInfo.InvariantInfo));
				}
				#region stabilization
				if (m_iStabilizationActualSeconds>=0)
				{
					m_XmlHeaderExtras.Add("StabilizationTime",m_iStabilizationActualSeconds.ToString());
				}
				if (m_iStabilizationRequiredSeconds>=0)
				{
					m_XmlHeaderExtras.Add("StabilizationTimeRequired",m_iStabilizationRequiredSeconds.ToString());
				}
				#endregion
				if (m_fPipelineVolLitr >= 0)
				{
					m_XmlHeaderExtras.Add("PipelineVolumeLit",m_fPipelineVolLitr.ToString("F1",NumberFormatInfo.InvariantInfo));
				}
				if (m_iOilDerivate == 0 || m_iOilDerivate == 1)
				{
					m_XmlHeaderExtras.Add("OilDerivate",m_iOilDerivate.ToString());
				}
				// Both bounds are exclusive, so the initial -1E+05 and a value of exactly 10000
				// are left out.
				if (m_fHCT > -10000 && m_fHCT < 10000)
				{
					m_XmlHeaderExtras.Add("HCT",m_fHCT.ToString("F1",NumberFormatInfo.InvariantInfo));
					m_XmlHeaderExtras.Add("HCTUnit",IdToString.GetUnit(m_settings.DeviceType,(uint)m_unitHCT));
				}
				
				
				if (m_fCheckPressure >= 0)
				{
					// The exponent sets the decimal count, so the initial exponent -1 gives "F1".
					char[] cPrecision = ("F"+Math.Abs(m_sbyCheckPressureExponent)).ToCharArray();
					
					m_XmlHeaderExtras.Add("CheckPressure",m_fCheckPressure.ToString(new string(cPrecision),NumberFormatInfo.InvariantInfo));
					m_XmlHeaderExtras.Add("CheckPressureUnit",IdToString.GetUnit(m_settings.DeviceType,(uint)m_unitCheckPressure));
				}
				
				if (m_timeRequiredPeriod > TimeSpan.MinValue)
				{
					// Written in milliseconds, so a required period of 600 s becomes "600000".
					m_XmlHeaderExtras.Add("RequiredPeriod",m_timeRequiredPeriod.TotalMilliseconds.ToString());
				}
				
				if ((int)m_connectionToPipeline.Value != -1) //if was set
				{
					m_XmlHeaderExtras.Add("ConnectionToPipeline",((int)m_connectionToPipeline.Value).ToString());
					
					// A fallback TestMedium is written only when no test medium text came from a
					// view: an open connection with gas or test gas gives the gas text, with air
					// the air text, and closed or undefined gives none.
					if (m_strTestMedium == String.Empty)
					{
						switch ((int)m_connectionToPipeline.Value)
						{
							case (int)PipeConnection324.Closed:
							case (int)PipeConnection324.Undefined:
								break;
							case (int)PipeConnection324.Opened_gas:
							case (int)PipeConnection324.Opened_testgas:
								m_XmlHeaderExtras.Add("TestMedium",Localize.GetText(m_settings.ResourceManager,"TestMedium.Gas"));
								break;
							case (int)PipeConnection324.Opened_air:
								m_XmlHeaderExtras.Add("TestMedium",Localize.GetText(m_settings.ResourceManager,"TestMedium.Air"));
								break;
						}
					}
				}
				if (m_strReferenceGas != String.Empty)
				{
					m_XmlHeaderExtras.Add("ReferenceGas",m_strReferenceGas);
				}
				if ((int)m_visualInspection != -1)
				{
					m_XmlHeaderExtras.Add("VisualInspection",((int)this.m_visualInspection).ToString());
				}
				if ((int)m_gasPipeType != -1)
				{
					m_XmlHeaderExtras.Add("PipelineType",((int)m_gasPipeType).ToString());
				}
				
				
				
				if(m_strInstrumentId != String.Empty)
				{
					m_XmlHeaderExtras.Add("InstrumentId",m_strInstrumentId);
				}
				if(m_strInstrumentIdAdditional != String.Empty)
				{
					m_XmlHeaderExtras.Add("InstrumentIdAdditional",m_strInstrumentIdAdditional);
				}
				
				if ((int)m_serviceability != -1)
				{
					// Serviceability itself is written only for Fmo protocols, but TestPassed is
					// written for every protocol type.
					if (protocol.Type == ProtocolType.Fmo)
					{
						m_XmlHeaderExtras.Add("Serviceability",((int)this.m_serviceability).ToString());
					}
					// Ok gives TestPassed 1 and OutOfService gives 0; every other serviceability
					// writes no TestPassed.
					switch (m_serviceability)
					{
						case Serviceability.Ok:
							m_XmlHeaderExtras.Add("TestPassed","1");
							break;
						case Serviceability.OutOfService:
							m_XmlHeaderExtras.Add("TestPassed","0");
							break;
					}
				}
				
				// The pressure block runs when any of the three T324 pressures is non-empty. Its
				// default unit and exponent come from the delta pressure, unless a check-pressure
				// unit other than Obsolete was seen, in which case the check pressure's unit and
				// exponent win.
				if( !Helper2010.IsEmptyValue(m_t324extras.tStartPressure) ||
				    !Helper2010.IsEmptyValue(m_t324extras.tEndPressure)   ||
				    !Helper2010.IsEmptyValue(m_t324extras.tDeltaPressure))
				{
					TMEASVALUE defaultPressure = new TMEASVALUE();
					defaultPressure.byExp = m_t324extras.tDeltaPressure.tMeasValue.byExp;
					defaultPressure.Value = m_t324extras.tDeltaPressure.tMeasValue.Value;
					defaultPressure.wUnit = m_t324extras.tDeltaPressure.tMeasValue.wUnit;
					
					if (m_unitCheckPressure != Einheit.Obsolete)
					{
						defaultPressure.wUnit = (ushort)m_unitCheckPressure;
						defaultPressure.byExp = m_sbyCheckPressureExponent;
					}
					
					Einheit unitDefaultPressure = (Einheit)defaultPressure.wUnit;
					
					
					m_XmlHeaderExtras.Add("PressureUnit",IdToString.GetUnit(m_settings.DeviceType,(uint)unitDefaultPressure));
					
					// Each pressure is converted into the default unit when its own unit differs
					// and is formatted with the default exponent's decimals.
					AddPressure(m_t324extras.tStartPressure,defaultPressure,"Pressure1", ref m_XmlHeaderExtras);
					AddPressure(m_t324extras.tEndPressure,defaultPressure,"Pressure2", ref m_XmlHeaderExtras);
					AddPressure(m_t324extras.tDeltaPressure,defaultPressure,"PressureDiff", ref m_XmlHeaderExtras);
					
					if (!Helper2010.IsEmptyValue(m_PressureDiffAllowed))
					{
						AddPressure(m_PressureDiffAllowed,defaultPressure,"PressureDiffAllowed", ref m_XmlHeaderExtras);
					}
					
					// The precision is 10 raised to the exponent, so an exponent of -2 writes
					// "0.01".
					m_XmlHeaderExtras.Add("PressurePrecision",Math.Pow(10,defaultPressure.byExp).ToString(NumberFormatInfo.InvariantInfo));
				}
				
				if (!Helper2010.IsEmptyValue(m_t324extras.tLeakrateNorm))
				{
					m_XmlHeaderExtras.Add("LeakageRateUncorrected",
					                      m_t324extras.tLeakrateNorm.tMeasValue.Value.fValue.ToString("F1",NumberFormatInfo.InvariantInfo));
				}
				if (!Helper2010.IsEmptyValue(m_t324extras.tLeakrate))
				{
					// Overrides any leakage rate taken from a view before LeakageRate is written
					// below.
					m_fLeakageRate = m_t324extras.tLeakrate.tMeasValue.Value.fValue;
				}
				
				if (m_bTelltaleCount)
				{
					header.TryAddingText("TelltaleCount",m_leakvol.ecCounter);
				}
				// When the telltale-number view exists, ecNumber is written as TelltaleNumber;
				// otherwise a non-null ecNumber is written as Identification, reduced to visible
				// characters and trimmed.
				if (m_bTelltaleNumber)
				{
					header.TryAddingText("TelltaleNumber",m_leakvol.ecNumber);
				}
				else
				{
					if (m_leakvol.ecNumber != null)
					{
						header.TryAddingText("Identification",Unicode.VisibleChars(m_leakvol.ecNumber).Trim());
					}
				}
				
				if (m_iDurationSec != Int32.MinValue)
				{
					m_XmlHeaderExtras.Add("Duration",m_iDurationSec.ToString());
				}
				else
				{
					// Only reached when no block, view or SetDurationIfNeeded supplied a duration.
					if (IsMeasProgOnObbera300(ref protHeader))
					{
						// Duration spans the gaps between samples, so n values give n-1 cycles;
						// e.g. 61 values at a 1000 ms cycle give 60 s. IsMeasProgOnObbera300
						// ensures at least two values and a positive cycle.
						m_iDurationSec = (int)(((protHeader.dwNumVal-1) * protHeader.dwCycle)/1000);
						m_XmlHeaderExtras.Add("Duration",m_iDurationSec.ToString());
					}
				}
				
				if (m_fLeakageRate >= 0)
				{
					m_XmlHeaderExtras.Add("LeakageRate", m_fLeakageRate.ToString("F1", NumberFormatInfo.InvariantInfo));
				}
				
				
				// These five keys carry 0, 1 or 2 from the rounded view values and are left out
				// while the field is -1.
				if (m_iCOLessThan >= 0)
				{
					m_XmlHeaderExtras.Add("COLessThan",m_iCOLessThan.ToString());
				}
				if(m_iLegalRegulation >= 0)
				{
					m_XmlHeaderExtras.Add("LegalRegulation",m_iLegalRegulation.ToString());
				}
				if(m_iIsolation >= 0)
				{
					m_XmlHeaderExtras.Add("Isolation",m_iIsolation.ToString());
				}
				if (m_iController >= 0)
				{
					m_XmlHeaderExtras.Add("Controller",m_iController.ToString());
				}
				if(m_iCirculationOfAir >= 0)
				{
					m_XmlHeaderExtras.Add("CirculationOfAir",m_iCirculationOfAir.ToString());
				}
				
				if (m_iPipelineCompressionConnectors>=0)
				{
					m_XmlHeaderExtras.Add("PipelineCompressionConnectors",m_iPipelineCompressionConnectors.ToString());
				}
				
				if (m_FuelHumidity >= 0)
				{
					m_XmlHeaderExtras.Add("FuelHumidity",m_FuelHumidity.ToString("F2",NumberFormatInfo.InvariantInfo));
				}
				// The string keys below are written only when their view supplied a non-empty
				// text.
				if (m_strPipelineMaterial != String.Empty )
				{
					m_XmlHeaderExtras.Add("PipelineMaterial",m_strPipelineMaterial);
				}
				if (m_strTestType != String.Empty )
				{
					m_XmlHeaderExtras.Add("TestType",m_strTestType);
				}
				if (m_strPipelineNominalDiameter != String.Empty )
				{
					m_XmlHeaderExtras.Add("PipelineNominalDiameter",m_strPipelineNominalDiameter);
				}
				
				
				// Water load and air-tightness programs set a fixed localized TestMedium through
				// the indexer, replacing a fallback added above. Air load writes no test medium
				// text. Every other program writes the view's text, which cannot collide with the
				// fallback because that one is written only when the text is empty.
				switch ((E_MEAS_TYPE)(sbyte)protHeader.bySubProtType)
				{
					case E_MEAS_TYPE.MEAS_PROG_WATER_WATER_LOAD :
						m_XmlHeaderExtras["TestMedium"] = Localize.GetText(m_settings.ResourceManager,"TestMedium.Water");
						break;
					case E_MEAS_TYPE.MEAS_PROG_WATER_AIR_TIGHTNESS:
						m_XmlHeaderExtras["TestMedium"] = Localize.GetText(m_settings.ResourceManager,"TestMedium.AmbientAir");
						break;
					case E_MEAS_TYPE.MEAS_PROG_WATER_AIR_LOAD:
						break;
					default:
						if (m_strTestMedium != String.Empty)
						{
							m_XmlHeaderExtras.Add("TestMedium",m_strTestMedium);
						}
						break;
				}
				
				header.TryAddingFloat("qAUncertainty",m_fqAUncertainty,"F1");
				
				if (m_strTesterName != String.Empty )
				{
					m_XmlHeaderExtras.Add("TesterName",m_strTesterName);
				}
				// Fuel-dependent measuring-place fields rely on m_fuelType; if the smoke-pump step
				// did not resolve it, none of the three fuel cases applies.
				if (m_bFrenchMeasPlaceFound)
				{
					header.TryAddingText("BoilerBrand",m_french_measplace_extra.ecBoilerBrand);
					header.TryAddingText("BoilerModel",m_french_measplace_extra.ecBoilerModel);
					header.TryAddingText("BurnerBrand",m_french_measplace_extra.ecBurnerBrand);
					header.TryAddingText("BurnerModel",m_french_measplace_extra.ecBurnerModel);
					header.TryAddingText("InjectorType",m_french_measplace_extra.ecInjectorType);
					header.TryAddingText("SerialNumberBoiler",m_french_measplace_extra.ecSerialNumber);
					header.TryAddingAssociateText("BoilerModelType",(sbyte)m_french_measplace_extra.byBoilerType);
					header.TryAddingAssociatePrintText("SmokeOutletType",(sbyte)m_french_measplace_extra.bySmokeOutletType);
					header.TryAddingFloat("NominalPower",m_french_measplace_extra.fPower,"F0");
					
					switch (m_fuelType)
					{
						case FuelType.Gas :
							header.TryAddingAssociateTextsBoth("BoilerType",": ", (sbyte)m_french_measplace_extra.byAdditionalData1);
							header.TryAddingAssociateTextsBoth("NoxEmissionClass"," = ",(sbyte)m_french_measplace_extra.byAdditionalData2);
							header.TryAddingAssociateTextsBoth("NoxEmissionClassGasOther"," = ", (sbyte)m_french_measplace_extra.byAdditionalData3);
							break;
						case FuelType.Solid :
							header.TryAddingAssociatePrintText("C3H8",(sbyte)m_french_measplace_extra.byAdditionalData3);
							header.TryAddingAssociatePrintText("ParticleText",(sbyte)m_french_measplace_extra.byAdditionalData2);
							break;
						case FuelType.Oil:
							header.TryAddingAssociateTextsBoth("BoilerType",": ",(sbyte)m_french_measplace_extra.byAdditionalData1);
							header.TryAddingAssociateTextsBoth("NoxEmissionClass"," = ",(sbyte)m_french_measplace_extra.byAdditionalData2);
							break;
					}
					header.TryAddingTDate("BoilerInitiation",m_french_measplace_extra.tStartUpBoiler);
					header.TryAddingTDate("BurnerInitiation",m_french_measplace_extra.tStartUpBurner);
					header.TryAddingTDate("LastServiceHeatingSystem",m_french_measplace_extra.tLastService);
					header.TryAddingTDate("LastVisitChimneySweeper",m_french_measplace_extra.tLastChimneyVisit);
				}
				if( m_bFrenchProtFound)
				{
					header.TryAddingFloat("ActualPower",this.m_french_protocol_extra.fPower,"F1");
					header.TryAddingFloat("ReferencePower",this.m_french_protocol_extra.fPowerOptimal,"F1");
					header.TryAddingFloat("COAmb",this.m_french_protocol_extra.fCOAmb,"F0");
					header.TryAddingFloat("PressureInjection",this.m_french_protocol_extra.fInjectorPressure,"F1");
					if (this.m_fuelType == FuelType.Oil)
						header.TryAddingFloat("SmokeNumberMean",this.m_french_protocol_extra.fSmokeNumber,"F1");
					// Precision and unit from the draft value are written only when the draft
					// itself was added.
					if (header.TryAddingTMeasValue("Draft",this.m_french_protocol_extra.tDraft))
					{
						header.TryAddingText("PressurePrecision",Math.Pow(10,this.m_french_protocol_extra.tDraft.byExp).ToString(NumberFormatInfo.InvariantInfo));
						header.TryAddingText("PressureUnit",IdToString.GetUnit(m_settings.DeviceType,this.m_french_protocol_extra.tDraft.wUnit));
					}
					// Each attestation key is tested against one bit mask of dwFlags.
					header.TryAddingFlagAsBool("AttestationVentilationOK",this.m_french_protocol_extra.dwFlags,0x1);
					header.TryAddingFlagAsBool("AttestationBoilerCleaned",this.m_french_protocol_extra.dwFlags,0x2);
					header.TryAddingFlagAsBool("AttestationChimneyIsolationOK",this.m_french_protocol_extra.dwFlags,0x4);
					header.TryAddingFlagAsBool("AttestationHotWaterSettingOK",this.m_french_protocol_extra.dwFlags,0x8);
					header.TryAddingFlagAsBool("AttestationTempAndTimeOK",this.m_french_protocol_extra.dwFlags,0x10);
					header.TryAddingFlagAsBool("AttestationHeaterUseThermostates",this.m_french_protocol_extra.dwFlags,0x20);
					header.TryAddingFlagAsBool("AttestationHouseIsolationChecked",this.m_french_protocol_extra.dwFlags,0x40);
					header.TryAddingFlagAsBool("AttestationHeatingIsolationChecked",this.m_french_protocol_extra.dwFlags,0x80);
					header.TryAddingFlagAsBool("AttestationCentralControlActive",this.m_french_protocol_extra.dwFlags,0x100);
					header.TryAddingFlagAsBool("AttestationControlTerminalUsed",this.m_french_protocol_extra.dwFlags,0x200);
					header.TryAddingFlagAsBool("AttestationRoomThermostatesUsed",this.m_french_protocol_extra.dwFlags,0x400);
					header.TryAddingFlagAsBool("AttestationRoomTemperatureEqual",this.m_french_protocol_extra.dwFlags,0x800);
					header.TryAddingFlagAsBool("AttestationTubesClean",this.m_french_protocol_extra.dwFlags,0x1000);
					header.TryAddingFlagAsBool("AttestationSystemWellDimensioned",this.m_french_protocol_extra.dwFlags,0x2000);
					header.TryAddingFlagAsBool("AttestationTipCondensingBoiler",this.m_french_protocol_extra.dwFlags,0x4000);
					header.TryAddingFlagAsBool("AttestationTipBlueFlameBurner",this.m_french_protocol_extra.dwFlags,0x8000);
					header.TryAddingFlagAsBool("AttestationTipHeatPump",this.m_french_protocol_extra.dwFlags,65536u);
					header.TryAddingFlagAsBool("AttestationTipSolarThermalEnergy",this.m_french_protocol_extra.dwFlags,131072u);
					header.TryAddingFlagAsBool("AttestationTipBiomassIntegration",this.m_french_protocol_extra.dwFlags,262144u);
					header.TryAddingFlagAsBool("AttestationPilotLightOk",this.m_french_protocol_extra.dwFlags,524288u);
					header.TryAddingFlagAsBool("AttestationExtraktorOk",this.m_french_protocol_extra.dwFlags,1048576u);
					header.TryAddingFlagAsBool("AttestationConnectingPipeOk",this.m_french_protocol_extra.dwFlags,2097152u);
					header.TryAddingFlagAsBool("AttestationSafetyCheck",this.m_french_protocol_extra.dwFlags,4194304u);
					header.TryAddingFlagAsBool("AttestationFlowOk",this.m_french_protocol_extra.dwFlags,0x800000);
					header.TryAddingFlagAsBool("AttestationExhaustSystemCleaned",this.m_french_protocol_extra.dwFlags,16777216u);
					header.TryAddingFlagAsBool("AttestationBurnerCleaned",this.m_french_protocol_extra.dwFlags,0x80000);
					header.TryAddingFlagAsBool("AttestationFiltersCleaned",this.m_french_protocol_extra.dwFlags,0x100000);
					header.TryAddingFlagAsBool("AttestationHeatingCleaned",this.m_french_protocol_extra.dwFlags,0x200000);
					header.TryAddingFlagAsBool("AttestationPumpChecked",this.m_french_protocol_extra.dwFlags,0x800000);
					header.TryAddingFlagAsBool("AttestationGrateCleaned",this.m_french_protocol_extra.dwFlags,0x80000);
					header.TryAddingFlagAsBool("AttestationCompleteSystemChecked",this.m_french_protocol_extra.dwFlags,0x100000);
					header.TryAddingFlagAsBool("AttestationRegulationChecked",this.m_french_protocol_extra.dwFlags,0x200000);
					header.TryAddingFlagAsBool("AttestationConnectionDistractionChecked",this.m_french_protocol_extra.dwFlags,0x800000);
					header.TryAddingFlagAsBool("AttestationSealingOk",this.m_french_protocol_extra.dwFlags,0x1000000);
					header.TryAddingFlagAsBool("AttestationVentilationCleaned",this.m_french_protocol_extra.dwFlags,0x2000000);
					header.TryAddingFlagAsBool("AttestationSupplySystemOk",this.m_french_protocol_extra.dwFlags,0x4000000);
					header.TryAddingFlagAsBool("AttestationAshesCompletelyRemoved",this.m_french_protocol_extra.dwFlags,0x8000000);
				}
				// Runs last and only does work on a T331, where it queries the device for the
				// measuring place.
				SetSystemType(protHeader, ref m_XmlHeaderExtras);
				#endregion
				return m_XmlHeaderExtras;
			}
			catch(System.Exception ex)
			{
				// Logs the message and rethrows with the original stack, so the caller still sees
				// the failure.
				m_settings.Device.OnLogMessage(LogType.Information,0,"Exception: "+ex.Message);
				throw;
			}
		}
		
		/// <summary>
		/// adds particle extra data if available
		/// </summary>
		/// <param name="strSerialNumber"></param>
		/// <param name="xmlHeaderExtras"></param>
		/// <returns>the serial number</returns>
		private string SetParticleExtraData(string strSerialNumber, ref Dictionary<string,string> xmlHeaderExtras)
		{
			// Writes LoadRange and NominalPower when present, and the box section only when the
			// box serial number is not 0. Inside it, the probe serial is written only when not 0,
			// while firmware versions and both uncertainties are always written.
			if (m_strLoadRange != String.Empty)
			{
				xmlHeaderExtras.Add("LoadRange",m_strLoadRange);
			}
			if (m_NominalPower > (Single)0)
			{
				xmlHeaderExtras.Add("NominalPower",m_NominalPower.ToString("F0",NumberFormatInfo.InvariantInfo));
			}
			
			if (m_particleExtras.dwSerialNumber_Box != 0)
			{
				xmlHeaderExtras.Add("SerialNumberBox",m_settings.Device.FormatSerialNumber(m_particleExtras.dwSerialNumber_Box));
				
				if (m_particleExtras.dwSerialNumber_Probe != 0)
				{
					xmlHeaderExtras.Add("SerialNumberProbe",m_settings.Device.FormatSerialNumber(m_particleExtras.dwSerialNumber_Probe));
				}
				xmlHeaderExtras.Add("FirmwareVersionProbe",
				                      m_settings.Device.FormatFirmwareVersion(m_particleExtras.wFirmwareVersion_Probe));
				
				xmlHeaderExtras.Add("FirmwareVersionBox",
				                      m_settings.Device.FormatFirmwareVersion(m_particleExtras.wFirmwareVersion_Box));
				// An impossible service date, for example a month of 0, throws in the DateTime
				// constructor; the empty catch then just leaves the date key out.
				try
				{
					DateTime lastService = new DateTime(m_particleExtras.tLastServiceProbe.wYear,
					                                    m_particleExtras.tLastServiceProbe.byMonth,
					                                    m_particleExtras.tLastServiceProbe.byDay);
					xmlHeaderExtras.Add("LastServiceProbe",lastService.ToDateString());
				}
				catch
				{
				}
				try
				{
					DateTime lastService = new DateTime(m_particleExtras.tLastServiceBox.wYear,
					                                    m_particleExtras.tLastServiceBox.byMonth,
					                                    m_particleExtras.tLastServiceBox.byDay);
					xmlHeaderExtras.Add("LastServiceBox",lastService.ToDateString());
				}
				catch
				{
				}
				xmlHeaderExtras.Add("COUncertainty95",
				                      m_particleExtras.fCOUncertainty95.ToString("F1",NumberFormatInfo.InvariantInfo));
				xmlHeaderExtras.Add("MassUncertainty95",
				                      m_particleExtras.fMassUncertainty95.ToString("F1",NumberFormatInfo.InvariantInfo));
			}
			
			return strSerialNumber;
		}
		/// <summary>
		/// Converts a pressure whose unit differs from the default first to hectopascal and then
		/// into the default unit and exponent. It then writes the value with Math.Abs(exponent)
		/// decimals, so exponent -1 turns 1.27 into "1.3".
		/// </summary>
		private void AddPressure(TVIEWVALUE tvPressure, TMEASVALUE tvDefault, string strHeaderName, ref Dictionary<string, string> m_XmlHeaderExtras)
		{
			Einheit defaultUnit = (Einheit)tvDefault.wUnit;
			float fPressure = tvPressure.tMeasValue.Value.fValue;
			
			if (tvPressure.tMeasValue.wUnit != (int)defaultUnit)
			{
				float fHectoPascalValue = m_conv.GetHectoPascalValue(tvPressure.tMeasValue);
				fPressure = m_conv.GetCustomPressure(fHectoPascalValue,tvDefault).Value.fValue;
			}
			
			m_XmlHeaderExtras.Add(strHeaderName,fPressure.ToString("F"+Math.Abs(tvDefault.byExp),
			                                                       NumberFormatInfo.InvariantInfo));
		}

		/// <summary>
		/// True only on a T301 for a protocol of type 0 with a positive cycle and more than one
		/// value, whose sub type is MEAS_PROG_4PA or is accepted by Obbera300_2018.IsMeasProg.
		/// These checks keep the duration formula in ToDictionary from working with too few values
		/// or a zero cycle.
		/// </summary>
		private bool IsMeasProgOnObbera300(ref TMEMPROT protHeader)
		{
			bool bIsMeasProg = false;
			if (m_settings.DeviceType == DeviceType.T301
			    && protHeader.dwCycle > 0
			    && protHeader.dwNumVal > 1
			    && protHeader.byProtType == 0)
			{
				E_MEAS_TYPE measType = (E_MEAS_TYPE)(sbyte)protHeader.bySubProtType;
				bIsMeasProg = measType == E_MEAS_TYPE.MEAS_PROG_4PA || Obbera300_2018.IsMeasProg(measType);
			}
			return bIsMeasProg;
		}
		
		/// <summary>
		/// Only a main test can qualify. The country is loaded on the first call that reaches this
		/// point and reused afterwards; the result is true when that country is Italy.
		/// </summary>
		private bool IsItalianTightness2ProtocolAndRequiresFuelAnyway(E_MEAS_TYPE measType)
		{
			bool bRequiresFuelAnyway = false;
			
			if (measType == E_MEAS_TYPE.MEAS_PROG_MAINTEST)
			{
				if (m_Country.ID == ushort.MaxValue)
				{
					m_Country = m_settings.GetCurrentCountry();
				}
				if (m_Country.IsItaly())
				{
					bRequiresFuelAnyway = true;
				}
			}
			
			return bRequiresFuelAnyway;
			
		}
		
		/// <summary>
		/// On a T331 particle program the duration is the value count times the test data rate, so
		/// 120 values at rate 5 give 600, replacing any earlier duration. On a T324 the same
		/// product is used only when no duration is known yet and a required period was set. The
		/// uint product is cast unchecked, so a product above Int32.MaxValue turns negative.
		/// </summary>
		private void SetDurationIfNeeded(TMEMPROT protHeader)
		{
			if (m_settings.DeviceType == DeviceType.T331)
			{
				switch ((E_MEAS_TYPE)(sbyte)protHeader.bySubProtType)
				{
					case E_MEAS_TYPE.MEAS_PROG_PARTICLE:
					case E_MEAS_TYPE.MEAS_PROG_PARTICLE_TEST:
						m_iDurationSec = (int)(protHeader.dwNumVal*
						                       m_measProgSettings.dwTestDataRate);
						break;
				}
			}
			if (m_settings.DeviceType == DeviceType.T324 && m_iDurationSec == Int32.MinValue &&
			    m_timeRequiredPeriod > TimeSpan.MinValue)
			{
				m_iDurationSec = (int)(protHeader.dwNumVal*
				                       m_measProgSettings.dwTestDataRate);
			}
		}
		
		/// <summary>
		/// try adding the <c> SmokePumpNumber </c> tag to the protocol header extras
		/// only oil prots require the smoke pump number
		/// </summary>
		/// <param name="strSerialNumber"></param>
		/// <param name="xmlHeaderExtras"></param>
		/// <param name="protHeader"></param>
		private void TryAddingSmokePumpNumber(string strSerialNumber, Dictionary <string,string>	xmlHeaderExtras, TMEMPROT protHeader)
		{
			// On a T355 the CAN ID is switched to the one derived from the serial number when that
			// is not 0, and is always set back to 1 at the end. When the device can carry a smoke
			// pump number, the fuel type is resolved; a DeviceException leaves it unchanged. For
			// oil, a non-empty smoke pump number is then written.
			bool bSendModeToCan1 = false;
			
			if (m_settings.DeviceType == DeviceType.T355)
			{
				bSendModeToCan1 = true;
				int iCAnID = m_settings.GetCanIdFromSerialNumber(strSerialNumber);
				if (iCAnID != 0)
				{
					m_settings.CanID = iCAnID;
				}
			}
			
			if (m_settings.CanHaveSmokePumpNumber)
			{
				try
				{
					if (m_settings.Fuel.IsFuelAvailable(protHeader.fuelID))
					{
						m_fuelType = (FuelType)m_settings.Fuel.GetFuelDetails(0,protHeader.fuelID).FuelType;
					}
				}
				catch(DeviceException)
				{}
				if (m_fuelType == FuelType.Oil)
				{
					string strSmokePumpNumber = m_settings.SmokePumpNumber;
					if (strSmokePumpNumber.Length > 0)
					{
						xmlHeaderExtras.Add("SmokePumpNumber",strSmokePumpNumber);
					}
				}
			}
			
			if (bSendModeToCan1)
			{
				m_settings.CanID = 1;
			}
		}

		/// <summary>
		/// Only on a T331: holds the device monitor while it checks the connection and asks the
		/// driver for the measuring place of this protocol's folder and place number. It then
		/// writes the localized "SystemType.&lt;n&gt;" text when that text is not empty.
		/// </summary>
		private void SetSystemType(TMEMPROT protHeader, ref Dictionary<string,string> xmlHeaderExtras)
		{
			MEASPLACEINFO tmpPlaceInfo;
			if (m_settings.DeviceType == DeviceType.T331)
			{
				
				bool gotSemaphore = false;
				Device tmpDev=null;
				try
				{
					// The ref flag records whether the lock was really taken, so the finally block
					// exits the monitor only when it was entered.
					System.Threading.Monitor.Enter(tmpDev = m_settings.Device, ref gotSemaphore);
					m_settings.CheckConnection();
					
					tmpPlaceInfo = new MEASPLACEINFO();
					int iRet = DriverObbera350_2010.OBBERA350SPI_GetMeasPlace(
						m_settings.DeviceID,
						protHeader.stFilePosInfo.dwFolderNr,
						protHeader.stFilePosInfo.dwMeasPlaceNr,
						ref tmpPlaceInfo);
					
					Helper2010.HandleError(iRet,"GetMeasPlace", m_settings.Device);
					
					// A byte formatted with "F0" gives a plain integer, so type 3 looks up
					// "SystemType.3".
					string tmpSystemType = Localize.GetText(m_settings.ResourceManager, ("SystemType."+tmpPlaceInfo.stMeasParams.bySystemType.ToString("F0")) );
					if (tmpSystemType!=null && tmpSystemType.Length>0)
					{
						xmlHeaderExtras.Add("SystemType",tmpSystemType);
					}
					
				}
				finally
				{ if(gotSemaphore) System.Threading.Monitor.Exit(tmpDev); }
			}
		}
		
		#endregion
		
		/// <summary>
		/// puts every additional value saved in this object into an xml-protocol instance
		/// </summary>
		/// <param name="xmlProtocol"></param>
		public void AddAdditionalValues(XmlProtocol xmlProtocol)
		{
			// Adds one channel per stored value, with its ident, unit and precision, then one row
			// holding all values at the last wallheater timestamp.
			int iValuesOverTime = m_additionalValues.Count;
			
			string[] values = new string[iValuesOverTime];
			bool[] error = new bool[iValuesOverTime];
			
			for (int i=0;i<iValuesOverTime;i++)
			{
				xmlProtocol.AddChannel(
					m_additionalIdents[i],
					m_additionalUnits[i],
					m_additionalPrec[i]);
				
				values[i] = m_additionalValues[i];
				error[i] = false;
			}
			
			
			xmlProtocol.AddValues(this.m_additionalTime,values,null);
		}
		
		/// <summary>
		/// sets the hglobal (unmanaged) ptr to a specified struct data
		/// </summary>
		/// <param name="fpe"></param>
		/// <param name="iExtraID"></param>
		/// <returns></returns>
		private IntPtr GetActualExtraData(FILEPOSINFOEXTRA fpe, int iExtraID)
		{
			// The caller owns the returned buffer and must free it with Marshal.FreeHGlobal; every
			// byte is zeroed first so parts the driver does not fill read as 0.
			IntPtr ptrHandleExtra = Marshal.AllocHGlobal((int)Constants350.MAX_SIZE_OF_EXTRA_DATA);
			int iRet;
			for(iRet=0;iRet<(long)Constants350.MAX_SIZE_OF_EXTRA_DATA;iRet++)
			{
				Marshal.WriteByte(ptrHandleExtra,iRet,0);
			}
			
			fpe.dwExtraID = (uint)iExtraID;
			m_settings.Device.OnLogMessage(LogType.Information,0,"try to get extra data for ExtraID " + iExtraID);
			
			// The device is put into slave mode before each extra-data request.
			m_settings.SetDeviceMode(E_DEVICE_MODE.SLAVE);
			
			if (iExtraID == (int)E_MEMEXTRAID.LP)
			{
				// The LP block uses the driver's huge-extras call; every other ID uses the normal
				// call.
				iRet = DriverObbera350_2010.OBBERA350SPI_GetProtocolExtrasHuge(m_settings.DeviceID,fpe,ptrHandleExtra,Constants350.MAX_SIZE_OF_EXTRA_DATA);
				Helper2010.HandleError(iRet,"GetProtocolExtrasHuge",m_settings.Device,ptrHandleExtra);
			}
			else
			{
				iRet = DriverObbera350_2010.OBBERA350SPI_GetProtocolExtras(m_settings.DeviceID,fpe,ptrHandleExtra,Constants350.MAX_SIZE_OF_EXTRA_DATA);
				
				// With an analog box, a negative result gets up to two more attempts, each after
				// an IsAlive call; HandleError then judges the last result.
				if (m_settings.HasAnalogBox && iRet < 0)
				{
					m_settings.Device.IsAlive();
					iRet = DriverObbera350_2010.OBBERA350SPI_GetProtocolExtras(m_settings.DeviceID,fpe,ptrHandleExtra,Constants350.MAX_SIZE_OF_EXTRA_DATA);
					
					if (iRet < 0)
					{
						m_settings.Device.IsAlive();
						iRet = DriverObbera350_2010.OBBERA350SPI_GetProtocolExtras(
							m_settings.DeviceID,
							fpe,
							ptrHandleExtra,
							Constants350.MAX_SIZE_OF_EXTRA_DATA);
					}
				}
				
				Helper2010.HandleError(iRet,"GetProtocolExtras",m_settings.Device,ptrHandleExtra);
			}
			
			TMEASEXTRAS extraHeader = (TMEASEXTRAS)Marshal.PtrToStructure(ptrHandleExtra,typeof(TMEASEXTRAS));
			m_settings.Device.OnLogMessage(LogType.Information,0,
			                               "ExtraID " + iExtraID.ToString() + " size of extra data " + extraHeader.wItemSize.ToString());
			// The header's ID must match the requested one; a mismatch is reported through
			// ThrowError instead of interpreting the wrong layout.
			if ((long)extraHeader.dwMemId != iExtraID)
			{
				m_settings.Device.ThrowError(DeviceError.UnexpectedData_Generic,"wrong extra data id im tme: "+extraHeader.dwMemId+" (expected "+iExtraID+")");
			}
			return ptrHandleExtra;
		}

		/// <summary>
		/// get extra data for an extra id
		/// </summary>
		/// <param name="extraId">the id</param>
		/// <param name="protHeader">the protocol header</param>
		public T GetMarshalled<T>(E_MEMEXTRAID extraId, TMEMPROT protHeader) where T : struct
		{
			// Fetches one block, copies its payload after the header into a T, and frees the
			// buffer in finally, so the buffer is released even when marshalling throws.
			IntPtr extraPtr = GetExtraDataPtr(extraId, protHeader);
			try
			{
				IntPtr ptrHandleWithSize = new IntPtr(extraPtr.ToInt64() + Marshal.SizeOf(typeof(TMEASEXTRAS)));
				return (T) Marshal.PtrToStructure(ptrHandleWithSize, typeof(T));
			}
			finally
			{
				Marshal.FreeHGlobal(extraPtr);
			}
		}

		/// <summary>
		/// Asks for the protocol's ID list and fetches the first ID equal to extraId cast to sbyte.
		/// A protocol without extra data yields an empty list and ends in a not-found error.
		/// </summary>
		private IntPtr GetExtraDataPtr(E_MEMEXTRAID extraId, TMEMPROT protHeader)
		{
			FILEPOSINFOEXTRA fpe = new FILEPOSINFOEXTRA();
			fpe.stFilePosInfo = protHeader.stFilePosInfo;
			
			foreach (int iId in GetIdList(fpe.stFilePosInfo, protHeader))
			{
				if (iId == (sbyte)extraId)
				{
					m_settings.Device.OnLogMessage(LogType.Information,0,"Extra data found");
					return GetActualExtraData(fpe, iId);
				}
			}
			m_settings.Device.ThrowError(DeviceError.UnexpectedData_NotFound,"pointer to extradata with ID "+extraId+" not found");
			#region unreachable
			throw new Exception("will not be thrown, since line above already throws exception");
			#endregion
		}

		/// <summary>
		/// get user view for an ident
		/// </summary>
		/// <param name="uIdent">the ident</param>
		/// <param name="protHeader">the protocol header extra</param>
		public TVIEWVALUE GetUserView(uint uIdent, TMEMPROT protHeader)
		{
			// The buffer is freed right after decoding; the search then runs on the managed array
			// and returns the first view with the ident, or reports not found.
			IntPtr extraPtr = GetExtraDataPtr(E_MEMEXTRAID.USER_VIEWS, protHeader);
			TVIEWVALUE[] values;
			try
			{
				values = GetUserViews(extraPtr) ;
			}
			finally
			{
				Marshal.FreeHGlobal(extraPtr);
			}
			foreach (TVIEWVALUE value in values)
			{
				TVIEWVALUE vs_info = value;
				if (vs_info.tChannelInfo.dwIdent == uIdent)
				{
					return vs_info;
				}
			}
			
			m_settings.Device.ThrowError(DeviceError.UnexpectedData_NotFound,
				"user view with ID " + uIdent + " not found"
				);
			
			#region unreachable
			throw new Exception("will not be thrown, since line above already throws exception");
			#endregion
		}

		#region get ids for existing extra data
		/// <summary>
		/// get a list of all extra data ids
		/// </summary>
		/// <returns>list of extra data ids</returns>
		internal int[] GetIdList(FILEPOSINFO fpi, TMEMPROT protHeader)
		{
			// Returns an empty array when the header reports no additional protocol data, without
			// calling the driver. Otherwise it reads Int32 IDs from a 512-byte buffer after
			// setting a 5000 timeout. A count above 128, the number of Int32s that fit, is
			// clamped, so a count of 200 reads 128 IDs.
			int[] aiExtraDataIDs = {};
			if (protHeader.dwAddProtDataLength > 0)
			{
				m_settings.Device.OnLogMessage(LogType.Verbose,0,"**** interpreting extra data ****");
				IntPtr ptrIDs = Marshal.AllocHGlobal(512);
				uint uiCount = 0;
				DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID,5000);
				int iRet = DriverObbera350_2010.OBBERA350SPI_GetProtocolExtraIDList(m_settings.DeviceID, fpi, ref uiCount, ptrIDs, 512);
				
				Helper2010.HandleError(iRet,"GetProtocolExtraIDList",m_settings.Device,ptrIDs);
				
				if (uiCount > 512 / 4)
				{
					uiCount = 512 / 4;
				}
				
				aiExtraDataIDs = new int[uiCount];
				
				for (uint i=0;i<uiCount;i++)
				{
					aiExtraDataIDs[i] = Marshal.ReadInt32(ptrIDs,(int)i*4);
					m_settings.Device.OnLogMessage(LogType.Verbose,0,"extra data type : "+(E_MEMEXTRAID)(sbyte)aiExtraDataIDs[i]+" ("+aiExtraDataIDs[i]+")");
				}
				Marshal.FreeHGlobal(ptrIDs);
				
				m_settings.Device.OnLogMessage(LogType.Verbose,0,"**** end interpreting extra data ****");
			}
			else
			{
				m_settings.Device.OnLogMessage(LogType.Debug,0,"protocol has no extra data");
			}
			return aiExtraDataIDs;
		}

		/// <summary>
		/// reads and interprets all extra data of a protocol
		/// </summary>
		/// <param name="fpe"></param>
		/// <param name="protHeader"></param>
		internal void ExtractAll(FILEPOSINFOEXTRA fpe, TMEMPROT protHeader)
		{
			// Fetches, interprets and frees the blocks one after another in list order; when two
			// blocks write the same field, such as the duration, the later one wins.
			// Interpretation copies everything it needs before the buffer is freed.
			int[] aiExtraIds = GetIdList(fpe.stFilePosInfo, protHeader);

			if (aiExtraIds.Length > 0)
			{
				IntPtr ptrHandleExtra;
				foreach (int iExtraID in aiExtraIds)
				{
					ptrHandleExtra = GetActualExtraData(fpe, iExtraID);
					AddMarshalled(ptrHandleExtra,iExtraID);
					
					Marshal.FreeHGlobal(ptrHandleExtra);
				}
			}
		}
		#endregion
	}
}

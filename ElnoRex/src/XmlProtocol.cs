using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using NValidate;
using Obbera.Base;
using ElnoRex;
using System.Linq;

namespace ElnoRex
{

	/////////////////////////////////////////////////////////////////////////////

	/// <summary> Exception thrown by the generator of the instrument protocol in case of any error </summary>
	public class XmlProtocolException : XmlException
	{
		/// <summary> Contructs an exception with the text </summary>
		/// <param name="message"> Message to be added to the exception </param>
		public XmlProtocolException(string message) : base(message)
		{
		}
	} // class XmlProtocolException

	/////////////////////////////////////////////////////////////////////////////

	/// <summary> generator of the measure protocol. Use only one protocol per one measurement </summary>
	public class XmlProtocol
	{
		/// <summary> used for checking validity of name of the channel containing the timestamp </summary>
		const string END_TIME = "Endtime";
		/// <summary>
		/// Set by FinalizeString; once true, AddChannel and AddValues throw instead of writing to
		/// the closed writer.
		/// </summary>
		bool m_bIsWriterClosed;
		/// <summary>
		/// Stays true until the header (settings and channel infos) has been written by the first
		/// AddValues or by FinalizeString. While true, channels and settings may still be added.
		/// </summary>
		bool m_bAreMoreChannelsAllowed;
		/// <summary>
		/// Only true when the settings hold a "Values" entry; then the number of value rows is
		/// capped while adding and checked again when finalizing.
		/// </summary>
		bool m_bCheckValueCount;
		/// <summary>
		/// Parsed from the "Values" setting when the header is written, so a later change to that
		/// setting no longer counts.
		/// </summary>
		int m_iNumberOfExpectedValueRows;
		/// <summary>
		/// Also the running row number: the rows are written as M1, M2, ... with this counter.
		/// </summary>
		int m_iNumberOfActualValueRows;

		/// <summary> holds the protocol. only use static functions to access the string returned by \see ToXMLString() </summary>
		StringWriter m_stringWriter;

		/// <summary> helper object used for writing valid XML with a simple interface. only use static functions </summary>
		XmlTextWriter m_Writer;

		/// <summary>
		/// Order matters: the index of a channel here is its ChannelInfo number, its Ch number in
		/// every row and its position in the value arrays.
		/// </summary>
		IList<Channel> m_Channels;

		/// <summary>
		/// Every header tag and every channel tag has to be in this list, otherwise the
		/// constructor, AddSetting and SetSettingChannel reject it.
		/// </summary>
		IList<string> m_possibleSettings;

		/// <summary> submitted with the c'tor or by calls to \see AddSetting() </summary>
		IDictionary<string, string> m_actualSettings;

		/// <summary>
		/// Lists the allowed header tags, including the Unit and Precision tags added for each
		/// setting channel.
		/// </summary>
		public IEnumerable<string> PossibleHeaderStrings
		{
			get { return m_possibleSettings; }
		}

		/// <summary> Constructor. </summary>
		/// <param name="instrument">instrument which was used to measure this data. for example "Obbera 330"</param>
		/// <param name="start">timestamp when the measure recording started</param>
		/// <param name="end">timestamp when the measure recording ended</param>
		/// <param name="settings">an optional dictionary which may contain some last settings</param>
		/// <remarks>If possible also provide a list of the channels which will be recorded </remarks>
		public XmlProtocol(string instrument, DateTime start, DateTime end, IDictionary<string, string> settings)
		{
			//all possible tags for the settings. please add new ones at the end of the list!!
			m_possibleSettings = new List<string>() { "SerialNumber", "Values", "Duration", 
				"Cycle", "Fuel", "OilDerivate", "HCT", "HCTUnit", "SmokeNumber1", "SmokeNumber2", "SmokeNumber3", "SmokeNumberMean", "SmokePumpNumber",
				"StabilizationTimeRequired", "StabilizationTime", "RequiredPeriod", "VisualInspection", "CheckPressure", "CheckPressureUnit",
				"GasType", "ReferenceGas", "PipelineType", "PipelineVolume", "PipelineVolumeLit", "UserFuel", "FuelIsGas",
				"TelltaleCount", "TelltaleNumber", "COLessThan", "LegalRegulation", "Isolation", "Controller", "CirculationOfAir", "CO2max", "O2Ref", "NOxSurcharge",
				"BeforeAfter", "PipelineMaterial", "PipelineCompressionConnectors", "PipelineNominalDiameter", "Serviceability",
				"LeakageRate", "LeakageRateUncorrected", "TestPassed", "TestType", "TestMedium", "ConnectionToPipeline",
				"Pressure1", "Pressure2", "PressureDiff", "PressureDiffAllowed", "PressureUnit", "PressurePrecision", "NominalPower",
				"FuelHumidity", "LoadRange", "ParticleRaw", "FirmwareVersionProbe", "FirmwareVersionBox", "LastServiceProbe", "LastServiceBox", "SerialNumberProbe", "SerialNumberBox",
				"COUncertainty95", "MassUncertainty95", "MassUncertainty75", "qAUncertainty", "TesterName", "Identification", "FirmwareVersion", "SystemType",
				"AmbientTemperature", "AmbientTemperatureUnit", "AmbientHumidity", "ParticleLimit", "InstrumentId", "InstrumentIdAdditional", "BoilerBrand", "BoilerModel",
				"BurnerBrand", "BurnerModel", "InjectorType", "SerialNumberBoiler", "BoilerModelType","SmokeOutletType", "BoilerType", "NoxEmissionClass",
				"NoxEmissionClassGasOther", "BoilerInitiation", "BurnerInitiation", "LastServiceHeatingSystem",
				"LastVisitChimneySweeper", "ActualPower", "ReferencePower", "PressureInjection", "COAmb", "Draft", "C3H8", "ParticleText", "AttestationVentilationOK",
				"AttestationBoilerCleaned", "AttestationChimneyIsolationOK", "AttestationHotWaterSettingOK", "AttestationTempAndTimeOK", "AttestationHeaterUseThermostates", "AttestationHouseIsolationChecked",
				"AttestationHeatingIsolationChecked", "AttestationCentralControlActive", "AttestationControlTerminalUsed", "AttestationRoomThermostatesUsed", "AttestationRoomTemperatureEqual",
				"AttestationTubesClean", "AttestationSystemWellDimensioned", "AttestationTipCondensingBoiler", "AttestationTipBlueFlameBurner", "AttestationTipHeatPump", "AttestationTipSolarThermalEnergy",
				"AttestationTipBiomassIntegration", "AttestationPilotLightOk", "AttestationExtraktorOk", "AttestationConnectingPipeOk",
				"AttestationSafetyCheck", "AttestationFlowOk", "AttestationExhaustSystemCleaned", "AttestationBurnerCleaned", "AttestationFiltersCleaned",
				"AttestationHeatingCleaned", "AttestationPumpChecked", "AttestationGrateCleaned", "AttestationCompleteSystemChecked", "AttestationRegulationChecked", "AttestationConnectionDistractionChecked",
				"AttestationSealingOk", "AttestationVentilationCleaned", "AttestationSupplySystemOk", "AttestationAshesCompletelyRemoved"};

			// Each call allows three tags, e.g. "CO", "COUnit" and "COPrecision", so a mapped
			// channel can copy its value, unit and precision into the header.
			AddSettingChannelTags("AT");
			AddSettingChannelTags("CO");
			AddSettingChannelTags("NOX");
			AddSettingChannelTags("CO2meas");
			AddSettingChannelTags("O2meas");
			AddSettingChannelTags("Pressure1");
			AddSettingChannelTags("Pressure2");
			AddSettingChannelTags("PressureDiff");

			// Null settings give an empty dictionary, so AddSetting and the later lookups can rely
			// on a non-null dictionary.
			if(settings != null)
			{
				foreach(string key in settings.Keys)
				{
					// Every key is checked before the dictionary is taken over, so an unknown tag
					// fails here and not while writing.
					NValidate.Framework.Demand.That(m_possibleSettings.Contains(key), "Measure protocol header setting is allowed (" + key + ")").IsTrue();
				}
				// The caller's dictionary is kept, not copied: AddSetting and AddValuesMean write
				// into it.
				m_actualSettings = settings;
			}
			else
			{
				m_actualSettings = new Dictionary<string, string>(0);
			}
			m_Channels = new List<Channel>();
			m_bAreMoreChannelsAllowed = true;
			m_stringWriter = new StringWriter();
			m_bIsWriterClosed = false;
			m_Writer = new XmlTextWriter(m_stringWriter);
			m_Writer.Formatting = Formatting.Indented;
			// The root element stays open until FinalizeString; the settings and channel infos are
			// written only later, once the channel list is fixed.
			m_Writer.WriteStartDocument();
			m_Writer.WriteStartElement("MeasProtocol");
			m_Writer.WriteElementString("Instrument", instrument);
			m_Writer.WriteElementString("StartTime", DateConverter.ToDateString(start));
			m_Writer.WriteElementString("EndTime", DateConverter.ToDateString(end));
		}


		/// <summary> \internal </summary>
		private void WriteSettings()
		{
			if(m_actualSettings != null)
			{
				foreach(string key in m_actualSettings.Keys)
				{
					m_Writer.WriteElementString(key, m_actualSettings[key]);
				}
			}
			// Reset on every header write; the row check only applies when a "Values" setting is
			// present.
			m_bCheckValueCount = false;
			if(m_actualSettings != null && m_actualSettings.Keys.Contains("Values"))
			{
				m_iNumberOfActualValueRows = 0;
				// Throws if the "Values" setting is not an integer. Its value at this moment
				// becomes the expected row count, including any increases made by AddValuesMean
				// before the first row.
				m_iNumberOfExpectedValueRows = int.Parse(m_actualSettings["Values"]);
				m_bCheckValueCount = true;
			}
		} // WriteSettings()

		/// <summary> This function will add a new channel, <b>without</b> adding any values. 
		///  it can be called any number of times before adding values </summary>
		/// <param name="name">the name of the channel</param>
		/// <param name="unit">the unit of the value</param>
		/// <param name="exponent">the exponent of these values. 
		/// ie 0 for full values; -1 for decimal; -2 for centigral etc. This value also defines the format of the value!
		///  see <a href="http://msdn.microsoft.com/en-us/library/dwhawy9k(VS.80).aspx">msdn</a></param>
		/// <remarks> all additional features of ZIV2013 are not supported here! </remarks>
		public void AddChannel(string name, string unit, int exponent)
		{
			// NaN leaves out AverageCalculated and 0 leaves out ViewIdentObbera330 in the
			// header, so this overload writes only name, unit and precision.
			AddChannel(name, string.Empty, unit, string.Empty, exponent, 0, string.Empty, Single.NaN);
		}

		/// <summary> This function will add a new channel, <b>without</b> adding any values. 
		///  it can be called any number of times before adding values </summary>
		/// <param name="name">the name of the channel</param>
		/// <param name="nameZIV">optionally needed for the zero in zero out feature. if the value maco is in NO, then the ZIV name is NO. the miyni O2 value has to be called O2_REF</param>
		/// <param name="unit">the unit of the value</param>
		/// <param name="unitNameZIV">optionally needed for the zero in zero out feature. if the value maco is in %, then the ZIV unit is $. if the value maco is ppm, then the ZIV unit is PER</param>
		/// <param name="exponent">the exponent of these values. 
		/// ie 0 for full values; -1 for decimal; -2 for centigral etc. This value also defines the format of the value!
		///  see <a href="http://msdn.microsoft.com/en-us/library/dwhawy9k(VS.80).aspx">msdn</a></param>
		/// <param name="iViewIdentObbera330">DGS identifier of the measure value</param>
		/// <param name="strAverage">DGS identifier of the average value</param>
		public void AddChannel(string name, string nameZIV, string unit, string unitNameZIV, int exponent, uint iViewIdentObbera330, string strAverage, float fAverageCalculated)
		{
			// An empty name is rejected because SetSettingChannel and AddValuesMean find channels
			// by name.
			NValidate.Framework.Demand.That(name, "name").IsNotNullOrEmpty();
			if(m_bIsWriterClosed == false)
			{
				if(m_bAreMoreChannelsAllowed == true)
				{
					Channel channel = new Channel();
					channel.Name = name;
					channel.NameZIV2013 = nameZIV;
					channel.Unit = unit;
					channel.UnitZIV2013 = unitNameZIV;
					channel.Exponent = exponent;
					channel.Format = "F0"; // full values
					channel.ViewIdentObbera330 = iViewIdentObbera330;
					channel.Average = strAverage;

					// The precision is written as 10^exponent, e.g. exponent -2 gives "0.01" and
					// exponent 1 gives "10".
					double denominator = Math.Pow(10, exponent);
					// A negative exponent sets the number of decimals, e.g. -2 gives "F2". Zero or
					// a positive exponent keeps "F0", so no decimals are written.
					if(exponent < 0)
					{
						channel.Format = "F" + Math.Abs(exponent);
					}
					channel.AverageCalculated = fAverageCalculated;
					// Invariant culture, so the header always uses a '.' no matter what language
					// Windows is set to.
					channel.Precision = denominator.ToString(CultureInfo.InvariantCulture);

					// remember the chanel
					m_Channels.Add(channel);

				}
				else
				{
					throw new XmlProtocolException("no more channels allowed, since adding values has already started");
				}
			}
			else
			{
				throw new XmlProtocolException("writer was already closed");
			}
		} // AddChannel()

		/// <summary> internal function</summary>
		private void WriteHeaderData()
		{
			// The settings come before the channel count and the channel infos, so all settings
			// have to be known before the first row is written.
			WriteSettings();

			m_Writer.WriteElementString("Channels", m_Channels.Count.ToString());
			for(int i = 0; i < m_Channels.Count; i++)
			{
				Channel channel = m_Channels[i];
				// The channel number starts at 1 and matches the Ch element number of the same
				// channel in each value row.
				m_Writer.WriteStartElement("ChannelInfo" + (i + 1));
				m_Writer.WriteElementString("Name", channel.Name);
				// The optional elements below are only written when set, so channels added without
				// the extra details have just Name, Unit and Precision.
				if(!string.IsNullOrEmpty(channel.NameZIV2013))
				{
					m_Writer.WriteElementString("Name_ZIV", channel.NameZIV2013);
				}

				m_Writer.WriteElementString("Unit", channel.Unit);
				if(!string.IsNullOrEmpty(channel.UnitZIV2013))
				{
					m_Writer.WriteElementString("Unit_ZIV", channel.UnitZIV2013);
				}

				m_Writer.WriteElementString("Precision", channel.Precision);
				if(!float.IsNaN(channel.AverageCalculated))
				{
					// The calculated average uses the channel's own format, e.g. 3.14159 with
					// exponent -2 gives "3.14".
					m_Writer.WriteElementString("AverageCalculated", channel.AverageCalculated.ToString(channel.Format, CultureInfo.InvariantCulture));
				}
				if(channel.ViewIdentObbera330 > 0)
				{
					m_Writer.WriteElementString("ViewIdentObbera330", channel.ViewIdentObbera330.ToString());
				}
				if(!string.IsNullOrEmpty(channel.Average))
				{
					m_Writer.WriteElementString("Average", channel.Average);
				}
				m_Writer.WriteEndElement();
			}

			// From here on AddChannel and AddSetting throw and AddValues no longer writes the
			// header again.
			m_bAreMoreChannelsAllowed = false;
		} //WriteHeaderData()


		/// <summary> Add timestamp with a set of values - i.e. each value in values needs to correspond to a channel added earlier </summary>
		/// <param name="timestamp">DateTime of measurement</param>
		/// <param name="fValues">float array with values in the same order as channels added with <see cref="AddChannel"/></param>
		public void AddValues(DateTime timestamp, float[] fValues, bool[] bAreDiluted)
		{
			// Throws when the array length does not match the channel count, so every value has a
			// channel format.
			NValidate.Framework.Demand.That(fValues.Length, "amount of values").IsEqualTo(m_Channels.Count);
			string[] values = new string[fValues.Length];
			for(int i = 0; i < fValues.Length; i++)
			{
				// Each value is formatted with its channel's format; NaN gives the invariant "NaN"
				// string.
				values[i] = fValues[i].ToString(m_Channels[i].Format, CultureInfo.InvariantCulture);
			}

			AddValues(timestamp, values, bAreDiluted);
		}

		/// <summary> Add timestamp with a set of values - i.e. each value in values needs to correspond to a channel added earlier </summary>
		/// <param name="timestamp">DateTime of measurement</param>
		/// <param name="values">string array with values in the same order as channels added with <see cref="AddChannel"/></param>
		/// <remarks> all additional features of ZIV2013 are not supported here! </remarks>
		public void AddValues(DateTime timestamp, string[] values, bool[] bAreDiluted)
		{
			// Values and channels are matched by position, so the lengths must be equal.
			NValidate.Framework.Demand.That(values.Length, "amount of values").IsEqualTo(m_Channels.Count);
			bool bCheckDilution = false;
			// With null dilution flags no Diluted attribute is ever written.
			if(bAreDiluted != null)
			{
				NValidate.Framework.Demand.That(bAreDiluted.Length, "length of bAreDiluted").IsEqualTo(m_Channels.Count);
				bCheckDilution = true;
			}

			if(m_bIsWriterClosed == false)
			{
				// Only true for the first row: it writes the header first, after copying the
				// values of mapped channels into the settings.
				if(m_bAreMoreChannelsAllowed == true) // header data needs to be written before any values are added!
				{
					for(int i = 0; i < values.Length; i++)
					{
						float fParsed;
						// Only a mapped channel whose value parses as a float goes into the
						// header, so "-" or "#" values are skipped. The unit and precision tags
						// are added together with the value.
						if(!string.IsNullOrEmpty(m_Channels[i].Tag) && float.TryParse(values[i], out fParsed))
						{
							// AddSetting throws if the tag is already present, e.g. when it was
							// passed to the constructor.
							AddSetting(m_Channels[i].Tag, values[i]);
							AddSetting(m_Channels[i].Tag + "Precision", m_Channels[i].Precision);
							AddSetting(m_Channels[i].Tag + "Unit", m_Channels[i].Unit);
						}
					}
					WriteHeaderData();			
				}

				// With a "Values" setting, one row more than announced throws instead of being
				// written.
				if(m_bCheckValueCount == false || (m_iNumberOfActualValueRows + 1) <= m_iNumberOfExpectedValueRows)
				{
					m_iNumberOfActualValueRows++;
					m_Writer.WriteStartElement("M" + m_iNumberOfActualValueRows); // Measure
					m_Writer.WriteElementString("Time", DateConverter.ToDateString(timestamp));
					for(int i = 0; i < values.Length; i++)
					{
						m_Writer.WriteStartElement("Ch" + (i + 1)); // channel number
						// A placeholder "-" is never marked as diluted.
						if(bCheckDilution && bAreDiluted[i] == true && values[i] != "-") // use "-" instead of "NaN"
						{
							m_Writer.WriteAttributeString("Diluted", "1");
						}
						m_Writer.WriteString(values[i]);
						m_Writer.WriteEndElement();
					}
					m_Writer.WriteEndElement();
				}
				else
				{
					throw new XmlProtocolException("no value rows left to add. expected: " + m_iNumberOfExpectedValueRows + " actual: " + m_iNumberOfActualValueRows);
				}
			}
			else
			{
				throw new XmlProtocolException("writer was already closed");
			}
		} // AddValues()

		/// <summary> Finalizes protocol and gets protocol as string </summary>
		/// <returns> protocol XML string </returns>
		public string FinalizeString()
		{
			// Without any rows the header has not been written yet. Writing it here still produces
			// the settings and channel infos.
			if(m_bAreMoreChannelsAllowed)//may occur in the case of only logging (for example with an analog instrument)
			{
				WriteHeaderData();
			}

			// With a "Values" setting, missing rows make finalizing fail and the writer stays
			// open.
			if(m_bCheckValueCount && m_iNumberOfExpectedValueRows != m_iNumberOfActualValueRows)
			{
				throw new XmlProtocolException("not all value rows were added. expected: " + m_iNumberOfExpectedValueRows + " actual: " + m_iNumberOfActualValueRows);
			}
			m_Writer.WriteEndDocument();
			m_Writer.Close();
			m_bIsWriterClosed = true;
			string strProtocolXML = m_stringWriter.ToString();
			m_stringWriter.Close();
			// The header can only be patched after the whole text exists, because it needs the
			// values of the last row.
			return UpdateLastValuesInHeader(strProtocolXML);
		} // FinalizeString()

		/// <summary>
		/// For channels mapped with ValuePositionForSettings.Last, the header holds the value from
		/// the first row, and this replaces it with the text of that channel's Ch element in the
		/// last row.
		/// </summary>
		string UpdateLastValuesInHeader(string strProtocolXML)
		{
			int i = 1;
			foreach(Channel channel in m_Channels)
			{
				if(channel.TagValuePosition == ValuePositionForSettings.Last && m_actualSettings.ContainsKey(channel.Tag))
				{
					string strTag = "<" + channel.Tag + ">" + m_actualSettings[channel.Tag] + "</" + channel.Tag + ">";
					// Searching from the end finds that channel in the last row; the name ends in ">"
					// or, with a Diluted attribute, in a blank, so "<Ch1" does not match "<Ch10".
					string strTagBegin = "<Ch" + i;
					int iTagBegin = Math.Max(strProtocolXML.LastIndexOf(strTagBegin + ">"), strProtocolXML.LastIndexOf(strTagBegin + " "));
					int iValueBegin = strProtocolXML.IndexOf(">", iTagBegin) + 1;
					int iValueEnd = strProtocolXML.IndexOf("</", iValueBegin);
					string strValueLast = strProtocolXML.Substring(iValueBegin, iValueEnd - iValueBegin);
					string strTagAltered = "<" + channel.Tag + ">" + strValueLast + "</" + channel.Tag + ">";
					// Replace changes every identical tag and value in the text, not only the
					// header entry.
					strProtocolXML = strProtocolXML.Replace(strTag, strTagAltered);
				}
				i++;
			}
			return strProtocolXML;
		}

		/// <summary> Adds additional information to the protocol which was not known at the time of the instantiation </summary>
		/// <param name="key">identifier of the setting. for example "AT"</param>
		/// <param name="value">value of the setting. for example "21.5"</param>
		public void AddSetting(string key, string value)
		{
			// A key may only be added once and only while the header is still open, so a repeated
			// or late setting throws.
			NValidate.Framework.Demand.That(m_possibleSettings.Contains(key), "Measure protocol header setting is allowed (" + key + ")").IsTrue();
			NValidate.Framework.Demand.That(m_actualSettings.ContainsKey(key), "Key  already present: " + key).IsFalse();
			if(m_bAreMoreChannelsAllowed == false)
			{
				throw new XmlProtocolException("tried to add setting after adding of values started");
			}
			m_actualSettings.Add(key, value);
		}

		/// <summary> this method only work together with AddChannelsMeanValue() </summary>.
		/// <param name="end">end timestamp of the Mean</param>
		/// <param name="iNumber">the number of values used to calculate the mean</param>
		/// <param name="values">the values which are not used to calculate the mean</param>
		public void AddValuesMean(DateTime start, DateTime end, int iNumber, string[] values, bool[] diluted)
		{
			NValidate.Framework.Demand.That(iNumber, "iNumber").IsGreaterThanOrEqualTo(0);
			// Requires AddChannelsMeanValue to have been called before any other channel, so that
			// the end time and the number are the first two columns. If no channel exists at all,
			// indexing the list throws.
			if(m_Channels[0].Name != END_TIME)
			{
				throw new XmlProtocolException("was called without calling AddChannelsMean before");
			}
			// Each mean row without values raises the expected row count by one. This only counts
			// before the first row, because the header reads "Values" once.
			if(iNumber == 0 && m_actualSettings.ContainsKey("Values"))
			{
				m_actualSettings["Values"] = (int.Parse(m_actualSettings["Values"]) + 1).ToString();
			}
			// The values move to the back by two places, leaving the first two for the end time
			// and the number. The given arrays have to be two shorter than the channel count.
			string[] copy = values.CopyFromOffsetToLarger<string>(2);
			bool[] dilutedCopy = diluted.CopyFromOffsetToLarger<bool>(2);
			copy[0] = DateConverter.ToDateString(end);
			copy[1] = iNumber.ToString();
			if(iNumber == 0)
			{
				// "#" is written instead of 0, so no number shows up and the value does not parse
				// as a float for the header.
				copy[1] = "#";
			}
			dilutedCopy[0] = false;
			dilutedCopy[1] = false;
			AddValues(start, copy, dilutedCopy);
		}

		/// <summary> you have to call this function in order to generate the mean. adds corresponding channels for the timestamp, which the mean refers to,
		/// and the number of values used to calculate the mean</summary>.
		public void AddChannelsMeanValue()
		{
			// This has to be the first channel added, because AddValuesMean checks channel 0 by
			// this name.
			AddChannel(END_TIME, string.Empty, 0);
			AddChannel("Number", string.Empty, 0);
		}

		/// <summary> Maps a SettingChannel with one of the Channels added at the beginning</summary>
		/// <param name="strIdent">The ID of the mapped channel, for example "2" </param>
		/// <param name="strTagName">The tag, corresponding to the ID of the channel in the protocol</param>
		/// <param name="position">Specifies whether the setting is the first or last inserted into the protocol. This is needed, because of a Bug in ZIV2013</param>
		public void SetSettingChannel(string strIdent, string strTagName, ValuePositionForSettings position)
		{
			// Finds the first channel with this exact name. It must be called after AddChannel and
			// before the first AddValues, because the header copy happens then.
			NValidate.Framework.Demand.That(strIdent, "strIdent").IsNotNullOrEmpty();
			NValidate.Framework.Demand.That(strTagName, "strTagName").IsNotNullOrEmpty();
			NValidate.Framework.Demand.That(m_possibleSettings.Contains(strTagName), "Measure protocol header tag is allowed (" + strTagName + ")").IsTrue();
			bool bFound = false;
			for(int i = 0; i < m_Channels.Count; i++)
			{
				if(m_Channels[i].Name == strIdent)
				{
					m_Channels[i].Tag = strTagName;
					m_Channels[i].TagValuePosition = position;
					bFound = true;
					break;
				}
			}
			if(!bFound)
			{
				throw new XmlProtocolException("Channel was not found. Add channel, before setting it");
			}
		}

		/// <summary>
		/// A tag such as "Pressure1" is already in the base list; adding it again creates
		/// duplicates that Contains simply ignores.
		/// </summary>
		private void AddSettingChannelTags(string strTag)
		{
			m_possibleSettings.Add(strTag);
			m_possibleSettings.Add(strTag + "Unit");
			m_possibleSettings.Add(strTag + "Precision");
		}

	}  // class XmlProtocol
	/// <summary>
	/// Data for one protocol column, used in the header and in every row.
	/// </summary>
	internal class Channel
	{
		public string Name;
		public string NameZIV2013;
		public string Unit;
		public string UnitZIV2013;
		public int Exponent;
		public string Format;
		public string Precision;
		public uint ViewIdentObbera330;
		public string Average;
		public float AverageCalculated;

		/// <summary>
		/// Zuordnung der SettingChannel zu den aktuellen Kanal, Tag ist als xml-Tag zu interpretieren und
		/// darf aus praktischen gründen nur vom Typ string sein, da der Kanal auch grösser eins sein kann
		/// </summary>
		public string Tag;
		/// <summary>
		/// Decides whether the header shows the first-row value or, patched when finalizing, the
		/// last-row value.
		/// </summary>
		public ValuePositionForSettings TagValuePosition;
	} // class Channel

	/// <summary>
	/// Collects optional header tags in the caller's dictionary; empty values are skipped.
	/// </summary>
	public class XmlProtocolHeaderData
	{
		/// <summary> Dictionary for the adding more specific header informations</summary>
		private Dictionary<string, string> xmlHeaderExtras;

		public Dictionary<string, string> Dictionary
		{
			get { return xmlHeaderExtras; }
		}

		/// <summary> Constructor. </summary>
		/// <param name="headerExtras">List of possible string for the header</param>
		public XmlProtocolHeaderData(ref Dictionary<string, string> headerExtras)
		{
			// The dictionary is kept by reference, so the caller sees every value added later.
			this.InitList(headerExtras);
		}

		/// <summary> Initialize the list. </summary>
		/// <param name="headerExtras">List of possible string for the header</param>
		protected void InitList(Dictionary<string, string> headerExtras)
		{
			NValidate.Framework.Demand.That(headerExtras, "headerExtras").IsNotNull();

			// Set the dictionary for the Xml-Header
			this.xmlHeaderExtras = headerExtras;
		}

		/// <summary>
		/// Try to add the text in the dictionary
		/// </summary>
		/// <param name="strTagName"></param>
		/// <param name="strValue"></param>
		/// <returns>True, if the text was added. False, if the text was not added.</returns>
		/// 
		public bool TryAddingText(string strTagName, string strValue)
		{
			// Check
			NValidate.Framework.Demand.That(strTagName, "strTagName").IsNotNullOrEmpty();

			// Add the value, if there is no empty value
			if(!string.IsNullOrEmpty(strValue))
			{
				// Dictionary.Add throws for a key already present, so each tag can only be added
				// once.
				this.xmlHeaderExtras.Add(strTagName, strValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Try to add the float with the format in the dictionary
		/// </summary>
		/// <param name="strTagName"></param>
		/// <param name="fValue"></param>
		/// <param name="strFormat"></param>
		/// <returns>True, if the value was added. False, if the value was not added.</returns>
		/// 
		public bool TryAddingFloat(string strTagName, float fValue, string strFormat)
		{
			// Check
			NValidate.Framework.Demand.That(strFormat, "strFormat").IsNotNullOrEmpty();
			// Only fixed-point formats such as "F2" are accepted; "F" alone fails the check after
			// the 'F' is removed.
			NValidate.Framework.Demand.That(strFormat[0], "first character of strFormat").IsEqualTo('F');
			int iPrecision;
			NValidate.Framework.Demand.That(int.TryParse(strFormat.Replace("F", ""), out iPrecision), "strFormat contains only numbers after F").IsTrue();

			bool bReturn;
			// Add the value, if the value has a number
			// Add the value, if the value is not the minimum (because the value will be empty). The value should be the standard case.
			if(!Single.IsNaN(fValue) && fValue != Single.MinValue)
			{
				try
				{
					// Invariant culture gives a '.' separator. An exception here, such as a
					// duplicate key, becomes a false result instead.
					bReturn = this.TryAddingText(strTagName, fValue.ToString(strFormat, System.Globalization.NumberFormatInfo.InvariantInfo));
				}
				catch
				{
					bReturn = false;
				}

				return bReturn;
			}

			return false;
		}

		/// <summary>
		/// Try to add a 0 or a 1 into the list.
		/// </summary>
		/// <param name="strTagName"></param>
		/// <param name="dwFlags"></param>
		/// <param name="dwTheFlag"></param>
		/// <returns>True, if the value was added. False, if the value was not added.</returns>
		/// 
		public bool TryAddingFlagAsBool(string strTagName, uint dwFlags, uint dwTheFlag)
		{
			// An empty string is never passed, so this always adds "1" or "0", or throws for a
			// repeated tag.
			return this.TryAddingText(strTagName, dwFlags.IsFlagSet(dwTheFlag) ? "1" : "0");
		}
	} // class XmlProtocolHeaderData
} // namespace ElnoRex

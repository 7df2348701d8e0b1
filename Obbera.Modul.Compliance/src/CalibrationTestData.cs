/*
 * Holds the data of one calibration test: calibration gases and measured values for O2, CO, NO and
 * NO2 in a zero, a span and an interference test, plus a measurement table and two settings
 * objects built from XML in the constructor. ToXml writes the gases, the measured values and every
 * table row into one MeasProtocol XML document. FromXml reads the header, gas and measured-value
 * elements of such a document back, and replaces the table with an empty one. Gas objects are
 * created lazily by CreateEmptyCalibrationGas, which both the name setters and the reader call, so
 * assigning a name or any gas field fills that slot.
 */
using System;
using System.Data;
using System.Linq;
using Obbera.Modul.Compliance;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using DB = DalmeRex;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// Each of the twelve gas slots (three tests times four components) is either null or a gas
	/// object. ToXml writes only the non-null slots, so which slots exist decides which gas
	/// elements appear in the output.
	/// </summary>
	class CalibrationTestData
	{
		/// <summary>
		/// Never null once the constructor has run: either deserialized from the given XML or a
		/// default instance.
		/// </summary>
		CalibrationSettings _calibrationSettings;
		/// <summary>
		/// Created once in the constructor; FromXml replaces its Data table but keeps the object
		/// itself.
		/// </summary>
		MeasureData _measureData;
		/// <summary>
		/// Like _calibrationSettings, never null after construction, and exposed read-only through
		/// MeasurementSettings.
		/// </summary>
		MeasurementSettings _meaurementSettings;

		#region Konstruktoren
		public CalibrationTestData(TestMethod methode, string calibrationSettingXml, string measurementSettingXml)
		{
			// Both flags start true and are cleared below only when the matching settings object
			// had to be created as a default. True therefore means the object came from the
			// supplied XML.
			IsCalibrationSettingsFromConfig = true;
			IsMeasurementSettingsFromConfig = true;
			// Assigning through the name setters creates a gas object for each zero and span slot.
			// After construction these eight slots are non-null with an empty name, so ToXml
			// writes elements for all of them; the four interference slots stay null.
			ZeroTestCalibrationGasNameO2 = string.Empty;
			ZeroTestCalibrationGasNameCO = string.Empty;
			ZeroTestCalibrationGasNameNO = string.Empty;
			ZeroTestCalibrationGasNameNO2 = string.Empty;
			SpanTestCalibrationGasNameO2 = string.Empty;
			SpanTestCalibrationGasNameCO = string.Empty;
			SpanTestCalibrationGasNameNO = string.Empty;
			SpanTestCalibrationGasNameNO2 = string.Empty;
			_calibrationSettings = null;
			_meaurementSettings = null;
			if (!string.IsNullOrWhiteSpace(calibrationSettingXml))
			{
				// A null result from DeserializeXml is handled by the fallback below; an exception
				// from it is not caught here and leaves the constructor.
				_calibrationSettings = CalibrationSettings.DeserializeXml(calibrationSettingXml);
			}
			// Reached both when the XML string was null, empty or whitespace and when
			// deserialization returned null.
			if (_calibrationSettings == null)
			{
				_calibrationSettings = new CalibrationSettings();
				IsCalibrationSettingsFromConfig = false;
			}

			// A fresh MeasureData per instance; ToXml and FromXml both work on its Data table,
			// StartTime and StopTime.
			_measureData = new MeasureData();

			if (!string.IsNullOrWhiteSpace(measurementSettingXml))
			{
				_meaurementSettings = MeasurementSettings.DeserializeXml(measurementSettingXml);
			}
			if (_meaurementSettings == null)
			{
				_meaurementSettings = new MeasurementSettings();
				IsMeasurementSettingsFromConfig = false;
			}

			
			// Called only after both fallbacks, so neither call can run on a null settings object.
			_calibrationSettings.SetAllKeys();
			_meaurementSettings.InitializeKeyMinMax();
		}


		/// <summary>
		/// No setter exists and the field is assigned only in the constructor, so the same settings
		/// object is returned for the lifetime of this instance.
		/// </summary>
		public MeasurementSettings MeasurementSettings
		{
			get { return _meaurementSettings; }
		}

		/// <summary>
		/// Set by the constructor from the deserialization outcome; the public setter lets callers
		/// change the flag later without touching the settings object.
		/// </summary>
		public bool IsCalibrationSettingsFromConfig { get; set; }

		public bool IsMeasurementSettingsFromConfig { get; set; }

		public bool HasManualInput { get; set; }

		#endregion Konstruktoren

		/// <summary>
		/// Messdaten
		/// </summary>
		public MeasureData MeasureData { get { return _measureData; } }

		#region Kalibrierdaten
		/// <summary>
		/// Einstellungen für die Kalibrierung (=>Berechnung der Formeln)
		/// </summary>
		public CalibrationSettings CalibrationSettings { get { return _calibrationSettings; } }

		/// <summary>
		/// Kalibriergase ZERO-Test 02
		/// </summary>
		public DB.CalibrationGas ZeroTestCalibrationGasO2
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase ZERO-Test CO
		/// </summary>
		public DB.CalibrationGas ZeroTestCalibrationGasCO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase ZERO-Test NO
		/// </summary>
		public DB.CalibrationGas ZeroTestCalibrationGasNO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase ZERO-Test NO2
		/// </summary>
		public DB.CalibrationGas ZeroTestCalibrationGasNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase span-Test 02
		/// </summary>
		public DB.CalibrationGas SpanTestCalibrationGasO2
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase span-Test CO
		/// </summary>
		public DB.CalibrationGas SpanTestCalibrationGasCO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase span-Test NO
		/// </summary>
		public DB.CalibrationGas SpanTestCalibrationGasNO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase span-Test NO2
		/// </summary>
		public DB.CalibrationGas SpanTestCalibrationGasNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Zero-Tests O2
		/// </summary>
		public float? ZeroTestMeasuredO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Zero-Tests CO
		/// </summary>
		public float? ZeroTestMeasuredCO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Zero-Tests NO
		/// </summary>
		public float? ZeroTestMeasuredNO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Zero-Tests NO2
		/// </summary>
		public float? ZeroTestMeasuredNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Span-Tests O2
		/// </summary>
		public float? SpanTestMeasuredO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Span-Tests CO
		/// </summary>
		public float? SpanTestMeasuredCO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Span-Tests NO
		/// </summary>
		public float? SpanTestMeasuredNO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Span-Tests NO2
		/// </summary>
		public float? SpanTestMeasuredNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Interferenz-Tests O2
		/// </summary>
		public float? InterferenceTestMeasuredO2
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Interferenz-Tests CO
		/// </summary>
		public float? InterferenceTestMeasuredCO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Interferenz-Tests NO
		/// </summary>
		public float? InterferenceTestMeasuredNO
		{
			get;
			set;
		}

		/// <summary>
		/// Gemessener Wert zum Zeitpunkt des Interferenz-Tests NO2
		/// </summary>
		public float? InterferenceTestMeasuredNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Zero Test O2 beinhaltent
		/// </summary>
		public string ZeroTestCalibrationGasNameO2
		{
			// Returns an empty string while the slot is null, otherwise the gas object's own Name.
			get
			{
				return ZeroTestCalibrationGasO2 == null ? string.Empty : ZeroTestCalibrationGasO2.Name;
			}
			// Setting a name, even an empty one, first creates the gas object if the slot is null,
			// so the slot is non-null afterwards. An existing object is kept and only its Name
			// changes.
			set
			{
				ZeroTestCalibrationGasO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasO2);
				ZeroTestCalibrationGasO2.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Zero Test CO beinhaltent
		/// </summary>
		public string ZeroTestCalibrationGasNameCO
		{
			get
			{
				return ZeroTestCalibrationGasCO == null ? string.Empty : ZeroTestCalibrationGasCO.Name;
			}
			set
			{
				ZeroTestCalibrationGasCO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasCO);
				ZeroTestCalibrationGasCO.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Zero Test NO beinhaltent
		/// </summary>
		public string ZeroTestCalibrationGasNameNO
		{
			get
			{
				return ZeroTestCalibrationGasNO == null ? string.Empty : ZeroTestCalibrationGasNO.Name;
			}
			set
			{
				ZeroTestCalibrationGasNO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO);
				ZeroTestCalibrationGasNO.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Zero Test NO2 beinhaltent
		/// </summary>
		public string ZeroTestCalibrationGasNameNO2
		{
			get
			{
				return ZeroTestCalibrationGasNO2 == null ? string.Empty : ZeroTestCalibrationGasNO2.Name;
			}
			set
			{
				ZeroTestCalibrationGasNO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO2);
				ZeroTestCalibrationGasNO2.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Span Test O2 beinhaltent
		/// </summary>
		public string SpanTestCalibrationGasNameO2
		{
			get
			{
				return SpanTestCalibrationGasO2 == null ? string.Empty : SpanTestCalibrationGasO2.Name;
			}
			set
			{
				SpanTestCalibrationGasO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasO2);
				SpanTestCalibrationGasO2.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Span Test CO beinhaltent
		/// </summary>
		public string SpanTestCalibrationGasNameCO
		{
			get
			{
				return SpanTestCalibrationGasCO == null ? string.Empty : SpanTestCalibrationGasCO.Name;
			}
			set
			{
				SpanTestCalibrationGasCO = CreateEmptyCalibrationGas(SpanTestCalibrationGasCO);
				SpanTestCalibrationGasCO.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Span Test NO beinhaltent
		/// </summary>
		public string SpanTestCalibrationGasNameNO
		{
			get
			{
				return SpanTestCalibrationGasNO == null ? string.Empty : SpanTestCalibrationGasNO.Name;
			}
			set
			{
				SpanTestCalibrationGasNO = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO);
				SpanTestCalibrationGasNO.Name = value;
			}
		}
		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Span Test NO2 beinhaltent
		/// </summary>
		public string SpanTestCalibrationGasNameNO2
		{
			get
			{
				return SpanTestCalibrationGasNO2 == null ? string.Empty : SpanTestCalibrationGasNO2.Name;
			}
			set
			{
				SpanTestCalibrationGasNO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO2);
				SpanTestCalibrationGasNO2.Name = value;
			}
		}
		#endregion Kalibrierdaten

		#region Interferenz
		/// <summary>
		/// Kalibriergase Interferenz-Test 02
		/// </summary>
		public DB.CalibrationGas InterferenceTestCalibrationGasO2
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase Interferenz-Test CO
		/// </summary>
		public DB.CalibrationGas InterferenceTestCalibrationGasCO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase Interferenz-Test NO
		/// </summary>
		public DB.CalibrationGas InterferenceTestCalibrationGasNO
		{
			get;
			set;
		}

		/// <summary>
		/// Kalibriergase Interferenz-Test NO2
		/// </summary>
		public DB.CalibrationGas InterferenceTestCalibrationGasNO2
		{
			get;
			set;
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Interferenz-Test O2 beinhaltent
		/// </summary>
		public string InterferenceTestCalibrationGasNameO2
		{
			// Same lazy pattern as the zero and span names. The constructor does not call these
			// setters, while FromXml does, so interference slots become non-null only after
			// FromXml or an explicit assignment.
			get
			{
				return InterferenceTestCalibrationGasO2 == null ? string.Empty : InterferenceTestCalibrationGasO2.Name;
			}
			set
			{
				InterferenceTestCalibrationGasO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasO2);
				InterferenceTestCalibrationGasO2.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Interferenz-Test CO beinhaltent
		/// </summary>
		public string InterferenceTestCalibrationGasNameCO
		{
			get
			{
				return InterferenceTestCalibrationGasCO == null ? string.Empty : InterferenceTestCalibrationGasCO.Name;
			}
			set
			{
				InterferenceTestCalibrationGasCO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasCO);
				InterferenceTestCalibrationGasCO.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Interferenz-Test NO beinhaltent
		/// </summary>
		public string InterferenceTestCalibrationGasNameNO
		{
			get
			{
				return InterferenceTestCalibrationGasNO == null ? string.Empty : InterferenceTestCalibrationGasNO.Name;
			}
			set
			{
				InterferenceTestCalibrationGasNO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO);
				InterferenceTestCalibrationGasNO.Name = value;
			}
		}

		/// <summary>
		/// Name/Bezeichnung Druckflasche Gasgemisch Interferenz-Test NO2 beinhaltent
		/// </summary>
		public string InterferenceTestCalibrationGasNameNO2
		{
			get
			{
				return InterferenceTestCalibrationGasNO2 == null ? string.Empty : InterferenceTestCalibrationGasNO2.Name;
			}
			set
			{
				InterferenceTestCalibrationGasNO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO2);
				InterferenceTestCalibrationGasNO2.Name = value;
			}
		}

		#endregion Interferenz

		#region Generische Funktionen

		#region Serialisierung 

		/// <summary>
		/// CalibrationTestData to XML String 
		/// </summary> 
		public string ToXml()
		{
			// Index of the table column holding each row's time as minutes:seconds. This column is
			// left out of the channel numbering and is used only to compute row timestamps.
			const int xmlColCreationDate = 1;
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(stringWriter);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("MeasProtocol");
			// Read once and used both for the Values element and to decide whether the channel and
			// row sections are written.
			int rows = MeasureData.Data.Rows.Count;
			writer.WriteElementString("Instrument", MeasureData.Instrument);
			writer.WriteElementString("SerialNumber", MeasureData.SerialNumber);
			// One column is the time column, so the channel count is the column count minus one;
			// four columns give 3.
			writer.WriteElementString("Channels", (MeasureData.Data.Columns.Count - 1).ToString());
			writer.WriteElementString("Values", rows.ToString());
			// Written as a fixed value regardless of the data.
			writer.WriteElementString("Cycle", "1000");
			// The invariant "G" format gives month/day/year with whole seconds, so any fractional
			// seconds are dropped. FromXml parses the text back with the same invariant culture.
			writer.WriteElementString("StartTime", this.MeasureData.StartTime.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo));
			writer.WriteElementString("EndTime", this.MeasureData.StopTime.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo));
			// Each non-null slot becomes a block of elements named from the test prefix and
			// component. For example, the zero O2 gas yields ZeroTestCalibrationGasNameO2,
			// ZeroTestCalibrationGasO2_Manufacturer and so on.
			if (ZeroTestCalibrationGasO2 != null)
				WriteAllCalibrationGasElements(writer, ZeroTestCalibrationGasO2, "ZeroTestCalibrationGas", "O2");
			if (ZeroTestCalibrationGasCO != null)
				WriteAllCalibrationGasElements(writer, ZeroTestCalibrationGasCO, "ZeroTestCalibrationGas", "CO");
			if (ZeroTestCalibrationGasNO != null)
				WriteAllCalibrationGasElements(writer, ZeroTestCalibrationGasNO, "ZeroTestCalibrationGas", "NO");
			if (ZeroTestCalibrationGasNO2 != null)
				WriteAllCalibrationGasElements(writer, ZeroTestCalibrationGasNO2, "ZeroTestCalibrationGas", "NO2");
			if (SpanTestCalibrationGasO2 != null)
				WriteAllCalibrationGasElements(writer, SpanTestCalibrationGasO2, "SpanTestCalibrationGas", "O2");
			if (SpanTestCalibrationGasCO != null)
				WriteAllCalibrationGasElements(writer, SpanTestCalibrationGasCO, "SpanTestCalibrationGas", "CO");
			if (SpanTestCalibrationGasNO != null)
				WriteAllCalibrationGasElements(writer, SpanTestCalibrationGasNO, "SpanTestCalibrationGas", "NO");
			if (SpanTestCalibrationGasNO2 != null)
				WriteAllCalibrationGasElements(writer, SpanTestCalibrationGasNO2, "SpanTestCalibrationGas", "NO2");
			if (InterferenceTestCalibrationGasO2 != null)
				WriteAllCalibrationGasElements(writer, InterferenceTestCalibrationGasO2, "InterferenceTestCalibrationGas", "O2");
			if (InterferenceTestCalibrationGasCO != null)
				WriteAllCalibrationGasElements(writer, InterferenceTestCalibrationGasCO, "InterferenceTestCalibrationGas", "CO");
			if (InterferenceTestCalibrationGasNO != null)
				WriteAllCalibrationGasElements(writer, InterferenceTestCalibrationGasNO, "InterferenceTestCalibrationGas", "NO");
			if (InterferenceTestCalibrationGasNO2 != null)
				WriteAllCalibrationGasElements(writer, InterferenceTestCalibrationGasNO2, "InterferenceTestCalibrationGas", "NO2");
			// O2 values are written with two decimals and the others with one, so 20.947 becomes
			// "20.95" and a CO value of 12.34 becomes "12.3". FromXml reads back the rounded text.
			if (ZeroTestMeasuredO2 != null)
				writer.WriteElementString("ZeroTestMeasuredO2", ((float)ZeroTestMeasuredO2).ToString("F2", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (ZeroTestMeasuredCO != null)
				writer.WriteElementString("ZeroTestMeasuredCO", ((float)ZeroTestMeasuredCO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (ZeroTestMeasuredNO != null)
				writer.WriteElementString("ZeroTestMeasuredNO", ((float)ZeroTestMeasuredNO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (ZeroTestMeasuredNO2 != null)
				writer.WriteElementString("ZeroTestMeasuredNO2", ((float)ZeroTestMeasuredNO2).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (SpanTestMeasuredO2 != null)
				writer.WriteElementString("SpanTestMeasuredO2", ((float)SpanTestMeasuredO2).ToString("F2", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (SpanTestMeasuredCO != null)
				writer.WriteElementString("SpanTestMeasuredCO", ((float)SpanTestMeasuredCO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (SpanTestMeasuredNO != null)
				writer.WriteElementString("SpanTestMeasuredNO", ((float)SpanTestMeasuredNO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (SpanTestMeasuredNO2 != null)
				writer.WriteElementString("SpanTestMeasuredNO2", ((float)SpanTestMeasuredNO2).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (InterferenceTestMeasuredO2 != null)
				writer.WriteElementString("InterferenceTestMeasuredO2", ((float)InterferenceTestMeasuredO2).ToString("F2", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (InterferenceTestMeasuredCO != null)
				writer.WriteElementString("InterferenceTestMeasuredCO", ((float)InterferenceTestMeasuredCO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (InterferenceTestMeasuredNO != null)
				writer.WriteElementString("InterferenceTestMeasuredNO", ((float)InterferenceTestMeasuredNO).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			if (InterferenceTestMeasuredNO2 != null)
				writer.WriteElementString("InterferenceTestMeasuredNO2", ((float)InterferenceTestMeasuredNO2).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
			// Without rows there is no first row to derive precisions from, so no ChannelInfo or M
			// elements are written at all.
			if (rows > 0)
			{
				DataRow firstDataRow = MeasureData.Data.Rows[0];
				// Channel numbers start at 1 and advance only for non-time columns, so column 0
				// becomes channel 1 and column 2 becomes channel 2.
				int ci = 1;
				for (int columnIndex = 0; columnIndex < MeasureData.Data.Columns.Count; columnIndex++)
				{
					if (columnIndex != xmlColCreationDate)
					{
						int jj = 0;
						// Cells are cast to string, so every column must hold strings; a cell of
						// another type, including DBNull, throws InvalidCastException.
						string cell = (string)firstDataRow[columnIndex];
						// The separator is taken from the current culture, matching how the table
						// text is formatted. Only the first row sets each channel's precision.
						int j = cell.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
						if (j >= 0)
						{
							// jj is minus the number of digits after the separator. For "12.34"
							// the separator is at 2 and the length is 5, so jj = 2 - 5 + 1 = -2.
							// Without a separator jj stays 0.
							jj = j - cell.Length + 1;
						}
						writer.WriteStartElement("ChannelInfo" + ci.ToString());
						writer.WriteElementString("Unit", MeasureData.Data.Columns[columnIndex].Caption);
						// Precision is 10 raised to jj, so jj = -2 gives 0.01 and jj = 0 gives 1.
						writer.WriteElementString("Precision", (Math.Pow(10, jj)).ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
						writer.WriteEndElement();
						ci++;
					}
				}
				// Each row becomes an element M1, M2 and so on, holding a Time and one Ch element
				// per non-time column, numbered the same way as ChannelInfo.
				for (int rowIndex = 0; rowIndex < rows; rowIndex++)
				{
					DataRow row = MeasureData.Data.Rows[rowIndex];
					// Requires a column at index 1 whenever rows exist; reading past the last
					// column throws.
					string t = (string)row[xmlColCreationDate];
					string[] h = t.Split(':');
					DateTime d = MeasureData.StartTime;
					// Only a value with exactly one colon is used; anything else leaves the row
					// time at StartTime. For example, "02:05" gives 60 * 2 + 5 = 125 seconds after
					// StartTime. A non-numeric part makes int.Parse throw.
					if (h.Length == 2)
					{
						int seconds = 60 * int.Parse(h[0]) + int.Parse(h[1]);
						d = d.AddSeconds(seconds);
					}
					// Element names count from 1, so row 0 is written as M1.
					writer.WriteStartElement("M" + (rowIndex + 1).ToString());
					writer.WriteElementString("Time", d.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo));
					ci = 1;
					for (int columnIndex = 0; columnIndex < row.ItemArray.Length; columnIndex++)
					{
						if (columnIndex != xmlColCreationDate)
						{
							string oneItem = (string)row[columnIndex];
							// Values stay as text and only the decimal separator is swapped for
							// the invariant one, so "3,5" under a comma culture becomes "3.5".
							// Digits and signs are not reformatted.
							oneItem = oneItem.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, System.Globalization.NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
							writer.WriteElementString("Ch" + ci.ToString(), oneItem);
							ci++;
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			// Closing the XmlTextWriter flushes the remaining end tags into the StringWriter
			// before its text is read below.
			writer.Close();
			string str = stringWriter.ToString();
			stringWriter.Close();
			return str;
		}

		/// <summary>
		/// Writes one gas as elements whose names FromXml recognizes. The Name element matches
		/// FromXml's explicit name cases, and the remaining names reach its default branch, which
		/// maps them to a slot by prefix and component. A gasId other than the four handled ones
		/// writes only the four descriptive elements.
		/// </summary>
		private void WriteAllCalibrationGasElements(XmlTextWriter writer, DB.CalibrationGas gas, string prefix, string gasId)
		{
			writer.WriteElementString(prefix + "Name" + gasId, gas.Name);
			writer.WriteElementString(prefix + gasId + "_Manufacturer", gas.Manufacturer);
			// Uses the invariant culture's default date format, which FromXml reads back with
			// Convert.ToDateTime and the same culture. A gas created by CreateEmptyCalibrationGas
			// carries DateTime.MinValue here unless it was changed.
			writer.WriteElementString(prefix + gasId + "_ExpiryDate", gas.ExpiryDate.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
			writer.WriteElementString(prefix + gasId + "_CylinderID", gas.CylinderID);
			// The element holding the gas's own concentration is named prefix+gasId without
			// underscore, which FromXml reads through its explicit cases. The other components use
			// "_X" suffixes, except CO, written as "...CO" without underscore in the NO, NO2 and
			// O2 cases, which FromXml rewrites to the "_CO" form before matching.
			switch (gasId)
			{
				case "CO":
					writer.WriteElementString(prefix + gasId, gas.CO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO", gas.NO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO2", gas.NO2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_O2", gas.O2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					break;
				case "NO":
					writer.WriteElementString(prefix + gasId + "CO", gas.CO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId, gas.NO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO2", gas.NO2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_O2", gas.O2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					break;
				case "NO2":
					writer.WriteElementString(prefix + gasId + "CO", gas.CO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO", gas.NO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId, gas.NO2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_O2", gas.O2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					break;
				case "O2":
					writer.WriteElementString(prefix + gasId + "CO", gas.CO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO", gas.NO.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId + "_NO2", gas.NO2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					writer.WriteElementString(prefix + gasId, gas.O2.ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
					break;
			}
		}

		/// <summary>
		/// Liest die Kalibrierdaten aus einem XML String
		/// </summary> 
		/// <param name="strXml">XML String</param>
		public void FromXml(string strXml)
		{
			// All slots are nulled first so that the name assignments below build new blank gas
			// objects. Otherwise CreateEmptyCalibrationGas would return the old objects, keeping
			// their manufacturer, concentrations and other fields.
			ZeroTestCalibrationGasO2 = null;
			ZeroTestCalibrationGasCO = null;
			ZeroTestCalibrationGasNO = null;
			ZeroTestCalibrationGasNO2 = null;
			ZeroTestMeasuredO2 = null; ;
			ZeroTestMeasuredCO = null; ;
			ZeroTestMeasuredNO = null; ;
			ZeroTestMeasuredNO2 = null;
			SpanTestCalibrationGasO2 = null;
			SpanTestCalibrationGasCO = null;
			SpanTestCalibrationGasNO = null;
			SpanTestCalibrationGasNO2 = null;
			InterferenceTestCalibrationGasO2 = null;
			InterferenceTestCalibrationGasCO = null;
			InterferenceTestCalibrationGasNO = null;
			InterferenceTestCalibrationGasNO2 = null;
			SpanTestMeasuredO2 = null;
			SpanTestMeasuredCO = null;
			SpanTestMeasuredNO = null;
			SpanTestMeasuredNO2 = null;
			InterferenceTestMeasuredO2 = null;
			InterferenceTestMeasuredCO = null;
			InterferenceTestMeasuredNO = null;
			InterferenceTestMeasuredNO2 = null;
			// After these twelve assignments every slot, interference included, holds a new gas
			// with an empty name. ToXml called after FromXml therefore writes all twelve gas
			// blocks even when the input had fewer.
			ZeroTestCalibrationGasNameO2 = string.Empty;
			ZeroTestCalibrationGasNameCO = string.Empty;
			ZeroTestCalibrationGasNameNO = string.Empty;
			ZeroTestCalibrationGasNameNO2 = string.Empty;
			SpanTestCalibrationGasNameO2 = string.Empty;
			SpanTestCalibrationGasNameCO = string.Empty;
			SpanTestCalibrationGasNameNO = string.Empty;
			SpanTestCalibrationGasNameNO2 = string.Empty;
			InterferenceTestCalibrationGasNameCO = string.Empty;
			InterferenceTestCalibrationGasNameNO = string.Empty;
			InterferenceTestCalibrationGasNameNO2 = string.Empty;
			InterferenceTestCalibrationGasNameO2 = string.Empty;

			// The measurement table is replaced by an empty DataTable. The reader below adds no
			// rows to it, so M and ChannelInfo elements leave it empty.
			MeasureData.Data = new DataTable();
			string strText = string.Empty;
			StringReader stringReader = new StringReader(strXml);
			try
			{
				XmlTextReader textReader = new XmlTextReader(stringReader);
				// A null XmlResolver keeps the reader from resolving external resources, such as
				// DTDs or entities referenced by the input.
				textReader.XmlResolver = null;
				// Elements are handled at their end tag. Text nodes only store their value, and
				// the end tag then applies the most recent text to the property named by the
				// element.
				while (textReader.Read())
				{
					switch (textReader.NodeType)
					{
						case XmlNodeType.Element:
							break;
						case XmlNodeType.Text:
							strText = textReader.Value;
							break;
						case XmlNodeType.EndElement:
							{
								// The text is parsed as an invariant float once per end tag. val
								// stays null when the text is empty or not numeric, so "12.5"
								// gives 12.5 while "abc" gives null.
								float? val = null;
								float val2;
								if (float.TryParse(strText, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out val2))
									val = val2;
								// Upper-casing makes element names case-insensitive, so ToXml's
								// mixed-case names such as ZeroTestMeasuredO2 match the upper-case
								// cases.
								string name = textReader.Name.ToUpperInvariant();
								switch (name)
								{
									case "TIME":
										// A text that is not a valid invariant date throws here
										// and ends the read through the catch below.
										DateTime.Parse(strText, System.Globalization.DateTimeFormatInfo.InvariantInfo);
										break;
									case "STARTTIME":
										this.MeasureData.StartTime = DateTime.Parse(strText, System.Globalization.DateTimeFormatInfo.InvariantInfo);
										break;
									case "ENDTIME":
										this.MeasureData.StopTime = DateTime.Parse(strText, System.Globalization.DateTimeFormatInfo.InvariantInfo);
										break;
									case "INSTRUMENT":
										this.MeasureData.Instrument = strText;
										break;
									case "SERIALNUMBER":
										this.MeasureData.SerialNumber = strText;
										break;
									// An element named exactly prefix plus component carries that
									// gas's own concentration. Non-numeric text leaves the
									// existing value unchanged rather than setting zero.
									case "ZEROTESTCALIBRATIONGASO2":
										if (val != null)
										{
											ZeroTestCalibrationGasO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasO2);
											ZeroTestCalibrationGasO2.O2 = val.Value;
										}
										break;
									case "ZEROTESTCALIBRATIONGASCO":
										if (val != null)
										{
											ZeroTestCalibrationGasCO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasCO);
											ZeroTestCalibrationGasCO.CO = val.Value;
										}
										break;
									case "ZEROTESTCALIBRATIONGASNO":
										if (val != null)
										{
											ZeroTestCalibrationGasNO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO);
											ZeroTestCalibrationGasNO.NO = val.Value;
										}
										break;
									case "ZEROTESTCALIBRATIONGASNO2":
										if (val != null)
										{
											ZeroTestCalibrationGasNO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO2);
											ZeroTestCalibrationGasNO2.NO2 = val.Value;
										}
										break;
									case "SPANTESTCALIBRATIONGASO2":
										if (val != null)
										{
											SpanTestCalibrationGasO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasO2);
											SpanTestCalibrationGasO2.O2 = val.Value;
										}
										break;
									case "SPANTESTCALIBRATIONGASCO":
										if (val != null)
										{
											SpanTestCalibrationGasCO = CreateEmptyCalibrationGas(SpanTestCalibrationGasCO);
											SpanTestCalibrationGasCO.CO = val.Value;
										}
										break;
									case "SPANTESTCALIBRATIONGASNO":
										if (val != null)
										{
											SpanTestCalibrationGasNO = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO);
											SpanTestCalibrationGasNO.NO = val.Value;
										}
										break;
									case "SPANTESTCALIBRATIONGASNO2":
										if (val != null)
										{
											SpanTestCalibrationGasNO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO2);
											SpanTestCalibrationGasNO2.NO2 = val.Value;
										}
										break;
									case "INTERFERENCETESTCALIBRATIONGASO2":
										if (val != null)
										{
											InterferenceTestCalibrationGasO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasO2);
											InterferenceTestCalibrationGasO2.O2 = val.Value;
										}
										break;
									case "INTERFERENCETESTCALIBRATIONGASCO":
										if (val != null)
										{
											InterferenceTestCalibrationGasCO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasCO);
											InterferenceTestCalibrationGasCO.CO = val.Value;
										}
										break;
									case "INTERFERENCETESTCALIBRATIONGASNO":
										if (val != null)
										{
											InterferenceTestCalibrationGasNO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO);
											InterferenceTestCalibrationGasNO.NO = val.Value;
										}
										break;
									case "INTERFERENCETESTCALIBRATIONGASNO2":
										if (val != null)
										{
											InterferenceTestCalibrationGasNO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO2);
											InterferenceTestCalibrationGasNO2.NO2 = val.Value;
										}
										break;
									// Measured values take val directly, so empty or non-numeric
									// text resets them to null, and ToXml then omits that element.
									case "ZEROTESTMEASUREDO2":
										ZeroTestMeasuredO2 = val;
										break;
									case "ZEROTESTMEASUREDCO":
										ZeroTestMeasuredCO = val;
										break;
									case "ZEROTESTMEASUREDNO":
										ZeroTestMeasuredNO = val;
										break;
									case "ZEROTESTMEASUREDNO2":
										ZeroTestMeasuredNO2 = val;
										break;
									case "SPANTESTMEASUREDO2":
										SpanTestMeasuredO2 = val;
										break;
									case "SPANTESTMEASUREDCO":
										SpanTestMeasuredCO = val;
										break;
									case "SPANTESTMEASUREDNO":
										SpanTestMeasuredNO = val;
										break;
									case "SPANTESTMEASUREDNO2":
										SpanTestMeasuredNO2 = val;
										break;
									case "INTERFERENCETESTMEASUREDO2":
										InterferenceTestMeasuredO2 = val;
										break;
									case "INTERFERENCETESTMEASUREDCO":
										InterferenceTestMeasuredCO = val;
										break;
									case "INTERFERENCETESTMEASUREDNO":
										InterferenceTestMeasuredNO = val;
										break;
									case "INTERFERENCETESTMEASUREDNO2":
										InterferenceTestMeasuredNO2 = val;
										break;
									// Name elements take the raw text, not the parsed number.
									case "ZEROTESTCALIBRATIONGASNAMEO2":
										ZeroTestCalibrationGasNameO2 = strText;
										break;
									case "ZEROTESTCALIBRATIONGASNAMECO":
										ZeroTestCalibrationGasNameCO = strText;
										break;
									case "ZEROTESTCALIBRATIONGASNAMENO":
										ZeroTestCalibrationGasNameNO = strText;
										break;
									case "ZEROTESTCALIBRATIONGASNAMENO2":
										ZeroTestCalibrationGasNameNO2 = strText;
										break;
									case "SPANTESTCALIBRATIONGASNAMEO2":
										SpanTestCalibrationGasNameO2 = strText;
										break;
									case "SPANTESTCALIBRATIONGASNAMECO":
										SpanTestCalibrationGasNameCO = strText;
										break;
									case "SPANTESTCALIBRATIONGASNAMENO":
										SpanTestCalibrationGasNameNO = strText;
										break;
									case "SPANTESTCALIBRATIONGASNAMENO2":
										SpanTestCalibrationGasNameNO2 = strText;
										break;
									case "INTERFERENCETESTCALIBRATIONGASNAMEO2":
										InterferenceTestCalibrationGasNameO2 = strText;
										break;
									case "INTERFERENCETESTCALIBRATIONGASNAMECO":
										InterferenceTestCalibrationGasNameCO = strText;
										break;
									case "INTERFERENCETESTCALIBRATIONGASNAMENO":
										InterferenceTestCalibrationGasNameNO = strText;
										break;
									case "INTERFERENCETESTCALIBRATIONGASNAMENO2":
										InterferenceTestCalibrationGasNameNO2 = strText;
										break;
									// Every element not named above ends up here, including each
									// gas's other components, manufacturer, expiry and cylinder
									// elements, and container elements such as MeasProtocol, M1 or
									// ChannelInfo1.
									default:
										name = textReader.Name.ToUpperInvariant();
										// Rewrites the CO names that ToXml writes without an
										// underscore for the NO, NO2 and O2 gases.
										// SPANTESTCALIBRATIONGASNOCO becomes
										// SPANTESTCALIBRATIONGASNO_CO, and a name ending NO2CO
										// ends NO2_CO, so the slot and suffix tests below treat CO
										// like the other components.
										if (name.EndsWith("NOCO") || name.EndsWith("O2CO"))
											name = name.Substring(0, name.Length - 2) + "_CO";
										DB.CalibrationGas gas = null;
										// The three prefix tests are separate ifs, but the
										// prefixes exclude one another, so at most one block
										// assigns gas. Container names match none of them and
										// leave gas null.
										if (name.StartsWith("ZEROTESTCALIBRATIONGAS"))
										{
											// NO2_ must be tested before O2_, because a name such
											// as ZEROTESTCALIBRATIONGASNO2_MANUFACTURER also
											// contains O2_ and would otherwise land in the O2
											// slot. NO_ does not occur inside NO2_, so the NO test
											// may come first. ZEROTESTCALIBRATIONGASCO_NO2
											// contains neither NO_ nor NO2_, so it reaches the CO_
											// test.
											if (name.Contains("NO_"))
												gas = ZeroTestCalibrationGasNO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO);
											else if (name.Contains("NO2_"))
												gas = ZeroTestCalibrationGasNO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasNO2);
											else if (name.Contains("CO_"))
												gas = ZeroTestCalibrationGasCO = CreateEmptyCalibrationGas(ZeroTestCalibrationGasCO);
											else if (name.Contains("O2_"))
												gas = ZeroTestCalibrationGasO2 = CreateEmptyCalibrationGas(ZeroTestCalibrationGasO2);
										}
										if (name.StartsWith("SPANTESTCALIBRATIONGAS"))
										{
											if (name.Contains("NO_"))
												gas = SpanTestCalibrationGasNO = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO);
											else if (name.Contains("NO2_"))
												gas = SpanTestCalibrationGasNO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasNO2);
											else if (name.Contains("CO_"))
												gas = SpanTestCalibrationGasCO = CreateEmptyCalibrationGas(SpanTestCalibrationGasCO);
											else if (name.Contains("O2_"))
												gas = SpanTestCalibrationGasO2 = CreateEmptyCalibrationGas(SpanTestCalibrationGasO2);
										}
										if (name.StartsWith("INTERFERENCETESTCALIBRATIONGAS"))
										{
											if (name.Contains("NO_"))
												gas = InterferenceTestCalibrationGasNO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO);
											else if (name.Contains("NO2_"))
												gas = InterferenceTestCalibrationGasNO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasNO2);
											else if (name.Contains("CO_"))
												gas = InterferenceTestCalibrationGasCO = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasCO);
											else if (name.Contains("O2_"))
												gas = InterferenceTestCalibrationGasO2 = CreateEmptyCalibrationGas(InterferenceTestCalibrationGasO2);
										}

										// The suffixes do not overlap: _NO and _O2 both fail on a
										// name ending in _NO2, so each element sets one field.
										// Numeric fields fall back to 0 when the text is not a
										// number.
										if (gas != null)
										{
											if (name.EndsWith("_MANUFACTURER"))
												gas.Manufacturer = strText;
											if (name.EndsWith("_EXPIRYDATE"))
												gas.ExpiryDate = Convert.ToDateTime(strText, System.Globalization.DateTimeFormatInfo.InvariantInfo);
											if (name.EndsWith("_CYLINDERID"))
												gas.CylinderID = strText;
											if (name.EndsWith("_NO"))
												gas.NO = val == null ? 0 : val.Value;
											if (name.EndsWith("_NO2"))
												gas.NO2 = val == null ? 0 : val.Value;
											if (name.EndsWith("_O2"))
												gas.O2 = val == null ? 0 : val.Value;
											if (name.EndsWith("_CO"))
												gas.CO = val == null ? 0 : val.Value;
										}
										break;
								}
								// Clearing the text after each end tag stops a parent element's
								// end tag, such as that of M1 or ChannelInfo1, from reusing its
								// last child's text.
								strText = string.Empty;
							}
							break;
					}
				}
				textReader.Close();
			}
			catch (Exception exc)
			{
				// Any exception shows its message and ends the read. Properties assigned before
				// the failing element keep their new values; the rest keep the reset values from
				// the start of this method.
				MessageBox.Show(exc.Message);
			}
		}

		/// <summary>
		/// Returns the given gas unchanged when it is non-null, otherwise a new gas with empty
		/// strings, a DateTime.MinValue expiry and zero concentrations. Callers assign the result
		/// back to the slot, and that assignment is what makes the slot non-null.
		/// </summary>
		DB.CalibrationGas CreateEmptyCalibrationGas(DB.CalibrationGas existingGas)
		{
			DB.CalibrationGas returnGas = existingGas;
			if (existingGas == null)
			{
				returnGas = new DB.CalibrationGas(
					 "", //sName
					 "", //strCylinderID
					 "", //strManufacturer
					 DateTime.MinValue, //DateTime dtExpiryDate
					 0,//fO2
					 0,//fCO
					 0, //fNO	
					 0);//fNO2
				existingGas = returnGas;
			}
			return returnGas;
		}
		#endregion

		#endregion Generische Funktionen

	}
}

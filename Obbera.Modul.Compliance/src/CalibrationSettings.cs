using System;
using System.IO;
using System.Xml.Serialization;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// Settings of a calibration check (Config keys *CalibrationSetting, XML): the calibration gas
	/// in use and, per gas and test, the largest difference allowed between the actual and the
	/// expected value (vol% for O2, ppm for CO, NO and NO2).
	/// </summary>
	public class CalibrationSettings
	{
		#region Defaults
		private const float DEFAULT_MAX_O2 = 0.5f;
		private const float DEFAULT_MAX_PPM = 5.0f;
		#endregion

		public string CurrentCalibrationGasName { get; set; }

		public float CurrentCalibrationGasO2 { get; set; }

		public float CurrentCalibrationGasCO { get; set; }

		public float CurrentCalibrationGasNO { get; set; }

		public float CurrentCalibrationGasNO2 { get; set; }

		[XmlAttribute] public float RelMaxO2ZeroAttribute { get; set; }
		[XmlAttribute] public float RelMaxCoZeroAttribute { get; set; }
		[XmlAttribute] public float RelMaxNoZeroAttribute { get; set; }
		[XmlAttribute] public float RelMaxNo2ZeroAttribute { get; set; }
		[XmlAttribute] public float RelMaxO2SpanAttribute { get; set; }
		[XmlAttribute] public float RelMaxCoSpanAttribute { get; set; }
		[XmlAttribute] public float RelMaxNoSpanAttribute { get; set; }
		[XmlAttribute] public float RelMaxNo2SpanAttribute { get; set; }
		[XmlAttribute] public float RelMaxO2InterferenceAttribute { get; set; }
		[XmlAttribute] public float RelMaxCoInterferenceAttribute { get; set; }
		[XmlAttribute] public float RelMaxNoInterferenceAttribute { get; set; }
		[XmlAttribute] public float RelMaxNo2InterferenceAttribute { get; set; }

		/// <summary>
		/// The settings of the XML; null if it holds none.
		/// </summary>
		public static CalibrationSettings DeserializeXml(string xml)
		{
			try
			{
				return (CalibrationSettings)new XmlSerializer(typeof(CalibrationSettings)).Deserialize(new StringReader(xml));
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		/// <summary>
		/// Gives every limit that the settings leave unset (zero or less) its default.
		/// </summary>
		public void SetAllKeys()
		{
			RelMaxO2ZeroAttribute = Key(RelMaxO2ZeroAttribute, DEFAULT_MAX_O2);
			RelMaxCoZeroAttribute = Key(RelMaxCoZeroAttribute, DEFAULT_MAX_PPM);
			RelMaxNoZeroAttribute = Key(RelMaxNoZeroAttribute, DEFAULT_MAX_PPM);
			RelMaxNo2ZeroAttribute = Key(RelMaxNo2ZeroAttribute, DEFAULT_MAX_PPM);
			RelMaxO2SpanAttribute = Key(RelMaxO2SpanAttribute, DEFAULT_MAX_O2);
			RelMaxCoSpanAttribute = Key(RelMaxCoSpanAttribute, DEFAULT_MAX_PPM);
			RelMaxNoSpanAttribute = Key(RelMaxNoSpanAttribute, DEFAULT_MAX_PPM);
			RelMaxNo2SpanAttribute = Key(RelMaxNo2SpanAttribute, DEFAULT_MAX_PPM);
			RelMaxO2InterferenceAttribute = Key(RelMaxO2InterferenceAttribute, DEFAULT_MAX_O2);
			RelMaxCoInterferenceAttribute = Key(RelMaxCoInterferenceAttribute, DEFAULT_MAX_PPM);
			RelMaxNoInterferenceAttribute = Key(RelMaxNoInterferenceAttribute, DEFAULT_MAX_PPM);
			RelMaxNo2InterferenceAttribute = Key(RelMaxNo2InterferenceAttribute, DEFAULT_MAX_PPM);
		}

		private static float Key(float value, float defaultValue)
		{
			return value > 0 ? value : defaultValue;
		}
	}
}

using System;
using System.IO;
using System.Xml.Serialization;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// Settings of a check's measurement (Config keys *MeasurementSetting, XML): the range of
	/// readings the analyser takes per gas (O2 in vol%, CO, NO and NO2 in ppm).
	/// </summary>
	public class MeasurementSettings
	{
		[XmlAttribute] public float MinO2 { get; set; }
		[XmlAttribute] public float MaxO2 { get; set; }
		[XmlAttribute] public float MinCO { get; set; }
		[XmlAttribute] public float MaxCO { get; set; }
		[XmlAttribute] public float MinNO { get; set; }
		[XmlAttribute] public float MaxNO { get; set; }
		[XmlAttribute] public float MinNO2 { get; set; }
		[XmlAttribute] public float MaxNO2 { get; set; }

		/// <summary>
		/// The settings of the XML; null if it holds none.
		/// </summary>
		public static MeasurementSettings DeserializeXml(string xml)
		{
			try
			{
				return (MeasurementSettings)new XmlSerializer(typeof(MeasurementSettings)).Deserialize(new StringReader(xml));
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		/// <summary>
		/// A gas whose range the settings leave empty (maximum not above minimum) gets the
		/// analyser's full range: O2 0 to 25 vol%, CO 0 to 4000 ppm, NO 0 to 3000 ppm, NO2 0 to 500 ppm.
		/// </summary>
		public void InitializeKeyMinMax()
		{
			if (MaxO2 <= MinO2) { MinO2 = 0; MaxO2 = 25; }
			if (MaxCO <= MinCO) { MinCO = 0; MaxCO = 4000; }
			if (MaxNO <= MinNO) { MinNO = 0; MaxNO = 3000; }
			if (MaxNO2 <= MinNO2) { MinNO2 = 0; MaxNO2 = 500; }
		}
	}
}

using System;
using System.Data;
using System.Globalization;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// The readings of a compliance measurement: column 0 numbers the rows, column 1 holds each
	/// row's time since the start ("m:ss"), and every further column one channel as text in the
	/// current culture, captioned "unit channel" (e.g. "ppm NO"). Setting Data computes per channel
	/// the mean, the largest deviation from it and whether that deviation keeps the test's limit
	/// (under 1 unit or within 3 % of the mean; O2 only the 3 %), and raises DataChanged.
	/// </summary>
	class MeasureData
	{
		private DataTable _data = new DataTable();

		public event EventHandler DataChanged;

		public DateTime StartTime { get; set; }

		public DateTime StopTime { get; set; }

		public string Instrument { get; set; }

		public string SerialNumber { get; set; }

		public DataTable Data
		{
			get { return _data; }
			set
			{
				_data = value;
				FMeanO2 = Evaluate("O2", "F2", true, out MeanO2, out DevO2, out DecisionO2);
				FMeanCO = Evaluate("CO", "F1", false, out MeanCO, out DevCO, out DecisionCO);
				FMeanNO = Evaluate("NO", "F1", false, out MeanNO, out DevNO, out DecisionNO);
				FMeanNO2 = Evaluate("NO2", "F1", false, out MeanNO2, out DevNO2, out DecisionNO2);
				Evaluate("CellTemp", "F1", false, out MeanCellTemp, out DevCellTemp, out DecisionCellTemp);
				Evaluate("Flow", "F1", false, out MeanFlow, out DevFlow, out DecisionFlow);
				if (null != DataChanged)
					DataChanged(this, EventArgs.Empty);
			}
		}

		#region results per channel ("-" without readings)
		public float FMeanO2 { get; private set; }
		public float FMeanCO { get; private set; }
		public float FMeanNO { get; private set; }
		public float FMeanNO2 { get; private set; }

		public string MeanO2, MeanCO, MeanNO, MeanNO2, MeanCellTemp, MeanFlow;
		public string DevO2, DevCO, DevNO, DevNO2, DevCellTemp, DevFlow;
		public string DecisionO2, DecisionCO, DecisionNO, DecisionNO2, DecisionCellTemp, DecisionFlow;
		#endregion

		// The mean of the channel's readings (NaN without any), with its texts.
		private float Evaluate(string channel, string format, bool relativeOnly, out string mean, out string deviation, out string decision)
		{
			mean = deviation = decision = "-";
			int column = -1;
			for (int t = 2; t < _data.Columns.Count; t++)
			{
				string[] words = _data.Columns[t].Caption.Split(' ');
				if (string.Equals(words[words.Length - 1], channel, StringComparison.OrdinalIgnoreCase))
					column = t;
			}
			if (column < 0)
				return float.NaN;

			float sum = 0, min = float.MaxValue, max = float.MinValue;
			int count = 0;
			foreach (DataRow row in _data.Rows)
			{
				float value;
				if (row[column] is string && float.TryParse(((string)row[column]).TrimStart('*'), NumberStyles.Float, NumberFormatInfo.CurrentInfo, out value))
				{
					sum += value;
					min = Math.Min(min, value);
					max = Math.Max(max, value);
					count++;
				}
			}
			if (0 == count)
				return float.NaN;
			float average = sum / count;
			float maxDeviation = Math.Max(max - average, average - min);
			mean = average.ToString(format);
			deviation = maxDeviation.ToString(format);
			decision = Calculator.IsWithinLimit(maxDeviation, average, relativeOnly) ? "OK" : "FAILED";
			return average;
		}
	}
}

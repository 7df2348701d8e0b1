using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DalmeRex;
using Obbera.Base;

namespace ElnoRex
{

	/////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Reads measure protocols (the MeasProtocol XML that \see XmlProtocol writes, stored as
	/// M&lt;id8&gt;.XML in the database folder) into tables and writes a table back as such a
	/// protocol, so several measurements can be combined into one.
	/// </summary>
	public class CombineProtocol
	{
		/// <summary> caption of the column that names each row's measurement type </summary>
		public const string MEAS_TYPE_COLUMN = "$special MeasType";

		/// <summary>
		/// Reads a protocol file. Column 0 ("DateTime", a DateTime) is the time of each row; then
		/// one text column a channel, captioned "unit name" as the protocol view shows it, with
		/// the suffix after it (to tell the channels of several sources apart). A diluted value
		/// keeps a leading "*". With a measurement type name, a "$special" column holds it in
		/// every row (unless the protocol has that column already).
		/// </summary>
		public DataTable ReadProtocol(string filename, string strSuffix, string measTypeName)
		{
			DataTable table = new DataTable("Protocol");
			table.Columns.Add("DateTime", typeof(DateTime));
			table.Columns[0].Caption = "DateTime";

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			// The text is read first: the writer declares utf-16 although the file is UTF-8.
			document.LoadXml(File.ReadAllText(filename));
			XmlElement root = document.DocumentElement;

			int channels = 0;
			XmlNode node = root.SelectSingleNode("Channels");
			if(node != null)
			{
				channels = int.Parse(node.InnerText, CultureInfo.InvariantCulture);
			}
			for(int i = 1; i <= channels; i++)
			{
				XmlNode info = root.SelectSingleNode("ChannelInfo" + i);
				string name = (info == null || info["Name"] == null) ? string.Empty : info["Name"].InnerText;
				string unit = (info == null || info["Unit"] == null) ? string.Empty : info["Unit"].InnerText;
				string caption = name;
				if(!name.Contains("$special"))
				{
					caption = ((unit + " " + name).Trim() + " " + strSuffix).Trim();
				}
				DataColumn column = table.Columns.Add("Column" + i, typeof(string));
				column.Caption = caption;
			}

			int measTypeColumn = -1;
			if(!string.IsNullOrEmpty(measTypeName) && !HasCaption(table, MEAS_TYPE_COLUMN))
			{
				measTypeColumn = table.Columns.Count;
				table.Columns.Add("Column" + measTypeColumn, typeof(string)).Caption = MEAS_TYPE_COLUMN;
			}

			// The rows are M1, M2, ... in order; each has its Time and Ch1 ... Chn.
			for(int row = 1; ; row++)
			{
				XmlNode measure = root.SelectSingleNode("M" + row);
				if(measure == null)
				{
					break;
				}
				DataRow newRow = table.NewRow();
				newRow[0] = DateTime.Parse(measure["Time"].InnerText, DateTimeFormatInfo.InvariantInfo);
				for(int i = 1; i <= channels; i++)
				{
					XmlElement value = measure["Ch" + i];
					if(value != null)
					{
						newRow[i] = (value.GetAttribute("Diluted") == "1" ? "*" : string.Empty) + value.InnerText;
					}
				}
				if(measTypeColumn > 0)
				{
					newRow[measTypeColumn] = measTypeName;
				}
				table.Rows.Add(newRow);
			}
			return table;
		}

		/// <summary>
		/// Combines the protocols of two measurements (each channel captioned with its suffix)
		/// into the protocol of the measurement strNewID: rows of the same time become one row,
		/// in time order. The new measurement's row gives the start and end time where it has
		/// them, else the given ones.
		/// </summary>
		public void Connect(Database database, string strID1, string strSuffix1, string strID2, string strSuffix2, string strNewID, DateTime startTime, DateTime endTime)
		{
			Measurement measurement = new Measurement(database);
			DataTable table = ReadProtocol(measurement.GetProtocolFileName(strID1), strSuffix1, null);
			DataTable second = ReadProtocol(measurement.GetProtocolFileName(strID2), strSuffix2, null);
			int[] targets = new int[second.Columns.Count];
			for(int i = 1; i < second.Columns.Count; i++)
			{
				targets[i] = table.Columns.Count;
				table.Columns.Add("Column" + targets[i], typeof(string)).Caption = second.Columns[i].Caption;
			}
			foreach(DataRow row in second.Rows)
			{
				DataRow target = null;
				foreach(DataRow existing in table.Rows)
				{
					if((DateTime)existing[0] == (DateTime)row[0])
					{
						target = existing;
						break;
					}
				}
				if(target == null)
				{
					target = table.NewRow();
					target[0] = row[0];
					table.Rows.Add(target);
				}
				for(int i = 1; i < second.Columns.Count; i++)
				{
					target[targets[i]] = row[i];
				}
			}
			WriteProtocol(database, table, measurement.GetProtocolFileName(strNewID), strNewID, true);
		}

		/// <summary>
		/// Writes the table (as \see ReadProtocol gives it) as the protocol of the measurement:
		/// one channel a column, its caption split into unit and name again; an empty value
		/// becomes "-". The start and end time are those of the measurement's row, or else those
		/// of the first and last row. bSortByTime puts the rows in time order first.
		/// </summary>
		public void WriteProtocol(Database database, DataTable table, string filename, string measurementID, bool bSortByTime)
		{
			List<DataRow> rows = new List<DataRow>();
			foreach(DataRow row in table.Rows)
			{
				rows.Add(row);
			}
			if(bSortByTime)
			{
				// A stable sort, so rows of the same time keep their order.
				rows = new List<DataRow>(System.Linq.Enumerable.OrderBy(rows, r => (DateTime)r[0]));
			}

			DateTime start = rows.Count > 0 ? (DateTime)rows[0][0] : DateTime.MinValue;
			DateTime end = rows.Count > 0 ? (DateTime)rows[rows.Count - 1][0] : DateTime.MinValue;
			FieldList details = new Measurement(database).GetMeasurementDetails(measurementID, false, false);
			DateTime parsed;
			if(DateTime.TryParse(details.GetField("MeasureTime"), DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out parsed) && parsed != DateTime.MaxValue)
			{
				start = parsed;
			}
			if(DateTime.TryParse(details.GetField("EndTime"), DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out parsed) && parsed != DateTime.MinValue)
			{
				end = parsed;
			}

			XmlProtocol protocol = new XmlProtocol(string.Empty, start, end, null);
			int channels = table.Columns.Count - 1;
			for(int i = 1; i <= channels; i++)
			{
				string caption = table.Columns[i].Caption;
				string name = caption;
				string unit = string.Empty;
				int blank = caption.IndexOf(' ');
				if(!caption.Contains("$special") && blank > 0)
				{
					unit = caption.Substring(0, blank);
					name = caption.Substring(blank + 1);
				}
				protocol.AddChannel(name.Length > 0 ? name : table.Columns[i].ColumnName, unit, -GetDecimals(rows, i));
			}

			foreach(DataRow row in rows)
			{
				string[] values = new string[channels];
				bool[] diluted = new bool[channels];
				for(int i = 1; i <= channels; i++)
				{
					string value = row.IsNull(i) ? string.Empty : Convert.ToString(row[i], CultureInfo.InvariantCulture);
					diluted[i - 1] = value.StartsWith("*");
					value = value.TrimStart('*');
					values[i - 1] = value.Length > 0 ? value : "-";
				}
				protocol.AddValues((DateTime)row[0], values, diluted);
			}

			File.WriteAllText(filename, protocol.FinalizeString(), Encoding.UTF8);
		}

		/// <summary> the most decimals a number of that column has (the channel's precision) </summary>
		private static int GetDecimals(List<DataRow> rows, int column)
		{
			int decimals = 0;
			foreach(DataRow row in rows)
			{
				string value = row.IsNull(column) ? string.Empty : Convert.ToString(row[column], CultureInfo.InvariantCulture);
				double number;
				int point = value.IndexOf('.');
				if(point >= 0 && double.TryParse(value.TrimStart('*'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					decimals = Math.Max(decimals, value.Length - point - 1);
				}
			}
			return decimals;
		}

		private static bool HasCaption(DataTable table, string caption)
		{
			foreach(DataColumn column in table.Columns)
			{
				if(column.Caption == caption)
				{
					return true;
				}
			}
			return false;
		}
	} // class CombineProtocol
}

/*
 * Loads every calibration gas from the database into memory when constructed, sorted by name. It
 * then answers name lookups from that list, and Store writes one gas back to the table and updates
 * the list to match. Empty columns are read as an empty string or 0, so a partly filled row still
 * becomes a gas.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace DalmeRex
{
  /// <summary>
  /// The calibration gases stored in the database (table CalibrationGas), by name.
  /// </summary>
  public class CalibrationGasList
  {
    private readonly Database m_database;
    private readonly List<CalibrationGas> m_gases = new List<CalibrationGas>();

    public CalibrationGasList(Database database)
    {
      m_database = database;
      using (DbCommand command = m_database.CreateCommand("SELECT Name, CylinderID, Manufacturer, ExpiryDate, O2, CO, NO, NO2 FROM CalibrationGas ORDER BY Name"))
      using (DbDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
        {
          DateTime expiry;
          // A missing or unparsable date leaves expiry at DateTime.MinValue. Dates written by
          // Store as yyyy-MM-dd parse back to the same day.
          DateTime.TryParse(Text(reader, 3), CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry);
          m_gases.Add(new CalibrationGas(Text(reader, 0), Text(reader, 1), Text(reader, 2), expiry,
            Number(reader, 4), Number(reader, 5), Number(reader, 6), Number(reader, 7)));
        }
      }
    }

    private static string Text(DbDataReader reader, int i)
    {
      // A NULL column becomes an empty string instead of throwing.
      return reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
    }

    private static float Number(DbDataReader reader, int i)
    {
      // A NULL column becomes 0 instead of throwing.
      return reader.IsDBNull(i) ? 0 : Convert.ToSingle(reader.GetValue(i), CultureInfo.InvariantCulture);
    }

    // The gas of that name; null if there is none.
    public CalibrationGas this[string name]
    {
      // The comparison is an exact, case-sensitive match, and the first gas with that name wins.
      get { return m_gases.Find(gas => gas.Name == name); }
    }

    public string[] Names
    {
      // Gases added by Store are appended at the end, so after a Store this list is no longer
      // sorted by name.
      get { return m_gases.ConvertAll(gas => gas.Name).ToArray(); }
    }

    // Stores the gas under its name; a gas renamed in its dialog replaces the row of its former name.
    public void Store(CalibrationGas gas, string previousName)
    {
      if (!string.IsNullOrEmpty(previousName))
      {
        // When the gas is renamed, for example from "A" to "B", the row "A" is deleted first so
        // that the old name does not remain alongside the new row "B".
        using (DbCommand command = m_database.CreateCommand("DELETE FROM CalibrationGas WHERE Name = @p0", previousName))
          command.ExecuteNonQuery();
      }
      using (DbCommand command = m_database.CreateCommand("INSERT OR REPLACE INTO CalibrationGas (Name, CylinderID, Manufacturer, ExpiryDate, O2, CO, NO, NO2) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
        gas.Name, gas.CylinderID, gas.Manufacturer, gas.ExpiryDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), gas.O2, gas.CO, gas.NO, gas.NO2))
        command.ExecuteNonQuery();
      // The gas being stored always matches its own name, so it is removed here and appended again
      // below; any entry under its previous name that is a different object is dropped as well.
      m_gases.RemoveAll(g => g.Name == gas.Name || (g.Name == previousName && g != gas));
      if (!m_gases.Contains(gas))
        m_gases.Add(gas);
    }
  }
}

using System;
using System.Data.Common;
using System.IO;
using System.Text;
using Obbera.Base;
using Obbera.Base.Log;

namespace DalmeRex
{
  /// <summary>
  /// Access to the stored measurements (table Measurement). A measurement's protocol is the file
  /// "M" + its ID padded to 8 digits + ".XML" in the database folder.
  /// </summary>
  public class Measurement
  {
    private readonly Database m_database;

    public Measurement(Database database)
    {
      m_database = database;
    }

    public string GetProtocolFileName(string measurementID)
    {
      return Path.Combine(m_database.Directory, "M" + measurementID.PadLeft(8, '0') + ".XML");
    }

    // The measurement's row, its Protocol read from the protocol file where the row holds none
    // (Insert writes it there); null where no row has that ID. bCheckSignature is taken by callers
    // that verify signed data, which this database does not hold.
    public FieldList GetMeasurementDetails(string measurementID, bool bCheckSignature, bool bInvariant)
    {
      FieldList details;
      using (DbCommand command = m_database.CreateCommand("SELECT * FROM Measurement WHERE MeasurementID = @p0", measurementID))
      using (DbDataReader reader = command.ExecuteReader())
      {
        if (!reader.Read())
          return null;
        details = m_database.FillFromDataReader(reader, bInvariant);
      }
      if (details.GetField("Protocol").Length == 0 && File.Exists(GetProtocolFileName(measurementID)))
        details.AddField("Protocol", File.ReadAllText(GetProtocolFileName(measurementID), Encoding.UTF8));
      return details;
    }

    // The highest numeric ID plus one ("1" for an empty table).
    public string GetNextMeasurementID()
    {
      using (DbCommand command = m_database.CreateCommand("SELECT MAX(INT(MeasurementID)) FROM Measurement"))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? "1" : (Convert.ToInt64(value) + 1).ToString();
      }
    }

    // A new row; a protocol given as text is written to the measurement's protocol file.
    public DatabaseError Insert(FieldList fields, string strProtocol)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT COUNT(*) FROM Measurement WHERE MeasurementID = @p0", fields.GetField("MeasurementID")))
      {
        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
          return DatabaseError.RecordDuplicateFailed;
      }
      string strInsert = m_database.MakeInsert("Measurement", fields);
      m_database.OnLogMessage(this, new LogEventArgs(LogType.Detail, 9300, strInsert));
      using (DbCommand command = m_database.CreateCommand(strInsert))
      {
        try
        {
          command.ExecuteNonQuery();
        }
        catch (DbException err)
        {
          m_database.ShowDBError(err);
          return DatabaseError.GeneralError;
        }
      }
      if (!string.IsNullOrEmpty(strProtocol))
        File.WriteAllText(GetProtocolFileName(fields.GetField("MeasurementID")), strProtocol, Encoding.UTF8);
      return DatabaseError.NoError;
    }

    // Removes the row and its protocol file.
    public bool Delete(string measurementID)
    {
      if (!m_database.Delete("Measurement", "MeasurementID", measurementID))
        return false;
      string file = GetProtocolFileName(measurementID);
      try
      {
        if (File.Exists(file))
          File.Delete(file);
      }
      catch (IOException)
      {
        return false;
      }
      return true;
    }

    public bool UpdateType(string measurementID, string type)
    {
      using (DbCommand command = m_database.CreateCommand("UPDATE Measurement SET Type = @p0 WHERE MeasurementID = @p1", type, measurementID))
        return command.ExecuteNonQuery() > 0;
    }

    // The measurement with its system's and customer's columns (empty list if there is none).
    public FieldList GetDetailsData(string measurementID)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT Customer.*, System.*, Measurement.* FROM Measurement, System, Customer "
        + "WHERE Measurement.SystemID = System.SystemID AND System.CustomerID = Customer.CustomerID AND Measurement.MeasurementID = @p0", measurementID))
      using (DbDataReader reader = command.ExecuteReader())
      {
        if (reader.Read())
          return m_database.FillFromDataReader(reader, false);
      }
      return new FieldList();
    }

    public string GetFormularID(string measurementID)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT FormularID FROM Measurement WHERE MeasurementID = @p0", measurementID))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? string.Empty : Convert.ToString(value);
      }
    }

    // Links a compliance check (stored as a measurement of its own) to the tested measurement:
    // checkField is one of ComplPreCheckID, ComplPostCheckID, ComplRepeatabilityCheckID and
    // ComplStabilityCheckID.
    public bool SetComplianceCheckID(string measurementID, string checkField, string checkID)
    {
      if (Array.IndexOf(new[] { "ComplPreCheckID", "ComplPostCheckID", "ComplRepeatabilityCheckID", "ComplStabilityCheckID" }, checkField) < 0)
        return false;
      using (DbCommand command = m_database.CreateCommand("UPDATE Measurement SET " + checkField + " = @p0 WHERE MeasurementID = @p1", checkID, measurementID))
        return command.ExecuteNonQuery() > 0;
    }

    // The values entered on the instrument with the measurement (column ApplicationData: one
    // "name=value" a line) are added to data.
    public void GetApplicationData(string measurementID, FieldList data)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT ApplicationData FROM Measurement WHERE MeasurementID = @p0", measurementID))
      {
        object value = command.ExecuteScalar();
        if (null == value || value is DBNull)
          return;
        foreach (string line in Convert.ToString(value).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
          int separator = line.IndexOf('=');
          if (separator > 0)
            data.AddField(line.Substring(0, separator), line.Substring(separator + 1));
        }
      }
    }
  }
}

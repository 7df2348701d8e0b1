using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using Obbera.Base;
using Obbera.Base.Log;

namespace DalmeRex
{
  /// <summary>
  /// Access to the heating systems (table System) of the customers.
  /// </summary>
  public class HeatingSystem
  {
    private readonly Database m_database;

    public HeatingSystem(Database database)
    {
      m_database = database;
    }

    private int Count(string sql, params object[] values)
    {
      using (DbCommand command = m_database.CreateCommand(sql, values))
        return Convert.ToInt32(command.ExecuteScalar());
    }

    // A new system: its key (SystemID) must be unused, and so must its shown ID if it has one. A
    // list without a key gets the next free system number, written into the list.
    public DatabaseError Insert(FieldList fields)
    {
      if (fields.GetField("SystemID").Length == 0)
        fields.SetField("SystemID", GetNextSystemID());
      if (Count("SELECT COUNT(*) FROM System WHERE SystemID = @p0", fields.GetField("SystemID")) > 0)
        return DatabaseError.SystemIDExists;
      if (IsSystemIDShownUsed(fields.GetField("SystemIDShown")))
        return DatabaseError.SystemIDShownExists;

      string strInsert = m_database.MakeInsert("System", fields);
      m_database.OnLogMessage(this, new LogEventArgs(LogType.Detail, 9200, strInsert));
      using (DbCommand command = m_database.Connection.CreateCommand())
      {
        command.CommandText = strInsert;
        try
        {
          command.ExecuteNonQuery();
        }
        catch (DbException err)
        {
          m_database.ShowDBError(err);
          return DatabaseError.SystemErrSave;
        }
      }
      return DatabaseError.NoError;
    }

    // Writes the fields of the list that are columns of System into the system with its SystemID.
    public bool Update(FieldList fields)
    {
      List<string> columns = new List<string>();
      using (DbCommand command = m_database.CreateCommand("SELECT * FROM System WHERE 0 = 1"))
      using (DbDataReader reader = command.ExecuteReader())
      {
        for (int i = 0; i < reader.FieldCount; i++)
          columns.Add(reader.GetName(i));
      }

      StringBuilder sql = new StringBuilder("UPDATE System SET LastChange = @p0");
      List<object> values = new List<object> { m_database.CurrentTimestamp };
      for (int i = 0; i < fields.Count; i++)
      {
        string column = columns.Find(c => string.Equals(c, fields.GetFieldName(i), StringComparison.OrdinalIgnoreCase));
        if (null == column || column == "SystemID" || column == "LastChange")
          continue;
        values.Add(fields.GetField(i));
        sql.Append(", ").Append(column).Append(" = @p").Append(values.Count - 1);
      }
      values.Add(fields.GetField("SystemID"));
      sql.Append(" WHERE SystemID = @p").Append(values.Count - 1);
      m_database.OnLogMessage(this, new LogEventArgs(LogType.Detail, 9201, sql.ToString()));
      using (DbCommand command = m_database.CreateCommand(sql.ToString(), values.ToArray()))
      {
        try
        {
          return command.ExecuteNonQuery() > 0;
        }
        catch (DbException err)
        {
          m_database.ShowDBError(err);
          return false;
        }
      }
    }

    // The next free system number: one more than the highest number among the systems' keys and
    // shown IDs.
    public string GetNextSystemID()
    {
      using (DbCommand command = m_database.CreateCommand("SELECT MAX(MAX(IFNULL(INT(SystemID), 0)), MAX(IFNULL(INT(SystemIDShown), 0))) FROM System"))
      {
        object value = command.ExecuteScalar();
        long last = (null == value || value is DBNull) ? 0 : Convert.ToInt64(value);
        return (last + 1).ToString();
      }
    }

    // The shown ID of the customer's system with that identifier, "-" if the customer has none.
    public string GetSystemIDShownIdentifierCustomerID(string identifier, string customerID)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT SystemIDShown FROM System WHERE Identifier = @p0 AND CustomerID = @p1", identifier, customerID))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? "-" : Convert.ToString(value);
      }
    }

    // The system's row (empty list if there is none).
    public FieldList GetSystemDetails(string systemID, bool bInvariant)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT * FROM System WHERE SystemID = @p0", systemID))
      using (DbDataReader reader = command.ExecuteReader())
      {
        if (reader.Read())
          return m_database.FillFromDataReader(reader, bInvariant);
      }
      return new FieldList();
    }

    // Adds the system's columns to the list as "System" + column (LastChange and ReplikID left out).
    public void FillSystemData(string systemID, FieldList listData, bool bInvariant)
    {
      FieldList fieldsSystem = GetSystemDetails(systemID, bInvariant);
      for (int i = 0; i < fieldsSystem.Count; i++)
      {
        string strFieldName = fieldsSystem.GetFieldName(i);
        if (!strFieldName.Equals("LastChange", StringComparison.OrdinalIgnoreCase) && !strFieldName.Equals("ReplikID", StringComparison.OrdinalIgnoreCase))
          listData.AddField("System" + strFieldName, fieldsSystem.GetField(i));
      }
    }

    // The entries of the system's data sheet (column DataSheet, one "name=value" a line) are added
    // to the list.
    public void GetDataSheet(string systemID, FieldList listData)
    {
      string[] lines = GetSystemDetails(systemID, false).GetField("DataSheet").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string line in lines)
      {
        string[] nameValue = line.Split(new[] { '=' }, 2);
        if (2 == nameValue.Length && nameValue[0].Length > 0)
          listData.AddField(nameValue[0], nameValue[1]);
      }
    }

    // Whether a system already shows that ID (an empty ID is never used).
    public bool IsSystemIDShownUsed(string systemIDShown)
    {
      return !string.IsNullOrEmpty(systemIDShown) && Count("SELECT COUNT(*) FROM System WHERE SystemIDShown = @p0", systemIDShown) > 0;
    }

    // Whether the customer (folder) already has a system with that identifier.
    public bool IsSystemIDFolderUsed(string customerID, string identifier)
    {
      return Count("SELECT COUNT(*) FROM System WHERE CustomerID = @p0 AND Identifier = @p1", customerID, identifier) > 0;
    }

    // The shown ID of the system with that key (empty if there is none).
    public string GetSystemIDShown(string systemID)
    {
      return Value("SELECT SystemIDShown FROM System WHERE SystemID = @p0", systemID);
    }

    // Whether the customer already has a system with that shown ID.
    public bool IsSystemIDShownUsedFolder(string customerID, string systemIDShown)
    {
      return Count("SELECT COUNT(*) FROM System WHERE CustomerID = @p0 AND SystemIDShown = @p1", customerID, systemIDShown) > 0;
    }

    // Whether the customer with that shown ID has a system with that shown ID.
    public bool IsSystemIDShownFolderIDShownUsed(string customerIDShown, string systemIDShown)
    {
      return Count("SELECT COUNT(*) FROM System, Customer WHERE System.CustomerID = Customer.CustomerID AND Customer.CustomerIDShown = @p0 AND System.SystemIDShown = @p1",
        customerIDShown, systemIDShown) > 0;
    }

    // Whether any system has that identifier.
    public bool IsSystemIdentifierUsed(string identifier)
    {
      return Count("SELECT COUNT(*) FROM System WHERE Identifier = @p0", identifier) > 0;
    }

    // The key of the system with that shown ID (empty if there is none).
    public string GetSystemIDFromShownID(string systemIDShown)
    {
      return Value("SELECT SystemID FROM System WHERE SystemIDShown = @p0", systemIDShown);
    }

    // The key of the customer's system with that shown ID (empty if there is none).
    public string GetSystemIDCustomerIDSystemIDShown(string customerID, string systemIDShown)
    {
      return Value("SELECT SystemID FROM System WHERE CustomerID = @p0 AND SystemIDShown = @p1", customerID, systemIDShown);
    }

    private string Value(string sql, params object[] values)
    {
      using (DbCommand command = m_database.CreateCommand(sql, values))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? string.Empty : Convert.ToString(value);
      }
    }

    public void Delete(string systemID)
    {
      m_database.Delete("System", "SystemID", systemID);
    }
  }
}

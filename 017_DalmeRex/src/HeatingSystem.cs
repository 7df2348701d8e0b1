using System;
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

    private DbCommand CreateCommand(string sql, params object[] values)
    {
      DbCommand command = m_database.Connection.CreateCommand();
      command.CommandText = sql;
      for (int i = 0; i < values.Length; i++)
      {
        DbParameter parameter = command.CreateParameter();
        parameter.ParameterName = "@p" + i;
        parameter.Value = values[i];
        command.Parameters.Add(parameter);
      }
      return command;
    }

    private int Count(string sql, params object[] values)
    {
      using (DbCommand command = CreateCommand(sql, values))
        return Convert.ToInt32(command.ExecuteScalar());
    }

    // A new system: its key (SystemID) must be unused.
    public DatabaseError Insert(FieldList fields)
    {
      if (Count("SELECT COUNT(*) FROM System WHERE SystemID = @p0", fields.GetField("SystemID")) > 0)
        return DatabaseError.SystemIDExists;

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

    public void Delete(string systemID)
    {
      m_database.Delete("System", "SystemID", systemID);
    }
  }
}

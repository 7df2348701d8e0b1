using System;
using System.Data.Common;
using Obbera.Base;
using Obbera.Base.Log;

namespace DalmeRex
{
  /// <summary>
  /// The refrigerant bookings (table RefrigerantStock): refills and withdrawals of a system's
  /// refrigerant.
  /// </summary>
  public class RefrigerantStock
  {
    private readonly Database m_database;

    public RefrigerantStock(Database database)
    {
      m_database = database;
    }

    // The highest numeric entry ID plus one ("1" for an empty table).
    public string GetNextEntryID()
    {
      using (DbCommand command = m_database.CreateCommand("SELECT MAX(INT(EntryID)) FROM RefrigerantStock"))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? "1" : (Convert.ToInt64(value) + 1).ToString();
      }
    }

    private static readonly string[] s_columns = { "EntryID", "SystemID", "ExecutionDate", "Refrigerant", "Amount", "Recipient", "ShortName", "BookingDate", "Type" };

    // A new booking from the list's fields of those names.
    public bool Insert(FieldList fields)
    {
      object[] values = Array.ConvertAll(s_columns, c => (object)fields.GetField(c));
      string sql = "INSERT INTO RefrigerantStock (" + string.Join(", ", s_columns) + ", LastChange) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)";
      Array.Resize(ref values, values.Length + 1);
      values[values.Length - 1] = m_database.CurrentTimestamp;
      m_database.OnLogMessage(this, new LogEventArgs(LogType.Detail, 9400, sql));
      using (DbCommand command = m_database.CreateCommand(sql, values))
        return command.ExecuteNonQuery() > 0;
    }
  }
}

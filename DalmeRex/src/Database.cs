using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Obbera.Base;
using Obbera.Base.Log;

namespace DalmeRex
{
  /// <summary>
  /// The program's database: one open SQLite connection to the file, created from the schema on
  /// first use. The SQL functions that the program's Jet-style SQL uses and SQLite lacks are
  /// registered here, so that SQL runs unchanged.
  /// </summary>
  public class Database : IDisposable
  {
    private SqliteConnection m_connection;
    private string m_file;

    public event LogEvent LogMessage;

    static Database()
    {
      SqliteFunction.RegisterFunction(typeof(UCaseFunction));
      SqliteFunction.RegisterFunction(typeof(IntFunction));
    }

    // A database that connectJET opens.
    public Database()
    {
    }

    public Database(string file)
    {
      connectJET(file);
    }

    // Opens the database file (the program's SQLite file stands in for the Jet .mdb).
    public void connectJET(string file)
    {
      m_file = Path.GetFullPath(file);
      System.IO.Directory.CreateDirectory(Path.GetDirectoryName(m_file));
      bool isNew = !File.Exists(m_file);
      m_connection = new SqliteConnection("Data Source=" + m_file + ";Version=3;");
      m_connection.Open();
      if (isNew)
        CreateSchema();
    }

    private void CreateSchema()
    {
      string script;
      using (Stream stream = typeof(Database).Assembly.GetManifestResourceStream("DalmeRex.Schema.sql"))
      using (StreamReader reader = new StreamReader(stream))
      {
        script = reader.ReadToEnd();
      }
      using (DbCommand command = m_connection.CreateCommand())
      {
        command.CommandText = script;
        command.ExecuteNonQuery();
      }
    }

    public DbConnection Connection
    {
      get { return m_connection; }
    }

    // A command on the connection whose values @p0, @p1 … are taken as parameters.
    public DbCommand CreateCommand(string sql, params object[] values)
    {
      DbCommand command = m_connection.CreateCommand();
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

    // The folder of the database file, where protocol files and templates live.
    public string Directory
    {
      get { return Path.GetDirectoryName(m_file); }
    }

    public string FileName
    {
      get { return m_file; }
    }

    // Timestamps are written as text in this form.
    public string CurrentTimestamp
    {
      get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    public void ShowDBError(DbException err)
    {
      OnLogMessage(this, new LogEventArgs(LogType.Error, 9000, err.Message));
      MessageBox.Show(err.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public void OnLogMessage(object sender, LogEventArgs e)
    {
      if (null != LogMessage)
        LogMessage(sender, e);
    }

    // The reader's current row as a field list; numbers and dates in the invariant culture when
    // bInvariant is set, else in the program's location.
    public FieldList FillFromDataReader(DbDataReader dataReader, bool bInvariant)
    {
      IFormatProvider format = bInvariant ? CultureInfo.InvariantCulture : (IFormatProvider)Localize.Location;
      FieldList fields = new FieldList();
      for (int i = 0; i < dataReader.FieldCount; i++)
      {
        object value = dataReader.IsDBNull(i) ? null : dataReader.GetValue(i);
        fields.AddField(dataReader.GetName(i), ValueToString(value, format));
      }
      return fields;
    }

    private static string ValueToString(object value, IFormatProvider format)
    {
      if (null == value)
        return string.Empty;
      if (value is DateTime)
        return ((DateTime)value).ToString("G", format);
      IConvertible convertible = value as IConvertible;
      return null != convertible ? convertible.ToString(format) : value.ToString();
    }

    private List<string> GetColumns(string table)
    {
      List<string> columns = new List<string>();
      using (DbCommand command = m_connection.CreateCommand())
      {
        command.CommandText = "PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")";
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            columns.Add(reader.GetString(1));
        }
      }
      return columns;
    }

    // An INSERT statement for the fields of the list that are columns of the table.
    public string MakeInsert(string table, FieldList fields)
    {
      List<string> columns = GetColumns(table);
      StringBuilder names = new StringBuilder();
      StringBuilder values = new StringBuilder();
      for (int i = 0; i < fields.Count; i++)
      {
        string column = columns.Find(c => string.Equals(c, fields.GetFieldName(i), StringComparison.OrdinalIgnoreCase));
        if (null == column)
          continue;
        if (names.Length > 0)
        {
          names.Append(", ");
          values.Append(", ");
        }
        names.Append(column);
        values.Append("'").Append(fields.GetField(i).Replace("'", "''")).Append("'");
      }
      if (null != columns.Find(c => c.Equals("LastChange", StringComparison.OrdinalIgnoreCase)) && !fields.IsAvailable("LastChange"))
      {
        names.Append(", LastChange");
        values.Append(", '").Append(CurrentTimestamp).Append("'");
      }
      return "INSERT INTO " + table + " (" + names + ") VALUES (" + values + ")";
    }

    public bool Delete(string table, string keyColumn, string value)
    {
      using (DbCommand command = CreateCommand("DELETE FROM " + table + " WHERE " + keyColumn + " = @p0", value))
      {
        try
        {
          command.ExecuteNonQuery();
          return true;
        }
        catch (DbException err)
        {
          ShowDBError(err);
          return false;
        }
      }
    }

    public DataSet FillDataSet(string sql)
    {
      DataSet dataSet = new DataSet();
      using (SqliteDataAdapter adapter = new SqliteDataAdapter(sql, m_connection))
      {
        adapter.Fill(dataSet);
      }
      return dataSet;
    }

    public void Dispose()
    {
      m_connection.Dispose();
    }

    [SqliteFunction(Name = "UCASE", Arguments = 1, FuncType = FunctionType.Scalar)]
    private class UCaseFunction : SqliteFunction
    {
      public override object Invoke(object[] args)
      {
        return (args[0] == null || args[0] is DBNull) ? args[0] : Convert.ToString(args[0], CultureInfo.InvariantCulture).ToUpperInvariant();
      }
    }

    // Jet's INT(): the whole part of a number; text that is no number gives NULL.
    [SqliteFunction(Name = "INT", Arguments = 1, FuncType = FunctionType.Scalar)]
    private class IntFunction : SqliteFunction
    {
      public override object Invoke(object[] args)
      {
        double value;
        if (args[0] == null || args[0] is DBNull
          || !double.TryParse(Convert.ToString(args[0], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
          return DBNull.Value;
        return (long)Math.Floor(value);
      }
    }
  }
}

using System;
using System.Data.Common;
using Obbera.Base;

namespace DalmeRex
{
  /// <summary>
  /// The program's settings, kept as name/value pairs in the database (table Config; values
  /// for this machine only in ConfigMachine). A name not stored yet reads as its default.
  /// </summary>
  public class Config
  {
    private readonly Database m_database;

    public Config(Database database)
    {
      m_database = database;
    }

    #region stored values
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

    private string Read(string sql, string strDefault, params object[] values)
    {
      using (DbCommand command = CreateCommand(sql, values))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? strDefault : Convert.ToString(value);
      }
    }

    public string getValue(string name, string strDefault)
    {
      return Read("SELECT Value FROM Config WHERE Name = @p0", strDefault, name);
    }

    public void setValue(string name, string value)
    {
      using (DbCommand command = CreateCommand("INSERT OR REPLACE INTO Config (Name, Value) VALUES (@p0, @p1)", name, value))
        command.ExecuteNonQuery();
    }

    // Values that hold for this computer only (e.g. how often the program was started here).
    public string getValueMachine(string name, string strDefault)
    {
      return Read("SELECT Value FROM ConfigMachine WHERE Machine = @p0 AND Name = @p1", strDefault, Environment.MachineName, name);
    }

    public void setValueMachine(string name, string value)
    {
      using (DbCommand command = CreateCommand("INSERT OR REPLACE INTO ConfigMachine (Machine, Name, Value) VALUES (@p0, @p1, @p2)", Environment.MachineName, name, value))
        command.ExecuteNonQuery();
    }

    // Long values (lists, layouts) are kept in the same table; SQLite's text has no length limit.
    public string getValueLong(string name, string strDefault)
    {
      return getValue(name, strDefault);
    }

    public void setValueLong(string name, string value)
    {
      setValue(name, value);
    }

    public string getValueLongMachine(string name, string strDefault)
    {
      return getValueMachine(name, strDefault);
    }

    public void setValueLongMachine(string name, string value)
    {
      setValueMachine(name, value);
    }

    private bool GetBool(string name, bool bDefault)
    {
      return "1" == getValue(name, bDefault ? "1" : "0");
    }

    private void SetBool(string name, bool value)
    {
      setValue(name, value ? "1" : "0");
    }
    #endregion

    #region program options
    // Customers are kept in folders (customer numbers shown to the user); off: the NONAME customer.
    public bool HasFolder
    {
      get { return GetBool("HasFolder", false); }
      set { SetBool("HasFolder", value); }
    }

    public bool IsCustomerIDNumeric
    {
      get { return GetBool("IsCustomerIDNumeric", true); }
      set { SetBool("IsCustomerIDNumeric", value); }
    }

    // Editions whose instruments keep a country in their address data.
    public bool HasCountryInAddressData(ProgramType programType)
    {
      return programType == ProgramType.Service || programType == ProgramType.EasyEmission;
    }

    public bool HasHeizungscheck
    {
      get { return GetBool("HasHeizungscheck", false); }
      set { SetBool("HasHeizungscheck", value); }
    }

    public bool HasComplianceTest
    {
      get { return GetBool("HasComplianceTest", false); }
      set { SetBool("HasComplianceTest", value); }
    }

    // Channel names of the read protocols, "$"-delimited, for the report designer.
    public string AvailableChannels
    {
      get { return getValueLong("AvailableChannels", string.Empty); }
      set { setValueLong("AvailableChannels", value); }
    }
    #endregion

    #region instruments in use
    public bool IsLogger
    {
      get { return GetBool("IsLogger", true); }
      set { SetBool("IsLogger", value); }
    }

    public bool IsObbera312
    {
      get { return GetBool("IsObbera312", true); }
      set { SetBool("IsObbera312", value); }
    }

    public bool IsObbera314
    {
      get { return GetBool("IsObbera314", true); }
      set { SetBool("IsObbera314", value); }
    }

    public bool IsObbera320
    {
      get { return GetBool("IsObbera320", true); }
      set { SetBool("IsObbera320", value); }
    }

    public bool IsObbera324
    {
      get { return GetBool("IsObbera324", true); }
      set { SetBool("IsObbera324", value); }
    }

    public bool IsObbera330
    {
      get { return GetBool("IsObbera330", true); }
      set { SetBool("IsObbera330", value); }
    }

    public bool IsObbera350
    {
      get { return GetBool("IsObbera350", true); }
      set { SetBool("IsObbera350", value); }
    }

    public bool IsObbera350_2010
    {
      get { return GetBool("IsObbera350_2010", true); }
      set { SetBool("IsObbera350_2010", value); }
    }

    public bool IsObbera300_2018
    {
      get { return GetBool("IsObbera300_2018", true); }
      set { SetBool("IsObbera300_2018", value); }
    }

    public bool IsObbera330_380
    {
      get { return GetBool("IsObbera330_380", true); }
      set { SetBool("IsObbera330_380", value); }
    }

    // Whether this installation may offer the instrument at all; only the stored value grants it.
    public bool IsObbera300_2018_Allowed
    {
      get { return GetBool("IsObbera300_2018_Allowed", false); }
    }

    public bool IsObbera330_380_Allowed
    {
      get { return GetBool("IsObbera330_380_Allowed", false); }
    }
    #endregion
  }
}

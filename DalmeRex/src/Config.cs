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
    private string Read(string sql, string strDefault, params object[] values)
    {
      using (DbCommand command = m_database.CreateCommand(sql, values))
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
      using (DbCommand command = m_database.CreateCommand("INSERT OR REPLACE INTO Config (Name, Value) VALUES (@p0, @p1)", name, value))
        command.ExecuteNonQuery();
    }

    // Values that hold for this computer only (e.g. how often the program was started here).
    public string getValueMachine(string name, string strDefault)
    {
      return Read("SELECT Value FROM ConfigMachine WHERE Machine = @p0 AND Name = @p1", strDefault, Environment.MachineName, name);
    }

    public void setValueMachine(string name, string value)
    {
      using (DbCommand command = m_database.CreateCommand("INSERT OR REPLACE INTO ConfigMachine (Machine, Name, Value) VALUES (@p0, @p1, @p2)", Environment.MachineName, name, value))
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

    // Customers and their systems are kept (off: measurements only).
    public bool IsCustomerManagement
    {
      get { return GetBool("IsCustomerManagement", true); }
      set { SetBool("IsCustomerManagement", value); }
    }

    public bool IsSystemIDNumeric
    {
      get { return GetBool("IsSystemIDNumeric", true); }
      set { SetBool("IsSystemIDNumeric", value); }
    }

    // Editions whose instruments keep a country in their address data.
    public bool HasCountryInAddressData(ProgramType programType)
    {
      return programType == ProgramType.Service || programType == ProgramType.EasyEmission;
    }

    // Names of the measurement channels read so far, '$'-separated.
    public string AvailableChannels
    {
      get { return getValueLong("AvailableChannels", string.Empty); }
      set { setValueLong("AvailableChannels", value); }
    }

    public bool HasHeizungscheck
    {
      get { return GetBool("HasHeizungscheck", false); }
      set { SetBool("HasHeizungscheck", value); }
    }

    #endregion

    #region customer import
    // The last import's source file and kind (0 text file, 1 Access, 2 Excel).
    public string ImportFile
    {
      get { return getValue("ImportFile", string.Empty); }
      set { setValue("ImportFile", value); }
    }

    public int ImportType
    {
      get { int type; return int.TryParse(getValue("ImportType", "0"), out type) ? type : 0; }
      set { setValue("ImportType", value.ToString()); }
    }

    // Whether a text file's first line (its header) is left out of the import.
    public bool IsFirstImportLineIgnored
    {
      get { return GetBool("IsFirstImportLineIgnored", true); }
      set { SetBool("IsFirstImportLineIgnored", value); }
    }

    // The field the import maps the source's column (counted from 0) to.
    public string GetImportColumn(int column)
    {
      return getValue("ImportColumn" + column, string.Empty);
    }

    public void SetImportColumn(string field, int column)
    {
      setValue("ImportColumn" + column, field);
    }
    #endregion

    #region configuration (module Configure)
    // The heating-system screens keep the data of the French maintenance attestation (boiler
    // classes, smoke outlet, last service).
    public bool HasAttestationDEntretien(ProgramType programType)
    {
      return GetBool("HasAttestationDEntretien", false);
    }

    public bool IsTaskManagement
    {
      get { return GetBool("IsTaskManagement", false); }
      set { SetBool("IsTaskManagement", value); }
    }

    public bool IsDataSheet
    {
      get { return GetBool("IsDataSheet", false); }
      set { SetBool("IsDataSheet", value); }
    }

    public bool LogCommunication
    {
      get { return GetBool("LogCommunication", false); }
      set { SetBool("LogCommunication", value); }
    }

    public bool SynchronizeTime
    {
      get { return GetBool("SynchronizeTime", true); }
      set { SetBool("SynchronizeTime", value); }
    }

    public bool AutoUpdateCheck
    {
      get { return GetBool("AutoUpdateCheck", true); }
      set { SetBool("AutoUpdateCheck", value); }
    }

    public bool ShowOffsetFactor
    {
      get { return GetBool("ShowOffsetFactor", false); }
      set { SetBool("ShowOffsetFactor", value); }
    }

    public bool IsDemo
    {
      get { return GetBool("IsDemo", false); }
      set { SetBool("IsDemo", value); }
    }

    public bool HasComplianceTest
    {
      get { return GetBool("HasComplianceTest", false); }
      set { SetBool("HasComplianceTest", value); }
    }

    public bool UseEmulatorComplianceTesting
    {
      get { return GetBool("UseEmulatorComplianceTesting", false); }
      set { SetBool("UseEmulatorComplianceTesting", value); }
    }

    // The compliance test method (Obbera.Modul.Compliance.TestMethod) of the calibration checks.
    public int ComplianceTestingMethod
    {
      get { int method; return int.TryParse(getValue("ComplianceTestingMethod", "0"), out method) ? method : 0; }
      set { setValue("ComplianceTestingMethod", value.ToString()); }
    }

    public bool CheckMeasurementSignature
    {
      get { return GetBool("CheckMeasurementSignature", false); }
      set { SetBool("CheckMeasurementSignature", value); }
    }

    public bool IsObbera350Maritime
    {
      get { return GetBool("IsObbera350Maritime", false); }
      set { SetBool("IsObbera350Maritime", value); }
    }

    public bool IsObbera350_2010_Fake
    {
      get { return GetBool("IsObbera350_2010_Fake", false); }
      set { SetBool("IsObbera350_2010_Fake", value); }
    }

    public bool IgnoreObbera330_380BoxStatus
    {
      get { return GetBool("IgnoreObbera330_380BoxStatus", false); }
      set { SetBool("IgnoreObbera330_380BoxStatus", value); }
    }

    public bool IsObbera360
    {
      get { return GetBool("IsObbera360", false); }
      set { SetBool("IsObbera360", value); }
    }

    public bool IsObbera560
    {
      get { return GetBool("IsObbera560", false); }
      set { SetBool("IsObbera560", value); }
    }

    public string OwnerCompany
    {
      get { return getValue("OwnerCompany", ""); }
      set { setValue("OwnerCompany", value); }
    }

    public string OwnerStreet
    {
      get { return getValue("OwnerStreet", ""); }
      set { setValue("OwnerStreet", value); }
    }

    public string OwnerCity
    {
      get { return getValue("OwnerCity", ""); }
      set { setValue("OwnerCity", value); }
    }

    public string OwnerCountry
    {
      get { return getValue("OwnerCountry", ""); }
      set { setValue("OwnerCountry", value); }
    }

    public string OwnerPhone
    {
      get { return getValue("OwnerPhone", ""); }
      set { setValue("OwnerPhone", value); }
    }

    public string OwnerMobile
    {
      get { return getValue("OwnerMobile", ""); }
      set { setValue("OwnerMobile", value); }
    }

    public string OwnerFax
    {
      get { return getValue("OwnerFax", ""); }
      set { setValue("OwnerFax", value); }
    }

    public string OwnerEmail
    {
      get { return getValue("OwnerEmail", ""); }
      set { setValue("OwnerEmail", value); }
    }

    public string OwnerHomepage
    {
      get { return getValue("OwnerHomepage", ""); }
      set { setValue("OwnerHomepage", value); }
    }

    // The owner's data (the user's own company) as report fields, named as its settings.
    public void FillOwnerData(FieldList listData)
    {
      listData.AddField("OwnerCompany", OwnerCompany);
      listData.AddField("OwnerStreet", OwnerStreet);
      listData.AddField("OwnerCity", OwnerCity);
      listData.AddField("OwnerCountry", OwnerCountry);
      listData.AddField("OwnerPhone", OwnerPhone);
      listData.AddField("OwnerMobile", OwnerMobile);
      listData.AddField("OwnerFax", OwnerFax);
      listData.AddField("OwnerEmail", OwnerEmail);
      listData.AddField("OwnerHomepage", OwnerHomepage);
    }

    // Connections of the 2010-family instruments: a name of Obbera350ConnectionType (USB, Bluetooth,
    // SerialPort, CanUsb1 …), as the instrument page of the configuration stores it.
    public Obbera350Connection Connection324
    {
      get { return GetConnection350("Connection324"); }
      set { setValue("Connection324", value.Type.ToString()); }
    }

    public Obbera350Connection Connection350
    {
      get { return GetConnection350("Connection350"); }
      set { setValue("Connection350", value.Type.ToString()); }
    }

    // Country version of a first-generation 350 (a value of its Country350).
    public int Country350
    {
      get { return Convert.ToInt32(getValue("Country350", "0")); }
      set { setValue("Country350", value.ToString()); }
    }

    // Whether the read module offers to switch an instrument to USB mass storage.
    public bool IsEnablingMSDAllowed
    {
      get { return GetBool("IsEnablingMSDAllowed", false); }
      set { SetBool("IsEnablingMSDAllowed", value); }
    }

    private Obbera350Connection GetConnection350(string strName)
    {
      Obbera350ConnectionType type;
      Enum.TryParse(getValue(strName, "USB"), true, out type);
      return new Obbera350Connection(type);
    }

    // Preferred units, as codes (see Configure's units pages).
    public string PreferedTemperature
    {
      get { return getValue("PreferedTemperature", "0"); }
      set { setValue("PreferedTemperature", value); }
    }

    public string PreferedLength
    {
      get { return getValue("PreferedLength", "0"); }
      set { setValue("PreferedLength", value); }
    }

    public string PreferedPressure
    {
      get { return getValue("PreferedPressure", "0"); }
      set { setValue("PreferedPressure", value); }
    }

    public string PreferedRefrigerant
    {
      get { return getValue("PreferedRefrigerant", "0"); }
      set { setValue("PreferedRefrigerant", value); }
    }

    public string PreferedOilAmount
    {
      get { return getValue("PreferedOilAmount", "0"); }
      set { setValue("PreferedOilAmount", value); }
    }

    public string PreferedAltitude
    {
      get { return getValue("PreferedAltitude", "0"); }
      set { setValue("PreferedAltitude", value); }
    }

    // The look of the program's windows.
    public string ColorScheme
    {
      get { return getValue("ColorScheme", "Blue"); }
      set { setValue("ColorScheme", value); }
    }

    // The program's language (a culture name; empty: the system's), taken at the start.
    public string Language
    {
      get { return getValue("Language", ""); }
      set { setValue("Language", value); }
    }

    // The logger's measurement interval in seconds.
    public string LoggerInterval
    {
      get { return getValue("LoggerInterval", "60"); }
      set { setValue("LoggerInterval", value); }
    }

    // The folder the last backup of the database went to.
    public string BackupFolder
    {
      get { return getValue("BackupFolder", ""); }
      set { setValue("BackupFolder", value); }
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

    public bool IsObbera300
    {
      get { return GetBool("IsObbera300", false); }
      set { SetBool("IsObbera300", value); }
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
      set { SetBool("IsObbera330_380_Allowed", value); }
    }
    #endregion
  }
}

using System;
using System.Data.Common;
using Obbera.Base;

namespace DalmeRex
{
  /// <summary>
  /// Access to the data entry forms (table Formular: the form and its template; table
  /// FormularData: the values entered, one row a field).
  /// </summary>
  public class Formular
  {
    private readonly Database m_database;

    public Formular(Database database)
    {
      m_database = database;
    }

    // The form's row (with "Template"); its entered values go into data.
    public FieldList GetFormularDetails(string formularID, bool bInvariant, FieldList data)
    {
      FieldList details = new FieldList();
      using (DbCommand command = m_database.CreateCommand("SELECT * FROM Formular WHERE FormularID = @p0", formularID))
      using (DbDataReader reader = command.ExecuteReader())
      {
        if (reader.Read())
          details = m_database.FillFromDataReader(reader, bInvariant);
      }
      using (DbCommand command = m_database.CreateCommand("SELECT FieldName, FieldValue FROM FormularData WHERE FormularID = @p0", formularID))
      using (DbDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
          data.AddField(reader.GetString(0), reader.IsDBNull(1) ? string.Empty : reader.GetString(1));
      }
      return details;
    }

    // Stores the form's values, replacing those it had.
    public void WriteData(string formularID, FieldList data)
    {
      using (DbTransaction transaction = m_database.Connection.BeginTransaction())
      {
        using (DbCommand command = m_database.CreateCommand("DELETE FROM FormularData WHERE FormularID = @p0", formularID))
          command.ExecuteNonQuery();
        for (int i = 0; i < data.Count; i++)
        {
          using (DbCommand command = m_database.CreateCommand("INSERT INTO FormularData (FormularID, FieldName, FieldValue) VALUES (@p0, @p1, @p2)", formularID, data.GetFieldName(i), data.GetField(i)))
            command.ExecuteNonQuery();
        }
        transaction.Commit();
      }
    }
  }
}

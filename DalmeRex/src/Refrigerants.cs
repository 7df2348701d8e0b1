/*
 * Reads the refrigerant names from the database, sorted by name. Each call runs the query again,
 * and nothing is cached.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace DalmeRex
{
  /// <summary>
  /// The refrigerants the program knows (table Refrigerants).
  /// </summary>
  public class Refrigerants
  {
    private readonly Database m_database;

    public Refrigerants(Database database)
    {
      m_database = database;
    }

    public string[] GetAllKnownRefrigerants()
    {
      List<string> names = new List<string>();
      using (DbCommand command = m_database.Connection.CreateCommand())
      {
        command.CommandText = "SELECT Name FROM Refrigerants ORDER BY Name";
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            names.Add(reader.GetString(0));
        }
      }
      return names.ToArray();
    }
  }
}

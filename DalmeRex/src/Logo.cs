using System;
using System.Data.Common;
using System.Drawing;
using System.IO;

namespace DalmeRex
{
  /// <summary>
  /// The user's logo for reports, kept as image bytes in table Logo.
  /// </summary>
  public class Logo
  {
    private readonly Database m_database;

    public Logo(Database database)
    {
      m_database = database;
    }

    // The stored logo; with none stored, an empty (transparent) image.
    public Bitmap UserLogo
    {
      get
      {
        using (DbCommand command = m_database.Connection.CreateCommand())
        {
          command.CommandText = "SELECT Image FROM Logo ORDER BY LogoID LIMIT 1";
          byte[] bytes = command.ExecuteScalar() as byte[];
          if (null == bytes || bytes.Length == 0)
            return new Bitmap(1, 1);
          return new Bitmap(new MemoryStream(bytes));
        }
      }
    }
  }
}

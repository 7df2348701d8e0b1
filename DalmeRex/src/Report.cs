using System;
using System.Data.Common;
using Obbera.Base;

namespace DalmeRex
{
  /// <summary>
  /// The report templates (table Report): a name, a description, the culture they were made in
  /// and the template's XML.
  /// </summary>
  public class Report
  {
    private readonly Database m_database;

    public Report(Database database)
    {
      m_database = database;
    }

    // Name and description of every template, by name.
    public FieldList AvailableTemplates()
    {
      FieldList templates = new FieldList();
      using (DbCommand command = m_database.CreateCommand("SELECT TemplateName, Description FROM Report ORDER BY TemplateName"))
      using (DbDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
          templates.AddField(reader.GetString(0), reader.IsDBNull(1) ? string.Empty : reader.GetString(1));
      }
      return templates;
    }

    private string Read(string column, string name)
    {
      using (DbCommand command = m_database.CreateCommand("SELECT " + column + " FROM Report WHERE TemplateName = @p0", name))
      {
        object value = command.ExecuteScalar();
        return (null == value || value is DBNull) ? null : Convert.ToString(value);
      }
    }

    // The template's XML; null if there is no template of that name.
    public string GetTemplate(string name)
    {
      return Read("TemplateXML", name);
    }

    public string GetDescription(string name)
    {
      return Read("Description", name);
    }

    // Stores the fields TemplateName, Description, Culture and TemplateXML; a template of the
    // same name is replaced.
    public DatabaseError InsertUpdate(FieldList fields)
    {
      using (DbCommand command = m_database.CreateCommand("INSERT OR REPLACE INTO Report (TemplateName, Description, Culture, TemplateXML) VALUES (@p0, @p1, @p2, @p3)",
        fields.GetField("TemplateName"), fields.GetField("Description"), fields.GetField("Culture"), fields.GetField("TemplateXML")))
      {
        try
        {
          command.ExecuteNonQuery();
          return DatabaseError.NoError;
        }
        catch (DbException err)
        {
          m_database.ShowDBError(err);
          return DatabaseError.GeneralError;
        }
      }
    }
  }
}

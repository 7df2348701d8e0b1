using System;
using System.Collections.Generic;

namespace Obbera.Base
{
  /// <summary>
  /// An ordered list of named string values (a database row, a mask's entries, a report's data).
  /// Names are compared without regard to case, as the database compares column names; a name
  /// that is not in the list reads as an empty string.
  /// </summary>
  public class FieldList
  {
    private readonly List<string> m_names = new List<string>();
    private readonly List<string> m_values = new List<string>();

    public int Count
    {
      get { return m_names.Count; }
    }

    public string this[int index]
    {
      get { return m_values[index]; }
    }

    private int IndexOf(string name)
    {
      for (int i = 0; i < m_names.Count; i++)
      {
        if (string.Equals(m_names[i], name, StringComparison.OrdinalIgnoreCase))
          return i;
      }
      return -1;
    }

    // A name already in the list gets the new value in its place.
    public void AddField(string name, string value)
    {
      int index = IndexOf(name);
      if (index < 0)
      {
        m_names.Add(name);
        m_values.Add(value ?? string.Empty);
      }
      else
      {
        m_values[index] = value ?? string.Empty;
      }
    }

    public void SetField(string name, string value)
    {
      AddField(name, value);
    }

    public void SetFieldIfNotNull(string name, string value)
    {
      if (null != value)
        AddField(name, value);
    }

    public string GetField(string name)
    {
      int index = IndexOf(name);
      return index < 0 ? string.Empty : m_values[index];
    }

    public string GetField(int index)
    {
      return m_values[index];
    }

    public string GetFieldName(int index)
    {
      return m_names[index];
    }

    public bool IsAvailable(string name)
    {
      return IndexOf(name) >= 0;
    }

    public void RemoveField(string name)
    {
      int index = IndexOf(name);
      if (index >= 0)
      {
        m_names.RemoveAt(index);
        m_values.RemoveAt(index);
      }
    }

    public void RenameField(string oldName, string newName)
    {
      int index = IndexOf(oldName);
      if (index >= 0)
      {
        RemoveField(newName);
        index = IndexOf(oldName);
        m_names[index] = newName;
      }
    }

    // Takes the named field's value from another list, if that list holds it.
    public void CopyFieldFrom(string name, FieldList source)
    {
      if (source.IsAvailable(name))
        AddField(name, source.GetField(name));
    }

    public void Clear()
    {
      m_names.Clear();
      m_values.Clear();
    }
  }
}

using System;
using Obbera.Base;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// The row a TDataList selected: its data fields by name (empty when nothing is selected).
  /// </summary>
  public class TDataListSelectionEventArgs : EventArgs
  {
    private readonly FieldList m_fieldList;

    public TDataListSelectionEventArgs(FieldList fieldList)
    {
      m_fieldList = fieldList;
    }

    public FieldList FieldList
    {
      get { return m_fieldList; }
    }
  }
}

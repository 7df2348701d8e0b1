using System;
using Obbera.UI;

namespace Obbera.Communication
{
  /// <summary> Asks which of several attached instruments (by serial number) to connect to. </summary>
  public class SelectSerialNumberDialog : SelectFromListDialog
  {
    private readonly string[] m_serialNumbers;

    public SelectSerialNumberDialog(string[] serialNumbers)
      : base(serialNumbers, serialNumbers.Length > 0 ? serialNumbers[0] : null, "", "Serial number")
    {
      m_serialNumbers = serialNumbers;
    }

    /// <summary> The index of the chosen serial number; -1 if none is chosen. </summary>
    public int SelectedSerialNumberIndex
    {
      get { return Array.IndexOf(m_serialNumbers, SelectedValue); }
    }
  }
}

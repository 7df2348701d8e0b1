/*
 * Supplies the program's colours through one shared instance. TextColor follows the system's
 * control text colour.
 */
using System.Drawing;

namespace Obbera.UI
{
  /// <summary>
  /// Colours of the program's windows.
  /// </summary>
  public class ColorScheme
  {
    private static readonly ColorScheme s_instance = new ColorScheme();

    public static ColorScheme Instance
    {
      get { return s_instance; }
    }

    public Color TextColor
    {
      get { return SystemColors.ControlText; }
    }
  }
}

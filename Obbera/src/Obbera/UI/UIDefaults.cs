using System.Drawing;

namespace Obbera.UI
{
  /// <summary>
  /// Look shared by the program's windows and dialogs.
  /// </summary>
  public static class UIDefaults
  {
    public static Color BackColor
    {
      get { return SystemColors.Control; }
    }

    public static Font DialogFont
    {
      get { return SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont; }
    }

    // Screen resolution against the 96 dpi the layouts were made for.
    public static float ScaleFactor
    {
      get
      {
        using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
        {
          return g.DpiX / 96f;
        }
      }
    }
  }
}

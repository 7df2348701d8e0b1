using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A push button whose caption is the resource text of its key.
  /// </summary>
  public class TButtonX : Button
  {
    public TButtonX()
    {
      Width = 100;
      Height = 26;
      FlatStyle = FlatStyle.System;
    }

    public TButtonX(ResourceManager rm, string key) : this()
    {
      Text = Localize.GetText(rm, key);
      Width = System.Math.Max(Width, TextRenderer.MeasureText(Text, Font).Width + 20);
    }
  }
}

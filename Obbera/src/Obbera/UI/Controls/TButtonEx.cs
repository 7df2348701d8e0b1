using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// A TButtonX in a colour scheme: red for a step that cannot be taken yet, green for one that can.
  /// </summary>
  public class TButtonEx : TButtonX
  {
    public enum Schemes
    {
      red,
      green
    }

    public TButtonEx(ResourceManager rm, string key, Schemes scheme) : base(rm, key)
    {
      FlatStyle = FlatStyle.Flat;
      BackColor = scheme == Schemes.red ? Color.LightCoral : Color.LightGreen;
    }
  }
}

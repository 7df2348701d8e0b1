using System.Drawing;

namespace Obbera.Base
{
  /// <summary>
  /// What the main window tells every module of the modules it shows.
  /// </summary>
  public class ModulInfo
  {
    public ModulInfo(int index, string category, string name, Bitmap bitmap)
    {
      Index = index;
      Category = category;
      Name = name;
      Bitmap = bitmap;
    }

    public int Index { get; private set; }
    public string Category { get; private set; }
    public string Name { get; private set; }
    public Bitmap Bitmap { get; private set; }
  }
}

/*
 * Links a ViewIdent to its text form, a byte ident and an Einheit array.
 */
namespace ElnoRex.Obbera330General
{
  public struct IdentInfo
  {
    public ViewIdent viewIdent;
    public string strViewIdent;
    public byte byIdent;
    public Einheit[] units;
  }
}

/*
 * Pairs a ViewIdent and one Einheit with their text forms and byte ident.
 */
namespace ElnoRex.Obbera330General
{
  public struct UserView
  {
    public ViewIdent viewIdent;
    public string strViewIdent;
    public Einheit unit;
    public string strUnit;
    public byte byIdent;
  }
}

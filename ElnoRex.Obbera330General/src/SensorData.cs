/*
 * Holds one sensor cell's type, output ident, and min, actual and max values.
 */
namespace ElnoRex.Obbera330General
{
  public struct SensorData
  {
    public CellTypes cellType;
    public int iOutIdent;
    public float fMin;
    public float fActual;
    public float fMax;
  }
}

/*
 * Holds one live measurement entry as text: name, unit, value, error and average, each with ZIV
 * variants.
 */
namespace ElnoRex.Obbera330General
{
  public struct ActualMeasurementValue
  {
    public string Name;
    public string NameZIV;
    public string Unit;
    public string UnitZIV;
    public string ValueAsString;
    public string Error;
    public string Average;
  }
}

namespace DalmeRex
{
  /// <summary>
  /// Kind of a fuel. DefaultFuels classes fuels as Solid, Gaseous or Fluid; the heating-system
  /// screens (and the stored ComplFuelType) name the same kinds Coal, Gas and Oil.
  /// </summary>
  public enum FuelType
  {
    Invalid = -1,
    Gaseous = 0,
    Gas = Gaseous,
    Fluid = 1,
    Oil = Fluid,
    Solid = 2,
    Coal = Solid
  }
}

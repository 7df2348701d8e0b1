using System;

namespace DalmeRex
{
  /// <summary>
  /// A calibration gas cylinder of the compliance test (table CalibrationGas): its name, maker,
  /// cylinder and expiry date, and the concentrations it holds (O2 in vol%, CO, NO and NO2 in ppm).
  /// </summary>
  public class CalibrationGas
  {
    public CalibrationGas(string sName, string strCylinderID, string strManufacturer, DateTime dtExpiryDate, float fO2, float fCO, float fNO, float fNO2)
    {
      Name = sName;
      CylinderID = strCylinderID;
      Manufacturer = strManufacturer;
      ExpiryDate = dtExpiryDate;
      O2 = fO2;
      CO = fCO;
      NO = fNO;
      NO2 = fNO2;
    }

    public string Name { get; set; }

    public string Manufacturer { get; set; }

    public string CylinderID { get; set; }

    public DateTime ExpiryDate { get; set; }

    public float O2 { get; set; }

    public float CO { get; set; }

    public float NO { get; set; }

    public float NO2 { get; set; }

    // The mean concentration of the gases used before and after a test; a missing gas is left out,
    // null when both are missing.
    private static float? Average(CalibrationGas first, CalibrationGas second, Func<CalibrationGas, float> concentration)
    {
      if (null == first && null == second)
        return null;
      if (null == first || null == second)
        return concentration(first ?? second);
      return (concentration(first) + concentration(second)) / 2;
    }

    public static float? AverageO2(CalibrationGas first, CalibrationGas second)
    {
      return Average(first, second, gas => gas.O2);
    }

    public static float? AverageCO(CalibrationGas first, CalibrationGas second)
    {
      return Average(first, second, gas => gas.CO);
    }

    public static float? AverageNO(CalibrationGas first, CalibrationGas second)
    {
      return Average(first, second, gas => gas.NO);
    }

    public static float? AverageNO2(CalibrationGas first, CalibrationGas second)
    {
      return Average(first, second, gas => gas.NO2);
    }
  }
}

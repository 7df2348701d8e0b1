/*
 * Describes one fuel: flags for user fuel, particle fuel and test gas, a type and an ID, and a set
 * of numeric parameters, each kept both as a float and as a string. FuelList and GetActualFuelData
 * in Obbera330General return this struct.
 */
namespace ElnoRex.Obbera330General
{
  public struct FuelData
  {
    public string Name;
    public bool UserFuel;
    public bool IsParticleFuel;
    public int FuelType;
    public bool IsTestgas;
    /// <summary>
    /// Each f-prefixed float has a str-prefixed partner, but nothing in the struct keeps the two in
    /// step, so code that changes one must update the other itself.
    /// </summary>
    public float fCO2max;
    public string strCO2max;
    public float fO2Bezug;
    public string strO2Bezug;
    public float fVAG;
    public string strVAG;
    public float fHu;
    public string strHu;
    public float fVLmin;
    public string strVLmin;
    public float fH2O;
    public string strH2O;
    public float fQA1;
    public string strQA1;
    public float fQA2;
    public string strQA2;
    public float fQA3;
    public string strQA3;
    public float fQA4;
    public string strQA4;
    public float fQA5;
    public string strQA5;
    public float fQA6;
    public string strQA6;
    public float fQA7;
    public string strQA7;
    public float fQA8;
    public string strQA8;
    public float fQA9;
    public string strQA9;
    public float fQA10;
    public string strQA10;
    public int FuelID;
    public bool Changed;
  }
}

using ElnoRex;

namespace Obbera.Communication
{
  /// <summary> An analyser attached to a USB port: its product id and serial number. </summary>
  public class Analyzer
  {
    public ProductID ProductID;
    public string SerialNumber;

    public Analyzer(ProductID productID, string strSerialNumber)
    {
      ProductID = productID;
      SerialNumber = strSerialNumber;
    }
  }
}

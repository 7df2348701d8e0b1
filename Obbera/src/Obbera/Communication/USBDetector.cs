/*
 * Builds the list of attached analysers by asking the USB driver, product id by product id, how
 * many devices are present, and then for each device's serial number. It returns one Analyzer per
 * device that reported a serial. The result may be empty, and it follows the order of the id
 * table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ElnoRex;
using ElnoRex.Obbera350_2010;

namespace Obbera.Communication
{
  /// <summary>
  /// Lists the analysers of the 2010 family attached to USB, asking the instruments' USB driver
  /// library (obberaEmUSB) for each of their product ids.
  /// </summary>
  public static class USBDetector
  {
    private static readonly ProductID[] s_productIDs =
    {
      ProductID.OBBERA350_CU_1, ProductID.OBBERA350_CU_2, ProductID.OBBERA350_Messbox_1, ProductID.OBBERA350_Messbox_2,
      ProductID.OBBERA330_Messbox_1, ProductID.OBBERA330_Messbox_2, ProductID.OBBERA330_PC_1, ProductID.OBBERA330_PC_2,
      ProductID.OBBERA330_CU_1, ProductID.OBBERA330_CU_2, ProductID.OBBERA320_CU_1, ProductID.OBBERA320_CU_2,
      ProductID.OBBERA310_CU, ProductID.OBBERA310_Messbox
    };

    public static IList<Analyzer> USBAnalyzers()
    {
      List<Analyzer> analyzers = new List<Analyzer>();
      foreach (ProductID productID in s_productIDs)
      {
        uint nDevices = 0;
        // A nonzero return counts as failure, and that product id is skipped.
        if (DriverObbera350_2010.TESTOEMUSB_GetNumberOfDevices((UInt16)productID, ref nDevices) != 0)
          continue;
        for (uint i = 0; i < nDevices; i++)
        {
          // The character beyond MAX_STRING_LENGTH leaves room for the terminating null of the
          // native string.
          StringBuilder sbSerialNumber = new StringBuilder((int)Constants350.MAX_STRING_LENGTH + 1);
          // A device whose serial cannot be read is left out, while the remaining devices are
          // still listed.
          if (DriverObbera350_2010.TESTOEMUSB_GetSerialNumber(i, sbSerialNumber, Constants350.MAX_STRING_LENGTH + 1) == 0)
            analyzers.Add(new Analyzer(productID, sbSerialNumber.ToString()));
        }
      }
      return analyzers;
    }
  }
}

/*
 * Holds one sensor's calibration history: cell type, serial number, ppm-hour counters,
 * recalibration count, unit and an array of CalData records.
 */
using System;

namespace ElnoRex.Obbera330General
{
  public struct SensorCalData
  {
    public CellTypes CellType;
    public DateTime OriginalCalibrationDate;
    public uint SerialNumber;
    public float fPPMHoursMax;
    public float fPPMHoursActual;
    public uint CountRecal;
    public CalData[] Calibrations;
    public Einheit Unit;

    /// <summary>
    /// Sizes Calibrations from numCalibrations, so 0 gives an empty array. A default-constructed
    /// value has Calibrations null, not empty.
    /// </summary>
    public SensorCalData(uint numCalibrations)
    {
      this.CellType = new CellTypes();
      this.OriginalCalibrationDate = new DateTime();
      this.SerialNumber = 0U;
      this.fPPMHoursMax = 0.0f;
      this.fPPMHoursActual = 0.0f;
      this.CountRecal = 0U;
      this.Calibrations = new CalData[(int) numCalibrations];
      this.Unit = Einheit.eUndef;
    }
  }
}

/*
 * Holds one calibration record: its date, Ist and Soll values, NachKalfaktor and a count;
 * SensorCalData keeps arrays of these.
 */
using System;

namespace ElnoRex.Obbera330General
{
  public struct CalData
  {
    public DateTime Date;
    public float Ist;
    public float Soll;
    public float NachKalfaktor;
    public int Count;
  }
}

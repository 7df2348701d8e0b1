namespace ElnoRex.Obbera350_2010
{
    /// <summary> The calibration history of one sensor of a 2010-family instrument. </summary>
    public class SensorCalData350
    {
        public CalData350[] Calibrations;
        public uint CountRecal;
    }
}

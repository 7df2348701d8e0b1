/*
 * Holds the inputs for particle measurement, which are fuel humidity, ambient humidity and ambient
 * temperature, plus a temperature unit text. AreValid range-checks the three numbers, and ToString
 * formats them for display.
 */
namespace ElnoRex.Obbera330General
{
  public struct ParticulatesCoefficients
  {
    private const float MIN_HUMIDITY = 0f;
    private const float MAX_HUMIDITY = 100f;
    private const float MIN_AMB_TEMPERATURE = -20f;
    private const float MAX_AMB_TEMPERATURE = 99.899994f;
    public float FuelHumidity;
    public float AmbientHumidity;
    public float AmbientTemperature;
    public string TemperatureUnit;

    public bool AreValid()
    {
      bool flag = false;
      // All bounds are inclusive, so -20 passes and -20.1 fails. NaN fails every comparison and
      // makes the result false. TemperatureUnit is never checked.
      if ((double) this.FuelHumidity >= (double) MIN_HUMIDITY && (double) this.FuelHumidity <= (double) MAX_HUMIDITY && ((double) this.AmbientHumidity >= (double) MIN_HUMIDITY && (double) this.AmbientHumidity <= (double) MAX_HUMIDITY) && ((double) this.AmbientTemperature >= (double) MIN_AMB_TEMPERATURE && (double) this.AmbientTemperature <= (double) MAX_AMB_TEMPERATURE))
        flag = true;
      return flag;
    }

    public override string ToString()
    {
      // TemperatureUnit is left out of this text.
      return "FuelHumidity: " + this.FuelHumidity + " || AmbientTemperature: " + this.AmbientTemperature + " || AmbientHumidity: " + this.AmbientHumidity;
    }
  }
}

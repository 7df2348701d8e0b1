namespace ElnoRex.Obbera350_2010
{
    /// <summary> A logger programme of a 2010-family instrument. </summary>
    public class LoggerProgramme2010 : LoggerProgramme
    {
    }
}

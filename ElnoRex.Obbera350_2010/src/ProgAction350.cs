namespace ElnoRex.Obbera350_2010
{
    /// <summary> What the measuring programme of the selected box is told to do. </summary>
    public enum ProgAction350
    {
        Start,
        Stop,
        GoOn,
        Restart,
        ResetState,
    }
}

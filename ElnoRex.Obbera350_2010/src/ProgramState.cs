namespace ElnoRex.Obbera350_2010
{
    /// <summary> State of the measuring programme of a box (short form of E_MEASPROG_STATE). </summary>
    public enum ProgramState
    {
        Invalid,
        Null,
        Waiting,
        WaitingForZeroing,
        WaitingForRinse,
        WaitingForRampUp,
        WaitingForTestData,
        Running,
        Terminated,
    }
}

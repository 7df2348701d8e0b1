namespace ElnoRex.Obbera350_2010
{
    /// <summary> What a measuring box is doing (read from its MEAS_STATUS). </summary>
    public enum StatusBox
    {
        UndefinedPhase,
        Idle,
        Initializing,
        FreshAir,
        Zeroing,
        Stabilization,
        Measuring,
        Deadtime,
        WaitExit,
        WaitRamp,
        WaitRinse,
        WaitTest,
        WaitZero,

        StatusBox_idle = Idle,
    }
}

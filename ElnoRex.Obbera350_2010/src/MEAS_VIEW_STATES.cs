namespace ElnoRex.Obbera350_2010
{
    /// <summary> MEAS_STATUS.byMeasState (running is 2, as Online reads it; the other numbers are chosen here and the stand-in uses the same). </summary>
    internal enum MEAS_VIEW_STATES : byte
    {
        E_MEAS_VIEW_STATE_INIT_UNKNOWN = 0,
        E_MEAS_VIEW_STATE_IDLE = 1,
        E_MEAS_VIEW_STATE_RUNNING = 2,
        E_MEAS_VIEW_STATE_STARTUP = 3,
        E_MEAS_VIEW_STATE_RINSE = 4,
        E_MEAS_VIEW_STATE_ZERO = 5,
        E_APP_STATE_ZERO_WANTS_START = 6,
        E_MEAS_VIEW_STATE_STABILZATION = 7,
        E_MEAS_VIEW_STATE_DEADTIME = 8,
        E_MEAS_VIEW_STATE_WAIT_EXIT = 9,
        E_MEAS_VIEW_STATE_WAIT_RAMP = 10,
        E_MEAS_VIEW_STATE_WAIT_RINSE = 11,
        E_MEAS_VIEW_STATE_WAIT_TEST = 12,
        E_MEAS_VIEW_STATE_WAIT_ZERO = 13,
    }
}

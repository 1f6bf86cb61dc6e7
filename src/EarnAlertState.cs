// Phases of the reward alert's slide in / pause / slide out.
public enum EarnAlertState
{
    Idle,
    Enter,
    Pause,
    Leave,
}

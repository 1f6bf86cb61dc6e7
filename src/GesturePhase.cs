// Where a gesture is in its life: began, in progress, ended; END for a finished tap or finger lift, RELEASE for a let-go drag.
public enum GesturePhase
{
    GE_NONE,
    GE_BEGIN,
    GE_PROGRESS,
    GE_END,
    END,
    RELEASE
}

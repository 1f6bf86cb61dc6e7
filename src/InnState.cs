// State of an inn slot card: empty, a hero available, busy exploring, or expired.
public enum InnState
{
    VACANT,
    AVAILABLE,
    BUSY,
    EXPIRED,
}

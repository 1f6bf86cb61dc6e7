// Look of the guide pointer of BouncyArrow (set from an int lead type).
public enum ArrowType
{
    Arrow = 0,
    Finger = 1,
}

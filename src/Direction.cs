// Neighbour directions of a grid PathPoint.
public enum Direction
{
    Upper,
    Lower,
    Left,
    Right,
}

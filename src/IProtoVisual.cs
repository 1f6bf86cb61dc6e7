// Marks a game-data entry with a visual.
public interface IProtoVisual
{
}

// Marks a game-data entry that is an item of the world.
public interface IProtoItem
{
}

// Marks a game-data entry with a prefab.
public interface IProtoPrefab
{
}

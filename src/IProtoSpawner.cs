// A game-data entry whose building spawns a named visual.
public interface IProtoSpawner
{
    string spawnName { get; set; }
}

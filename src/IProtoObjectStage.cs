// Marks a game-data entry with an object stage.
public interface IProtoObjectStage
{
}

// Marks a game-data entry with a waiting stage.
public interface IProtoWaitStage
{
}

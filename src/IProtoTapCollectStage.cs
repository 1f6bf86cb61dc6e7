// Marks a game-data entry with a tap-to-collect stage.
public interface IProtoTapCollectStage
{
}

// Marks a game-data entry with a tool-interaction stage.
public interface IProtoToolInteractStage
{
}

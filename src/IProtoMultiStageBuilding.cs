// Marks a game-data entry built in construction stages.
public interface IProtoMultiStageBuilding
{
}

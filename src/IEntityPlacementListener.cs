// A world object told when the placement controller selects or deselects it for moving.
public interface IEntityPlacementListener
{
    void OnSelect();
    void OnDeselect();
}

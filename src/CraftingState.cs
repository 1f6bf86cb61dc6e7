// Where a workshop stands: idle, making something, or done.
public enum CraftingState
{
    Ground = 0,
    Working = 1,
    Done = 2,
}

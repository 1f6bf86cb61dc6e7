// A game-data entry whose building grows items that are harvested.
public interface IProtoHarvestable
{
    int fastFinishCost { get; set; }
    int growthTimeSeconds { get; set; }
    int harvestGrowthRate { get; set; }
    int itemCap { get; set; }
    string lootItem { get; set; }
}

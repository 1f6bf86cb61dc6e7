// What a quest task counts: owning items, gaining or spending them, game events, buying, building, selling, levels.
public enum QuestTaskType
{
    Have = 0,
    Collect = 1,
    Spend = 2,
    Generic = 3,
    Buy = 4,
    Build = 5,
    Sell = 6,
    Level = 7,
}

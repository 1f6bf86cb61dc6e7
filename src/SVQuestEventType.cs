// What happened to a quest; lower values matter more to the quest indicator (Unknown least).
public enum SVQuestEventType
{
    Completable = 0,
    Available = 1,
    Progress = 2,
    COMPLETE = 3,
    Dismissed = 4,
    Unknown = 5,
}

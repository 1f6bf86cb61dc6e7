// Where a quest stands. The decompiled callers use several names for each state; they are aliases here.
public enum ProtoQuestState
{
    // not started: requirements not met yet
    Locked = 0,
    NotStarted = Locked,
    Uncompleted = Locked,

    // requirements met, not started
    Unlocked = 1,

    // running: tasks in progress
    Active = 2,
    ACTIVE = Active,
    eActive = Active,
    eCurrent = Active,
    PQS_ACTIVE = Active,
    RUNNING = Active,
    IN_PROGRESS = Active,
    INCOMPLETE = Active,
    Accomplished = Active,

    // every task done, reward not yet taken
    Complete = 3,
    PlayerCanTurnIn = Complete,

    // rewarded and finished
    Completed = 4,
    Reward = Completed,
    COMPLETE = Completed,
    COMPLETED = Completed,
    QUEST_COMPLETED = Completed,
    QUEST_STATE_COMPLETE = Completed,
    eCompleted = Completed,
}

// The tutorial quest that the local game is following now.
public static class LocalMonitor
{
    public static ProtoQuest cur_quest;
}

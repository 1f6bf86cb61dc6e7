// The chat of the player's current alliance.
public static class AllianceChatManager
{
    // The alliance's conversation, or null when the player is in no alliance.
    public static SVConversationInfo Conversation
    {
        get
        {
            AllianceInfo alliance = AllianceManager.CurrentAlliance;
            return alliance == null ? null : SVConversationInfo.Get(alliance.ChatConversationId);
        }
    }
}

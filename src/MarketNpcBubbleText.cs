/// <summary>
/// Pairs an NPC bubble type and key with its content string.
/// </summary>
public class MarketNpcBubbleText
{
	public NpcBubbleType npcType;

	public NpcBubbleKey key;

	public string content;
}

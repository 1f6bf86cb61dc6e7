/// <summary>
/// Holds a from/to point pair and an NPC type name, all defaulting to empty.
/// </summary>
public class MarketPathInValidate
{
	public string from = string.Empty;

	public string to = string.Empty;

	public string npcTypeName = string.Empty;
}

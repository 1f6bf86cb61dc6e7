/// <summary>
/// Builds a text record from one XML node by reading the npcType and npcState child elements and
/// five per-language string elements. For each name it takes the "_text" value of the first
/// matching child. A field whose child list is null or empty keeps its string.Empty initializer, so
/// a node that lacks some languages still yields a usable object.
/// </summary>
public class BubbleTextConf
{
	public string npcType = string.Empty;

	public string npcState = string.Empty;

	public string chineseStr = string.Empty;

	public string chineseTraditionalStr = string.Empty;

	public string englishStr = string.Empty;

	public string japaneseStr = string.Empty;

	public string koreanStr = string.Empty;

	/// <summary>
	/// Each field follows the same steps: fetch the child list by element name, and only if it has
	/// at least one entry read the first node. Further children with the same name are ignored.
	/// </summary>
	internal static BubbleTextConf Load(XMLNode node)
	{
		BubbleTextConf bubbleTextConf = new BubbleTextConf();
		XMLNodeList nodeList = node.GetNodeList("npcType");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.npcType = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("npcState");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.npcState = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("chineseStr");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.chineseStr = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("chineseTraditionalStr");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.chineseTraditionalStr = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("englishStr");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.englishStr = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("japaneseStr");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.japaneseStr = (nodeList[0] as XMLNode).GetValue("_text");
		}
		nodeList = node.GetNodeList("koreanStr");
		if (nodeList != null && nodeList.Count > 0)
		{
			bubbleTextConf.koreanStr = (nodeList[0] as XMLNode).GetValue("_text");
		}
		return bubbleTextConf;
	}
}

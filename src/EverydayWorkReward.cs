/// <summary>
/// Holds one reward tier: id, points needed, reward item and count.
/// </summary>
public class EverydayWorkReward 
{
	public int id;
	public int needPoint;
	public string rewardItem;
	public int rewardCount;
}

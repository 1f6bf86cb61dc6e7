/// <summary>
/// Holds four public fields for one reward entry: id, count, catureRate and type.
/// </summary>
public class BoxRandomReward
{
	public string id;

	public int count;

	public int catureRate;

	public int type;
}

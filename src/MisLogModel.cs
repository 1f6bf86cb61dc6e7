/// <summary>
/// Records a mission's rewards from parallel arrays: exp comes from rewardValues[3], mis_type from
/// the mission found by id, and coin, hard_cash or energy from entries of type 1, 2 or 4.
/// </summary>
public class MisLogModel
{
    public int id;
    public int exp;
    public int hard_cash;
    public int coin;
    public int energy;
    public int mis_type;

    /// <summary>
    /// Set id before calling, since the mission lookup uses it; rewardValues needs index 3 and at
    /// least as many entries as rewardTypes, and a repeated type keeps its last value.
    /// </summary>
    public void parseData( int[] rewardValues, int[] rewardTypes)
    {
        exp = rewardValues[3];
        mis_type = (int)ShopData.getMissionDataByID(id).type;

        int rewardLength = rewardTypes.Length;
        for(int i=0; i < rewardLength; i++)
        {
            if (rewardTypes[i] == 1 ) coin = rewardValues[i];
            else if ( rewardTypes[i] == 2) hard_cash = rewardValues[i];
            else if (rewardTypes[i] == 4) energy = rewardValues[i];
        }
    }
}

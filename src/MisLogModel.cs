public class MisLogModel
{
    public int id;
    public int exp;
    public int hard_cash;
    public int coin;
    public int energy;
    public int mis_type;

    public void parseData( int[] obj1, int[] obj2)
    {
        exp = obj1[3];
        mis_type = (int)ShopData.getMissionDataByID(id).type;

        int rewardLength = obj2.Length;
        for(int i=0; i < rewardLength; i++)
        {
            if (obj2[i] == 1 ) coin = obj1[i];
            else if ( obj2[i] == 2) hard_cash = obj1[i];
            else if (obj2[i] == 4) energy = obj1[i];
        }
    }
}

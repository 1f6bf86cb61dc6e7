/// <summary>
/// Holds one star NPC's unlock flag, level and xp, starting locked at level 0 with 0 xp.
/// </summary>
public class MarketStarNpcData
{
    public int id;
    public bool unlock;
    public int level;
    public int xp;

    public MarketStarNpcData(int id)
    {
        this.id = id;
        unlock = false;
        level = 0;
        xp = 0;
    }
}

// The player icon that an achievement mission unlocks when it reaches the given star.
public class UserIconEarn
{
    public int id;
    public int star;

    public UserIconEarn(int id, int star)
    {
        this.id = id;
        this.star = star;
    }
}

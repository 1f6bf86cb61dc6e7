// One entry of the handbook (TuJian, config Tujians>0>Tujian): the item, its page and place, and where
// "go" leads (a farm object or market item id) when jumping is allowed.
public class TuJianItem
{
    public string id;
    public int tab;
    public int sorting;
    public bool allowedToJump;
    public string jump;
}

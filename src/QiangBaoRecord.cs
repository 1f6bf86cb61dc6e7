// One of the player's "开心抢宝" entries: which prize, whether it won, the keys given back, and whether collected (status 1).
public class QiangBaoRecord
{
    public string uuid = string.Empty;
    public int id;
    public int win;
    public int num;
    public int status;
}

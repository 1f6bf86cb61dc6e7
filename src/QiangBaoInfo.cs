// One prize of the "开心抢宝" draw: how many joined, how many may, and whether it is open (status 0).
public class QiangBaoInfo
{
    public int id;
    public int num;
    public int maxNum;
    public int status;
}

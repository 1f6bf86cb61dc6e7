/// <summary>
/// Plain data rows for the farm's configuration tables: animal categories with prices, timings,
/// atlas path and sprite-name prefixes, breeding rows that map a pair of parent ids to weighted
/// children, and the experience needed per level. TinyFarmManager keeps lists of each for pricing,
/// breeding and levels.
/// </summary>
public class TinyFarmAnimalsCategory
{
    public int id;                                 //ID
    public int category;                           //种类
    public string name;                            //名称
    public int growTime;                           //孵化时间
    public int growCoin;                           //孵化掉落金币
    public int growExp;                            //孵化掉落经验
    public Currency.Item buyPrice;                        //购买价格
    public Currency.Item salePrice;                       //出售价格
    public int shopOrder;                          //商店排序
    public int isHot;                              //是否热销
    public int moodNeed;                           //培养需要的宠物等级
    public int moodPrice;                          //培养所需的价格
    public string atlas;                           //图集
    public string[] forward;                       //前进动作
    public string[] back;                          //后退动作
    public string[] forwardidle;                    //前进闲置动作
    public string[] backidle;                       //后退闲置动作
    public float scale;                            // 缩放
    public float shadowScale;                       //阴影缩放
    public string[] sound;                          //播放音频
}
public class TinyFarmMoods
{
    public int id1;
    public int id2;
    /// <summary>
    /// Weights are compared with a roll of 0 to 99: with odds1 40 and odds2 35, rolls 0 to 39 give
    /// child1, 40 to 74 child2, and the rest child3.
    /// </summary>
    public int odds1;
    public int child1;
    public int odds2;
    public int child2;
    public int odds3;
    public int child3;
}
public class TinyFarmExps
{
    public int level;
    public int exp;
}

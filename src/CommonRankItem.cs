using System.Collections.Generic;

// One row of a CommonRankData list, read from its JSON object.
public class CommonRankItem
{
    public int rankNum = -1;
    public long uid;
    public string nickname = string.Empty;
    public long score;

    public void Parse(Dictionary<string, object> dict)
    {
        rankNum = dict.GetOrDefault("rank", -1);
        uid = dict.GetOrDefault("uid", 0L);
        nickname = dict.GetOrDefault("nickname", string.Empty);
        score = dict.GetOrDefault("score", 0L);
    }
}

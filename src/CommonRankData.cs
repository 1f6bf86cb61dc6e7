using System.Collections.Generic;

// A rank list answered by the publisher's rank service: the raw answer, the player's own row and the rows.
public class CommonRankData
{
    public string data;
    public CommonRankItem myRank;
    public List<CommonRankItem> ranks;
}

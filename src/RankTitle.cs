/*
 * Fills one row of a ranking list, putting a rank number, a name, an id and a score-like value
 * into four labels. It adds extra handling for the local player and for market boards. Setup takes
 * an IRank whose concrete class must match its type field, and SetupNew takes a generic
 * CommonRankItem. Both then show a medal sprite in place of the number for places 1 to 3 and pick
 * an alternating background from titleId. Request_FindFriend fetches friend data over HTTP and
 * overwrites the name label from the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using DorroLio;
using HTTP;
using CYRINO.Dravalin;
using RalmeBex;
using UnityEngine.SceneManagement;

public class RankTitle : MonoBehaviour {

    /// <summary>
    /// Row background; its sprite switches between icon1 and icon2 by titleId parity.
    /// </summary>
    public UISprite bgSprite;

    public UISprite rankIcon;
    /// <summary>
    /// The four column labels are shared by all boards, so their meaning depends on rantype. For
    /// FARMLEVEL, for example, the third shows the player id and the fourth the player level.
    /// </summary>
    public UILabel tilePaiming;
    public UILabel tileJiazuming;
    public UILabel tileJiazudengji;
    public UILabel tileFanrongdu;

    /// <summary>
    /// Set from the data at the start of Setup and SetupNew.
    /// </summary>
    public RankType rantype;


    /// <summary>
    /// Serializable so Unity can show and store it in the inspector; it pairs a rank type with a
    /// string.
    /// </summary>
    [System.Serializable]
    public class TitleItem
    {
        public RankType rankType;
        public string tille;
    }


    

    public GameObject market_level_obj;
    /// <summary>
    /// Level icon slots for market boards; the setup methods show only the first smallLevel of
    /// them.
    /// </summary>
    public GameObject[] market_level;
    public GameObject market_lv;

    /// <summary>
    /// Row index used for background parity: 0, 2 and 4 get icon2, while 1 and 3 get icon1.
    /// </summary>
    public int titleId = 0;

    public UIForwardEvents forwardEvents;

    public RankOperation rankOperationPrefab;

    public long joyid;

    [SerializeField]
    private string icon1 = "zhuangpanbaidi";
    [SerializeField]
    private string icon2 = "zhuangpanhuidi";

    /// <summary>
    /// Falls back to a UIForwardEvents on the same GameObject when none was assigned in the
    /// inspector.
    /// </summary>
    void Start () {
        if (forwardEvents == null)
        {
            forwardEvents = GetComponent<UIForwardEvents>();
        }
	}

	/// <summary>
	/// Each case casts t with as and then reads its fields, so the runtime class of t must match
	/// t.type, or the cast yields null and the field read throws. Types with no case, such as
	/// TAONIU or COINTREE, leave the labels untouched, but the medal check below still runs on the
	/// label's existing text.
	/// </summary>
	public void Setup<T>(T t) where T : IRank
	{
        rantype = t.type;
		switch (rantype)
		{
            case RankType.FAMILYLEVEL:
                {
                    FamilyRank item = t as FamilyRank;


                    tilePaiming.text =item.familyRank.ToString();
                    tileJiazuming.text = item.familyName;
                    tileJiazudengji.text = item.familyLevel.ToString();
                    tileFanrongdu.text = item.familyLeaderName;

                    
                }
                break;
            case RankType.FARMLEVEL:
                {
                    FarmRank item = t as FarmRank;
                    tilePaiming.text = item.playerRank.ToString();
                    tileJiazuming.text = item.playerName;
                    tileJiazudengji.text = item.playerId.ToString();
                    tileFanrongdu.text = item.playerLevel.ToString();

                    // On the local player's row, the name sent by the server is replaced by the
                    // locally registered name.
                    if (item.playerId == SocialNet.UserID)
                    {
                        tileJiazuming.text = GameRegister.getPlayerName();
                    }

                    
                    
                }
                break;
            case RankType.FAMILYPERSONCONTRIBUTTION:
                {
                    FamilyPersonGongxianRank item = t as FamilyPersonGongxianRank;
                    
                    
                    tilePaiming.text = item.playerRank.ToString();
                    tileJiazuming.text = item.playerName;
                    tileJiazudengji.text = item.playerId.ToString();
                    tileFanrongdu.text = item.playerGongxian.ToString();
                    if (item.playerId == SocialNet.UserID)
                    {
                        tileJiazuming.text = GameRegister.getPlayerName();
                    }
                }
                break;
            case RankType.FAMILYREDPACK:
                {
                    FamilyPersonRedPackRank item = t as FamilyPersonRedPackRank;
                    
                    
                    tilePaiming.text = item.playerRank.ToString();
                    tileJiazuming.text = item.playerName;
                    tileJiazudengji.text = item.playerId.ToString();
                    tileFanrongdu.text = item.playerRedPack.ToString();
              
                    if (item.playerId == SocialNet.UserID)
                    {
                        tileJiazuming.text = GameRegister.getPlayerName();
                    }
                }
                break;
            case RankType.MARKETLEVEL:
                {
                    MarketRank item = t as MarketRank;
                    
                    tilePaiming.text = item.playerRank.ToString();
                    tileJiazuming.text = item.playerName;
                    // An empty server name falls back to the placeholder "nick"; Equals is called
                    // on playerName, so it must not be null.
                    if (item.playerName.Equals(string.Empty))
                    {
                        tileJiazuming.text = "nick"; 
                    }
                    tileJiazudengji.text = item.playerId.ToString();
                    // On the local player's row the id column shows realUid when UseNewRank is on
                    // and playerId when it is off, and the name is always the local one.
                    if (item.playerId == SocialNet.UserID)
                    {
                        tileJiazudengji.text = GameCenter.Instance.realUid.ToString();
                        if (!GlobalConfigSingleton.config.UseNewRank)
                        {
                            tileJiazudengji.text =  item.playerId.ToString(); ;
                        }
                        tileJiazuming.text = GameRegister.getPlayerName();
                    }
                    
                    
                    // The price is written to the label, but the label is hidden because the price
                    // is shown as level icons instead.
                    tileFanrongdu.text = item.marketPrise.ToString();
                    tileFanrongdu.gameObject.SetActive(false);  //隐藏本金
                    market_level_obj.SetActive(true);
                    // The price maps to a price level and then to a config holding an icon and
                    // smallLevel. With smallLevel 3 and five slots, slots 0–2 show the icon and
                    // slots 3–4 are hidden. A null config leaves the slots as they were.
                    int priseLevel = MarketConfManager.instance.GetPriseLevel(item.marketPrise);
                    MarketPriseLevelConf mplc = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(priseLevel);
                    if(mplc!=null)
                    {
                        for(int s = 0; s < market_level.Length; s++)
                        {
                            market_level[s].GetComponent<UISprite>().spriteName = mplc.icon;
                            market_level[s].SetActive(s < mplc.smallLevel);
                        }
                    }
                }
                break;
            case RankType.MARKETSELL:
                {
                    MarketSellRank item = t as MarketSellRank;
                    
                    tilePaiming.text = item.playerRank.ToString();
                    tileJiazuming.text = item.playerName;
                    if(item.playerName.Equals(string.Empty))
                    {
                        tileJiazuming.text = "nick";
                    }
                    tileJiazudengji.text = item.playerId.ToString();
                    if(item.playerId == SocialNet.UserID)
                    {
                        tileJiazudengji.text = GameCenter.Instance.realUid.ToString();
                        if (!GlobalConfigSingleton.config.UseNewRank)
                        {
                            tileJiazudengji.text =  item.playerId.ToString(); ;
                        }
                        tileJiazuming.text = GameRegister.getPlayerName();
                    }
                    
                    tileFanrongdu.text = item.marketSell.ToString();
                }
                break;
			default:
				break;
		}
        
		// The medal check compares label text, so it works for any case that wrote a plain number.
		// Ranks 1–3 get a distinct rankIcon sprite and hide the number label, while any other
		// value hides the icon instead. Neither object is switched back on here.
		if (tilePaiming.text.Equals("1"))
		{
            rankIcon.spriteName = "jindai";
            tilePaiming.gameObject.SetActive(false);
		}
        else if (tilePaiming.text.Equals("2"))
		{
            rankIcon.spriteName = "yingdai";
            tilePaiming.gameObject.SetActive(false);
		}
        else if (tilePaiming.text.Equals("3"))
		{
            rankIcon.spriteName = "tongdai";
            tilePaiming.gameObject.SetActive(false);
        }
		else
		{
			rankIcon.gameObject.SetActive(false);
		}

        bgSprite.spriteName = titleId % 2 == 0 ? icon2 : icon1;

    }

    //排行榜通用创建方法
    public void SetupNew(RankType t, CommonRankItem data)
    {
        // Only MARKETLEVEL and MARKETSELL are handled; uid and score become text by concatenating
        // them with an empty string.
        rantype = t;

        switch (rantype)
        {
            
            case RankType.MARKETLEVEL:
                {

                    tilePaiming.text = data.rankNum.ToString();
                    // An empty nickname gets a placeholder that depends on language: a Chinese one
                    // when GameLanguage is Chinese, otherwise "nick". Unlike Setup, the local
                    // player's row gets no substitution.
                    tileJiazuming.text = data.nickname.Equals(string.Empty) ?  (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese?"欧阳":"nick") : data.nickname;
                    tileJiazudengji.text = data.uid + "";
                    tileFanrongdu.text = data.score + "";
                    tileFanrongdu.gameObject.SetActive(false);  
                    market_level_obj.SetActive(true);
                    // score is cast to int before the price-level lookup; the icon handling after
                    // it mirrors the MARKETLEVEL case in Setup.
                    int priseLevel = MarketConfManager.instance.GetPriseLevel((int)data.score);
                    MarketPriseLevelConf mplc = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(priseLevel);
                    if (mplc != null)
                    {
                        for (int s = 0; s < market_level.Length; s++)
                        {
                            market_level[s].GetComponent<UISprite>().spriteName = mplc.icon;
                            market_level[s].SetActive(s < mplc.smallLevel);
                        }
                    }
                }
                break;
            case RankType.MARKETSELL:
                {

                    tilePaiming.text = data.rankNum.ToString();
                    // This board has no fallback for an empty nickname.
                    tileJiazuming.text = data.nickname;
                    tileJiazudengji.text = data.uid + "";
                    tileFanrongdu.text = data.score + "";
                }
                break;
            default:
                break;
        }



        // Same medal rule as in Setup: ranks 1–3 swap the number for a sprite, and any other rank
        // hides the icon.
        if (tilePaiming.text.Equals("1"))
        {
            rankIcon.spriteName = "jindai";
            tilePaiming.gameObject.SetActive(false);
        }
        else if (tilePaiming.text.Equals("2"))
        {
            rankIcon.spriteName = "yingdai";
            tilePaiming.gameObject.SetActive(false);
        }
        else if (tilePaiming.text.Equals("3"))
        {
            rankIcon.spriteName = "tongdai";
            tilePaiming.gameObject.SetActive(false);
        }
        else
        {
            rankIcon.gameObject.SetActive(false);
        }

        bgSprite.spriteName = titleId % 2 == 0 ? icon2 : icon1;

    }

    public void Set()
    {

    }

	void OnBtn()
	{
        
	}

    void ShowToaste(GameObject target, bool sliding)
    {
        // Shows a 1.5-second info toast saying family features open at player level 5. It then
        // unsubscribes itself from SVDialog.DialogClosing, so it runs once per subscription.
        ToasterHelper.ShowInfoToaster("您当前等级未达到5级，5级开启家族功能", 1.5f);
        SVDialog.DialogClosing -= ShowToaste;
    }

    void OnClick()
    {
    }

    public void Request_FindFriend(ulong uuid)
    {
        // Sends the friend lookup with uuid filled into the fid query parameter;
        // Response_FindFriend handles the reply.
        SocialNet.sendWithCheck(Response_FindFriend, "logic=Friend&type=3&fid={0}", uuid);
    }
    void Response_FindFriend(HTTP.Request obj)
    {
        // A failed request ends handling here, as does a reply carrying an error key, so only a
        // reply without errors updates the label.
        if (SocialNet.checkRequestForErrors(obj))
        {
            return;
        }
        // Expects the body to be a JSON object; the cast to a dictionary throws for any other
        // top-level JSON value.
        var packet = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(obj.response.Text);
        object val;
        if (packet.TryGetValue("error", out val))
        {
            return;
        }

        // FriendInfo reads its fields from the parsed dictionary; only its name is used, and it
        // overwrites the row's name label.
        FriendInfo info = new FriendInfo(packet);

        tileJiazuming.text = info.name;
    }
}

/*
 * Shows one grow-up reward row with its level, the prise icons for that level, and a button whose
 * state depends on the player's prise level, the claimed flag and whether the Chengzhang gift is
 * bought. SetUp stores the reward and draws the row. The static pay event from
 * WelfareGiftPackageDialog redraws the row after a purchase, and OnCollect grants the items, marks
 * the row claimed and hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WelfareGrowUpDialog : MonoBehaviour {

    public UILabel desc_label;

    public GameObject btn_needLevel;
    public GameObject btn_Get_obj;
    public GameObject btn_Get_obj_NeedUnlock;
    public GameObject Horizon_cell;
    public GameObject Horizon_cell_root;

    public GameObject already_collect_obj;
    public static event System.Action onGetGrowupReward;
    public UISprite[] priseIcons;

    GrowUpReward _growUpReward;

    WelfareDialog_GiftPackage _parent;
    List<WelfareGift.GiftItem> _listGiftItems;
    
    // Use this for initialization
    void Start () 
    {
        // The event is static, so the matching removal in OnDestroy stops calls into destroyed
        // rows. SetUp must run before a payment fires the event, since UpdateMessage reads
        // _growUpReward.
        WelfareGiftPackageDialog.OnGiftPayEvent += OnGiftPayEvtCall;
	}
    void OnDestroy()
    {
        WelfareGiftPackageDialog.OnGiftPayEvent -= OnGiftPayEvtCall;
    }

    void OnGiftPayEvtCall(WelfareGift gift)
    {
        UpdateMessage();
    }
    public void SetUp(GrowUpReward growUpReward, WelfareDialog_GiftPackage parent)
    {
        _growUpReward = growUpReward;
        _parent = parent;
        _listGiftItems = _growUpReward.items;
        UpdateMessage();
        CreateHorizonItems();
    }

    void CreateHorizonItems()
    {
        for (int i = 0; i < _listGiftItems.Count; i++)
        {
            var obj = WelfareDialog_GiftPackage.Instance.CreatCell(Horizon_cell, Horizon_cell_root.transform, Vector3.one);
            obj.GetComponent<WelfareHorizoncell>().SetUp(_listGiftItems [i]);
        }
        Horizon_cell_root.GetComponent<UITable>().Reposition();
    }
    #region NewWelfareScene events
    
    /// <summary>
    /// If the level is reached, a claimed row hides itself and the parent table lays out again. An
    /// unclaimed row offers collect only once the Chengzhang gift is bought, and shows the locked
    /// button otherwise. If the level is not reached, only the need-level button shows.
    /// </summary>
    void UpdateMessage()
    {
        var playerPrise = LTComm.Singleton<SuperMarketMgr>.Instance.mPrise;
        var playerPriseLevel = MarketConfManager.instance.GetPriseLevel(playerPrise);
        var levelFormat = GameCenter.Instance.GameLanguage == SystemLanguage.Chinese ? "{0}级奖励" : "Lv.{0}";
        desc_label.text = string.Format(levelFormat, _growUpReward.level);
        SetNeedPriseIcons(_growUpReward.level);
        if (_growUpReward.level <= playerPriseLevel)
        {
            btn_needLevel.SetActive(false);

            var elseItem = WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang);
            var hasBuy = elseItem.IsBuyed;
            if (_growUpReward.AlreadyGet)
            {
                btn_Get_obj.SetActive(false);
                btn_Get_obj_NeedUnlock.SetActive(false);
                already_collect_obj.SetActive(true);
                gameObject.SetActive(false);
                transform.parent.GetComponent<UITable>().Reposition();
            }
            else
            {
                btn_Get_obj.SetActive(hasBuy);
                btn_Get_obj_NeedUnlock.SetActive(!hasBuy);
                already_collect_obj.SetActive(false);
            }
            
        }
        else
        {
            btn_needLevel.SetActive(true);
            btn_Get_obj_NeedUnlock.SetActive(false);
            btn_Get_obj.SetActive(false);
            already_collect_obj.SetActive(false);
        }
    }

    /// <summary>
    /// Refuses with a toast until the Chengzhang gift is bought. Each Treasure_01 entry is replaced
    /// by a reward drawn from AwardManager, and other entries pass through unchanged. AlreadyGet is
    /// set before UpdateMessage so that the redraw hides the row.
    /// </summary>
    void OnCollect()
    {
        var elseItem = WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang);
        if (!elseItem.IsBuyed)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZToaster_Grow"), 1.5f, false);
            return;
        }
        var items = new List<MarketReward>();
        foreach (var item in _listGiftItems)
        {
            var key = "key";
            var amount = 1;
            if(item.key.Equals("Treasure_01"))
            {
                var rward = AwardManager.Instance.reward();
                if (rward != null)
                {
                    key = rward.itemId;
                    amount = rward.amount;
                }
            }else
            {
                key = item.key;
                amount = item.amount;
            }
            items.Add(new MarketReward(key, amount, false));
        }
        if (items.Count > 0)
        {
            MarketRewardsManager.Instance.ShowRewards(items);
        }
        _growUpReward.AlreadyGet = true;
        if (onGetGrowupReward != null)
            onGetGrowupReward();
        UpdateMessage();
        SVGameManager.Instance.SaveUserBlob();//保存
    }

    /// <summary>
    /// Shows the first smallLevel icons with that level's sprite and hides the rest; for example,
    /// smallLevel 3 with five icons shows indices 0 to 2.
    /// </summary>
    private void SetNeedPriseIcons(int needLevel)
    {
        var levelConf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(needLevel);
        for (int i = 0; i < priseIcons.Length; i++)
        {
            if (i < levelConf.smallLevel)
            {
                priseIcons[i].gameObject.SetActive(true);
                priseIcons[i].GetComponent<UISprite>().spriteName = levelConf.icon;
            }
            else
            {
                priseIcons[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
}

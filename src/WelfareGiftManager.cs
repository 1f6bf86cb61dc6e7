/*
 * Loads welfare gift, grow-up reward and award item definitions from three XML text assets in
 * Start, then answers lookups over them. Gifts are found by type and award items by gift id.
 * GiftBuyed and isShowGiftOnNpc report purchase state through each gift's IsBuyed. Lookups made
 * before Start has run see empty lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class WelfareGiftManager : MonoBehaviour
{
    public static WelfareGiftManager Instance;

    public TextAsset Asset_WelfareGift;
    public TextAsset Asset_GrowUpRewards;
    public TextAsset Asset_AwardItems;

    public List<WelfareGift> WelfareGiftList = new List<WelfareGift>();
    public List<GrowUpReward> GrowUpRewardList = new List<GrowUpReward>();
    public List<AwardItem> AwardItemsList = new List<AwardItem>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        readWelfareGiftsXml();
        readGrowUpRewardsXml();
        readAwardItemsXml();
    }

    /// <summary>
    /// Each reader parses its asset and passes every node that the path selects to the type's Load.
    /// The results are appended in file order.
    /// </summary>
    private void readWelfareGiftsXml()
    {
        string text = Asset_WelfareGift.text;

        XMLParser parse = new XMLParser();
        XMLNode node = parse.Parse(text);

        XMLNodeList list = node.GetNodeList("WelfareGifts>0>WelfareGift");
        for (int i = 0; i < list.Count; ++i)
        {
            XMLNode cur = list[i] as XMLNode;

            WelfareGift gift = WelfareGift.Load(cur);

            WelfareGiftList.Add(gift);
        }
    }

    private void readGrowUpRewardsXml()
    {
        string text = Asset_GrowUpRewards.text;

        XMLParser parse = new XMLParser();
        XMLNode node = parse.Parse(text);

        XMLNodeList list = node.GetNodeList("GrowUpRewards>0>GrowUpReward");
        for (int i = 0; i < list.Count; ++i)
        {
            XMLNode cur = list[i] as XMLNode;

            GrowUpReward gift = GrowUpReward.Load(cur);

            GrowUpRewardList.Add(gift);
        }
    }

    private void readAwardItemsXml()
    {
        string text = Asset_AwardItems.text;

        XMLParser parse = new XMLParser();
        XMLNode node = parse.Parse(text);

        XMLNodeList list = node.GetNodeList("AwardItems>0>AwardItem");
        for (int i = 0; i < list.Count; ++i)
        {
            XMLNode cur = list[i] as XMLNode;

            AwardItem awardItem = AwardItem.Load(cur);

           AwardItemsList.Add(awardItem);
        }
    }

    /// <summary>
    /// 根据Type获取
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public WelfareGift GetGiftByType(WelfareGiftType type)
    {
        // Linear scan comparing the stored int type with the enum value. The first match wins, and
        // no match returns null.
        foreach (WelfareGift giftItem in WelfareGiftList)
        {
            if (giftItem.type == (int)type)
            {
                return giftItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list of every award item whose giftId matches, in load order. The list is
    /// empty when none match.
    /// </summary>
    public List<AwardItem> getAwardItemsByGiftId(int id)
    {
        List<AwardItem> list = new List<AwardItem>();
        foreach (AwardItem item in AwardItemsList)
        {
            if (item.giftId == id)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Uses the same gift-id filter, but yields each award's nowItmes, or its nextItems when
    /// buyingItems is false.
    /// </summary>
    public List<List<WelfareGift.GiftItem>> GetListsGiftItemsByGiftId(int id, bool buyingItems = true)
    {
        List<List<WelfareGift.GiftItem>> ListTmp = new List<List<WelfareGift.GiftItem>>();
        foreach (AwardItem item in AwardItemsList)
        {
            if (item.giftId == id)
            {
                ListTmp.Add(buyingItems ? item.nowItmes : item.nextItems);
            }
        }
        return ListTmp;
    }

    /// <summary>
    /// 得到成长礼物列表
    /// </summary>
    /// <returns></returns>
    public List<List<WelfareGift.GiftItem>> GetListsGrowUpItems()
    {
        List<List<WelfareGift.GiftItem>> ListTmp = new List<List<WelfareGift.GiftItem>>();
        foreach (GrowUpReward item in GrowUpRewardList)
        {
            ListTmp.Add(item.items);
        }
        return ListTmp;
    }

    /// <summary>
    /// Counts which of Chengzhang and Xinshou are unbought, giving 0, 1 or 2. Each gift is
    /// dereferenced directly, so both must exist in the loaded list.
    /// </summary>
    public int isShowGiftOnNpc()
    {
        int count_Chengzhang = GetGiftByType(WelfareGiftType.Chengzhang).IsBuyed ? 0 : 1;
        int count_Xinshou = GetGiftByType(WelfareGiftType.Xinshou).IsBuyed ? 0 : 1;
        return count_Chengzhang + count_Xinshou;
    }

    /// <summary>
    /// A type with no matching gift counts as not bought.
    /// </summary>
    public bool GiftBuyed(WelfareGiftType type)
    {
        WelfareGift gift = GetGiftByType(type);
        if (gift != null)
        {
            return gift.IsBuyed;
        }
        return false;
    }

}

/*
 * Adds up the rewards of the growth gift and the level rewards into one row of item counts laid
 * out in a grid. UpdateUI rebuilds the totals on Start, after a welfare gift is paid and after a
 * growth reward is collected. UpdateItems makes one view per item key from the hidden prefab, and
 * RepositionItems shrinks the grid to fit. The events are subscribed in Awake and removed in
 * OnDestroy, so a destroyed component is no longer called.
 */
using UnityEngine;
using System.Collections.Generic;
public class GrowupRewardTotalItems : MonoBehaviour
{
    public WelfareItemCount rewItemPrefab;

    public Dictionary<string, WelfareItemCount> itemsObjets;

    public Dictionary<string, int> items = new Dictionary<string, int>();

    public float withInLineLength = 800f;

    public void Awake()
    {
        rewItemPrefab.gameObject.SetActive(false);
        WelfareGiftPackageDialog.OnGiftPayEvent += OnGiftPay;
        WelfareGrowUpDialog.onGetGrowupReward += OnGetGrowGift;
    }
    void OnGetGrowGift()
    {
        UpdateUI();
    }
    public void OnDestroy()
    {
        WelfareGiftPackageDialog.OnGiftPayEvent -= OnGiftPay;
        WelfareGrowUpDialog.onGetGrowupReward -= OnGetGrowGift;
    }
    void OnGiftPay(WelfareGift obj)
    {
        UpdateUI();
    }
    void Start()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        items.Clear();

        //成长礼包itmes
        WelfareGift grownUpGift = WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang);

        // Only the items of the first award entry are counted, so the list needs at least one
        // entry.
        List<AwardItem> awards = WelfareGiftManager.Instance.getAwardItemsByGiftId(grownUpGift.id);

        foreach (WelfareGift.GiftItem item in awards[0].nowItmes)
        {
            // Items of a bought gift still get a key with 0, so their icon appears with a zero
            // count.
            bool showCount = !grownUpGift.IsBuyed;

            AddItem(item, showCount);

        }


        List<GrowUpReward> growUpRewardList = WelfareGiftManager.Instance.GrowUpRewardList;
        int LEVEL = SVLevelManager.Instance.Level;
        foreach (GrowUpReward reward in growUpRewardList)
        {
            foreach (WelfareGift.GiftItem item in reward.items)
            {
                // Only rewards unlocked at the player's level are counted; an unlocked reward that
                // was already collected adds its key with 0.
                if (LEVEL >= reward.level)
                {
                    AddItem(item, !reward.AlreadyGet);
                }
            }
        }


        UpdateItems(items);

    }

    void UpdateItems(Dictionary<string, int> items)
    {
        if (itemsObjets == null)
            itemsObjets = new Dictionary<string, WelfareItemCount>();

        foreach (KeyValuePair<string, int> item in items)
        {
            // A view is made only the first time a key appears and is reused afterwards; views for
            // keys not in the current totals are left as they are.
            if (!itemsObjets.ContainsKey(item.Key))
            {
                GameObject itemObj = GameObject.Instantiate(rewItemPrefab.gameObject) as GameObject;
                itemObj.SetActive(true);
                itemObj.transform.parent = rewItemPrefab.transform.parent;
                itemObj.transform.localScale = Vector3.one;

                itemsObjets.Add(item.Key, itemObj.GetComponent<WelfareItemCount>());
            }



            //刷数据
            if (itemsObjets.ContainsKey(item.Key))
            {
                itemsObjets[item.Key].setUp(item, true);
            }
        }

        RepositionItems();

    }

    [ContextMenu("刷新~~~")]
    void RepositionItems()
    {
        Transform grid = rewItemPrefab.transform.parent;
        UIGrid gridComps = grid.GetComponent<UIGrid>();
        gridComps.Reposition();

        CoroutineHelper.StartYieldWaitFrameEndCallback(delegate ()
        {
            Vector3 groupSize = grid.GetComponent<ChildrenWidgetsSizeCalculate>().Size;
            float scaleZ = grid.localScale.z;

            // This runs at frame end, after the grid has been repositioned, so the size is
            // current. If the width at the current scale exceeds withInLineLength, x and y are set
            // so the raw width fits: 1000 wide becomes 800 / 1000 = 0.8, and z is kept.
            if (groupSize.x * grid.localScale.x > withInLineLength)
            {
                float scale = withInLineLength / groupSize.x;

                grid.localScale = new Vector3(scale, scale, scaleZ);
            }
        });
    }

    void AddItem(WelfareGift.GiftItem item, bool showCount)
    {
        // Every key is added even when its amount is not counted, so items reached but already
        // taken still appear.
        if (!items.ContainsKey(item.key))
        {
            items.Add(item.key, 0);
        }

        if (showCount)
        {
            items[item.key] += item.amount;
        }
    }
}

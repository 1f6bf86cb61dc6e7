/*
 * Builds the content of one welfare gift page the first time it is enabled. It looks up the gift
 * for mGiftType and its award items, instantiates a layout prefab under the matching parent and
 * hands the gift data to WelfareGiftPackageDialog. Single gifts get a centre cell, and a month
 * gift first waits for a server reply when the net module is needed. Group gifts get a top cell
 * plus, depending on type, grow-up rows, horizontal cells wired to a WelfareJXListControl, or
 * per-award panels.
 */
using UnityEngine;
using System.Collections.Generic;

public class WelfareDialog_GiftPackage : MonoBehaviour {

    public static WelfareDialog_GiftPackage Instance;

    public WelfareGiftType mGiftType;

    public GameObject center_prefab;
    public GameObject center_parent;
    public GameObject top_prefab;
    public GameObject top_parent;
    public GameObject hoz_prefab;
    public GameObject hoz_parent;
    public GameObject grow_prefab;
    public GameObject grow_parent;

    /// <summary>
    /// Set only on paths that build cells. On the month path it stays false until a reply with id
    /// 751 arrives, so after any other reply or an error the next OnEnable tries again.
    /// </summary>
    bool isInit = false;

    public void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        if (!isInit)
            Init();
    }
	
    private void Init()
    {
        WelfareGift curGift = WelfareGiftManager.Instance.GetGiftByType(mGiftType);
        // Every branch reads awdItems[0], so the gift needs at least one award item.
        List<AwardItem> awdItems = WelfareGiftManager.Instance.getAwardItemsByGiftId(curGift.id);
        if (!curGift.isGroup)
        {
            if (curGift.isMonth)
            {
                if (GameCenter.NeedOpenNetModule)
                {
                    // Only reply id 751 builds the cell, though the tip is closed for any reply.
                    // The error callback disconnects the socket and shows the GNotice35 message.
                    RalmeBex.FamilyHelper.Send(657430u, ((int protocalId) =>
                    {
                        RalmeBex.FamilyNetTip.Close();
                        if (protocalId == 751)
                        {
                            isInit = true;
                            // Centre cells are scaled uniformly by the gift's scale: 0.8 gives
                            // (0.8,0.8,0.8). Top, grow and horizontal cells use scale one.
                            GameObject go = CreatCell(center_prefab, center_parent.transform, new Vector3(curGift.scale, curGift.scale, curGift.scale));
                            go.GetComponent<WelfareGiftPackageDialog>().SetUp(curGift, mGiftType, this, GiftLayout.Center, awdItems[0]);
                        }
                    }), () =>
                    {
                        SocketManager.Instance.Disconnect();
                        RalmeBex.FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice35"));
                    });
                }
                else
                {
                    isInit = true;
                    GameObject go = CreatCell(center_prefab, center_parent.transform, new Vector3(curGift.scale, curGift.scale, curGift.scale));
                    go.GetComponent<WelfareGiftPackageDialog>().SetUp(curGift, mGiftType, this, GiftLayout.Center, awdItems[0]);
                }
            }
            else
            {
                isInit = true;
                GameObject go = CreatCell(center_prefab, center_parent.transform, new Vector3(curGift.scale, curGift.scale, curGift.scale));
                go.GetComponent<WelfareGiftPackageDialog>().SetUp(curGift, mGiftType, this, GiftLayout.Center, awdItems[0]);
                // WelfareAdditionInfo is optional on the cell. Its slots take the first award's
                // nowItmes in order and stop at the shorter list, so 5 items and 3 slots fill 3.
                WelfareAdditionInfo addition = go.GetComponent<WelfareAdditionInfo>();
                if (addition != null)
                {
                    for (int i = 0; i < awdItems[0].nowItmes.Count && i < addition.OverrideListItem.Length; i++)
                    {
                        WelfareItemCount item = addition.OverrideListItem[i].GetComponent<WelfareItemCount>();
                        if (item != null)
                        {
                            item.setUp(awdItems[0].nowItmes[i]);
                        }
                    }
                }
            }

        }
        else
        {
            isInit = true;
            GameObject go = CreatCell(top_prefab, top_parent.transform, Vector3.one);
            go.GetComponent<WelfareGiftPackageDialog>().SetUp(curGift, mGiftType, this, GiftLayout.Top, awdItems[0]);

            if (mGiftType == WelfareGiftType.Chengzhang)
            {
                List<List<WelfareGift.GiftItem>> ListTmp = WelfareGiftManager.Instance.GetListsGrowUpItems();
                List<GrowUpReward> growUpRewards = WelfareGiftManager.Instance.GrowUpRewardList;
                // One grow row is created per GrowUpReward in list order, and then the table
                // repositions them.
                for (int i = 0; i < growUpRewards.Count; i++)
                {
                    GameObject go_grow = CreatCell(grow_prefab, grow_parent.transform, Vector3.one);
                    go_grow.GetComponent<WelfareGrowUpDialog>().SetUp(growUpRewards[i], this);
                }
                grow_parent.GetComponent<UITable>().Reposition();
            }
            else if (mGiftType == WelfareGiftType.Jingxuan)
            {
                // Jingxuan gets one horizontal cell per award item in list order. The list and the
                // top cell's dialog go to a WelfareJXListControl, which is added to hoz_parent if
                // it is missing.
                List<WelfareGiftPackageDialog> listGiftPackageDialog = new List<WelfareGiftPackageDialog>();
                for (int i = 0; i < awdItems.Count; i++)
                {
                    GameObject go_hoz = CreatCell(hoz_prefab, hoz_parent.transform, Vector3.one);
                    WelfareGiftPackageDialog gift = go_hoz.GetComponent<WelfareGiftPackageDialog>();
                    listGiftPackageDialog.Add(gift);
                    gift.SetUp(curGift, mGiftType, this, GiftLayout.Horzion, awdItems[i]);
                }

                hoz_parent.GetComponent<UITable>().Reposition();

                WelfareJXListControl wlc = null;
                wlc = hoz_parent.GetComponent<WelfareJXListControl>();
                if (null == wlc)
                    wlc = hoz_parent.AddComponent<WelfareJXListControl>();
                wlc.SetUp(listGiftPackageDialog, go.GetComponent<WelfareGiftPackageDialog>());
            }
            else if (mGiftType == WelfareGiftType.Cangku)
            {
                // Cangku sends award i to the top cell's OverrideListItem[i] with the Top layout,
                // so the prefab needs at least as many slots as there are awards.
                List<AwardItem> awdItemsTmp = WelfareGiftManager.Instance.getAwardItemsByGiftId(curGift.id);
                for (int i = 0; i < awdItemsTmp.Count; i++)
                {
                    go.GetComponent<WelfareAdditionInfo>().OverrideListItem[i].GetComponent<WelfareGiftPackageDialog>().SetUp(curGift, mGiftType, this, GiftLayout.Top, awdItemsTmp[i]);
                }
            }

        }
    }


    /// <summary>
    /// After parenting, local position is reset to zero, because assigning parent keeps the world
    /// position. Then the given scale is applied, and the caller does the setup.
    /// </summary>
    public GameObject CreatCell(GameObject prefab, Transform parent, Vector3 localScale)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = localScale;
        return go;
    }
}

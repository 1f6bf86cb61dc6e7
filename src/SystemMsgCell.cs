/*
 * A UI cell that shows one system message and the awards attached to it. SetUp fills the labels
 * and sorts the award keys with Compare. It then clones the grid template once per award under
 * Content and keeps a MsgAward for each. A click records the message id on SystemMsgContent and
 * sends a request with that id. GetAward hands the stored awards to MarketRewardsManager and hides
 * the cell. ClearAward destroys the spawned children.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CYRINO.Dravalin.ZLocalization;

public class MsgAward
{
    public string awardType;
    public int count;

    public MsgAward(string type, int _count)
    {
        awardType = type;
        count = _count;
    }
}


public class SystemMsgCell : MonoBehaviour {
    Park park;
    Car car;

    SysMsgType msgType;
    public UILabel lblContent;
    public UILabel lblTime;
    public string id;
    public UIEventListener listener;
    public GameObject grid;
    public GameObject Content;
    string[] orderstring = { "coin", "YJ_A" };
    public List<MsgAward> awards = new List<MsgAward>();
    void Awake()
    {
        // AwardId is set before the request is sent, so the id is already recorded when any reply
        // is handled.
        listener.onClick += ((GameObject go) =>
        {
            SystemMsgContent.instance.AwardId = id;
            AlnoLor.FmRequest.Send(657785u, "bw", 0, id);
        });
       


    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void SetUp(string title, Dictionary<string, object> dic, SysMsgType msgType,string id,string time)
    {
        lblContent.text = title;
        this.id = id;
        this.msgType = msgType;
        lblTime.text = time;
        // Award keys are copied into a list because a dictionary's key order cannot be sorted in
        // place.
        List<string> sortlist = dic.Keys.ToList();
        sortlist.Sort(Compare);
        foreach (var k in sortlist)
        {
            var v = LTUtil.GetOrDefault(dic, k,0);

            awards.Add(new MsgAward(k, v));
            GameObject go = NGUITools.AddChild(Content, grid);
            go.SetActive(true);
            go.GetComponent<MsgItemGrid>().Init(k, v);
        }
        Content.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 领取
    /// </summary>
    public void GetAward()
    {
       
        var rewards = new List<MarketReward>();
        ///领取后直接清除
        foreach (var k in awards)
        {
            rewards.Add(new MarketReward(k.awardType, k.count, false));
        }      
        MarketRewardsManager.Instance.ShowRewards(rewards, false);
        // Clearing the list stops a second call from showing the same rewards again.
        awards.Clear();
        this.Content.GetComponent<UIGrid>().Reposition();
        gameObject.SetActive(false);
    }
    public void ClearAward()
    {
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            // Unity delays Object.Destroy until the end of the frame, so childCount stays the same
            // while this loop runs.
            GameObject.Destroy(Content.transform.GetChild(i).gameObject);
        }
        awards.Clear();
        Content.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// A key not in orderstring has index -1, so it sorts before "coin". "coin" against "YJ_A"
    /// compares 0 with 1 and returns -1. The method never returns 0.
    /// </summary>
    int Compare(string a, string b)
    {
        return Array.IndexOf(orderstring,a) < Array.IndexOf(orderstring, b) ? -1 : 1;
    }
}

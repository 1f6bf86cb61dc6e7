/*
 * One friend row in the help dialog: it holds the widgets the dialog fills, starts a visit to that
 * friend, and opens a tooltip with the item counts that don't fit the row. stealNum is the row's
 * per-type totals, assigned by HaoYouBangZhuDialog.initWithData and read by showStealAllInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class HaoYouBangZhuTiao : MonoBehaviour
{
    public string id;

    public UILabel name;

    public FriendInfo friendInfo;
    public GameObject haoyoubangzhutiaoPrefab;

    public UISprite touXiang;

    public UITexture customTouXiang;

    public GameObject muKuangBG;
    public GameObject muKuang;
    public GameObject vipBG;
    public GameObject vip;

    public GameObject wuping1;
    public GameObject wuping2;
    public GameObject wuping3;
    public GameObject wuping4;

    public UILabel num1;
    public UILabel num2;
    public UILabel num3;
    public UILabel num4;

    public GameObject vipRight;
    public UILabel vipNum;

    public HaoYouBangZhuTiao1 stealAll;

    public GameObject btnMore;
    public GameObject moreFont;

    /// <summary>
    /// The open tooltip; it is destroyed before a new one is made, so each row has at most one.
    /// </summary>
    private SVTooltip toolTip;

   public Dictionary<string,int> stealNum;

      void Start()
      {

      }

      void Update()
      {

      }

      /// <summary>
      /// Stores this friend as the visit target in NeighborVisitManager, then sends the Access
      /// request with the friend's id.
      /// </summary>
      public void visitFriend()
      {
          NeighborVisitManager.isGoVisit2 = true;
          NeighborVisitManager.curFriendInfo = friendInfo;
          SocialNet.sendWithCheck(Haoyou.VisitFriendHandle, "logic=Access&fid={0}", friendInfo.id);
          UIRoot.yunShow(true);
      }

      public void showStealAllInfo()
      {
          if (toolTip != null)
          {
              toolTip.Destroy();
          }

          toolTip = SVTooltip.AddTooltip(btnMore, stealAll.gameObject, string.Empty);

          HaoYouBangZhuTiao1 tiao1 = toolTip.GetComponent<HaoYouBangZhuTiao1>();
          Dictionary<string, int>.Enumerator dics = stealNum.GetEnumerator();

          int index = 0;
          // The first four entries from the enumerator are skipped whether or not they have an
          // icon. Each tooltip slot then takes the next entry that has an icon, and any slot left
          // without one is hidden.
          for (int count = 0; count < tiao1.gbs.Length; count++)
          {
              bool shown = false;
              while (dics.MoveNext())
              {
                  if (index < 4)
                  {
                      index++;
                      continue;
                  }

                  string type;
                  HaoYouBangZhuDialog.millStageIcons.TryGetValue(dics.Current.Key, out type);
                  if (type != null)
                  {
                      UILabel label = tiao1.gbs[count].GetComponent<HaoYouBangZhuTiao1>().shuliang;
                      label.text = "-" + dics.Current.Value;

                      UIAtlas mAtlas = SVUIManager.Instance.GetAtlasForSpriteName(type);
                      UISprite s = tiao1.gbs[count].GetComponent<HaoYouBangZhuTiao1>().icon;

                      s.atlas = mAtlas;
                      s.spriteName = type;
                      tiao1.gbs[count].SetActive(true);
                      shown = true;
                      break;
                  }
                  else
                  {
                      tiao1.gbs[count].SetActive(false);
                      continue;
                  }
              }
              if (!shown)
              {
                  tiao1.gbs[count].SetActive(false);
              }
          }

      }
}

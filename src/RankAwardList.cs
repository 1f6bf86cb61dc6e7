/*
 * Lists unclaimed rank rewards from NotifyManager as clickable entries. Start plays the intro
 * animation once and loads the entries only after it ends. Each message is parsed into a type and
 * a rank, and its config is looked up. A click opens a RankAwardPanle filled with the rank text
 * and per-slot amounts, and collecting there removes the message from this list and from
 * NotifyManager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using RalmeBex;

public class RankAwardList : MonoBehaviour {	
	public UIGrid bonusGrid;
	public SVDialog awardPrefab;
    public GameObject rankItem;

	public Animation bonusAnim;

	void Start()
	{
        this.bonusAnim.gameObject.SetActive(true);

		// WrapMode.Once lets isPlaying turn false, so WaitAnimation can finish.
		this.bonusAnim["fccmBonusname_in"].wrapMode = WrapMode.Once;	

		// Stopped here; WaitAnimation plays it from the start.
		this.bonusAnim.Stop ();
		StartCoroutine(WaitAnimation(() => {
			LoadRankBonus ();
		}));
	}

    void Update()
    {

    }

	public void LoadRankBonus() {
		var messages = NotifyManager.Instance.GetAllRankMessages ();
		foreach (var m in messages) {
			ShowAward (m);
		}

		bonusGrid.Reposition ();
	}

	public void RemoveRankBonus(FmMessage msg) {
		var messages = NotifyManager.Instance.GetAllRankMessages ();
		messages.Remove (msg);
	}

	private void ShowAward(FmMessage msg) {
		if (msg != null) {
			// Content is pipe-separated, with type first and rank second; "2|15" gives type 2 and
			// rank 15. A part that is not a number skips the message.
			var contents = msg.content.Split (new char[] {'|'});
			int contentIndex = 0;
			int type;

			if (!int.TryParse (contents [contentIndex++], out type)) {
				return;
			}

			int rank = 0;
			if (!int.TryParse (contents [contentIndex++], out rank)) {
				return;
			}

			var conf = FamilyConfManager.instance.getRankingGiftConf ((int)type, rank);
			// Runs when the panel's collect finishes, removing the message from this list and from
			// NotifyManager.
			Action onOk = () => {
				RemoveRankBonus(msg);
				NotifyManager.Instance.Remove(msg);
			};
			RankAward a = null;
			a = NGUITools.AddChild(bonusGrid.gameObject, rankItem).GetComponent<RankAward>();
			 a._conf = conf;
			a._msg = msg;
			a.transform.localPosition = new Vector3(0, 0,-1);
            // Types 0 to 3 get a label; other types keep the prefab text.
            if (type == 0)//家族等级排行的奖励
            {
                a.bonusLabel.text = string.Format("领取家族等级排行奖励");
            }
            else if(type == 1)
            {
                a.bonusLabel.text = string.Format("领取农场等级排行奖励");
            }
            else if (type == 2)
            {
                a.bonusLabel.text = string.Format("领取个人贡献排行奖励");
            }
            else if (type == 3)
            {
                a.bonusLabel.text = string.Format("领取个人红包排行奖励");
            }
			 
			a.onClicked = () => 
			{
				var panel = SVUIManager.Instance.OpenDialog(awardPrefab);
				var info = panel.GetComponent<RankAwardPanle>();
				info.conf = conf;
				if(type.Equals(5))
				{
					info.numlabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("RankPlace"), rank);//"你贡献排行第" + rank;
				}
				else
				{
					info.numlabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("RankPlace"), rank);//"你贡献排行第" + rank;
				}
				// A rank above 30 replaces the place text with the not-ranked text.
				if (rank > 30) {
					info.numlabel.text = LanguageConfManager.Instance.GetLanguageStrByKey("NotRanking");//"未进入榜单";
				}

				info.onOk = onOk;
				SVDialog dia =  panel.GetComponent<SVDialog>();
				// The layout depends on the bonus count: 8 uses tip1 and matches slots by key, 2
				// uses tip2 and matches by Icon. Each slot's sprite name must match a bonus entry.
				if(conf.bonus.Count == 8)
				{
					info.tip1.SetActive(true);
					info.tip2.SetActive(false);
					RankAwardItem[] items =info.tip1.GetComponentsInChildren<RankAwardItem>();
					for(int i=0;i<items.Length;i++ )
					{
						items[i].numlabel.text  = string.Format("X{0}", conf.bonus.Find(v=>v.key == items[i].icon.spriteName).amount.ToString());
					}
				}
				else if(conf.bonus.Count == 2)
				{
					info.tip1.SetActive(false);
					info.tip2.SetActive(true);
					RankAwardItem[] items =info.tip2.GetComponentsInChildren<RankAwardItem>();
					for(int i=0;i<items.Length;i++ )
					{
						items[i].numlabel.text  = string.Format("X{0}", conf.bonus.Find(v=>v.Icon == items[i].icon.spriteName).amount.ToString());
					}
				}
			};
		}
	}

	private IEnumerator WaitAnimation(Action callback)
	{
		bonusAnim.Play();
		// Checked once per frame until the clip ends, then the callback runs.
		while (bonusAnim.isPlaying)
			yield return null;
		
		callback();
	}
}

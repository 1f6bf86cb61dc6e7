/*
 * Drives the family welfare page. On every enable it pings the server, and only a successful reply
 * re-enables the gift buttons, rolls over the weekly claim flags and redraws the weekly prosperity
 * rewards. Prosperity arrives through Init, either from that reply or from the info manager's
 * callback. Set turns it into locked, unlocked and claimed button states using per-week
 * PlayerPrefs flags, while a coroutine keeps nudging one visible buy button at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LTComm;
using RalmeBex;

public class FamilyWelfarerContent : MonoBehaviour {

	public static FamilyWelfarerContent instance;
	public FamilyGift[] weekGiftBtn;
	public UISprite[] weekGiftXing;
	public UISlider slider;
	public int bonusWeekLevel = 0;
	public UILabel totalProsperty;
	public SVDialog jz_GiftDialog;
	public SVDialog jz_RankBonusDialog;
	
	public GameObject[] GiftBottomObj;
	
	public FamilyGift signGift;
	public FamilyGift fuliGift;
	public FamilyGift rankGift;
	public FamilyGift libaoGift;
	public FamilyGift libaoGift_iOS;
	private int curIndex = 0;

	public DateTime mServerDate;
	private long servertime = 0;
	/// <summary>
	/// Assigning the millisecond server time also recomputes mServerDate as local time counted from
	/// SVTime.Epoch. GetServerDate reads mServerDate through instance, so it uses whatever value
	/// was last assigned here.
	/// </summary>
	public long mServertime{
		set{
			servertime = value;
			mServerDate = SVTime.Epoch.Add(TimeSpan.FromMilliseconds(servertime)).ToLocalTime();
		}
		get{
			return servertime;
		}
	}

	public Action ServerDateAction;

	void Awake() {
		instance = this;
	}

	void Start () {
		RalmeBex.FamilyInfoMgr.Instance.propersityCallback += Init;
	}

	void OnEnable(){
		
		setLibaoGift();
		
		RalmeBex.FamilyMainPanel.curPage = "家族福利界面";
		connetState = true;
		// GetServerDate handles a reply and FailedConnect handles a failure. connetState stays
		// true unless FailedConnect clears it.
		RalmeBex.FamilyHelper.SendMsg(CmdType.Cmd_HeartBeat, GetServerDate, FailedConnect);
		StartCoroutine (PlayButtonAnimation ());
	}

	private void GetServerDate(int _id)
	{
		// Replies with any other id are ignored, leaving the buttons and flags untouched.
		if (_id != 751)
			return;

		FamilyNetTip.Close ();
		signGift.enabled = true;
		fuliGift.enabled = true;
		rankGift.enabled = true;

		//创建游戏起始时间
		DateTime refDate = Convert.ToDateTime("1/2/2017 0:00:00 AM", CultureInfo.InvariantCulture);
		// Days since the reference date are rounded up, then weeks are rounded up, so 10.5 days
		// gives day 11 and week 2. When that week string differs from the stored one, each week's
		// claim flag is reset to 0. The keys are numbered from 1, to match Set.
		int GameWeek = Mathf.CeilToInt((float)(instance.mServerDate - refDate).TotalDays);
		string week = Mathf.CeilToInt(GameWeek / 7f).ToString();
		string clear = PlayerPrefs.GetString ("Family_ConWeekGift_Clear", string.Empty);
		if (week != clear) 
		{
			PlayerPrefs.SetString ("Family_ConWeekGift_Clear", week);
			for (int i = 1, count = weekGiftBtn.Length; i <= count; i++)
			{
				PlayerPrefs.SetInt("Family_ConGiftWeek" + i.ToString(), 0);
			}
		}

		Init(RalmeBex.FamilyInfoMgr.Instance.mLocalPropersity);
	}

	public bool connetState = true;
	private void FailedConnect()
	{
		connetState = false;
		signGift.enabled = false;
		fuliGift.enabled = false;
		rankGift.enabled = false;
		FamilyNetTip.ShowTip (true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
		FamilyGift weekBtn;
		for (int i = 0, count = weekGiftBtn.Length; i < count; i++) 
		{
			weekBtn = weekGiftBtn[i];
			
			// A failure hides every claimed stamp and greys every star, whatever the progress.
			weekBtn.positveBtn.transform.Find("yinzhang").gameObject.SetActive (false);
			
			weekBtn.positveBtn.SetActive (false);
			weekBtn.negtiveBtn.SetActive (true);
			
			weekGiftXing[i].gameObject.SetActive (false);
			weekGiftXing[i].color = new Color (0, 0, 0, 1);
		}
	}
	private void GetServerTime(int _id)
	{
		
	}
	/// <summary>
	/// Maps prosperity to unlocked weeks in steps of 50, capped at 5: 120 gives 2, 260 or more
	/// gives 5, and negative values give 0. The slider fills over 260, so 120 shows about 0.46.
	/// </summary>
	private void Init(int value)
	{
		float num = (float)value / 260.0f;
		slider.sliderValue = num;
		if (value < 50) {
			bonusWeekLevel = 0;
		}else 
		if (value >= 50 && value < 100) {
			bonusWeekLevel = 1;
		}else 
		if (value >= 100 && value < 150) {
			bonusWeekLevel = 2;
		}else 
		if (value >= 150 && value < 200) {
			bonusWeekLevel = 3;
		}else 
		if (value >= 200 && value < 250) {
			bonusWeekLevel = 4;
		}else 
		if (value >= 250) {
			bonusWeekLevel = 5;
		}
		Set ();
	}
	/// <summary>
	/// Weeks below bonusWeekLevel are unlocked. A stored flag of 1 marks a week as claimed, which
	/// shows the stamp and stops its animation at normal scale. The label shows the manager's
	/// current prosperity, not the value Init received.
	/// </summary>
	private void Set()
	{
		
		totalProsperty.text = RalmeBex.FamilyInfoMgr.Instance.mLocalPropersity.ToString();
		for (int i = 0, count = weekGiftBtn.Length; i < count; i++) 
		{
			if (i < bonusWeekLevel) 
			{
				weekGiftBtn[i].positveBtn.SetActive(true);
				weekGiftBtn[i].negtiveBtn.SetActive(false);
				weekGiftXing[i].color = new Color(1, 1, 1, 1);
				
				if(PlayerPrefs.GetInt("Family_ConGiftWeek" + (i + 1).ToString(), 0) == 1)
				{
					weekGiftBtn[i].positveBtn.transform.Find("yinzhang").gameObject.SetActive(true);
					weekGiftBtn[i].positveBtn.transform.Find("Doober_Sparkle_02").gameObject.SetActive(false);
					weekGiftBtn[i].positveBtn.GetComponent<Animator>().enabled = false;
					weekGiftBtn[i].positveBtn.transform.localScale = Vector3.one;
				}
				else
				{
					weekGiftBtn[i].positveBtn.transform.Find("yinzhang").gameObject.SetActive(false);
					weekGiftBtn[i].positveBtn.transform.Find("Doober_Sparkle_02").gameObject.SetActive(true);
				}
			}
			else
			{
				weekGiftBtn[i].positveBtn.SetActive(false);
				weekGiftBtn[i].negtiveBtn.SetActive(true);
				weekGiftXing[i].color = new Color(0, 0, 0, 1);
			}
		}
	}
	
	/// <summary>
	/// Matches the subscription made in Start, so a destroyed page is no longer called back.
	/// </summary>
	private void OnDestroy()
	{
		RalmeBex.FamilyInfoMgr.Instance.propersityCallback -= Init;
	}
	public float animDuration= 3f;
	public float animInterval= 3f;
	
	private int prevAnimIndex= -1;
	/// <summary>
	/// 协程播放按钮抖动动画
	/// </summary>
	/// <returns>The button animation.</returns>
	private IEnumerator PlayButtonAnimation()
	{
		// Runs only while some buy button is visible. Each pass restarts itself, so the loop ends
		// once no button is active. Deactivating the object stops it until OnEnable starts a new
		// one.
		if(getActiveButtonCount()>0){
			if(getActiveButtonCount()>1){
				// Picks a random visible button other than the one played last. With two or more
				// visible, a different one always exists, so the loop ends.
				do{
					curIndex= UnityEngine.Random.Range(0, GiftBottomObj.Length);
				}while((GiftBottomObj[curIndex].transform.Find("buybtn").gameObject.activeInHierarchy.Equals(false)) || curIndex.Equals(prevAnimIndex));
			}else{
				// With exactly one visible button, index 3 is used without checking, which is the
				// slot HideChaozhiGift toggles.
				curIndex= 3;
			}
		
			//等待
			yield return new WaitForSeconds (animInterval);
			GiftBottomObj[curIndex].transform.Find("buybtn").GetComponent<Animator>().SetBool ("Play", true);
			//等待
			yield return new WaitForSeconds (animDuration);
			GiftBottomObj[curIndex].transform.Find("buybtn").GetComponent<Animator>().SetBool ("Play", false);
			prevAnimIndex= curIndex;
			StartCoroutine (PlayButtonAnimation ());
		}
	}
	
	public int getActiveButtonCount(){
		int activeCount= 0;
		// Counts the buy buttons that are active in the hierarchy, so a button under a hidden
		// parent counts as inactive.
		for(int i=0; i<GiftBottomObj.Length; i++){
			if(GiftBottomObj[i].transform.Find("buybtn").gameObject.activeInHierarchy.Equals(true)){
				activeCount++;
			}
		}
		return activeCount;
	}
	
	public void HideChaozhiGift(bool visual)
	{
		GiftBottomObj[3].SetActive(visual);
	}
	
	private void setLibaoGift()
	{
		libaoGift.gameObject.SetActive(true);
		libaoGift_iOS.gameObject.SetActive(false);
	}
}

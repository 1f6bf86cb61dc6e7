/*
 * Runs a seven-day sign-in dialog. Start shows rewards from a bundled JSON asset, then asks the
 * server. The server reply replaces the reward list and gives the current time. signInData
 * compares that time with the stored PlayerPrefs signTime and signNum to mark claimed days and
 * choose today's slot. select shows one day's rewards and the sign button state. signClick grants
 * today's rewards once, updates PlayerPrefs and closes the dialog. These methods share
 * selectIndex, todayIndex, hads, rewardList and curTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;

public class SignInEveryDay : MonoBehaviour {
	public TextAsset SignInDataAsset;

	public GameObject offLineTip;
	public GameObject content;
	public GameObject signButton;
	public UISprite signSprite;
	public UILabel signLabel;
	public UILabel tipLabel;
	public SVTooltip toolTipPrefab;
	public GameObject[] days;
	public GameObject[] selects;
	public GameObject[] backgrounds;
	public GameObject[] gots;
	/// <summary>
	/// Stops overlapping requests. It is cleared by the reply callback or by the timeout coroutine.
	/// </summary>
	private bool connecting;

	public UISprite[] rewardSprites;
	public UILabel[] rewardNames;
	public GameObject spinnerSun;

	/// <summary>
	/// Start sets this to -1, meaning no day is highlighted, so select has no previous marker to
	/// hide.
	/// </summary>
	private int selectIndex = 0;
	private int todayIndex = 0;
	private string curTime = string.Empty;
	private List<object> rewardList;
	/// <summary>
	/// One flag per day, true once that day is claimed. Only signInData sets it.
	/// </summary>
	bool[] hads;

	/// <summary>
	/// Invoked with true when today is already claimed or has just been claimed. Invoke on a null
	/// delegate throws, so a listener must be attached before either happens.
	/// </summary>
	public static Action<bool> SignAction;

	void Start(){
		selectIndex = -1;
		// Must be created before GetSignInDataLocal, because select reads it.
		hads = new bool[7];
		offLineTip.SetActive (false);
		signButton.gameObject.SetActive (false);
		// Fills the days from the bundled data so the dialog shows rewards before the server
		// answers.
		GetSignInDataLocal ();
		GetSignInData ();
		SVDialog dialog = this.GetComponent<SVDialog> ();
		if (dialog != null) {
			dialog.CloseDelegate = OnClose;
		}
		HUDTween.RaiseTween (HUDTweenType.disperse, null);
	}

	private void GetSignInDataLocal(){
		string obj = SignInDataAsset.text;
		Dictionary<string,object> Dic = Json.Deserialize (obj) as Dictionary<string,object>;   
		rewardList = Dic.GetList<object> ("reward");
		select (days [0]);
	}

	private void GetSignInData(){
		if (connecting) {
			return;
		} else {
			connecting = true;
			spinnerSun.SetActive (true);
			SocialNet.sendWithCheck(signInData, "logic=Sign");
		}

	}

	/// <summary>
	/// After six seconds, if the reply still has not arrived, clears the flag, hides the spinner
	/// and shows a toaster.
	/// </summary>
	IEnumerator GetSignInDataTimeOut() 
	{
		yield return new WaitForSeconds(6);
		if (connecting) {
			connecting = false;
			spinnerSun.SetActive (false);
			ToasterHelper.ShowInfoToaster("连接超时，请稍后重试");
		}
		yield break;
	}

	private void OnClose() {
		HUDTween.RaiseReset (HUDTweenType.disperse, null);
	}

	void Update(){
	}
	/// <summary>
	/// Finds gb among days by reference. An object that is not in days changes nothing. The sign
	/// button looks active only when the chosen day is today and unclaimed. Otherwise the sprite is
	/// transparent and the label gray.
	/// </summary>
	public void select(GameObject gb){
		for(int i=0; i<7; i++){
			if(gb == days[i]){
				if(selectIndex != -1){
					selects[selectIndex].SetActive(false);
				}
				days[i].GetComponent<Animation>().Play();
				selects[i].SetActive(true);
				selectIndex = i;
				if (selectIndex == todayIndex && !hads [todayIndex]) {
					signSprite.color = Color.white;
					signLabel.color = new Color (193/255f,92/255f,11/255f);
				} else {
					signSprite.color = new Color (1, 0, 0, 0);
					float darkness = 0.53333336f;
					signLabel.color = new Color (darkness,darkness,darkness);
				}
				if (hads [i]) {
					tipLabel.text = "已获得";
				} else {
					tipLabel.text = "签到可获得";
				}
				// Each reward entry has up to three awardtypeN/numN pairs. A slot with a missing
				// or zero num is hidden.
				Dictionary<string,object> Dic = rewardList [i] as Dictionary<string,object>;   
				string type = Dic.GetOrDefault ("awardtype1",string.Empty);
				int count = Dic.GetOrDefault ("num1",0);
				if (count > 0) {
					setIcon (type, count, 0);
				} else {
					rewardNames [0].gameObject.SetActive (false);
					rewardSprites [0].gameObject.SetActive (false);
				}

				string type1 = Dic.GetOrDefault ("awardtype2",string.Empty);
				int count1 = Dic.GetOrDefault ("num2",0);
				if (count1 > 0) {
					setIcon (type1, count1, 1);
				} else {
					rewardNames [1].gameObject.SetActive (false);
					rewardSprites [1].gameObject.SetActive (false);
				}

				string type2 = Dic.GetOrDefault ("awardtype3",string.Empty);
				int count2 = Dic.GetOrDefault ("num3",0);
				if (count2 > 0) {
					setIcon (type2, count2, 2);
				} else {
					rewardNames [2].gameObject.SetActive (false);
					rewardSprites [2].gameObject.SetActive (false);
				}
				break;
			}
		}
	}

	public void signInData(HTTP.Request obj){
		connecting = false;
		// The reply can arrive after the dialog is gone. A destroyed Unity object compares equal
		// to null, so the method stops there.
		if (spinnerSun == null) {
			return;
		}

		spinnerSun.SetActive (false);
		if (SocialNet.checkRequestForErrors (obj,false)) {
			offLineTip.SetActive (true);
			signButton.gameObject.SetActive (false);
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}
		offLineTip.SetActive (false);
		content.SetActive (true);
		signButton.gameObject.SetActive (true);
		Dictionary<string,object> Dic = Json.Deserialize (obj.response.Text) as Dictionary<string,object>;   
		rewardList = Dic.GetList<object> ("reward");
		string time = curTime = Dic.GetOrDefault ("time",string.Empty);
		string signTime = PlayerPrefs.GetString ("signTime", string.Empty);
		int signNum = PlayerPrefs.GetInt ("signNum", 0);
		// With no earlier sign-in, the cycle starts at day 0.
		if (signTime == string.Empty || signNum == 0) {
			todayIndex = 0;
			select (days [0]);
			PlayerPrefs.SetInt ("signNum", 0);
		} else {
			var t = Convert.ToDateTime (time);
			var t1 = Convert.ToDateTime (signTime);
			// Whole days between server time and the last sign time. For example, signTime
			// yesterday with signNum 3 marks days 0–2 as claimed and makes index 3 today. The same
			// day with signNum 3 makes index 2 today, which is already claimed.
			var dayCount = (t - t1).Days;
			// && binds tighter than ||. So the cycle restarts after a full week signed yesterday,
			// or whenever the count exceeds 7.
			if (dayCount == 1 && signNum == 7 || (signNum > 7)) {
				todayIndex = 0;
				select (days [0]);
				PlayerPrefs.SetInt ("signNum", 0);
			} else if (dayCount == 1 || dayCount == 0) {
				int i = 0;
				for (; i < signNum; i++) {
					backgrounds [i].SetActive (true);
					gots [i].SetActive (true);
					hads [i] = true;
				}
				if (dayCount == 0) {
					i = signNum - 1;
				} else {
					i = signNum;
				}
				todayIndex = i;
				select (days [i]);
			} else {
				todayIndex = 0;
				select (days [0]);
				PlayerPrefs.SetInt ("signNum", 0);
			}
		}
		if (hads [todayIndex]) {
			SignAction.Invoke (true);
		}
	}
	private void setIcon(string name,int num,int index){
		ProtoInventoryItem tmp = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(name);
		if(tmp != null){
			var atlas = SVUIManager.Instance.GetAtlasForSpriteName(tmp.icon,null);
			UISprite sprite = rewardSprites [index];
			sprite.atlas = atlas;
			sprite.spriteName = tmp.icon;
			rewardNames [index].text = "×"+num;
			rewardNames [index].gameObject.SetActive (true);
			sprite.gameObject.SetActive (true);
			sprite.GetComponentInParent<Animation> ().Play ();
		}
	}

	/// <summary>
	/// Acts only on today's unclaimed day. Invoke with zero delay runs closeReward after this
	/// method finishes.
	/// </summary>
	public void signClick(GameObject gb){
		if (selectIndex == todayIndex && !hads [todayIndex]) {
			getReward (gb);
			Invoke ("closeReward", 0f);
			PlayerPrefs.SetInt ("signNum", PlayerPrefs.GetInt ("signNum", 0) + 1);
			// Stores the server time, not the device time. The next reply measures dayCount
			// against it.
			PlayerPrefs.SetString ("signTime", curTime);
			// Logs event 12 with the 1-based day number.
			SocialNet.log (12, (selectIndex+1)+string.Empty);
			HUD hud = SVUIManager.Instance.CurrentHud.GetComponent<HUD> ();
			hud.signBtnAnim.enabled = false;
			SignAction.Invoke(true);
		}
	}

	private void closeReward(){
		SVUIManager.Instance.CloseDialog (gameObject, false, false);
	}

	/// <summary>
	/// Keeps only slots with num above 0, each paired with its sprite. sprites[i] therefore indexes
	/// this shortened list, and each doober starts at its icon.
	/// </summary>
	private void getReward(GameObject gb){
		Dictionary<string,object> Dic = rewardList[selectIndex] as Dictionary<string,object>; 
		List<string> awardType = new List<string> ();
		List<int> awardNum = new List<int>();
		List<UISprite> sprites = new List<UISprite>();
		for (int i = 0; i < 3; i++) {
			int tmp = Dic.GetOrDefault ("num" + (i + 1), 0);
			if (tmp > 0) {
				awardType.Add (Dic.GetOrDefault ("awardtype" + (i + 1),string.Empty));
				awardNum.Add (tmp);
				sprites.Add (rewardSprites [i]);
			}
		}
		for (int i = 0; i < awardType.Count; i++) {
			GameObject tmp = SVUIManager.Instance.CreateMyDoober (awardType [i], awardNum [i], sprites[i].transform.position, 0, true, awardType.Count, i, false);
			MyDoober myDoober = tmp.GetComponent<MyDoober> ();
			myDoober.transform.position = sprites[i].transform.position;
			myDoober.pauseTime = 1f;
			myDoober.textColor = new Color (1,1,1,0);
			myDoober.enableDooberSize = false;
		}
	}

	private void showTip(GameObject gb){
		if(toolTipPrefab != null){
			Dictionary<string,object> Dic = rewardList[selectIndex] as Dictionary<string,object>; 
			string type = string.Empty;
			// Object names pick the reward slot. Any other name leaves type empty.
			if(gb.name == "JPGroupcard3"){
				type = Dic.GetOrDefault ("awardtype1",string.Empty);
			}else if(gb.name == "JPGroupcard4"){
				type = Dic.GetOrDefault ("awardtype2",string.Empty);
			}else if(gb.name == "JPGroupcard5"){
				type = Dic.GetOrDefault ("awardtype3",string.Empty);
			}
			ProtoData tmp = SVProtoDatabase.GetDataByTypeAndId<ProtoData>(type);
			SVTooltip.AddTooltip(gb, toolTipPrefab.gameObject, tmp.GetItemDescription(null)); 
		}
	}

	private void OnApplicationFocus(bool isFocus){
		// Asks the server again when the app regains focus while the socket is offline and the
		// network is open.
		if (isFocus && !SocketManager.IsOnline() && PaymentSDK.getInstance.IsNetworkOpen()) {
			GetSignInData ();
		}
	}
}

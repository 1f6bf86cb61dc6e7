/*
 * Flies a clickable object along two random cubic Bezier legs, from near y -500 up to y 0 and then
 * on to y 600, repeating on a timer and opening a reward dialog when clicked. Start restores
 * today's flight count from PlayerPrefs, resetting it on a new day, and schedules move1. Each
 * move1 bumps and saves the count, and Update moves the object along the current leg, starting
 * move2 or rescheduling move1 when a leg ends.
 */
using System;
using UnityEngine;

public class BezierHongBao : MonoBehaviour
{
	public static BezierHongBao Instance = null;

	public GameObject obj;
	public GameObject hongBaoDialog;
	public GameObject hongBaoDialog_IOS;
	public GameObject HongBaoObj;
	private float time; 
	private Bezier bezier;
	public bool startMove = false;

	private int path = 0;

    [SerializeField]
    private int hongBaoDeltaTime = 600;
	private int[] HongBaoOpenGift = new int[] { 2, 3, 4 };

	public static int index;

	void Start()
	{
		Instance = this;

		DateTime shotTime;
		// Defaults to yesterday, so with nothing saved, or a failed parse that leaves
		// DateTime.MinValue, the day difference is nonzero and the count starts at 1.
		DateTime.TryParse (PlayerPrefs.GetString ("HongBaoDateTime", DateTime.Now.AddDays (-1).ToString ()), out shotTime);

		DateTime firstTime = DateTime.Now;

		int num = DateDiff (firstTime, shotTime);
		if (num == 0)
		{
			index = PlayerPrefs.GetInt ("HongBaoNum", 1);
		}
		else
		{
			index = 1;
		}

		if (!GameCenter.isClear)
		{
			Invoke("move1",hongBaoDeltaTime);
		}

		SVEngineNotifications.UIFrozen += UIFrozenCallback;
	}

	public static int DateDiff(DateTime DateTime1, DateTime DateTime2)
	{
		int dateDiff = (DateTime1.Date - DateTime2.Date).Days;
		return dateDiff;
	}

	private void ReStart()
	{
		startMove = false;
		obj.transform.localPosition = new Vector3 (-200, -600, 0);
		// Invoke delays in seconds, so the default 600 waits ten minutes before the next flight.
		Invoke ("move1", hongBaoDeltaTime);
	}

	private void UIFrozenCallback(bool frozen)
	{
		
	}

	public void OnDestroy()
	{
		Instance = null;
		SVEngineNotifications.UIFrozen -= UIFrozenCallback;
	}

	void move1()
	{
		// Starting from 1, ten flights run in a day before this returns.
		if (index > 10)
			return;

		CalculateTimes ();
		startMove = true;
		bezier = new Bezier(new Vector3(UnityEngine.Random.Range(-400, 400), -500, 0), new Vector3(UnityEngine.Random.Range(-400, 400), -400, 0), new Vector3(UnityEngine.Random.Range(-400, 400), -200, 0), new Vector3(UnityEngine.Random.Range(-400, 400), 0, 0));
		time = 0;
		path = 1;
	}
	
	void move2()
	{
		bezier = new Bezier(obj.transform.localPosition, new Vector3(UnityEngine.Random.Range(-400, 400), 150, 0), new Vector3(UnityEngine.Random.Range(-400, 400), 300, 0), new Vector3(UnityEngine.Random.Range(-400, 400), 600, 0));
		time = 0;
		path = 2;
	}

	void CalculateTimes()
	{
		index++;
		PlayerPrefs.SetString ("HongBaoDateTime",DateTime.Now.ToString ());
		PlayerPrefs.SetInt ("HongBaoNum", index);
		PlayerPrefs.Save ();
	}

	void Update()
	{
		if(GameCenter.isClear
		   || !this.gameObject.activeSelf
		   || StorePanel.Instance != null
		   || HongBaoDialog.Instance != null
           || !startMove
          )

		{
			return;
		}

		if (!startMove)
		{
			return;
		}

		if (SVPlayer.Instance.GetInventory("flags").GetCount("is_ftue_on_rails").Equals(1))
		{
			return;
		}

		if (time < 1)
		{
			// Each leg takes about 20 seconds, since time goes from 0 to 1 at deltaTime/20.
			time += Time.deltaTime / 20;
			Vector3 pos;
			pos.x = (int)(bezier.GetPointAtTime(time).x);
			pos.y = (int)(bezier.GetPointAtTime(time).y);
			pos.z = (int)bezier.GetPointAtTime(time).z;
			obj.transform.localPosition = pos;
		}
		else if (time >= 1)
		{
			if (path == 1)
			{
				// move2 begins at the current position so the second leg joins the first without a
				// jump.
				move2();
			}else if (path == 2)
			{
				startMove = false;
				// The object stays at the end of the second leg until move1 runs again.
				Invoke ("move1", hongBaoDeltaTime);
			}
		}
	}

	public void OnClick()
	{
		ReStart();
		GameObject go = null;
		// A roll of 0 to 29 out of 0 to 99 gives a 30% chance of the gift dialog, taken only when
		// IsCP() and GameCenter.isClear are both false.
		int giftHong = UnityEngine.Random.Range (0, 100);
		if (giftHong < 30 && !PaymentSDK.getInstance.IsCP() && !GameCenter.isClear)
		{
			//红包奖励
			go = IAPManager_New.Instance.OpenGiftDialog(HongBaoOpenGift[UnityEngine.Random.Range(0, HongBaoOpenGift.Length)], 50, false, false, false, true);		
		}
		else
		{
			//默认
			go = (GameObject)Instantiate(hongBaoDialog);
			go.transform.parent = this.gameObject.transform;
			go.transform.localPosition = new Vector3(0, 0, 0);
			go.transform.localScale = new Vector3(1, 1, 1);
		}

		if (MarketHud.Instance != null &&
		    MarketHud.Instance.InSupermarket)
		{
			MarketHud.SetCurHudCamera(go.GetComponent<SVDialog>());
		}
	}

	public void OpenHongBaoDialog()
	{
		GameObject go = null;
		go = (GameObject)Instantiate(hongBaoDialog);
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(1, 1, 1);
		go.GetComponent<HongBaoDialog> ().Setup (false);
	}
}

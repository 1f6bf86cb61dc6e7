/*
 * Runs a cow-catching minigame as a state machine. SwitchState sets the state and starts the
 * coroutine of the same name, and each coroutine later switches the state again. In READY, cows
 * spawn at a fixed interval. A catch spends one free attempt, and after 0.5 s the first cow inside
 * the catch window becomes the target. Clicks during CATCHED drain a progress slider: emptying it
 * wins a doober worth the cow's score, and otherwise the attempt fails after 3 s. Both outcomes
 * return to READY. Free attempts and a daily counter are kept in PlayerPrefs and reset when the
 * stored refresh date is before today.
 */
using UnityEngine;
using System.Collections;
using System;

public class CatchCowiOS : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start rather than Awake, so it stays null until this object's Start has run, and
	/// it is cleared in OnDestroy.
	/// </summary>
	public static CatchCowiOS Instance;
	
	public float waitTime;
	
	public GameObject animalsParent;
	
	public GameObject cowPrefab;
	
	private int index = 0;
	
	public GameObject [] lifeObjs;
	
	public GameObject costLabel;
	
	public GameObject readyObj;
	
	public GameObject catchObj;

	public GameObject catchedRole;

	public GameObject catchedObj;
	
	public UISlider catchedProgress;
	
	public GameObject failedObj;
	
	public GameObject successObj;
	
	public static float ratio = 1f;

	public CatchCowState state = CatchCowState.READY;
	
	public int [] needClick;

	public UILabel numLabel;

	private bool isFirstTime = false;

	public GameObject btnVideoObj;
	
	private int freeCatchNum = 0;

	private bool freeCatch = true;

	void Start ()
	{
        HUDTween.RaiseTween(HUDTweenType.disperse);
		Instance = this;

		// A missing key falls back to a fixed default date string. The stored value is written
		// from a midnight date in OnCatchClick.
		lastRefreshTime = DateTime.Parse(PlayerPrefs.GetString("CatchCowLastRefreshTime", "1949/10/01 0:00:00"));

       

		// The counters are reset when the saved refresh date is before today's date. The reset
		// values reach PlayerPrefs only on the next successful catch click.
		if (DateTime.Now.Date > lastRefreshTime)
		{
			
			lastRefreshTime = DateTime.Now.Date;
			refreshAmount = 20;
			freeCatchNum = 3;
		}
		else
		{
			refreshAmount = PlayerPrefs.GetInt("CatchCowRefreshAmount", 20);
			freeCatchNum = PlayerPrefs.GetInt("FreeCatchNum", 3);
			
		}
		
		// The flag is read and then set immediately, so isFirstTime is true only on the first run
		// that finds no stored key.
		isFirstTime = PlayerPrefs.GetString("isFirstTimeCatchCow", "0").Equals("0");
		PlayerPrefs.SetString("isFirstTimeCatchCow","1");

		UpdateMessage();
		
		readyObj.SetActive(true);
		
		catchObj.SetActive(false);

		catchedRole.SetActive(false);

		catchedObj.SetActive(false);
		
		failedObj.SetActive(false);
		
		successObj.SetActive(false);


		// SwitchState repeats these SetActive calls, clears any leftover cows and restarts the
		// spawner.
		SwitchState(CatchCowState.READY);
	}
	
	void OnEnable ()
	{
		
	}

	void OnDestroy()
	{
        Instance = null;
        HUDTween.RaiseReset(HUDTweenType.disperse);
    }
	
	public IEnumerator CreateAnimals ()
	{
		CowBehaivor.haveSmall = true;

		yield return new WaitForSeconds(0.5f);

		// Spawning stops once the state leaves READY; the next switch to READY restarts this
		// coroutine by name.
		while (state == CatchCowState.READY)
		{
			GameObject cow = (GameObject)Instantiate(cowPrefab);
			cow.transform.name = string.Format("Cow:id={0}", index);
			cow.transform.parent = animalsParent.transform;
			// New cows start at local (800, -70, 0) under animalsParent. GetCatchedCow later looks
			// for them between x -80 and 100.
			cow.transform.localPosition = new Vector3(800, 0 -70,0);
			cow.transform.localScale = Vector3.one;
			index++;
			yield return new WaitForSeconds(waitTime);
		}

    }
	
	private float time;
	
	void Update ()
	{
		time += Time.deltaTime;
	}

	void OnClick ()
	{
      
    }
	
	void OnCatchClick ()
	{
		// With no free attempts left, only a toaster is shown and the state does not change.
		if (freeCatchNum <= 0)
		{
			ToasterHelper.ShowInfoToaster("看视频免费套牛");
			return;
		}

		// Both counters are decremented and saved together with the refresh date before the catch
		// starts, so a spent attempt survives a restart.
		refreshAmount--;
		freeCatchNum--;
		
		PlayerPrefs.SetString("CatchCowLastRefreshTime", lastRefreshTime.ToString());
		PlayerPrefs.SetInt("CatchCowRefreshAmount", refreshAmount);
		PlayerPrefs.SetInt("FreeCatchNum", freeCatchNum);
		PlayerPrefs.Save();
		SwitchState(CatchCowState.CATCH);
	}

	void payGiftCallback(Currency obj)
	{
		
	}

	public void payGiftSupremacyCallback(Currency obj)
	{
		
	}

	void OnCatchedClick ()
	{
		if (state == CatchCowState.CATCHED)
		{

			// The number of clicks needed depends on the cow's score. Below 10 it is the score
			// times 2 (a score of 7 needs 14). A score of 10 to 15 needs 31, 16 to 19 needs 33, 20
			// to 29 needs 35, and 30 or more uses the score itself. The result is then scaled by
			// ratio and floored.
			int score = 0;

			if (CatchedScore < 10)
			{
				score = Mathf.FloorToInt(CatchedScore * 2.0f);
			}
			else
			{
				if (CatchedScore < 16)
				{
					score = 31;
				}
				else
				{
					if (CatchedScore < 20)
					{
						score = 33;
					}
					else
					{
						if (CatchedScore < 30)
						{
 							score = 35;
						}
						else
						{
							score = CatchedScore;
						}
					}
				}

			}

			score = Mathf.FloorToInt(score* ratio);
			// Each click removes 1/score of the full slider, so with ratio 1 a cow with score 7 is
			// caught after 14 clicks.
			catchedProgress.sliderValue -= 1.0f/score;
			
			if (catchedProgress.sliderValue <= 0)
			{
				// Stops the 3 s timer by name, so it does not switch the state again after the
				// win.
				StopCoroutine("Catched");
				SwitchState(CatchCowState.SUCCESS);
			}
			
		}
	}

	/// <summary>
	/// The parameter shadows the field, hence this.state. Every case except READY only starts the
	/// coroutine of the same name, and that coroutine makes the next switch.
	/// </summary>
	private void SwitchState(CatchCowState state)
	{
		this.state = state;
		switch (this.state)
		{
			case CatchCowState.READY:

				readyObj.SetActive(true);
				catchObj.SetActive(false);
				catchedRole.SetActive(false);
				failedObj.SetActive(false);
				successObj.SetActive(false);
				catchedObj.SetActive(false);

				while (this.animalsParent.transform.childCount>0)
				{
					NGUITools.Destroy(this.animalsParent.transform.GetChild(0).gameObject);	
				}

				// Stopping before starting keeps a single spawner running when READY is entered
				// again.
				StopCoroutine("CreateAnimals");
				StartCoroutine("CreateAnimals");
				break;

			case CatchCowState.CATCH:
				StartCoroutine("CatchTheCow");
            	break;

			case CatchCowState.CATCHED:
				StartCoroutine("Catched");
            	break;

			case CatchCowState.UNCATCHED:
				StartCoroutine("UnCatched");
				break;

			case CatchCowState.FAILED:
				StartCoroutine("Failed");
            	break;

			case CatchCowState.SUCCESS:
				StartCoroutine("Success");
            	break;
		}
	}

	private void UpdateMessage()
	{
		for (int i = 0; i < lifeObjs.Length; i++)
		{
			// Shows one life icon for each remaining free attempt, up to lifeObjs.Length.
			lifeObjs[i].SetActive(i < freeCatchNum);

        }

		if (freeCatchNum <= 0)
		{
			btnVideoObj.SetActive(true);
		}
		else
		{
			btnVideoObj.SetActive(false);
		}


    }

	public IEnumerator CatchTheCow ()
	{
		readyObj.SetActive(false);
		catchObj.SetActive(true);

		catchObj.GetComponent<Animation>().clip = CatchAnimationClip;
		catchObj.GetComponent<Animation>().Play();

		UpdateMessage();

		
		yield return new WaitForSeconds(0.5f);
		
		CatchedCow = GetCatchedCow();
		
		if (CatchedCow!=null)
		{
			// The cow's score is read by parsing the text of its score label.
			CatchedScore = int.Parse(CatchedCow.GetComponent<CowBehaivor>().scoreLabel.text);
			SwitchState(CatchCowState.CATCHED);	
		}
		else
		{
			SwitchState(CatchCowState.UNCATCHED);
		}
    }
	
	public GameObject GetCatchedCow()
	{
		for (int i=0;i<animalsParent.transform.childCount;i++)
		{
			GameObject cow = animalsParent.transform.GetChild(i).gameObject;
			// The catch window is local x strictly between -80 and 100; the first child in sibling
			// order that falls inside it is chosen.
			if (cow.transform.localPosition.x>-80)
			{
				if (cow.transform.localPosition.x<100)
				{
					return cow;
				}
			}
		}
		
		return null;
	}
	
	public IEnumerator Catched ()
	{
		catchedObj.SetActive(true);
		catchedProgress.sliderValue = 1.0f;

		catchObj.SetActive(false);
		catchedRole.SetActive(true);

		catchedRole.GetComponent<Animation>().clip = CatchedAnimationClip;
		catchedRole.GetComponent<Animation>().Play();

		
		// Marks the cow as caught; Failed and Success later act on the same CatchedCow.
		CatchedCow.GetComponent<CowBehaivor>().Catched=true;

		// The player has 3 s of clicks to empty the slider before the outcome is decided here.
		yield return new WaitForSeconds(3.0f);
		
		if (catchedProgress.sliderValue <= 0)
		{
			SwitchState(CatchCowState.SUCCESS);
		}
		else
		{
			SwitchState(CatchCowState.FAILED);
		}
	}

	public IEnumerator UnCatched ()
	{
		catchObj.GetComponent<Animation>().clip = UnCatchAnimationClip;
		catchObj.GetComponent<Animation>().Play();
		
		yield return new WaitForSeconds(1.0f);
		SwitchState(CatchCowState.READY);
	}

	public IEnumerator Failed ()
	{
		CatchedCow.GetComponent<CowBehaivor>().Failed();
		
		failedObj.SetActive(true);
		
		yield return new WaitForSeconds(2.0f);
		SwitchState(CatchCowState.READY);

	}

	public IEnumerator Success ()
	{
		successObj.SetActive(true);
		// The reward amount is the cow's score, not the number of clicks.
		GameObject go = SVUIManager.Instance.CreateMyDoober("key", CatchedScore, CatchedCow.transform.position, 0, true);
		MyDoober doober = go.GetComponent<MyDoober>();
		doober.transform.position = CatchedCow.transform.position;
		doober.pauseTime = 1.0f;
		doober.textColor = new Color(1, 1, 1, 0);
		doober.enableDooberSize = false;
		
		readyObj.SetActive(true);
		catchObj.SetActive(false);
		catchedRole.SetActive(false);
		catchedObj.SetActive(false);
		
		while (this.animalsParent.transform.childCount>0)
		{
			NGUITools.Destroy(this.animalsParent.transform.GetChild(0).gameObject);	
		}
		
		yield return new WaitForSeconds(2.0f);

		SwitchState(CatchCowState.READY);
    }
	
	
	public void OnCloseClick()
	{
		SVEngineNotifications.RaiseOpenGameCenter();
	}
	/// <summary>
	/// On iPhone the three free attempts are granted in the video callback. On other platforms they
	/// are granted at once, and the message is shown as a toaster.
	/// </summary>
	public void OnVideoClick ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
            IOSSDKExction.ShowCommonDomobVideo(-9, () =>
            {
                freeCatchNum = 3;
            
                PlayerPrefs.SetInt("FreeCatchNum", freeCatchNum);
                PlayerPrefs.Save();
            
                UpdateMessage();
            
            }, "恭喜您获得3次免费套牛机会");
		}
		else
		{
            freeCatchNum = 3;
        
            PlayerPrefs.SetInt("FreeCatchNum", freeCatchNum);
            PlayerPrefs.Save();
        
            UpdateMessage();


            ToasterHelper.ShowInfoToaster("恭喜您获得3次免费套牛机会");
		}
	}
	
	[HideInInspector]
	public int refreshAmount = 0;
	
	private DateTime lastRefreshTime;

	public AnimationClip CatchAnimationClip;
	public AnimationClip UnCatchAnimationClip;
	public AnimationClip CatchedAnimationClip;
	
	private GameObject CatchedCow;
	private int CatchedScore = 0 ;


}

public enum CatchCowState
{
	READY,
	CATCH,
	CATCHED,
	UNCATCHED,
	FAILED,
	SUCCESS,
}

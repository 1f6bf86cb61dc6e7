/*
 * Shows the snow object and snow ground texture once a set start date is reached, but only after
 * quest QST_FTUE_Rangeland_05 is complete. The object hides itself in Start, then waits for the
 * chunk-loading event or the notification to run ViewChristmasSnow.
 */
using UnityEngine;
using CYRINO.Dravalin;

public class SnowPlay : MonoBehaviour {

	public  Renderer ground;
    public Texture snowTex;
    public Texture normalTex;
	/// <summary>
	/// x is the year, y the month and z the day; each is cast to int.
	/// </summary>
	public Vector3 startYearMonthDay = new Vector3(2016,12,20);
	
	void Start () {
		gameObject.SetActive(false);
		SVEntityChunkManager.LoadAddedEntitiesComplete += ViewChristmasSnow;
		SVEngineNotifications.ViewChristmasSnow += ViewChristmasSnow;
	}

	/// <summary>
	/// Detaches from the static events so they stop calling a destroyed component.
	/// </summary>
	void OnDestroy () {
		SVEntityChunkManager.LoadAddedEntitiesComplete -= ViewChristmasSnow;
		SVEngineNotifications.ViewChristmasSnow -= ViewChristmasSnow;
	}

	public void ViewChristmasSnow() {
        ProtoQuest pq = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_05");
		// Until the quest is complete, nothing changes.
		if(pq.runtimeState != ProtoQuestState.QUEST_COMPLETED) {
			return;
		}
		SVEngineNotifications.ViewChristmasTree -= ViewChristmasSnow;
		var systemTime = System.DateTime.Now;
		// Date drops the time of day, so the whole start day counts.
		var curTime = systemTime.Date;
		var t1 = new System.DateTime((int)startYearMonthDay.x , (int)startYearMonthDay.y , (int)startYearMonthDay.z);
		if(System.DateTime.Compare(curTime, t1) >= 0){
			gameObject.SetActive(true);
			ground.material.mainTexture = snowTex;
		}else{
			gameObject.SetActive(false);
			ground.material.mainTexture = normalTex;
		}
	}
}

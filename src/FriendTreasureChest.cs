/*
 * Spawns one treasure chest at a random one of four positions while visiting, and keeps a per-day
 * count of opened chests in PlayerPrefs. Start reloads or resets the count depending on the stored
 * date, and each opening increments it and stamps today's date.
 */
using UnityEngine;
using System;

public class FriendTreasureChest : MonoBehaviour
{	
	public Transform pos1;
	public Transform pos2;
	public Transform pos3;
	public Transform pos4;
	public static int openNum = 0;
	// Use this for initialization
	public void Awake()
	{
		
	}
	
	void Start()
	{	
		if (SVGameManager.VisitMode)
		{
			// The default is two days ago, so with no stored date the check below treats today as
			// a new day.
			string dateStr = PlayerPrefs.GetString ("FriendTreasureChestDay", DateTime.Now.Date.AddDays(-2).ToString());
			// Resets the count when today is later than the stored day; otherwise restores the
			// saved count.
			if (DateTime.Now.Date.CompareTo(Convert.ToDateTime(dateStr)) > 0) {
				openNum = 0;
			} else {
				openNum = PlayerPrefs.GetInt ("FriendTreasureChestNum", 0);
			}
			// The int Range(0, 4) yields 0..3, one index per position in sp.
			int i = UnityEngine.Random.Range(0, 4);
			
			Transform[] sp = new Transform[]{pos1,pos2,pos3,pos4};
			
			// VisitMode is switched off only around the spawn and restored right after.
			SVGameManager.VisitMode = false;
			SpawnTreasureChest(sp[i].position);
			SVGameManager.VisitMode = true;
		}
	}
	
	void SpawnTreasureChest(Vector3 spawnLocation)
	{
		SVGameManager.RequestSaveUserBlob();
		string tableid = "DailyTreasureChest_loot";
		TreasureChestController tc = LootTableManager.Instance.SpawnTreasureChestAt(tableid, spawnLocation, transform.position, 1);
		if(tc != null){
			tc.TreasureChestOpened += TreasureChestOpenCallback;
			tc.WaitTime = -1;
			NotificationManager.Instance.RemoveLocalNotification(NotificationSubtype.Others, "chest_ready");
            SVTouchDelegate t = tc.GetComponent<SVTouchDelegate>();
            t.visitEnabled = true;
		}
	}

    void TreasureChestOpenCallback() {
        FriendTreasureChest.openNum++;
        SVGameManager.RequestSaveUserBlob();
		// Stores today's date with the new count, so the next Start on the same day restores it
		// and a later day resets it.
		PlayerPrefs.SetString ("FriendTreasureChestDay", DateTime.Now.Date.ToString());
		PlayerPrefs.SetInt ("FriendTreasureChestNum", FriendTreasureChest.openNum);
        SocialNet.log(26, string.Empty);
    }
}

/*
 * Shows the stored notifications as rows in a table. Refresh rebuilds every row from
 * NotifyManager. While the page lives, it subscribes to addMsgCall, so new messages get a row at
 * once instead of being counted as unread, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class NotifyPageScript : MonoBehaviour {
	public UITable grid;
	public GameObject notifyItemPrefab;
	public GameObject ScrollableHitZone;
	SVSnappedPanel snappedPanel;
	public UIDraggablePanel dragPanel;
	public UILabel lblEmpty;
	public GameObject shareObj;

	// Use this for initialization
	void Start () {
		snappedPanel= ScrollableHitZone.GetComponent<SVSnappedPanel>();
		Refresh();
		NotifyManager.Instance.addMsgCall+=AddMsgCall;
	}



	public void Refresh()
	{
		// Old rows are destroyed only at frame end.
		foreach (Transform item in grid.gameObject.transform) {
			GameObject.Destroy(item.gameObject);
		}

		var notifys=NotifyManager.Instance.GetAllMessages();
		for(int i=0;i<notifys.Count;i++)
		{			
			// Only the final row gets last=true, and only when there are more than five messages.
			AddMsgCall(notifys[i],i==notifys.Count-1&&notifys.Count>5);
		}
		lblEmpty.gameObject.SetActive(notifys.Count<=0);
		if(!GameCenter.Instance.isShowWXShare || NearByManager.Instance.ChannelId.Equals("0001062")){
			shareObj.SetActive(false);
		}
	}

	

	void OnDestroy() {
		NotifyManager.Instance.addMsgCall-=AddMsgCall;
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// 添加总信息
	/// </summary>
	/// <param name="fmsg"></param>
	/// <param name="last"></param>
	void AddMsgCall(FmMessage fmsg,bool last)
	{
		// Notify and rank messages never get a row. Types below the family range need at least
		// three fields, while family messages pass with fewer.
		if(fmsg.type==FmMessage.MSG_TYPE_NOTIFY)return;
		string[] strs = fmsg.content.Split("|"[0]);
		if(strs.Length<3 && fmsg.type<FmMessage.MSG_TYPE_FAMILY_INVITE)return;
        if (fmsg.type == FmMessage.MSG_TYPE_RANK)
            return;
		GameObject go =NGUITools.AddChild(grid.gameObject,notifyItemPrefab);
		NotifyItemScript script = go.GetComponent<NotifyItemScript>();
		script.Setup(fmsg,this);
		grid.repositionNow = true;
		lblEmpty.gameObject.SetActive(false);
	}
	void OnShare () {
		GameCenter.Instance.ShareToWX(true,1,SocialNet.UserID.ToString());
	}
}

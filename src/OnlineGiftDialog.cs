/*
 * Dialog that grants a one-time online gift. Receiving greys out and disables the button, shows
 * the spinner and turns mobile data on. After three seconds it initialises the payment operator,
 * closes the dialog and grants the gift once, tracked by the "receiveOnlineGift" PlayerPrefs key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnlineGiftDialog : MonoBehaviour {
	public GameObject receiveBtn;
	public GameObject spinnerSun;
	public GameObject bgPanel;
	public PlatformSpecificUIResize platformSize;

	// Use this for initialization
	void Awake () {
		platformSize.enabled=SVBootstrap.Instance.ToStartGame;
	
	}
	void Start () {
		setup();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void setup()
	{
		spinnerSun.SetActive(false);
		bgPanel.SetActive(!SVBootstrap.Instance.ToStartGame);
	}
	void disableReceiveBtn() 
	{
		receiveBtn.GetComponent<Collider>().enabled = false;
		UISprite btnReceiveSpriteToGray = receiveBtn.GetComponentInChildren<UISprite>();
		if (btnReceiveSpriteToGray != null) 
		{
			btnReceiveSpriteToGray.color = Color.gray;
		}
		UILabel btnReceiveLabelToGray = receiveBtn.GetComponentInChildren<UILabel>();
		if (btnReceiveLabelToGray != null) 
		{
			btnReceiveLabelToGray.color = Color.gray;
		}
	}
	IEnumerator waitForInitOperator()
	{
		yield return new WaitForSeconds(3);
		//获取信息
		PaymentSDK.getInstance.InitOperator();
		IAPManager_New.Instance.paytp = PaymentSDK.getInstance.getPayType();
		// When close destroys the object, Destroy waits until frame end, so the grant below still
		// runs in this coroutine step.
		close();
		//根据信息添加金币
		if(PlayerPrefs.GetString("receiveOnlineGift", string.Empty).Equals(string.Empty)){
			if(!SVBootstrap.Instance.ToStartGame){
				PaymentSDK.getInstance.receiveGift = true;
			} else {
				InventoryHelper.Currency.Add("coin", 100,  "OnlineGift");
			}
			PlayerPrefs.SetString("receiveOnlineGift", "received");
			PlayerPrefs.Save();
		}else{
			ToasterHelper.ShowInfoToaster("在线礼包已领取");
		}
	}
	void close(){
		if(!SVBootstrap.Instance.ToStartGame){
			Destroy(gameObject);
		} else {
			SVUIManager.Instance.CloseDialog(gameObject);
		}

	}
	void OnReceive(){
		disableReceiveBtn();
		spinnerSun.SetActive(true);

		//开启3G、WLAN
	 	PaymentSDK.getInstance.SetMobileNet(true);
		StartCoroutine(waitForInitOperator());
	}
	/// <summary>
	/// Closing still initialises the operator and the pay type, but grants nothing.
	/// </summary>
	void OnClose(){
		//获取信息
		PaymentSDK.getInstance.InitOperator();
		IAPManager_New.Instance.paytp = PaymentSDK.getInstance.getPayType();
		close();
	}
}

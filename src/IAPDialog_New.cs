/*
 * Runs the purchase dialog in one of two modes chosen by the page type passed to Setup: VIP
 * privilege pages or a currency list. The VIP level and the recharge total are read from the
 * PlayerPrefs keys LtVip and LtRecharge. The header shows the current level and the progress
 * toward the next level's recharge threshold. VIP mode builds one IAPCell_VIP per privilege above
 * level 0, paged by a snapped panel and by the left and right buttons. Every page change calls
 * that cell's UpdatePage. Currency mode lists the currencies of the selected payment tab.
 * Switching mode closes the dialog, and onCloseCallback opens the next one from OnDestroy.
 * UpdateVipForRecharge recomputes the level after a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class IAPDialog_New : MonoBehaviour
{
	public GameObject[] vipPanel;
	public GameObject[] currencyPanel;

	public UILabel label_Title;

	public UISprite sprite_VipLevel;
	public UISlider progress;
	public UILabel label_Vipdesc;
	public UILabel label_UpBtn;
	public UILabel label_DownBtn;

	public SVButtonCallDelegate leftNavigateButton;
	public SVButtonCallDelegate rightNavigateButton;
	public UILabel label_vipTitle;

	public GameObject scrollablePagesHitZone;
	public UIGrid vipPageGrid;
	public GameObject vipCellPrefab;

	public UIGrid currencyGrid;
	public GameObject currencyCellPrefab;

	public SVDialog changeRolePrefab;
	public SVDialog unlockRolePrefab;

	public UILabel label_hardCurrencyAmout;

	public GameSettingsTab defaultTab;
	public GameSettingsTab duanxinTab;
	public GameSettingsTab weixinTab;
	public GameSettingsTab zhifubaoTab;

	public UIDraggablePanel currencyDragPanel;

	private IAPPageCurrencyType 				_pageType;
	private ButtonOpenInAppPurchaseDialog		_purchaseComp;
	/// <summary>
	/// Index into vipCellList. Cell 0 is VIP level 1, because level 0 gets no page.
	/// </summary>
	private int 								_pageIndex;

	private List<VipPrivilege>								vipPrivilegeList;
	private GameObject[]									vipCellList;
	private GameObject[]									currencyCellList;
	private SVSnappedPanel 									_snapped;
	private bool 											dialogClosing = false; 
	/// <summary>
	/// Run in OnDestroy. The mode switches set it, so the next dialog opens only after this one is
	/// destroyed.
	/// </summary>
	public System.Action 									onCloseCallback;

	public static System.Action 							UpdatePlayerVip;
	/// <summary>
	/// True from Start until OnDestroy.
	/// </summary>
	public static bool										isOpened;

	/// <summary>
	/// 0 until a payment tab is selected. It is matched against Currency.tab.
	/// </summary>
	private int												curTab;

	void Awake()
	{
		// Every handler subscribed in Awake and Start is removed in OnDestroy.
		SVEngineNotifications.PanelSnapped += OnPageChange;
		leftNavigateButton.Clicked += OnLeftClicked;
		rightNavigateButton.Clicked += OnRightClicked;
	}

	void Start()
	{
		GiftPackageDialog.PayGiftCallBack += payGiftCallback;
		// Turns off dismissing the dialog by tapping its scrim.
		SVDismissDialogOnTap tap = gameObject.GetComponent <SVDialog> ().dialogScrim.GetComponent <SVDismissDialogOnTap> ();
		if (tap != null) {
			tap.enabled = false;
		}
		isOpened = true;

		duanxinTab.Selected += OnDuanxinTabSelected;
		weixinTab.Selected += OnWeixinTabSelected;
		zhifubaoTab.Selected += OnZhifubaoTabSelected;

		if (defaultTab != null) {
			defaultTab.Select ();
		}

		// The three payment tabs are shown only when the GameCenter param largebilling is true.
		// The default is false.
		bool iSLb = LTUtil.GetOrDefault (GameCenter.Instance.param, "largebilling", false);
		duanxinTab.gameObject.SetActive (iSLb);
		weixinTab.gameObject.SetActive (iSLb);
		zhifubaoTab.gameObject.SetActive (iSLb);
	}

	void Update()
	{

	}

	private void OnDestroy()
	{
		GiftPackageDialog.PayGiftCallBack -= payGiftCallback;
		SVEngineNotifications.PanelSnapped -= OnPageChange;
		leftNavigateButton.Clicked -= OnLeftClicked;
		rightNavigateButton.Clicked -= OnRightClicked;
		duanxinTab.Selected -= OnDuanxinTabSelected;
		weixinTab.Selected -= OnWeixinTabSelected;
		zhifubaoTab.Selected -= OnZhifubaoTabSelected;


		// The closed notification and the isOpened reset happen before the callback, so a dialog
		// that the callback opens sees this one as closed.
		SVGameNotifications.RaiseIAPDialogClosed();
		isOpened = false;
		if (onCloseCallback != null)
			onCloseCallback();
	}

	private void OnDialogClosing()
	{

		// Undoes the disperse tween that Setup starts.
		HUDTween.RaiseReset(HUDTweenType.disperse);
		
		if(_pageType == IAPPageCurrencyType.VipPrivilege){
			vipPageGrid.gameObject.SetActive(false);     
		}else{
			currencyGrid.gameObject.SetActive(false);
		}
	}

	public void Setup (IAPPageCurrencyType pageType, ButtonOpenInAppPurchaseDialog purchaseComp)
	{
		HUDTween.RaiseTween(HUDTweenType.disperse);
		
		_pageType 			= pageType;
		_purchaseComp 		= purchaseComp;
		// If the hit zone has no SVSnappedPanel, SetPage does nothing.
		_snapped 			= scrollablePagesHitZone.GetComponent<SVSnappedPanel>();

		vipPrivilegeList	= IAPManager_New.Instance.VipPrivilegeList;

		// Header first, then the list for the mode.
		setShowPanel ();

		finalizeType ();
	}

	private void setShowPanel ()
	{

		if (vipPanel != null) {
			foreach (GameObject obj in vipPanel) {
				obj.SetActive (_pageType == IAPPageCurrencyType.VipPrivilege);
			}

		}
		
		if (currencyPanel != null) {
			foreach (GameObject obj in currencyPanel) {
				obj.SetActive (_pageType != IAPPageCurrencyType.VipPrivilege);
			}
		}


		label_Title.text = _pageType == IAPPageCurrencyType.VipPrivilege ? "VIP特权" : "充值";

		sprite_VipLevel.spriteName = CurVipLevel.ToString ();
		sprite_VipLevel.MakePixelPerfect ();
		// List indices equal VIP levels. The max check keeps CurVipLevel + 1 inside the list. For
		// example, LtRecharge 30 against a next threshold of 100 gives 0.3.
		if (IsVipMax) {
			progress.sliderValue = 1;
		} else {
			progress.sliderValue = (float)RechargeCount / (float)vipPrivilegeList [CurVipLevel + 1].recharge;
		}
		if (IsVipMax) {
			label_Vipdesc.text = "已达到最高等级";
		} else {
			// With the same numbers, 100 - 30 = 70 more is needed for level CurVipLevel + 1.
			int needCount = vipPrivilegeList [CurVipLevel + 1].recharge - RechargeCount;
			label_Vipdesc.text = string.Format ("再充值[00FFFF]{0}[-]元\n即可开通VIP[00FFFF]{1}[-]特权", needCount, CurVipLevel + 1);
		}
		

		label_UpBtn.text = _pageType == IAPPageCurrencyType.VipPrivilege ? "充值" : "查看特权";

		// Indexed by the numeric value of _pageType, which must therefore stay between 0 and 3.
		string[] downbtntext = {"获取现金", "获取金币", string.Empty, "更换角色"};
		label_DownBtn.text = downbtntext [(int)_pageType];

		scrollablePagesHitZone.SetActive(_pageType == IAPPageCurrencyType.VipPrivilege);
		
		vipPageGrid.transform.parent.gameObject.SetActive(_pageType == IAPPageCurrencyType.VipPrivilege);       
		currencyGrid.transform.parent.gameObject.SetActive(_pageType != IAPPageCurrencyType.VipPrivilege);
		

		label_hardCurrencyAmout.text = InventoryHelper.Currency.GetCount((string)SVProtoDatabase.GetSetting("HardCostCurrency")).ToString();
	}

	private void payGiftCallback (Currency gift)
	{
		// After a gift purchase the header is refreshed. For gift id 1 the list is rebuilt as
		// well, so the LtFirstPay filter can take effect.
		setShowPanel();
		if (gift.id == 1) {
			PopulateCurrency();
		}
	}

	private void finalizeType ()
	{
		if (_pageType == IAPPageCurrencyType.VipPrivilege)  PopulateVip();
		else                                                PopulateCurrency();
	}

	private void PopulateVip ()
	{
		while (vipPageGrid.transform.childCount > 0) {
			Transform child = vipPageGrid.transform.GetChild(0);
			// Destroy can be deferred. Detaching the child first lowers childCount at once, so the
			// loop ends.
			child.parent = null;
			NGUITools.Destroy(child.gameObject);
		}

		// Level 0 gets no page. For example, 11 privileges (levels 0 to 10) give 10 cells named 0
		// to 9.
		int startIndex = 1;
		int vipCount = vipPrivilegeList.Count;
		vipCellList = new GameObject[vipCount - startIndex];
		for (int i = startIndex; i < vipCount; i++)
		{
			GameObject tableEntry = NGUITools.AddChild(vipPageGrid.gameObject, vipCellPrefab);
			tableEntry.GetComponent<IAPCell_VIP>().Setup(vipPrivilegeList[i]);
			// OnPageChange parses this name back into the page index.
			tableEntry.name = (i - startIndex).ToString();
			vipCellList[i - startIndex] = tableEntry;
		}
		UIHelper.ForceRepositionGrid(gameObject, vipPageGrid);

		// Level 0 or 1 opens page 0. Level 5 opens page 4.
		_pageIndex = (CurVipLevel == 0 ? startIndex : CurVipLevel) - startIndex;
		SetPage(_pageIndex);
	}

	private void PopulateCurrency ()
	{
		while (currencyGrid.transform.childCount > 0) {
			Transform child = currencyGrid.transform.GetChild(0);
			child.parent = null;
			NGUITools.Destroy(child.gameObject); 
		}
		List<Currency> currencyList = new List<Currency>();

		foreach(Currency v in IAPManager_New.Instance.CurrencyList){
						if(v.tab == curTab)
								currencyList.Add(v);
		}

				// If the tab has no currencies, every currency is listed and the payment tabs are
				// hidden.
				if (currencyList.Count <= 0) {
						currencyList = IAPManager_New.Instance.CurrencyList;
						duanxinTab.gameObject.SetActive (false);
						weixinTab.gameObject.SetActive (false);
						zhifubaoTab.gameObject.SetActive (false);
				}

		// Once LtFirstPay is 1, the first entry with giftid 1 is dropped. The break ends the
		// foreach at once, before it could move on over the changed list.
		if(PlayerPrefs.GetInt("LtFirstPay", 0) == 1){
			foreach (Currency v in currencyList) {
				if(v.giftid == 1){
					currencyList.Remove(v);
					break;
				}
			}

		}



		int currencyCount = currencyList.Count;
		currencyCellList = new GameObject[currencyCount];
		for (int i = 0; i < currencyCount; i++)
		{
			GameObject tableEntry = NGUITools.AddChild(currencyGrid.gameObject, currencyCellPrefab);
			tableEntry.GetComponent<IAPCell_Currency>().Setup(this, currencyList[i]);
			currencyCellList[i] = tableEntry;
		}
		UIHelper.ForceRepositionGrid(gameObject, currencyGrid);

		// The drag position x and the clip range x go back to 0, so the rebuilt list starts at its
		// beginning.
		Vector3 currencyDragPanelV3 = currencyDragPanel.transform.position;
		currencyDragPanel.transform.position = new Vector3 (0, currencyDragPanelV3.y, currencyDragPanelV3.z);
		Vector4 currencyDragPanelV4 = currencyDragPanel.gameObject.GetComponent<UIPanel> ().clipRange;
		currencyDragPanel.gameObject.GetComponent<UIPanel> ().clipRange = new Vector4 (0, currencyDragPanelV4.y, currencyDragPanelV4.z, currencyDragPanelV4.w);
	}

	private void OnChangeTypeUp ()
	{
		// From VIP this goes to SoftCurrency. From either currency page it goes to VIP.
		IAPPageCurrencyType changetype = _pageType == IAPPageCurrencyType.VipPrivilege ? IAPPageCurrencyType.SoftCurrency : IAPPageCurrencyType.VipPrivilege;
		onCloseCallback = () =>{
			_purchaseComp.OpenBuyPage(changetype);
		};
		SVUIManager.Instance.CloseDialog (gameObject, false, false);

	}

	private void OnChangeTypeDown ()
	{
		// From VIP this closes the dialog and opens the role dialog, which reopens this page type
		// when it closes. Otherwise it toggles between hard and soft currency in place.
		if (_pageType == IAPPageCurrencyType.VipPrivilege) {
			onCloseCallback = () =>{
				SVDialog dialog = SVUIManager.Instance.OpenDialog(changeRolePrefab).GetComponent<SVDialog>();
				dialog.CloseDelegate = () =>{
					_purchaseComp.OpenBuyPage(_pageType);
				};
			};
			SVUIManager.Instance.CloseDialog(gameObject, false, false);
		} else {
			_pageType = _pageType == IAPPageCurrencyType.HardCurrency ? IAPPageCurrencyType.SoftCurrency : IAPPageCurrencyType.HardCurrency;
			finalizeType();
		}
	}

	private void OnPageChange (GameObject panel, GameObject page)
	{
		int ind;
		// If the name does not parse, ind is 0, which selects the first page.
		int.TryParse(page.name, out ind);
		_pageIndex = ind;
		updatePage();
	}

	private void OnLeftClicked (SVButtonCallDelegate del)
	{
		// The index changes before SetPage reads it.
		if (isFirstPage() == false)
			SetPage(--_pageIndex);
	}

	private void OnRightClicked (SVButtonCallDelegate del)
	{
		if (isLastPage() == false)
			SetPage(++_pageIndex);
	}


	private void SetPage(int index)
	{
		if (_snapped != null && vipCellList != null)
		{
			// index must be valid for vipCellList. The first-page and last-page checks keep the
			// buttons within range.
			_snapped.SelectedItem = vipCellList[index].transform;
			updatePage();
		}
	}
	
	private void updatePage()
	{
		// Called only for VIP pages, so vipCellList is set. The title takes the level of the cell
		// shown.
		IAPCell_VIP tmp = vipCellList [_pageIndex].GetComponent<IAPCell_VIP> ();
		tmp.UpdatePage ();
		label_vipTitle.text = "VIP" + tmp.VIP.level;

		// Each navigation button is hidden at its end of the pages.
		NGUITools.SetActive(leftNavigateButton.gameObject, !isFirstPage());
		NGUITools.SetActive(rightNavigateButton.gameObject, !isLastPage());
	}

	private void OnDuanxinTabSelected(GameSettingsTab tab)
	{
		// The three tabs map to tab ids 1, 2 and 3.
		curTab = 1;
		PopulateCurrency ();
	}

	private void OnWeixinTabSelected(GameSettingsTab tab)
	{
		curTab = 2;
		PopulateCurrency ();
	}

	private void OnZhifubaoTabSelected(GameSettingsTab tab)
	{
		curTab = 3;
		PopulateCurrency ();
	}

	public void UpdateVipForRecharge(int preCount)
	{
		// Uses the stored LtVip from before this purchase.
		if (IsVipMax) return;

		// Index of the last privilege whose threshold is at most preCount, or -1 if there is none.
		// For example, thresholds 0, 10, 50, 100 and preCount 30 give 1.
		int preVip = vipPrivilegeList.FindLastIndex(v => v.recharge <= preCount);
		int curVip = IAPManager_New.Instance.CurVipForRecharge ();   

		// Stored before CurVipLevel is read below.
		PlayerPrefs.SetInt ("LtVip", curVip);

		List<VipPrivilege> unlockroleList = new List<VipPrivilege>();
		
		// Collects each newly reached level whose role icon is still locked. This must happen
		// before UnlockRoleForVip changes the lock states.
		for (int i = preVip + 1; i <= curVip; i++) {
			VipPrivilege vip = vipPrivilegeList[i];
			int unlockid = IAPManager_New.Instance.UnlockRoleId(vip);
			Icon icon = IconManager.getIconById(unlockid);
			if(icon.IsLock){
				unlockroleList.Add(vip);
			}
		}

		IAPManager_New.Instance.UnlockRoleForVip ();

		if (IsVipMax) {
			label_Vipdesc.text = "已达到最高等级";
		} else {
			int needCount = vipPrivilegeList [CurVipLevel + 1].recharge - RechargeCount;
			label_Vipdesc.text = string.Format ("再充值[00FFFF]{0}[-]元\n即可开通VIP[00FFFF]{1}[-]特权", needCount, CurVipLevel + 1);
		}

		// Sends the newly stored level.
		Request_Vip (); //		Request vip interface to sync the user's vip.

		if (UpdatePlayerVip != null)
						UpdatePlayerVip ();

		// With no new roles, the progress animation plays. Otherwise the dialog closes and an
		// unlock dialog is queued with the whole list.
		if (unlockroleList.Count == 0) 
		{
			StartCoroutine(playVipProgressAni(preCount, RechargeCount, preVip, curVip));
		}else{
			SVUIManager.Instance.CloseDialog (gameObject, false, false);
			UnLockRoleDialog.Index = 0;
			for (int i = 0; i < unlockroleList.Count; i++) {
				if(UnLockRoleDialog.Index < unlockroleList.Count){
					
					SVUIManager.Instance.QueueOrOpenDialog (unlockRolePrefab, true, (GameObject obj) => {
						UnLockRoleDialog dialog = obj.GetComponent<UnLockRoleDialog>();
						dialog.SetUp(unlockroleList);
					});
				}
			}
		}
	}

	private IEnumerator playVipProgressAni(int preCount, int curCount, int preVip,int curVip)
	{
		// One step per second for each level from preVip to curVip. For example, 1 to 3 gives
		// three steps. A full slider restarts from 0. The target is curCount divided by the next
		// level's threshold, capped at 1, and it is 1 beyond the last level.
		for (int i = preVip; i < curVip+1; i++) {
			sprite_VipLevel.spriteName = i.ToString ();
			sprite_VipLevel.MakePixelPerfect ();
			if(progress.sliderValue >= 1) {
				progress.sliderValue = 0;
			}
			int vip = i + 1;
			float toProg = vip > vipPrivilegeList.Count - 1 ? 1 : (float)curCount / (float)vipPrivilegeList[vip].recharge;
			toProg = toProg >= 1 ? 1 : toProg;
			Holoville.HOTween.HOTween.To(progress, 1, "sliderValue", Mathf.Clamp(toProg, 0, 1));
			yield return new WaitForSeconds (1f);
		}
	}

	public static void Request_Vip ()
	{
		// Sends the stored LtVip level as the vip value.
		SocialNet.send(Response_Vip, "logic=Vip&vip={0}", PlayerPrefs.GetInt ("LtVip", 0));
	}
	private static void Response_Vip (HTTP.Request req)
	{
	 
	}

	private bool isFirstPage()
	{
		return _pageIndex <= 0;
	}
	
	private bool isLastPage()
	{
		return _pageIndex >= vipCellList.Length - 1;
	}

	private int CurVipLevel
	{
		get {
			return PlayerPrefs.GetInt("LtVip", 0);
		}
	}

	private int RechargeCount
	{
		get {
			return PlayerPrefs.GetInt("LtRecharge", 0);
		}
	}

	private bool IsVipMax
	{
		get {
			// The last list index is the highest level.
			return CurVipLevel >= vipPrivilegeList.Count - 1;
		}
	}
}

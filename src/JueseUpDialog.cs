/*
 * Runs a level-up dialog for pets and roles. UpdateContent builds a grid of items from
 * PetManager.allPetList. instantiateRole then reads the item at curIndex: it spawns that item's
 * model, fills the level, bonus, upgrade-cost and feed-item labels, and shows either the level-up
 * buttons or the buy button depending on whether the pet is locked. Navigation, init, purchase,
 * feed and video callbacks change curIndex, the pet's lock or level, or its mood, then call
 * instantiateRole again to refresh. Payments use the "currency" inventory (coin, key) or the
 * payment SDK, whose success and fail callbacks are assigned just before doCharge. Collectable
 * coins are spawned under groovePanel and tracked in JueseDataManager.GrooveCoinList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class JueseUpDialog : MonoBehaviour {

    public SVDialog buyRoleDialogPrefab;
	public SVDialog buyPetDialogPrefab;

	/// <summary>
	/// Static character key for the entry shown now. instantiateRole sets it from the selected
	/// node's type, and the feed methods, levelup, GetIdleAnimation and setEmotionOffs read it.
	/// </summary>
	public static JueseEnum jueseDialog;
	/// <summary>
	/// Assigned in Start and returned by the Instance property.
	/// </summary>
	public static JueseUpDialog instance;
	
	public UISlider levelStar;
	public UILabel label_level;
	public UILabel accelerateUp;
	public UILabel accelerateFull;
	public UILabel reduceDesc1;
	public UILabel reduceDesc2;
	/// <summary>
	/// Index 0 receives the short upgrade price and index 1 the confirmation text, so
	/// instantiateRole needs at least two entries.
	/// </summary>
	public UILabel[] levelUpCost;
    /// <summary>
    /// Shown and hidden by instantiateRole together with levelUpCost.
    /// </summary>
    public UILabel[] levelUpSpCost;

	public Transform levelupBtn;
    public Transform levelupSpBtn;

	public GameObject levelupEffect;
	public GameObject[] starEffect;
	public GameObject levelUpFull;

	public SVButtonCallDelegate leftNavigateButton;
	public SVButtonCallDelegate rightNavigateButton;


    public GameObject closeBtn;             // 关闭自己的按钮
    public GameObject dialogToClose;        // 关闭升级界面
	
	/// <summary>
	/// The four feed-item arrays are parallel and indexed 0..2, one slot per feed item. itemBuy
	/// shows the owned count and itemKey shows the key price when none is owned; both look up a
	/// child named "Label".
	/// </summary>
	public UISprite[] itemIcon;
	public Transform[] itemList;
	public Transform[] itemBuy;
	public Transform[] itemKey;
	
	public GameObject itemFlyIn;
	public Transform itemFlyInParent;
	
	public GameObject emotionEffect;
	
	public UILabel feedDesc;
	public UISlider emotion;
	public UILabel emotionValueLabel;
	public Transform emotionPoint;
	public Transform emotionLastPos;
	public Transform emotiongTrans;
	
	/// <summary>
	/// Only the entry whose index equals (int)jueseDialog stays active after instantiateRole.
	/// </summary>
	public GameObject[] Character;
	public GameObject bearDa;
	public Animation bearDaAnim;
	public GameObject bearEr;
	public Animation bearErAnim;
	public GameObject GTQ;
	public Animation GTQAnim;
	
	public Transform positionIn;
	public Transform positionOut;
	public Transform forbid;
	
	/// <summary>
	/// Mood threshold: a value at or above it selects the first idle animation in GetIdleAnimation
	/// and makes checkFallCoin return true.
	/// </summary>
	private const int BEATLEVEL = 80;
	private const int FEEDEMOTION = 5;     // mood that one feed of the first item gives (the second twice, the third three times)
	/// <summary>
	/// Walking speed in local units per second for WalkTo. At 60 fps one step is about 500/60 ≈ 8.3
	/// units, which is under WalkTo's 10-unit stop distance.
	/// </summary>
	private float jueseSpeed = 500f;

    private float _preTime;
	
	// 财富龙
	public GameObject groovePanel;
	public GameObject initFallPosObj;
	public float flyOffsetY = 0.4f;
	public int flySpeed = 100;
	/// <summary>
	/// Clip names indexed by curIndex and loaded from Resources under "Sounds/". An index past the
	/// end plays nothing.
	/// </summary>
	public string[] appearSounds;
	private AudioClip audioClip;
	/// <summary>
	/// Most recently created coin; getCoinRandomPos keeps each new coin more than 100 units away
	/// from its pos.
	/// </summary>
	private GrooveCoin _preCoin;

    public GameObject buyBtnObj;            // 购买按钮连根拔起
    public UILabel[] label_buyCost;         // 购买角色花费

    public GameObject buyTips;

    /// <summary>
    /// Indexed by curIndex only when the selected grid child carries a JueseUpItem.
    /// </summary>
    private List<Role> roleList;
    /// <summary>
    /// Read with keys 0..Count-1 in UpdateContent and by the wrapping navigation, so the pet ids
    /// must run from 0 without gaps to line up with grid positions.
    /// </summary>
    private Dictionary<int, Pet> petList;
    public SVSnappedPanel snappedPanel;
    public GameObject scrollablePanel;      // drag panel
    public UIGrid grid;                     // girl item 
    public GameObject item1;
    public GameObject item2;

    /// <summary>
    /// Shared index used for grid children, petList, PetManager.GetPetById, the JueseEnum cast in
    /// levelup and levelupSp, and appearSounds. All of these must line up for the same entry.
    /// </summary>
    private int curIndex;
    public GameObject roleParent;

    /// <summary>
    /// btnLabel position used when the buy price is shown in keys (the payLimit 1 path in
    /// instantiateRole).
    /// </summary>
    [SerializeField]
    private Vector3 btnLabelPetPos;
    /// <summary>
    /// btnLabel position used when the buy price is shown as a money charge.
    /// </summary>
    [SerializeField]
    private Vector3 btnLabelRolePos;
    public Transform btnLabel;
	
	/// <summary>
	/// Rebuilds the grid from the pet list. It must run before instantiateRole, which looks up grid
	/// children by curIndex.
	/// </summary>
	private void UpdateContent()
	{
		// The loop only ends if NGUITools.Destroy detaches the child from the grid before
		// returning; otherwise childCount would not drop during this frame.
		while(grid.transform.childCount > 0)
		{
			NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
		}
		
		// Replaces the cached dictionary with the manager's list on every rebuild, so later lock
		// changes made through PetManager are picked up here.
		petList = PetManager.allPetList;

		for(int i = 0; i < petList.Count; i++ )
		{
			Pet node = petList[i];
			GameObject girl = NGUITools.AddChild(grid.gameObject, item2);
            // Naming each child by its index keeps grid order matching the petList keys.
            girl.name = i.ToString();
            // Each PetUpItem is given this dialog and the snapped panel, so it can act on the
            // selection.
            girl.GetComponent<PetUpItem>().Setup(this, node, snappedPanel.gameObject);
			// Asks UIGrid to lay out its children again on its next update.
			grid.repositionNow = true;
		}

		// On pad devices, nudges the scroll panel up by 20.3 local units.
		if(SVUIManager.Instance.isPad())
		{
			scrollablePanel.transform.localPosition += new Vector3(0,20.3f,0);
		}
	}

    /// <summary>
    /// Main refresh for the entry at curIndex. It replaces the displayed model, highlights the grid
    /// item, fills every label from JueseDataManager and MoneyTreeManager, and decides which of the
    /// level-up and buy controls are visible.
    /// </summary>
    private void instantiateRole()
    {
        // Removes the previous model before spawning the new one, relying on the same immediate
        // detach as in UpdateContent.
        while (roleParent.transform.childCount > 0)
        {
            NGUITools.Destroy(roleParent.transform.GetChild(0).gameObject);
        }

        // curIndex must be below the grid's child count, or GetChild throws.
        GameObject curItem = grid.transform.GetChild(curIndex).gameObject;
        snappedPanel.SelectedItem = grid.transform.GetChild(curIndex).transform;
        string modelUIName = string.Empty;
        int level = 0;
        // This zero vector ends up as the model's local position.
        Vector3 localRotation = Vector3.zero;
        // Defaults of a 180° Y rotation and a scale of 3; the scale is overridden by the node's
        // own scale in either branch.
        Quaternion rotation = Quaternion.Euler(0, 180, 0);
        Vector3 localScale = Vector3.one * 3;
        int type = 0;

        // For a role item, type comes from the role's own type field. For a pet item it is the pet
        // id, which is then cast to JueseEnum for the data lookups below.
        if (curItem.GetComponent<JueseUpItem>() != null)
        {
            Role currentNode = roleList[curIndex];
            modelUIName = currentNode.prefab;
            level = currentNode.Level;
            type = currentNode.type;
            localScale = new Vector3(currentNode.scale, currentNode.scale, currentNode.scale);
        }
        else if (curItem.GetComponent<PetUpItem>() != null)
        {
            Pet currentNode = petList[curIndex];
            type = currentNode.id;
            modelUIName = currentNode.modelUI;
            level = currentNode.Level;
            localScale = new Vector3(currentNode.scale, currentNode.scale, currentNode.scale);
        }

        // Loads the prefab by name through SVAssetManager and parents the new instance under
        // roleParent.
        GameObject currentGirl = (GameObject)Instantiate(SVAssetManager.Load<GameObject>(modelUIName));
        currentGirl.transform.parent = roleParent.transform;
        currentGirl.transform.localPosition = localRotation;
        currentGirl.transform.localRotation = rotation;
        currentGirl.transform.localScale = localScale;

        // Only the child at curIndex is marked selected; every other item is deselected.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject girl = grid.transform.GetChild(i).gameObject;
            if (girl.GetComponent<JueseUpItem>() != null)
            {
                girl.GetComponent<JueseUpItem>().Selected(i == curIndex);
            }
            else if (girl.GetComponent<PetUpItem>() != null)
            {
                girl.GetComponent<PetUpItem>().Selected(i == curIndex);
            }
        }
		
		label_level.text = level.ToString();
		
		JueseCurrency node = new JueseCurrency();
		// Data for the current level. It supplies the descriptions, the three feed items and,
		// through level + 1, the next upgrade cost.
		node = JueseDataManager.instance.getJueseData((JueseEnum)type, level);
		
		reduceDesc1.text = node.desc1;
		reduceDesc2.text = node.desc1;
		
		// percentMax is shown divided by 10, so 250 displays as "25%". The second lookup uses
		// MaxLevel to show the fully upgraded bonus.
		MateAddition mate = MoneyTreeManager.Instance.GetMate((JueseEnum)type, level);
		MateAddition mateFull = MoneyTreeManager.Instance.GetMate((JueseEnum)type, MoneyTreeManager.Instance.MaxLevel);
		accelerateUp.text = string.Format("{0}%", mate.percentMax/10);
		accelerateFull.text = string.Format("{0}%", mateFull.percentMax/10);
		
		// Stored statically so the feed handlers and the idle animation choice follow the entry
		// now shown.
		jueseDialog = (JueseEnum)type;
		
		string cost = string.Empty;
		string content = string.Empty;

        // The price of the next level is stored on the next level's row, so a row for node.level +
        // 1 must exist.
        JueseCurrency nextNode = JueseDataManager.instance.getJueseData(jueseDialog, node.level + 1);

        // "coin" and "key" repeat the short price as the confirmation text. "RMB" builds a payment
        // confirmation sentence. Any other id leaves both strings empty.
        switch (nextNode.costID)
        {
            case "coin":
                cost = nextNode.costValue.ToString() + "金币";
                content = cost;
                break;
            case "key":
                cost = nextNode.costValue.ToString() + "现金";
                content = cost;
                break;
            case "RMB":
                cost = nextNode.costValue.ToString() + "元";
                content = "本次需支付资费" + cost + ",是否确认支付";
                break;
            default:
                cost = "";
                break;
        }

        // A zero price overrides any currency and shows the free label in both fields.
        if (nextNode.costValue == 0)
        {
            cost = "免费";
            content = cost;
        }

        levelUpCost[0].text = cost;
        levelUpCost[1].text = content;
		
		SVPlayer player = SVPlayer.Instance;
		SVInventory inven = player == null ? null : player.GetInventory("currency");
		
		// Fills the three feed slots from item1..item3 of the current level's data.
		for(int i = 0 ; i < 3 ; i++)
		{
			string itemID = string.Empty;
			int itemCost = 0;
			
			switch(i)
			{
				case 0:
					itemID = node.item1ID;
					itemCost = node.item1Cost;
					break;
				case 1:
					itemID = node.item2ID;
					itemCost = node.item2Cost;
					break;
				case 2:
					itemID = node.item3ID;
					itemCost = node.item3Cost;
                    break;
            }
			
			itemIcon[i].spriteName = itemID + "_icon";
			
			// With none owned, the slot shows the key price (×itemCost). Otherwise it shows the
			// owned count, which matches deductItem using an owned item before spending keys.
			if(inven.GetCount(itemID) == 0)
			{
				itemBuy[i].gameObject.SetActive(false);
				itemKey[i].gameObject.SetActive(true);
				
				itemKey[i].Find("Label").GetComponent<UILabel>().text = "×" + itemCost.ToString();
			}
			else
			{
				itemBuy[i].gameObject.SetActive(true);
				itemKey[i].gameObject.SetActive(false);
				
				itemBuy[i].Find("Label").GetComponent<UILabel>().text = inven.GetCount(itemID).ToString();
			}
		}
		
		feedDesc.text = node.desc2;
		
		label_level.text = node.level.ToString();
		
		// At MaxLevel all upgrade controls are hidden and levelUpFull is shown. Below it they are
		// shown here, but the lock check further down decides the final visibility.
		if (node.level == MoneyTreeManager.Instance.MaxLevel)
		{
			levelupBtn.gameObject.SetActive(false);
            levelupSpBtn.gameObject.SetActive(false);
			levelupBtn.gameObject.GetComponent<ShowOrHideUI>().Setup(2);
            levelupSpBtn.gameObject.GetComponent<ShowOrHideUI>().Setup(2);
            for (int i = 0; i < levelUpCost.Length; i++)
            {
                levelUpCost[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < levelUpCost.Length; i++)
            {
                levelUpSpCost[i].gameObject.SetActive(false);
            }
			levelUpFull.SetActive(true);
		}
		else 
		{
			levelupBtn.gameObject.SetActive(true);
            levelupSpBtn.gameObject.SetActive(true);
			levelupBtn.gameObject.GetComponent<ShowOrHideUI>().Setup(2);
			for(int i = 0; i < levelUpCost.Length; i ++)
				levelUpCost[i].gameObject.SetActive(true);
            for (int i = 0; i < levelUpCost.Length; i++)
                levelUpSpCost[i].gameObject.SetActive(true);
			levelUpFull.SetActive(false);
		}
		
		for(int i = 0; i < Character.Length; i ++)
		{
			Character[i].SetActive(i == (int)jueseDialog);

		}

		// Without a pet for curIndex these defaults apply: unlocked, cost type "rmb", cost 0.
		bool isLock = false;
		string costType = "rmb";
		int costValue = 0;
		Pet node_pet = PetManager.GetPetById(curIndex);
		if (node_pet != null)
		{
			isLock = node_pet.IsLock;
			costType = node_pet.costType;
			costValue = node_pet.costValue;
		}

		// 显示升级按钮
		levelupBtn.gameObject.SetActive(!isLock && node.level != MoneyTreeManager.Instance.MaxLevel);
		levelUpCost[1].gameObject.SetActive(!isLock);
		levelupSpBtn.gameObject.SetActive(!isLock && node.level != MoneyTreeManager.Instance.MaxLevel);
		// 显示购买按钮
		buyBtnObj.SetActive(isLock);
		buyTips.SetActive(false);
		unlock_video.SetActive(false);

		string costStr = string.Empty;
		// Pet cost types use lower-case "rmb", unlike the "RMB" cost id of level rows.
		switch (costType)
		{
			case "coin":
				costStr = costValue.ToString() + "金币";
				break;
			case "key":
				costStr = costValue.ToString() + "现金";
				break;
			case "rmb":
				costStr = costValue.ToString() + "元";
				break;
			default:
				costStr = "";
				break;
		}
		if (costValue == 0)
		{
			costStr = "免费";
		}
		

		if (node_pet != null)
		{
			// Mirrors the branch in OnBuyRole. When the CP or clear flag is set and payLimit is 1,
			// the purchase costs costKey keys, so the labels show that key price; otherwise they
			// show the money price.
			if ((PaymentSDK.getInstance.IsCP() || GameCenter.isClear) && node_pet.payLimit == 1)
			{
				btnLabel.localPosition = btnLabelPetPos;
				label_buyCost[0].text = node_pet.costKey.ToString() + "现金";
				label_buyCost[1].text = "本次需花费" + node_pet.costKey + "现金, 是否确认购买";
			}
			else
			{
				btnLabel.localPosition = btnLabelRolePos;
				label_buyCost[0].text = costStr;
				label_buyCost[1].text = "本次需支付资费" + costStr + ",是否确认支付";
			}
		}


        playAppearSound();
	}
	
	/// <summary>
	/// Returns the static instance, or null when none has been assigned.
	/// </summary>
	public static JueseUpDialog Instance
	{
		get
		{
			if(instance != null)
			{
				return instance;
			}
			return null;
		}
	}

    [HideInInspector]
    public bool resetHud = true;
	
	// Use this for initialization
	void Start () {
        _preTime = -1;
        HUDTween.RaiseTween(HUDTweenType.disperse);

		leftNavigateButton.Clicked += OnLeftClicked;
		rightNavigateButton.Clicked += OnRightClicked;

		string talkAnim = GetIdleAnimation();

		// Set before content is built, so code reached from the refresh can find this dialog
		// through Instance.
		instance = this;

        loadCoin();
		
		// dialogFinishOpen unsubscribes itself, so it runs only on the first dialog-finish event
		// after Start.
		SVDialog.DialogFinishOpening += dialogFinishOpen;

		UpdateContent();
        instantiateRole();
		
		SVEngineNotifications.PanelSnapped += OnPanelSnapped;
	}

    void OnPanelSnapped(GameObject panel, GameObject item)
    {
    }

	/// <summary>
	/// Selects an entry by index and refreshes. The index must lie within the grid's children.
	/// </summary>
	public void init(int index)
	{
		curIndex = index;
        instantiateRole();
	}

	/// <summary>
	/// When asked, and only when not in CP mode, the buy-role dialog opens after a 5-second delay.
	/// Invoke finds the method by its name string, so OpenBuyRoleDialog cannot be renamed alone.
	/// </summary>
	public void Setup(bool openBuyRoleDialog)
	{
		if (openBuyRoleDialog && !PaymentSDK.getInstance.IsCP())
		{
			Invoke("OpenBuyRoleDialog", 5f);
		}
	}

	public void OpenBuyRoleDialog()
	{
		SVUIManager.Instance.OpenDialog(buyRoleDialogPrefab);
	}

    /// <summary>
    /// Undoes the subscriptions made in Start and stops the particle effects.
    /// </summary>
    void OnDestroy()
    {
        resetHud = true;


        // Resets the HUD only in clear or CP mode, and only when no BuyPetDialog is open. This
        // mirrors OnCloseButtonClick, which opens the buy-pet dialog in the other mode.
        if (GameCenter.isClear || PaymentSDK.getInstance.IsCP())
        {
            if (BuyPetDialog.Instance == null)
            {
                HUDTween.MomentarilyPreventOtherTweens = false;
                HUDTween.RaiseReset(HUDTweenType.disperse);
            }
        }

		leftNavigateButton.Clicked -= OnLeftClicked;
		rightNavigateButton.Clicked -= OnRightClicked;

		this.levelupEffect.GetComponent<ParticleSystem>().Stop();
		emotionEffect.GetComponent<ParticleSystem>().Stop();
		
		SVEngineNotifications.PanelSnapped -= OnPanelSnapped;

		// 关闭升级界面的时候，推送任务提示
        if (GameCenter.isClear || PaymentSDK.getInstance.IsCP())
        {
            if (SVQuestManager.Instance != null)
            {
                SVQuestManager.Instance.ProcessAllQuests();
            }
        }
    }
	
	/// <summary>
	/// Coroutine that moves a character toward the target by jueseSpeed × deltaTime each frame.
	/// Within 10 units it snaps exactly onto the target and starts TurnTo.
	/// </summary>
	IEnumerator WalkTo(Transform bear, Transform target, Animation anim)
	{
		while(Vector3.Magnitude(target.localPosition - bear.localPosition) > 10f)
		{
			Vector3 direction = (target.localPosition - bear.localPosition).normalized;
			bear.localPosition += direction * Time.deltaTime * jueseSpeed;
			
			yield return null;
		}
		
		bear.localPosition = target.localPosition;
		
		StartCoroutine(TurnTo(bear, anim));
	}
	
	/// <summary>
	/// Coroutine that eases the Y rotation toward 360 with a lerp factor of deltaTime × 10 until it
	/// passes 355. For example, from 270° at 60 fps the first step reaches about 270 + 90 × 0.167 ≈
	/// 285°.
	/// </summary>
	IEnumerator TurnTo(Transform bear, Animation anim)
	{
		// Only a turn that starts beyond 180° counts as walking in. Only that case plays the idle
		// loop, disables the forbid collider and plays the appear sound.
		bool isWaklIn = false;
		if(bear.localEulerAngles.y > 180)
		{
			isWaklIn = true;
		}
		
		
		while(Mathf.Abs(bear.localEulerAngles.y) < 355)
		{
			bear.localEulerAngles = new Vector3(0,Mathf.Lerp(bear.localEulerAngles.y, 360, Time.deltaTime * 10),0);
			yield return null;
		}
		
		string animTalk = GetIdleAnimation();
		
		// The animation is played only when the component has a state with this name;
		// GetIdleAnimation returns an empty name for other characters.
		if(anim != null && anim[animTalk] != null && isWaklIn)
		{
			anim[animTalk].wrapMode = WrapMode.Loop;
			anim.Play(animTalk);
		}
		if(isWaklIn)
		{
			forbid.GetComponent<BoxCollider>().enabled = false;

            playAppearSound();
		}
	}
	
	/// <summary>
	/// Has the same effect as the end of a walk-in turn: it disables the forbid collider.
	/// </summary>
	void DelayForDeforbid()
	{
		forbid.GetComponent<BoxCollider>().enabled = false;
	}

    /// <summary>
    /// Blocks a click only when the forced quest flow says this object would break its progress and
    /// the current level is 5. Every button handler calls this first and returns early when it
    /// fails.
    /// </summary>
    private bool checkCouldClick(GameObject obj)
    {
        if (ForcedQuestFlowState.Instance.isBreakInFTUREProgress(obj.gameObject) && SVLevelManager.CurLevel == 5)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Steps back through the list and wraps: with 4 pets, index 0 goes to 3. The forced quest flow
    /// is then told the action happened.
    /// </summary>
    private void OnLeftClicked(SVButtonCallDelegate del)
    {
        if (!checkCouldClick(del.gameObject))
            return;
        if (curIndex > 0)
        {
            curIndex--;
        }
        else
        {
            curIndex = petList.Count - 1;
        }
        instantiateRole();
        ForcedQuestFlowState.Instance.ActionSatisfied();
    }

    /// <summary>
    /// Steps forward and wraps, so with 4 pets index 3 goes to 0.
    /// </summary>
    private void OnRightClicked(SVButtonCallDelegate del)
    {
        if (!checkCouldClick(del.gameObject))
            return;
        if (curIndex < petList.Count - 1)
        {
            curIndex++;
        }
        else
        {
            curIndex = 0;
        }
        instantiateRole();
        ForcedQuestFlowState.Instance.ActionSatisfied();
    }

	/// <summary>
	/// Closes dialogToClose. Outside clear and CP mode it opens the buy-pet dialog; in that mode it
	/// resets the HUD tween instead.
	/// </summary>
	public void OnCloseButtonClick()
	{
        if (!checkCouldClick(closeBtn))
            return;

        SVUIManager.Instance.CloseDialog(dialogToClose, false, false);
        if (!GameCenter.isClear && !PaymentSDK.getInstance.IsCP())
        {
            SVUIManager.Instance.OpenDialog(buyPetDialogPrefab);
        }
        else
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
	}

    /// <summary>
    /// Paid upgrade of ten levels through pay point 8. Every route ends in paymentcallback, which
    /// applies the levels, refreshes and saves.
    /// </summary>
    public void levelupSp()
    {
        if (!checkCouldClick(levelupSpBtn.gameObject))
            return;
        Action paymentcallback = () =>
        {
            // The current level is read from JueseDataManager's entry for curIndex cast to
            // JueseEnum, and the result is capped. For example, level 95 with MaxLevel 100 gives
            // 100, not 105.
            int needLevelUp = JueseDataManager.instance.GetJuese((JueseEnum)curIndex).level + 10;
            if (needLevelUp > MoneyTreeManager.Instance.MaxLevel)
                needLevelUp = MoneyTreeManager.Instance.MaxLevel;
            
            Pet p = PetManager.GetPetById(curIndex);
            if (p != null)
            {
                p.Level = needLevelUp;
            }

            LevelUpComplete();

            // Saves the user data right after granting the levels.
            SVGameManager.Instance.SaveUserBlob(true, false);
        };

        // On payment failure a pay-fail dialog opens. If that dialog invokes its callback, the
        // level-up is granted through the same paymentcallback.
        Action failcallback = () =>
        {
            GameObject temp = IAPManager_New.Instance.OpenPayFailDialog();
            if (temp != null)
            {
                GiftPayFailDialog dialog = temp.GetComponent<GiftPayFailDialog>();
                dialog.Setup(8, OpenPos, type => { paymentcallback(); }, null);
            }
        };

        // The monthly-card dialog is offered only to CMCC users without the card, when the gift is
        // enabled and 12 is in range. Of the three actions passed, the first and third start the
        // pay point 8 charge and the second grants the levels directly.
        if (GameCenter.Instance.IsCMCC()
            && !GameCenter.Instance.MonthCardMobileBuyed
            && GameCenter.Instance.IsShowCMMonthlyGift
            && GameCenter.Instance.InCMPriceRange(12))
        {
            IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 1, MonthCardCMType.Others,
                "一键升10级", null,
                () =>
                {
                    // Special users see an extra confirmation before the charge; everyone else is
                    // charged directly.
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        Pet p = PetManager.GetPetById(curIndex);
                        
                        string title = "一键升10级";
                        string content = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
                        Action sure = () =>
                        {
                            // PaymentUnityManager holds a single pending success and fail
                            // callback, so each route assigns both right before doCharge. A later
                            // charge elsewhere would replace them.
                            PaymentUnityManager.PaymentCallback = paymentcallback;
                            PaymentUnityManager.FailCallback = failcallback;
                            PaymentSDK.getInstance.doCharge(8, OpenPos);
                        };
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, sure, null);
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = paymentcallback;
                        PaymentUnityManager.FailCallback = failcallback;
                        PaymentSDK.getInstance.doCharge(8, OpenPos);
                    }
                },
                () => { paymentcallback(); },
                () =>
                {
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        Pet p = PetManager.GetPetById(curIndex);
                        
                        string title = "一键升10级";
                        string content = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
                        Action sure = () =>
                        {
                            PaymentUnityManager.PaymentCallback = paymentcallback;
                            PaymentUnityManager.FailCallback = failcallback;
                            PaymentSDK.getInstance.doCharge(8, OpenPos);
                        };
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, sure, null);
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = paymentcallback;
                        PaymentUnityManager.FailCallback = failcallback;
                        PaymentSDK.getInstance.doCharge(8, OpenPos);
                    }
                });
        }
        else
        {
            if (GameCenter.Instance.IsSpecialUser)
            {
                Pet p = PetManager.GetPetById(curIndex);
                
                string title = "一键升10级";
                string content = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
                Action sure = () =>
                {
                    PaymentUnityManager.PaymentCallback = paymentcallback;
                    PaymentUnityManager.FailCallback = failcallback;
                    PaymentSDK.getInstance.doCharge(8, OpenPos);
                };
                PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, sure, null);
            }
            else
            {
                PaymentUnityManager.PaymentCallback = paymentcallback;
                PaymentUnityManager.FailCallback = failcallback;
                PaymentSDK.getInstance.doCharge(8, OpenPos);
            }
        }
    }
	
	/// <summary>
	/// Feeds the first item for the current character. Slot 0 lines up with itemBuy[0] and
	/// itemKey[0], and the mood gained follows the multipliers of FEEDEMOTION.
	/// </summary>
	public void feedItem1()
	{
		JueseCurrency node = JueseDataManager.instance.GetJuese(jueseDialog);
		deductItem(0, node.item1ID, FEEDEMOTION, node.item1Cost);
	}
	
	public void feedItem2()
	{
		JueseCurrency node = JueseDataManager.instance.GetJuese(jueseDialog);
		deductItem(1, node.item2ID, FEEDEMOTION * 2, node.item2Cost);
	}
	
	public void feedItem3()
	{
		JueseCurrency node = JueseDataManager.instance.GetJuese(jueseDialog);
		deductItem(2, node.item3ID, FEEDEMOTION * 3, node.item3Cost);
	}
	
	/// <summary>
	/// Spends one owned feed item if there is one. Otherwise it charges itemCost keys after a
	/// confirmation. If keys are short, it raises the need-more-premium-currency event. For
	/// example, owning 0 items with itemCost 3 and 5 keys leads to a confirmation and then 3 keys
	/// removed.
	/// </summary>
	public void deductItem(int index, string id, int emotionValue, int itemCost)
	{
		SVPlayer player = SVPlayer.Instance;
		SVInventory inven = player == null ? null : player.GetInventory("currency");
		
		int deductItem = 1;
		int haveItem = inven.GetCount(id);
		
		if(deductItem <= haveItem)
		{
			inven.Remove(id, deductItem, string.Empty);
			
			feedCompleted(index, id, emotionValue);
		}
		else
		{
			int KeyRequired = itemCost;
			int haveKeyNum = inven.GetCount("key");
			
			if(haveKeyNum >= KeyRequired)
			{
				// The keys are removed and the feed applied only inside the confirmation callback,
				// so declining costs nothing.
				InventoryHelper.ConfirmCurrencyDeduction("key", KeyRequired, inven, "feed",
                    () => 
					{
						inven.Remove("key", KeyRequired, "jueseUpDialog");
			
						feedCompleted(index, id, emotionValue);
					});
			}
			else 
			{
				SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, KeyRequired, () =>
				{
					// If resetHud is set when the currency prompt completes, the dialog's
					// CloseDelegate is cleared.
					SVDialog component = this.GetComponent<SVDialog>();
					
					if (component != null && resetHud)
					{
						component.CloseDelegate = null;
					}
				}, true, "key");
			}
		}
	}
	
	/// <summary>
	/// Adds mood, persists it and updates the slider, where a value of 80 becomes 0.8. It then
	/// plays the effect and refreshes so the feed counts change. Any character other than the two
	/// bears reads GTQ's mood value.
	/// </summary>
	private void feedCompleted(int index, string id, int emotionValue)
	{
		setEmotionOffs(emotionValue);
		int value = jueseDialog == JueseEnum.bearDa1 ? JueseDataManager.instance.emotionValueBearda
			: jueseDialog == JueseEnum.bearEr1 ? JueseDataManager.instance.emotionValueBearer : JueseDataManager.instance.emotionValueGTQ;
		emotion.sliderValue = value / 100f;
		emotionValueLabel.text = value.ToString();
		emotionEffect.GetComponent<ParticleSystem>().Play();
		instantiateRole();
	}
	
	/// <summary>
	/// Builds a HOTween sequence. It moves along a curved path for 0.5 s, through a point 30% of
	/// the way from vStart to vEnd and then to (0, 350, -100). From 0.05 s it shrinks to half scale
	/// over 0.45 s, and at 0.55 s it snaps to (0, 280, -100).
	/// </summary>
	void FlyIn(GameObject gb)
	{
		Sequence s;
		Vector3 startPos = gb.transform.localPosition;
		Vector3 end = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		end.z = startPos.z;
		Vector3 vStart = new Vector3(end.x, startPos.y, startPos.z);
		Vector3 vEnd = new Vector3(startPos.x, end.y, startPos.z);
		float r = 0.3f;
		Vector3[] points = new Vector3[] {
			Vector3.Lerp(vStart, vEnd, r)
			, new Vector3(0, 350, -100)
		};
		Vector3 endScale = new Vector3(0.5f, 0.5f, 0.5f);
		float duration = 0.5f;
		s = new Sequence(new SequenceParms());
		s.Append(HOTween.To(gb.transform, duration, new TweenParms().Prop("localPosition", new PlugVector3Path(points, PathType.Curved)).Ease(EaseType.Linear)));
		s.Insert(duration * 0.1f, HOTween.To(gb.transform, duration * 0.9f, new TweenParms().Prop("localScale", endScale).Ease(EaseType.EaseInQuad)));
		s.Insert(duration * 1.1f, HOTween.To(gb.transform, 0f, new TweenParms().Prop("localPosition", new Vector3(0, 280, -100))));
		s.Play();
	}

    /// <summary>
    /// For a locked pet this becomes a purchase with confirmation. Otherwise it looks up the row
    /// for the next level and hands its cost to deductForLevelUp.
    /// </summary>
    public void levelup()
    {
		Pet node_pet = PetManager.GetPetById(curIndex);
		if (node_pet != null && node_pet.IsLock)
		{
			OnBuyRole(true, false);
		}
		else
		{
			if (!checkCouldClick(levelupBtn.gameObject))
				return;

			int level = 0;
			JueseCurrency node = new JueseCurrency();
			// The level comes from JueseDataManager's entry for curIndex cast to JueseEnum, while
			// the row is fetched for jueseDialog, so both must refer to the same character.
			level = JueseDataManager.instance.GetJuese((JueseEnum)curIndex).level + 1;
			node = JueseDataManager.instance.getJueseData(jueseDialog, level);
			deductForLevelUp(node.costID, node.costValue, node);
		}
    }

    /// <summary>
    /// Pays for a single level. Coins are removed at once; keys are removed after a confirmation.
    /// When either currency is short, the player is offered a money charge through pay point 7.
    /// Cost id "RMB" does nothing here.
    /// </summary>
    public void deductForLevelUp(string id, int num, JueseCurrency node)
    {
        // Success path shared by every route: raise the pet's level by one, then run
        // LevelUpComplete.
        Action actionForLevelUp = () =>
            {
                Pet pet = PetManager.GetPetById(curIndex);
                if (pet != null)
                {
                    pet.Level++;
                }
                LevelUpComplete();
            };
        Action<int> actionForLevelUpByKey = (needAmount) =>
            {
                if (InventoryHelper.Currency.GetCount("key") >= needAmount)
                {
                    InventoryHelper.Currency.Remove("key", needAmount, "buyCoinForNormalLevelUp");
                    if (actionForLevelUp != null)
                    {
                        actionForLevelUp();
                    }
                }
                else
                {
                    SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, needAmount, null, false, "key");
                }
            };
        // Starts the pay point 7 charge, with the same monthly-card and special-user routing as
        // levelupSp. Only the success callback is assigned before doCharge.
        Action PaymentSure = () =>
        {
            // The pay point price is divided by 100 for display, so 600 becomes 6.
            int price = PayConstant.getPayPointPrice(7) / 100;

            if (GameCenter.Instance.IsCMCC()
            && !GameCenter.Instance.MonthCardMobileBuyed
            && GameCenter.Instance.IsShowCMMonthlyGift
            && GameCenter.Instance.InCMPriceRange(price))
            {
                IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 49, MonthCardCMType.Others,
                "角色升级", null,
                () =>
                {
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        string content = string.Format("是否花费{0}元购买角色升级？", IAPManager_New.GetChineseNumber(price));
                        string title = "角色升级";
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                       {
                           PaymentUnityManager.PaymentCallback = actionForLevelUp;
                           PaymentSDK.getInstance.doCharge(7, OpenPos);
                       }, null);
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = actionForLevelUp;
                        PaymentSDK.getInstance.doCharge(7, OpenPos);
                    }
                },
                () => { actionForLevelUp(); },
                () =>
                {
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        string content = string.Format("是否花费{0}元购买角色升级？", IAPManager_New.GetChineseNumber(price));
                        string title = "角色升级";
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                       {
                           PaymentUnityManager.PaymentCallback = actionForLevelUp;
                           PaymentSDK.getInstance.doCharge(7, OpenPos);
                       }, null);
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = actionForLevelUp;
                        PaymentSDK.getInstance.doCharge(7, OpenPos);
                    }
                });
            }
            else
            {
                if (GameCenter.Instance.IsSpecialUser)
                {
                    string content = string.Format("是否花费{0}元购买角色升级？", IAPManager_New.GetChineseNumber(price));
                    string title = "角色升级";
                    PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                    {
                        PaymentUnityManager.PaymentCallback = actionForLevelUp;
                        PaymentSDK.getInstance.doCharge(7, OpenPos);
                    }, null);
                }
                else
                {
                    PaymentUnityManager.PaymentCallback = actionForLevelUp;
                    PaymentSDK.getInstance.doCharge(7, OpenPos);
                }
            }
        };
        
        
        SVPlayer playerData = SVPlayer.Instance;
        SVInventory inven = playerData == null ? null : playerData.GetInventory("currency");
		
		switch (id)
        {
			// A shortfall does not fail silently: a second confirmation offers to buy the level
			// with money instead.
			case "coin":
				int coinNum = inven.GetCount(id);
				
				if(num <= coinNum)
				{
					inven.Remove(id, num, "RoleNormalLevelUp");
					
					actionForLevelUp();
				}
				else
				{
                    int price = PayConstant.getPayPointPrice(7) / 100;
                    string content = string.Format("金币不足，是否花费{0}元购买角色升级？", price);

                    PaymentSDK.getInstance.PaymentSecondComfirm(4, content, string.Empty, PaymentSure, null);

				}
				break;
            case "key":
                int keyNum = inven.GetCount(id);
                if (keyNum >= num)
                {
                    InventoryHelper.ConfirmCurrencyDeduction("key", num, inven, "jueseLevelup", () =>
                    {
                        inven.Remove("key", num, "RoleNormalLevelUp");
                        actionForLevelUp();
                    });
                }
                else
                {
                    int price = PayConstant.getPayPointPrice(7) / 100;
                    string content = string.Format("现金不足，是否花费{0}元购买角色升级？", price);

                    PaymentSDK.getInstance.PaymentSecondComfirm(4, content, string.Empty, PaymentSure, null);
                }
                break;
            case "RMB":
				break;
        }
    }

	/// <summary>
	/// Plays the level-up effect and refreshes the view. If the new level equals MaxLevel, it shows
	/// the full-level animation and hides the button. It then drops exactly three coins.
	/// </summary>
	private void LevelUpComplete()
	{
		// 启动升级特效（原始特效为升级的火花）
		this.levelupEffect.GetComponent<ParticleSystem>().Play();

		// 刷新界面数据
        instantiateRole();
		// 判断到达满级后效果
		if(JueseDataManager.instance.GetJuese((JueseEnum)curIndex).level == MoneyTreeManager.Instance.MaxLevel)
		{
			levelUpFull.gameObject.SetActive(true);
			levelUpFull.GetComponent<Animation>().Play("yimanji");
			levelUpFull.GetComponentInChildren<ParticleSystem>().Play();
			levelupBtn.gameObject.SetActive(false);
		}
		// 添加财富龙
		fallCoin(3);
	}

    private void SetStarDisapear()
    {
        
    }
	
	/// <summary>
	/// Chooses the idle clip from the current character's mood against BEATLEVEL. The two bears
	/// share clip names, GTQ has its own, and any other character gets an empty name.
	/// </summary>
	private string GetIdleAnimation()
	{
		string talkAnim = string.Empty;
		
		switch(jueseDialog)
		{
			case JueseEnum.bearDa1:
				if(JueseDataManager.instance.emotionValueBearda >= BEATLEVEL)
				{
					talkAnim = "xd_nc_idle_1";
				}
				else
				{
					talkAnim = "xd_nc_idle_2";
				}
				break;
				
			case JueseEnum.bearEr1:
				if(JueseDataManager.instance.emotionValueBearer >= BEATLEVEL)
				{
					talkAnim = "xd_nc_idle_1";
				}
				else
				{
					talkAnim = "xd_nc_idle_2";
				}
				break;
			
			case JueseEnum.GTQ1:
				if(JueseDataManager.instance.emotionValueGTQ >= BEATLEVEL)
				{
					talkAnim = "idle_01";
				}
				else
				{
					talkAnim = "idle_02";
				}
				break;
		}
		
		return talkAnim;
	}

    /// <summary>
    /// NGUI drag handler. A drag that passes over an object named "grooveCoin" (the name createCoin
    /// and loadCoin give) collects that coin.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (UICamera.lastHit.collider.name.Equals("grooveCoin"))
        {
            GrooveCoin item = UICamera.lastHit.collider.gameObject.GetComponent<GrooveCoin>();
            if (item != null)
            {
                item.Collect(true);
            }
        }
    }

    /// <summary>
    /// Destroys a dropped object only if it carries a GrooveCoin.
    /// </summary>
    void OnDrop(GameObject coin)
    {
        if (coin != null && coin.GetComponent<GrooveCoin>() != null)
        {
            Destroy(coin);
        }
    }

    /// <summary>
    /// Runs once, on the first dialog-finish-opening event after Start: it tries a random coin
    /// drop, then unsubscribes.
    /// </summary>
    void dialogFinishOpen()
    {
        fallCoin(2);
        SVDialog.DialogFinishOpening -= dialogFinishOpen;
    }

    // 掉财富龙
    private void fallCoin(int type)
    {
        if (type == 1)
        {
            createCoin();
        }
        else if (type == 2)
        {
            if (JueseDataManager.instance.FallCoin())
            {
                int num = UnityEngine.Random.Range(2, 5);
                for (int i = 0; i < num; i++)
                {
                    createCoin();
                }
            }
        }
        else if (type == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                createCoin();
            }
        }
    }

    /// <summary>
    /// Creates a coin that flies in from initFallPosObj to a random spot. It registers the coin in
    /// GrooveCoinList under the running GrooveIndex and then increments the index, so each coin
    /// gets a new dictionary key.
    /// </summary>
    private GrooveCoin createCoin()
    {
        GameObject coinObj = NGUITools.AddChild(groovePanel);
        coinObj.name = "grooveCoin";
        coinObj.transform.localRotation = Quaternion.identity;
        coinObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        coinObj.AddComponent<UIPanel>();
        GrooveCoin item = coinObj.AddComponent<GrooveCoin>();
        item.id = JueseDataManager.instance.GrooveIndex.ToString();
        item.pos = getCoinRandomPos();
        item.SetFly(initFallPosObj.transform.position);
        _preCoin = item;
        JueseDataManager.instance.GrooveCoinList.Add(item.id, item);
        JueseDataManager.instance.GrooveIndex++;
        return item;
    }

    /// <summary>
    /// Rebuilds coin objects for coins already in GrooveCoinList, reusing their ids and positions.
    /// Unlike createCoin it neither starts a fly-in nor adds list entries.
    /// </summary>
    private void loadCoin()
    {
        foreach (GrooveCoin node in JueseDataManager.instance.GrooveCoinList.Values)
        {
            GameObject coinObj = NGUITools.AddChild(groovePanel);
            coinObj.name = "grooveCoin";
            coinObj.transform.localRotation = Quaternion.identity;
            coinObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            coinObj.AddComponent<UIPanel>();
            GrooveCoin item = coinObj.AddComponent<GrooveCoin>();
            item.id = node.id;
            item.pos = node.pos;
        }
    }

    // 随机一个目标房间的点，坐标是当前房间的相对坐标
    private Vector3 getCoinRandomPos()
    {
        while (true)
        {
            float x = UnityEngine.Random.Range(oriX, endX);
            float y = UnityEngine.Random.Range(oriY, endY);
            float z = -100 + y * 0.1f;
            Vector3 result = new Vector3(x, y, z);
            if (_preCoin == null || Vector3.Distance(_preCoin.pos, result) > 100)
            {
                return result;
            }
        }
        
    }
    private const float oriX = -130;
    private const float oriY = 50;
    private const float endX = 380;
    private const float endY = 80;

    /// <summary>
    /// True when the current character's mood is at or above BEATLEVEL; characters other than the
    /// three listed give false.
    /// </summary>
    private bool checkFallCoin()
    {
        switch (jueseDialog)
        {
            case JueseEnum.bearDa1:
                if (JueseDataManager.instance.emotionValueBearda >= BEATLEVEL)
                {
                    return true;
                }
                break;
            case JueseEnum.bearEr1:
                if (JueseDataManager.instance.emotionValueBearer >= BEATLEVEL)
                {
                    return true;
                }
                break;
            case JueseEnum.GTQ1:
                if (JueseDataManager.instance.emotionValueGTQ >= BEATLEVEL)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Plays the clip for curIndex if the index is within appearSounds and the resource loads;
    /// otherwise it stays silent.
    /// </summary>
    private void playAppearSound()
    {
        // 设定声音并播放
        if (curIndex <= appearSounds.Length - 1)
        {
            string clipPath = appearSounds[curIndex];
            audioClip = Resources.Load("Sounds/" + clipPath) as AudioClip;
            if (audioClip != null)
            {
                NGUITools.PlaySound(audioClip);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Adds to the current character's mood and writes it to PlayerPrefs under a per-character key.
    /// Characters other than the three listed are left unchanged.
    /// </summary>
    private void setEmotionOffs(int num)
    {
        switch (jueseDialog)
        {
            case JueseEnum.bearDa1:
                JueseDataManager.instance.emotionValueBearda += num;
                PlayerPrefs.SetInt("emotionValueBearda", JueseDataManager.instance.emotionValueBearda);
                break;
            case JueseEnum.bearEr1:
                JueseDataManager.instance.emotionValueBearer += num;
                PlayerPrefs.SetInt("emotionValueBearer", JueseDataManager.instance.emotionValueBearer);
                break;
            case JueseEnum.GTQ1:
                JueseDataManager.instance.emotionValueGTQ += num;
                PlayerPrefs.SetInt("emotionValueGTQ", JueseDataManager.instance.emotionValueGTQ);
                break;
            default:
                break;
        }
    }


    #region 购买角色相关
    /// <summary>
    /// Purchase without the confirmation prompt.
    /// </summary>
    private void OnBuyRole()
    {
        OnBuyRole(false, false);
    }

    /// <summary>
    /// Buys the locked pet at curIndex; nothing happens when there is no pet or it is already
    /// unlocked. Every success path unlocks the pet, rebuilds the grid, refreshes the view and
    /// logs. Money charges use the pet's payId, and their fail callbacks do nothing.
    /// </summary>
    private void OnBuyRole(bool needConfirm, bool isCloseButton)
    {
        bool isLock = false;
        string costType = "rmb";
        int costValue = 0;
        string name = string.Empty;
        int chargeId = 0;
        int costKey = 0;
        Pet node_pet = PetManager.GetPetById(curIndex);
        if (node_pet == null)
        {
            return;
        }
        
        isLock = node_pet.IsLock;
        costType = node_pet.costType;
        costValue = node_pet.costValue;
        name = node_pet.name;
        chargeId = node_pet.payId;
        costKey = node_pet.costKey;
        if (isLock)
        {
            if (costType.Equals("rmb"))
            {
                // In CP or clear mode, a pet with payLimit 1 is sold for costKey keys after a
                // confirmation, and the method returns without reaching the money charge. A key
                // shortfall raises the need-more-currency event with a fixed amount.
                if (PaymentSDK.getInstance.IsCP() || GameCenter.isClear)
                {
                    if (node_pet != null && node_pet.payLimit == 1)
                    {
                       
                        string buyitem = string.Format("是否花费{0}现金购买{1}？", costKey, name);
                        PaymentSDK.getInstance.PaymentSecondComfirm(4, buyitem, string.Empty, () =>
                       {
                           if (InventoryHelper.Currency.GetCount("key") >= costKey)
                           {
                               InventoryHelper.DeductRequirements(new Dictionary<string, int>() { { "key", costKey } }, InventoryHelper.Currency, "BuyCybezaJijia");

                               if (node_pet != null)
                               {
                                   node_pet.IsLock = false;
                               }

                               UpdateContent();
                               instantiateRole();
                               LtLog.Info("net", "jueseUpDialog buy success");

                           }
                           else
                           {
                               SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmByCybezaJijia",
                               "BuyCybezaJijia",
                               400, null, false, "key");
                           }
                       }, null);
                        return;
                    }
                }

                Action payBuyRole = () =>
                {
                    // Same monthly-card routing as the level-up charges, using the pet's costValue
                    // as the price to check. The second action unlocks directly; the other two
                    // start the charge.
                    if (GameCenter.Instance.IsCMCC()
                    && !GameCenter.Instance.MonthCardMobileBuyed
                    && GameCenter.Instance.IsShowCMMonthlyGift
                    && GameCenter.Instance.InCMPriceRange(costValue))
                    {
                        IAPManager_New.Instance.OpenMonthCardMobileDialog<Pet>(10, 49, MonthCardCMType.Juese,
                        node_pet, null,
                        () =>
                        {
                            if (GameCenter.Instance.IsSpecialUser)
                            {
                                string title = name;
                                string content = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(costValue), name);
                                PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                                {
                                    PaymentUnityManager.PaymentCallback = () =>
                                    {
                                        if (node_pet != null)
                                        {
                                            node_pet.IsLock = false;
                                        }

                                        UpdateContent();
                                        instantiateRole();
                                        LtLog.Info("net", "jueseUpDialog buy success");
                                    };
                                    PaymentUnityManager.FailCallback = () =>
                                    {
                                    };
                                    PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                                }, null);
                            }
                            else
                            {
                                PaymentUnityManager.PaymentCallback = () =>
                                {
                                    if (node_pet != null)
                                    {
                                        node_pet.IsLock = false;
                                    }

                                    UpdateContent();
                                    instantiateRole();
                                    LtLog.Info("net", "jueseUpDialog buy success");
                                };
                                PaymentUnityManager.FailCallback = () =>
                                {
                                };
                                PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                            }
                        },
                        () =>
                        {
                            if (node_pet != null)
                            {
                                node_pet.IsLock = false;
                            }

                            UpdateContent();
                            instantiateRole();
                            LtLog.Info("net", "jueseUpDialog buy success");
                        },
                        () =>
                        {
                            if (GameCenter.Instance.IsSpecialUser)
                            {
                                string title = name;
                                string content = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(costValue), name);
                                PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                                {
                                    PaymentUnityManager.PaymentCallback = () =>
                                    {
                                        if (node_pet != null)
                                        {
                                            node_pet.IsLock = false;
                                        }

                                        UpdateContent();
                                        instantiateRole();
                                        LtLog.Info("net", "jueseUpDialog buy success");
                                    };
                                    PaymentUnityManager.FailCallback = () =>
                                    {
                                    };
                                    PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                                }, null);
                            }
                            else
                            {
                                PaymentUnityManager.PaymentCallback = () =>
                                {
                                    if (node_pet != null)
                                    {
                                        node_pet.IsLock = false;
                                    }

                                    UpdateContent();
                                    instantiateRole();
                                    LtLog.Info("net", "jueseUpDialog buy success");
                                };
                                PaymentUnityManager.FailCallback = () =>
                                {
                                };
                                PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                            }
                        }
                    );
                }
                else
                {
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        string title = name;
                        string content = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(costValue), name);
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(content, title, () =>
                        {
                            PaymentUnityManager.PaymentCallback = () =>
                            {
                                if (node_pet != null)
                                {
                                    node_pet.IsLock = false;
                                }

                                UpdateContent();
                                instantiateRole();
                                LtLog.Info("net", "jueseUpDialog buy success");
                            };
                            PaymentUnityManager.FailCallback = () =>
                            {
                            };
                            PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                        }, null);
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = () =>
                        {
                            if (node_pet != null)
                            {
                                node_pet.IsLock = false;
                            }

                            UpdateContent();
                            instantiateRole();
                            LtLog.Info("net", "jueseUpDialog buy success");
                        };
                        PaymentUnityManager.FailCallback = () =>
                        {
                        };
                        PaymentSDK.getInstance.doCharge(chargeId, OpenPos);
                    }
                }
                };
                // With needConfirm the charge starts only after confirmation. If the player
                // cancels and isCloseButton is set, this dialog is closed.
                if (needConfirm)
                {
                    string content = string.Format("是否花费{0}元购买{1}？", costValue, name);
                    PaymentSDK.getInstance.PaymentSecondComfirm(4, content, string.Empty, payBuyRole, () =>
                    {
                        if (isCloseButton)
                        {
                            SVUIManager.Instance.CloseDialog(this.gameObject, false, false);
                        }
                    });
                }
                else
                {
                    payBuyRole();
                }
            }
            else
            {
                // For non-money cost types, the pet is unlocked and the view refreshed before the
                // currency is removed. A shortfall opens a gift dialog instead.
                if (InventoryHelper.Currency.GetCount(costType) >= costValue)
                {
                    if (node_pet != null)
                    {
                        node_pet.IsLock = false;
                    }

                    UpdateContent();
                    instantiateRole();
                    InventoryHelper.Currency.Remove(costType, costValue, string.Empty);
                    LtLog.Info("net", "jueseUpDialog buy success");
                }
                else
                {
                    IAPManager_New.Instance.OpenGiftDialog(2, 67, false, false, false, true);
                }
            }
        }
    }
    #endregion

    #region

    /// <summary>
    /// Shows a video ad with unlockRoleVideo as its completion callback.
    /// </summary>
    public void OnVideoUnlockClick()
    {
		IOSSDKExction.ShowCommonDomobVideo(-10, unlockRoleVideo, string.Empty);
    }

    /// <summary>
    /// Counts one more completed video for the pet at curIndex and unlocks it once the count
    /// reaches videoUnlock. For example, with videoUnlock 3 and 2 already watched, this call makes
    /// 3 and unlocks. The view refreshes even when the pet was already unlocked.
    /// </summary>
    public void unlockRoleVideo()
    {
        bool isLock = false;
        int videoAmt = 0;
        int videoNum = 0;
        Pet node_pet = PetManager.GetPetById(curIndex);
        if (node_pet == null)
        {
            return;
        }

        isLock = node_pet.IsLock;
        videoAmt = node_pet.videoUnlock;
        videoNum = node_pet.videoCompleteAmount;

        if (isLock)
        {
            videoNum++;
            if (node_pet != null)
            {
                if (videoNum >= node_pet.videoUnlock)
                {
                    node_pet.IsLock = false;
                }

                node_pet.videoCompleteAmount = videoNum;
            }
        }

        UpdateContent();
        instantiateRole();
    }

    #endregion

    /// <summary>
    /// Hidden on every refresh by instantiateRole.
    /// </summary>
    public GameObject unlock_video;
    public UILabel unlock_video_num;

    /// <summary>
    /// Static pay position passed to every doCharge call and to the pay-fail dialog's Setup.
    /// </summary>
    public static int OpenPos { get; set; }
}

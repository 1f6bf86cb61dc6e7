/*
 * Runs a paged dialog for buying a new character look. ReplaceRoleDialog builds one
 * ReplaceRoleCell per Icon, and each cell shows either the model or a downloadable placeholder.
 * The current page is tracked through snap notifications and the arrow buttons, and each page
 * change refreshes the price text from PayConstant and plays the cell's show animation. A purchase
 * charges through PaymentSDK; the payment callback then unlocks the icon, stores it as LtIconId
 * and asks UnLockRoleDialog to switch role. Role holds one character definition read from XML,
 * with its lock state, level and video count kept in PlayerPrefs per id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReplaceRoleCell : MonoBehaviour
{
	public GameObject modelPos;

	public UILabel label_desc;
	public GameObject imposterprefab;
	/// <summary>
	/// Holds whatever the cell currently shows: first the download placeholder, later the loaded
	/// model.
	/// </summary>
	GameObject modelObject;
	Icon _icon;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// _icon drives every later method, so this must run before the cell is used.
	/// </summary>
	public void Setup (Icon icon)
	{
		_icon = icon;
		finalizeCell ();
	}
	
	void finalizeCell ()
	{
		label_desc.text = string.Format ("新形象：{0}", _icon.name);
		setCurModel ();
	}
	
	void setCurModel ()
	{
		if (_icon == null) 
		{
			return;
		}
        string[] str = _icon.modelUI.Split('/');
        int strLength = str.Length;
        string assetbundleName = str[strLength - 1];
        // The name parsed from modelUI is replaced, so the cache check always looks for
        // characters.android.unity3d, whatever the icon.
        assetbundleName = "characters";
		string androidbundle = string.Empty;
		androidbundle = assetbundleName + ".android.unity3d";

        // There are three paths: a downloadable icon that is not cached shows a placeholder; a
        // downloadable icon that is cached loads from local storage at once; any other icon loads
        // its modelVisual directly.
        if (_icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal(androidbundle))
        {
            modelObject = (GameObject)GameObject.Instantiate(imposterprefab);
            modelObject.GetComponent<CreateCharacterDownload>().SetUpsprite(_icon.showposter);

            // The placeholder's StartLoadasset hook is wired to the local load, while its own
            // download button is hidden below.
            modelObject.GetComponent<CreateCharacterDownload>().StartLoadasset = StartDownLoadAsset;
            modelObject.transform.parent = gameObject.transform;

            modelObject.transform.localPosition = new Vector3(0,70,-50);
            modelObject.transform.localRotation = Quaternion.identity;
            modelObject.transform.localScale = new Vector3(1,1,1);
            string spriteName = modelObject.GetComponent<CreateCharacterDownload>().sprite.gameObject.name;
            modelObject.GetComponent<CreateCharacterDownload>().downloadButton.gameObject.SetActive(false);
            Transform[] all = modelObject.GetComponentsInChildren<Transform>();
            // Every child object is moved to the Default layer.
            foreach (Transform t in all)
            {
                t.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            BuildingHero hero = modelObject.GetComponent<BuildingHero>();
            if (hero != null)
            {
                hero.enabled = false;
            }
            return;
        }
        else if (_icon.isneeddownload)
        {
            StartDownLoadAsset();
            return;
        }
		modelObject = GameObject.Instantiate (SVAssetManager.Load<GameObject> (_icon.modelVisual)) as GameObject;
		modelObject.transform.parent = gameObject.transform;
		modelObject.transform.localPosition = modelPos.transform.localPosition;
		modelObject.transform.localRotation = modelPos.transform.localRotation;
		modelObject.transform.localScale = modelPos.transform.localScale;
		
		BuildingHero bh = modelObject.GetComponent<BuildingHero> ();
		if (bh != null) {
			bh.enabled = false;
		}
	}
	void StartDownLoadAsset()
	{
		// Here modelUI serves as the bundle id, which supplies the asset and bundle names for the
		// local loader.
		Bundle b = BundleDataManager.getBundleById(_icon.modelUI);
		StartLoader.Instance.LoadAssetFromLocal(b.assetname, b.androidbundle, OnLoadassetProgress, OnLoadassetComplete, OnLoadassetError);
	}
	void OnLoadassetProgress(float value)
	{
		// Progress reaches the bar only while modelObject is still the placeholder carrying a
		// CreateCharacterDownload.
		if(modelObject != null)
		{
			CreateCharacterDownload ccd = modelObject.GetComponent<CreateCharacterDownload>();
			if(ccd != null)
			{
				ccd.SetDownloadProgress(value);
			}
		}
	}
	void OnLoadassetComplete(GameObject go)
	{
		// The loaded model takes modelPos's placement, as on the direct path, and modelObject now
		// refers to it.
		modelObject = GameObject.Instantiate(go)as GameObject;
		modelObject.transform.parent = gameObject.transform;
		modelObject.transform.localPosition = modelPos.transform.localPosition;
		modelObject.transform.localRotation = modelPos.transform.localRotation;
		modelObject.transform.localScale = modelPos.transform.localScale;
		Transform[] all = modelObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in all)
		{
			t.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		BuildingHero bh = modelObject.GetComponent<BuildingHero>();
		if (bh != null)
		{
			bh.enabled = false;
		}
	}
	void OnLoadassetError(string str)
	{
		
	}
	public void UpdatePage ()
	{
		// No animation plays until a model exists, so a cell still waiting on its download skips
		// the show clip.
		if (_icon == null || modelObject == null)
			return;
		
		if (modelObject.GetComponent<Animation> () != null) {
			// Once mode lets the show clip stop at its end, where the event added below calls
			// randomAni on the model with the icon id.
			modelObject.GetComponent<Animation> ().wrapMode = WrapMode.Once;
			
			AnimationClip showani = modelObject.GetComponent<Animation> () [_icon.showani].clip;
			AnimationEvent evt = new AnimationEvent ();
			evt.time = showani.length;
			evt.functionName = "randomAni";
			evt.intParameter = _icon.id;
			showani.AddEvent (evt);
			
			modelObject.GetComponent<Animation> ().Play (_icon.showani);
		}
	}
}

public class ReplaceRoleDialog : MonoBehaviour
{
	public UIGrid roleGrid;
	public GameObject roleCellPrefab;
	
	public GameObject scrollablePagesHitZone;
	
	public SVButtonCallDelegate leftNavigateButton;
	public SVButtonCallDelegate rightNavigateButton;
	
	public UILabel label_desc;

	public static ReplaceRoleDialog Instance;
	
	/// <summary>
	/// _iconList and cellList share indices: cell i shows icon i and is named i.
	/// </summary>
	List<Icon> _iconList;
	SVSnappedPanel _snapped;
	
	int _pageIndex;
	/// <summary>
	/// Index 0 is the charge id passed to doCharge, and index 1 is the amount that updatePage
	/// divides by 100 for the yuan price.
	/// </summary>
	int[] pay;
	GameObject[] cellList;

	/// <summary>
	/// Passed unchanged to doCharge.
	/// </summary>
	int _openPos = 0;
	void Awake ()
	{
		Instance = this;
		
		// These are static subscriptions; OnDestroy removes them so that a destroyed dialog is not
		// called.
		SVEngineNotifications.PanelSnapped += OnPageChange;
		
		leftNavigateButton.Clicked += OnLeftClicked;
		rightNavigateButton.Clicked += OnRightClicked;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Tapping the scrim no longer dismisses the dialog, so it closes through its own controls
		// or after payment.
		SVDismissDialogOnTap dis = gameObject.GetComponent<SVDialog> ().dialogScrim.GetComponent<SVDismissDialogOnTap> ();
		if (dis != null) {
			dis.enabled = false;
		}
	}
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDestroy ()
	{
		Instance = null;
		
		SVEngineNotifications.PanelSnapped -= OnPageChange ;
		
		leftNavigateButton.Clicked -= OnLeftClicked;
		rightNavigateButton.Clicked -= OnRightClicked;
	}
	
	void OnDialogClosing ()
	{
		// Undoes the HUD disperse tween that Setup raised.
		HUDTween.RaiseReset (HUDTweenType.disperse);
	}
	
	public void Setup (List<Icon> list,int openPos)
	{
		HUDTween.RaiseTween (HUDTweenType.disperse);
		_iconList = list;
		_openPos = openPos;
		_snapped = scrollablePagesHitZone.GetComponent<SVSnappedPanel> ();
		populateList ();
		
		// Random.Range with ints excludes its upper bound, so 5 icons give an index from 0 to 4.
		setPage (UnityEngine.Random.Range (0, _iconList.Count));
	}
	
	void populateList ()
	{
		int num = _iconList.Count;
		cellList = new GameObject[num];
		for (int i = 0; i < num; i++) {
			GameObject roleCell = NGUITools.AddChild (roleGrid.gameObject, roleCellPrefab);
			ReplaceRoleCell sr = roleCell.GetComponent<ReplaceRoleCell> ();
			sr.Setup (_iconList [i]);
			// Naming the cell by its index lets OnPageChange recover the page from the snapped
			// object's name.
			roleCell.name = i.ToString ();
			cellList [i] = roleCell;
		}
	
		UIHelper.ForceRepositionGrid (gameObject, roleGrid);
	}
	
	void updatePage ()
	{
		cellList [_pageIndex].GetComponent<ReplaceRoleCell> ().UpdatePage ();
		
		Icon icon = _iconList [_pageIndex];
	    
		pay = PayConstant.GetPayByRole (icon);
		// Integer division drops the remainder: pay[1] of 600 shows 6, and 650 also shows 6.
		label_desc.text = string.Format ("点击“立即购买”即花费{0}元购买“{1}”", pay [1] / 100, icon.name);	
		// The arrows hide at the first and last page.
		NGUITools.SetActive (leftNavigateButton.gameObject, !isFirstPage ());
		NGUITools.SetActive (rightNavigateButton.gameObject, !isLastPage ());
	}
	
	void setPage (int index)
	{
		// Before Setup has run there is neither a panel nor a cell array, so the call does
		// nothing.
		if (_snapped != null && cellList != null) {
			_snapped.SelectedItem = cellList [index].transform;
			updatePage ();
		}
	}
	
	void OnPageChange(GameObject panel, GameObject page)
	{
		int index = 0;
		// A name that does not parse as a number gives page 0.
		int.TryParse (page.name, out index);
		_pageIndex = index;
		updatePage ();
	}
	
	void OnLeftClicked (SVButtonCallDelegate del)
	{
	    
		if (!isFirstPage ()) {
			// The index changes first and the new value is passed on, so _pageIndex and the
			// selected cell stay in step.
			setPage (_pageIndex -= 1);
		}
	}
	
	void OnRightClicked (SVButtonCallDelegate del)
	{
	    
		if (!isLastPage ()) {
			setPage (_pageIndex += 1);
		}
	}
	
	void OnChangeRole ()
	{
		PaymentSDK.getInstance.doCharge(pay[0], _openPos);
		PaymentUnityManager.PaymentCallback = OnPaymentCallback;
	}
	void OnPaymentCallback()
	{
		ToasterHelper.ShowInfoToaster("支付成功！");
		
		// The icon unlocked is whichever page is current when the callback fires.
		Icon icon = _iconList [_pageIndex];
		icon.IsLock = false;
		SVUIManager.Instance.CloseDialog (gameObject);
		// LtIconId becomes the player's avatar id, which other screens read for the header icon.
		PlayerPrefs.SetInt ("LtIconId", icon.id);
		PlayerPrefs.Save();
		UnLockRoleDialog.Request_ChangeRole (icon.id);
		if (UnLockRoleDialog.UpdatePlayerModel != null) {
			UnLockRoleDialog.UpdatePlayerModel();
		}
	}
	
	bool isFirstPage ()
	{
		return _pageIndex <= 0;
	}
	
	bool isLastPage ()
	{
		return _pageIndex >= cellList.Length-1;
	}
	
}

//角色数据
public class Role : IComparable
{
	public int id;
	public string name;
	public int type;
	public int index;
	public int chargeId;
	public string addition;
	public string atlas;
	public string sprite;
	public string prefab;
	public string costType;
	public int costValue;
	public float scale;
	public int videoUnlock;
	/// <summary>
	/// Builds a Role from one XML node's attributes; cost is read as type:value, so "coin:500"
	/// gives costType coin and costValue 500.
	/// </summary>
	public static Role Load (XMLNode node)
	{
		Role role = new Role ();
		role.id = Convert.ToInt32 (node.GetValue ("@id"));	
		role.name = node.GetValue ("@name");
		role.type = Convert.ToInt32 (node.GetValue ("@type"));	
		role.index = Convert.ToInt32 (node.GetValue ("@index"));	
		role.chargeId = Convert.ToInt32 (node.GetValue ("@chargeId"));	
		role.addition = node.GetValue ("@addition");
		role.atlas = node.GetValue ("@atlas");
		role.sprite = node.GetValue ("@sprite");
		role.prefab = node.GetValue ("@prefab");
		role.scale = Convert.ToSingle (node.GetValue ("@scale"));
		role.videoUnlock = Convert.ToInt32 (node.GetValue ("@videoUnlock"));
		string value = node.GetValue ("@cost");
		string[] cost = value.Split (':');
		if (cost != null && cost.Length >= 2) {
			role.costType = cost [0];
			role.costValue = Convert.ToInt32 (cost [1]);
		}else{
			// A cost without a second part marks the role unlocked in PlayerPrefs while it loads.
			role.IsLock = false;
		}
		return role;
	}
	
	public bool IsLock {
		// Stored as a string per id; with no key saved, the default "true" keeps the role locked
		// until it is set false, and false is written as "False", which ToBoolean reads back.
		get { return Convert.ToBoolean(PlayerPrefs.GetString ("jueselock_" + id, "true")); }
		set { PlayerPrefs.SetString ("jueselock_" + id, Convert.ToString (value));PlayerPrefs.Save();}
	}
	public int Level {
		get {
			string key=string.Empty;
			// Ids 0, 4 and 8 use fixed keys, and other ids use rolelevel_ plus the id, so id 5
			// reads rolelevel_5; the default is 0.
			if(id==0)
			{
				key="levelBearda";
			}
			else if(id==4)
			{
				key="levelBearer";
			}
			else if(id==8)
			{
				key="levelGTQ";
			}
			else
			{
				key="rolelevel_"+id;
			}
			return PlayerPrefs.GetInt(key,0);
		
		}
		set {
				int max = value;
			// Values above 30 are stored as 30, and lower values, negatives included, are stored
			// unchanged.
			if(value>30)
			{
				max=30;
			}
			string key=string.Empty;
			if(id==0)
			{
				key="levelBearda";
			}
			else if(id==4)
			{
				key="levelBearer";
			}
			else if(id==8)
			{
				key="levelGTQ";
			}
			else
			{
				key="rolelevel_"+id;
			}
			PlayerPrefs.SetInt (key,max);
			PlayerPrefs.Save();
		}
	}
	
	public int CompareTo (object obj)
	{
		try {
			Role r = obj as Role;
			// Sorts by costValue, highest first: comparing a 500 role with a 200 role gives
			// 200.CompareTo(500) = -1, so the 500 role comes first; equal costs order by ascending
			// id.
			int num = r.costValue.CompareTo(costValue);
			if(num == 0)
			{
				if(id > r.id)
				{
					num = 1;
				}
				else if(id < r.id)
				{
					num = -1;
				}
			}
			return num;
		} catch (Exception e) {
			// A non-Role argument leaves r null, and the resulting error is rethrown as a plain
			// Exception with the same message.
			throw new Exception (e.Message);
		}
	}
	
	public LevelSuper GetSuperLevelCostByLevel ()
	{
		LevelSuper level_super = new LevelSuper ();
		// Level below 10 costs coin 2000, 10 to 19 costs key 800, and 20 and up costs key 1300;
		// Level 15 gives key 800.
		if (Level < 10) {
			level_super.costType = "coin";
			level_super.costValue = 2000;
			level_super.costTypeDesc = "金币";
		} else if(Level < 20) {
			level_super.costType = "key";
			level_super.costValue = 800;
			level_super.costTypeDesc = "现金";
		}else{
			level_super.costType = "key";
			level_super.costValue = 1300;
			level_super.costTypeDesc = "现金";
		}
		return level_super;
	}
	
	public int videoCompleteAmount{
		get {
			// Reads 0 when nothing has been stored for this id.
			return PlayerPrefs.GetInt("jueseVideo_"+id);
		}
		set {
			PlayerPrefs.SetInt("jueseVideo_"+id,value);
			PlayerPrefs.Save();
		}
	}
}

public class LevelSuper
{
	public string costType;
	public int costValue;
	public string costTypeDesc;
}

/*
 * Shows and manages the market tutorial speech dialog, keeping a single instance in _instance. The
 * static ShowDialog opens the prefab when none is open, picks the NPC or player panel from the
 * hero name, sets the localized body text and spawns a 3D character under the matching parent. It
 * then plays that character's talk animation followed by a looping idle. After opening, a one-shot
 * event handler pushes the dialog 600 units back in z, and one frame after Start every child is
 * moved to the FTUEDialog layer. HideDialog stops tutorial audio and closes the dialog, so the
 * next ShowDialog opens a fresh one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZLocalization;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MarketFTUENotifDialog : MonoBehaviour, IHardwareBackButtonHandler
{
	public SVLabelFit BodyText;
	public AttachHero Hero;

	public static MarketFTUENotifDialog _instance;
	private AudioClip _clip;

    public Transform root;

    public static GameObject Market_Guide_Role;

    public UILabel GuideRoleName;

    public Transform GuidePlayerParent;
    public Transform GuideNpcParent;
    public GameObject RootNpc;
    public GameObject RootPlayer;
    public SVLabelFit BodyTextNpc;
    public SVLabelFit BodyTextPlayer;
	void Start(){
		StartCoroutine (changeLayer());
	}
	public static void HideDialog()
	{
		if (null != SVRtsCameraController.FTUE_audio) {
			SVRtsCameraController.FTUE_audio.Stop();
		}
	    // Clearing _instance makes the next ShowDialog open a new dialog instead of using the
	    // closed one.
	    if (_instance != null)
	    {
	        SVUIManager.Instance.CloseDialog(_instance.gameObject);
	        _instance = null;
	    }
	}
	#region IHardwareBackButtonHandler
	
	public void OnHardwareBackButtonPressed(ref BackButtonFlags flags)
	{
		// While a tutorial is active, the back button shows a toaster and both the back action and
		// the engine's dialog closing are blocked; otherwise the flags are left untouched.
		if (FTUEManager.IsFTUEActive())
		{
			ToasterHelper.ShowInfoToaster(ZLoc.T2("Dialogs", "Toaster_BackButtonDisabled"));
			flags.BackButtonEnabled = false;
			flags.CloseDialogInEngine = false;
		}
	}
	#endregion
    /// <summary>
    /// Only the hero names teacher, cashier and starNPC change anything, and any other name leaves
    /// the label and texts as they were. teacher and starNPC write to the NPC body text, and
    /// cashier writes to the player body text. Each sets the localization key and then refreshes.
    /// locPackage and replacement are not read here.
    /// </summary>
    public void SetText(string locPackage, string locKey,string heroName, Dictionary<string, object> replacement = null)
	{
        if (heroName == "teacher")
        {
            GuideRoleName.text = "苍老师";
            BodyTextNpc.GetComponent<LanguageLocalization>().key = locKey; 
            BodyTextNpc.refresh();
        }
        else if (heroName == "cashier") {
            GuideRoleName.text = "";
            BodyTextPlayer.GetComponent<LanguageLocalization>().key = locKey;
            BodyTextPlayer.refresh();
        }
        else if (heroName == "starNPC")
        {
            // When no star buyer exists, neither the name nor the text is updated.
            if (MarketStarNpcBuyer.instance != null)
            {
                GuideRoleName.text = MarketStarNpcBuyer.instance.getNpcConfig().name;
                BodyTextNpc.GetComponent<LanguageLocalization>().key = locKey;
                BodyTextNpc.refresh();
            }
            
        }
	}

	/// <summary>
	/// The handler is subscribed just before opening and removes itself on its first call, so the
	/// -600 z shift is applied once per opening.
	/// </summary>
	private static void OnMarketFtueDialogOpen()
	{
		if (_instance != null)
		{
			_instance.transform.localPosition += new Vector3(0, 0, -600);
		}

		SVDialog.DialogFinishOpening -= OnMarketFtueDialogOpen;
	}
    public IEnumerator changeLayer() { 
        // Yielding once moves the layer change to the next frame, so it covers the children
        // present at that point.
        yield return null;
        Transform[] trans = GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            tran.gameObject.layer = LayerMask.NameToLayer("FTUEDialog");
        }
    }
    /// <summary>
    /// The default hero is cashier, which shows the player panel. Any other name, including an
    /// empty one, shows the NPC panel.
    /// </summary>
    public static void ShowDialog(string locPackage, string locKey, string heroName = "cashier", Dictionary<string, object> replacement = null)
	{
      
		if (_instance == null)
		{			
			// Subscribing before OpenDialog ensures the finish-opening event of this dialog is
			// caught.
			SVDialog.DialogFinishOpening += OnMarketFtueDialogOpen;
            _instance = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("prefabs/Quest/MarketFTUE-dialog-a")).GetComponent<MarketFTUENotifDialog>();
			SVDialog dialog = _instance.GetComponent<SVDialog>();
			MarketHud.SetCurHudCamera(dialog);
			if(dialog != null)
			{
				dialog.IgnoreOpen = true;
			}
			
			
		}
        if (heroName == "cashier")
        {
            _instance.RootNpc.SetActive(false);
            _instance.RootPlayer.SetActive(true);
        }
        else { 
             _instance.RootNpc.SetActive(true);
            _instance.RootPlayer.SetActive(false);
        }

		_instance.SetText(locPackage, locKey, heroName, replacement);

		// An empty name disables the hero attachment instead of loading a model.
		if (!string.IsNullOrEmpty(heroName))
		{
			GameObject obj = null; 
			_instance.LoadComplete(obj, heroName);

		}
		else
		{
			_instance.Hero.enabled = false;
		}
	}

	/// <summary>
	/// Destroys any previous model first, so repeated ShowDialog calls keep only one model. The obj
	/// argument is replaced by the loader's result. cashier loads a gender-based prefab at scale
	/// 420 under the player parent and applies the saved suit. teacher and starNPC load at scale
	/// 450 under the NPC parent and are turned 180° around y.
	/// </summary>
	private void LoadComplete(GameObject obj, string hero = "cashier")
	{
        if (_instance.Hero.heroObject != null)
        {
            Destroy(_instance.Hero.heroObject);
        }
        string heroPrefab = string.Empty;
        if (hero.Equals("cashier"))
        {
            // Gender defaults to 1 when no value has been saved.
            int sex = PlayerPrefs.GetInt("LtSex", 1);
            string strSuitList = PlayerPrefs.GetString(GameRegister.PLAYERKEY_ROLESUIT);
            heroPrefab = MarketTools.GetCashierPrefabByGender(sex);
            obj = LoadHero(obj, heroPrefab, GuidePlayerParent,new Vector3(420f,420f,420f),new Vector3(-10,0,0));
            PlayerSuitClothHelper.PlayerSuitCloth suitCloth = obj.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>(); 
            if(suitCloth!=null){
                suitCloth.SetCloth(SocialNet.UserID, strSuitList);
            }
            //更换角色衣服

            obj.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (hero.Equals("teacher"))
        {
            heroPrefab = "Role_Canglaoshi_Girl";
            obj = LoadHero(obj, heroPrefab, GuideNpcParent,new Vector3(450f,450f,450f),new Vector3(-10,0,0));
            obj.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else if (hero.Equals("starNPC"))
        {
            // This path is used only when no star buyer exists; otherwise the buyer's configured
            // prefab path replaces it.
            heroPrefab = "prefabs/characters/Role_Jiaoxue_Girl";
            if (MarketStarNpcBuyer.instance != null)
            {
                heroPrefab = MarketStarNpcBuyer.instance.getNpcConfig().prefab;
            }

            obj = LoadHeroFullpath(obj, heroPrefab, GuideNpcParent, new Vector3(450f, 450f, 450f), new Vector3(-10, 0, 0));
            obj.transform.localEulerAngles = new Vector3(0, 180, 0);
        }

		var roleAnimation = obj.GetComponent<Animation>(); 
		var animClip = _instance.Hero.clip;
		_instance.Hero.heroObject = obj;
		StartCoroutine(roleAnimPlay(roleAnimation));
	}

    /// <summary>
    /// Works like LoadHero but uses the given path as it is, without the characters folder prefix.
    /// The position argument becomes localPosition.
    /// </summary>
    private GameObject LoadHeroFullpath(GameObject obj, string heroPrefab, Transform parent, Vector3 scale, Vector3 position)
    {
        obj = GameObject.Instantiate(SVAssetManager.Load<GameObject>(heroPrefab));
        obj.transform.parent = parent;
        obj.transform.localPosition = position;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = scale;
        return obj;
    }
    private GameObject LoadHero(GameObject obj, string heroPrefab, Transform parent,Vector3 scale,Vector3 position)
    {
        obj = GameObject.Instantiate(SVAssetManager.Load<GameObject>("prefabs/characters/" + heroPrefab));
        obj.transform.parent = parent;
        obj.transform.localPosition = position;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = scale;
        return obj;
    }
    /// <summary>
    /// Disables this component and tweens root linearly to local (-85, 30, 0) over 0.1 s. It
    /// dereferences _instance directly, so a dialog must be open.
    /// </summary>
    public static void MoveDialog() {
        _instance.enabled = false;
        var dest = new Vector3(-85, 30, 0);
        Sequence s = new Sequence(new SequenceParms().OnComplete(delegate
        {

        }));
        s.Append(HOTween.To(_instance.root, 0.1f, new TweenParms().Prop("localPosition", dest).Ease(EaseType.Linear)));
        s.Play();
    }


	/// <summary>
	/// Stops at once if the model has no clip with that name. Otherwise it plays the clip with the
	/// given wrap mode and waits frame by frame until the clip stops or the Animation is destroyed.
	/// </summary>
	IEnumerator RoleAnim(Animation roleAnimation, string animName, WrapMode wrapMode)
	{
		if (roleAnimation.GetClip(animName) == null)
		{
			yield break;
		}
		
		roleAnimation[animName].wrapMode = wrapMode;
		roleAnimation.Play(animName);
		
		while (roleAnimation != null && roleAnimation.IsPlaying(animName))
		{
			yield return null;
		}
	}

    /// <summary>
    /// Waits for talk1 to finish, then cross-fades to idle_char set to loop. The null check covers
    /// a model that was destroyed in the meantime.
    /// </summary>
    IEnumerator roleAnimPlay(Animation anim) {
        yield return StartCoroutine(RoleAnim(anim, "talk1", WrapMode.Once));
        if (anim != null) {
            anim.CrossFade("idle_char");
            anim["idle_char"].wrapMode = WrapMode.Loop;     
        }
    }


}

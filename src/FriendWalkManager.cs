/*
 * Spawns walking avatar models for friend heroes on the player's own farm and removes them when
 * heroes leave. Start does nothing in visit mode. Otherwise it subscribes to
 * HeroManager.UpdateFriHeros and waits until the walkable map exists before adding each friend
 * hero that is not busy. A model comes from a locally cached asset bundle, from the default asset
 * when the bundle is not cached, or from SVAssetManager when there is no bundle. It is parented
 * here, named "friend" and driven by a WalkFriend using the tuning fields. friHeros and friObjs
 * are both keyed by hero UniqueId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FriendWalkManager : MonoBehaviour {
	public static FriendWalkManager Instance;
	public List<AnimationClip> clips;
	
	public float maxDistance  = 1000; //最远距离
	public float minDistance  = 500;  //最近距离
	public float speedM       = 50;   //移动 cm/s
	public float speedR       = 10;   //转向 度/s
	
	public string[] idleAniList = new string[]{"idle_01","idle_02","idle_03","idle_04"};
	public string touchAni      = "wave_01";
	public string walkAni       = "run_01";
	
	private Dictionary<string,HeroBehavior> friHeros = new Dictionary<string,HeroBehavior>();
	private Dictionary<string,GameObject> friObjs = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Hero whose cached-bundle load is pending; OnLoadassetComplete reads it to set up the loaded
	/// model.
	/// </summary>
	private HeroBehavior behaviorinit;
	
	void Awake(){
		Instance = this;
	}
	// Use this for initialization
	void Start () {
        if (SVGameManager.VisitMode){
			return;
		}
		HeroManager.Instance.UpdateFriHeros += updateFriHero;
		StartCoroutine(initFriHero());
	}
	
	// Update is called once per frame
	void Update () {
        
	}
	
	void OnDestroy(){
	}
	
	IEnumerator initFriHero()
	{
		// Polls once per frame until the walkable map is assigned.
		while (WalkableAreaController.Instance._map == null) {
			yield return null;
		}
		foreach(HeroBehavior she in HeroManager.Instance.FriHeroList) {
			if (she.CurrentState != HeroState.BUSY) {
				addFriHero(she);
			}
		}
	}
	
	/// <summary>
	/// Type -1 removes the hero and type 1 adds it; other types, null heroes and non-friend heroes
	/// are ignored.
	/// </summary>
	void updateFriHero(int type,HeroBehavior behavior)
	{
		if (behavior == null || !behavior.IsFriend) {
			return;
		}
		if (type == -1) {
			destoryFriHero(behavior.UniqueId);
		} else if (type == 1) {
			addFriHero(behavior);
		}
	}
	
	void addFriHero(HeroBehavior behavior)
	{
		// Dictionary.Add throws ArgumentException if the same UniqueId is added twice.
		friHeros.Add(behavior.UniqueId, behavior);
		Bundle bundle = BundleDataManager.getBundleById(behavior.FriInfo._icon.modelVisual);
		if (bundle != null) {
			behaviorinit = behavior;
			string assetName = behavior.FriInfo._icon.modelVisual;
			if (bundle != null) {
				if (AssetBundleManager.Intance.CheckIsCachInLocal(bundle.androidbundle)) {
                    // The lambda sets behaviorinit back to its own captured hero just before
                    // OnLoadassetComplete, so the loaded model is initialised with that hero.
                    StartLoader.Instance.LoadAssetFromLocal(bundle.assetname, bundle.androidbundle, OnLoadassetProgress, (GameObject loaded) => { behaviorinit = behavior; OnLoadassetComplete(loaded); },OnLoadassetError);
				}  else {
					GameObject obj = (GameObject)Object.Instantiate (IconManager.Instance.loadFromDefault(assetName));
					setModel(obj,behavior);
				}
			}
		} else {
			GameObject obj = (GameObject)Object.Instantiate(SVAssetManager.Load<GameObject>(behavior.FriInfo._icon.modelVisual));
			setModel(obj,behavior);
		}
	}
	
	/// <summary>
	/// Synchronous path: the model is named, parented at unit scale and given a WalkFriend, then
	/// recorded in friObjs.
	/// </summary>
	private void setModel(GameObject go,HeroBehavior behavior)
	{
		go.name = "friend";
		go.transform.parent = gameObject.transform;
		go.transform.localScale = new Vector3(1,1,1);
		WalkFriend walk = go.AddComponent<WalkFriend>();
		walk.Init(behavior,maxDistance,minDistance,speedM,speedR);
		friObjs.Add(behavior.UniqueId, go);
	}
	
	private void OnLoadassetProgress(float value) {
	}
	
	private void OnLoadassetComplete(GameObject go) {
		GameObject obj = (GameObject)Object.Instantiate (go);
		// Puts every skinned mesh of the loaded model on the "Entities" layer.
		SkinnedMeshRenderer[] smrs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach (SkinnedMeshRenderer smr in smrs)
		{
			smr.gameObject.layer = LayerMask.NameToLayer("Entities");
		}
		
		obj.name = "friend";
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = new Vector3(1,1,1);
		WalkFriend walk = obj.AddComponent<WalkFriend>();
		walk.Init(behaviorinit,maxDistance,minDistance,speedM,speedR);
		
		friObjs.Add(behaviorinit.UniqueId, obj);
		// Adds touch handling so FriendTouch receives taps; the name "friend" set above makes it
		// open player info.
		FriendTouch touch = obj.AddComponent<FriendTouch>();
		SVTouchDelegate touchD = obj.AddComponent<SVTouchDelegate>();
		touchD.TouchBehaviors = new System.Collections.Generic.List<SVTouchBehavior>();
		touchD.TouchBehaviors.Add(touch);
		touchD.Type = TouchDelegateType.On_Init;
		
		// The box is 75 × 150 × 75 centred at y 75, so it spans y 0..150 from the model origin.
		BoxCollider box = obj.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 75f, 0);
		box.size = new Vector3(75, 150, 75);
		if (obj.GetComponent<HeroUIBehavior>() != null) {
			obj.GetComponent<HeroUIBehavior>().enabled = false;
		}
	}
	
	private void OnLoadassetError(string str)
	{
	}
	
	/// <summary>
	/// Ids missing from either dictionary are skipped; the model object is destroyed only if one
	/// was recorded.
	/// </summary>
	void destoryFriHero(string friId)
	{
		if (friHeros.ContainsKey(friId)) {
			friHeros.Remove(friId);
		}
		GameObject go;
		if (friObjs.TryGetValue(friId, out go)) {
			friObjs.Remove(friId);
			UnityEngine.Object.Destroy(go);
		}
	}
}

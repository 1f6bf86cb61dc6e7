/*
 * Builds one VIP privilege page. Setup stores the privilege, looks up the icon of the role it
 * unlocks through IAPManager_New and IconManager, places that role's model under the cell, and
 * then fills the description rows. The model comes by one of three paths: a placeholder from
 * imposterprefab when a download is needed and the bundle is not cached locally,
 * StartDownLoadAsset when a download is needed but the bundle is cached, or a direct
 * SVAssetManager load otherwise. The load callbacks forward progress to the placeholder and, on
 * completion, put the loaded model under the cell. UpdatePage, called by the dialog when this page
 * is shown, prepares and plays the model's show animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPCell_VIP : MonoBehaviour
{
	/// <summary>
	/// One label per description row. Each label's parent object is the row that populateCell shows
	/// or hides.
	/// </summary>
	public UILabel[] cellLabelList;
	public GameObject modelPos;
	public UILabel label_desc;
	public GameObject imposterprefab;

	private VipPrivilege _vip;
	private GameObject modelObject;
	private Icon _icon;
	
	/// <summary>
	/// Clips added by name to the model's Animation in UpdatePage, so the show animation can refer
	/// to them.
	/// </summary>
	public List<AnimationClip> clips;

	void Start()
	{

	}
	void Update()
	{

	}

	public void Setup (VipPrivilege vip) {
		_vip 	= vip;
		// If this lookup yields null, setCurModel places no model and UpdatePage returns at once.
		_icon = IconManager.getIconById(IAPManager_New.Instance.UnlockRoleId(_vip));

		// Both steps read _vip, and setCurModel also reads _icon, so both fields must be set above
		// first.
		setCurModel();
		finalizeCell();
	}

	private void finalizeCell()
	{
		label_desc.text = _vip.label;

		populateCell();
	}

	private void populateCell () {
		for (int i = 0; i < cellLabelList.Length; i++) {
			UILabel l = cellLabelList[i];
			// Rows past the end of descList are hidden. For example, 5 labels and 3 descriptions
			// show rows 0 to 2 and hide rows 3 and 4.
			if (i < _vip.descList.Length) {
				l.transform.parent.gameObject.SetActive(true);

				l.text = _vip.descList[i];
			} else {
				l.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	void setCurModel(){
		if (_icon == null) {
			return;
		}

		string[] assetStrs = _icon.modelUI.Split('/');
		int strlen = assetStrs.Length;
		string androidassetstr =assetStrs[strlen - 1];
		androidassetstr = "characters";
		string remotestr = string.Empty;
		// The local cache check always uses the bundle file name characters.android.unity3d.
		remotestr = androidassetstr + ".android.unity3d";
		// Needs download and not cached: show a placeholder. Needs download and cached: load it
		// now. Otherwise: load the model directly.
		if (_icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal (remotestr)) {
			modelObject = (GameObject)Instantiate(imposterprefab);
			modelObject.GetComponent<CreateCharacterDownload> ().SetUpsprite (_icon.showposter);
			// The placeholder can start the same load that a cached bundle starts at once.
			modelObject.GetComponent<CreateCharacterDownload> ().StartLoadasset = StartDownLoadAsset;
			modelObject.transform.parent = gameObject.transform;
			// The placeholder sits at a fixed local offset instead of at modelPos.
			modelObject.transform.localPosition = new Vector3 (-260, -115, -50);
			modelObject.transform.localRotation = Quaternion.identity;
			modelObject.transform.localScale = new Vector3 (1, 1, 1);
			string spritename = modelObject.GetComponent<CreateCharacterDownload> ().sprite.gameObject.name;


			modelObject.GetComponent<CreateCharacterDownload> ().downloadButton.gameObject.SetActive (false);
			
			Transform[] children = modelObject.GetComponentsInChildren<Transform> ();
			
			foreach (Transform tran in children) {
				
			}
			// The model's BuildingHero component, if present, is turned off on this display copy.
			BuildingHero hero = modelObject.GetComponent<BuildingHero> ();
			if (hero != null) {
				hero.enabled = false;
			}
			return;
		} else if (_icon.isneeddownload) {
			StartDownLoadAsset ();
			return;
		} else {

			modelObject = (GameObject)Instantiate (SVAssetManager.Load<GameObject>(_icon.modelVisual));
			Transform[] children = modelObject.GetComponentsInChildren<Transform> ();
			foreach (Transform tran in children) {
				
			}
			modelObject.transform.parent = gameObject.transform;
			modelObject.transform.localPosition = modelPos.transform.localPosition;
			modelObject.transform.localRotation = modelPos.transform.localRotation;
			modelObject.transform.localScale = modelPos.transform.localScale;
			BuildingHero hero = modelObject.GetComponent<BuildingHero> ();
			if (hero != null) {
				hero.enabled = false;
			}
		}


	}

	private void StartDownLoadAsset()
	{
		
		// modelUI is used as the bundle id. The bundle's assetname and androidbundle go to the
		// local loader together with this cell's three callbacks.
		Bundle bd = BundleDataManager.getBundleById (_icon.modelUI);
		StartLoader.Instance.LoadAssetFromLocal (bd.assetname,bd.androidbundle, OnLoadassetProgress, OnLoadassetComplete, OnLoadassetError);
	}

	void OnLoadassetProgress(float value)
	{
		// Progress is passed on only while modelObject carries CreateCharacterDownload, as the
		// placeholder does.
		if (modelObject != null) {
			CreateCharacterDownload comp = modelObject.GetComponent <CreateCharacterDownload> ();
			if (comp != null) {
				comp.SetDownloadProgress (value);
			}
		}
	}

	void OnLoadassetComplete(GameObject go)
	{
		// modelObject now points at the loaded model, which takes modelPos's local transform.
		modelObject = (GameObject)Instantiate (go);
		modelObject.transform.parent = gameObject.transform;
		modelObject.transform.localPosition = modelPos.transform.localPosition;
		modelObject.transform.localRotation = modelPos.transform.localRotation;
		modelObject.transform.localScale = modelPos.transform.localScale;
		Transform[] children = modelObject.GetComponentsInChildren<Transform> ();
		foreach (Transform tran in children) {
			
		}
		BuildingHero hero = modelObject.GetComponent<BuildingHero> ();
		if (hero != null) {
			hero.enabled = false;
		}
	}

	void OnLoadassetError(string str)
	{

	}
	
	public void UpdatePage()
	{
		// No icon or no model yet (for example, a load still in progress) means nothing to
		// animate.
		if (_icon == null || modelObject == null) {
			return;
		}
		if (modelObject.GetComponent<Animation>() != null) {

			// A clip is added only if no clip of that name exists, so repeated calls add no
			// duplicate clips.
			foreach (AnimationClip clip in clips) {
				if (modelObject.GetComponent<Animation> () [clip.name] == null) {
					modelObject.GetComponent<Animation> ().AddClip (clip, clip.name);
				}
			}

			modelObject.GetComponent<Animation> ().wrapMode = WrapMode.Once;
			// An event at the end of the show clip calls randomAni on the model's components,
			// passing the icon id.
			AnimationClip clip1 = modelObject.GetComponent<Animation> () [_icon.showani].clip;
			AnimationEvent evet = new AnimationEvent ();
			evet.time = clip1.length;
			evet.functionName = "randomAni";
			evet.intParameter = _icon.id;
			clip1.AddEvent (evet);
			modelObject.GetComponent<Animation> ().Play (_icon.showani);

		}
	}

	public VipPrivilege VIP
	{
		get { return _vip; }
	}
}

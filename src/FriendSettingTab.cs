/*
 * One tab in a set whose members share a parent transform. Awake gathers every FriendSettingTab
 * under that parent, itself included, caches the SVTab and builds target from targetPrefab if no
 * target was assigned. Select plays a random select sound, deactivates every other tab and its
 * target, activates this one and raises Selected.
 */
using UnityEngine;
using System;

public class FriendSettingTab : MonoBehaviour {
    public GameObject target;
    public GameObject targetPrefab;
    public GameObject targetPrefabParent;
    protected FriendSettingTab[] allTabs;
    protected SVTab tab;
    private bool _isSetup = false;
    private AudioClip _clip;
    public string[] selectSoundName;
    public event Action<FriendSettingTab> Selected;
	// Use this for initialization
	void Awake () {
        // Collected once in Awake, so tabs added under the parent later are not switched off by
        // Select.
        allTabs = transform.parent.GetComponentsInChildren<FriendSettingTab>();
        tab = GetComponent<SVTab>();
        SetupContent();
	}

    // Use this for initialization
	void Start () {
        
	}

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        if (FriendSettingDialog.isFresh) {
            return;
        }
        Select();
    }

    public void Select()
    {
        if (selectSoundName.Length > 0) {    
            // The int Random.Range excludes the upper bound, so any index from 0 to Length - 1 can
            // be picked.
            string sound = selectSoundName[UnityEngine.Random.Range(0,selectSoundName.Length)];
            // Loads from a Resources "Sounds/" path; a missing clip is skipped without a sound.
            _clip = Resources.Load("Sounds/"+sound) as AudioClip;
            if (null != _clip) {
                NGUITools.PlaySound(_clip);
            }
        }
        foreach (FriendSettingTab t in allTabs) {
            if (t != this) {
                t.SetStatus(false);
            }
        }
        
        SetStatus(true);
        if (Selected != null) {
            Selected(this);
        }
    }

    /// <summary>
    /// Virtual, so subclasses can add to what showing or hiding a tab does.
    /// </summary>
    public virtual void SetStatus(bool status)
    {
        tab.IsActive = status;
        if (target != null) {
            target.SetActive (status);
        }
    }

    public void SetupContent()
    {
        // Instantiates only when no target is assigned; isSetup is true only for targets created
        // here.
        if (target == null && targetPrefab != null) {
            target = NGUITools.AddChild(targetPrefabParent, targetPrefab);
            _isSetup = true;
        }
    }
    
    public bool IsActive
    {
        get {
            return tab.IsActive;
        }
    }
    
    public bool isSetup
    {
        get {
            return _isSetup;
        }
    }
}

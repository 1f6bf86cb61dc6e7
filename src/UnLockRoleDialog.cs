/*
 * Shows a role that a VIP privilege unlocks. SetUp picks the next privilege from the list, finds
 * its icon and shows its label. It then spawns the icon's UI model in place of modelPos and plays
 * its show animation once. OnChangeRole saves the icon as the player's choice, sends it to the
 * server and notifies UpdatePlayerModel before closing. The HUD disperse tween raised in SetUp is
 * reset when the dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnLockRoleDialog : MonoBehaviour {

    public GameObject modelPos;
    public UILabel label_desc;

    VipPrivilege _vip;
    Icon _icon;

    GameObject modelObject;
    bool dialogClosing;

    /// <summary>
    /// Index is static, so every instance shares it and it keeps advancing across dialogs. Each
    /// SetUp uses list[Index] and then increments it, so Index must be below the list's count.
    /// </summary>
    public static int Index;

    public static Action UpdatePlayerModel;
    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }
    
    void OnDestroy()
    {
    }
    
    void OnDialogClosing()
    {
        HUDTween.RaiseReset(HUDTweenType.disperse, null);
    }

    public void SetUp(List<VipPrivilege> list)
    {
        HUDTween.RaiseTween(HUDTweenType.disperse, null);
        _vip = list[Index];
        Index++;
        var id = IAPManager_New.Instance.UnlockRoleId(_vip);
        _icon = IconManager.getIconById(id);
        finalizeCell();  
    }

    void finalizeCell()
    {
        label_desc.text = _vip.label;
        
        setCurModel();
        setModelAni();
    }

    void setCurModel()
    {
        // Without an icon no model is made, and setModelAni returns early for the same reason.
        if(_icon == null)
        {
            return ;
        }
        modelObject = Instantiate(SVAssetManager.Load<GameObject>(_icon.modelUI));
        // The model copies modelPos's local position, rotation and scale under the same parent,
        // taking that marker's place.
        modelObject.transform.parent = modelPos.transform.parent;
        modelObject.transform.localPosition = modelPos.transform.localPosition;
        modelObject.transform.localRotation = modelPos.transform.localRotation;
        modelObject.transform.localScale = modelPos.transform.localScale;
        var bH = modelObject.GetComponent<BuildingHero>();
        if (bH != null)
            bH.enabled = false;

    }

    void setModelAni()
    {
        if(_icon == null)
        {
            return ;
        }
        modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
        var mClip = modelObject.GetComponent<Animation>()[_icon.showani].clip;
        AnimationEvent animationEvent = new AnimationEvent();
        // The event fires at the clip's end and calls randomAni, with the icon id as its argument,
        // on the model object's scripts.
        animationEvent.time = mClip.length;
        animationEvent.functionName = "randomAni";
        animationEvent.intParameter = _icon.id;
        mClip.AddEvent(animationEvent);
        modelObject.GetComponent<Animation>().Play(_icon.showani);
    }

    public static void Request_ChangeRole(int iconId)
    {
        SocialNet.send(Response_ChangeRole, "logic=Rename&face={0}", iconId);
    }

    static void Response_ChangeRole(HTTP.Request req)
    {
    }

    void OnChangeRole()
    {
        // The icon id is stored locally before the server request is sent.
        PlayerPrefs.SetInt("LtIconId", _icon.id);
        PlayerPrefs.Save();
        Request_ChangeRole(_icon.id);
        if(UpdatePlayerModel != null)
            UpdatePlayerModel();
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}

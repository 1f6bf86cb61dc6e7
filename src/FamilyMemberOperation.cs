/*
 * Popup of actions on one family member, opened by FamilyMemberItem.OnClick, which sets _curMember
 * and the panel position before Start runs. Start first clamps the panel inside the screen with
 * SetPos, then builds friendInfo from the cached friend list or from _curMember, then subscribes
 * hover and press handlers on each button that is present. The hover tooltips use friendInfo.name,
 * so they rely on SetUp having run. The action handlers add a friend, visit, or view info, while
 * promotion, demotion and removal set successInfo and close the dialog, some only after a confirm
 * tip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// FamilyMemberOperation.
/// There are different kinds of operation based on job type.
/// </summary>
public class FamilyMemberOperation : MonoBehaviour
{
    //				Id	Title	Description	IconAtlas	IconName	OnClickMethod	TextColor	OpenTime	ShowType
    //1	AddFriend	添加好友	添加好友	SceneUIatlaslv2	image1	OnAddFriend	NULL		
    //2	Visite	拜访好友	拜访好友	SceneUIatlaslv4	image25	OnVisite	NULL		
    //3	CheckInfo	查看信息	查看信息	ActivityOneCoatlas	img1	OnView	NULL		
    //4	Promotion	提拔	提拔	ActivityOneCoatlas	img3	On2Second	NULL		
    //5	Demotion	降级	降级	ActivityOneCoatlas	img5	On2Normal	NULL		
    //6	Remove	移除	移除	ActivityOneCoatlas	img6	OnRemove	NULL		

    public UILabel label;

    /// <summary>
    /// Set by the opener before Start; SetUp and every action handler read it.
    /// </summary>
    public RalmeBex.FamilyMember _curMember;

    public SVDialog infoDialog;

    public GameObject opePanel;

    public GameObject addFriendBtn;
    public GameObject visiteBtn;
    public GameObject checkBtn;
    public GameObject promotionBtn;
    public GameObject demotionBtn;
    public GameObject removeBtn;

    /// <summary>
    /// Panel size in content-local units. FamilyMemberItem uses it to centre the collider, and
    /// SetPos uses it to keep the panel on screen.
    /// </summary>
    public float height;
    public float width;

    private FriendInfo friendInfo;
    private SVToaster toaster;

    public GameObject TooltipPrefab;

    /// <summary>
    /// Filled by the promotion, demotion and removal handlers just before the dialog closes.
    /// </summary>
    private string successInfo = String.Empty;

    // Use this for initialization
    void Start()
    {
        SetPos();
        SetUp();

        if (addFriendBtn != null)
        {
            addFriendBtn.GetComponent<UIEventListener>().onHover += OnaddFriendHover;
            addFriendBtn.GetComponent<UIEventListener>().onPress += OnaddFriendPress;
        }

        if (visiteBtn != null)
        {
            visiteBtn.GetComponent<UIEventListener>().onHover += OnvisiteHover;
            visiteBtn.GetComponent<UIEventListener>().onPress += OnaddFriendPress;
        }

        if (checkBtn != null)
        {
            checkBtn.GetComponent<UIEventListener>().onHover += OncheckHover;
            checkBtn.GetComponent<UIEventListener>().onPress += OncheckPress;
        }

        if (promotionBtn != null)
        {
            promotionBtn.GetComponent<UIEventListener>().onHover += OnpromotionHover;
            promotionBtn.GetComponent<UIEventListener>().onPress += OnpromotionPress;
        }

        if (demotionBtn != null)
        {
            demotionBtn.GetComponent<UIEventListener>().onHover += OndemotionHover;
            demotionBtn.GetComponent<UIEventListener>().onPress += OndemotionPress;
        }

        if (removeBtn != null)
        {
            removeBtn.GetComponent<UIEventListener>().onHover += OnremoveHover;
            removeBtn.GetComponent<UIEventListener>().onPress += OnremovePress;
        }

    }

    private void SetPos()
    {
        // Screen edge midpoints at the near clip plane. Only the right and bottom points are
        // converted to local space and used below.
        Vector3 LeftMidPoint = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(0, 0.5f, UICamera.currentCamera.nearClipPlane));
        Vector3 RightMidPoint = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(1.0f, 0.5f, UICamera.currentCamera.nearClipPlane));
        Vector3 topMidPoint = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(0.5f, 1, UICamera.currentCamera.nearClipPlane));
        Vector3 botMidPoint = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(0.5f, 0, UICamera.currentCamera.nearClipPlane));

        RightMidPoint = FamilyMemberContent.instance.transform.worldToLocalMatrix.MultiplyPoint(RightMidPoint);
        RightMidPoint.z = 0;

        botMidPoint = FamilyMemberContent.instance.transform.worldToLocalMatrix.MultiplyPoint(botMidPoint);
        botMidPoint.z = 0;

        Vector3 offset = Vector3.zero;
        
        // Fit in width
        float distRight = Vector3.Distance(RightMidPoint, opePanel.transform.localPosition);
        // When the panel is too close to the right edge it is shifted left by the shortfall.
        // Example: width 200 and distance 150 move it 50 to the left, and the root collider centre
        // is set from the panel collider's centre moved by the same amount.
        if (distRight < width)
        {
            opePanel.transform.localPosition += Vector3.left * (width - distRight);
            Vector3 prePos = opePanel.GetComponent<BoxCollider>().center;
            GetComponent<BoxCollider>().center = prePos + Vector3.left * (width - distRight);
        }

        // Fit in height
        float distBot = Vector3.Distance(botMidPoint, opePanel.transform.localPosition);
        // When the panel is too close to the bottom it is placed one height above the bottom
        // midpoint. This also replaces its x with that midpoint's x.
        if (distBot < height)
        {
            opePanel.transform.localPosition = botMidPoint + Vector3.up * height;
            Vector3 prePos = GetComponent<BoxCollider>().center;
            GetComponent<BoxCollider>().center = botMidPoint + Vector3.up * 1;
        }
    }

    private void SetUp()
    {
        // The friend cache is keyed by the member id as a string; a hit reuses the stored
        // FriendInfo.
        if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.ContainsKey(_curMember.id.ToString()))
        {
            friendInfo = Haoyou.friendInfoDic[_curMember.id.ToString()];
        }

        // Without a cache hit, a minimal FriendInfo is built from the member's fields with
        // faceType 0 and isNpc false.
        if (friendInfo == null)
        {
            friendInfo = new FriendInfo();
            friendInfo.id = _curMember.id.ToString();
            friendInfo.name = _curMember.name;
            friendInfo.face = _curMember.faceIcon;
            friendInfo.level = _curMember.level;
            friendInfo.faceType = 0;
            friendInfo.isNpc = false;
            friendInfo.vip = _curMember.vip;
        }
    }

    private void OnAddFriend()
    {
        SocialNet.sendWithCheck(this.addFriendResponse, "logic=Friend&type=1&fid={0}", _curMember.id);
    }

    private void OnVisite()
    {
        if (friendInfo == null && Haoyou.Instance != null)
        {
            Haoyou.Instance.OpenAddFriendDialog(FriendTabName.FindFriendTab);
            return;
        }

        // During the first-time flow, the friends dialog scrim collider is enabled and the forced
        // quest step is marked satisfied before the visit request goes out.
        if (FTUEManager.IsFTUEActive())
        {
            Haoyou.Instance.GetComponentInParent<SVDialog>().dialogScrim.GetComponent<Collider>().enabled = true;
            ForcedQuestFlowState.Instance.ActionSatisfied();

            FriendSellDialog.ForcedFlow = true;
        }

        // The visited friend is stored on NeighborVisitManager before the request; the response is
        // passed to Haoyou.VisitFriendHandle.
        NeighborVisitManager.curFriendInfo = friendInfo;
        SocialNet.sendWithCheck(this.Response_Visit, "logic=Access&fid={0}", friendInfo.id);
        UIRoot.yunShow();
    }

    private void Response_Visit(HTTP.Request obj)
    {
        Haoyou.VisitFriendHandle(obj);
    }

    private void OnaddFriendHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("添加{0}为好友",friendInfo.name), go);
    }

    private void OnaddFriendPress(GameObject go, bool state)
    {

    }

    private void OnvisiteHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("访问{0}的家", friendInfo.name), go);
    }

    private void OnvisitePress(GameObject go, bool state)
    {

    }

    private void OncheckHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("查看{0}的信息", friendInfo.name), go);
    }

    private void OncheckPress(GameObject go, bool state)
    {

    }

    private void OnpromotionHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("提升{0}的家族职位一级", friendInfo.name), go);
    }

    private void OnpromotionPress(GameObject go, bool state)
    {

    }

    private void OndemotionHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("降低{0}的家族职位一级", friendInfo.name), go);
    }

    private void OndemotionPress(GameObject go, bool state)
    {

    }

    private void OnremoveHover(GameObject go, bool value)
    {
        ShowTooltip(String.Format("将{0}踢出家族", friendInfo.name), go);
    }

    private void OnremovePress(GameObject go, bool state)
    {

    }

    private void OnView()
    {
        FriendInfoDialogScript friendInfoScript = SVUIManager.Instance.OpenDialog(infoDialog).GetComponent<FriendInfoDialogScript>();
        friendInfoScript.Setup(_curMember);
    }

    private void HandleSuccess(int _id)
    {
        
    }

    private void On2Second()
    {
        // Job 0 cannot be promoted and only shows a toast. For job 1, a user whose own job is also
        // 1 gets a toast, and anyone else must confirm through a tip first. Higher jobs run the
        // action at once, which sets successInfo and closes the dialog.
        if (_curMember.job > 0)
        {
            System.Action action = () =>
            {
                successInfo = "晋升成功";
                SVUIManager.Instance.CloseDialog(gameObject,false,false);
            };  
            
            if (_curMember.job == 1)
            {
                if (LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mSelf.job == 1)
                {
                    ToasterHelper.ShowInfoToaster("您只能提升低于自己等级的家族成员", 1.5f);
                }
                else
                {
                    RalmeBex.FamilyInfoTip.ViewNetState(true, "此操作会变更您的职位，您将失去族长的相关权限和福利。", action);
                }  
            }
            else
            {
                action();
            }
        }
        else
        {
            ToasterHelper.ShowInfoToaster("您只能提升低于自己等级的家族成员", 1.5f);
        }
    }

    private void On2Normal()
    {
        // Demotion is allowed only for jobs below NORMAL. A SECOND user cannot demote members
        // whose job is SECOND or lower in number.
        if (_curMember.job < (int)RalmeBex.FamilyJob.NORMAL)
        {
            if (LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mSelf.job == (int)RalmeBex.FamilyJob.SECOND && _curMember.job <= (int)RalmeBex.FamilyJob.SECOND)
            {
                ToasterHelper.ShowInfoToaster("您只能降低低于自己等级的成员", 1.5f);
                return;
            }
            
            successInfo = "降级成功";
            SVUIManager.Instance.CloseDialog(gameObject,false,false);
        }
        else
        {
            ToasterHelper.ShowInfoToaster("成员等级已降至最低", 1.5f);
        }
    }

    private void OnRemove()
    {   
        // Removal always asks for confirmation first; the action sets successInfo and closes the
        // dialog.
        System.Action action = () =>
        {
            successInfo = "移除成功";
            SVUIManager.Instance.CloseDialog(gameObject,false,false);
        };

        RalmeBex.FamilyInfoTip.ViewNetState(true,"确认将此成员移除你的家族？",action);
    }

    /// <summary>
    /// Destroys the popup object directly instead of going through the UI manager.
    /// </summary>
    private void OnClose()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Unhooks the hover handlers that Start registered.
    /// </summary>
    void OnDestroy()
    {
        if (addFriendBtn != null)
        {
            addFriendBtn.GetComponent<UIEventListener>().onHover -= OnaddFriendHover;
        }

        if (visiteBtn != null)
        {
            visiteBtn.GetComponent<UIEventListener>().onHover -= OnvisiteHover;
        }

        if (checkBtn != null)
        {
            checkBtn.GetComponent<UIEventListener>().onHover -= OncheckHover;

        }

        if (promotionBtn != null)
        {
            promotionBtn.GetComponent<UIEventListener>().onHover -= OnpromotionHover;
        }

        if (demotionBtn != null)
        {
            demotionBtn.GetComponent<UIEventListener>().onHover -= OndemotionHover;
        }

        if (removeBtn != null)
        {
            removeBtn.GetComponent<UIEventListener>().onHover -= OnremoveHover;

        }
    }
    
    /// <summary>
    /// Tooltips appear only when a prefab is assigned. A tooltip without UIForwardEvents gets one
    /// that forwards drag, press and click events from the tooltip.
    /// </summary>
    private void ShowTooltip(string _tooltipText, GameObject attachGo)
    {
        if (TooltipPrefab != null)
        {
            SVTooltip script = SVTooltip.AddTooltip(attachGo, TooltipPrefab, _tooltipText);

            if (script != null)
            {
                if (script.gameObject.GetComponent<UIForwardEvents>() == null)
                {
                    UIForwardEvents events = script.gameObject.AddComponent<UIForwardEvents>();
                    events.onDrag = true;
                    events.onPress = true;
                    events.onClick = true;
                }
            }
        }
    }

    private void addFriendResponse(HTTP.Request obj)
    {
        // A true result from checkRequestForErrors means the request failed. The invite flow at
        // step 2 is still advanced in that case.
        if (SocialNet.checkRequestForErrors(obj, true))
        {
            if (FriendInvitationDialog.Instance != null && FriendInvitationDialog.FlowStep == 2)
            {
                FriendInvitationDialog.Instance.UpdateFlow();
            }
            return;
        };

        // An error key in the body is shown as a toast, and the invite flow is advanced as in the
        // failure case.
        Dictionary<string, object> root = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(obj.response.Text);

        object o = null;
        if (root.TryGetValue("error", out o))
        {
            ToasterHelper.ShowInfoToaster(o as string);
            if (FriendInvitationDialog.Instance != null && FriendInvitationDialog.FlowStep == 2)
            {
                FriendInvitationDialog.Instance.UpdateFlow();
            }
            return;
        }

        // On success the friend list, the invitation friend list and the trade offers are all
        // refreshed.
        ToasterHelper.ShowInfoToaster("添加好友成功");

        SocialNet.log(LogType.ADDFRIEND, String.Empty);

        Haoyou.RefreshFriends();
        
        FriendInvitationDialog.Request_GetFriendList();

        TradeBuyPanel_New.RefreshFriendOffers();
    }
}

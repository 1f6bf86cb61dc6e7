/*
 * Fills one member row from a FamilyMember and handles clicks on that row. SetUp stores the member
 * in role, which FamilyMemberContent's sort reads. For the signed-in user's row, the name, icon,
 * VIP and level come from local player data; for other rows they come from the member record.
 * SetUp also copies the user's own job into the manager's mSelf, which OnClick later reads to
 * choose between the leader and normal operation popups. OnClick raycasts the touch and opens the
 * popup at the hit point, and leaving or dissolving the family goes through a confirm tip that
 * ends in leaveFamily.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyMemberItem : MonoBehaviour
{
    public UISprite bg;
    public UISprite roleIcon;
    public UILabel roleName;
    public UISprite roleVip;
    public UILabel roleLevel;
	public UILabel roleJob;
    public UILabel rolepropersity;
    public UILabel roleLastLogin;

    public GameObject roleTuichuBtn;
    public GameObject roleManagerBtn;

    /// <summary>
    /// Member this row shows. It is set in SetUp and read by the sort comparer and by OnClick and
    /// HeadClick.
    /// </summary>
    public RalmeBex.FamilyMember role;

    public SVDialog operationLeader;
    public SVDialog operationNormal;

    public SVDialog familyMemInfoDialogPrefab;

    // Use this for initialization
    void Start ()
    {
    }
    
    public void SetUp(RalmeBex.FamilyMember member)
    {
        role = member;
        if (role.id == SocialNet.UserID)
        {
            // mSelf.job is refreshed here, so the permission checks in OnClick and
            // FamilyMemberOperation depend on the user's own row having been set up.
            LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mSelf.job = role.job;
        }

        Icon icon;
        if (role.id != SocialNet.UserID)
        {
            icon = IconManager.getIconById(member.faceIcon);
            IconManager.Instance.PopulateFriendHead(icon, roleIcon);   
            roleName.text = member.name;
            roleVip.spriteName = string.Format("vip{0}",member.vip);
            roleLevel.text = member.level.ToString();
            ShowLastLoginTime(member.timeLastLogin);
            rolepropersity.text = member.prosperity.ToString();
        }
        else
        {
            // The user's own row gets a tinted background so it stands out from the others.
            bg.color = new Color(1, 232 / 255f, 210 / 255f);
            // The PlayerPrefs defaults are icon id 1 and VIP 0 when nothing has been saved.
            icon = IconManager.getIconById(PlayerPrefs.GetInt("LtIconId", 1));
            IconManager.Instance.PopulateFriendHead(icon, roleIcon);
            roleName.text = GameRegister.getPlayerName();
            roleVip.spriteName = string.Format("vip{0}", PlayerPrefs.GetInt("LtVip", 0).ToString());
            roleLevel.text = SVLevelManager.Instance.Level.ToString();
            ShowLastLoginTime(member.timeLastLogin);
            rolepropersity.text = member.prosperity.ToString();
        }

        // When the icon lookup returns null, whatever PopulateFriendHead set on the sprite is left
        // in place.
        if (icon != null)
        {
            roleIcon.atlas = SVAssetManager.Load<UIAtlas>(icon.iconatlas);
            roleIcon.spriteName = icon.iconname;
            roleIcon.gameObject.transform.localScale = new Vector3(90, 90, 1);
        }

        // The job integer is cast to FamilyJob. Any value outside these five cases leaves the job
        // label unchanged.
        switch ((RalmeBex.FamilyJob)member.job)
        {
            case RalmeBex.FamilyJob.LEADER:
                roleJob.text = "族长";
                break;

            case RalmeBex.FamilyJob.SECOND:
                roleJob.text = "副族长";
                break;

            case RalmeBex.FamilyJob.ZHANGLAO:
                roleJob.text = "长老";
                break;

            case RalmeBex.FamilyJob.JINGYING:
                roleJob.text = "精英";
                break;

            case RalmeBex.FamilyJob.NORMAL:
                roleJob.text = "普通";
                break;
        }

        // Buttons appear only on the user's own row. In a family of more than one, job 0 hides
        // both buttons, and any other job shows the quit button and hides the last-login label.
        // When the user is the only member, the manage button is shown instead.
        if (role.id == SocialNet.UserID)
        {
            if (LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mFamilyInfo.memberAmount > 1)
            {
                if (member.job == 0)
                {
                    roleTuichuBtn.SetActive(false);
                    roleManagerBtn.SetActive(false);
                }
                else
                {
                    roleTuichuBtn.SetActive(true);
                    roleManagerBtn.SetActive(false);
                    roleLastLogin.gameObject.SetActive(false);
                }
            }
            else
            {
                roleTuichuBtn.SetActive(false);
                roleManagerBtn.SetActive(true);
                roleLastLogin.gameObject.SetActive(false);
            }
        }
        else
        {
            roleTuichuBtn.SetActive(false);
            roleManagerBtn.SetActive(false);
        }
    }

    private void QuitFamily()
    {
        RalmeBex.FamilyInfoTip.ViewNetState(true, "退出家族您将失去每日礼包、聊天室奖励等所有家族福利，是否退出？", this.leaveFamily);
    }

    private void DissolveFamily()
    {
        RalmeBex.FamilyInfoTip.ViewNetState(true, "解散家族您将失去每日礼包、聊天室奖励等所有家族福利，是否解散？", leaveFamily);
    }

    private void ManegerFamily()
    {
    }

    /// <summary>
    /// 点击成员 弹出opeitions
    /// itemmask : collider
    /// </summary>
    private void OnClick()
    {
        RalmeBex.FamilyInfo info = LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mFamilyInfo;

        // Clicking the user's own row opens no popup.
        if(role.id == SocialNet.UserID)
        {
            return;
        }

        FamilyMemberOperation control = null;
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;

        // Only the layer named UI is tested. The popup opens only when the object hit first
        // carries FamilyMemberItem itself.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI")))
        {
            if (hit.transform.GetComponent<FamilyMemberItem>() == null)
            {
                return;
            }
        }
        else
        {
            return;
        }
             
        // LEADER and SECOND get the leader popup; every other job gets the normal one.
        if (LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mSelf.job == (int)RalmeBex.FamilyJob.LEADER
            || LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mSelf.job == (int)RalmeBex.FamilyJob.SECOND)
        {
            control = SVUIManager.Instance.OpenDialog(operationLeader).GetComponent<FamilyMemberOperation>();
        }
        else
        {
            control = SVUIManager.Instance.OpenDialog(operationNormal).GetComponent<FamilyMemberOperation>();
        }

        control._curMember = role;
        // The hit point is converted into the content panel's local space with z zeroed. The
        // popup's Start runs later, so its SetPos clamps from this position.
        Vector3 pos = FamilyMemberContent.instance.transform.worldToLocalMatrix.MultiplyPoint(hit.point); 
        pos.z = 0;
        control.opePanel.transform.localPosition = pos;
        
        // The collider centre is placed at the panel's middle, half a width right and half a
        // height down from pos.
        control.GetComponent<BoxCollider>().center = pos + new Vector3(control.width / 2, -control.height / 2, 0);
    }

    private void HeadClick()
    {
        // Leader rows open no info dialog.
        if (role.job == (int)RalmeBex.FamilyJob.LEADER)
        {
            //族长找客服去
            return;
        }

        GameObject dialogGo = SVUIManager.Instance.OpenDialog(familyMemInfoDialogPrefab);
        FriendInfoDialogScript fridsScript = dialogGo.GetComponent<FriendInfoDialogScript>();
        fridsScript.Setup(role);
    }

    /// <summary>
    /// A value of -1 is treated as currently in game; any other value is formatted as elapsed time.
    /// </summary>
    private void ShowLastLoginTime(int seconds)
    {
        if (seconds == -1)
        {
            roleLastLogin.text = "正在游戏中";
        }
        else
        {
            roleLastLogin.text = GetShowTime(seconds);
        }

    }
    
    /// <summary>
    /// Gets the show time.
    /// 呈现 r-time 显示在meinber的last login中
    /// </summary>
    /// <returns>The show time.</returns>
    /// <param name="seconds">Seconds.</param>
    private string GetShowTime(int seconds)
    {
        // Picks the largest unit that the value strictly exceeds and rounds down. Example: 90000 s
        // is over 86400, giving 1 day; 3600 s is not over 3600, so it falls to minutes and gives
        // 60; both 0 and 1 second show 1 second.
        string showTime = String.Empty;

        if (seconds > 24 * 60 * 60)
        {
            int day = seconds / (24 * 60 * 60);
            showTime = String.Format("{0}天前", day);
        }
        else if (seconds > 60 * 60)
        {
            int hour = seconds / (60 * 60);
            showTime = String.Format("{0}小时前", hour);
        }
        else if (seconds > 60)
        {
            int min = seconds / 60;
            showTime = String.Format("{0}分钟前", min);
        }
        else if (seconds > 1)
        {
            showTime = String.Format("{0}秒前", seconds);
        }
        else
        {
            showTime = "1秒前";
        }

        return showTime;
    }

    public void Request_FindFriend(ulong uuid)
    {
        // Requests friend data by id. Response_FindFriend then overwrites this row's head, name,
        // level and VIP.
        SocialNet.sendWithCheck(Response_FindFriend, "logic=Friend&type=3&fid={0}", uuid);
    }

    private void Response_FindFriend(HTTP.Request obj)
    {
        if (SocialNet.checkRequestForErrors(obj))
        {
            return;
        };

        // The body is cast to a JSON object, and any error key stops the update.
        Dictionary<string, object> root = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(obj.response.Text);

        object o = null;
        if (root.TryGetValue("error", out o))
        {
            return;
        }

        FriendInfo friendInfo = new FriendInfo(root);

        IconManager.Instance.PopulateFriendHead(friendInfo._icon, roleIcon);
        roleName.text = friendInfo.name;
        roleLevel.text = friendInfo.level.ToString();
        roleVip.spriteName = String.Format("vip{0}", friendInfo.vip);

        friendInfo = null;
    }

    public void leaveFamily()
    {
        // All dialogs close once the server replies, whatever code comes back.
        RalmeBex.FamilyHelper.Send(NetProtocols.FAMILY_LEAVE, code => SVUIManager.Instance.CloseAllDialogs(), null);
    }
}

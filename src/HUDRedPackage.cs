/*
 * Shows a HUD notice when a red packet is received, and routes the result of grabbing or sending
 * one to the matching dialog. GotRedPacket stores the newest packet and sets its title, but hides
 * the notice for players at or below FREE_LEVEL. HideMessage hides the notice and saves the
 * packet's id in PlayerPrefs, so that packet is skipped from then on. The FTUEOnRails notification
 * checks visibility again. The static SClickRedPacket and OnRedPacket entry points reach the
 * component through the instance set in Awake.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using AlnoLor;
using UnityEngine;
using LTComm;
using RalmeBex;

public class HUDRedPackage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; SClickRedPacket returns early while it is null.
    /// </summary>
    public static HUDRedPackage instance;
    public UILabel lblRPTitle;
    public GameObject redPacketObj;

    /// <summary>
    /// Players at or below this level do not see the notice. At level 6, GotRedPacket shows the
    /// object and then hides it again at once.
    /// </summary>
    const int FREE_LEVEL = 6;

    /// <summary>
    /// Packet last passed to GotRedPacket; while it is null, HideMessage stores no id.
    /// </summary>
    RedPacketInfo redPacketInfo;
    public void Awake() {
        instance = this;
        // Runs while redPacketInfo is still null, so it only hides the object and writes no id.
        this.HideMessage();
        // OnDestroy removes this handler, so the static event does not keep calling a destroyed
        // component.
        SVGameNotifications.FTUEOnRails += FTUEOnRails;
    }

    void OnDestroy() {
        SVGameNotifications.FTUEOnRails -= FTUEOnRails;
    }

    void FTUEOnRails(bool onRails) {
        // Hides only when the player is on rails or in FTUE and also at or below FREE_LEVEL.
        // Otherwise it shows the notice if a packet is held whose id differs from the stored one.
        if (onRails || FTUEManager.IsFTUEActive())
        {
            if (SVLevelManager.Instance.Level <= FREE_LEVEL)
            {
                redPacketObj.SetActive (false);
                return;
            }
        }
        if (redPacketInfo != null && !redPacketInfo.id.Equals(lastFinishedID))
        {
            redPacketObj.SetActive(true);
        }
    }

    /// <summary>
    /// Id of the last dismissed packet, kept across sessions in PlayerPrefs; it is an empty string
    /// when nothing is stored.
    /// </summary>
    string lastFinishedID {
        get {
            return PlayerPrefs.GetString("HUDRPLastID", string.Empty);
        }
        set { 
            PlayerPrefs.SetString("HUDRPLastID", value);
        }
    }

    public void GotRedPacket (RedPacketInfo rpi) {
        // A packet that was already dismissed is not shown. HideMessage stores the id of the
        // packet held before, not rpi.
        if (lastFinishedID == rpi.id) {
            HideMessage();
            return;
        }
        redPacketInfo = rpi;
        // For uid 0, one name substring in the sender name is replaced with another before the
        // title is built.
        if (redPacketInfo.uid.Equals(0L))
        {
            redPacketInfo.name = redPacketInfo.name.Replace("光头强", "梦幻小镇");
        }
        // The title is set even when the object is hidden for low levels, so FTUEOnRails can show
        // it correctly later.
        redPacketObj.gameObject.SetActive(true);
        lblRPTitle.text = redPacketInfo.name + "发了一个红包，赶快来";
        if (SVLevelManager.Instance.Level <= FREE_LEVEL) {
            redPacketObj.gameObject.SetActive(false);
        }
    }

    void OnRush () {
        GameCenter.Instance.SendPageTypeLog(2, "主界面", "抢红包", "点击");
    }

    /// <summary>
    /// A result of 1 marks the packet valid and opens the OpenRedPacket dialog for it. Any other
    /// value dismisses the notice, saving its id, and shows the localized "snatched" message.
    /// </summary>
    public void ClickRedPacket (byte result) {
        if (result == (byte)1)
        {
            redPacketInfo.valide = true;
            var dialog = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui/prefabs/chat/OpenRedPacket"));
            var openRedPacket = dialog.GetComponent<OpenRedPacket>();
            openRedPacket.Setup(redPacketInfo);
        }
        else 
        {
            HideMessage();
            SVGenericDialog.Open("", LanguageConfManager.Instance.GetLanguageStrByKey("RedPacketSnatched"),
                LanguageConfManager.Instance.GetLanguageStrByKey("OK"), delegate() {}, null);

        }
    }

    public static void SClickRedPacket (byte result) {  
        if (null == instance)
            return;
        instance.ClickRedPacket (result);
    }

    /// <summary>
    /// When offline, it shows a toaster and resets the HUD disperse tween. Otherwise it opens
    /// SelectRedPacket and uses OnRedPacketConfirm as its confirm callback.
    /// </summary>
    public static void OnRedPacket () {
        if (SocketManager.IsOnline() == false) {
            ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice29"));
            HUDTween.RaiseReset(HUDTweenType.disperse);
            return;
        }

        var dialog = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui/prefabs/chat/SelectRedPacket"));
        var selectRedPacketScript = dialog.GetComponent<SelectRedPacketScript>();
		selectRedPacketScript.confirmCall = OnRedPacketConfirm;
        var tfm = dialog.transform;
    }

    /// <summary>
    /// Maps the selected index to a rate: 1 gives 120, 2 gives 280, and any other value gives 666.
    /// Cheat players are logged and the method returns.
    /// </summary>
    static void OnRedPacketConfirm(int index)
    {
        int diamondLevel = 10;
        int valueRate = 0;

        if (index == 1)
        {
            valueRate = 120;
        }
        else if (index == 2)
        {
            valueRate = 280;
        }
        else
        {
            valueRate = 666;
        }

        if (PlayerManager.isCheatPlayer ())
        {
            LtLog.Info("cheat player.....");
            return;
        }
    }
    public void HideMessage () {
        redPacketObj.SetActive(false);
        // Saving the id here makes GotRedPacket and FTUEOnRails skip this packet, also after a
        // restart.
        if (redPacketInfo != null) lastFinishedID = redPacketInfo.id;
    }

    public void RPOver (string id) {
        // Hides only when the finished id matches the current packet; other ids are ignored.
        if (redPacketInfo != null && redPacketInfo.id == id)
            HideMessage();
    }

    public void ShowOpenPackage(int myDiamond, int allDiamond, int playerNum, List<RedPacketInfo> redPacketInfos, byte type)
    {
        var dialog = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui/prefabs/friend/RedPacketList"));
        var redPacketList = dialog.GetComponent<RedPacketList>();
        redPacketList.Setup(myDiamond, allDiamond, playerNum, redPacketInfos, type);
        HideMessage();
        if (OpenRedPacket.Instance() != null)
        {
            // Type 1 spawns a coin doober; any other type spawns a key doober.
            createDoober(myDiamond, type.Equals((byte)1));
        }
    }

    /// <summary>
    /// Places the doober next to this HUD object (x + 0.2, y − 0.1, z = −0.1), with a 1-second
    /// pause and no dispersal on the map, then sends a consume log carrying the amount.
    /// </summary>
    SVDoober createDoober (int num, bool isMoney) {
        var go = SVUIManager.Instance.CreateDooberForResource(isMoney? "coin" : "key", num, Vector3.zero, 0f, 0, false);
        var doob = go.GetComponent<SVDoober>();
        Vector3 pos = transform.position;
        pos.z = -0.1f;
        pos.x += .2f;
        pos.y -= .1f;
        doob.transform.position = pos;
        doob.PauseTime = 1f;

        doob.DisperseOnMap = false;
        doob.EnableDooberSize = true;
        GameCenter.Instance.SendConsumeTypeLog(119, num, 0, 55, -9999);
        return doob;
    }
}

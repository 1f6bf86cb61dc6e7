/*
 * Grid cell for one MarketFriend, shared by the list, invite and search tabs. GridItemCellSetUp
 * shows or hides areas based on FriendSystemPanel.ActiveTabel and the friend's NPC flag. It also
 * numbers non-NPC cells and maps the request message to the current language. The button handlers
 * act on m_param, the friend passed to setup. Add opens the request dialog. Accept and refuse send
 * handleInviteRequest and reload the invite tab through its static instance. Details opens
 * FriendDetails.
 */
using UnityEngine;
using RalmeBex;


public class FriendSystemCell : GridItemCreatorCellBase<MarketFriend>
{
    public long uid;

    public UILabel nameText;
    public UILabel rankText;
    public UILabel orderText;
    public UILabel questText;
    public UILabel btnText;
    public UISprite headIcon;
    public GameObject rankArea;
    public GameObject npcArea;
    public GameObject searchFriendArea;
    public GameObject handleInviteArea;
    public GameObject allowParkAlert;
    public GameObject alreadyParkAlert;


    public SVDialog friendDetailsDialog;

    /// <summary>
    /// Rank counter shared by every cell; it restarts on the first non-NPC cell set up in a new
    /// frame.
    /// </summary>
    static int rankIndex=0;
    static int rankFrame = -1;

    public override void GridItemCellSetUp(MarketFriend p)
    {
        base.GridItemCellSetUp(p);
        uid = (long)p.uid;
        // The button text is reset on each setup, so a reused cell drops the success label set by
        // OnAddFriendButtonClicked.
        if (btnText != null)
        {
            btnText.text = LanguageConfManager.Instance.GetLanguageStrByKey("Add friends");
        }

        nameText.text = p.name;

        if (headIcon != null)
        {
            MarketIconManager.SetUserIcon(p.headIcon,headIcon);
        }

        if (handleInviteArea != null)
        {

                // The accept and refuse area appears only on the invite tab (1), and the
                // add-friend area only on the search tab (2).
                handleInviteArea.SetActive((FriendSystemPanel.ActiveTabel == 1)); 

        }
        if (searchFriendArea != null)
        {
            searchFriendArea.SetActive((FriendSystemPanel.ActiveTabel == 2));
        }

        if (npcArea != null)
        {
            npcArea.SetActive(p.isNpc);
        }

        if (p.isNpc)
        {
            if (rankArea != null)
            {
                rankArea.SetActive(false);
            }  

            //npc不需要显示允许拜访红点
            if (allowParkAlert != null)
            {
                allowParkAlert.SetActive(false);
            }

            //去掉已经拜访过
            if (alreadyParkAlert != null)
            {
                alreadyParkAlert.SetActive(false);
            }
        }
        else
        {
            // Cells set up in the same frame are numbered in setup order, and NPCs do not use a
            // number. For example, an NPC followed by three friends gives ranks 1, 2 and 3. Cells
            // set up in a later frame start again from 1.
            if(rankFrame != Time.frameCount)
            {
                rankFrame = Time.frameCount;
                rankIndex = 0;
            }

            rankIndex++;
            if (rankText != null)
            {
                rankText.text = rankIndex.ToString();
            }

            if (allowParkAlert != null && alreadyParkAlert != null)
            {
                // Only parkState values 0, 1 and 2 are handled; any other value leaves both alerts
                // as they were.
                if (p.parkState == 0)//未拜访 ==
                {
                    allowParkAlert.SetActive(false);
                    alreadyParkAlert.SetActive(false);
                }else if (p.parkState == 1)//允许 绿色
                {
                    allowParkAlert.SetActive(true);
                    alreadyParkAlert.SetActive(false);
                }else if(p.parkState == 2)//已拜访 红色
                {
                    allowParkAlert.SetActive(false);
                    alreadyParkAlert.SetActive(true);
                }
            }
        }

        if (questText != null)
        {
            // A message that is the raw key, or that equals the default text in Chinese, English,
            // Japanese or Korean, is shown as the default in the current language. Any other text
            // is shown as written.
            if (p.questMsg == "AddQuestMsg")
            {
                questText.text = LanguageConfManager.Instance.GetLanguageStrByKey(p.questMsg);
            }
            else if (p.questMsg == LanguageConfManager.Instance.GetStrByLanguage("AddQuestMsg", SystemLanguage.Chinese)
                || p.questMsg == LanguageConfManager.Instance.GetStrByLanguage("AddQuestMsg", SystemLanguage.English)
                || p.questMsg == LanguageConfManager.Instance.GetStrByLanguage("AddQuestMsg", SystemLanguage.Japanese)
                || p.questMsg == LanguageConfManager.Instance.GetStrByLanguage("AddQuestMsg", SystemLanguage.Korean)
                )
            {
                questText.text = LanguageConfManager.Instance.GetLanguageStrByKey("AddQuestMsg");
            }
            else
            {
                questText.text = p.questMsg;
            }
        }
    }

    public void OnAddFriendButtonClicked()
    {
        FriendQuestMessage panel = FriendQuestMessage.OpenPanel();
        // When the request succeeds, the callback relabels this cell's button.
        panel.Init(m_param,delegate() {
            btnText.text = LanguageConfManager.Instance.GetLanguageStrByKey("addFriendSuccBtn");
        });
    }

    public void OnInviteAccepteClicked()
    {
        // Sends 1 with the inviter's uid, then reloads the invite tab; refuse below sends 0.
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.handleInviteRequest, FriendCommand.handleInviteRequest, (int p) =>
        {
            FriendInviteContent.instance.UpdateDate();
        }, null, "bl",1,m_param.uid);
    }

    public void OnInviteRefuseClicked()
    {
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.handleInviteRequest, FriendCommand.handleInviteRequest, (int p) =>
        {
            FriendInviteContent.instance.UpdateDate();
        }, null, "bl", 0, m_param.uid);
    }

    public void OnFriendDetails()
    {
        // Opens the dialog from the assigned prefab and hands it the friend only if it has a
        // FriendDetails component.
        GameObject go = SVUIManager.Instance.OpenDialog(friendDetailsDialog);
        FriendDetails details = go.GetComponent<FriendDetails>();
        if (details != null)
        {
            details.SetUp(m_param);
        }
    }
}

/*
 * Defines UserIcon, one icon read from XML, and MarketIconPanel, the dialog for choosing one. The
 * unlock and red-point state of an icon is stored as inventory flags keyed by its id; the icon in
 * use is stored in PlayerPrefs as LtIconId. The panel loads the current icon in Awake. In Start it
 * creates one MarketIconCell per icon in the list for the stored LtSex. Clicking a cell switches
 * the preview through IconSigned, and confirming stores the id and broadcasts IconUsed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ionic.Zlib;

public class UserIcon
{
    public int id;
    public int gender;
    public string imageLock;
    public string imageUnlock;
    public bool free;
    public string desc;
    /// <summary>
    /// Free icons always count as unlocked. Other icons read the flag "userIcon" plus id, for
    /// example "userIcon5", and count as unlocked only when it equals 1. The setter writes 1 or 0
    /// even for free icons.
    /// </summary>
    public bool unlock
    {
        get
        {
            if( free )
            {
                return true;
            }
            return InventoryHelper.GetFlag("userIcon" + id).Equals(1);
        }
        set
        {
            InventoryHelper.SetFlag("userIcon" + id, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Free icons never report a red point, and the setter ignores them.
    /// </summary>
    public bool redPointTip
    {
        get
        {
            if (free)
                return false;
            return InventoryHelper.GetFlag("iconRedPointTip" + id).Equals(1);
        }
        set
        {
            if (!free)
                InventoryHelper.SetFlag("iconRedPointTip" + id, value ? 1 : 0);
        }
    }

    public static UserIcon Load(XMLNode node)
    {
        return new UserIcon()
        {
            id = Convert.ToInt32(node.GetValue("@id")),
            gender = Convert.ToInt32(node.GetValue("@gender")),
            imageLock = node.GetValue("@imageLock"),
            imageUnlock = node.GetValue("@imageUnlock"),
            free = Convert.ToInt32(node.GetValue("@free")).Equals(1),
            desc = node.GetValue("@desc"),
        };
    }
}
public class MarketIconPanel : MonoBehaviour {

    public GameObject iconCell;
    public GameObject iconContainer;
    public GameObject scrollHitZone;
    public UISprite icon;
    public UILabel lblIconDesc;
    public GameObject iconCheck;
    public GameObject btnUse;
    public GameObject btnUnUse;
    [HideInInspector]
    public UserIcon curIcon;

    void Awake()
    {
        // This runs in Awake so curIcon is set before Start's init creates the cells, whose SetUp
        // compares against it.
        initCurIcon();
    }

    void Start()
    {
        init();
        updateMsg();
        MarketIconManager.IconSigned += new Action<UserIcon>(IconSingedCallback);
    }
    void OnDestroy()
    {
        MarketIconManager.IconSigned -= new Action<UserIcon>(IconSingedCallback);
    }
    private void init()
    {
        List<UserIcon> userIconList = null;
        // An LtSex of 0 picks the boy list; any other value picks the girl list.
        int LtSex = PlayerPrefs.GetInt("LtSex", 0);
        if (LtSex == 0)
        {
             userIconList = MarketConfManager.instance.userIconsBoy;
        }
        else
        {
             userIconList = MarketConfManager.instance.userIconGirl;
        }

        if (userIconList != null && userIconList.Count > 0)
        {
            for (int i = 0; i < userIconList.Count; i++)
            {
                GameObject go = NGUITools.AddChild(iconContainer, iconCell);
                MarketIconCell cell = go.GetComponent<MarketIconCell>();
                if (cell != null)
                {
                    cell.SetUp(this, userIconList[i]);
                }

                UIForwardEvents event1 = go.GetComponent<UIForwardEvents>();
                if (event1 != null)
                {
                    // Forwarding events to the hit zone lets a drag that starts on a cell scroll
                    // the list.
                    event1.target = scrollHitZone;
                }

            }
            MarketTools.GridReposition(iconContainer);
            MarketTools.DraggablePanelReset(iconContainer);
        }


    }

    private void updateMsg()
    {
        // The description is looked up with the key "IconDesc_" plus id, and only one of the use
        // or unuse buttons is shown.
        if (curIcon != null)
        {
            icon.SetSprite(curIcon.imageUnlock, true, false, false, null);    
            lblIconDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey("IconDesc_" + curIcon.id);
            btnUse.SetActive(curIcon.unlock);
            btnUnUse.SetActive(!curIcon.unlock);
        }
        setIconCheck();
    }


    private void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject, false, false);
    }

    private void initCurIcon()
    {
        int iconId = PlayerPrefs.GetInt("LtIconId", 14);
        curIcon = MarketConfManager.instance.GetUserIcon(iconId);
    }

    private void OnUseIcon()
    {
        // Only unlocked icons are stored. Raising IconUsed makes every cell refresh its in-use
        // marker before the blob is saved and the user info is sent.
        if (curIcon.unlock)
        {
            PlayerPrefs.SetInt("LtIconId", curIcon.id);
            PlayerPrefs.Save();
            MarketIconManager.RaiseIconUsed();
            setIconCheck();
            SVGameManager.Instance.SaveUserBlob(true, false);
            SocialNet.SendUserInfo();
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZCurIconLock"), 1.5f, false);
        }
    }

    private void IconSingedCallback(UserIcon icon)
    {
        if (icon == null)
            return;
        // Selecting only changes the preview; nothing is stored until OnUseIcon.
        curIcon = icon;
        updateMsg();
    }

    private void setIconCheck()
    {
        if (curIcon != null && iconCheck != null)
        {
            iconCheck.SetActive(curIcon.id == PlayerPrefs.GetInt("LtIconId", 14));
        }
    }
}

/*
 * Shows one selectable icon in the icon picker. The panel's init calls SetUp on the cell right
 * after creating it, and that happens before this cell's Start subscribes to the icon events.
 * SetUp draws the locked or unlocked art and the three markers: selected, in use and red point.
 * Clicking clears the icon's red point and broadcasts it as the selected icon. Every cell, and the
 * panel, then update their selection markers.
 */
using UnityEngine;
using System;

public class MarketIconCell : MonoBehaviour {

    private MarketIconPanel parent;
    private UserIcon userIcon;

    public UISprite icon;
    public GameObject iconUse;
    public GameObject iconSign;
    public GameObject bgUnlock;
    public GameObject bgLock;
    public GameObject redPoint;

    void Start()
    {
        MarketIconManager.IconSigned += new Action<UserIcon>(IconSingedCallback);
        MarketIconManager.IconUsed += new Action(IconUsedCallback);
    }
    void OnDestroy()
    {
        MarketIconManager.IconSigned -= new Action<UserIcon>(IconSingedCallback);
        MarketIconManager.IconUsed -= new Action(IconUsedCallback);
    }

    private void IconUsedCallback()
    {
        UseEffect();
    }
    private void IconSingedCallback(UserIcon icon)
    {
        // Each cell gets every selection broadcast, so only the cell whose id matches turns its
        // sign marker on.
        iconSign.SetActive(icon.id == userIcon.id);
    }

    public void SetUp(MarketIconPanel parent, UserIcon iconMsg)
    {
        if (parent == null || iconMsg == null)
            return;

        this.parent = parent;
        userIcon = iconMsg;

        updateMsg();
    }


    private void updateMsg()
    {
        if (userIcon.unlock)
        {
            icon.SetSprite(userIcon.imageUnlock, false, false, true, null);
            bgUnlock.SetActive(true);
            bgLock.SetActive(false);
        }
        else
        {
            icon.SetSprite(userIcon.imageLock, false, false, true, null);
            bgUnlock.SetActive(false);
            bgLock.SetActive(true);
        }

        SignEffect();
        UseEffect();
        RedPointTips();
    }

    /// <summary>
    /// Clearing redPointTip saves the flag before the broadcast, so counts taken afterwards no
    /// longer include this icon.
    /// </summary>
    private void OnClick()
    {
        userIcon.redPointTip = false;
        RedPointTips();
        MarketIconManager.RaiseIconSigned(userIcon);
    }

    public void SignEffect()
    {
        if (iconSign != null)
        {
            // Reads the panel's curIcon, which the panel sets in Awake, so it is ready before init
            // calls SetUp.
            iconSign.SetActive(userIcon.id == parent.curIcon.id);
        }
    }
    public void UseEffect()
    {
        if (iconUse != null)
        {
            // The in-use id is read from PlayerPrefs and falls back to 14 when none has been
            // stored.
            iconUse.SetActive(userIcon.id == PlayerPrefs.GetInt("LtIconId", 14));
        }
    }

    private void RedPointTips()
    {
        // A red point shows only when the icon is unlocked and still flagged as new.
        if (userIcon.unlock && userIcon.redPointTip)
        {
            redPoint.SetActive(true);
        }
        else
        {
            redPoint.SetActive(false);
        }
    }


    
}

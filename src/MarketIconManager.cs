/*
 * Static hub for icon events and helpers. Cells and panels subscribe to IconSigned and IconUsed,
 * and anyone may call the Raise methods, which do nothing when no handler is attached. The
 * SetUserIcon overloads draw an icon's unlocked image from MarketConfManager. A red-point counter
 * summarises the stored flags.
 */
using UnityEngine;
using System;

public class MarketIconManager : MonoBehaviour
{

    public static event Action<UserIcon> IconSigned;

    public static void RaiseIconSigned(UserIcon userIcon)
    {
        if (IconSigned != null)
        {
            IconSigned(userIcon);
        }
    }

    public static event Action IconUsed;


    public static void RaiseIconUsed()
    {
        if (IconUsed != null)
        {
            IconUsed();
        }
    }



    public static event Action<UserIcon> UnlockIcon;

    public static void RaiseUnlockIcon(UserIcon userIcon)
    {
        if (UnlockIcon != null)
        {
            UnlockIcon(userIcon);
        }
    }
    /// <summary>
    /// Icon display
    /// </summary>
    /// <param name="userIconSprite"></param>
    public static void SetUserIcon(UISprite userIconSprite = null)
    {
        // Skipped in visit mode and when the stored LtIconType is not 0. The icon id falls back to
        // 14.
        if (userIconSprite != null && !MarketHud.isVisitMode)
        {
            int iconType = PlayerPrefs.GetInt("LtIconType", 0);
            if (iconType == 0)
            {
                int iconId = PlayerPrefs.GetInt("LtIconId", 14);
                UserIcon usericon = MarketConfManager.instance.GetUserIcon(iconId);
                if (usericon != null)
                {
                    userIconSprite.SetSprite(usericon.imageUnlock, false, false, true, null);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the overload above, this one draws any given id with no visit-mode or icon-type
    /// check.
    /// </summary>
    public static void SetUserIcon(int iconId, UISprite spriteIcon = null)
    {
        if (spriteIcon != null)
        {
            UserIcon usericon = MarketConfManager.instance.GetUserIcon(iconId);
            if (usericon != null)
            {
                spriteIcon.SetSprite(usericon.imageUnlock, true, false, false, null);
            }
        }
    }



    /// <summary>
    /// Returns 0 for a null or empty config list. Free icons never count, because their redPointTip
    /// getter returns false.
    /// </summary>
    public static int GetIconRedPointTipNums()
    {
        int nums = 0;
        var allIcons = MarketConfManager.instance.userIcons;
        if (allIcons != null && allIcons.Count > 0)
        {
            for (int i = 0; i < allIcons.Count; i++)
            {
                if (allIcons[i].redPointTip)
                {
                    nums++;
                }
            }

        }

        return nums;
    }

}

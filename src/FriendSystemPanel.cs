/*
 * Root component of the friend panel dialog. On Awake it registers itself as the static instance,
 * which other dialogs use to close the panel. When GoogleSymble.isGoogle is set, it also asks for
 * a bottom banner and shrinks and lifts its first child if the banner shows. OnDestroy undoes the
 * HUD scatter from OpendFriendDialog and hides the banner.
 */
using UnityEngine;
public class FriendSystemPanel : MonoBehaviour
{
    public RalmeBex.TabSelect DefultTab;
    /// <summary>
    /// Set by each tab's OnEnable; -1 means no tab has been enabled yet.
    /// </summary>
    public static int ActiveTabel = -1;
    public static FriendSystemPanel instance;


    public TextAsset blob;

    public void Awake()
    {
        instance = this;

        if (GoogleSymble.isGoogle)
        {
            GMGSDK.ShowBanner(GMGSDK.BannerPosition.Bottom_Center, "0x00000000", true, delegate(bool _result)
            {
                if (_result)
                {
                    Debug.Log("Banner is Success");

                    // Makes room for the banner by scaling the first child to 90% and moving it up
                    // by 25 units.
                    transform.GetChild(0).localScale = Vector3.one * 0.9f;
                    transform.GetChild(0).localPosition = new Vector3(0,25,0);
                }else{
                    Debug.Log("Banner is Failed");
                }
            });
        }
    }

    public void OnEnable()
    {
    }

    public void OnClose()
    {
       SVUIManager.Instance.CloseDialog(gameObject);
    }



    public void OnDestroy()
    {
        // The HUD reset is skipped in visit mode, where a visit has replaced the market.
        if (!MarketHud.isVisitMode)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }

        if(GoogleSymble.isGoogle)
        {
            GMGSDK.HideBanner();
        }
    }
}

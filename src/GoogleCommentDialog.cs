/*
 * Handlers for the review prompt. OnGP marks SuperMarketMgr.Comment true, notifies CommentChange
 * listeners and opens the store page. OnComplaint marks it true, closes the dialog and sets a
 * close delegate that shows a toast. Start disperses the HUD, and OnDestroy restores it only when
 * no dialog remains open.
 */
using UnityEngine;

public class GoogleCommentDialog : MonoBehaviour
{
    public void OnGP()
    {
        LTComm.Singleton<SuperMarketMgr>.Instance.Comment = true;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.CommentChange != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.CommentChange(LTComm.Singleton<SuperMarketMgr>.Instance.Comment);
        }
        GMGSDK.jumpToGP();
    }

    public void OnComplaint()
    {
        LTComm.Singleton<SuperMarketMgr>.Instance.Comment = true;
        SVUIManager.Instance.CloseDialog(gameObject);
        SVDialog dialog = transform.GetComponent<SVDialog>();
        if (dialog != null)
        {
            // Set after the close request; the toast appears only when the dialog invokes
            // CloseDelegate.
            dialog.CloseDelegate = () =>
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("Labeldislike"), 1.5f);
            };
        }
    }

    void Start()
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }


    void OnDestroy()
    {
        if (!SVUIManager.Instance.AnyOpenDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }
}

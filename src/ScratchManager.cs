using UnityEngine;

// The scratch-card button of the market HUD and the request for a store review that goes with it.
public class ScratchManager : LTComm.UnitySingleton<ScratchManager>
{
    public GameObject ScratchButton;
    public SVDialog CommentDialog;

    public void Show()
    {
        SetShown(true);
    }

    public void HideThis()
    {
        SetShown(false);
    }

    void SetShown(bool shown)
    {
        GameObject target = ScratchButton != null ? ScratchButton : gameObject;
        target.SetActive(shown && !LTComm.Singleton<SuperMarketMgr>.Instance.Comment);
    }

    // Asks the player once for a review (GoogleCommentDialog marks it given).
    public void OpenGoogleComment()
    {
        if (LTComm.Singleton<SuperMarketMgr>.Instance.Comment || CommentDialog == null)
        {
            return;
        }
        SVUIManager.Instance.OpenDialog(CommentDialog);
    }
}

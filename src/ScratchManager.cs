using UnityEngine;

// The scratch-card button of the market HUD and the request for a store review that goes with it.
public class ScratchManager : MonoBehaviour
{
    private static ScratchManager _instance;

    public static ScratchManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ScratchManager").AddComponent<ScratchManager>();
            }
            return _instance;
        }
    }

    public GameObject ScratchButton;
    public SVDialog CommentDialog;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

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

/*
 * A dialog that disperses the HUD while it is shown and restores it on destroy, but only if no
 * other dialog is queued.
 */
using UnityEngine;

public class RecoverOrderDialog : MonoBehaviour 
{
	public UILabel title;
	public UILabel orderName;
	public UILabel orderAmount;

	void Start()
	{
        HUDTween.RaiseTween(HUDTweenType.disperse);
	}
	void OnCloseClick()
	{
        SVUIManager.Instance.CloseDialog(gameObject);
	}

    void OnDestroy()
    {
        if (!DialogManager.Instance.AnyQueuedDialogs())
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
    }
}

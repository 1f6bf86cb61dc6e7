/*
 * Disperses the market HUD while this dialog exists, closes it through the UI manager, and
 * restores the HUD on destroy only if no dialogs are still queued.
 */
using LTComm;
using UnityEngine;

public class MarketDiscountGiftsDialog : MonoBehaviour
{
	private void Awake()
	{
		MarketHudTween.RaiseTween(HUDTweenType.disperse);
	}

	private void OnClose()
	{
		SVUIManager.Instance.CloseDialog(gameObject);
	}

    private void OnDestroy()
    {
        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }
}

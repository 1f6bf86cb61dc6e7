/*
 * Hides this button while a market is open and shows it again once the market closes. It only does
 * this when no sibling ToggleActivateByResource exists or that component reports it should be
 * active. It subscribes to the market events in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class GameSettingsButton : MonoBehaviour
{
	// INSTANCE FIELDS //////////////////////////////////////////////////////////

	#region Instance Data

	private ToggleActivateByResource activateByResource;

	#endregion

	// PROPERTIES ///////////////////////////////////////////////////////////////

	#region Properties

	private bool CanManipulate
	{
		// With no such component attached, the button is always manipulated.
		get { return activateByResource == null || activateByResource.ShouldBeActive; }
	}

	#endregion

	// CALLBACKS ////////////////////////////////////////////////////////////////

	#region Callbacks

	private void OnDestroy()
	{
		SVGameNotifications.MarketOpen -= OnMarketOpen;
		SVGameNotifications.MarketClose -= OnMarketClose;
	}

	private void OnMarketClose()
	{
		if (CanManipulate)
		{
			NGUITools.SetActive(gameObject, true);
			// Only the close path re-enables the collider; opening never disables it.
			if (GetComponent<Collider>() != null)
			{
				GetComponent<Collider>().enabled = true;
			}
		}
	}

	private void OnMarketOpen(string categoryId, int categoryItemCount)
	{
		if (CanManipulate)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	private void Start()
	{
		// Market events raised before Start runs are not received.
		activateByResource = GetComponent<ToggleActivateByResource>();

		SVGameNotifications.MarketOpen += OnMarketOpen;
		SVGameNotifications.MarketClose += OnMarketClose;
	}

	#endregion // Callbacks
}

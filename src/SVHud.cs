// A HUD: finds its resource counters and keeps them in step with the player's currency.
using UnityEngine;

public class SVHud : MonoBehaviour
{
    void OnEnable()
    {
        SVEngineNotifications.ResourceChanged += OnResourceChanged;
    }

    void OnDisable()
    {
        SVEngineNotifications.ResourceChanged -= OnResourceChanged;
    }

    private void OnResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow)
    {
        if (inventoryName == null || inventoryName == "currency")
        {
            UpdateHudResources(itemName, amount, delta);
        }
    }

    public SVHudResourceDisplay GetHudDisplayForResourceName(string resourceName)
    {
        foreach (SVHudResourceDisplay display in GetComponentsInChildren<SVHudResourceDisplay>(true))
        {
            if (display.DisplaysResource(resourceName))
            {
                return display;
            }
        }
        return null;
    }

    public void UpdateHudResources(string resourceName, int amount, int delta)
    {
        foreach (SVHudResourceDisplay display in GetComponentsInChildren<SVHudResourceDisplay>(true))
        {
            display.SetDisplayAmount(resourceName, amount, delta);
        }
    }
}

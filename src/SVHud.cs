// A HUD: finds its resource counters and keeps them in step with the player's currency; its event buttons show the active
// event, and go when it ends.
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

    void Start()
    {
        SVEventManager.OnEventActive += OnEventActive;
        SVEventManager.OnEventEnd += OnEventEnd;
        string activeEventId = SVEventManager.Instance == null ? null : SVEventManager.Instance.GetFirstActiveEventId();
        if (activeEventId != null)
        {
            OnEventActive(SVEventManager.Instance.GetEventById(activeEventId));
        }
    }

    void OnDestroy()
    {
        SVEventManager.OnEventActive -= OnEventActive;
        SVEventManager.OnEventEnd -= OnEventEnd;
    }

    // The HUD's event buttons show the active event (a tap opens its dialog).
    private void OnEventActive(SVEvent activeEvent)
    {
        foreach (EventHUD eventHud in GetComponentsInChildren<EventHUD>(true))
        {
            eventHud.Setup(activeEvent);
            eventHud.ShowEventHud(true);
        }
    }

    private void OnEventEnd(SVEvent finishedEvent)
    {
        foreach (EventHUD eventHud in GetComponentsInChildren<EventHUD>(true))
        {
            eventHud.ShowEventHud(false);
        }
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

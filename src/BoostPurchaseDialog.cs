using System.Collections.Generic;
using UnityEngine;

// The pop-up that sells the boosts of an event: one badge per boost; a tap buys it from the event merchant.
public class BoostPurchaseDialog : MonoBehaviour
{
    public GameObject[] BoostAnchors = new GameObject[0];
    public GameObject BoostIconPrefab;

    private List<ProtoBoost> boosts = new List<ProtoBoost>();

    public void Setup(SVEvent currentEvent)
    {
        boosts = currentEvent != null ? Boost.GetAllBoostsByType(currentEvent.id) : new List<ProtoBoost>();
        int count = Mathf.Min(BoostAnchors.Length, boosts.Count);
        for (int i = 0; i < count; i++)
        {
            if (BoostAnchors[i] == null || BoostIconPrefab == null)
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(BoostAnchors[i], BoostIconPrefab);
            BoostIcon icon = go.GetComponentInChildren<BoostIcon>();
            if (icon != null)
            {
                icon.Setup(boosts[i], "Event003_MarketCard_Boost");
            }
            ProtoBoost boost = boosts[i];
            UIEventListener.Get(go).onClick = delegate (GameObject clicked) { Buy(boost); };
        }
    }

    void Buy(ProtoBoost boost)
    {
        if (EventMerchantComponent.Instance != null)
        {
            EventMerchantComponent.Instance.PurchaseBoost(boost);
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}

using System;
using UnityEngine;

// The bar of neighbours at the bottom of the HUD; tells when it opens and closes.
public class NeighborBar : MonoBehaviour
{
    public static event Action OnNeighborBarOpened;
    public static event Action OnNeighborBarClosed;

    void OnEnable()
    {
        if (OnNeighborBarOpened != null)
        {
            OnNeighborBarOpened();
        }
    }

    void OnDisable()
    {
        if (OnNeighborBarClosed != null)
        {
            OnNeighborBarClosed();
        }
    }
}

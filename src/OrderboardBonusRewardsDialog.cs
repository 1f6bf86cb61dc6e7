// The dialog paying out the order board bonus; others ask whether it is open.
using UnityEngine;

public class OrderboardBonusRewardsDialog : MonoBehaviour
{
    public static bool isOpen;

    private void OnEnable()
    {
        isOpen = true;
    }

    private void OnDisable()
    {
        isOpen = false;
    }
}

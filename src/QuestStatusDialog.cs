// The quest log dialog; others ask whether it is open.
using UnityEngine;

public class QuestStatusDialog : MonoBehaviour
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

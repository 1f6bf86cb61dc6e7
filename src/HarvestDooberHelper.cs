// Plays the touch feedback effect where a harvest doober was collected.
using UnityEngine;

public class HarvestDooberHelper : MonoBehaviour
{
    public static HarvestDooberHelper Instance;

    public TouchInteractionFeedback touchInteractionFeedback;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}

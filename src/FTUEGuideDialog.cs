// The tutorial guide dialog; the open one is reachable through instance.
using UnityEngine;

public class FTUEGuideDialog : MonoBehaviour
{
    public static FTUEGuideDialog instance;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

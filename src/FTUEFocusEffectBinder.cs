// The tutorial focus frame in the UI; FTUEFocusEffect places it.
using UnityEngine;

public class FTUEFocusEffectBinder : MonoBehaviour
{
    public static FTUEFocusEffectBinder instance;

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

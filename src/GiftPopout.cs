/*
 * Keeps a static reference to the first instance that wakes and ties OnSecondDayFirstIn to
 * SVEntityChunkManager.LoadAddedEntitiesComplete for as long as the object exists.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GiftPopout : MonoBehaviour {

    static GiftPopout intance;

    public static GiftPopout Instance {
        get {
            if (intance == null) {
                intance = new GiftPopout();
            }
            return intance;
        }
    }

    void Awake() {
        if (intance == null) {
            intance = this;
        }
        // Removed again in OnDestroy so the static event keeps no reference to a destroyed object.
        SVEntityChunkManager.LoadAddedEntitiesComplete += OnSecondDayFirstIn;
    }

    private void OnDestroy() {
        SVEntityChunkManager.LoadAddedEntitiesComplete -= OnSecondDayFirstIn;
    }


    public void OnSecondDayFirstIn() {
    }
}

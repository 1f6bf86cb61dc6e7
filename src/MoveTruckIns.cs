using UnityEngine;

// The farm's merchant truck: whether it is parked, on the road or gone, and its engine sound
// (silenced while visiting a friend).
public class MoveTruckIns : MonoBehaviour
{
    public enum TruckState
    {
        Parked,
        OnRoad,
        OutRoad,
    }

    private static MoveTruckIns _instance;

    public TruckState truckstate = TruckState.Parked;
    public AudioSource truckAudio;

    public static MoveTruckIns GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("MoveTruckIns").AddComponent<MoveTruckIns>();
        }
        return _instance;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void setTruckMusic(bool isVisit, bool play)
    {
        if (truckAudio == null)
        {
            return;
        }
        if (play && !isVisit)
        {
            truckAudio.Play();
        }
        else
        {
            truckAudio.Stop();
        }
    }
}

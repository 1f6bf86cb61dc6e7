using UnityEngine;

// The farm's merchant truck: whether it is parked, on the road or gone, and its engine sound
// (silenced while visiting a friend).
public class MoveTruckIns : LTComm.UnitySingleton<MoveTruckIns>
{
    public enum TruckState
    {
        Parked,
        OnRoad,
        OutRoad,
    }

    public TruckState truckstate = TruckState.Parked;
    public AudioSource truckAudio;

    public static MoveTruckIns GetInstance()
    {
        return Instance;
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

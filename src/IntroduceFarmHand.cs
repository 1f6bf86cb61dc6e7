// The farm hand's introduction: the truck that brings the hand, hidden once the hand is there.
using UnityEngine;

public class IntroduceFarmHand : MonoBehaviour
{
    private static IntroduceFarmHand _current;

    public GameObject Truck;

    private void Awake()
    {
        _current = this;
    }

    private void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }

    public static void TruckInVisible()
    {
        if (_current != null && _current.Truck != null)
        {
            _current.Truck.SetActive(false);
        }
    }
}

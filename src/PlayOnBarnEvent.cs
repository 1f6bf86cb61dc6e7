// Plays its animation when the barn event it waits for happens (e.g. a doober collected into the barn).
using System;
using UnityEngine;

public class PlayOnBarnEvent : MonoBehaviour
{
    public enum EventID
    {
        DooberCollect,
        Upgrade,
    }

    public static event Action<EventID> BarnEvent;

    public EventID PlayOn = EventID.DooberCollect;

    public static void RaiseBarnEvent(EventID id)
    {
        if (BarnEvent != null)
        {
            BarnEvent(id);
        }
    }

    private void OnEnable()
    {
        BarnEvent += OnBarnEvent;
    }

    private void OnDisable()
    {
        BarnEvent -= OnBarnEvent;
    }

    private void OnBarnEvent(EventID id)
    {
        Animation animation = GetComponent<Animation>();
        if (id == PlayOn && animation != null)
        {
            animation.Play();
        }
    }
}

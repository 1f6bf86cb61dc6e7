// A recognizer gesture with the time since it began (milliseconds).
using UnityEngine;

public class POLAndroidGesture<T>
{
    public T Gesture;
    public float StartTime;

    public POLAndroidGesture(T gesture)
    {
        Gesture = gesture;
        StartTime = Time.realtimeSinceStartup;
    }

    public long ElapsedTime
    {
        get { return (long)((Time.realtimeSinceStartup - StartTime) * 1000f); }
    }
}

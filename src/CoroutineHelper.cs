// Runs callbacks later: after frames, seconds, the frame's end, or once a condition holds.
using System;
using System.Collections;
using UnityEngine;

public class CoroutineHelper : MonoBehaviour
{
    private static CoroutineHelper _instance;

    public static CoroutineHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public static Coroutine StartYieldWaitFramesCallback(float frames, Action callback)
    {
        return Instance.StartCoroutine(WaitFrames(Mathf.Max(1, Mathf.RoundToInt(frames)), callback));
    }

    public static Coroutine StartYieldWaitSecondsCallback(float seconds, Action callback)
    {
        return Instance.StartCoroutine(WaitSeconds(seconds, callback));
    }

    public static Coroutine StartYieldWaitFrameEndCallback(Action callback)
    {
        return Instance.StartCoroutine(WaitFrameEnd(callback));
    }

    // Calls callback once condition holds; if cancelWhen holds first (or owner is gone), calls cancelCallback instead.
    public static Coroutine StartYieldWaitConditionCallback(Func<bool> condition, Func<bool> cancelWhen, Action callback, Action cancelCallback, MonoBehaviour owner)
    {
        return Instance.StartCoroutine(WaitCondition(condition, cancelWhen, callback, cancelCallback, owner, owner != null));
    }

    private static IEnumerator WaitFrames(int frames, Action callback)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator WaitSeconds(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator WaitFrameEnd(Action callback)
    {
        yield return new WaitForEndOfFrame();
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator WaitCondition(Func<bool> condition, Func<bool> cancelWhen, Action callback, Action cancelCallback, MonoBehaviour owner, bool hasOwner)
    {
        while (condition != null && !condition())
        {
            if ((cancelWhen != null && cancelWhen()) || (hasOwner && owner == null))
            {
                if (cancelCallback != null)
                {
                    cancelCallback();
                }
                yield break;
            }
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }
}

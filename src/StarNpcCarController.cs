/*
 * A lazily created singleton that plays a star's car driving in or out along a path animation
 * under the supermarket root. Clip names, sounds and start positions are arrays indexed by market
 * level, and getValueByLevel resolves each one to the nearest set entry at or below the current
 * level. Each play runs a coroutine that waits for the clip to finish and then runs the callback;
 * PlayCarOut also hides the car afterwards.
 */
using UnityEngine;
using System.Collections;
using System;

public class StarNpcCarController : MonoBehaviour
{
    private static StarNpcCarController _instance;
    const string starNpcCarControllerPrefabPath = "supermarket/StarCarController";
    public static StarNpcCarController instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(starNpcCarControllerPrefabPath));
                _instance = obj.GetComponent<StarNpcCarController>();

                // The first access builds the controller from the prefab and parents it to the
                // supermarket's first child.
                instance.transform.parent = SuperMarket.Instance.transform.GetChild(0);
                // Cancels the parent's own offset. Example: a parent at (100, 20, 0) puts the
                // controller at (-100, -20), and z is then set to -50.
                instance.transform.localPosition = - instance.transform.parent.localPosition;
                Vector3 pos = instance.transform.localPosition;
                pos.z = -50f;
                instance.transform.localPosition = pos;
                instance.transform.localScale = Vector3.one;
            }
            return _instance;
        }
    }

    public string[] carInPathAnimation;
    public string[] carOutPathAnimation;
    public string[] carInAudio;
    public string[] carOutAudio;
    public Vector3[] carPos;

    public Transform rootNode;
    public Animation carPathAni;
    public AudioSource carAudio;


    public void PlayCarIn(Action call)
    {
        rootNode.localPosition = getValueByLevel(carPos);
        carPathAni.gameObject.SetActive(true);
        // The clip name and the position are resolved for the current level before the car is
        // shown.
        StartCoroutine(playCarPathAnimation(inPathAnimation, call));

        SVSoundManager.Instance.PlaySoundEvent(getValueByLevel(carInAudio));
        SVSoundManager.Instance.PlaySoundEvent("StarNpcIncomming");
    }
    
    public void PlayCarOut(Action call)
    {
        SVSoundManager.Instance.PlaySoundEvent(getValueByLevel(carOutAudio));
        StartCoroutine(playCarPathAnimation(outPathAnimation, delegate { carPathAni.gameObject.SetActive(false); call(); }));
    }

    string inPathAnimation
    {
        get
        {
            return getValueByLevel(carInPathAnimation);
        }
    }
    string outPathAnimation
    {
        get
        {
            return getValueByLevel(carOutPathAnimation);
        }
    }

    T getValueByLevel<T>(T[] strs)
    {
        // Example: at level 3 with a 2-entry array, indices 3 and 2 are skipped, then 1 is used,
        // or 0 if 1 is empty. Only non-empty strings and non-zero Vector3 values count as set;
        // anything else falls through to default.
        for (int i = (int)SuperMarket.Instance.marketLevel; i >= 0; i--)
        {
            if (strs.Length - 1 < i)
                continue;
            T c = strs[i];
            if (c is string && !string.IsNullOrEmpty((string)(object)c))
            {
                return c;
            }
            else if (c is Vector3 && (Vector3)(object)c != Vector3.zero)
            {
                return c;
            }
        }
        return default(T);
    }


    private IEnumerator playCarPathAnimation(string aniName, Action endCall)
    {

        // A leading '-' means play backwards, so "-name" plays clip name from its end at speed -1.
        bool reverse = false;
        if (aniName.StartsWith("-"))
        {
            reverse = true;
            aniName = aniName.TrimStart('-');
        }

        // A missing clip still runs the callback right away, so the caller's sequence continues
        // without the animation.
        if (carPathAni == null || carPathAni[aniName] == null)
        {
            if (endCall != null)
                endCall();
            yield break;
        }
        else
        {
            carPathAni.wrapMode = WrapMode.Once;

            if (reverse)
            {
                carPathAni[aniName].time = carPathAni[aniName].length;
                carPathAni[aniName].speed = -1;
            }
            else
            {
                carPathAni[aniName].speed = 1;
            }
            // StopAll halts any other clip on the car before this one starts.
            carPathAni.Play(aniName, PlayMode.StopAll);
            while (carPathAni.IsPlaying(aniName)) yield return null;

            if (endCall != null)
                endCall();
        }
    }

    internal void FallbackWait()
    {
        // Plays the arrival without a callback; the coroutine checks for null before calling it.
        this.PlayCarIn(null);
    }

    internal void HideCar()
    {
        carPathAni.gameObject.SetActive(false);
    }
}

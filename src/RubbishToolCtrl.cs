/*
 * Plays a one-shot sweep effect. SetUp stores a completion callback and starts a coroutine that
 * plays the sweep sound, plays the saodi clip once, waits for it to end, invokes the callback and
 * then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System;

public class RubbishToolCtrl : MonoBehaviour
{
    public Animation toolAnimation;

    public System.Action OnSweepComplete;

    public AudioClip soundSweep;

    public void SetUp(System.Action sweepComplete)
    {
        OnSweepComplete = sweepComplete;
        StartCoroutine(ToolAnimPlay());
    }

    IEnumerator ToolAnimPlay()
    {
        NGUITools.PlaySound( soundSweep);
        yield return StartCoroutine(Anim(toolAnimation, "saodi", WrapMode.Once));
        if (OnSweepComplete != null)
            OnSweepComplete();
        Destroy(gameObject);
    }

    public IEnumerator Anim(Animation anim, string animname, WrapMode wrapmode)
    {
        anim[animname].wrapMode = wrapmode;
        anim.Play(animname);
        // Polls once per frame until the clip stops playing.
        while (anim.IsPlaying(animname))
        {
            yield return null;
        }
    }
}

using System.Collections;
using UnityEngine;

// Plays the stages of a spawned object's animation in order (e.g. start-up, then work), looping the last.
public class AnimStageController : MonoBehaviour
{
    public string[] stageClips = new string[0];

    private Animation target;

    public void Setup(Animation animation)
    {
        target = animation;
        StopAllCoroutines();
        if (target != null && stageClips.Length > 0)
        {
            StartCoroutine(PlayStages());
        }
    }

    IEnumerator PlayStages()
    {
        for (int i = 0; i < stageClips.Length; i++)
        {
            AnimationState state = target[stageClips[i]];
            if (state == null)
            {
                continue;
            }
            bool last = i == stageClips.Length - 1;
            state.wrapMode = last ? WrapMode.Loop : WrapMode.Once;
            target.Play(stageClips[i]);
            if (last)
            {
                yield break;
            }
            yield return new WaitForSeconds(state.length);
        }
    }
}

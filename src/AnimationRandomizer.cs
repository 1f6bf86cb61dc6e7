using UnityEngine;

// Plays one of the clips, chosen at random, on the animation it is set up with (a variant of a spawned object).
public class AnimationRandomizer : MonoBehaviour
{
    public string[] clipNames;

    public void Setup(Animation target)
    {
        if (target == null || clipNames == null || clipNames.Length == 0)
        {
            return;
        }
        string clip = clipNames[Random.Range(0, clipNames.Length)];
        if (target[clip] != null)
        {
            target.Play(clip);
        }
    }
}

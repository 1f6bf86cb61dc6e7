using UnityEngine;

// A hero model shown in a dialog: while enabled it keeps playing one of its idle animations.
public class HeroUIBehavior : MonoBehaviour
{
    public string[] idleClips = { "idle_01" };

    private Animation anim;

    void Start()
    {
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        if (anim != null && !anim.isPlaying && idleClips.Length > 0)
        {
            anim.Play(idleClips[Random.Range(0, idleClips.Length)]);
        }
    }
}

using UnityEngine;

// Keeps the Animation of this object looping one clip while enabled.
public class AttachAndAnimate : MonoBehaviour
{
    public string clipName = "idle_01";

    private Animation anim;

    void OnEnable()
    {
        anim = GetComponent<Animation>();
        if (anim != null && !string.IsNullOrEmpty(clipName) && anim[clipName] != null)
        {
            anim[clipName].wrapMode = WrapMode.Loop;
            anim.Play(clipName);
        }
    }

    void OnDisable()
    {
        if (anim != null)
        {
            anim.Stop();
        }
    }
}

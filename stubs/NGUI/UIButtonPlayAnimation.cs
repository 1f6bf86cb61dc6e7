// Stand-in for NGUI: UIButtonPlayAnimation, plays an animation clip when its object is clicked.
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
    public Animation target;
    public string clipName;

    void OnClick()
    {
        Animation anim = target != null ? target : GetComponentInChildren<Animation>();
        if (enabled && anim != null && !string.IsNullOrEmpty(clipName)) anim.Play(clipName);
    }
}

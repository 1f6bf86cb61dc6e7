// The little bounce of a storage building as a doober reaches it.
using UnityEngine;
using Holoville.HOTween;

public class DooberReactionAnimation : MonoBehaviour
{
    public float punchScale = 1.15f;
    public float duration = 0.3f;

    private Vector3 _baseScale;
    private bool _playing;

    public void PlayEffect()
    {
        if (!_playing)
        {
            _baseScale = transform.localScale;
        }
        _playing = true;
        HOTween.Kill(transform);
        transform.localScale = _baseScale * punchScale;
        HOTween.To(transform, duration, new TweenParms().Prop("localScale", _baseScale).Ease(EaseType.EaseOutBack).OnComplete(() => { _playing = false; }));
    }
}

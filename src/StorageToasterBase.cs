// A toaster whose count label runs from a start value to a target value.
using UnityEngine;

public class StorageToasterBase : MonoBehaviour
{
    public UILabel CountLabel;
    public float Speed = 20f;

    protected float _shown;
    protected float _target;

    public void SetValues(float start, float target)
    {
        _shown = start;
        _target = target;
        Show();
    }

    public void SetTarget(float target)
    {
        _target = target;
    }

    protected virtual void Update()
    {
        if (_shown != _target)
        {
            _shown = Mathf.MoveTowards(_shown, _target, Mathf.Max(1f, Mathf.Abs(_target - _shown)) * Speed * Time.deltaTime);
            Show();
        }
    }

    protected virtual void Show()
    {
        if (CountLabel != null)
        {
            CountLabel.text = Mathf.RoundToInt(_shown).ToString();
        }
    }
}

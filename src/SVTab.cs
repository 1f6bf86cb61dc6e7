// A tab's look: active or not, shown by switching its active and inactive parts (or its sprite).
using UnityEngine;

public class SVTab : MonoBehaviour
{
    public GameObject ActiveState;
    public GameObject InactiveState;
    public UISprite Background;
    public string ActiveSpriteName;
    public string InactiveSpriteName;

    private bool _active;

    public bool IsActive
    {
        get { return _active; }
        set
        {
            _active = value;
            if (ActiveState != null) ActiveState.SetActive(value);
            if (InactiveState != null) InactiveState.SetActive(!value);
            string sprite = value ? ActiveSpriteName : InactiveSpriteName;
            if (Background != null && !string.IsNullOrEmpty(sprite))
            {
                Background.spriteName = sprite;
            }
        }
    }
}

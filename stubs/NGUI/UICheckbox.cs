// Stand-in for NGUI: UICheckbox, a checkbox toggled by clicks, optionally one of a radio group under a common parent; a
// change is told to onStateChange and to the receiver's named function.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public UISprite checkSprite;
    public Transform radioButtonRoot;
    public OnStateChange onStateChange;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;

    bool mChecked;
    bool mStarted;

    public bool isChecked { get { return mStarted ? mChecked : startsChecked; } set { Set(value); } }

    void Start()
    {
        mStarted = true;
        mChecked = !startsChecked;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = radioButtonRoot != null || !isChecked; }

    void Set(bool state)
    {
        if (!mStarted) { startsChecked = state; return; }
        if (mChecked == state) return;
        if (state && radioButtonRoot != null)
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        if (onStateChange != null) onStateChange(state);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
    }
}

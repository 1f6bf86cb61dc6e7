/*
 * Holds the title, description, icon and lock widgets of one decoration entry, and Click passes
 * this object to the listener's onClick.
 */
using UnityEngine;

public class DecorationStyle : MonoBehaviour {

    public UILabel Title;
    public UILabel Describe;
    public UISprite Icon;//装修
    public UIEventListener listener;

    public UISprite UnlockIcon;//装修
    public UILabel UnlockLabel;
    public UISprite UnlockBg;
    public GameObject Lock;

    public void Click()
    {
        listener.onClick(gameObject);
    }
}

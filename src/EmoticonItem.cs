using System;
using UnityEngine;

// An emoticon: its animated sprite, the text code it stands for, and what a tap does.
public class EmoticonItem : MonoBehaviour
{
    public UISpriteAnimation spriteAnimation;
    public string emoji;
    public UIInput input;
    public Action click;

    void OnClick()
    {
        if (click != null)
        {
            click();
        }
    }
}

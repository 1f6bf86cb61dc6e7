using UnityEngine;

// One role (character icon) of the registration screen: shows whether it is locked or chosen,
// plays its animation when picked, and buys a locked role.
public class CharacterCard : MonoBehaviour
{
    public Icon _icon;
    public UISprite iconSprite;
    public GameObject lockObj;
    public GameObject selectedObj;

    private GameObject register;

    public void Setup(GameObject parent, Icon icon)
    {
        register = parent;
        _icon = icon;
        if (iconSprite != null)
        {
            iconSprite.spriteName = icon.iconname;
        }
        UpdateLock();
        Selected(false);
    }

    public void UpdateLock()
    {
        if (lockObj != null && _icon != null)
        {
            lockObj.SetActive(_icon.IsLock);
        }
    }

    public void Selected(bool selected)
    {
        if (selectedObj != null)
        {
            selectedObj.SetActive(selected);
        }
    }

    public void PlayAni()
    {
        UIButtonPlayAnimation play = GetComponent<UIButtonPlayAnimation>();
        Animation anim = GetComponent<Animation>();
        if (play != null && anim != null && !string.IsNullOrEmpty(play.clipName) && anim[play.clipName] != null)
        {
            anim.Play(play.clipName);
        }
    }

    // Buys the role: once paid it is unlocked and the waiting action (CharacterConfirm.CallFunc) runs.
    public void PayRole()
    {
        int[] payInfo = PayConstant.GetPayByRole(_icon);
        PaymentUnityManager.PaymentCallback = () =>
        {
            _icon.IsLock = false;
            UpdateLock();
            System.Action done = CharacterConfirm.CallFunc;
            CharacterConfirm.CallFunc = null;
            if (done != null)
            {
                done();
            }
        };
        PaymentUnityManager.FailCallback = () => { CharacterConfirm.CallFunc = null; };
        PaymentSDK.getInstance.doCharge(payInfo[0], 0);
    }

    void OnClick()
    {
        GameRegister registerScript = register != null ? register.GetComponent<GameRegister>() : GameRegister.Instance;
        if (registerScript != null)
        {
            registerScript.OnIconSelected(this, true);
        }
    }
}

/*
 * Handles one face slot in the picker. Its index comes from the object name. Holding the slot for
 * more than 0.8 seconds sets a shared long-press flag and asks SelectBigFace to preview the face,
 * dragging moves the preview, and releasing hides it. A plain click on an unlocked slot selects
 * the face for a key cost. A click on a locked slot offers a permanent unlock for keys, or sends
 * the player to a purchase screen when keys run short.
 */
using UnityEngine;
using System;

public class SelectBigFaceItem : MonoBehaviour
{
	public UILabel title;
	public SelectBigFace selectBigFace;

    private bool pressed = false;
    private float time;
    private int index;
    /// <summary>
    /// Shared by all items. It is set once a press lasts more than 0.8 seconds.
    /// SelectBigFace.ItemDraged reads it to allow a preview, and OnClick reads it to ignore the
    /// click that ends the long press.
    /// </summary>
    public static bool longPress = false;

    // Use this for initialization
    void Start ()
    {
        // Takes the index from the name after its first four characters, so face7 gives 7. A name
        // that does not parse falls back to 1.
        if (!int.TryParse(gameObject.name.Substring(4), out index))
        {
            index = 1;
            LtLog.Error("SelectBigFace name index is wrong: " + gameObject.name);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (pressed)
        {
            time += Time.deltaTime;
            // Resetting pressed makes this fire only once per hold.
            if (time > 0.8f)
            {
                pressed = false;
                time = 0f;

                longPress = true;
                selectBigFace.ItemDraged(index);
            }
        }
	}

	void OnPress (bool isPressed)
	{        
		if (isPressed)
		{
            pressed = true;
            longPress = false;
        }
        else
        {
            // Releasing hides the preview through index 0. longPress stays set, so the click that
            // follows is ignored.
            selectBigFace.ItemDraged(0);

            pressed = false;
            time = 0f;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (UICamera.currentTouch.current != null)
        {
            int i = 0;
            string go = UICamera.currentTouch.current.name;
            // Moves the preview to the face under the touch, parsing its name the same way as
            // Start. Any drag also cancels the pending long-press timer.
            if (go.Contains("face") && int.TryParse(go.Substring(4), out i))
            {
                selectBigFace.ItemDraged(i);
            }
        }

        pressed = false;
        time = 0f;
    }

    void OnClick()
    {
        // Clears the flag so that only one click is ignored.
        if (longPress)
        {
            longPress = false;
            return;
        }

        string key = "suo" + index;
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            // On an unlocked face, selection costs 5 keys for indices below 9 and 20 for 9 and up.
            // Keys are taken only when the selection callback returns true.
            int needKey = 5;
            if (index >= 9)
            {
                needKey = 20;
            }
            SVInventory SVInventory = SVPlayer.Instance.GetInventory("currency");
            int hasKey = SVInventory.GetCount("key");
            if (hasKey < needKey)
            {
                // With too few keys, raises the premium-currency request for the needed amount and
                // selects nothing.
                SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, needKey);
                return;
            }

            if (selectBigFace.ItemClicked(index))
            {
                SVInventory.Remove("key", needKey, "useBigFace");
            }
        }
        else
        {
            // On a locked face, unlocking costs 80 keys, 200 for indices 10 and 11, and 400 for
            // index 12. Index 9 stays at 80.
            int needKey = 80;
            if (index >= 9)
            {
                if(index == 10)
                {
                    needKey = 200;
                }
                else if (index == 11)
                {
                    needKey = 200;
                }
                if (index == 12)
                {
                    needKey = 400;
                }
            }
            
            string desc = $"是否确认花费{ needKey}现金永久解锁{title.text}?";
            SVGenericDialog.Open(string.Empty, desc, "购买", () =>
            {
                // Reads the balance again when the player confirms, since it may have changed
                // while the dialog was open.
                SVInventory SVInventory = SVPlayer.Instance.GetInventory("currency");
                int hasKey = SVInventory.GetCount("key");
                if (hasKey < needKey)
                {
                    string id = NearByManager.Instance.ChannelId;
                    // On channel "2000000", a shortfall opens the shop on its currency tab unless
                    // the store is already open. Other channels open a gift dialog instead.
                    if (id == "2000000")
                    {
                        if (StorePanel.Instance == null)
                        {
                            ToasterHelper.ShowInfoToaster("现金不足！");
                            SVUIManager.Instance.OpenShopDialog();
                            StorePanel.Instance.ChangeTabCurrency(6, false);
                            StorePanel.Instance.duanxinTab.Select();
                        }
                    }
                    else
                    {
                        IAPManager_New.Instance.OpenGiftDialog(3, 50, false, false, false, true);
                    }
                    return;
                }

                // The unlock is applied before the keys are removed.
                OnPaymentSuccess();
                SVInventory.Remove("key", needKey, "unlockBigFace");
            }, null);
        }
    }

    private void OnPaymentSuccess()
    {
        selectBigFace.Unlock(index);
    }

    private void OnPaymentFail()
    {
    }
}

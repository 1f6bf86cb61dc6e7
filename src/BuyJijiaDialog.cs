/*
 * Sells a one-time item through a dialog whose buy controls show only while the PlayerPrefs key
 * "isJijiaBuyed" is 0. On start it plays a two-model intro and, when no GameRegister instance
 * exists, swaps the background music for a dialog track that OnDestroy later undoes. Dragging
 * rotates both models, and a tap replays the intro. OnBuyRole and OnClose's confirm callback lead
 * into the same charge flow: an optional monthly-card offer, an optional special confirmation,
 * then doCharge with PaymentUnityManager's callbacks aimed at this dialog. A successful payment
 * sets the key to 1, so later openings hide the buy controls and closing just shuts the dialog.
 */
using UnityEngine;
using System.Collections;

public class BuyJijiaDialog : MonoBehaviour {

    /// <summary>
    /// Shown alone for the first 1.8 seconds of StartAnimation, then replaced by modelObject2.
    /// </summary>
    public GameObject modelObject;
    public GameObject modelObject2;
    public UILabel costLabel;
    public UILabel messageLabel;
    public GameObject buyButton;
    public string soundName;
    /// <summary>
    /// Degrees of turn per pixel of horizontal drag, since Transform.Rotate takes degrees; at 0.3,
    /// a 100 pixel drag turns the models 30 degrees.
    /// </summary>
    public float modelRspeed = 0.3f;

    /// <summary>
    /// False while StartAnimation is waiting, so OnPress cannot start a second overlapping run of
    /// the coroutine.
    /// </summary>
    private bool startAnimationFinished;
    /// <summary>
    /// Set by OnDrag and cleared by the next OnPress, so a release that ends a drag is not taken as
    /// a tap.
    /// </summary>
    private bool isDrag;

    int costValueIOS = 1300;
    string costType = "coin";
    // Use this for initialization
    void Start () {

        buyButton.SetActive(PlayerPrefs.GetInt("isJijiaBuyed", 0) == 0);
        messageLabel.gameObject.SetActive(PlayerPrefs.GetInt("isJijiaBuyed", 0) == 0);
	    // The price 25 is also written into the message text, the payment prompts and the
	    // InCMPriceRange checks, so a price change has to be made in each place.
	    int value = 25;
        if (costLabel != null)
        {
            costLabel.text = string.Format("{0}元购买", value);
        }

        if (messageLabel != null)
        {
            messageLabel.text = "本次需支付资费25元，是否确认支付";
        }
        // startAnimationFinished only becomes true 1.8 seconds after this call, so taps before
        // then do nothing.
        StartCoroutine("StartAnimation");

        // OnDestroy tests the same condition to restore the music, so the two checks must stay in
        // step.
        if (GameRegister.Instance == null)
        {
            SVSoundManager.Instance.SetSoundMute(ProtoSoundGroup.SOUND_BACKGROUND, SVSoundManager.Instance.musicSoundEventId, true);
            SVSoundManager.Instance.PlaySoundEvent("buyRoleMusic");
            SVSoundManager.Instance.SetSoundVolume(ProtoSoundGroup.SOUND_BACKGROUND, "buyRoleMusic", 0.5f);
        }
        playAppearSound();
    }

    IEnumerator StartAnimation()
    {
        // Reset first so that taps arriving during the wait are ignored.
        startAnimationFinished = false;

        modelObject.SetActive(true);
        modelObject2.SetActive(false);
        yield return new WaitForSeconds(1.8f);
        modelObject.SetActive(false);
        modelObject2.SetActive(true);
        // Needs an Animation component holding an "attack" clip on modelObject2.
        modelObject2.GetComponent<Animation>().Play("attack");

        startAnimationFinished = true;
    }

	void Update () {
	}

    /// <summary>
    /// Both models turn together, so the one swapped in keeps the angle the player dragged to.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        isDrag = true;
        if (modelObject != null)
        {
            modelObject.transform.Rotate(Vector3.down * delta.x * modelRspeed);
        }
        if (modelObject2 != null)
        {
            modelObject2.transform.Rotate(Vector3.down * delta.x * modelRspeed);
        }
    }

    /// <summary>
    /// NGUI calls this with true on touch down and false on release; a drag between them sets
    /// isDrag, so the release is skipped and the flag cleared, and only a release with no drag
    /// replays a finished intro.
    /// </summary>
    void OnPress(bool press)
    {
        if (press || isDrag)
        {
            isDrag = false;
            return;
        }

        if (startAnimationFinished)
        {
            StartCoroutine("StartAnimation");
        }
    }

    /// <summary>
    /// If the item is already bought, closing shuts the dialog and starts TinyFarm's
    /// GetOfflineReward coroutine; otherwise a second confirmation is shown whose accept runs the
    /// buy flow and whose cancel closes the dialog without that coroutine.
    /// </summary>
    void OnClose()
    {
        if (PlayerPrefs.GetInt("isJijiaBuyed", 0) == 1)
        {
            SVUIManager.Instance.CloseDialog(gameObject);
            TinyFarm.Instance.StartCoroutine("GetOfflineReward");
        }
        else
        {
            string desc = string.Format("是否花费{0}元购买{1}？", 25, "超炫机甲熊大");
            PaymentSDK.getInstance.PaymentSecondComfirm(4, desc, string.Empty, () => {

                // The monthly-card offer is shown only when all four conditions hold; otherwise
                // the flow goes straight to charging.
                if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(25))
                {
                    // The first and third callbacks both lead to a charge, while the second counts
                    // the purchase as done by calling OnPaymentCallback directly.
                    IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 1, MonthCardCMType.Others, "超炫机甲熊大", null, () => {
                        if (GameCenter.Instance.IsSpecialUser)
                        {
                            string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                            string second = "超炫机甲熊大";
                            PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                            {
                                // The callbacks are set on the PaymentUnityManager type before
                                // doCharge, so the result reaches whichever dialog set them last;
                                // a failure closes the dialog without setting the bought flag.
                                PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                                PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                                PaymentSDK.getInstance.doCharge(23, 0);
                            });
                        }
                        else
                        {
                            PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                            PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                            PaymentSDK.getInstance.doCharge(23, 0);
                        }
                    },
                    () =>
                    {
                        OnPaymentCallback();
                    },
                    () =>
                    {
                        if (GameCenter.Instance.IsSpecialUser)
                        {
                            string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                            string second = "超炫机甲熊大";
                            PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                            {
                                PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                                PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                                PaymentSDK.getInstance.doCharge(23, 0);
                            });
                        }
                        else
                        {
                            PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                            PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                            PaymentSDK.getInstance.doCharge(23, 0);
                        }
                    });
                }
                else
                {
                    if (GameCenter.Instance.IsSpecialUser)
                    {
                        string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                        string second = "超炫机甲熊大";
                        PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                        {
                            PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                            PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                            PaymentSDK.getInstance.doCharge(23, 0);
                        });
                    }
                    else
                    {
                        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                        PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                        PaymentSDK.getInstance.doCharge(23, 0);
                    }

                }
            }, () => { SVUIManager.Instance.CloseDialog(gameObject); });
        }
    }
 
    /// <summary>
    /// Buy button handler, running the same branches as OnClose's confirm callback but without the
    /// extra confirmation in front.
    /// </summary>
    void OnBuyRole()
    {
        if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(25))
        {
            IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 1, MonthCardCMType.Others, "超炫机甲熊大", null, () => {
                if (GameCenter.Instance.IsSpecialUser)
                {
                    string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                    string second = "超炫机甲熊大";
                    PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                    {
                        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                        PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                        PaymentSDK.getInstance.doCharge(23, 0);
                    });
                } else {
                    PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                    PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                    PaymentSDK.getInstance.doCharge(23, 0);
                }
            },
            () => {
                OnPaymentCallback();
            }, 
            () => {
                if (GameCenter.Instance.IsSpecialUser)
                {
                    string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                    string second = "超炫机甲熊大";
                    PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                    {
                        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                        PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                        PaymentSDK.getInstance.doCharge(23, 0);
                    });
                }
                else
                {
                    PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                    PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                    PaymentSDK.getInstance.doCharge(23, 0);
                }
            });
        }
        else
        {
            // Special users get one more confirmation, with the price written by GetChineseNumber,
            // before the charge starts.
            if (GameCenter.Instance.IsSpecialUser)
            {
                string first = string.Format("是否花费{0}元购买{1}", IAPManager_New.GetChineseNumber(25), "超炫机甲熊大");
                string second = "超炫机甲熊大";
                PaymentSDK.getInstance.PaymentSpecialGiftConfirm(first, second, () =>
                {
                    PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                    PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                    PaymentSDK.getInstance.doCharge(23, 0);
                });
            }
            else
            {
                PaymentUnityManager.PaymentCallback = OnPaymentCallback;
                PaymentUnityManager.FailCallback = () => { SVUIManager.Instance.CloseDialog(gameObject); };
                PaymentSDK.getInstance.doCharge(23, 0);
            }

        }
    }

    /// <summary>
    /// The only place that marks the item as bought; Start and OnClose read the key it sets.
    /// </summary>
    void OnPaymentCallback()
    {
        PlayerPrefs.SetInt("isJijiaBuyed", 1);
        // DateTime.ToString uses the current culture's format, so any code that parses this value
        // needs that same culture.
        PlayerPrefs.SetString("JijiaBuyedTime", System.DateTime.Now.ToString());
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    void playAppearSound()
    {
        // Loads from a Resources/Sounds folder; if no AudioClip is found there, Load returns null
        // and no sound plays.
        AudioClip sound = Resources.Load("Sounds/" + soundName) as AudioClip;
        if (sound != null)
        {
            NGUITools.PlaySound(sound);
        }
    }

    /// <summary>
    /// Undoes the music swap made in Start under the same GameRegister check.
    /// </summary>
    void OnDestroy()
    {
        if (GameRegister.Instance == null)
        {
            SVSoundManager.Instance.StopLoopingSound(ProtoSoundGroup.SOUND_BACKGROUND, "buyRoleMusic");
            if (SVSoundManager.Instance.musicSoundEventId != null)
            {
                // The background event is set back to the player's saved mute choice, where any
                // nonzero "mutemusic" value means muted, instead of being simply unmuted.
                bool muteMusic = PlayerPrefs.GetInt("mutemusic", 0) == 0 ? false : true;
                SVSoundManager.Instance.SetSoundMute(ProtoSoundGroup.SOUND_BACKGROUND, SVSoundManager.Instance.musicSoundEventId, muteMusic);
            }
        }
    }
}

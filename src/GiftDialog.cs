/*
 * Unity component that exposes the current gift id, read from the "LtGiftId" player preference,
 * plus a static change flag and action; Start and Update route into its init and per-frame gift
 * routines.
 */
using UnityEngine;
using System;

public class GiftDialog : MonoBehaviour {
    public UISprite sprite_giftIcon;
    public UILabel label_giftLeftTime;

    public static Action ChangeGiftAction;

    private long giftLastTime;

    private void Start()
    {
        initGift();
        
    }
    private void Update()
    {
        updateGift();
    }

    private void OnDestroy() {
    }
    private void OnGiftPackage()
    {
    }


    /// <summary>
    /// Falls back to 0 when the preference was never written.
    /// </summary>
    public static int GiftId { get { return PlayerPrefs.GetInt("LtGiftId", 0); } private set { } }

    public static bool IsGiftChanged = false;
    private void initGift()
    {

    }
    
    private void updateGift()
    {

    }

    public static void ChangeGift()
    {
    }
}

/*
 * Lazily created singleton that wraps a static Java SDK class on Android. Init loads the class and
 * passes it the current Unity activity and the orientation flag. GamePause forwards only after
 * Init has set the class, so on other platforms, or before Init, it does nothing.
 */
using System;
using UnityEngine;

public class BaiduSDK
{
    static BaiduSDK _instance;
    AndroidJavaClass _sdkClass;

    public static BaiduSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BaiduSDK();
            }
            return _instance;
        }
    }

    public void Init(bool isLandScape)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _sdkClass = new AndroidJavaClass("com.dorteza.baidusdk.api.BaiDuSDKAPI");
            if (_sdkClass == null) return;
            // The using blocks dispose the UnityPlayer class and the activity reference once the
            // init call returns.
            using (var android_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var javaObject = android_player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    _sdkClass.CallStatic("init", new System.Object[] {
                    javaObject , isLandScape
                });
                }
            }
        }
    }

    public void GamePause()
    {
        if (_sdkClass != null)
        {
            _sdkClass.CallStatic("gamePause");
        }
    }
}

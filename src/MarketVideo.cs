/*
 * Controls a video-ad button and its daily limit. On Start the button hides itself if there is no
 * video for the shelf-speedup position. Otherwise it joins OnVideoPlayed and hides once 10 videos
 * have played today. PlayVideo runs the caller's action and then PlayVideoSuccess. That raises the
 * play count and the OnVideoPlayed event, and every listening button updates its visibility.
 */
using UnityEngine;
using System;

/// <summary>
/// 广告视频
/// </summary>
public class MarketVideo : MonoBehaviour
{
    void Start()
    {
        bool active = true;

        active = GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_ShelfUpgradeSpeedup);
        gameObject.SetActive(active);

        // Hidden objects return before subscribing, so OnDestroy only removes a handler that was
        // added.
        if (!gameObject.activeSelf)
        {
            return;
        }

        OnVideoPlayed += UpdateActive;
        UpdateActive();
    }

    public static event System.Action OnVideoPlayed;

    public void OnDestroy()
    {
        OnVideoPlayed -= UpdateActive;
    }

    /// <summary>
    /// Stored in PlayerPrefs under a key that includes today's date, so each day starts again from
    /// 0.
    /// </summary>
    static int videoCount
    {
        get
        {
            return PlayerPrefs.GetInt("marketvideo" + DateTime.Today.Date.ToString(), 0);
        }
        set
        {
            PlayerPrefs.SetInt("marketvideo" + DateTime.Today.Date.ToString(), value);
        }
    }

    static void PlayVideoSuccess()
    {
        videoCount++;
        if (OnVideoPlayed != null)
        {
            OnVideoPlayed();
        }

        //广告次数统计
        LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum += 1;

        GC.Collect();
    }

    /// <summary>
    /// On iPhone and Google builds the action runs from the SDK's video callback. On other
    /// platforms it runs at once, as if a video had played.
    /// </summary>
    public static void PlayVideo(System.Action call)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSSDKExction.ShowCommonDomobVideo(-3, 
                delegate()
                {
                    call();
                    PlayVideoSuccess();
                } 
                , string.Empty);
        }
        else if (GoogleSymble.isGoogle)
        {
            GMGSDKAssist.ShowCommonDomobVideo(-6
                , delegate()
                {                
                    call();                    
                    PlayVideoSuccess();                
                }
                ,string.Empty);
        }else
        {
            call();
            PlayVideoSuccess();
        }
    }

    void UpdateActive()
    {
        // Hidden once today's count reaches 10.
        gameObject.SetActive(videoCount < 10);
    }
}

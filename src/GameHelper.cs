// Small engine helpers: the platform name, and putting an animation back to its first frame.
using UnityEngine;

public static class GameHelper
{
    public static string PlatformId
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    return Application.platform.ToString();
            }
        }
    }

    public static void ResetAnimation(Animation animation)
    {
        if (animation == null || animation.clip == null)
        {
            return;
        }
        animation.Stop();
        animation.Play(animation.clip.name);
        animation.Sample();
        animation.Stop();
    }
}

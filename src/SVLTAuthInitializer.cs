using System.Collections;
using UnityEngine;

// Startup step of sign-in: opens the device's anonymous publisher session, then runs the post-sign-in hooks.
// The session is bound to the first game account it meets; a different account later is an ID mismatch.
public static class SVLTAuthInitializer
{
    public enum ErrorCode
    {
        None,
        IDMisMatch
    }

    private const string BoundUidKey = "LTAuthBoundUid";

    public static ErrorCode errorCode = ErrorCode.None;

    public static IEnumerator Initialize()
    {
        LTUserSession session = LTUsersessionManager.Singleton.OpenAnonymousSession();
        errorCode = CheckAccount();
        Debug.Log("SVLTAuthInitializer: session " + session.Zid + (errorCode == ErrorCode.None ? string.Empty : " (" + errorCode + ")"));
        LTAuth.RunPostAuth();
        yield break;
    }

    private static ErrorCode CheckAccount()
    {
        ulong uid = SocialNet.UserID;
        if (uid == 0)
        {
            return ErrorCode.None;
        }
        string bound = PlayerPrefs.GetString(BoundUidKey, string.Empty);
        if (bound.Length == 0)
        {
            PlayerPrefs.SetString(BoundUidKey, uid.ToString());
            PlayerPrefs.Save();
            return ErrorCode.None;
        }
        return bound == uid.ToString() ? ErrorCode.None : ErrorCode.IDMisMatch;
    }
}

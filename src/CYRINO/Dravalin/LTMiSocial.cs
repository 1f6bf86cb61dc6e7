using System;
using System.Collections.Generic;

namespace CYRINO.Dravalin
{
    // The publisher's social-network layer (friends, requests, chat channels). This device is signed in to no
    // social network, so it has no friends, no channels and no requests, and sending a request fails.
    public static class LTMiSocial
    {
        public static readonly List<string> AppFriends = new List<string>();
        public static readonly List<string> NonAppFriends = new List<string>();

        public static string PictureURL = string.Empty;

        public static bool AnyChannels()
        {
            return false;
        }

        // Hands the pending requests (none) and a way to consume one.
        public static void GetRequests(Action<List<object>, Action<string>> callback)
        {
            if (callback != null)
            {
                callback(new List<object>(), requestId => { });
            }
        }

        public static void SendRequestToFriendsWithSnuids(List<string> snuids, ZDKSNID snid, string title, string message,
            Dictionary<string, string> data, Action<List<string>> onSent, Action onError)
        {
            if (onError != null)
            {
                onError();
            }
        }
    }
}

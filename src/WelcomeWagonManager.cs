// Welcomes new neighbours: friends who sent a "welcome me" through the append blob are kept to be welcomed.
using System.Collections.Generic;

public class WelcomeWagonManager
{
    private static WelcomeWagonManager _instance;

    public readonly List<string> PendingWelcomes = new List<string>();

    public static WelcomeWagonManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WelcomeWagonManager();
            }
            return _instance;
        }
    }

    public void OnFriendAppendBlobUpdated(string friendId)
    {
        if (!string.IsNullOrEmpty(friendId) && !PendingWelcomes.Contains(friendId))
        {
            PendingWelcomes.Add(friendId);
        }
    }
}

using CYRINO.Dravalin.ZoomClient;

// Player-to-player messages (the "zoom" channel). Only the player of this device can receive here: a message to
// that player is handed to the receivers registered in ChatMessageReceived; others have no receiver on this device.
public class SVZoomWrapper
{
    public static readonly SVZoomWrapper Instance = new SVZoomWrapper();

    public OnMsgRecvedCallback ChatMessageReceived;

    public void SendMessageToFriend(string toZid, string message)
    {
        if (ChatMessageReceived != null && toZid == SVGameManager.PlayerID.ToString())
        {
            ChatMessageReceived(SVGameManager.PlayerID.ToString(), message);
        }
    }
}

// Checks that the game's web server answers: a heartbeat at start, the result kept in SocialNet.isOnline.
using HTTP;
using UnityEngine;

public class HttpConnectManager : MonoBehaviour
{
    public bool IsConnected;

    public void StartConnect()
    {
        new Request("GET", SocialNet.WEB_URL + "?logic=Heart").Send(req =>
        {
            IsConnected = req.response != null && req.response.status < 400;
            SocialNet.isOnline = IsConnected;
            LtLog.Info("net", "web server " + (IsConnected ? "reached" : "not reached") + ": " + SocialNet.WEB_URL);
        });
    }
}

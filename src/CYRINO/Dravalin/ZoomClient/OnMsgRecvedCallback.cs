namespace CYRINO.Dravalin.ZoomClient
{
    // A chat message from another player: who sent it and what.
    public delegate void OnMsgRecvedCallback(string from, string what);
}

// Header of the requests sent on the game socket: the server module that handles them (chosen by ServerManager).
public static class RequestStless
{
    public static uint sModId = 35072u;
}

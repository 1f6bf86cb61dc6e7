// The share of players shown the quit offer (set from the server parameters).
public static class GameQuit
{
    public static float ratio = 1f;
}

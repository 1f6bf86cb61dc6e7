// The share of players shown the continue offer (set from the server parameters).
public static class GameContinue
{
    public static float ratio = 1f;
}

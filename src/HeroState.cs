// Mood of a visiting hero.
public enum HeroState
{
    HAPPY,
    BUSY,
    SAD,
    EXPIRED,
}

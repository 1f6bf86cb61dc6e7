public enum HeroState
{
    None,
}

public enum HeroType
{
    None,
}

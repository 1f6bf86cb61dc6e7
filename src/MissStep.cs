public enum MissStep
{
    None,
}

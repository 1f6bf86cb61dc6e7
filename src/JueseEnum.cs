public enum JueseEnum
{
    None,
}

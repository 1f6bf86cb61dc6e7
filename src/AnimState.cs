public enum AnimState
{
    None,
}

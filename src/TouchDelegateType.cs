// How a touch delegate gets its behaviours: only those listed, or also every one on its object when it starts.
public enum TouchDelegateType
{
    Manual,
    On_Init
}

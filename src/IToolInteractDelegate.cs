// An object that reacts when a tool (by item id) is used on it; true when the tool did something.
public interface IToolInteractDelegate
{
    bool OnInteract(string tool);
}

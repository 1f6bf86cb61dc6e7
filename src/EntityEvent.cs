// A named event sent to an entity's event component, with a value.
public class EntityEvent
{
    public string Name;
    public object Value;
}

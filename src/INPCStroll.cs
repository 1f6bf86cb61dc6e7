// An NPC that strolls around the market for a limited time (star NPCs and their fans).
public interface INPCStroll
{
    float StrollTime { get; set; }
}

// Anything that walks the market's waypoints (buyers, pedestrians, robots, star NPCs and their fans).
// The states and the path finder only pass it around and cast it to the concrete NPC.
public interface ICharacter
{
}

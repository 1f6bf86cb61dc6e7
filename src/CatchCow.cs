// The catch-the-cow mini game as opened from the game centre and daily work: the same game as CatchCowiOS
// (its Instance and ratio are the ones of CatchCowiOS).
public class CatchCow : CatchCowiOS
{
}

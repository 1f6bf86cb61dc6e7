// The HUD of the family (guild) mode.
public class JZHud : SVHud
{
}

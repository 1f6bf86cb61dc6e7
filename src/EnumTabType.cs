// Tabs of the welfare dialog; the value is the tab index (0 robot, 1 grow-up gift, 2 newcomer gift).
public enum EnumTabType
{
    Robot = 0,
    GrowUp = 1,
    FreshMan = 2,
}

// Tabs of the welfare dialog; the value is the tab index (1 grow-up gift, 2 newcomer gift, 3 robot; the dialog hides tab 3 until the robot unlocks).
public enum EnumTabType
{
    GrowUp = 1,
    FreshMan = 2,
    Robot = 3,
}
